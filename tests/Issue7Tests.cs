using System.Linq;
using UnityEngine;
using Xunit;

public class Issue7Tests : Play
{
    // From the menu: host a Deathmatch on MarketAlley, join the Marines and spawn.
    void HostAndSpawn()
    {
        Boot();
        Run("point ServerBrowser", "down mouse0", "up mouse0", "frames 5", "click Create Server", "click Create", "seconds 5",
            "click Marines");
        SpawnFromMenu();
    }

    // The weapon menu's Spawn button counts down first ("Spawn (2)").
    static void SpawnFromMenu()
    {
        Assert.True(WaitFor("Spawn", 10));
        for (int i = 0; i < 600 && Shows("Spawn ("); i++)
            Run("frames 1");
        Run("click Spawn");
        Assert.True(WaitFor("XP:", 5));
        Run("seconds 1");
    }

    // A second player (Tester2) quick-plays into this server as an insurgent, spawns and stands still.
    PlayerControl JoinSecond(params string[] then)
    {
        StartSecond("Tester2", new[] { "seconds 15", "type \"new player name\" Tester2", "click Save and Continue", "point QuickPlay",
            "down mouse0", "up mouse0", "wait Insurgents 3000", "click Insurgents", "seconds 5", "click Spawn" }.Concat(then).Append("seconds 100000").ToArray());
        PlayerControl other = null;
        Assert.True(Until(() => (other = Object.FindObjectsOfType(typeof(PlayerControl)).Cast<PlayerControl>().FirstOrDefault(p => !p.photonView.isMine && !p.health.dead && p.name == "Tester2")) != null));
        Assert.True(then.Length == 0 || Until(() => Mathf.Abs(other.transform.position.z - GameObject.Find("InsurgentSpawn1").transform.position.z) > 2));
        Until(() => false, 1); // lets the other copy settle (real time) before anyone aims at it
        return other;
    }

    // Turns the view so the centre ray goes through the point (the mouse look, set at once).
    internal static void Aim(Vector3 point, bool fromTarget = false, int frames = 20)
    {
        PlayerCamera pc = Me().playerCamera;
        for (int i = 0; i < 4; i++)
        {
            Vector3 d = point - (fromTarget ? pc.target : Camera.main.transform).position;
            pc.mouseX = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            pc.mouseY = -Mathf.Asin(d.y / d.magnitude) * Mathf.Rad2Deg;
            Run("frames " + frames);
        }
    }

    // Both players spawned; this one stands `dist` in front of the other and looks at its chest.
    PlayerControl Duel(float dist, params string[] then)
    {
        HostAndSpawn();
        PlayerControl other = JoinSecond(then);
        Me().transform.position = other.transform.position + (other.transform.position.z > 0 ? -dist : dist) * Vector3.forward;
        Aim(other.GetComponentsInChildren<Transform>().First(t => t.name == "Bip01 Spine1").collider.bounds.center);
        return other;
    }

    static PlayerGun Gun => Me().GetComponent<PlayerWeapons>().weapons[Me().GetComponent<PlayerWeapons>().selectedWeapon];

    [Fact]
    public void KillingTheOtherPlayerScoresAndOwnSuicideRespawns()
    {
        PlayerControl other = Duel(8);
        int xp = ScoreTracker.localXP;
        Run("down Fire1");
        for (int i = 0; i < 120 && !other.health.dead; i++)
            Run("frames 1");
        Run("up Fire1", "seconds 1");
        Assert.True(other.health.dead);
        Assert.True(Shows("[Server]") && Shows("Tester1"));
        Assert.Equal(xp + 50, ScoreTracker.localXP);
        Run("key Return", "type ChatBar /kill", "key Return", "seconds 1");
        Assert.True(Me().health.dead);
        SpawnFromMenu();
        Assert.False(Me().health.dead);
        Assert.Equal(100f, Me().health.health);
    }

    [Fact]
    public void ShootingHitsTheOtherPlayerThenReloadSwitchAndAim()
    {
        PlayerControl other = Duel(8);
        PlayerGun gun = Gun;
        Assert.Equal(FireMode.Auto, gun.fireMode);
        Run("down Fire1"); // each round strays within the gun's accuracy, so fire until one hits
        Assert.True(Until(() => other.health.health < 100, 10));
        Run("up Fire1", "seconds 0.5");
        Assert.InRange(gun.clipSize, 1, 29);
        Assert.True(Shows(gun.clipSize + "/4"));
        Run("down Reload", "up Reload", "seconds 4");
        Assert.True(Shows("30/3"));
        Run("down Fire2", "seconds 2");
        Assert.InRange(Camera.main.fieldOfView, gun.scopePower - 2, gun.scopePower + 2);
        Run("up Fire2", "down Two", "up Two", "seconds 2");
        Assert.Equal(1, Me().GetComponent<PlayerWeapons>().selectedWeapon);
    }

    // With the pistol out the melee is a knife swing; afterwards the player fires and swings again.
    [Fact]
    public void MeleeDoesSeventyWithinReachWithTheRifleAndTheKnife()
    {
        PlayerControl other = Duel(2);
        Run("down Melee", "up Melee", "seconds 1");
        Assert.Equal(30f, other.health.health);
        Run("down Two", "up Two", "seconds 2", "down Melee", "up Melee", "seconds 1.5");
        Assert.True(other.health.dead);
        // the body falls away from the knife
        Vector3 away = other.transform.position - Me().transform.position;
        Transform fell = ((Ragdoll)Object.FindObjectOfType(typeof(Ragdoll))).GetComponentsInChildren<Transform>().First(t => t.name == "Bip01 Spine1");
        Assert.True(Vector3.Dot(fell.position - other.transform.position, new Vector3(away.x, 0f, away.z)) > 0f);
        Run("down Fire1", "frames 2", "up Fire1", "seconds 0.5");
        Assert.Equal(14, Gun.clipSize);
        Run("down Melee", "up Melee", "frames 10");
        Assert.True(Me().meleeing);
        Run("seconds 1.5");
        Assert.False(Me().meleeing);
    }

