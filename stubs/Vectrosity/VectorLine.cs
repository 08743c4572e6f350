// Stand-in for Vectrosity's VectorLine (a line-drawing add-on): a named line of 3D points with a
// material and width, and the GameObject made for it. Nothing is drawn.
using UnityEngine;

public class VectorLine
{
    public string name;
    public Vector3[] points3;
    public Material material;
    public float lineWidth;
    public GameObject vectorObject;
    /// <summary>True once Vector.DrawLine3DAuto has been called for the line.</summary>
    public bool autoDraw;

    /// <summary>Makes the line and its GameObject (named after the line) in the scene.</summary>
    public VectorLine(string name, Vector3[] points, Material material, float width)
    {
        this.name = name;
        points3 = points;
        this.material = material;
        lineWidth = width;
        vectorObject = new GameObject(name);
    }
}
