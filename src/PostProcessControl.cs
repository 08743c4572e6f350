/*
 * Sets the vignetting blur to 35 when Model gets true, and back to defaultIntensity otherwise.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityScript.Lang;

[Serializable]
public class PostProcessControl : UnityEngine.MonoBehaviour
{
    public Vignetting vignetting;
    public float defaultIntensity;
    public bool isActive;
    private bool lerping;
    public virtual void Model(bool a)
    {
        float intensity;
        if (a)
            intensity = 35;
        else
            intensity = defaultIntensity;
        vignetting.blur = intensity;
    }

    public virtual void Main()
    {
        return;
    }
}
