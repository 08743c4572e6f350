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
    PlayerControl JoinSecond()
    {
        StartSecond("Tester2", "seconds 15", "type \"new player name\" Tester2", "click Save and Continue", "point QuickPlay",
            "down mouse0", "up mouse0", "wait Insurgents 3000", "click Insurgents", "seconds 5", "click Spawn", "seconds 100000");
        PlayerControl other = null;
        Assert.True(Until(() => (other = Object.FindObjectsOfType(typeof(PlayerControl)).Cast<PlayerControl>().FirstOrDefault(p => !p.photonView.isMine && !p.health.dead && p.name == "Tester2")) != null));
        for (int i = 0; i < 300; i++)
            Run("frames 1");
        return other;
    }

    // Runs frames until the condition holds (the other copy of the game answers in real time).
    static bool Until(System.Func<bool> done, double realSeconds = 60)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < realSeconds)
            Run("frames 1");
        return done();
    }

    // Turns the view so the centre ray goes through the point (the mouse look, set at once).
    static void Aim(Vector3 point)
    {
        PlayerCamera pc = Me.playerCamera;
        for (int i = 0; i < 4; i++)
        {
            Vector3 d = point - Camera.main.transform.position;
            pc.mouseX = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            pc.mouseY = -Mathf.Asin(d.y / d.magnitude) * Mathf.Rad2Deg;
            Run("frames 20");
        }
    }

    static PlayerControl Me => Object.FindObjectsOfType(typeof(PlayerControl)).Cast<PlayerControl>().First(p => p.photonView.isMine);

    // Both players spawned; this one stands `dist` in front of the other and looks at its chest.
    PlayerControl Duel(float dist)
    {
        HostAndSpawn();
        PlayerControl other = JoinSecond();
        Me.transform.position = other.transform.position + (other.transform.position.z > 0 ? -dist : dist) * Vector3.forward;
        Aim(other.GetComponentsInChildren<Transform>().First(t => t.name == "Bip01 Spine1").collider.bounds.center);
        return other;
    }

    static PlayerGun Gun => Me.GetComponent<PlayerWeapons>().weapons[Me.GetComponent<PlayerWeapons>().selectedWeapon];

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
        Assert.True(Me.health.dead);
        SpawnFromMenu();
        Assert.False(Me.health.dead);
        Assert.Equal(100f, Me.health.health);
    }

    [Fact]
    public void MeleeDoesSeventyWithinReach()
    {
        PlayerControl other = Duel(2);
        Run("down Melee", "up Melee", "seconds 1");
        Assert.Equal(30f, other.health.health);
    }

    [Fact]
    public void MovingSprintCrouchJumpFallAndTheCamera()
    {
        HostAndSpawn();
        PlayerControl me = Me;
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
