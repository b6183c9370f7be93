// Stand-in for the platform plug-in's leaderboard data: the time scopes a leaderboard can be shown for.
public class LeaderboardData
{
    public enum TimeScope
    {
        AllTime,
        Today
    }
}
