/// <summary>
/// Option categories: Video 0, Controls 1, Audio 2; Video is the default.
/// </summary>
public enum OptionType
{
    Video,
    Controls,
    Audio
}
