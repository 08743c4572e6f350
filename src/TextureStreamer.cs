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
		if (Extensions.get_length(texturesToStream) > 0)
		{
			yield return null;
		}
	}

	public virtual IEnumerator UpdateTextureQuality()
	{
		QualitySettings.masterTextureLimit = _QualityControl.texQuality;
		if (Extensions.get_length(texturesToStream) > 0 && !Application.isEditor)
		{
			yield return null;
			if (Application.isEditor)
			{
				Debug.Log("Ignoring Texture Download Because We're In The Editor!");
			}
			StartCoroutine_Auto(StreamMapBundle(RuntimeServices.op_Addition(gameRules.mapName, "Textures")));
		}
	}

	public virtual IEnumerator StreamMapBundle(string map)
	{
		if (Extensions.get_length(texturesToStream) <= 0)
		{
			yield break;
		}
		if (bundle == null)
		{
			WWW wWW = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("http://www.game-host.example/v1/", map), "_"), _QualityControl.texQuality), ".unity3d"));
			yield return wWW;
			if (wWW.error != null)
			{
				Debug.LogError(wWW.error);
				yield break;
			}
			bundle = wWW.assetBundle;
			wWW.Dispose();
		}
		StartCoroutine_Auto(LoadAssetBundleTextures());
	}

	public virtual IEnumerator LoadAssetBundleTextures()
	{
		if (Extensions.get_length(texturesToStream) <= 0)
		{
			yield break;
		}
		for (int i = 0; i < Extensions.get_length(texturesToStream); i++)
		{
			StartCoroutine_Auto(ApplyTexture(i));
			yield return new WaitForSeconds(0.25f * UnityEngine.Random.value);
		}
		bundle.Unload(false);
		bundle = null;
	}

	public virtual IEnumerator ApplyTexture(int i)
	{
		if (Extensions.get_length(texturesToStream) > 0 && !(texturesToStream[i] == null))
		{
			Texture2D texture = (Texture2D)bundle.Load(texturesToStream[i].sharedMaterial.mainTexture.name, typeof(Texture2D));
			yield return null;
			texturesToStream[i].sharedMaterial.mainTexture = texture;
		}
	}

	public virtual void Main()
	{
	}
}
