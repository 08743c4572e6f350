// Stand-in for the Standard Assets image effect SSAOEffect (the screen-space ambient occlusion camera effect): a camera component the
// quality options switch on and off through Behaviour.enabled. Nothing is rendered.
using UnityEngine;

public class SSAOEffect : MonoBehaviour
{
}
