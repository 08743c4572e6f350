using UnityEngine;
using System.Collections;

/// <summary>
/// One point of a skid mark strip, kept in Skidmarks' ring buffer. lastIndex is the running
/// count of the previous point of the same strip, or -1 for the first point.
/// </summary>
[System.Serializable]
public class markSection
{
	public Vector3 pos;
	public Vector3 normal;
	public Vector4 tangent;
	public Vector3 posl;
	public Vector3 posr;
	public float intensity;
	public int lastIndex;
}
