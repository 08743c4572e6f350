// Stand-in for the Standard Assets image effect ColorCorrectionCurves (the colour-correction-curves camera effect): a camera component the
// quality options switch on and off through Behaviour.enabled. Nothing is rendered.
using UnityEngine;

public class ColorCorrectionCurves : MonoBehaviour
{
}
