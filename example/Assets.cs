// The host's part (Unity's player and the project's Resources folder), not the game: every asset
// the scripts load with Resources.Load/LoadAll, for the menu and the maps alike — the GUI skin,
// loading frames, crosshairs, HUD icons, blood decal materials, marks, particles, the hit
// indicator, explosions, the flashlight cookie, the dry-fire click, the first-person render
// texture, and the networked prefabs (players, zombies, weapons, pickups, explosives, supply
// boxes) that PhotonNetwork.Instantiate finds by name.
using System;
using UnityEngine;

public static class Assets
{
    // PhotonNetwork.Instantiate names of the player prefabs (PlayerManager's lists) and zombies.
    public static readonly string[] MarinePrefabs = { "Marine1", "Marine2" };
    public static readonly string[] InsurgentPrefabs = { "Insurgent1", "Insurgent2" };
    public static readonly string[] ZombiePrefabs = { "Zombie1", "Zombie2" };

    public static void RegisterAll()
    {
        Engine.Build(() =>
        {
            RegisterGui();
            RegisterTextures();
            PrefabsWeapons.RegisterAll();
            RegisterCharacters();
        });
    }

    // The skin: the builtin styles plus 60 custom ones (the scripts index customStyles up to 49 and
    // ask GetStyle for "Box", "Label" and the scrollbars).
    static void RegisterGui()
    {
        GUISkin skin = new GUISkin();
        skin.name = "Skin";
        GUIStyle[] custom = new GUIStyle[60];
        for (int i = 0; i < custom.Length; i++)
        {
            custom[i] = new GUIStyle(skin.label);
            custom[i].name = "Custom" + i;
            custom[i].normal.textColor = Color.white;
        }
        skin.customStyles = custom;
        Resources.Register("Skin", skin);

        // ButtonControl's spinner: LoadAll("Loading").
        for (int i = 0; i < 8; i++)
        {
            Resources.Register("Loading/loading" + i, Prefabs.Tex("loading" + i, 32, 32));
        }
        // Crosshair.Awake: LoadAll("Crosshair/X"); PlayerGUI steps through them.
        for (int i = 0; i < 4; i++)
        {
            Resources.Register("Crosshair/X/crosshair" + i, Prefabs.Tex("crosshair" + i, 32, 32));
        }
        Resources.Register("HUDIcons/rotate", Prefabs.Tex("rotate", 32, 32));
    }

    static void RegisterTextures()
    {
        for (int i = 1; i <= 3; i++)
        {
            Resources.Register("BloodDecals/blood" + i, Prefabs.Mat("blood" + i, Prefabs.Tex("blood" + i, 128, 128)));
        }
        Resources.Register("FlashlightCookie", Prefabs.Tex("FlashlightCookie", 128, 128));
        Resources.Register("DryFireSound", Prefabs.Sound("DryFireSound", 0.2f));
        RenderTexture hands = new RenderTexture(512, 512, 16);
        hands.name = "FPSHands";
        Resources.Register("FPSHands", hands);
    }

    static void RegisterCharacters()
    {
        GameObject gib = Prefabs.HeadGib("HeadGib");
        Resources.Register(gib.name, gib);
        GameObject marineRagdoll = Prefabs.Ragdoll("MarineRagdoll", gib);
        Resources.Register(marineRagdoll.name, marineRagdoll);
        GameObject insurgentRagdoll = Prefabs.Ragdoll("InsurgentRagdoll", gib);
        Resources.Register(insurgentRagdoll.name, insurgentRagdoll);
        GameObject zombieRagdoll = Prefabs.Ragdoll("ZombieRagdoll", gib);
        Resources.Register(zombieRagdoll.name, zombieRagdoll);
        foreach (string n in MarinePrefabs)
        {
            Resources.Register(n, Prefabs.Player(n, marineRagdoll));
        }
        foreach (string n in InsurgentPrefabs)
        {
            Resources.Register(n, Prefabs.Player(n, insurgentRagdoll));
        }
        foreach (string n in ZombiePrefabs)
        {
            Resources.Register(n, Prefabs.Zombie(n, zombieRagdoll));
        }
    }

    public static GameObject Prefab(string name)
    {
        return Resources.Load(name, typeof(GameObject)) as GameObject;
    }
}
