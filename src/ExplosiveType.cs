/// <summary>
/// Explosive trigger kinds, numbered from 0 for Timed to 5 for Message.
/// </summary>
public enum ExplosiveType
{
    Timed,
    Input,
    Motion,
    Impact,
    Smoke,
    Message
}
