// The host's part (Unity's player and the scenes it loads), not the game: the one builder for the
// seven map levels. A map holds what the match scripts look up by name, tag and layer: "Global"
// (match scripts and the weapon catalogue), the main camera with its scripts and image effects,
// "3dPreview", spawn points per team, both flags and com centres, the six boundaries, the
// spectate points, the HUD's GUITextures, "TextureStreamer", the floor and some cover (surface
// tags), the "Directional light", zombie waypoints and a sentry gun (AbandonedFactory also a
// hanging light and a sign cropped from an atlas). GameRules ("Rules") and _QualityControl
// come from the menu (they survive level loads). The layout is the same blank box for every map,
// in a size of its own.
using System;
using UnityEngine;
using static Prefabs;

public static class MapLevel
{
    public static readonly string[] Maps = { "MarketAlley", "ParkingGarage", "Prison", "AbandonedFactory", "LA_River", "The_Dock", "Zombies" };

    // Half the width (x) and depth (z) of each map's playing area.
    static Vector2 Size(string map)
    {
        switch (map)
        {
            case "MarketAlley": return new Vector2(30f, 45f);
            case "ParkingGarage": return new Vector2(40f, 40f);
            case "Prison": return new Vector2(35f, 50f);
            case "AbandonedFactory": return new Vector2(45f, 35f);
            case "LA_River": return new Vector2(30f, 60f);
            case "The_Dock": return new Vector2(50f, 30f);
            default: return new Vector2(40f, 40f);
        }
    }

    static bool HasWater(string map)
    {
        return map == "LA_River" || map == "The_Dock";
    }

    static bool HasBarrel(string map)
    {
        return map == "MarketAlley" || map == "AbandonedFactory" || map == "The_Dock";
    }

