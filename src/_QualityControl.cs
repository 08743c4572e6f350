/*
 * Keeps graphics options as static state, stores them in PlayerPrefs and applies them to post
 * effects on scene cameras. Awake keeps the object alive across scene loads and finds the menu
 * ButtonControl. LoadedLevel refreshes per-scene references, and when a "Rules" object exists it
 * rebuilds the camera list. It then replays the saved options through the Enable methods, each of
 * which both applies a choice and saves it. ApplyOptions applies a full set at once, restarts
 * texture streaming and can tell both GUIs to reload. Cameras must be gathered before the effect
 * toggles can reach them; with an empty list the toggles only save prefs.
 */
using System;
using UnityEngine;

[Serializable]
public class _QualityControl : MonoBehaviour
{
    /// <summary>
    /// Mirrors the last EnableShadows call; starts true until options load.
    /// </summary>
    [NonSerialized]
    public static bool enableShadows = true;

    [NonSerialized]
    public static bool enableAF;

    /// <summary>
    /// Taken from QualitySettings.masterTextureLimit in Awake; nothing here changes it afterwards.
    /// </summary>
    [NonSerialized]
    public static int texQuality;

    [NonSerialized]
    public static TextureStreamer textureStreamer;

    /// <summary>
    /// Holds one CameraComponents entry per gathered camera. It is cleared on each FindCameras, and
    /// being static it outlives scene loads.
    /// </summary>
    [NonSerialized]
    public static UnityScript.Lang.Array cameras = new UnityScript.Lang.Array();

    [NonSerialized]
    public static ButtonControl buttonControl;

    [NonSerialized]
    public static PlayerGUI playerGUI;

    public virtual void Awake()
    {
        // The object and its statics survive scene changes, so LoadedLevel has to refresh the
        // references that belong to a scene.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        texQuality = QualitySettings.masterTextureLimit;
        // A "MenuButtons" object must exist when Awake runs; Find returns null otherwise and
        // GetComponent on it throws.
        buttonControl = (ButtonControl)GameObject.Find("MenuButtons").GetComponent(typeof(ButtonControl));
    }

    public virtual void LoadedLevel()
    {
        // Each reference is replaced only when its object is found; otherwise the old value stays.
        // A destroyed object left behind tests false in Unity's bool checks, so ApplyOptions skips
        // it.
        if (GameObject.Find("TextureStreamer"))
            textureStreamer = (TextureStreamer)GameObject.Find("TextureStreamer").GetComponent(typeof(TextureStreamer));
        if (GameObject.Find("Global"))
            playerGUI = (PlayerGUI)GameObject.Find("Global").GetComponent(typeof(PlayerGUI));
        // Without a "Rules" object the camera list from the previous rebuild is left as it is, and
        // saved options are not replayed.
        if (GameObject.Find("Rules") != null)
            FindCameras();
    }

    public virtual void FindCameras()
    {
        cameras.Clear();
        // Camera.allCameras lists only enabled cameras, so a camera that is disabled at this
        // moment gets no entry.
        Camera[] cams = Camera.allCameras;
        for (int i = 0; i < cams.Length; i++)
        {
            // Cameras with these two names are matched by name only and get no entry.
            if (cams[i].gameObject.name == "PreviewCamera" || cams[i].gameObject.name == "FPSCamera")
            {
                continue;
            }
            CameraComponents c = new CameraComponents();
            cameras.Push(c);
            // The new entry is the last element, so its index is length minus one.
            GatherEffects(cameras.length - 1, cams[i]);
        }
        // Runs after the list is filled, so the saved effect choices reach the new cameras.
        LoadOptions();
    }

    /// <summary>
    /// Stores the camera and its four post effects in one entry through late-bound property sets. A
    /// camera without an effect stores null for it, and toggling that effect later skips it.
    /// </summary>
    public virtual void GatherEffects(int i, Camera c)
    {
        Boo.Lang.Runtime.RuntimeServices.SetProperty(cameras[i], "cam", c);
        Boo.Lang.Runtime.RuntimeServices.SetProperty(cameras[i], "ccc", (ColorCorrectionCurves)c.GetComponent(typeof(ColorCorrectionCurves)));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(cameras[i], "fxaa", (AntialiasingAsPostEffect)c.GetComponent(typeof(AntialiasingAsPostEffect)));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(cameras[i], "vignetting", (Vignetting)c.GetComponent(typeof(Vignetting)));
        Boo.Lang.Runtime.RuntimeServices.SetProperty(cameras[i], "ssao", (SSAOEffect)c.GetComponent(typeof(SSAOEffect)));
    }

