/// <summary>
/// One leaderboard row: user name, model id and score.
/// </summary>
public class LeaderboardItem
{
    public string userName;
    public int modelID;
    public int scores;
}