    public static void Build(string map)
    {
        IgnoreLayerPairs();
        Vector2 size = Size(map);
        // The camera first: PlayerGUI, PlayerControl, Health and others take Camera.main in Awake,
        // and _QualityControl gathers cameras in order (the preview camera must come after).
        Camera cam = MainCamera(size);
        Preview3d();
        MeshRenderer[] streamed = Geometry(map, size);
        GameObject light = Make("Directional light", null, new Vector3(0f, 20f, 0f));
        light.transform.eulerAngles = new Vector3(50f, -30f, 0f);
        Light sun = Add<Light>(light);
        sun.type = LightType.Directional;
        sun.intensity = 0.6f;
        sun.shadows = LightShadows.Soft;

        Boundaries(size);
        Spawnpoints(size);
        Waypoints(size);
        GuiTextures();
        TextureStreamer streamer = Add<TextureStreamer>(Make("TextureStreamer", null, Vector3.zero));
        streamer.texturesToStream = streamed;

        Flag marineFlag = FlagAt("MarineFlag", 1, new Vector3(0f, 0f, -size.y + 6f));
        Flag insurgentFlag = FlagAt("InsurgentFlag", 2, new Vector3(0f, 0f, size.y - 6f));
        GameObject marineBase = Marker("MarineFlagBase", new Vector3(0f, 0f, -size.y + 6f));
        GameObject insurgentBase = Marker("InsurgentFlagBase", new Vector3(0f, 0f, size.y - 6f));
        Objective marineCom = ComCenter("MarineComCenter", 1, new Vector3(-size.x + 8f, 0f, -size.y + 12f));
        Objective insurgentCom = ComCenter("InsurgentComCenter", 2, new Vector3(size.x - 8f, 0f, size.y - 12f));
        GameObject marineSite = Marker("MarineBombSite", new Vector3(-size.x + 8f, 0f, -size.y + 12f));
        GameObject insurgentSite = Marker("InsurgentBombSite", new Vector3(size.x - 8f, 0f, size.y - 12f));
        if (HasBarrel(map))
        {
            Barrel(new Vector3(size.x * 0.4f, 0f, 0f));
        }
        if (map == "AbandonedFactory")
        {
            HangingLightAndSign(size);
        }

        // Last, so that everything above is there when the match scripts wake (GameSetup's Awake
        // runs the level: it reads the flags, com centres, Rules and the camera).
        GameObject global = Make("Global", null, Vector3.zero);
        Add<PhotonView>(global);
        GunManager guns = Add<GunManager>(global);
        guns.primaryWeaponsEdit = PrefabsWeapons.Records(0);
        guns.secondaryWeaponsEdit = PrefabsWeapons.Records(1);
        guns.equipmentEdit = PrefabsWeapons.Records(2);
        PlayerManager players = Add<PlayerManager>(global);
        players.marinePrefabs = LoadAll(Assets.MarinePrefabs);
        players.insurgentPrefabs = LoadAll(Assets.InsurgentPrefabs);
        players.zombiePrefabs = LoadAll(Assets.ZombiePrefabs);
        GameParticles particles = Add<GameParticles>(global);
        particles.concrete = Assets.Prefab("particle_concrete");
        particles.dirt = Assets.Prefab("particle_dirt");
        particles.wood = Assets.Prefab("particle_wood");
        particles.metal = Assets.Prefab("particle_metal");
        particles.blood = new GameObject[] { Assets.Prefab("particle_blood_1"), Assets.Prefab("particle_blood_2") };
        particles.water = Assets.Prefab("particle_water");
        particles.largeWater = Assets.Prefab("particle_largeWater");
        particles.glass = Assets.Prefab("particle_glass");
        GameDecals decals = Add<GameDecals>(global);
        decals.concrete = Decals("ConcreteHole", 3);
        decals.wood = Decals("WoodHole", 2);
        decals.metal = Decals("MetalHole", 2);
        decals.glass = Decals("GlassCrack", 2);
        decals.largeConcrete = Prefabs.Mat("ConcreteScorch", Prefabs.Tex("ConcreteScorch", 256, 256));
        Add<ScoreTracker>(global);
        PlayerGUI gui = Add<PlayerGUI>(global);
        for (int i = 0; i < gui.loadoutPref.Length; i++)
        {
            gui.loadoutPref[i] = new LoadoutPref();
        }
        gui.whiteBar = Prefabs.Tex("WhiteBar", 4, 4);
        gui.crosshair = new Texture2D[] { Prefabs.Tex("crosshair0", 32, 32) };
        Add<ZombieManager>(global);
        GameSetup setup = Add<GameSetup>(global);
        setup.marineFlag = marineFlag;
        setup.insurgentFlag = insurgentFlag;
        setup.CTFObjects = new GameObject[] { marineBase, insurgentBase };
        setup.marineCom = marineCom;
        setup.insurgentCom = insurgentCom;
        setup.SDObjects = new GameObject[] { marineSite, insurgentSite };
        // After Global, whose GameSetup and GameParticles the sentry's scripts look up as they wake.
        // The menu offers no Zombies map, so Zombies games play on the others: each map has one.
        SentryGun(new Vector3(0f, 0f, -size.y + 12f));
    }

    // Unity's layer collision matrix for the project: trigger volumes (supply-box areas, spawn
    // points) only meet players and hit boxes; hit boxes (triggers on the body) don't meet the world.
    static void IgnoreLayerPairs()
    {
        for (int layer = 0; layer < 32; layer++)
        {
            bool player = layer == 8 || layer == Prefabs.LayerBody || layer == Prefabs.LayerHitbox;
            Physics.IgnoreLayerCollision(Prefabs.LayerTrigger, layer, !player);
        }
        foreach (int layer in new int[] { Prefabs.LayerDefault, Prefabs.LayerWater, Prefabs.LayerRagdoll, Prefabs.LayerPickup })
        {
            Physics.IgnoreLayerCollision(Prefabs.LayerHitbox, layer, true);
        }
    }

    // ---------------------------------------------------------------- camera and preview