    /// <summary>
    /// Reads each key with a default, and any nonzero value counts as on. With no saved prefs this
    /// gives CCC off, FXAA on, vignetting on, SSAO off, shadows on at distance 40 with 4 cascades,
    /// and AF off. Because every Enable call writes its key back, all keys exist after the first
    /// load.
    /// </summary>
    public virtual void LoadOptions()
    {
        int loadCCC = PlayerPrefs.GetInt("ccc", 0);
        if (loadCCC == 0)
            EnableCCC(false);
        else
            EnableCCC(true);
        int loadFXAA = PlayerPrefs.GetInt("fxaa", 1);
        if (loadFXAA == 0)
            EnableFXAA(false);
        else
            EnableFXAA(true);
        int loadVignette = PlayerPrefs.GetInt("vignetting", 1);
        if (loadVignette == 0)
            EnableVignetting(false);
        else
            EnableVignetting(true);
        int loadSSAO = PlayerPrefs.GetInt("ssao", 0);
        if (loadSSAO == 0)
            EnableSSAO(false);
        else
            EnableSSAO(true);
        int loadShadows = PlayerPrefs.GetInt("shadows", 1);
        int defaultShadowDist = (int)QualitySettings.shadowDistance;
        int defaultShadowCascades = QualitySettings.shadowCascades;
        // The saved distance and cascades are what get passed on. The float is truncated, so a
        // saved 37.8 becomes 37.
        defaultShadowDist = (int)PlayerPrefs.GetFloat("shadowDist", 40);
        defaultShadowCascades = PlayerPrefs.GetInt("shadowCascades", 4);
        if (loadShadows == 0)
            EnableShadows(false, defaultShadowDist, defaultShadowCascades);
        else
            EnableShadows(true, defaultShadowDist, defaultShadowCascades);
        int loadAF = PlayerPrefs.GetInt("af", 0);
        if (loadAF == 0)
            EnableAF(false);
        else
            EnableAF(true);
    }

    /// <summary>
    /// Effects and quality settings are applied first, which writes every pref key before the
    /// texture streamer restarts and the GUIs reload. Passing false for updateGUI skips the GUI
    /// refresh.
    /// </summary>
    public static void ApplyOptions(bool enableCCC, bool enableFXAA, bool enableVignetting, bool enableSSAO, bool shadows, float dist, int cascades, bool af, bool updateGUI)
    {
        EnableCCC(enableCCC);
        EnableFXAA(enableFXAA);
        EnableVignetting(enableVignetting);
        EnableSSAO(enableSSAO);
        ApplyQualitySettings(shadows, dist, cascades, af);
        // The coroutine runs on the streamer's own MonoBehaviour, so it stops if that object is
        // destroyed.
        if (textureStreamer)
            textureStreamer.StartCoroutine_Auto(textureStreamer.UpdateTextureQuality());
        if (updateGUI)
        {
            if (playerGUI)
                playerGUI.LoadOptions();
            if (buttonControl)
                buttonControl.LoadOptions();
        }
    }

    /// <summary>
    /// Changes shadows and AF only; camera effects, texture streaming and GUIs are left alone.
    /// </summary>
    public static void ApplyQualitySettings(bool shadows, float dist, int cascades, bool af)
    {
        EnableShadows(shadows, dist, cascades);
        EnableAF(af);
    }

    /// <summary>
    /// Turning shadows off forces distance 0 and a single cascade. Turning them on applies the
    /// given distance and cascades (so saved values come back at LoadOptions) and records them.
    /// </summary>
    public static void EnableShadows(bool s, float d, int c)
    {
        int saveShadows = 0;
        if (s)
        {
            saveShadows = 1;
            QualitySettings.shadowDistance = d;
            QualitySettings.shadowCascades = c;
        }
        else
        {
            QualitySettings.shadowDistance = 0;
            QualitySettings.shadowCascades = 1;
        }
        PlayerPrefs.SetInt("shadows", saveShadows);
        PlayerPrefs.SetFloat("shadowDist", d);
        PlayerPrefs.SetInt("shadowCascades", c);
        enableShadows = s;
    }

    /// <summary>
    /// Only saves the pref and sets enableAF; no QualitySettings value is changed here.
    /// </summary>
    public static void EnableAF(bool a)
    {
        int saveAF = 0;
        if (a)
            saveAF = 1;
        PlayerPrefs.SetInt("af", saveAF);
        enableAF = a;
    }

