/// <summary>
/// Two character stances; Crouched is 0 and so the default value.
/// </summary>
public enum CharacterStance
{
    Crouched,
    Standing
}