    static Camera MainCamera(Vector2 size)
    {
        GameObject go = Make("Main Camera", null, new Vector3(0f, 15f, -size.y));
        go.transform.eulerAngles = new Vector3(20f, 0f, 0f);
        Camera cam = Prefabs.MainCamera(go);
        cam.fieldOfView = 60f;
        cam.nearClipPlane = 0.3f;
        cam.farClipPlane = 1000f;
        EndGameCamera end = Add<EndGameCamera>(go);
        end.cameraType = CameraType.FixedFront;
        PlayerHUD hud = Add<PlayerHUD>(go);
        hud.marineIconDefault = Prefabs.Tex("MarineIcon", 48, 48);
        hud.marineIconFlipped = Prefabs.Tex("MarineIconFlipped", 48, 48);
        hud.insurgentIconDefault = Prefabs.Tex("InsurgentIcon", 48, 48);
        hud.insurgentIconFlipped = Prefabs.Tex("InsurgentIconFlipped", 48, 48);
        PlayerCamera player = Add<PlayerCamera>(go);
        player.gDefault = Make("gDefault", go.transform, new Vector3(0f, 0f, 35f)).transform;
        return cam;
    }

    // The loadout screen's stage: four hidden models, each with a hand holder for the weapon, and
    // its own camera drawing into a render texture.
    static void Preview3d()
    {
        GameObject stage = Make("3dPreview", null, new Vector3(0f, -500f, 0f));
        GameObject marine, marine2, insurgent, insurgent2;
        Transform marineHand = Prefabs.PreviewModel("MarinePreview", stage.transform, out marine);
        Transform marine2Hand = Prefabs.PreviewModel("Marine2Preview", stage.transform, out marine2);
        Transform insurgentHand = Prefabs.PreviewModel("InsurgentPreview", stage.transform, out insurgent);
        Transform insurgent2Hand = Prefabs.PreviewModel("Insurgent2Preview", stage.transform, out insurgent2);
        GameObject camGo = Make("PreviewCamera", stage.transform, new Vector3(0f, 0.5f, 3f));
        camGo.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        Camera cam = Add<Camera>(camGo);
        cam.fieldOfView = 20f;
        cam.depth = 1f;
        cam.enabled = false;
        Preview preview = Add<Preview>(stage);
        preview.marine = marine;
        preview.marine2 = marine2;
        preview.insurgent = insurgent;
        preview.insurgent2 = insurgent2;
        preview.marinePreview = marineHand;
        preview.marine2Preview = marine2Hand;
        preview.insurgentPreview = insurgentHand;
        preview.insurgent2Preview = insurgent2Hand;
        preview.parentToUse = marineHand;
        preview.previewCam = cam;
        RenderTexture rtt = new RenderTexture(512, 512, 16);
        rtt.name = "PreviewRTT";
        preview.previewRTT = rtt;
    }

    // ---------------------------------------------------------------- world

    // The floor (layer 0, "Concrete": the scripts' ground and surface casts), walls, cover with
    // the other surface tags, and water on the river and dock maps. Returns the renderers whose
    // textures TextureStreamer swaps for the quality's.
    static MeshRenderer[] Geometry(string map, Vector2 size)
    {
        GameObject world = Make("World", null, Vector3.zero);
        MeshRenderer floor = Solid("Floor", world.transform, new Vector3(0f, -0.5f, 0f), new Vector3(size.x * 2f + 20f, 1f, size.y * 2f + 20f), "Concrete", map + "_Ground");
        MeshRenderer north = Solid("WallNorth", world.transform, new Vector3(0f, 3f, size.y), new Vector3(size.x * 2f, 6f, 1f), "Concrete", map + "_Walls");
        MeshRenderer south = Solid("WallSouth", world.transform, new Vector3(0f, 3f, -size.y), new Vector3(size.x * 2f, 6f, 1f), "Concrete", map + "_Walls");
        MeshRenderer east = Solid("WallEast", world.transform, new Vector3(size.x, 3f, 0f), new Vector3(1f, 6f, size.y * 2f), "Concrete", map + "_Walls");
        MeshRenderer west = Solid("WallWest", world.transform, new Vector3(-size.x, 3f, 0f), new Vector3(1f, 6f, size.y * 2f), "Concrete", map + "_Walls");
        Solid("Crate", world.transform, new Vector3(-6f, 0.75f, 4f), new Vector3(1.5f, 1.5f, 1.5f), "Wood", map + "_Crate");
        Solid("Dumpster", world.transform, new Vector3(6f, 1f, -4f), new Vector3(3f, 2f, 1.5f), "Metal", map + "_Dumpster");
        Solid("Window", world.transform, new Vector3(-size.x + 0.6f, 2.5f, 10f), new Vector3(0.1f, 1.5f, 2f), "Glass", map + "_Glass");
        Solid("DirtPatch", world.transform, new Vector3(10f, 0.01f, 10f), new Vector3(8f, 0.02f, 8f), "Dirt", map + "_Dirt");
        if (HasWater(map))
        {
            MeshRenderer water = Solid("Water", world.transform, new Vector3(-size.x * 0.5f, 0.02f, 0f), new Vector3(size.x * 0.6f, 0.04f, size.y), "Water", map + "_Water");
            water.gameObject.layer = Prefabs.LayerWater;
        }
        return new MeshRenderer[] { floor, north, south, east, west };
    }

