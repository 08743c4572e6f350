/// <summary>
/// Three use actions: PickUp 0, Arm 1, Disarm 2; PickUp is the default.
/// </summary>
public enum Use
{
    PickUp,
    Arm,
    Disarm
}
