/*
 * Covers the screen with this object's GUITexture and fades it out from half opacity. Awake caches
 * the texture so that Start can size it and launch the fade coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class FadeBlack : MonoBehaviour
{
	private GUITexture guiTex;
	
	public virtual void Awake ()
	{
		guiTex = (GUITexture)GetComponent(typeof(GUITexture));
	}
	
	public virtual void Start ()
	{
		guiTex.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		StartCoroutine(FadeOut());
	}
	
	public virtual IEnumerator FadeOut ()
	{
		int i = 128;
		// i drops by 2 per frame, so alpha goes 127/255, 125/255 and so on, over 65 frames.
		while (i >= 0)
		{
			i--;
			Color color = guiTex.color;
			color.a = (float)i / 255;
			guiTex.color = color;
			yield return null;
			i--;
		}
	}
	
	public virtual void Main ()
	{
	}
}
