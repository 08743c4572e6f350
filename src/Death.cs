/// <summary>
/// Death handling choices; None is 0, so an unset value means None.
/// </summary>
public enum Death
{
    None,
    Ragdoll,
    RagdollAI,
    Replace,
    Explode,
    Combined,
    Objective,
    Message
}
