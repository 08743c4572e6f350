// The host's part (Unity's player and the project's assets around it), not the game: the weapon
// catalogue (every WeaponType and FireMode, clip and shell reloads), its weapon prefabs with
// PlayerGun, their pickups, the thrown and launched explosives, supply boxes, and the effect prefabs
// (particles, marks, explosions). Blank placeholder art.
using System;
using UnityEngine;

public static class PrefabsWeapons
{
    /// <summary>
    /// Plain data for one catalogue entry; Build fills it and its fields are copied onto
    /// GunManager's records in Records and onto the PlayerGun in Weapon. Fields the constructor
    /// does not take (scope, kick, thrown and scopePower's default of 35) are set afterwards on the
    /// entries that need them.
    /// </summary>
    public sealed class Gun
    {
        public string name;
        /// <summary>
        /// Records and RegisterAll filter on this value, so a new entry with another number would
        /// get no record and no pickup.
        /// </summary>
        public int slot;               // 0 primary, 1 secondary, 2 equipment (GunManager's arrays)
        public WeaponType type;
        public FireMode mode;
        public ReloadMode reload;
        public float damage;
        public float fireDelay;
        public int clipSize;
        public int clips;
        public float accuracy;
        /// <summary>
        /// Only the two scoped rifles override this; every other gun carries the 35 into
        /// PlayerGun.scopePower.
        /// </summary>
        public float scopePower = 35f;
        public bool scope;
        public float kick;
        public int price;
        public bool owned;
        /// <summary>
        /// Null for every gun that fires bullets; Weapon only looks up a prefab when this is set,
        /// and the name must match one RegisterThrown registers.
        /// </summary>
        public string thrown;          // Resources name of what it throws or launches
        public string description;

        public Gun(string name, int slot, WeaponType type, FireMode mode, ReloadMode reload, float damage, float fireDelay, int clipSize, int clips, float accuracy, int price, bool owned, string description)
        {
            this.name = name;
            this.slot = slot;
            this.type = type;
            this.mode = mode;
            this.reload = reload;
            this.damage = damage;
            this.fireDelay = fireDelay;
            this.clipSize = clipSize;
            this.clips = clips;
            this.accuracy = accuracy;
            this.price = price;
            this.owned = owned;
            this.description = description;
        }
    }

    // The catalogue in GunManager's order per slot (index 0 of each is the default loadout).
    public static readonly Gun[] Catalogue = Build();

