// Stand-in for UnityEngine.GUIElement, GUITexture and TextMesh (Unity 4): screen overlays
// and 3D text as plain data; nothing is drawn.
namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
    }

    public class GUITexture : GUIElement
    {
        public GUITexture()
        {
            color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }

        public Texture texture { get; set; }

        public Color color { get; set; }

        public Rect pixelInset { get; set; }
    }

    public class TextMesh : Component
    {
        public TextMesh()
        {
            text = "";
            color = new Color(1f, 1f, 1f, 1f);
        }

        public string text { get; set; }

        public Color color { get; set; }

    }
}
