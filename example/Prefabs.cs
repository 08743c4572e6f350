// The host's part (Unity's player and the project's assets around it), not the game: small
// builder helpers and the character prefabs (marines, insurgents, zombies, their ragdolls and the
// preview models). Prefabs are hierarchies taken out of the scene (Engine.MarkAsset) before any
// script goes on them, as Unity's prefab assets are; the art is blank placeholders.
using System;
using UnityEngine;

public static class Prefabs
{
    // Layers by the numbers the scripts' masks use: 8 the local player (PlayerControl.Spawn sets
    // it), 9 hit boxes (bullets hit them, explosions' line of sight and cameras pass them), 10
    // ragdolls, 11 trigger volumes (supply-box areas and spawn points: bullets, Use and cameras pass
    // them), 14 thrown explosives and supply boxes (bullets, cameras and explosions' ground checks
    // pass them), 15 pickups and objectives, 16 a shield's own collider, 17 other players' and
    // zombies' bodies (bullets and cameras pass them, explosions find them), 23 first-person models.
    public const int LayerDefault = 0;
    public const int LayerWater = 4;
    public const int LayerHitbox = 9;
    public const int LayerRagdoll = 10;
    public const int LayerTrigger = 11;
    public const int LayerProjectile = 14;
    public const int LayerPickup = 15;
    public const int LayerShield = 16;
    public const int LayerBody = 17;

    // Every clip name the player scripts play or look up (PlayerControl, PlayerAnimation, Preview).
    public static readonly string[] PlayerClips = (
        "ClaymoreHold,ClaymoreToss,CockShotgun,Crouch,CrouchAim,CrouchAimPistol,CrouchAimShield,CrouchAimShoot," +
        "CrouchAimShootPistol,CrouchBack,CrouchBackLeftTurn,CrouchBackLeftTurnPistol,CrouchBackLeftTurnShield," +
        "CrouchBackPistol,CrouchBackRightTurn,CrouchBackRightTurnPistol,CrouchBackRightTurnShield,CrouchBackShield," +
        "CrouchForward,CrouchForwardLeftTurn,CrouchForwardLeftTurnPistol,CrouchForwardLeftTurnShield,CrouchForwardPistol," +
        "CrouchForwardRightTurn,CrouchForwardRightTurnPistol,CrouchForwardRightTurnShield,CrouchForwardShield,CrouchIdle," +
        "CrouchIdlePistol,CrouchLeft,CrouchLeftPistol,CrouchLeftShield,CrouchMix,CrouchPistol,CrouchPistolMix,CrouchRight," +
        "CrouchRightPistol,CrouchRightShield,CrouchShield,CrouchShieldMix,CrouchShoot,CrouchShootPistol,CrouchTurnLeft," +
        "CrouchTurnRight,GrenadeHold,GrenadePullBack,GrenadePullOut,GrenadeToss,JogBackLeftTurnShield,JogBackRightTurnShield," +
        "JogForward,JogForwardAimShield,JogForwardLeftTurn,JogForwardLeftTurnPistol,JogForwardLeftTurnShield,JogForwardPistol," +
        "JogForwardRightTurn,JogForwardRightTurnPistol,JogForwardRightTurnShield,JogForwardShield,JumpUpFalling,JumpUpLand," +
        "JumpUpStart,LeftTurn,MeleeKnife01,MeleeKnife02,MeleeKnife03,MeleeKnife04,MeleeKnife05,MeleeRifle,PullOut," +
        "PullOutPistol,ReloadPistol,ReloadRifle,ReloadShotgun,RightTurn,RunBack,RunBackLeftTurn,RunBackLeftTurnPistol," +
        "RunBackPistol,RunBackRightTurn,RunBackRightTurnPistol,RunBackShield,RunForward,RunForwardGrenade,RunForwardPistol," +
        "RunForwardShield,RunJumpForwardFalling,RunJumpForwardLand,RunJumpForwardStart,Standing,StandingAim," +
        "StandingAimPistol,StandingAimShoot,StandingAimShootPistol,StandingIdle,StandingIdlePistol,StandingMix," +
        "StandingPistol,StandingPistolMix,StandingShield,StandingShieldMix,StandingShoot,StandingShootPistol,StrafeLeft," +
        "StrafeLeftPistol,StrafeLeftShield,StrafeRight,StrafeRightPistol,StrafeRightShield,SupplyBoxHold,SupplyBoxToss").Split(',');