    /// <summary>
    /// The entries that need extra fields after construction are built first as locals, but only
    /// the order of the returned array counts. The array holds 21 entries: 11 in slot 0 starting
    /// with M4A1, 4 in slot 1 starting with M9, and 6 in slot 2 starting with Frag Grenade, so
    /// those three are the defaults.
    /// </summary>
    static Gun[] Build()
    {
        Gun barrett = new Gun("Barrett .50 Cal", 0, WeaponType.Rifle, FireMode.Single, ReloadMode.Clip, 90f, 1.2f, 5, 4, 0.5f, 4000, false, "Bolt-action anti-materiel rifle.");
        barrett.scope = true;
        barrett.scopePower = 10f;
        barrett.kick = 3f;
        Gun msg90 = new Gun("MSG90", 0, WeaponType.Rifle, FireMode.Single, ReloadMode.Clip, 60f, 0.4f, 10, 4, 0.6f, 3200, true, "Semi-automatic marksman rifle.");
        msg90.scope = true;
        msg90.scopePower = 15f;
        msg90.kick = 2f;
        // Clip size 1 with 6 clips and shell reloading means one round is loaded per reload; its
        // damage of 0 leaves the harm to the launched M79Grenade.
        Gun m79 = new Gun("M79", 0, WeaponType.Rifle, FireMode.Launcher, ReloadMode.Shell, 0f, 1f, 1, 6, 0f, 3500, true, "Break-action grenade launcher.");
        m79.thrown = "M79Grenade";
        // Clips is 0 for each throwable, so the clip size of 2 is all the player carries.
        Gun frag = new Gun("Frag Grenade", 2, WeaponType.Grenade, FireMode.Grenade, ReloadMode.Clip, 0f, 1f, 2, 0, 0f, 300, true, "Cook it, throw it.");
        frag.thrown = "FragGrenadeThrown";
        Gun smoke = new Gun("Smoke Grenade", 2, WeaponType.Grenade, FireMode.Grenade, ReloadMode.Clip, 0f, 1f, 2, 0, 0f, 300, true, "Team-coloured smoke screen.");
        smoke.thrown = "SmokeGrenadeThrown";
        Gun c4 = new Gun("C4", 2, WeaponType.Grenade, FireMode.C4, ReloadMode.Clip, 0f, 1f, 2, 0, 0f, 800, true, "Sticks where it lands; press [F] twice.");
        c4.thrown = "C4Thrown";
        Gun claymore = new Gun("Claymore", 2, WeaponType.Claymore, FireMode.Claymore, ReloadMode.Clip, 0f, 1f, 2, 0, 0f, 800, true, "Directional mine.");
        claymore.thrown = "ClaymorePlaced";
        Gun ammo = new Gun("Ammo Supply Box", 2, WeaponType.SupplyBox, FireMode.SupplyBox, ReloadMode.Clip, 0f, 1f, 1, 0, 0f, 600, true, "Restocks nearby team-mates.");
        ammo.thrown = "AmmoSupplyBoxThrown";
        Gun heal = new Gun("Health Supply Box", 2, WeaponType.SupplyBox, FireMode.SupplyBox, ReloadMode.Clip, 0f, 1f, 1, 0, 0f, 600, true, "Heals nearby team-mates faster.");
        heal.thrown = "HealthSupplyBoxThrown";
        return new Gun[]
        {
            new Gun("M4A1", 0, WeaponType.Rifle, FireMode.Auto, ReloadMode.Clip, 20f, 0.09f, 30, 4, 1.5f, 1000, true, "Standard-issue carbine."),
            new Gun("AK47", 0, WeaponType.Rifle, FireMode.Auto, ReloadMode.Clip, 25f, 0.11f, 30, 4, 2f, 1000, true, "Reliable assault rifle."),
            new Gun("M16", 0, WeaponType.Rifle, FireMode.Burst, ReloadMode.Clip, 22f, 0.07f, 30, 4, 1.2f, 1200, true, "Three-round burst rifle."),
            new Gun("MP5", 0, WeaponType.Rifle, FireMode.Auto, ReloadMode.Clip, 15f, 0.07f, 30, 5, 2.5f, 1500, false, "Compact submachine gun."),
            new Gun("M249", 0, WeaponType.Rifle, FireMode.Auto, ReloadMode.Clip, 22f, 0.08f, 100, 2, 3f, 2800, false, "Belt-fed light machine gun."),
            new Gun("M1014", 0, WeaponType.Rifle, FireMode.Spray, ReloadMode.Shell, 18f, 0.3f, 7, 4, 4f, 1800, true, "Semi-automatic shotgun."),
            new Gun("870 MCS", 0, WeaponType.Rifle, FireMode.Spray, ReloadMode.Shell, 20f, 0.8f, 6, 5, 4f, 1600, false, "Pump-action shotgun."),
            barrett,
            msg90,
            m79,
            new Gun("Riot Shield", 0, WeaponType.Shield, FireMode.Shield, ReloadMode.Clip, 0f, 1f, 0, 0, 0f, 2000, true, "Stops bullets from the front."),
            new Gun("M9", 1, WeaponType.Pistol, FireMode.Single, ReloadMode.Clip, 18f, 0.15f, 15, 4, 1.5f, 500, true, "Standard sidearm."),
            new Gun("G18", 1, WeaponType.Pistol, FireMode.Auto, ReloadMode.Clip, 12f, 0.06f, 20, 4, 3f, 900, false, "Machine pistol."),
            new Gun("Desert Eagle", 1, WeaponType.Pistol, FireMode.Single, ReloadMode.Clip, 40f, 0.35f, 7, 4, 2f, 1100, false, "Hand cannon."),
            new Gun("Shorty", 1, WeaponType.Pistol, FireMode.Spray, ReloadMode.Shell, 15f, 0.7f, 3, 6, 5f, 1000, false, "Sawn-off pump shotgun."),
            frag, smoke, c4, claymore, ammo, heal,
        };
    }

