/*
 * Holds a flashSpeed value, and its Update and Main bodies are empty.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SpecularFlash : UnityEngine.MonoBehaviour
{
    public float flashSpeed;
    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