    /// <summary>
    /// The pref is written before the loop, so the choice is stored even when no cameras have been
    /// gathered yet. Each entry's effect is read late-bound and enabled or disabled unless it is
    /// null. It is then written back to the entry's "ccc" member through the UnityScript value-type
    /// propagation call.
    /// </summary>
    public static void EnableCCC(bool c)
    {
        int saveCCC = 0;
        if (c)
            saveCCC = 1;
        PlayerPrefs.SetInt("ccc", saveCCC);
        for (int i = 0; i < cameras.length; i++)
        {
            object target = cameras[i];
            object effect = UnityScript.Lang.UnityRuntimeServices.GetProperty(target, "ccc");
            if (effect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(effect, "enabled", c);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(target, "ccc", effect) });
        }
    }

    /// <summary>
    /// Follows the EnableCCC pattern for the "fxaa" key and effect; LoadOptions treats this one as
    /// on by default.
    /// </summary>
    public static void EnableFXAA(bool f)
    {
        int saveFXAA = 0;
        if (f)
            saveFXAA = 1;
        PlayerPrefs.SetInt("fxaa", saveFXAA);
        for (int i = 0; i < cameras.length; i++)
        {
            object target = cameras[i];
            object effect = UnityScript.Lang.UnityRuntimeServices.GetProperty(target, "fxaa");
            if (effect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(effect, "enabled", f);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(target, "fxaa", effect) });
        }
    }

    /// <summary>
    /// Follows the EnableCCC pattern for the "vignetting" key and effect; on by default at load.
    /// </summary>
    public static void EnableVignetting(bool v)
    {
        int saveVignette = 0;
        if (v)
            saveVignette = 1;
        PlayerPrefs.SetInt("vignetting", saveVignette);
        for (int i = 0; i < cameras.length; i++)
        {
            object target = cameras[i];
            object effect = UnityScript.Lang.UnityRuntimeServices.GetProperty(target, "vignetting");
            if (effect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(effect, "enabled", v);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(target, "vignetting", effect) });
        }
    }

    /// <summary>
    /// Follows the EnableCCC pattern for the "ssao" key and effect; off by default at load.
    /// </summary>
    public static void EnableSSAO(bool s)
    {
        int saveSSAO = 0;
        if (s)
            saveSSAO = 1;
        PlayerPrefs.SetInt("ssao", saveSSAO);
        for (int i = 0; i < cameras.length; i++)
        {
            object target = cameras[i];
            object effect = UnityScript.Lang.UnityRuntimeServices.GetProperty(target, "ssao");
            if (effect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(effect, "enabled", s);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(target, "ssao", effect) });
        }
    }

    /// <summary>
    /// Turns on all four effects on every gathered camera, skipping null ones. No prefs are written
    /// and no flags change, so the next LoadOptions or Enable call restores the saved choices.
    /// </summary>
    public static void EnableAllEffects()
    {
        for (int i = 0; i < cameras.length; i++)
        {
            object cccTarget = cameras[i];
            object cccEffect = UnityScript.Lang.UnityRuntimeServices.GetProperty(cccTarget, "ccc");
            if (cccEffect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(cccEffect, "enabled", true);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(cccTarget, "ccc", cccEffect) });
            object fxaaTarget = cameras[i];
            object fxaaEffect = UnityScript.Lang.UnityRuntimeServices.GetProperty(fxaaTarget, "fxaa");
            if (fxaaEffect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(fxaaEffect, "enabled", true);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(fxaaTarget, "fxaa", fxaaEffect) });
            object vignettingTarget = cameras[i];
            object vignettingEffect = UnityScript.Lang.UnityRuntimeServices.GetProperty(vignettingTarget, "vignetting");
            if (vignettingEffect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(vignettingEffect, "enabled", true);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(vignettingTarget, "vignetting", vignettingEffect) });
            object ssaoTarget = cameras[i];
            object ssaoEffect = UnityScript.Lang.UnityRuntimeServices.GetProperty(ssaoTarget, "ssao");
            if (ssaoEffect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(ssaoEffect, "enabled", true);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(ssaoTarget, "ssao", ssaoEffect) });
        }
    }

    /// <summary>
    /// Mirror of EnableAllEffects that turns every effect off. It also leaves the prefs untouched,
    /// so the saved choices come back at the next load.
    /// </summary>
    public static void DisableAllEffects()
    {
        for (int i = 0; i < cameras.length; i++)
        {
            object cccTarget = cameras[i];
            object cccEffect = UnityScript.Lang.UnityRuntimeServices.GetProperty(cccTarget, "ccc");
            if (cccEffect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(cccEffect, "enabled", false);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(cccTarget, "ccc", cccEffect) });
            object fxaaTarget = cameras[i];
            object fxaaEffect = UnityScript.Lang.UnityRuntimeServices.GetProperty(fxaaTarget, "fxaa");
            if (fxaaEffect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(fxaaEffect, "enabled", false);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(fxaaTarget, "fxaa", fxaaEffect) });
            object vignettingTarget = cameras[i];
            object vignettingEffect = UnityScript.Lang.UnityRuntimeServices.GetProperty(vignettingTarget, "vignetting");
            if (vignettingEffect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(vignettingEffect, "enabled", false);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(vignettingTarget, "vignetting", vignettingEffect) });
            object ssaoTarget = cameras[i];
            object ssaoEffect = UnityScript.Lang.UnityRuntimeServices.GetProperty(ssaoTarget, "ssao");
            if (ssaoEffect != null)
                Boo.Lang.Runtime.RuntimeServices.SetProperty(ssaoEffect, "enabled", false);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(ssaoTarget, "ssao", ssaoEffect) });
        }
    }
}
