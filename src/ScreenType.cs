/// <summary>
/// Screen kinds; None is 0, so a default value means no screen.
/// </summary>
public enum ScreenType
{
    None,
    Quickplay,
    ServerBrowser,
    Options,
    PlayerUpgrade
}