    // GunManager's records for one slot, their prefabs loaded from Resources by the weapon's name.
    public static Weapons[] Records(int slot)
    {
        // Catalogue order is kept. For example, Records(1) walks all 21 entries and returns M9,
        // G18, Desert Eagle and Shorty, with M9 at index 0.
        System.Collections.Generic.List<Weapons> list = new System.Collections.Generic.List<Weapons>();
        foreach (Gun g in Catalogue)
        {
            if (g.slot != slot)
            {
                continue;
            }
            Weapons w = new Weapons();
            w.thisName = g.name;
            // The lookup uses the same name that RegisterAll registers the weapon under, so it
            // finds nothing until RegisterAll has run. The `as` cast turns a missing or
            // non-GameObject entry into null.
            w.prefab = Resources.Load(g.name, typeof(GameObject)) as GameObject;
            w.discription = g.description;
            // This is a fresh blank texture, separate from the PlayerGun.icon that Weapon creates
            // under the same name.
            w.icon = Prefabs.Tex(g.name + "Icon", 64, 32);
            w.owned = g.owned;
            w.price = g.price;
            list.Add(w);
        }
        return list.ToArray();
    }

    // ---------------------------------------------------------------- registration

    public static void RegisterAll()
    {
        // The thrown prefabs are registered before any weapon is built, because Weapon loads
        // g.thrown by name while it builds the weapon.
        RegisterEffects();
        RegisterThrown();
        foreach (Gun g in Catalogue)
        {
            GameObject pickup = null;
            // Only primaries get a pickup. Other weapons pass a null pickup to Weapon, which turns
            // off dropOnDie for them.
            if (g.slot == 0)
            {
                pickup = Pickup(g.name + " Pickup");
                Resources.Register(pickup.name, pickup);
            }
            GameObject weapon = Weapon(g, pickup);
            Resources.Register(weapon.name, weapon);
        }
    }

    // ---------------------------------------------------------------- weapons

    // A held weapon: the PlayerGun with the catalogue's numbers, a PhotonView (PhotonNetwork
    // instantiates it by name), its sounds, model, emitter with an accuracy point ahead, muzzle
    // particles and light, crosshair (guns only), icon and tracer.
    static GameObject Weapon(Gun g, GameObject pickup)
    {
        // The weapon is registered under its catalogue name, the same name Records and network
        // instantiation look it up by.
        GameObject root = Prefabs.Root(g.name, 0);
        Prefabs.Add<PhotonView>(root);
        Prefabs.Model("Model", root.transform, new Vector3(0f, 0f, 0.3f), g.name);
        GameObject emitter = Prefabs.Make("Emitter", root.transform, new Vector3(0f, 0.05f, 0.8f));
        // The accuracy point sits 1 unit ahead of the emitter, which is 0.8 ahead of the root, so
        // it lies 1.8 units in front of the root.
        GameObject accuracy = Prefabs.Make("AccuracyMod", emitter.transform, new Vector3(0f, 0f, 1f));
        // The shotguns and the M79 are of type Rifle, so they get the flash, light and crosshair
        // too. The shield, grenades, claymore and supply boxes do not.
        bool isGun = g.type == WeaponType.Rifle || g.type == WeaponType.Pistol;
        if (isGun)
        {
            Prefabs.Emitter("MuzzleFlash", emitter.transform, Vector3.zero);
            Light flash = Prefabs.Add<Light>(Prefabs.Make("MuzzleLight", emitter.transform, Vector3.zero));
            flash.type = LightType.Point;
            flash.range = 4f;
            Crosshair crosshair = Prefabs.Add<Crosshair>(root);
            crosshair.xHair = true;
        }
        if (g.type == WeaponType.Shield)
        {
            // The shield's own collider takes the hits with its own Health (layer 16).
            GameObject plate = Prefabs.Make("ShieldPlate", root.transform, new Vector3(0f, 0f, 0.4f));
            // Make gave the plate its parent's layer 0, so the layer has to be set here for the
            // shield to take its own hits.
            plate.layer = Prefabs.LayerShield;
            Prefabs.Box(plate, Vector3.zero, new Vector3(0.6f, 1.2f, 0.05f));
            Health shieldHealth = Prefabs.Add<Health>(plate);
            // With no death type and an empty hit-box list, the plate just soaks up damage
            // starting from 1000.
            shieldHealth.deathType = Death.None;
            shieldHealth.health = 1000f;
            shieldHealth.colliders = new Transform[0];
            shieldHealth.damageSounds = new AudioClip[0];
        }
        Prefabs.Sounds(root, Prefabs.Sound(g.name + "Fire", 0.4f));
        PlayerGun gun = Prefabs.Add<PlayerGun>(root);
        gun.description = g.description;
        gun.wType = g.type;
        gun.fireMode = g.mode;
        gun.reloadMode = g.reload;
        gun.damage = g.damage;
        gun.fireDelay = g.fireDelay;
        gun.clipSize = g.clipSize;
        gun.clips = g.clips;
        gun.accuracy = g.accuracy;
        gun.scopePower = g.scopePower;
        gun.goesToScope = g.scope;
        gun.scopeControl = 4f;
        gun.kickBack = g.kick;
        gun.launchForce = 30f;
        // This is true only for the frag and smoke grenades. C4 uses FireMode.C4 and so is not
        // cooked.
        gun.cook = g.mode == FireMode.Grenade;
        gun.canFire = true;
        gun.dropOnDie = pickup != null;
        gun.pickUpVersion = pickup;
        gun.emitter = emitter.transform;
        gun.accuracyMod = accuracy.transform;
        gun.fireFromBarrel = false;
        gun.tracerMat = Prefabs.Mat("Tracer");
        // The condition matches isGun above: only rifles and pistols get a reload clip, and the
        // rest get null.
        gun.reloadSound = g.type == WeaponType.Rifle || g.type == WeaponType.Pistol ? Prefabs.Sound(g.name + "Reload", 1f) : null;
        gun.icon = Prefabs.Tex(g.name + "Icon", 64, 32);
        gun.backPosition = new Vector3(0f, 0f, -0.1f);
        gun.backRotation = new Vector3(0f, 90f, 0f);
        if (g.thrown != null)
        {
            // The cast gives null if the name was never registered.
            gun.grenadeToThrow = Resources.Load(g.thrown, typeof(GameObject)) as GameObject;
        }
        return root;
    }

