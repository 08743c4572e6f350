/// <summary>
/// Names camera behaviours; with no values given, FixedFront is 0 and FlyTo 3.
/// </summary>
public enum CameraType
{
    FixedFront,
    RotateAroundAuto,
    RotateAroundManual,
    FlyTo
}
