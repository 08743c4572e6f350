// Stand-in for UnityEngine.AudioListener (Unity 4): the listener component and the global volume
// (plain state, back to 1 on Engine.Reset).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        static AudioListener()
        {
            Engine.Resetting += ResetState;
        }

        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = value; }
        }

        internal static void ResetState()
        {
            s_Volume = 1f;
        }
    }
}