    // The clips Preview plays on its models.
    public static readonly string[] PreviewClips = { "StandingIdle", "StandingIdlePistol", "GrenadeHold", "StandingShield", "ClaymoreHold", "SupplyBoxHold" };

    // The clips BaseAI plays or looks up.
    public static readonly string[] ZombieClips = { "walk", "shamble", "crawl", "idle", "attack1", "attack2", "standUp" };

    // The biped's bones: name, parent (null: the biped root), local position, hit-box size (zero:
    // none). The first fifteen hit boxes are Health.colliders in FindHit's order (head 5x, neck 3x,
    // chest 2x, ..., hands and feet 0.5x).
    static readonly object[][] Bones =
    {
        new object[] { "Bip01 Pelvis", null, new Vector3(0f, 1.0f, 0f), Vector3.zero },
        new object[] { "Bip01 Spine", "Bip01 Pelvis", new Vector3(0f, 0.15f, 0f), Vector3.zero },
        new object[] { "Bip01 Spine1", "Bip01 Spine", new Vector3(0f, 0.25f, 0f), Vector3.zero },
        new object[] { "Bip01 Neck", "Bip01 Spine1", new Vector3(0f, 0.3f, 0f), new Vector3(0.15f, 0.12f, 0.15f) },
        new object[] { "Bip01 Head", "Bip01 Neck", new Vector3(0f, 0.15f, 0f), new Vector3(0.25f, 0.28f, 0.25f) },
        new object[] { "Bip01 L UpperArm", "Bip01 Spine1", new Vector3(-0.25f, 0.25f, 0f), new Vector3(0.3f, 0.1f, 0.1f) },
        new object[] { "Bip01 L Forearm", "Bip01 L UpperArm", new Vector3(-0.3f, 0f, 0f), new Vector3(0.28f, 0.09f, 0.09f) },
        new object[] { "Bip01 L Hand", "Bip01 L Forearm", new Vector3(-0.28f, 0f, 0f), new Vector3(0.1f, 0.1f, 0.05f) },
        new object[] { "Bip01 R UpperArm", "Bip01 Spine1", new Vector3(0.25f, 0.25f, 0f), new Vector3(0.3f, 0.1f, 0.1f) },
        new object[] { "Bip01 R Forearm", "Bip01 R UpperArm", new Vector3(0.3f, 0f, 0f), new Vector3(0.28f, 0.09f, 0.09f) },
        new object[] { "Bip01 R Hand", "Bip01 R Forearm", new Vector3(0.28f, 0f, 0f), new Vector3(0.1f, 0.1f, 0.05f) },
        new object[] { "Bip01 L Thigh", "Bip01 Pelvis", new Vector3(-0.12f, -0.05f, 0f), new Vector3(0.14f, 0.45f, 0.14f) },
        new object[] { "Bip01 L Calf", "Bip01 L Thigh", new Vector3(0f, -0.45f, 0f), new Vector3(0.12f, 0.42f, 0.12f) },
        new object[] { "Bip01 L Foot", "Bip01 L Calf", new Vector3(0f, -0.42f, 0.05f), new Vector3(0.1f, 0.08f, 0.22f) },
        new object[] { "Bip01 R Thigh", "Bip01 Pelvis", new Vector3(0.12f, -0.05f, 0f), new Vector3(0.14f, 0.45f, 0.14f) },
        new object[] { "Bip01 R Calf", "Bip01 R Thigh", new Vector3(0f, -0.45f, 0f), new Vector3(0.12f, 0.42f, 0.12f) },
        new object[] { "Bip01 R Foot", "Bip01 R Calf", new Vector3(0f, -0.42f, 0.05f), new Vector3(0.1f, 0.08f, 0.22f) },
    };

