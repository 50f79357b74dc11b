/// <summary>
/// Event rating list: the leaderboard rows, with the player's own row found by the driver's name
/// and marked with the places gained since lastRank.
/// </summary>
public class EventRatingDlg : RankDlg
{
    public bool rankSuccess;
    public int playerPosIdx;
    public int playerRank;
    public int playerRankRiseNum;

    public void setEventRankInfo(string dataStr, int lastRank)
    {
        setRankInfo(dataStr);
        string[,] rows = getRankInfoData();
        rankSuccess = rows != null;
        playerPosIdx = -1;

        for (int i = 0; rankSuccess && i < rows.GetLength(0); ++i)
        {
            if (LocalDB.getDriverName().Equals(rows[i, NAME]))
            {
                playerPosIdx = i;
                playerRank = int.Parse(rows[i, RANK]);
                playerRankRiseNum = lastRank - playerRank;
                break;
            }
        }
    }
}
