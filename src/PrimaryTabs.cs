/// <summary>
/// Five primary tabs numbered 0 to 4, starting with Stats at 0.
/// </summary>
public enum PrimaryTabs
{
    Stats,
    Weapons,
    Upgrades,
    Leaderboards,
    Achievements
}