    // A dropped primary: PlayerPickup (use PickUp) on the pickup layer, with a body to fall.
    static GameObject Pickup(string name)
    {
        // The layer is set before the children are made, so the Model created below inherits layer
        // 15 through Make.
        GameObject root = Prefabs.Root(name, Prefabs.LayerPickup);
        // A solid, non-trigger box shaped like a long thin gun, which lets the rigidbody rest on
        // the ground.
        Prefabs.Box(root, Vector3.zero, new Vector3(0.2f, 0.2f, 1f));
        Rigidbody body = Prefabs.Add<Rigidbody>(root);
        body.mass = 2f;
        Prefabs.Model("Model", root.transform, Vector3.zero, name);
        Prefabs.Add<PhotonView>(root);
        PlayerPickup pick = Prefabs.Add<PlayerPickup>(root);
        pick.use = Use.PickUp;
        // Each dropped pickup is meant to remove itself 60 seconds after it appears.
        pick.timedDestroy = true;
        pick.destroyDelay = 60f;
        return root;
    }

    // ---------------------------------------------------------------- explosives

    static void RegisterThrown()
    {
        // This one explosion prefab is handed to all five explosives below. The two supply boxes
        // have none.
        GameObject blast = Explosion("GrenadeExplosion");
        Resources.Register(blast.name, blast);

        GameObject frag = Explosive("FragGrenadeThrown", ExplosiveType.Timed, blast);
        PlayerExplosive e = frag.GetComponent<PlayerExplosive>();
        // Timed fuse of 3 seconds; the frag is the only explosive here that sets a timer.
        e.timer = 3f;
        e.damage = 150f;
        e.radius = 8f;
        e.force = 10f;
        e.castParticles = true;
        Resources.Register(frag.name, frag);

        GameObject smoke = Explosive("SmokeGrenadeThrown", ExplosiveType.Smoke, blast);
        e = smoke.GetComponent<PlayerExplosive>();
        // Smoke sets no damage, radius or force, so those fields keep PlayerExplosive's own
        // values.
        e.velocityImpactSound = true;
        e.popSound = Prefabs.Sound("SmokePop", 0.5f);
        GameObject spark = Prefabs.Emitter("spark_big", smoke.transform, Vector3.zero).gameObject;
        // The small spark hangs under the big one, so moving or turning off spark_big carries it
        // along.
        Prefabs.Emitter("spark_small", spark.transform, Vector3.zero);
        GameObject cloud = Prefabs.Make("Smoke", smoke.transform, Vector3.zero);
        ParticleSystem ps = Prefabs.Add<ParticleSystem>(cloud);
        // The cloud is not meant to start by itself on spawn, and the 20-second hiss clip sits
        // beside it.
        ps.playOnAwake = false;
        Prefabs.Add<AudioSource>(cloud).clip = Prefabs.Sound("SmokeHiss", 20f);
        Resources.Register(smoke.name, smoke);

        GameObject c4 = Explosive("C4Thrown", ExplosiveType.Input, blast);
        e = c4.GetComponent<PlayerExplosive>();
        // Sticky and disarmable. ExplosiveType.Input means it goes off on the player's command
        // rather than on a timer or contact.
        e.sticky = true;
        e.canDisarm = true;
        e.damage = 200f;
        e.radius = 8f;
        e.force = 12f;
        e.castParticles = true;
        Resources.Register(c4.name, c4);

        GameObject claymore = Explosive("ClaymorePlaced", ExplosiveType.Motion, blast);
        e = claymore.GetComponent<PlayerExplosive>();
        e.cone = true;
        e.canDisarm = true;
        e.damage = 150f;
        e.radius = 6f;
        e.force = 10f;
        // The tripwire: SetClaymore turns the root to Euler(-90, yaw, 0), so its front is local -y.
        GameObject laser = Prefabs.Make("Laser", claymore.transform, Vector3.zero);
        DrawLine wire = Prefabs.Add<DrawLine>(laser);
        wire.from = laser.transform;
        // The end point sits 6 units along local -y, so the wire reaches as far as the claymore's
        // 6-unit blast radius.
        wire.to = Prefabs.Make("LaserEnd", laser.transform, new Vector3(0f, -6f, 0f)).transform;
        wire.tracerMat = Prefabs.Mat("Laser");
        wire.sendHitMessage = true;
        Resources.Register(claymore.name, claymore);

        // ExplosiveType.Impact, the round that the M79 launches.
        GameObject round = Explosive("M79Grenade", ExplosiveType.Impact, blast);
        e = round.GetComponent<PlayerExplosive>();
        e.damage = 120f;
        e.radius = 6f;
        e.force = 10f;
        e.castParticles = true;
        Resources.Register(round.name, round);

        GameObject ammo = SupplyBox("AmmoSupplyBoxThrown", SupplyType.Ammo);
        Resources.Register(ammo.name, ammo);
        GameObject heal = SupplyBox("HealthSupplyBoxThrown", SupplyType.Health);
        Resources.Register(heal.name, heal);
    }

