// Stand-in for UnityEngine.Gizmos (Unity 4): editor gizmo drawing; there is no editor here, so the
// draw calls do nothing and record nothing. `color` is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        private static Color s_Color = new Color(1f, 1f, 1f, 1f);

        public static Color color
        {
            get { return s_Color; }
            set { s_Color = value; }
        }

        public static void DrawIcon(Vector3 center, string name)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