    static MeshRenderer Solid(string name, Transform parent, Vector3 position, Vector3 size, string tag, string texture)
    {
        GameObject go = Make(name, parent, position);
        go.tag = tag;
        Prefabs.Box(go, Vector3.zero, size);
        Add<MeshFilter>(go).sharedMesh = new Mesh();
        MeshRenderer r = Add<MeshRenderer>(go);
        r.sharedMaterial = Prefabs.Mat(texture, Prefabs.Tex(texture, 512, 512));
        return r;
    }

    static void Boundaries(Vector2 size)
    {
        Make("NorthBoundry", null, new Vector3(0f, 0f, size.y + 5f));
        Make("SouthBoundry", null, new Vector3(0f, 0f, -size.y - 5f));
        Make("EastBoundry", null, new Vector3(size.x + 5f, 0f, 0f));
        Make("WestBoundry", null, new Vector3(-size.x - 5f, 0f, 0f));
        Make("UpBoundry", null, new Vector3(0f, 40f, 0f));
        Make("DownBoundry", null, new Vector3(0f, -10f, 0f));
        GameObject start = Make("SpectateStart", null, new Vector3(0f, 15f, -size.y));
        start.transform.eulerAngles = new Vector3(25f, 0f, 0f);
        GameObject end = Make("SpectateEnd", null, new Vector3(0f, 2f, 0f));
        end.transform.eulerAngles = new Vector3(0f, 180f, 0f);
    }

    // Four spawn points per team at the two ends (GameRules finds them all with FindObjectsOfType;
    // Spawnpoint.Awake drops each onto the floor).
    static void Spawnpoints(Vector2 size)
    {
        for (int team = 1; team <= 2; team++)
        {
            float z = team == 1 ? -size.y + 3f : size.y - 3f;
            for (int i = 0; i < 4; i++)
            {
                GameObject go = Make((team == 1 ? "MarineSpawn" : "InsurgentSpawn") + (i + 1), null, new Vector3(-6f + i * 4f, 1f, z));
                go.transform.eulerAngles = new Vector3(0f, team == 1 ? 0f : 180f, 0f);
                go.layer = Prefabs.LayerTrigger;
                Prefabs.Sphere(go, 1f, true);
                Add<PhotonView>(go);
                Spawnpoint spawn = Add<Spawnpoint>(go);
                spawn.team = team;
                spawn.permanent = true;
            }
        }
    }

    static void Waypoints(Vector2 size)
    {
        GameObject parent = Make("ZombieWaypoints", null, Vector3.zero);
        Vector3[] points =
        {
            new Vector3(0f, 0f, 0f), new Vector3(-size.x * 0.5f, 0f, -size.y * 0.5f), new Vector3(size.x * 0.5f, 0f, -size.y * 0.5f),
            new Vector3(-size.x * 0.5f, 0f, size.y * 0.5f), new Vector3(size.x * 0.5f, 0f, size.y * 0.5f), new Vector3(0f, 0f, size.y * 0.7f),
        };
        for (int i = 0; i < points.Length; i++)
        {
            Add<ZombiePathfindingWaypoint>(Make("Waypoint" + (i + 1), parent.transform, points[i]));
        }
    }

