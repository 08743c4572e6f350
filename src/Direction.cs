/// <summary>
/// Eight movement directions plus Stationary, which is 0 and the default.
/// </summary>
public enum Direction
{
    Stationary,
    Forward,
    Backward,
    Left,
    Right,
    LeftForward,
    RightForward,
    LeftBackward,
    RightBackward
}
