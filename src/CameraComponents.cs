/*
 * Groups one camera with its post-effect components into a single serializable bundle.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraComponents
{
	public Camera cam ;
	public ColorCorrectionCurves ccc ;
	public AntialiasingAsPostEffect fxaa ;
	public Vignetting vignetting ;
	public SSAOEffect ssao ;	
}
