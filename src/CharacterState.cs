/// <summary>
/// Five character states numbered 0 to 4; Idle is the default value.
/// </summary>
public enum CharacterState
{
    Idle,
    Jog,
    Run,
    Jump,
    Fire
}
