// Stand-in for UnityEngine.InteractiveCloth (Unity 4): a cloth component with its settings as plain
// data; there is no cloth simulation.
namespace UnityEngine
{
    public class InteractiveCloth : Component
    {
        public InteractiveCloth()
        {
            enabled = true;
            bendingStiffness = 1f;
            stretchingStiffness = 1f;
            damping = 0f;
            useGravity = true;
            density = 1f;
        }

        public bool enabled { get; set; }

        public float bendingStiffness { get; set; }

        public float stretchingStiffness { get; set; }

        public float damping { get; set; }

        public bool useGravity { get; set; }

        public float density { get; set; }
    }
}
