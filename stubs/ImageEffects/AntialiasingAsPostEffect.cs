// Stand-in for the Standard Assets image effect AntialiasingAsPostEffect (the post-process anti-aliasing camera effect): a camera component the
// quality options switch on and off through Behaviour.enabled. Nothing is rendered.
using UnityEngine;

public class AntialiasingAsPostEffect : MonoBehaviour
{
}
