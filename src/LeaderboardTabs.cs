/// <summary>
/// Leaderboard tabs: Cash 0, XP 1, Kills 2; Cash is the default.
/// </summary>
public enum LeaderboardTabs
{
    Cash,
    XP,
    Kills
}