    [Fact]
    public void DroppedWeaponShowsItsPromptAndUseSwapsItIn()
    {
        // The victim dies on its spawn point, so its weapon drops inside the point's trigger.
        PlayerControl other = Duel(8);
        Run("down Fire1");
        Assert.True(Until(() => other.health.dead, 30));
        Run("up Fire1");
        PlayerPickup drop = null;
        Assert.True(Until(() => (drop = Object.FindObjectsOfType(typeof(PlayerPickup)).Cast<PlayerPickup>().FirstOrDefault(p => p.use == Use.PickUp && p.helperText.Contains("clips"))) != null));
        Run("seconds 2");
        Vector3 at = drop.transform.position;
        // Crouched, the view turned 60° down at once, the player steps so the centre ray (through the
        // camera's target) meets the weapon's top well within its reach (2 past the camera's distance).
        PlayerCamera pc = Me().playerCamera;
        Run("down Crouch", "up Crouch", "seconds 0.5");
        Vector3 top = drop.collider.bounds.center + 0.1f * Vector3.up, t = pc.target.position;
        Vector3 want = top - Quaternion.Euler(0, pc.mouseX, 0) * Vector3.forward * ((t.y - top.y) / Mathf.Tan(60 * Mathf.Deg2Rad));
        Me().transform.position += new Vector3(want.x - t.x, 0, want.z - t.z);
        pc.mouseY = 60;
        Run("frames 20");
        Assert.True(Shows("Press [F] to pick up M4A1") && Shows("4 clips"));
        Run("down Use", "up Use", "seconds 1");
        Assert.False(drop);
        Assert.True(Shows("30/4"));
    }

    [Fact]
    public void SpectatorFliesInsideTheBoundsFollowsTheLivingPlayerAndPauses()
    {
        Boot();
        Run("point ServerBrowser", "down mouse0", "up mouse0", "frames 5", "click Create Server", "click Create", "seconds 5",
            "click Spectate", "seconds 1");
        PlayerCamera pc = Camera.main.GetComponent<PlayerCamera>();
        Vector3 start = pc.transform.position;
        Run("axis Vertical 1", "seconds 0.5");
        Assert.True(Vector3.Distance(pc.transform.position, start) > 1);
        Run("axis Vertical -1", "axis Sprint 1", "seconds 10", "axis Vertical 0", "axis Sprint 0");
        Assert.Equal(pc.spectateBoundsMinZ, pc.transform.position.z, 2);
        // The spectator's own list entry has no body: the first Fire1 passes it to the living player.
        PlayerControl other = JoinSecond();
        Run("down Fire1", "up Fire1", "frames 5");
        Assert.Equal(other.head, pc.target);
        string log = "";
        Debug.sink = line => log += line + "\n";
        Run("down o", "up o", "frames 5"); // the Pause button's key
        Debug.sink = null;
        Assert.True(Shows("Marines") && !pc.spectate);
        Assert.DoesNotContain("[Exception]", log); // the camera no longer follows a body it has no controls for
    }

    [Fact]
    public void MovingSprintCrouchJumpFallAndTheCamera()
    {
        HostAndSpawn();
        PlayerControl me = Me();
        Camera cam = Camera.main;
        var cap = (CapsuleCollider)me.collider;
        if (me.transform.position.z > 0)
            Run("axis Mouse X 1", "frames 36", "axis Mouse X 0");
        Vector3 start = me.transform.position;
        Run("axis Vertical 1", "seconds 1");
        float walked = Mathf.Abs(me.transform.position.z - start.z);
        Assert.True(walked > 8f && walked < 11f, start + " " + me.transform.position);
        Run("axis Sprint 1", "seconds 1");
        Assert.True(me.sprinting);
        Assert.True(Mathf.Abs(me.transform.position.z - start.z) > walked * 2.5f);
        Assert.True(cam.fieldOfView < 50f);
        Run("axis Sprint 0", "axis Vertical 0", "down Crouch", "up Crouch", "seconds 0.3");
        Assert.Equal(1.55f, cap.height);
        Run("down Crouch", "up Crouch", "seconds 0.3");
        Assert.Equal(2.35f, cap.height);
        Run("down Jump", "up Jump", "frames 10");
        Assert.True(me.transform.position.y > 0.5f);
        Run("seconds 2", "down CameraMode", "up CameraMode", "seconds 0.5");
        Assert.True(me.firstPerson);
        Assert.True(Vector3.Distance(cam.transform.position, me.head.position) < 0.5f);
        Run("down CameraMode", "up CameraMode", "seconds 0.5", "down SwapLeft", "up SwapLeft", "seconds 0.5");
        Assert.False(me.firstPerson);
        Assert.True(me.transform.InverseTransformPoint(cam.transform.position).x < 0);
        Run("down SwapRight", "up SwapRight", "seconds 0.5");
        Assert.True(me.transform.InverseTransformPoint(cam.transform.position).x > 0);
        float yaw = me.transform.eulerAngles.y;
        Run("axis Mouse X 1", "frames 18", "axis Mouse X 0", "axis Vertical 1", "frames 2", "axis Vertical 0");
        Assert.InRange(Mathf.DeltaAngle(yaw, me.transform.eulerAngles.y), 80f, 100f);
        me.transform.position += Vector3.up * 12;
        Run("seconds 3");
        Assert.InRange(me.health.health, 100 - 12 * 6f, 100 - 11 * 6f);
    }
}
