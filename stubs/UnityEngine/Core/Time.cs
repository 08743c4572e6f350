// Stand-in for UnityEngine.Time (Unity 4): simulated time. Each Engine.Frame() advances it by
// Engine.deltaTime (1/60 s unless the host sets another step) times timeScale. Inside FixedUpdate,
// time and deltaTime give the fixed-step values, as in Unity.
namespace UnityEngine
{
    public class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static double s_fixedTime;
        internal static float s_deltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;
        static float s_fixedDeltaTime = 0.02f;
        static float s_timeScale = 1f;

        internal static void ResetState()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_fixedTime = 0;
            s_deltaTime = 0;
            s_frameCount = 0;
            s_inFixedStep = false;
            s_fixedDeltaTime = 0.02f;
            s_timeScale = 1f;
        }

        internal static void Advance(float step)
        {
            s_frameCount++;
            s_unscaledTime += step;
            s_deltaTime = step * s_timeScale;
            s_time += s_deltaTime;
        }

        public static float time
        {
            get { return (float)(s_inFixedStep ? s_fixedTime : s_time); }
        }

        public static float deltaTime
        {
            get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }
    }
}
