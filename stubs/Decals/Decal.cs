// Stand-in for the decal add-on's Decal component (a mark projected onto the objects it lies on):
// keeps its settings and, on CalculateDecal, records what it was built from. No mesh is made.
using UnityEngine;

public class Decal : MonoBehaviour
{
    /// <summary>How many decals the scripts have asked for (they count it themselves).</summary>
    public static int dCount;

    public Material decalMaterial;
    public DecalMode decalMode;
    public float pushDistance;
    public GameObject[] affectedObjects;

    /// <summary>How many live affected objects the last CalculateDecal covered.</summary>
    public int affectedCount;
    /// <summary>How many times CalculateDecal has run on this decal.</summary>
    public int calculations;

    static Decal()
    {
        Engine.Resetting += ResetState;
    }

    internal static void ResetState()
    {
        dCount = 0;
    }

    /// <summary>
    /// Builds the decal: counts the live objects it is laid on and puts the decal material on its
    /// own renderer when it has one.
    /// </summary>
    public void CalculateDecal()
    {
        calculations++;
        affectedCount = 0;
        if (affectedObjects != null)
        {
            foreach (GameObject affected in affectedObjects)
            {
                if (affected != null)
                {
                    affectedCount++;
                }
            }
        }
        Renderer own = (Renderer)GetComponent(typeof(Renderer));
        if (own != null && decalMaterial != null)
        {
            own.sharedMaterial = decalMaterial;
        }
    }
}
