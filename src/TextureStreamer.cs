/*
 * Replaces the main textures of listed renderers with versions from a downloaded asset bundle
 * matching the current texture quality. UpdateTextureQuality sets the engine texture limit and,
 * outside the editor, starts StreamMapBundle with the GameRules map name. StreamMapBundle
 * downloads a bundle if none is held, then LoadAssetBundleTextures applies the textures and
 * unloads the bundle.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TextureStreamer : MonoBehaviour
{
	public MeshRenderer[] texturesToStream;

	public AssetBundle bundle;

	private GameRules gameRules;

	public TextureStreamer()
	{
	}

	public virtual void Awake()
	{
		if (GameObject.Find("Rules"))
		{
			gameRules = (GameRules)GameObject.Find("Rules").GetComponent(typeof(GameRules));
		}
	}

	public virtual IEnumerator Start()
	{
		if (texturesToStream.Length > 0)
		{
			yield return null;
		}
	}

	public virtual IEnumerator UpdateTextureQuality()
	{
		QualitySettings.masterTextureLimit = _QualityControl.texQuality;
		if (texturesToStream.Length > 0 && !Application.isEditor)
		{
			yield return null;
			if (Application.isEditor)
			{
				Debug.Log("Ignoring Texture Download Because We're In The Editor!");
			}
			StartCoroutine_Auto(StreamMapBundle(gameRules.mapName + "Textures"));
		}
	}

	public virtual IEnumerator StreamMapBundle(string map)
	{
		if (texturesToStream.Length <= 0)
		{
			yield break;
		}
		if (bundle == null)
		{
			// The bundle name joins the map argument and the quality level, so each quality level
			// needs its own bundle.
			WWW download = new WWW("http://www.game-host.example/v1/" + map + "_" + _QualityControl.texQuality + ".unity3d");
			yield return download;
			if (download.error != null)
			{
				Debug.LogError(download.error);
				yield break;
			}
			bundle = download.assetBundle;
			download.Dispose();
		}
		StartCoroutine_Auto(LoadAssetBundleTextures());
	}

	public virtual IEnumerator LoadAssetBundleTextures()
	{
		if (texturesToStream.Length <= 0)
		{
			yield break;
		}
		for (int i = 0; i < texturesToStream.Length; i++)
		{
			StartCoroutine_Auto(ApplyTexture(i));
			// Each texture starts after a random wait of 0 to 0.25 seconds, which spreads the
			// loads over frames.
			yield return new WaitForSeconds(0.25f * UnityEngine.Random.value);
		}
		bundle.Unload(false);
		bundle = null;
	}

	public virtual IEnumerator ApplyTexture(int i)
	{
		if (texturesToStream.Length > 0 && !(texturesToStream[i] == null))
		{
			// The texture is looked up in the bundle by the name of the material's current main
			// texture.
			Texture2D texture = (Texture2D)bundle.Load(texturesToStream[i].sharedMaterial.mainTexture.name, typeof(Texture2D));
			yield return null;
			texturesToStream[i].sharedMaterial.mainTexture = texture;
		}
	}

	public virtual void Main()
	{
	}
}
