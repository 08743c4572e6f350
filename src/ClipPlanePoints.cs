/*
 * Holds four corner positions, upper and lower, left and right, as one serializable value.
 */
using System;
using UnityEngine;

[Serializable]
public class ClipPlanePoints
{
	public Vector3 UpperLeft;

	public Vector3 UpperRight;

	public Vector3 LowerLeft;

	public Vector3 LowerRight;

	public ClipPlanePoints()
	{
	}
}