    // The HUD's screen overlays, centred (GUITexture positions are viewport coordinates).
    static void GuiTextures()
    {
        GUITexture fade = Overlay("FadeTexture", "Black", new Color(0f, 0f, 0f, 0f), new Rect(-512f, -384f, 1024f, 768f), 5f, true);
        fade.enabled = true;
        Overlay("Crosshair", "CrosshairDot", new Color(0.5f, 0.5f, 0.5f, 0.5f), new Rect(-8f, -8f, 16f, 16f), 1f, false);
        Overlay("Scope", "ScopeReticle", new Color(0.5f, 0.5f, 0.5f, 0.5f), new Rect(-256f, -256f, 512f, 512f), 2f, false);
        Overlay("ScopeLeft", "Black", new Color(0f, 0f, 0f, 0.5f), new Rect(-256f, -256f, -389f, 512f), 2f, false);
        Overlay("ScopeRight", "Black", new Color(0f, 0f, 0f, 0.5f), new Rect(256f, -256f, 389f, 512f), 2f, false);
        Overlay("ScopeTop", "Black", new Color(0f, 0f, 0f, 0.5f), new Rect(-512f, 256f, 1024f, 133f), 2f, false);
        Overlay("ScopeBottom", "Black", new Color(0f, 0f, 0f, 0.5f), new Rect(-512f, -256f, 1024f, -133f), 2f, false);
        Overlay("BloodGradiant", "BloodGradiant", new Color(0.5f, 0f, 0f, 0f), new Rect(0f, 0f, 1024f, 768f), 3f, true);
        Overlay("InteractionBar", "WhiteBar", new Color(0.5f, 0.5f, 0.5f, 0.5f), new Rect(-50f, -60f, 0f, 5f), 4f, false);
        Overlay("InteractionBarBG", "Black", new Color(0f, 0f, 0f, 0.5f), new Rect(-52f, -62f, 0f, 9f), 3.5f, false);

        GameObject bar = Make("PlayerHealthBar", null, new Vector3(0f, 0f, 4f));
        GUITexture fill = Add<GUITexture>(Make("HealthBar", bar.transform, Vector3.zero));
        fill.texture = Prefabs.Tex("WhiteBar", 4, 4);
        fill.color = new Color(0.7843f, 0f, 0f, 1f);
        fill.pixelInset = new Rect(20f, 20f, 128f, 8f);
        GUITexture bg = Add<GUITexture>(Make("HealthBG", bar.transform, new Vector3(0f, 0f, -0.5f)));
        bg.texture = Prefabs.Tex("Black", 4, 4);
        bg.color = new Color(0f, 0f, 0f, 0.5f);
        bg.pixelInset = new Rect(18f, 18f, 132f, 12f);
        Add<PlayerHealthBar>(bar);
    }

    static GUITexture Overlay(string name, string texture, Color color, Rect inset, float depth, bool enabled)
    {
        GameObject go = Make(name, null, new Vector3(0.5f, 0.5f, depth));
        GUITexture tex = Add<GUITexture>(go);
        tex.texture = Prefabs.Tex(texture, 64, 64);
        tex.color = color;
        tex.pixelInset = inset;
        tex.enabled = enabled;
        return tex;
    }

    // ---------------------------------------------------------------- objectives

