// Stand-in for UnityEngine.InteractiveCloth (Unity 4): a cloth component with its settings as plain
// data; there is no cloth simulation.
namespace UnityEngine
{
    public class InteractiveCloth : Component
    {
        public InteractiveCloth()
        {
            enabled = true;
            useGravity = true;
        }

        public bool enabled { get; set; }

        public bool useGravity { get; set; }
    }
}
