using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the dialogs as their prefabs hold them: inactive, with every child that they find by
/// path and every inspector field wired. The example and the tests share these layouts.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Runs the engine's frames for the given seconds.
    /// </summary>
    public static void tick(float seconds)
    {
        for (float time = 0f; time < seconds - 0.001f; time += Time.deltaTime)
        {
            Go.update();
        }
    }

    /// <summary>
    /// Ends a race of big level 1 as the race leaves it: the HUD with 3.46 s of fly time, 2 perfect
    /// drifts and 4 brush pasts, and the player's car with its run time and place.
    /// </summary>
    public static void endRace(int subLv, float runTime, int place)
    {
        XGlobal.curBigLv = 1;
        XGlobal.curSubLv = subLv;
        GameUI gameUI = new GameObject("GameUI").AddComponent<GameUI>();
        gameUI.totalTime = new GameObject("TotalTime").AddComponent<Text>();
        gameUI.totalTime.text = XUtils.Tools.convertToMinuteTime((int)runTime);
        gameUI.totalFlyTime = 3.46f;
        gameUI.perfectDrift = 2;
        gameUI.brushPastCount = 4;
        gameUI.reduceMaintainNum = 10;
        RaceScene raceScene = new GameObject("RaceScene").AddComponent<RaceScene>();
        raceScene.playerCarEngine = new GameObject("PlayerCar").AddComponent<CarEngine>();
        raceScene.playerCarEngine.totalRunTime = runTime;
        raceScene.playerCarEngine.rankIdx = place;
    }

    public static RatingDlg RatingDlg()
    {
        RatingDlg dlg = dialog<RatingDlg>();
        Transform root = dlg.transform;
        dlg.rankIdx = text(root, "RankIdx");
        dlg.totalTime = text(root, "TotalTime");
        dlg.totalScore = text(root, "TotalScore");
        dlg.totalCoin = text(root, "TotalCoin");
        dlg.stars = new Transform[] { child(root, "Star1").transform, child(root, "Star2").transform, child(root, "Star3").transform };
        dlg.itemPanel = child(root, "ItemPanel").transform;
        GameObject item = child(dlg.itemPanel, "Item");
        item.SetActive(false);
        text(item.transform, "Lab-ShowItems");
        text(item.transform, "Lab-ShowItemsValue");
        text(item.transform, "Lab-ShowAddScore");
        return dlg;
    }

    public static RankDlg RankDlg()
    {
        return board<RankDlg>((dlg, cell) =>
        {
            RankItemScrollCallBack item = cell.AddComponent<RankItemScrollCallBack>();
            item.rankDlg = dlg;
            item.top3IconObj = child(cell.transform, "Top3");
            item.rankIcon1st = child(cell.transform, "Top3/1st");
            item.rankIcon2nd = child(cell.transform, "Top3/2nd");
            item.rankIcon3rd = child(cell.transform, "Top3/3rd");
            item.top3RankNumTxt = text(cell.transform, "Top3/Num");
            item.rankNumObj = child(cell.transform, "RankNum");
            item.rankNumTxt = text(cell.transform, "RankNum/Num");
            item.playerNameTxt = text(cell.transform, "Name");
            item.playerTimeTxt = text(cell.transform, "Time");
            item.carNameTxt = text(cell.transform, "Car");
        });
    }

    public static EventRatingDlg EventRatingDlg()
    {
        return board<EventRatingDlg>((dlg, cell) =>
        {
            RatePosItem item = cell.AddComponent<RatePosItem>();
            item.eventRatingDlg = dlg;
            item.rankNumObj = child(cell.transform, "RankNum");
            item.rankNumTxt = text(cell.transform, "RankNum/Num");
            item.playerNameTxt = text(cell.transform, "Name");
            item.playerTimeTxt = text(cell.transform, "Time");
            item.carNameTxt = text(cell.transform, "Car");
            item.countryImg = child(cell.transform, "Country").AddComponent<Image>();
            item.upwardObj = child(cell.transform, "Upward");
            item.upwardNum = text(cell.transform, "Upward/Num");
        });
    }

    /// <summary>
    /// The leaderboard layout, with six list cells made by addCell.
    /// </summary>
    private static T board<T>(Action<T, GameObject> addCell) where T : RankDlg, new()
    {
        T dlg = dialog<T>();
        Transform root = dlg.transform;
        child(root, "RankTab/Btn-Global").AddComponent<Toggle>();
        text(root, "BG/Player/RankNum");
        text(root, "BG/Player/Name");
        text(root, "BG/Player/Time");
        dlg.panel = child(root, "BG/Panel").transform;
        child(root, "BG/RankFailed");
        dlg.verticalScrollRect = child(dlg.panel, "List").AddComponent<LoopVerticalScrollRect>();
        for (int i = 0; i < 6; ++i)
        {
            addCell(dlg, child(dlg.verticalScrollRect.transform, "Cell" + i));
        }
        return dlg;
    }

    private static T dialog<T>() where T : BasePopupUI, new()
    {
        GameObject root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        return root.AddComponent<T>();
    }

    private static Text text(Transform parent, string path)
    {
        return child(parent, path).AddComponent<Text>();
    }

    /// <summary>
    /// The child at path under parent, made with its missing parents where it is not there yet.
    /// </summary>
    private static GameObject child(Transform parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform found = parent.Find(name);
            if (found == null)
            {
                found = new GameObject(name).transform;
                found.parent = parent;
            }
            parent = found;
        }
        return parent.gameObject;
    }
}
