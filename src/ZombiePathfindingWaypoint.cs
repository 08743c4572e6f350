/*
 * Marks a scene position that ZombieManager collects on the master client as a random pathfinding
 * destination.
 */
using System;
using UnityEngine;

[Serializable]
public class ZombiePathfindingWaypoint : MonoBehaviour
{
    /// <summary>
    /// Draws a translucent white sphere with a purple outline, radius 1, in the Scene view.
    /// </summary>
    public virtual void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 1f, 1f, 0.4f);
        Gizmos.DrawSphere(transform.position, 1f);
        Gizmos.color = new Color(0.45f, 0.15f, 1f, 1f);
        Gizmos.DrawWireSphere(transform.position, 1f);
    }

    public virtual void Main()
    {
    }
}
