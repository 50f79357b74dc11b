/*
 * Drives the ranking dialog and the event rating dialog, both built by Scene. Each dialog is fed a
 * server reply whose JSON rows carry rank r, seconds s and an inner JSON string i holding nick,
 * car and country. Sent records every message broadcast through MsgFacade, so a test can compare
 * the exact sequence its clicks produce. Tests share static game state, so each one sets the
 * LocalDB fields, PlayerPrefs or GameUI instance it relies on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every message sent since the last clear.
/// </summary>
public static class Sent
{
    /// <summary>
    /// Entries stay in the order the listeners were called. Tuples compare by value, so a test can
    /// assert equality against an expected array.
    /// </summary>
    public static readonly List<(MsgFacade.MsgType type, object data)> messages = new List<(MsgFacade.MsgType, object)>();

    /// <summary>
    /// A static constructor runs only on first use of Sent, so messages sent before that are never
    /// recorded. Calling clear() before the clicks under test both registers the listeners and
    /// drops messages from setup such as show().
    /// </summary>
    static Sent()
    {
        foreach (MsgFacade.MsgType type in System.Enum.GetValues<MsgFacade.MsgType>())
        {
            // Each loop iteration captures its own type, so every listener tags its data with the
            // message type it was registered for.
            MsgFacade.addListener(type, (data) => messages.Add((type, data)));
        }
    }

    public static void clear()
    {
        messages.Clear();
    }
}

public class RankDlgTests
{
    /// <summary>
    /// The rows are in server order, not rank order. Kiko's inner JSON has no car or country, which
    /// gives the null columns checked below.
    /// </summary>
    private const string Reply = """
        [{"r":7,"s":95,"i":"{\"nick\":\"Me\",\"car\":\"Falcon\",\"cid\":\"DE\"}"},
         {"r":3,"s":125,"i":"{\"nick\":\"Ace\",\"car\":\"Viper\",\"cid\":\"US\"}"},
         {"r":4,"s":59,"i":"{\"nick\":\"Kiko\"}"}]
        """;

    /// <summary>
    /// Copies the five columns of row i (rank, name, time, car, country) so a whole row compares in
    /// one assertion.
    /// </summary>
    private static string[] row(string[,] rows, int i)
    {
        return Enumerable.Range(0, 5).Select((column) => rows[i, column]).ToArray();
    }

    private static Transform cell(RankDlg dlg, int i)
    {
        // Cells are the children of the scroll rect's transform.
        return dlg.verticalScrollRect.transform.GetChild(i);
    }

    [Fact]
    public void ReplyGivesRankNameTimeCarAndCountryPerRow()
    {
        RankDlg dlg = Scene.RankDlg();
        dlg.setRankInfo(Reply);

        string[,] rows = dlg.getRankInfoData();
        Assert.Equal(3, rows.GetLength(0));
        // 125 seconds is 2 minutes 5 seconds, shown as 02:05.
        Assert.Equal(new[] { "3", "Ace", "02:05", "Viper", "US" }, row(rows, 1));
        Assert.Equal(new[] { "4", "Kiko", "00:59", null, null }, row(rows, 2));
    }

    [Theory]
    [InlineData("""{"status":-1}""")]
    [InlineData("not json")]
    public void ErrorOrUnreadableReplyGivesNoRows(string reply)
    {
        RankDlg dlg = Scene.RankDlg();
        // The valid reply is loaded first, so the null check proves a bad reply clears earlier
        // rows rather than merely never setting any.
        dlg.setRankInfo(Reply);
        dlg.setRankInfo(reply);

        Assert.Null(dlg.getRankInfoData());
    }

    [Fact]
    public void ShowFillsPlayerRowAndListAndPreparesThePlayer()
    {
        LocalDB.setDriverName("NoneYsk");
        LocalDB.playerChangedName = "Me";
        LocalDB.countryCode = "NONE";
        PlayerPrefs.SetString("serverTime", "0");
        RankDlg dlg = Scene.RankDlg();
        dlg.setRankInfo(Reply);
        dlg.show();

        // The reply row whose nick matches playerChangedName "Me" fills the player panel: rank 7,
        // and 95 s shown as 01:35.
        Assert.Equal(new[] { "7", "Me", "01:35" }, new[] { "RankNum", "Name", "Time" }.Select((name) => dlg.trans.Find("BG/Player/" + name).GetComponent<Text>().text));
        // Only two of the three rows reach the list: Ace and Kiko, as the cell checks below show,
        // and not the player's own row.
        Assert.Equal(2, dlg.verticalScrollRect.totalCount);
        Assert.False(dlg.trans.Find("BG/RankFailed").gameObject.activeSelf);
        // show replaces the driver name with the changed name, and also moves serverTime and
        // countryCode away from the values set above.
        Assert.Equal("Me", LocalDB.getDriverName());
        Assert.NotEqual("0", PlayerPrefs.GetString("serverTime"));
        Assert.NotEqual("NONE", LocalDB.countryCode);
        Assert.True(dlg.trans.Find("RankTab/Btn-Global").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void ShowWithoutRowsShowsRankFailed()
    {
        RankDlg dlg = Scene.RankDlg();
        dlg.setRankInfo("[]");
        dlg.show();
        // An empty array is readable but has no rows, so the list stays empty, the panel is hidden
        // and the failure notice is shown.
        Assert.Equal(0, dlg.verticalScrollRect.totalCount);
        Assert.False(dlg.panel.gameObject.activeSelf);
        Assert.True(dlg.trans.Find("BG/RankFailed").gameObject.activeSelf);
    }

    [Fact]
    public void RowShowsMedalForTopThreeAndNumberOtherwise()
    {
        RankDlg dlg = Scene.RankDlg();
        dlg.setRankInfo(Reply);
        dlg.show();

        // Cell 0 holds Ace at rank 3, the third medal; rank 4 in cell 1 shows a plain number
        // instead.
        RankItemScrollCallBack medal = cell(dlg, 0).GetComponent<RankItemScrollCallBack>();
        Assert.Equal(new[] { "Ace", "02:05", "Viper" }, new[] { medal.playerNameTxt.text, medal.playerTimeTxt.text, medal.carNameTxt.text });
        Assert.True(medal.top3IconObj.activeSelf && medal.rankIcon3rd.activeSelf);
        Assert.False(medal.rankIcon1st.activeSelf || medal.rankIcon2nd.activeSelf || medal.rankNumObj.activeSelf);
        Assert.Equal("3", medal.top3RankNumTxt.text);

        RankItemScrollCallBack number = cell(dlg, 1).GetComponent<RankItemScrollCallBack>();
        Assert.False(number.top3IconObj.activeSelf);
        Assert.True(number.rankNumObj.activeSelf);
        Assert.Equal("4", number.rankNumTxt.text);
    }

    [Fact]
    public void OutsideARaceCloseLeadsToEventDetailAndChangeToShopOrRenaming()
    {
        // A null GameUI.instance is what these tests treat as being outside a race.
        GameUI.instance = null;
        RankDlg dlg = Scene.RankDlg();
        dlg.show();
        Sent.clear();

        // With vipLv -1, Change opens the shop on its VIP tab; at 0 it opens renaming instead.
        LocalDB.vipLv = -1;
        dlg.commonClick(new GameObject("Change"));
        LocalDB.vipLv = 0;
        dlg.commonClick(new GameObject("Change"));
        // Close both hides the dialog and sends the event detail message.
        dlg.commonClick(new GameObject("Close"));

        Assert.Equal(new (MsgFacade.MsgType, object)[]
        {
            (MsgFacade.MsgType.ShowShopDlg, ShopDlg.ShopTabState.Vip),
            (MsgFacade.MsgType.ShowChangeNameDlg, null),
            (MsgFacade.MsgType.ShowEventDetailDlg, null)
        }, Sent.messages);
        Assert.False(dlg.gameObject.activeSelf);
    }

    [Fact]
    public void InARaceCloseLeadsToMaintenanceAndChangeDoesNothing()
    {
        // Adding the component is what sets GameUI.instance here, so the dialog sees a race in
        // progress.
        new GameObject("GameUI").AddComponent<GameUI>();
        RankDlg dlg = Scene.RankDlg();
        dlg.show();
        Sent.clear();

        dlg.commonClick(new GameObject("Change"));
        dlg.commonClick(new GameObject("Close"));

        // In a race Change sends nothing, so Close's maintenance message is the only one recorded.
        Assert.Equal(new (MsgFacade.MsgType, object)[] { (MsgFacade.MsgType.ShowMaintainDlg, null) }, Sent.messages);
        // Reset so that later tests start outside a race again.
        GameUI.instance = null;
    }

    [Fact]
    public void EventRatingCellShowsItsRowWithFlagAndBadgeOnPlayersRowOnly()
    {
        // Ace becomes the current driver, so Ace's row counts as the player's row.
        LocalDB.setDriverName("Ace");
        EventRatingDlg dlg = Scene.EventRatingDlg();
        // The 9 passed here shows up in the badge: the expected 6 equals 9 less Ace's rank 3.
        dlg.setEventRankInfo(Reply, 9);
        dlg.show();

        RatePosItem player = cell(dlg, 1).GetComponent<RatePosItem>();
        Assert.Equal(new[] { "3", "Ace", "02:05", "Viper", "Flags/US" }, new[] { player.rankNumTxt.text, player.playerNameTxt.text, player.playerTimeTxt.text, player.carNameTxt.text, player.countryImg.sprite.name });
        Assert.True(player.upwardObj.activeSelf);
        Assert.Equal("6", player.upwardNum.text);

        RatePosItem other = cell(dlg, 0).GetComponent<RatePosItem>();
        Assert.Equal("Me", other.playerNameTxt.text);
        Assert.False(other.upwardObj.activeSelf);

        // Past the last row the cells wrap round: cell 5 of 3 rows shows row 2.
        other.ScrollCellIndex(5);
        // Kiko is not the player, so the badge stays hidden after the cell is reused.
        Assert.Equal("Kiko", other.playerNameTxt.text);
        Assert.False(other.upwardObj.activeSelf);
    }

    [Fact]
    public void EventRatingCellHidesWhenTheReplyFailed()
    {
        EventRatingDlg dlg = Scene.EventRatingDlg();
        // Status 1 is treated as a failure, just as -1 is for the ranking dialog.
        dlg.setEventRankInfo("""{"status":1}""", 9);
        RatePosItem item = cell(dlg, 0).GetComponent<RatePosItem>();
        // A cell asked to show index 0 after a failed reply deactivates itself.
        item.ScrollCellIndex(0);

        Assert.False(dlg.rankSuccess);
        Assert.False(item.gameObject.activeSelf);
    }
}
