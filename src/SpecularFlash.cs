using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SpecularFlash : UnityEngine.MonoBehaviour
{
    public float flashSpeed;
    public virtual void Update()
    {
        return;
    }

    public virtual void Main()
    {
        return;
    }
}
