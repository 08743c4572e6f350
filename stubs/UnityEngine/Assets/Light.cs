// Stand-in for UnityEngine.Light, LightType and LightShadows (Unity 4): light settings as plain data.
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public class Light : Behaviour
    {
        public Light()
        {
            type = LightType.Point;
            color = new Color(1f, 1f, 1f, 1f);
            intensity = 1f;
            range = 10f;
            spotAngle = 30f;
            shadows = LightShadows.None;
            shadowStrength = 1f;
        }

        public LightType type { get; set; }

        public Color color { get; set; }

        public float intensity { get; set; }

        public float range { get; set; }

        public float spotAngle { get; set; }

        public LightShadows shadows { get; set; }

        public float shadowStrength { get; set; }

        public Texture cookie { get; set; }

    }
}
