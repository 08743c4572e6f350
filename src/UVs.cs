/*
 * Crops a width-by-height block from the renderer's main texture, starting at (x, y). The block
 * goes into a new texture on a new Diffuse material that replaces this renderer's material.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UVs : UnityEngine.MonoBehaviour
{
    public int texSize = 1024;
    public int width;
    public int height;
    public float x;
    public float y;
    private Texture2D tex;
    private Color[] colorArray;
    private MeshRenderer mR;
    public virtual void Awake()
    {
        mR = (MeshRenderer) GetComponent(typeof(MeshRenderer));
        tex = (Texture2D) mR.sharedMaterial.mainTexture;
    }

    public virtual void Start()
    {
        // The texture must be readable. The x and y values are truncated, so 10.7 reads from 10.
        colorArray = tex.GetPixels((int) x, (int) y, width, height, 0);
        Texture2D cropped = new Texture2D(width, height);
        Material material = new Material(Shader.Find("Diffuse"));
        cropped.SetPixels(colorArray, 0);
        // Rebuilds mipmaps and leaves the pixels readable.
        cropped.Apply(true, false);
        material.mainTexture = cropped;
        // Assigned to this renderer only, so other objects using the old material keep it.
        mR.sharedMaterial = material;
    }

    public virtual void Main()
    {
    }
}
