/*
 * Shows each logo in guiTexs in turn: it fades in, holds for 1.5 seconds, then fades out. After
 * the last logo, scene index 1 loads. With an empty array, nothing loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FadeLogos : MonoBehaviour
{
	public GUITexture[] guiTexs;
	
	public virtual void Start ()
	{
		StartCoroutine(StartFades());
	}
	
	public virtual IEnumerator StartFades ()
	{
		{
			int index = 0;
			while (index < guiTexs.Length)
			{
				bool finished = false;
				if (((index + 1) == guiTexs.Length))
				{
					finished = true;
				}
				// Yielding on the nested coroutine keeps the logos from fading at the same time.
				yield return StartCoroutine(FadeIn(index, finished));
				index++;
			}
		}
	}
	
	public virtual IEnumerator FadeIn (int index, bool finished)
	{		
		{
			int i = 0;
			// i rises by 2 per frame, so alpha reaches 127/255 after 64 frames.
			while (i < 128)
			{
				i++;
				Color color = guiTexs[index].color;
				color.a = (float)i / 255;
				guiTexs[index].color = color;
				yield return null;
				i++;
			}
		}
		yield return new WaitForSeconds(1.5f);
		yield return StartCoroutine(FadeOut(index,finished));
	}
	
	public virtual IEnumerator FadeOut (int index, bool finished)
	{
		int i = 128;
		while (i >= 0)
		{
			i--;
			Color color = guiTexs[index].color;
			color.a = (float)i / 255;
			guiTexs[index].color = color;
			yield return null;
			i--;
		}
		if (finished)
		{
			Application.LoadLevel(1);			
		}
	}
	
	public virtual void Main ()
	{
	}
}
