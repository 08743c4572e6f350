// Stand-in for UnityEngine.AudioListener (Unity 4): the listener component and the global volume
// and pause settings (plain state, back to 1 / false on Engine.Reset).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;
        private static bool s_Pause;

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
            s_Pause = false;
        }
    }
}
