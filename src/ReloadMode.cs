/// <summary>
/// Two reload modes; Clip is 0 and so the default value.
/// </summary>
public enum ReloadMode
{
    Clip,
    Shell
}
