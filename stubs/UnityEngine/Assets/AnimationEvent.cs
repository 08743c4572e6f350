// Stand-in for UnityEngine.AnimationEvent (Unity 4): a function a clip calls, by message to its
// Animation's object, when playback passes the event's time (see Animation); an int parameter.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; }

        public float time { get; set; }

        public int intParameter { get; set; }
    }
}
