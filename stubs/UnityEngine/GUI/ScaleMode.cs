// Stand-in for UnityEngine.ScaleMode (Unity 4): how GUI.DrawTexture fits a texture into its rect.
namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }
}
