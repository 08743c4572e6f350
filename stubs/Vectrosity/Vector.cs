// Stand-in for Vectrosity's Vector (its static drawing entry points): marks a line as drawn every
// frame, and destroys a line's GameObject.
using UnityEngine;

public class Vector
{
    /// <summary>Marks the line to be redrawn every frame (no drawing happens here).</summary>
    public static void DrawLine3DAuto(VectorLine line)
    {
        line.autoDraw = true;
    }

    /// <summary>Destroys the line's GameObject and clears the caller's reference.</summary>
    public static void DestroyLine(ref VectorLine line)
    {
        if (line == null)
        {
            return;
        }
        if (line.vectorObject != null)
        {
            Object.Destroy(line.vectorObject);
        }
        line.autoDraw = false;
        line = null;
    }
}
