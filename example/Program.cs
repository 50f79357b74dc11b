/*
 * Plays the engine's part for the result dialogs in a console run. It sets some saved values,
 * fakes the end of a time trial through Scene.endRace, and prints RatingDlg before, during and
 * after ticked frames. Then, with the race HUD cleared, it feeds one reply text to RankDlg and to
 * EventRatingDlg and prints their active list cells.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: shows the result of a time trial, then the leaderboard and the event
/// rating for a reply (the file named by the first argument, else rank.json), ticking frames,
/// clicking buttons and printing what the dialogs show and send.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The game's other screens.
        foreach (MsgFacade.MsgType type in Enum.GetValues<MsgFacade.MsgType>())
        {
            // Each pass gets its own loop variable, so each listener prints its own type.
            MsgFacade.addListener(type, (data) => Console.WriteLine("message " + type + " " + data));
        }

        // These overwrite any values read from an earlier run's PlayerPrefs.txt; -1 means no VIP
        // level.
        LocalDB.vipLv = -1;
        LocalDB.hasForceGuide = false;
        LocalDB.hasFreeAd = false;
        LocalDB.curCarIdx = 0;
        int gold = LocalDB.gold;
        // curCfgMatch now resolves to matchLevels[1].matches[1], the TimeTrail match with limits
        // 120, 100 and 80 s. The HUD gets 85 whole seconds, shown as 01:25.
        Scene.endRace(1, 85.3f, 1);
        RatingDlg rating = Scene.RatingDlg();
        rating.show();
        Console.WriteLine("== race result, gold +" + (LocalDB.gold - gold));
        printRating(rating);
        // This runs about 48 frames of 1/60 s. The 0.3 s pop tween from show completes within the
        // first 19, so ShowAnimationEnd runs during this tick.
        Scene.tick(0.8f);
        Console.WriteLine("== counting");
        printRating(rating);
        Scene.tick(1.5f);
        Console.WriteLine("== counted");
        printRating(rating);
        rating.onClick(new GameObject("BtnNext"));

        // Back in the garage, without the race HUD.
        GameUI.instance = null;
        string reply = File.ReadAllText(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "rank.json"));
        RankDlg rank = Scene.RankDlg();
        rank.setRankInfo(reply);
        rank.show();
        // Scene leaves BG/RankFailed active, so false here means the dialog hid it.
        Console.WriteLine("== leaderboard, RankFailed shown: " + rank.trans.Find("BG/RankFailed").gameObject.activeSelf);
        Console.WriteLine(text(rank.trans, "BG/Player/RankNum") + " " + text(rank.trans, "BG/Player/Name") + " " + text(rank.trans, "BG/Player/Time"));
        foreach (RankItemScrollCallBack item in cells<RankItemScrollCallBack>(rank))
        {
            string num = item.top3IconObj.activeSelf ? "medal " + item.top3RankNumTxt.text : item.rankNumTxt.text;
            Console.WriteLine(num + " " + item.playerNameTxt.text + " " + item.playerTimeTxt.text + " " + item.carNameTxt.text);
        }
        rank.commonClick(new GameObject("Change"));
        rank.commonClick(new GameObject("Close"));

        EventRatingDlg eventRating = Scene.EventRatingDlg();
        // Rows are matched against LocalDB.getDriverName(); a row at rank 5 would give
        // playerRankRiseNum 12 - 5 = 7.
        eventRating.setEventRankInfo(reply, 12);
        eventRating.show();
        Console.WriteLine("== event rating, previous rank 12");
        foreach (RatePosItem item in cells<RatePosItem>(eventRating))
        {
            string badge = item.upwardObj.activeSelf ? " up " + item.upwardNum.text : "";
            Console.WriteLine(item.rankNumTxt.text + " " + item.playerNameTxt.text + " " + item.playerTimeTxt.text + " " + item.carNameTxt.text + " " + item.countryImg.sprite.name + badge);
        }
    }

    private static void printRating(RatingDlg dlg)
    {
        int stars = dlg.stars.Count((star) => star.gameObject.activeSelf);
        Console.WriteLine("rank " + dlg.rankIdx.text + ", stars " + stars + ", time " + dlg.totalTime.text + ", score " + dlg.totalScore.text + ", coin " + dlg.totalCoin.text);
        // Child 0 is the hidden template.
        for (int i = 1; i < dlg.itemPanel.childCount; ++i)
        {
            Transform row = dlg.itemPanel.GetChild(i);
            if (row.gameObject.activeSelf)
            {
                Console.WriteLine("  " + text(row, "Lab-ShowItems") + " " + text(row, "Lab-ShowItemsValue") + " +" + text(row, "Lab-ShowAddScore"));
            }
        }
    }

    private static string text(Transform parent, string path)
    {
        // A missing child or a missing Text component ends in a NullReferenceException.
        return parent.Find(path).GetComponent<Text>().text;
    }

    private static T[] cells<T>(RankDlg dlg) where T : ScrollCellCallBack
    {
        // Every board cell is a child of this list. Inactive cells are left out, and a cell
        // without T gives null.
        Transform list = dlg.verticalScrollRect.transform;
        return Enumerable.Range(0, list.childCount).Select(list.GetChild)
            .Where((cell) => cell.gameObject.activeSelf).Select((cell) => cell.GetComponent<T>()).ToArray();
    }
}
