/*
 * Checks the race result dialog. show ranks the race set up by Scene.endRace, awards stars and
 * gold, and records progress in PlayerPrefs and LocalDB. It then counts the score up over time
 * while revealing the bonus rows one by one. Tests advance time with Scene.tick and press buttons
 * through onClick, which picks its action from the clicked GameObject's name. Gold in these cases
 * is the 77 bonus points plus the base times 8, 4, 2 or 1 for places one to four, and VIP raises
 * the result.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RatingDlgTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this constructor resets the shared state
    /// before each one.
    /// </summary>
    public RatingDlgTests()
    {
        // Lets what earlier tests left running finish first.
        Scene.tick(5f);
        LocalDB.vipLv = -1;
        LocalDB.hasForceGuide = false;
        LocalDB.hasFreeAd = false;
        LocalDB.curCarIdx = 0;
        LocalDB.gold = 0;
        PlayerPrefs.SetInt("carReducedMaintain_0", 0);
    }

    /// <summary>
    /// Shows the result of Scene's race, worth 77 points beside the base (60 per multiple at
    /// sub-level 1).
    /// </summary>
    private static RatingDlg show(int subLv, float runTime, int place = 1)
    {
        Scene.endRace(subLv, runTime, place);
        RatingDlg dlg = Scene.RatingDlg();
        dlg.show();
        return dlg;
    }

    private static bool[] visible(params Transform[] items)
    {
        // Reports each item's activeSelf, in the order given.
        return items.Select((item) => item.gameObject.activeSelf).ToArray();
    }

    /// <summary>
    /// The bonus rows, after the hidden template.
    /// </summary>
    private static Transform[] rows(RatingDlg dlg)
    {
        // Starts at child 1 to skip the template. The panel needs at least that child, since
        // Enumerable.Range rejects a count of -1.
        return Enumerable.Range(1, dlg.itemPanel.childCount - 1).Select(dlg.itemPanel.GetChild).ToArray();
    }

    private static void click(RatingDlg dlg, string button)
    {
        // Clearing first leaves only the messages caused by this click.
        Sent.clear();
        // The button is identified solely by the new object's name.
        dlg.onClick(new GameObject(button));
    }

    [Fact]
    public void ShowGivesRankStarsBonusRowsAndGoldAndRecordsTheRace()
    {
        PlayerPrefs.SetInt("star_1_1", 0);
        PlayerPrefs.SetFloat("bestTime_1_1", 90f);
        PlayerPrefs.SetInt("task_Timer", 0);
        RatingDlg dlg = show(1, 85.3f);

        // Rank 2, because 85.3 s is under the 100 s limit but not under 80 s. 85 s shows as 01:25,
        // and the score starts at 0 for the count-up.
        Assert.Equal(new[] { "2", "01:25", "0" }, new[] { dlg.rankIdx.text, dlg.totalTime.text, dlg.totalScore.text });
        Assert.Equal(new[] { true, true, false }, visible(dlg.stars));
        string[] labels = { "Lab-ShowItems", "Lab-ShowItemsValue", "Lab-ShowAddScore" };
        // The bonuses add up to 17 + 20 + 40 = 77.
        Assert.Equal(new[] { "Fly Time x 3.5 17", "Perfect Drift x 2 20", "Brush Past x 4 40" },
            rows(dlg).Select((row) => string.Join(" ", labels.Select((label) => row.Find(label).GetComponent<Text>().text))));
        Assert.Equal(new[] { false, false, false }, visible(rows(dlg)));
        // Gold is paid at show, before any count-up: 77 plus 60 × 4 for second place = 317.
        Assert.Equal(317, LocalDB.gold);
        Assert.Equal(2, PlayerPrefs.GetInt("star_1_1"));
        // The best time is replaced because 85.3 beats the stored 90.
        Assert.Equal(85.3f, PlayerPrefs.GetFloat("bestTime_1_1"));
        Assert.Equal(1, PlayerPrefs.GetInt("task_Timer"));
        Assert.Equal(10, PlayerPrefs.GetInt("carReducedMaintain_0"));
    }

    [Fact]
    public void CountUpEndsOnTheTotalsAndRevealsRowsInTurn()
    {
        RatingDlg dlg = show(1, 85.3f);
        Transform[] items = rows(dlg);
        // The first row appears by 0.55 s and each later row about 0.3 s after the previous one,
        // with the count sound playing meanwhile.
        Scene.tick(0.55f);
        Assert.Equal(new[] { true, false, false }, visible(items));
        Assert.Contains("sfx_result_count", AudioPlayer.Instance.playing);
        Scene.tick(0.3f);
        Assert.Equal(new[] { true, true, false }, visible(items));
        // Mid-count the score lies strictly between 0 and the final 317.
        Assert.InRange(int.Parse(dlg.totalScore.text), 1, 316);
        Scene.tick(0.3f);
        Assert.Equal(new[] { true, true, true }, visible(items));

        // After 1.65 s in all, the count has ended on 317 for both totals and its sound has
        // stopped.
        Scene.tick(0.5f);
        Assert.Equal(new[] { "317", "317" }, new[] { dlg.totalScore.text, dlg.totalCoin.text });
        Assert.DoesNotContain("sfx_result_count", AudioPlayer.Instance.playing);
    }

    [Fact]
    public void TapWhileCountingJumpsToTheTotals()
    {
        LocalDB.vipLv = 1;
        RatingDlg dlg = show(1, 85.3f);
        Scene.tick(0.4f);
        // A tap at 0.4 s only completes the count; nothing is sent and the dialog stays open.
        click(dlg, "BtnRestart");

        // With VIP the coin total is 380, which matches 317 × 1.2 rounded down, while the score
        // stays at 317.
        Assert.Equal(new[] { "317", "380" }, new[] { dlg.totalScore.text, dlg.totalCoin.text });
        Assert.Equal(new[] { true, true, true, true }, visible(rows(dlg).Append(dlg.transform).ToArray()));
        Assert.DoesNotContain("sfx_result_count", AudioPlayer.Instance.playing);
        Assert.Empty(Sent.messages);
    }

    [Fact]
    public void RestartAfterTheCountHidesAndRestarts()
    {
        RatingDlg dlg = show(1, 85.3f);
        // Two seconds is past the end of the count, so the click is handled as a real restart.
        Scene.tick(2f);
        click(dlg, "BtnRestart");

        Assert.False(dlg.gameObject.activeSelf);
        Assert.Equal(new (MsgFacade.MsgType, object)[] { (MsgFacade.MsgType.RestartGame, null) }, Sent.messages);
    }

    [Theory]
    [InlineData(true, 2, 4, 0, MsgFacade.MsgType.BackToGarage)]
    [InlineData(false, 2, 4, 0, MsgFacade.MsgType.ShowCarSaleDlg)]
    [InlineData(false, 1, 4, 0, MsgFacade.MsgType.ShowMaintainDlg)]
    [InlineData(false, 2, 4, 1, MsgFacade.MsgType.ShowMaintainDlg)]
    [InlineData(false, 2, 0, 0, MsgFacade.MsgType.ShowMaintainDlg)]
    public void NextLeadsToGarageCarSaleOrMaintenance(bool forceGuide, int car, int subLv, int unlocked, MsgFacade.MsgType expected)
    {
        // The guide overrides everything else. Otherwise, among these cases only a locked car 2
        // after sub-level 4 leads to the car sale.
        LocalDB.hasForceGuide = forceGuide;
        LocalDB.curCarIdx = car;
        PlayerPrefs.SetInt("carUnlocked_" + XGlobal.instance.getCarNameByIdx(car), unlocked);
        RatingDlg dlg = show(subLv, 85.3f);
        Scene.tick(2f);
        click(dlg, "BtnNext");

        Assert.False(dlg.gameObject.activeSelf);
        // Only the car sale message carries data: its TestDrive source.
        object data = expected == MsgFacade.MsgType.ShowCarSaleDlg ? CarSaleDlg.CarSaleFrom.TestDrive : null;
        Assert.Equal(new (MsgFacade.MsgType, object)[] { (expected, data) }, Sent.messages);
    }

    /// <summary>
    /// Time trial (sub-level 1, limits 120, 100, 80 s) ranks by the limits scanned from the last;
    /// one-vs-one (sub-level 2, base 65) shows second place as "2" but scores it as fourth.
    /// </summary>
    [Theory]
    [InlineData(1, 79f, 1, "1", 3, 557)]
    [InlineData(1, 95f, 1, "2", 2, 317)]
    [InlineData(1, 110f, 1, "3", 1, 197)]
    [InlineData(1, 130f, 1, "4", 0, 137)]
    [InlineData(2, 85.3f, 1, "1", 3, 597)]
    [InlineData(2, 85.3f, 2, "2", 0, 142)]
    public void RankStarsAndScoreFollowTheMatchType(int subLv, float runTime, int place, string rank, int stars, int gold)
    {
        // Worked cases: 79 s beats 80 s, giving rank 1, three stars and 77 + 60 × 8 = 557. 130 s
        // passes every limit, giving rank 4, no stars and 77 + 60 = 137. One-vs-one pays 77 + 65 ×
        // 8 = 597 for first and 77 + 65 = 142 for second.
        RatingDlg dlg = show(subLv, runTime, place);

        Assert.Equal(rank, dlg.rankIdx.text);
        Assert.Equal(stars, visible(dlg.stars).Count((on) => on));
        Assert.Equal(gold, LocalDB.gold);
    }

    [Fact]
    public void ForcedGuideGrantsGoldButRecordsNothing()
    {
        LocalDB.hasForceGuide = true;
        PlayerPrefs.SetInt("star_1_1", 0);
        PlayerPrefs.SetInt("task_TotalMatch", 0);
        PlayerPrefs.SetInt("achieve_TotalMatch", 0);
        show(1, 85.3f);

        // Gold is still paid in full during the forced guide.
        Assert.Equal(317, LocalDB.gold);
        // Each counter was set to 0 above, so a zero sum shows that none was raised.
        Assert.Equal(0, PlayerPrefs.GetInt("star_1_1") + PlayerPrefs.GetInt("task_TotalMatch") + PlayerPrefs.GetInt("achieve_TotalMatch"));
        Assert.Equal(0, PlayerPrefs.GetInt("carReducedMaintain_0"));
    }

    [Fact]
    public void VipRaisesGoldAndReducedMaintenance()
    {
        LocalDB.vipLv = 1;
        RatingDlg dlg = show(1, 85.3f);
        Scene.tick(2f);

        Assert.Equal(380, LocalDB.gold);
        Assert.Equal(new[] { "317", "380" }, new[] { dlg.totalScore.text, dlg.totalCoin.text });
        // The maintenance reduction rises from 10 to 12 with VIP, the same 1.2 ratio as the gold.
        Assert.Equal(12, PlayerPrefs.GetInt("carReducedMaintain_0"));
    }
}
