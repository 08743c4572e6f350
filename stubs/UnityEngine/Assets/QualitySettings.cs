// Stand-in for UnityEngine.QualitySettings and AnisotropicFiltering (Unity 4): the quality knobs
// the options menus read and write, as plain settable state (back to the defaults on Engine.Reset).
namespace UnityEngine
{
    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2
    }

    public static class QualitySettings
    {
        static QualitySettings()
        {
            ResetState();
        }

        public static float shadowDistance { get; set; }

        public static int shadowCascades { get; set; }

        public static int masterTextureLimit { get; set; }

        public static AnisotropicFiltering anisotropicFiltering { get; set; }

        internal static void ResetState()
        {
            shadowDistance = 40f;
            shadowCascades = 4;
            masterTextureLimit = 0;
            anisotropicFiltering = AnisotropicFiltering.Enable;
        }
    }
}
