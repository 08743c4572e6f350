// Stand-in for UnityEngine.RenderSettings (Unity 4): the scene's fog, ambient light and skybox as
// plain settable state (back to the defaults on Engine.Reset).
namespace UnityEngine
{
    public static class RenderSettings
    {
        static RenderSettings()
        {
            ResetState();
        }

        public static bool fog { get; set; }

        public static Color fogColor { get; set; }

        public static float fogDensity { get; set; }

        public static Color ambientLight { get; set; }

        public static Material skybox { get; set; }

        internal static void ResetState()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogDensity = 0.01f;
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
            skybox = null;
        }
    }
}
