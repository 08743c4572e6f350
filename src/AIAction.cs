/// <summary>
/// Selects what ZombieManager.ProcessRequest does for a zombie's queued request.
/// </summary>
public enum AIAction
{
    PathfindingUpdate,
    CheckForAttackTarget
}
