// Stand-in for the decal add-on's BulletMarkManager: keeps the marks left in the world, at most
// maxMarks of them (the oldest is destroyed when a new one goes past that), and hands each new
// mark a small extra push so marks lying on one another don't share a depth.
using System.Collections.Generic;
using UnityEngine;

public class BulletMarkManager : MonoBehaviour
{
    /// <summary>How many marks are kept before the oldest is destroyed.</summary>
    public static int maxMarks = 50;
    /// <summary>The depth step between successive marks.</summary>
    public static float pushStep = 0.0001f;

    static readonly List<GameObject> marks = new List<GameObject>();
    static int added;

    static BulletMarkManager()
    {
        Engine.Resetting += ResetState;
    }

    internal static void ResetState()
    {
        marks.Clear();
        added = 0;
    }

    /// <summary>
    /// Keeps a new mark, destroying the oldest ones past maxMarks, and returns the extra push
    /// distance for it: successive marks step through maxMarks distinct depths.
    /// </summary>
    public static float Add(GameObject mark)
    {
        Prune();
        marks.Add(mark);
        while (marks.Count > Mathf.Max(1, maxMarks))
        {
            GameObject oldest = marks[0];
            marks.RemoveAt(0);
            if (oldest != null)
            {
                Object.Destroy(oldest);
            }
        }
        float push = (added % Mathf.Max(1, maxMarks)) * pushStep;
        added++;
        return push;
    }

    static void Prune()
    {
        marks.RemoveAll(m => m == null);
    }
}