    // A networked explosive with a body, collider, sounds and the explosion it leaves.
    static GameObject Explosive(string name, ExplosiveType type, GameObject blast)
    {
        // The sphere of radius 0.1 and the mass of 0.5 are shared by every explosive. The Model
        // child inherits layer 14 through Make.
        GameObject root = Prefabs.Root(name, Prefabs.LayerProjectile);
        Prefabs.Sphere(root, 0.1f, false);
        Rigidbody body = Prefabs.Add<Rigidbody>(root);
        body.mass = 0.5f;
        Prefabs.Model("Model", root.transform, Vector3.zero, name);
        PhotonView view = Prefabs.Add<PhotonView>(root);
        Prefabs.Sounds(root, Prefabs.Sound(name + "Bounce", 0.2f));
        PlayerExplosive e = Prefabs.Add<PlayerExplosive>(root);
        e._explosiveType = type;
        e.explosive = blast;
        // The PhotonView syncs the PlayerExplosive itself, not the rigidbody.
        view.observed = e;
        return root;
    }

    // A thrown supply box: the body, and a child trigger (layer 11) with PlayerSupplyBox.
    static GameObject SupplyBox(string name, SupplyType type)
    {
        GameObject root = Prefabs.Root(name, Prefabs.LayerProjectile);
        // The box is centred 0.25 up and is 0.5 tall, so its bottom is at the root's origin and
        // the box sits on the point where it lands.
        Prefabs.Box(root, new Vector3(0f, 0.25f, 0f), new Vector3(0.6f, 0.5f, 0.4f));
        Rigidbody body = Prefabs.Add<Rigidbody>(root);
        body.mass = 5f;
        // The stand-in has no friction: drag brings the tossed box to rest where it lands.
        body.drag = 4f;
        Prefabs.Model("Model", root.transform, Vector3.zero, name);
        Prefabs.Add<PhotonView>(root);
        GameObject area = Prefabs.Make("SupplyArea", root.transform, Vector3.zero);
        // Make copied layer 14 from the root, so the area is moved to the trigger layer.
        area.layer = Prefabs.LayerTrigger;
        Prefabs.Sphere(area, 4f, true);
        PlayerSupplyBox box = Prefabs.Add<PlayerSupplyBox>(area);
        box.supplyType = type;
        box.updateTick = 1f;
        // The amount handed out on each 1-second tick: 1 for ammo and 10 for health.
        box.resourcesToGive = type == SupplyType.Ammo ? 1f : 10f;
        DestroyOverTime dot = Prefabs.Add<DestroyOverTime>(root);
        dot.delay = 60f;
        dot.detachAndTetherObjects = new GameObject[0];
        return root;
    }

