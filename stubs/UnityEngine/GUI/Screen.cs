// Stand-in for UnityEngine.Screen and Resolution (Unity 4): plain settable screen state.
// The host may set width/height directly (default 1280x720) or through SetResolution.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public sealed class Screen
    {
        static int s_Width;
        static int s_Height;

        static Screen()
        {
            ResetState();
        }

        /// <summary>
        /// Unity's Screen.width and height are read-only; here the host may assign them directly.
        /// </summary>
        public static int width
        {
            get { return s_Width; }
            set { s_Width = value; }
        }

        public static int height
        {
            get { return s_Height; }
            set { s_Height = value; }
        }

        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; }
        public static bool lockCursor { get; set; }

        // The modes the (imaginary) display offers, smallest first.
        public static Resolution[] resolutions
        {
            get
            {
                return new Resolution[] {
                    Make(800, 600), Make(1024, 768), Make(1280, 720), Make(1280, 800),
                    Make(1366, 768), Make(1600, 900), Make(1920, 1080) };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen, 60);
        }

        /// <summary>
        /// preferredRefreshRate is ignored and the size changes at once; Unity uses the rate and
        /// switches after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }

        static Resolution Make(int w, int h)
        {
            Resolution r = new Resolution();
            r.width = w;
            r.height = h;
            r.refreshRate = 60;
            return r;
        }

        internal static void ResetState()
        {
            s_Width = 1280;
            s_Height = 720;
            fullScreen = false;
            showCursor = true;
            lockCursor = false;
        }
    }
}
