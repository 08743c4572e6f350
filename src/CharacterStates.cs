/// <summary>
/// Fourteen character states, numbered from 0 for Idle to 13 for ActionLocked.
/// </summary>
public enum CharacterStates
{
    Idle,
    Running,
    WalkBackwards,
    StrafingLeft,
    StrafingRight,
    ForwardRightTurn,
    ForwardLeftTurn,
    BackRightTurn,
    BackLeftTurn,
    Jumping,
    Falling,
    Landing,
    Dead,
    ActionLocked
}