    // A flag (tag "Flag", trigger, PhotonView, Flag) with its pole and marker point.
    static Flag FlagAt(string name, int team, Vector3 position)
    {
        GameObject go = Make(name, null, position);
        go.tag = "Flag";
        BoxCollider box = Prefabs.Box(go, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f));
        box.isTrigger = true;
        Add<PhotonView>(go);
        Add<MeshRenderer>(go); // the flag's own renderer tells it when it is on screen
        Transform pole = Prefabs.Model("Pole", go.transform, new Vector3(0f, 1f, 0f), name + "Pole").transform;
        Prefabs.Model("Cloth", pole, new Vector3(0.3f, 0.7f, 0f), name + "Cloth");
        Transform marker = Make("GUIPosition", go.transform, new Vector3(0f, 2.5f, 0f)).transform;
        Flag flag = Add<Flag>(go);
        flag.team = team;
        flag.pole = pole;
        flag.guiPosition = marker;
        flag.friendlyTex = Prefabs.Tex("FlagFriendly", 32, 32);
        flag.enemyTex = Prefabs.Tex("FlagEnemy", 32, 32);
        flag.returnTex = Prefabs.Tex("FlagReturn", 32, 32);
        flag.escortTex = Prefabs.Tex("FlagEscort", 32, 32);
        return flag;
    }

    // A communication centre for Search and Destroy: an objective that the other team arms (the
    // PlayerPickup on the pickup layer), with health that only the bomb takes down, a light that
    // pulses while armed, and its intact and destroyed models.
    static Objective ComCenter(string name, int team, Vector3 position)
    {
        GameObject go = Make(name, null, position);
        go.layer = Prefabs.LayerPickup;
        go.tag = "Metal";
        Prefabs.Box(go, new Vector3(0f, 1.5f, 0f), new Vector3(2f, 3f, 2f));
        Add<PhotonView>(go);
        Add<AudioSource>(go).clip = Prefabs.Sound("BombBeep", 1f);
        Make("Center", go.transform, new Vector3(0f, 3.5f, 0f));
        Add<MeshRenderer>(go); // the objective's own renderer tells it when it is on screen
        MeshRenderer intact = Prefabs.Model("Model", go.transform, Vector3.zero, name);
        MeshRenderer destroyed = Prefabs.Model("DestroyedModel", go.transform, Vector3.zero, name + "Destroyed");
        Light light = Add<Light>(Make("Light", go.transform, new Vector3(0f, 3f, 0f)));
        light.type = LightType.Point;
        light.color = Color.red;
        light.range = 0f;
        Objective objective = Add<Objective>(go);
        objective.team = team;
        objective.objectiveType = ObjectiveType.Destroy;
        objective.sdBombTime = 30f;
        objective.friendlyTex = Prefabs.Tex("ComFriendly", 32, 32);
        objective.enemyTex = Prefabs.Tex("ComEnemy", 32, 32);
        Health health = Add<Health>(go);
        health.deathType = Death.Objective;
        health.health = 100000f;
        health.canRegen = false;
        health.canRespawn = false;
        health.colliders = new Transform[0];
        health.damageSounds = new AudioClip[0];
        health.comCenter = intact;
        health.destroyedComCenter = destroyed;
        PlayerPickup pickup = Add<PlayerPickup>(go);
        pickup.use = Use.Arm;
        pickup.armTime = 5f;
        pickup.team = team;
        return objective;
    }

    static GameObject Marker(string name, Vector3 position)
    {
        GameObject go = Make(name, null, position);
        Prefabs.Model("Model", go.transform, Vector3.zero, name);
        return go;
    }

    // An exploding barrel: shot down (Health "Message"), it burns, then its PlayerExplosive goes off.
    static void Barrel(Vector3 position)
    {
        GameObject go = Make("ExplodingBarrel", null, position);
        go.tag = "Metal";
        Prefabs.Box(go, new Vector3(0f, 0.6f, 0f), new Vector3(0.8f, 1.2f, 0.8f));
        Add<PhotonView>(go);
        Prefabs.Model("Model", go.transform, new Vector3(0f, 0.6f, 0f), "Barrel");
        ParticleSystem fire = Add<ParticleSystem>(Make("Fire", go.transform, new Vector3(0f, 1.2f, 0f)));
        fire.playOnAwake = false;
        ParticleSystem smoke = Add<ParticleSystem>(Make("Smoke", go.transform, new Vector3(0f, 1.4f, 0f)));
        smoke.playOnAwake = false;
        Prefabs.Sounds(go, Prefabs.Sound("BarrelHit", 0.3f));
        PlayerExplosive explosive = Add<PlayerExplosive>(go);
        explosive._explosiveType = ExplosiveType.Message;
        explosive.explosive = Assets.Prefab("BarrelExplosion");
        explosive.damage = 150f;
        explosive.radius = 9f;
        explosive.force = 10f;
        explosive.castParticles = true;
        explosive.owner = "ExplodingBarrel";
        ExplodingBarrel barrel = Add<ExplodingBarrel>(go);
        barrel.hp = 50f;
        barrel.fireParticles = fire;
        barrel.smokeParticles = smoke;
        // The world bar over it (Health.displayHealthBar): HealthBarUp is the hp left, HealthBarDown the rest.
        GameObject bar = Make("HealthBar", go.transform, new Vector3(0f, 1.6f, 0f));
        Prefabs.Model("HealthBarUp", bar.transform, Vector3.zero, "HealthBarUp");
        Prefabs.Model("HealthBarDown", bar.transform, Vector3.zero, "HealthBarDown");
        Add<HealthBar>(bar);
        Health health = Add<Health>(go);
        health.displayHealthBar = true;
        health.deathType = Death.Message;
        health.health = 50f;
        health.canRegen = false;
        health.colliders = new Transform[0];
        health.damageSounds = new AudioClip[0];
    }

    // A lamp on a chain from a fixed hook (SwayLight shakes it now and then; with no joints here the
    // lamp floats, its drag standing in for the chain) and a sign whose UVs crops its part of an atlas.
    static void HangingLightAndSign(Vector2 size)
    {
        GameObject hook = Make("HangingLight", null, new Vector3(-10f, 5.5f, 0f));
        Add<Rigidbody>(hook).isKinematic = true;
        GameObject lamp = Make("Lamp", hook.transform, new Vector3(0f, -1.5f, 0f));
        Add<Light>(lamp).type = LightType.Point;
        Rigidbody body = Add<Rigidbody>(lamp);
        body.useGravity = false;
        body.drag = 4f;
        SwayLight sway = Add<SwayLight>(hook);
        sway.frequency = 1f;
        sway.lightR = body;
        Texture2D atlas = Prefabs.Tex("FactorySigns", 64, 64);
        atlas.SetPixel(20, 10, Color.red);
        MeshRenderer sign = Prefabs.Model("Sign", null, new Vector3(-size.x + 0.6f, 3f, -10f), "FactorySigns");
        sign.sharedMaterial.mainTexture = atlas;
        UVs uvs = Add<UVs>(sign.gameObject);
        uvs.x = 16.7f;
        uvs.y = 8f;
        uvs.width = 16;
        uvs.height = 8;
    }

    // A sentry gun: PlayerSentryGun turns its bone to the nearest zombie in reach and has the gun on
    // the bone (a PlayerGun firing from its barrel) take its settings and fire. Built inactive, so
    // that its scripts wake with their fields set, as a scene's do.
    static void SentryGun(Vector3 position)
    {
        GameObject go = Make("SentryGun", null, position);
        go.active = false;
        Prefabs.Model("Base", go.transform, new Vector3(0f, 0.5f, 0f), "SentryBase");
        GameObject bone = Make("Turret", go.transform, new Vector3(0f, 1.2f, 0f));
        Prefabs.Model("Barrel", bone.transform, new Vector3(0f, 0f, 0.4f), "SentryBarrel");
        GameObject emitter = Make("Emitter", bone.transform, new Vector3(0f, 0f, 0.8f));
        Add<PhotonView>(bone);
        Prefabs.Sounds(bone, Prefabs.Sound("SentryFire", 0.4f));
        PlayerGun gun = Add<PlayerGun>(bone);
        gun.fireFromBarrel = true;
        gun.fireMode = FireMode.Auto;
        gun.damage = 10f;
        gun.fireDelay = 0.15f;
        gun.clipSize = 30;
        gun.clips = 10;
        gun.accuracy = 0.2f;
        gun.canFire = true;
        gun.emitter = emitter.transform;
        gun.accuracyMod = Make("AccuracyMod", emitter.transform, new Vector3(0f, 0f, 1f)).transform;
        gun.tracerMat = Prefabs.Mat("Tracer");
        Add<PlayerSentryGun>(go).rotateBone = bone.transform;
        go.active = true;
    }

    // ---------------------------------------------------------------- helpers

    static GameObject[] LoadAll(string[] names)
    {
        GameObject[] list = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            list[i] = Assets.Prefab(names[i]);
        }
        return list;
    }

    static Material[] Decals(string name, int count)
    {
        Material[] list = new Material[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = Prefabs.Mat(name + (i + 1), Prefabs.Tex(name + (i + 1), 64, 64));
        }
        return list;
    }
}
