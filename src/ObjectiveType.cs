/// <summary>
/// Destroy is 1 and Capture 2, so the default value 0 matches no member.
/// </summary>
public enum ObjectiveType
{
    Destroy = 1,
    Capture
}