    // Hit boxes in Health.FindHit's order.
    static readonly string[] HitOrder =
    {
        "Bip01 Head", "Bip01 Neck", "Bip01 Spine1", "Bip01 Spine", "Bip01 Pelvis", "Bip01 L UpperArm", "Bip01 R UpperArm",
        "Bip01 L Thigh", "Bip01 R Thigh", "Bip01 L Forearm", "Bip01 R Forearm", "Bip01 L Calf", "Bip01 R Calf",
        "Bip01 L Foot", "Bip01 R Foot",
    };

    // ---------------------------------------------------------------- helpers

    // A new prefab root, taken out of the scene before anything goes on it.
    public static GameObject Root(string name, int layer)
    {
        GameObject go = new GameObject(name);
        Engine.MarkAsset(go);
        go.layer = layer;
        return go;
    }

    public static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.layer = parent.gameObject.layer;
        }
        go.transform.localPosition = localPosition;
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return (T)go.AddComponent(typeof(T));
    }

    // A main camera: the listener, the four image effects and the PostProcessControl that drives them.
    public static Camera MainCamera(GameObject go)
    {
        go.tag = "MainCamera";
        Camera cam = Add<Camera>(go);
        Add<AudioListener>(go);
        Vignetting vignetting = Add<Vignetting>(go);
        vignetting.blur = 1f;
        Add<ColorCorrectionCurves>(go);
        Add<AntialiasingAsPostEffect>(go);
        Add<SSAOEffect>(go);
        PostProcessControl post = Add<PostProcessControl>(go);
        post.vignetting = vignetting;
        post.defaultIntensity = 1f;
        return cam;
    }

    public static Texture2D Tex(string name, int width, int height)
    {
        Texture2D tex = new Texture2D(width, height);
        tex.name = name;
        return tex;
    }

    public static Material Mat(string name)
    {
        Material mat = new Material(Shader.Find("Diffuse"));
        mat.name = name;
        return mat;
    }

    public static Material Mat(string name, Texture texture)
    {
        Material mat = Mat(name);
        mat.mainTexture = texture;
        return mat;
    }

    public static AudioClip Sound(string name, float seconds)
    {
        return AudioClip.Create(name, seconds);
    }

    // A child with a mesh and a material (the visible part of a placeholder).
    public static MeshRenderer Model(string name, Transform parent, Vector3 localPosition, string material)
    {
        GameObject go = Make(name, parent, localPosition);
        Add<MeshFilter>(go).sharedMesh = new Mesh();
        MeshRenderer r = Add<MeshRenderer>(go);
        r.sharedMaterial = Mat(material);
        return r;
    }

    public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
    {
        BoxCollider box = Add<BoxCollider>(go);
        box.center = center;
        box.size = size;
        return box;
    }

    public static SphereCollider Sphere(GameObject go, float radius, bool trigger)
    {
        SphereCollider s = Add<SphereCollider>(go);
        s.radius = radius;
        s.isTrigger = trigger;
        return s;
    }

    public static Animation Clips(GameObject go, string[] names, float length)
    {
        Animation anim = Add<Animation>(go);
        foreach (string n in names)
        {
            anim.AddState(n, length);
        }
        return anim;
    }

    public static ParticleEmitter Emitter(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Make(name, parent, localPosition);
        ParticleEmitter e = Add<ParticleEmitter>(go);
        e.emit = false;
        e.minEnergy = 0.5f;
        e.maxEnergy = 1f;
        return e;
    }

    public static PlaySound Sounds(GameObject go, params AudioClip[] clips)
    {
        PlaySound play = Add<PlaySound>(go);
        play.soundToPlay = clips;
        return play;
    }

    public static Transform Find(GameObject root, string name)
    {
        foreach (Transform t in root.GetComponentsInChildren(typeof(Transform), true))
        {
            if (t.name == name)
            {
                return t;
            }
        }
        return null;
    }

    // ---------------------------------------------------------------- bipeds

    // The biped under "Bip01": bones with hit boxes (layer 9, tag Flesh) or, for ragdolls,
    // rigidbodies and colliders on the ragdoll layer.
    static Transform Biped(GameObject root, bool ragdoll)
    {
        GameObject bip = Make("Bip01", root.transform, Vector3.zero);
        foreach (object[] bone in Bones)
        {
            Transform parent = bone[1] == null ? bip.transform : Find(root, (string)bone[1]);
            GameObject b = Make((string)bone[0], parent, (Vector3)bone[2]);
            Vector3 size = (Vector3)bone[3];
            if (ragdoll)
            {
                b.layer = LayerRagdoll;
                Box(b, Vector3.zero, size == Vector3.zero ? new Vector3(0.3f, 0.2f, 0.2f) : size);
                Rigidbody body = Add<Rigidbody>(b);
                body.mass = 3f;
                b.tag = "Flesh";
            }
            else if (size != Vector3.zero)
            {
                b.layer = LayerHitbox;
                b.tag = "Flesh";
                Box(b, Vector3.zero, size).isTrigger = true;
            }
        }
        // The chest and pelvis get boxes too, so the body's middle can be hit.
        if (!ragdoll)
        {
            foreach (string n in new string[] { "Bip01 Spine1", "Bip01 Spine", "Bip01 Pelvis" })
            {
                GameObject b = Find(root, n).gameObject;
                b.layer = LayerHitbox;
                b.tag = "Flesh";
                Box(b, Vector3.zero, new Vector3(0.4f, 0.25f, 0.25f)).isTrigger = true;
            }
        }
        return bip.transform;
    }

    static Transform[] HitBoxes(GameObject root)
    {
        Transform[] list = new Transform[HitOrder.Length];
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = Find(root, HitOrder[i]);
        }
        return list;
    }

    // ---------------------------------------------------------------- ragdolls

    // What Health puts in the player's place on death: the same bone names (CopyTransformsRecurse
    // matches them), a camera follow point, head gore and limbs that can come off.
    public static GameObject Ragdoll(string name, GameObject headGib)
    {
        GameObject root = Root(name, LayerRagdoll);
        Transform bip = Biped(root, true);
        Model("Body", root.transform, Vector3.zero, name + "Skin");
        GameObject follow = Make("CamFollow", Find(root, "Bip01 Spine1"), new Vector3(0.65f, 0.9f, 0f));
        Transform head = Find(root, "Bip01 Head");
        Transform bloodPos = Make("BloodPosition", head, new Vector3(0f, 0.1f, 0f)).transform;
        ParticleEmitter spray = Emitter("BloodSpray", bloodPos, Vector3.zero);
        ParticleEmitter stream = Emitter("BloodStream", bloodPos, Vector3.zero);
        Transform[] limbs = { Find(root, "Bip01 L Forearm"), Find(root, "Bip01 R Forearm"), Find(root, "Bip01 L Calf"), Find(root, "Bip01 R Calf") };
        for (int i = 0; i < limbs.Length; i++)
        {
            // A whole limb that comes off (Ragdoll.RecursiveScale frees it and shrinks the rest).
            GameObject dead = Make(i < 2 ? "DeadHand" : "DeadLeg", limbs[i], Vector3.zero);
            dead.layer = LayerRagdoll;
            Box(dead, Vector3.zero, new Vector3(0.15f, 0.15f, 0.15f)).enabled = false;
            Rigidbody body = Add<Rigidbody>(dead);
            body.isKinematic = true;
            MeshRenderer r = Add<MeshRenderer>(dead);
            r.sharedMaterial = Mat(name + "Limb");
            r.enabled = false;
            Emitter("LimbBlood", limbs[i], Vector3.zero);
        }
        Ragdoll ragdoll = Add<Ragdoll>(root);
        ragdoll.head = head;
        ragdoll.bloodPosition = bloodPos;
        ragdoll.bloodSpray = spray;
        ragdoll.bloodStream = stream;
        ragdoll.headToSpawn = headGib;
        ragdoll.limbsExploded = limbs;
        DestroyOverTime dot = Add<DestroyOverTime>(root);
        dot.delay = 10f;
        dot.detachAndTetherObjects = new GameObject[0];
        dot.camFollow = follow.transform;
        return root;
    }

    public static GameObject HeadGib(string name)
    {
        GameObject root = Root(name, LayerRagdoll);
        Model("Head", root.transform, Vector3.zero, name);
        Sphere(root, 0.12f, false);
        Add<Rigidbody>(root).mass = 0.5f;
        DestroyOverTime dot = Add<DestroyOverTime>(root);
        dot.delay = 10f;
        dot.detachAndTetherObjects = new GameObject[0];
        return root;
    }

    // ---------------------------------------------------------------- players

    // A marine or insurgent as GameSetup.Spawn instantiates it over the network: body, hit boxes,
    // hand and back bones, knife, camera target, name tag, and the player scripts with the inspector
    // fields they read (PlayerControl, Health, PlayerWeapons, PlayerAnimation, PlayerFootsteps,
    // NetworkedObject that the PhotonView observes).
    public static GameObject Player(string name, GameObject ragdoll)
    {
        GameObject root = Root(name, LayerBody);
        root.tag = "Player";
        Rigidbody body = Add<Rigidbody>(root);
        body.mass = 1f;
        body.freezeRotation = true;
        body.isKinematic = true;
        CapsuleCollider capsule = Add<CapsuleCollider>(root);
        capsule.center = new Vector3(0f, 1.15f, 0f);
        capsule.height = 2.35f;
        capsule.radius = 0.4f;
        Animation anim = Clips(root, PlayerClips, 1f);
        anim.clip = anim["Standing"].clip;
        foreach (AnimationState s in anim)
        {
            // The walk and run clips step with the left foot (1), then the right (0).
            if ((s.name.StartsWith("Jog") || s.name.StartsWith("Run") || s.name.StartsWith("Strafe")) && !s.name.StartsWith("RunJump"))
            {
                s.clip.AddEvent(new AnimationEvent { functionName = "Footstep", time = 0.25f, intParameter = 1 });
                s.clip.AddEvent(new AnimationEvent { functionName = "Footstep", time = 0.75f, intParameter = 0 });
            }
        }
        AudioSource voice = Add<AudioSource>(root);

        Transform bip = Biped(root, false);
        SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(Make("Body", root.transform, Vector3.zero));
        skin.sharedMaterial = Mat(name + "Skin", Tex(name + "Skin", 256, 256));
        GameObject camTar = Make("CamTarget", root.transform, new Vector3(0.65f, 2.2f, 0f));
        GameObject tag = Make("NameTag", root.transform, new Vector3(0f, 2.6f, 0f));
        Add<TextMesh>(tag).text = "";
        Add<MeshRenderer>(tag).sharedMaterial = Mat("NameTagFont");
        Transform hand = Find(root, "Bip01 R Hand");
        Transform spine = Find(root, "Bip01 Spine1");
        Transform back = Make("BackHolder", spine, new Vector3(0f, 0f, -0.2f)).transform;
        Transform weaponHolder = Make("WeaponHolder", hand, Vector3.zero).transform;
        GameObject knife = Make("Knife", hand, new Vector3(0f, 0f, 0.1f));
        Model("Mesh", knife.transform, Vector3.zero, "Knife"); // the knife swing sets its Mesh's offset
        Transform leftFoot = Find(root, "Bip01 L Foot");
        Transform rightFoot = Find(root, "Bip01 R Foot");

        PhotonView view = Add<PhotonView>(root);
        PlayerWeapons weapons = Add<PlayerWeapons>(root);
        weapons.handBone = weaponHolder;
        weapons.backBone = back;
        weapons.cookSound = Sound("GrenadePin", 0.5f);
        PlayerControl control = Add<PlayerControl>(root);
        control.knife = knife;
        control.knifeSlash = Sound("KnifeSlash", 0.4f);
        control.meleeHit = Sound("MeleeHit", 0.3f);
        control.knifeHit = Sound("KnifeHit", 0.3f);
        control.lookBone = spine;
        control.mixBone = spine;
        control.head = Find(root, "Bip01 Head");
        control.camTar = camTar.transform;
        Add<PlayerAnimation>(root);
        PlayerFootsteps steps = Add<PlayerFootsteps>(root);
        steps.concreteStep = new AudioClip[] { Sound("StepConcrete1", 0.3f), Sound("StepConcrete2", 0.3f) };
        steps.waterStep = new GameObject[0];
        steps.audioSource = voice;
        steps.leftFoot = leftFoot;
        steps.rightFoot = rightFoot;
        NetworkedObject net = Add<NetworkedObject>(root);
        net.scripts = new MonoBehaviour[] { steps }; // the owner plays the steps (and network-spawns the splashes)
        view.observed = net;
        Add<PlayerScore>(root);
        Sounds(root, Sound("Hurt1", 0.5f), Sound("Hurt2", 0.5f));
        Health health = Add<Health>(root);
        health.deathType = Death.Ragdoll;
        health.replace = ragdoll;
        health.health = 100f;
        health.colliders = HitBoxes(root);
        health.damageSounds = new AudioClip[] { Sound("Hurt1", 0.5f), Sound("Hurt2", 0.5f) };
        health.regenSpeed = 10f;
        health.regenDelay = 5f;
        health.deathTime = 5f;
        health.skinnedMeshRenderer = skin;
        health.biped = bip.gameObject;
        health.startingCamTarget = camTar.transform;
        return root;
    }

    // ---------------------------------------------------------------- zombies

    public static GameObject Zombie(string name, GameObject ragdoll)
    {
        GameObject root = Root(name, LayerBody);
        Rigidbody body = Add<Rigidbody>(root);
        body.isKinematic = true;
        CapsuleCollider capsule = Add<CapsuleCollider>(root);
        capsule.center = new Vector3(0f, 1f, 0f);
        capsule.height = 2f;
        capsule.radius = 0.4f;
        NavMeshAgent agent = Add<NavMeshAgent>(root);
        agent.speed = 2f;
        Animation anim = Clips(root, ZombieClips, 1.2f);
        anim.clip = anim["idle"].clip;
        Transform bip = Biped(root, false);
        SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(Make("Body", root.transform, Vector3.zero));
        skin.sharedMaterial = Mat(name + "Skin");
        PhotonView view = Add<PhotonView>(root);
        BaseAI ai = Add<BaseAI>(root);
        view.observed = ai;
        Sounds(root, Sound("ZombieGrowl", 1f));
        Health health = Add<Health>(root);
        health.deathType = Death.RagdollAI;
        health.replace = ragdoll;
        health.health = 100f;
        health.colliders = HitBoxes(root);
        health.damageSounds = new AudioClip[] { Sound("ZombieHurt", 0.5f) };
        health.canRespawn = false;
        health.canRegen = false;
        health.skinnedMeshRenderer = skin;
        health.biped = bip.gameObject;
        health.playerName = "Zombie";
        return root;
    }

    // ---------------------------------------------------------------- preview models

    // A posed model for the loadout screen (3dPreview): an Animation with the preview clips and a
    // hand holder the previewed weapon goes under. Starts hidden; Preview.Settings shows one.
    public static Transform PreviewModel(string name, Transform parent, out GameObject model)
    {
        model = Make(name, parent, Vector3.zero);
        model.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        Clips(model, PreviewClips, 1f);
        Add<SkinnedMeshRenderer>(Make("Body", model.transform, Vector3.zero)).sharedMaterial = Mat(name + "Skin");
        Transform hand = Make("WeaponHolder", model.transform, new Vector3(0.3f, 1.2f, 0.2f)).transform;
        model.SetActiveRecursively(false);
        return hand;
    }
}
