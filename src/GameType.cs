/// <summary>
/// Game modes numbered 0 to 5, with Zombies as the last, 5.
/// </summary>
public enum GameType
{
    Deathmatch,
    TeamDeathmatch,
    CaptureTheFlag,
    SearchAndDestroy,
    LastManStanding,
    Zombies
}
