// Stand-ins for UnityEngine.SendMessageOptions and UnityEngine.Space (Unity 4).
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum Space
    {
        World,
        Self
    }
}
