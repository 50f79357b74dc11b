/*
 * Fills one leaderboard scroll cell from RankDlg's rank table. The cell index is offset by one
 * because row 0 belongs to the player panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItemScrollCallBack : ScrollCellCallBack
{
	public RankDlg rankDlg;
	
	public GameObject top3IconObj;
	public GameObject rankIcon1st;
	public GameObject rankIcon2nd;
	public GameObject rankIcon3rd;
	public Text top3RankNumTxt;
	
	public GameObject rankNumObj;
	public Text rankNumTxt;
	
	public Text playerNameTxt;
	public Text playerTimeTxt;
	public Text carNameTxt;
	
	public override void ScrollCellIndex (int idx)
	{
		if (rankDlg == null)
		{
			return;
		}
		
		string[,] rankDatas = rankDlg.getRankInfoData();
		// Skips the cell when no table is set or when the table has fewer than five columns.
		if (rankDatas == null || rankDatas.GetLength(0) <= idx || rankDatas.GetLength(1) <= 4)
		{
			return;
		}
		
		base.ScrollCellIndex(idx);
		
		playerNameTxt.text = rankDatas[idx + 1, RankDlg.NAME];
		playerTimeTxt.text = rankDatas[idx + 1, RankDlg.SCORE];
		carNameTxt.text = rankDatas[idx + 1, RankDlg.CAR];		
		
		int rankIdx = int.Parse(rankDatas[idx + 1, RankDlg.RANK]);
		// Ranks above 3 show a plain number. Ranks 1 to 3 show the matching medal: rank 2 enables
		// only rankIcon2nd, and the number also goes to top3RankNumTxt.
		if (rankIdx > 3)
		{
			top3IconObj.SetActive(false);
			
			rankNumObj.SetActive(true);
			rankNumTxt.text = rankIdx.ToString();
		}
		else
		{
			rankNumObj.SetActive(false);
			
			top3IconObj.SetActive(true);
			rankIcon1st.SetActive(rankIdx == 1);
			rankIcon2nd.SetActive(rankIdx == 2);
			rankIcon3rd.SetActive(rankIdx == 3);
			top3RankNumTxt.text = rankIdx.ToString();
		}
	}
}
