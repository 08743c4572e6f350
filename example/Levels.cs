// The host's part (Unity's player and the web page around it), not the game: the levels as Unity's
// build settings list them. 0 "Splash" (logos fading, then the menu), 1 "Menu" (the main menu's
// objects), 2..8 the maps (built by MapLevel). Each level holds what the scripts look up and the
// inspector fields they read; the art is blank placeholders.
using System;
using UnityEngine;
using static Prefabs;

public static class Levels
{
    public static void RegisterAll()
    {
        Engine.RegisterLevel(0, "Splash", BuildSplash);
        Engine.RegisterLevel(1, "Menu", BuildMenu);
        for (int i = 0; i < MapLevel.Maps.Length; i++)
        {
            string map = MapLevel.Maps[i];
            Engine.RegisterLevel(i + 2, map, () => MapLevel.Build(map));
        }
    }

    // ---- level 0: the logos fade in and out one after another, then FadeLogos loads level 1.

    public static readonly string[] LogoNames = { "PublisherLogo", "StudioLogo", "EngineLogo" };

    static void BuildSplash()
    {
        Camera camera = Add<Camera>(Make("Main Camera", null, new Vector3(0f, 1f, -10f)));
        camera.gameObject.tag = "MainCamera";
        Add<AudioListener>(camera.gameObject);

        GameObject logos = Make("Logos", null, new Vector3(0.5f, 0.5f, 0f));
        GUITexture[] texs = new GUITexture[LogoNames.Length];
        for (int i = 0; i < LogoNames.Length; i++)
        {
            GUITexture tex = Add<GUITexture>(Make(LogoNames[i], logos.transform, Vector3.zero));
            tex.texture = Tex(LogoNames[i], 256, 128);
            tex.color = new Color(0.5f, 0.5f, 0.5f, 0f);
            tex.pixelInset = new Rect(-128f, -64f, 256f, 128f);
            texs[i] = tex;
        }
        Add<FadeLogos>(logos).guiTexs = texs;

        GameObject black = Make("FadeBlack", null, new Vector3(0f, 0f, 1f));
        GUITexture blackTex = Add<GUITexture>(black);
        blackTex.texture = Tex("Black", 4, 4);
        blackTex.color = new Color(0f, 0f, 0f, 0.5f);
        Add<FadeBlack>(black);
    }

    // ---- level 1: the main menu.

    // The 3D menu buttons: object name (ButtonControl's field), text shown, height.
    static readonly string[,] MenuButtons =
    {
        { "QuickPlay", "Quick Play", "1.5" },
        { "ServerBrowser", "Server Browser", "0.5" },
        { "Options", "Options", "-0.5" },
        { "PlayerUpgrade", "Player Upgrades", "-1.5" },
    };

    static void BuildMenu()
    {
        // The camera first: ButtonControl.Awake takes Camera.main and its PostProcessControl, and
        // _QualityControl gathers each camera's four image effects.
        MainCamera(Make("Main Camera", null, new Vector3(0f, 0f, -10f)));

        GameObject sun = Make("Directional light", null, new Vector3(0f, 5f, -5f));
        sun.transform.eulerAngles = new Vector3(50f, -30f, 0f);
        Light sunLight = Add<Light>(sun);
        sunLight.type = LightType.Directional;

        // Kept across loads (DontDestroyOnLoad in their Awake): the map levels use these.
        GameObject rules = Make("Rules", null, Vector3.zero);
        Add<PhotonView>(rules);
        GameRules gameRules = Add<GameRules>(rules);
        gameRules.zombieSkybox = new Material(Shader.Find("RenderFX/Skybox")) { name = "ZombieSkybox" };
        gameRules.spawnPoints = new Spawnpoint[0];
        Add<_QualityControl>(Make("QualityControl", null, Vector3.zero));

        Add<AchievementManager>(Make("AchievementManager", null, Vector3.zero));

        // Last, so that everything above is there when its scripts wake.
        GameObject menu = Make("MenuButtons", null, Vector3.zero);
        ButtonControl control = Add<ButtonControl>(menu);
        Add<CheckForPlayerName>(menu);
        Add<PlayerUpgrades>(menu);
        // The scene shows the server browser's filter panel.
        control.filters = true;
        control.blackBG = Tex("BlackBG", 4, 4);
        control.red = Tex("Red", 4, 4);
        control.parkingGarageThumb = Tex("ParkingGarageThumb", 128, 72);
        control.marketAlleyThumb = Tex("MarketAlleyThumb", 128, 72);
        control.prisonThumb = Tex("PrisonThumb", 128, 72);
        control.abandonedFactoryThumb = Tex("AbandonedFactoryThumb", 128, 72);
        control.la_RiverThumb = Tex("LA_RiverThumb", 128, 72);
        control.docksThumb = Tex("DocksThumb", 128, 72);
        for (int i = 0; i < MenuButtons.GetLength(0); i++)
        {
            Transform b = MakeMenuButton(menu.transform, MenuButtons[i, 0], MenuButtons[i, 1], float.Parse(MenuButtons[i, 2], System.Globalization.CultureInfo.InvariantCulture));
            switch (i)
            {
                case 0: control.quickPlay = b; break;
                case 1: control.serverBrowser = b; break;
                case 2: control.options = b; break;
                default: control.playerUpgrade = b; break;
            }
        }
    }

    // A 3D text button: collider for the mouse, text renderer, and a light child (range 2 resting).
    static Transform MakeMenuButton(Transform parent, string name, string text, float y)
    {
        GameObject go = Make(name, parent, new Vector3(0f, y, 0f));
        Add<BoxCollider>(go).size = new Vector3(4f, 0.8f, 0.2f);
        TextMesh mesh = Add<TextMesh>(go);
        mesh.text = text;
        Add<MeshRenderer>(go).sharedMaterial = new Material(Shader.Find("GUI/Text Shader")) { name = name + "Text" };
        Light light = Add<Light>(Make("Light", go.transform, new Vector3(0f, 0f, -1f)));
        light.type = LightType.Point;
        light.range = 2f;
        Button button = Add<Button>(go);
        button.stateColors = new Color[] { Color.white, new Color(0.6f, 0.6f, 0.6f, 1f) };
        button.hoverMaterial = new Material(Shader.Find("GUI/Text Shader")) { name = "ButtonHover" };
        return go.transform;
    }
}
