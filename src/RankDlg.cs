/*
 * Displays a leaderboard popup from rank rows that setRankInfo parses out of a JSON array into a
 * string table. initRankList puts row 0 in the player panel above the scroll view and gives the
 * scroll view one cell per remaining row. RankItemScrollCallBack cells then read the same table
 * through getRankInfoData. Because initRankList runs inside show, the table must already be set
 * when show is called for rows to appear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankDlg : BasePopupUI
{
    /// <summary>
    /// Column indices into the second dimension of rankInfo; setRankInfo allocates exactly five
    /// columns, one per constant.
    /// </summary>
    public const int RANK = 0;
    public const int NAME = 1;
    public const int SCORE = 2;
    public const int CAR = 3;
    public const int COUNTRY = 4;
    public const string ITEM_OBJ_POOL = "RankItem";

    private bool globalRankGetting = false;
    private bool friendRankGetting = false;

    public Transform panel;
    public LoopVerticalScrollRect verticalScrollRect;

    /// <summary>
    /// Rank rows, one per leaderboard entry. Null when nothing was parsed, when the reply carried a
    /// status field, or when parsing threw.
    /// </summary>
    private string[,] rankInfo;

    public override void show(Action showCompleteEvent = null, System.Object data = null)
    {
        base.show(showCompleteEvent, data);

        // Both fetch flags are cleared on every show so commonClick is not blocked by an earlier
        // opening.
        globalRankGetting = false;
        friendRankGetting = false;

        initRankList();

        if (LocalDB.getDriverName().Equals("NoneYsk"))
        {
            XGlobal.instance.submitDriverName(LocalDB.playerChangedName);
        }

        // Server time arrives through a callback; only a non-empty reply updates the stored value.
        IvyCloudNew.Instance.RequestServerSecTime((string dataStr) =>
        {
            if (!string.IsNullOrEmpty(dataStr))
            {
                LocalDB.updateServerTime(long.Parse(dataStr));
            }
        });

        if (LocalDB.countryCode.Equals("NONE"))
        {
            LocalDB.checkCountryCode();
        }

        trans.Find("RankTab/Btn-Global").GetComponent<Toggle>().isOn = true;
    }

	void initRankList()
	{
		int count = 0;
		
		if (rankInfo != null)
		{
			count = rankInfo.GetLength(0);
			
			LogManager.LogError("totalCount: " + count);
			if (count > 101)
				// Rank dialog only shows 101 items, first one shows user info.
				count = 101;
		}		
		
		if (count > 0)
		{
			panel.gameObject.SetActive (true);
			panel.parent.Find("RankFailed").gameObject.SetActive(false);
			
			// just to show user's info above ScrollRect, not in it.
			// so we have to use verticalScrollRect.totalCount = count - 1.
			trans.Find("BG/Player/RankNum").GetComponent<Text>().text = rankInfo[0, RANK];
			trans.Find("BG/Player/Name").GetComponent<Text>().text = rankInfo[0, NAME];
			trans.Find("BG/Player/Time").GetComponent<Text>().text = rankInfo[0, SCORE];
		}
		else
		{
			panel.gameObject.SetActive (false);
			panel.parent.Find("RankFailed").gameObject.SetActive(true);
		}
		
		if (verticalScrollRect != null)
		{
			// One cell fewer than the row count because row 0 sits in the player panel: 101 rows
			// give 100 cells, and an empty table gives 0 rather than -1.
			verticalScrollRect.totalCount = count - 1 >= 0 ? count - 1 : 0;
			verticalScrollRect.RefreshCells();
		}
	}
	
	/// <summary>
	/// Rebuilds rankInfo from a JSON array of entries. Each entry gives r (rank), s (score,
	/// formatted by convertToMinuteTime) and i, a JSON string whose backslashes are stripped before
	/// it is parsed for nick, car and cid. Absent keys leave those cells null.
	/// </summary>
	public void setRankInfo(string dataStr)
	{
		rankInfo = null;
		if (!string.IsNullOrEmpty(dataStr))
		{
			try
			{
				JSONObject jsonData = new JSONObject(dataStr);
				// A reply with a status field counts as having no rows, so rankInfo stays null.
				if (jsonData.HasField("status"))
				{
					return;
				}
				
				List<JSONObject> list = jsonData.list;
				int count;
				
				if (list != null)
				{
					JSONObject jsonObj = null;
					
					count = list.Count;
					if (count > 0)
					{
						rankInfo = new string[count, 5];
						
						for (int i = 0; i < count; i++)
						{
							jsonObj = list[i];
							rankInfo[i, RANK] = (int)jsonObj["r"].n + string.Empty;
							rankInfo[i, SCORE] = XUtils.Tools.convertToMinuteTime((int)jsonObj["s"].n);
							
							string infoStr = jsonObj["i"].str;
							if (!string.IsNullOrEmpty(infoStr))
							{
								infoStr = infoStr.Replace("\\", string.Empty);
								JSONObject infoJson = new JSONObject(infoStr);
								if (infoJson.HasField("nick"))
								{
									rankInfo[i, NAME] = infoJson["nick"].str;
								}
								if (infoJson.HasField("car"))
								{
									rankInfo[i, CAR] = infoJson["car"].str;
								}
								if (infoJson.HasField("cid"))
								{
									rankInfo[i, COUNTRY] = infoJson["cid"].str;
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any parse failure discards partly filled rows, so initRankList sees no rows
				// instead of a half-built table.
				rankInfo = null;
				LogManager.LogError("parse rank json data error\n" + e.StackTrace);
			}
			finally
			{
				
			}
		}
	}

    public void commonClick(GameObject btn)
    {
        if (globalRankGetting || friendRankGetting)
        {
            return;
        }

        switch (btn.name)
        {
            case "Close":
                onBack();
                break;
            case "Change":
                // Renaming is only offered when GameUI.instance is null. A negative vipLv opens
                // the VIP shop tab instead of the rename dialog.
                if (GameUI.instance == null)
                {
                    if (LocalDB.vipLv < 0)
                    {
                        MsgFacade.sendMsg(MsgFacade.MsgType.ShowShopDlg, ShopDlg.ShopTabState.Vip);
                    }
                    else
                    {
                        MsgFacade.sendMsg(MsgFacade.MsgType.ShowChangeNameDlg);
                    }
                }
                break;
        }
    }

    public override void onBack()
    {
        base.onBack();

        hide(null);
        if (GameUI.instance == null)
        {
            MsgFacade.sendMsg(MsgFacade.MsgType.ShowEventDetailDlg);
        }
        else
        {
            MsgFacade.sendMsg(MsgFacade.MsgType.ShowMaintainDlg);
        }
    }

    public string[,] getRankInfoData()
    {
        return rankInfo;
    }
}
