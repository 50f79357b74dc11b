/*
 * Fills one cell of the event rating list from EventRatingDlg's rank table. The cell is hidden
 * when there is no usable table or when the ranking did not succeed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatePosItem : ScrollCellCallBack
{
	public EventRatingDlg eventRatingDlg;
	
	public GameObject rankNumObj;
	public Text rankNumTxt;
	
	public Text playerNameTxt;
	public Text playerTimeTxt;
	public Text carNameTxt;
	public Image countryImg;
	
	public GameObject upwardObj;
	public Text upwardNum;
	
	public override void ScrollCellIndex (int idx)
	{
		if (eventRatingDlg == null)
		{
			gameObject.SetActive(false);
			return;
		}
		
		base.ScrollCellIndex(idx);
		
		string[,] datas = eventRatingDlg.getRankInfoData();
		if (datas == null || datas.GetLength(1) <= 4 || datas.GetLength (0) < 1)
		{
			gameObject.SetActive (false);
			return;
		}
		if (eventRatingDlg.rankSuccess)
		{
			// The cell index wraps over the row count, so with 5 rows cell 7 shows row 2.
			idx %= datas.GetLength(0);
			playerNameTxt.text = datas[idx, RankDlg.NAME];
			playerTimeTxt.text = datas[idx, RankDlg.SCORE];
			carNameTxt.text = datas[idx, RankDlg.CAR];
			
			int rankIdx = int.Parse(datas[idx, RankDlg.RANK]);
			
			rankNumObj.SetActive(true);
			rankNumTxt.text = rankIdx.ToString();
			
			countryImg.sprite = XGlobal.instance.getCountryIconSprite(datas[idx, RankDlg.COUNTRY]);
			
			// The rise badge appears only on the cell that matches both the player's position
			// index and the player's rank, and it shows playerRankRiseNum.
			if (idx == eventRatingDlg.playerPosIdx && rankIdx == eventRatingDlg.playerRank)
			{
				upwardObj.SetActive(true);
				upwardNum.text = eventRatingDlg.playerRankRiseNum + string.Empty;
			}
			else
			{
				upwardObj.SetActive(false);
			}
		}
		else
		{
			gameObject.SetActive (false);
		}
	}
}
