// Stand-in for the Standard Assets image effect Vignetting (darkened, blurred screen edges): a
// camera component with the blur amount the scripts set and the enabled switch from Behaviour.
// Nothing is rendered.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
    public float blur;
}