    // ---------------------------------------------------------------- effects

    // A local effect (plain Instantiate): particles and a sound, gone after a few seconds.
    public static GameObject Explosion(string name)
    {
        GameObject root = Prefabs.Root(name, 0);
        ParticleEmitter fire = Prefabs.Emitter("Fire", root.transform, Vector3.zero);
        // This overrides the false set by Prefabs.Emitter, so the fire emits from the moment the
        // explosion is instantiated.
        fire.emit = true;
        Light light = Prefabs.Add<Light>(root);
        light.type = LightType.Point;
        light.range = 10f;
        AudioSource audio = Prefabs.Add<AudioSource>(root);
        audio.clip = Prefabs.Sound(name + "Sound", 2f);
        DestroyOverTime dot = Prefabs.Add<DestroyOverTime>(root);
        // After 3 seconds the light, sound and particles are removed along with the root.
        dot.delay = 3f;
        dot.detachAndTetherObjects = new GameObject[0];
        return root;
    }

    // A networked impact effect (PhotonNetwork.Instantiate by name): ParticleImpact emits its
    // emitters and the owner removes it after two seconds.
    static GameObject Particle(string name)
    {
        GameObject root = Prefabs.Root(name, 0);
        // The emitter is left at emit = false, since ParticleImpact emits it.
        Prefabs.Emitter("Particles", root.transform, Vector3.zero);
        Prefabs.Add<PhotonView>(root);
        Prefabs.Add<ParticleImpact>(root);
        return root;
    }

    // A decal prefab: BulletMarks lays the Decal on what was hit.
    static GameObject Mark(string name)
    {
        GameObject root = Prefabs.Root(name, 0);
        // An empty mesh for Decal to fill with the geometry it lays on the hit surface.
        Prefabs.Add<MeshFilter>(root).sharedMesh = new Mesh();
        Prefabs.Add<MeshRenderer>(root);
        Prefabs.Add<Decal>(root);
        Prefabs.Add<BulletMarks>(root);
        return root;
    }

    /// <summary>
    /// Each name is registered as is, so code that loads an impact effect must use exactly one of
    /// these eleven strings.
    /// </summary>
    public static readonly string[] ParticleNames =
    {
        "particle_concrete", "particle_dirt", "particle_wood", "particle_metal", "particle_blood_1", "particle_blood_2",
        "particle_water", "particle_largeWater", "particle_glass", "particle_largeConcrete", "particle_largeDirt",
    };

    static void RegisterEffects()
    {
        foreach (string n in ParticleNames)
        {
            GameObject p = Particle(n);
            Resources.Register(n, p);
        }
        // Three decal prefabs that share the same Mark setup and differ only in name.
        foreach (string n in new string[] { "BulletMark", "BloodMark", "ExplosionMark" })
        {
            GameObject m = Mark(n);
            Resources.Register(n, m);
        }
        // These are local explosions like GrenadeExplosion. They are registered here rather than
        // in RegisterThrown because no explosive uses them.
        GameObject com = Explosion("ComCenterExplosion");
        Resources.Register(com.name, com);
        GameObject barrelBlast = Explosion("BarrelExplosion");
        Resources.Register(barrelBlast.name, barrelBlast);

        // A root on layer 0 with an arrow model and the HitIndicator script, registered under
        // "HitIndicator".
        GameObject hit = Prefabs.Root("HitIndicator", 0);
        Prefabs.Model("Arrow", hit.transform, Vector3.zero, "HitIndicator");
        Prefabs.Add<HitIndicator>(hit);
        Resources.Register(hit.name, hit);
    }
}
