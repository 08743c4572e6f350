/*
 * Checks thrown and placed equipment (frag, smoke, C4, claymore, launcher round, supply boxes) and
 * the map's exploding barrel. `SpawnWith` hosts Team Deathmatch as a Marine carrying the chosen
 * equipment and primary. `EnemyJoins` starts Tester2 as an Insurgent and polls until its copy
 * stands off its spawn. `BarrelAhead` moves the map's ExplodingBarrel in front of the player to
 * serve as a target with `Health`. Tests press Three to draw the equipment and Fire1 to throw it,
 * then find the projectile with `Thrown`. A destroyed Unity object compares as false, so
 * `Assert.False(x)` checks that it exploded or was removed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Issue8Tests : Play
{
    public Issue8Tests()
    {
        // A longer pause than Issue6Tests uses, set before each test starts.
        pauseMs = 10;
    }

    // Hosts a Team Deathmatch on MarketAlley as a Marine with the equipment (and primary) chosen in the weapon menu.
    void SpawnWith(string equipment, string primary = "M4A1")
    {
        Boot();
        // "Spawn (1)" is the button's text during its countdown; the later plain Spawn click, two
        // seconds on, is the one that spawns.
        Run("point ServerBrowser", "down mouse0", "up mouse0", "click Create Server", "click Team Deathmatch", "click Create",
            "seconds 10", "click Marines (0)", "seconds 2", "click " + primary, "click Equipment", "click " + equipment,
            "click Spawn (1)", "seconds 2", "click Spawn", "seconds 2");
    }

    static PlayerExplosive Thrown(ExplosiveType type)
    {
        // Returns null when no explosive of that type exists; with several, it takes the first one
        // listed.
        return Object.FindObjectsOfType(typeof(PlayerExplosive)).Cast<PlayerExplosive>().FirstOrDefault(e => e._explosiveType == type);
    }

    // Puts the map's barrel a few units in front of the player.
    static Health BarrelAhead(PlayerControl me, float distance)
    {
        // `GameObject.Find` returns null once the barrel has exploded, so this must run before any
        // blast in a test.
        GameObject barrel = GameObject.Find("ExplodingBarrel");
        barrel.transform.position = me.transform.position + me.transform.forward * distance;
        return barrel.GetComponent<Health>();
    }

    // A second player joins by Quick Play as an Insurgent, spawns and steps off the spawn point's
    // trigger (which would block the blast's line of sight); frames run in real time meanwhile.
    PlayerControl EnemyJoins()
    {
        // Tester2 waits 12 seconds in Quick Play before choosing Insurgents, spawns, backs off for
        // 0.3 seconds and then idles long enough to outlast any test.
        StartSecond("Tester2", "seconds 15", "type \"new player name\" Tester2", "click Save and Continue", "point QuickPlay",
            "down mouse0", "up mouse0", "seconds 12", "click Insurgents (0)", "seconds 2", "click Spawn (1)", "seconds 2", "click Spawn", "seconds 2",
            "axis Vertical -1", "seconds 0.3", "axis Vertical 0", "seconds 100000");
        PlayerControl enemy = null;
        // The z window from 20 to 41 selects the remote team-2 copy only after it has stepped back
        // off its spawn.
        Until(() => (enemy = Object.FindObjectsOfType(typeof(PlayerControl)).Cast<PlayerControl>().FirstOrDefault(p => !p.photonView.isMine && p.team == 2 && p.transform.position.z > 20 && p.transform.position.z < 41f)) != null);
        return enemy;
    }

    [Fact]
    public void FragCookedInHandKillsTheNearEnemyForTheThrower()
    {
        SpawnWith("Frag Grenade");
        PlayerControl enemy = EnemyJoins();
        Run("seconds 2");
        PlayerControl me = Me();
        // Standing seven units behind the enemy along z.
        me.transform.position = enemy.transform.position - new Vector3(0, 0, 7);
        // Fire1 is held to cook the frag, and two frames later the pin sound must be playing.
        Run("down Three", "up Three", "seconds 1", "down Fire1", "frames 2");
        Assert.Contains(Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>(), a => a.clip != null && a.clip.name == "GrenadePin" && a.isPlaying);
        // After 2.6 more seconds of cooking, the frag is released; eight frames later it is flying
        // with z speed above 10 and the enemy is still alive.
        Run("seconds 2.6", "up Fire1", "frames 8");
        PlayerExplosive frag = Thrown(ExplosiveType.Timed);
        Assert.True(frag.rigidbody.velocity.z > 10);
        Assert.False(enemy.GetComponent<Health>().dead);
        Run("seconds 0.5");
        Assert.False(frag);
        // The wait also covers the moment the kill count first appears as an int in the player's
        // properties.
        Assert.True(Until(() => enemy.GetComponent<Health>().dead && PhotonNetwork.player.customProperties["kills"] is int));
        Assert.Equal(1, PhotonNetwork.player.customProperties["kills"]);
    }

    [Fact]
    public void SmokeStartsInTeamColourAfterOneAndAHalfSecondsStopsTwentyLaterThenGoes()
    {
        SpawnWith("Smoke Grenade");
        // Thrown and released a few frames later; the cloud has not started at 1.2 seconds and is
        // playing by 1.7.
        Run("down Three", "up Three", "seconds 1", "down Fire1", "frames 3", "up Fire1", "frames 6");
        PlayerExplosive smoke = Thrown(ExplosiveType.Smoke);
        ParticleSystem cloud = smoke.GetComponentInChildren<ParticleSystem>();
        Run("seconds 1.2");
        Assert.False(cloud.isPlaying);
        Run("seconds 0.5");
        Assert.True(cloud.isPlaying);
        Assert.Equal(new Color(0.058f, 0.4509f, 0), cloud.startColor);
        // The cloud has stopped 20 seconds later, and the grenade object is gone 11 seconds after
        // that.
        Run("seconds 20");
        Assert.False(cloud.isPlaying);
        Run("seconds 11");
        Assert.False(smoke);
    }

    [Fact]
    public void C4SticksShowsTheHintAndASecondUseWithinASecondDetonates()
    {
        SpawnWith("C4");
        PlayerControl me = Me();
        Health barrel = BarrelAhead(me, 5);
        Run("down Three", "up Three", "seconds 1", "down Fire1", "frames 3", "up Fire1", "seconds 2");
        PlayerExplosive c4 = Thrown(ExplosiveType.Input);
        // A kinematic rigidbody shows the C4 has stuck where it landed.
        Assert.True(c4.rigidbody.isKinematic);
        Assert.True(Shows("Press [F] twice to detonate C4"));
        // Two Use presses 1.5 seconds apart do not detonate; the next pair, ten frames apart,
        // does.
        Run("down Use", "up Use", "seconds 1.5", "down Use", "up Use", "seconds 1");
        Assert.True(c4);
        Run("down Use", "up Use", "frames 10", "down Use", "up Use", "seconds 1");
        Assert.False(c4);
        Assert.False(Shows("Press [F] twice"));
        // The barrel starts at 25 health and is damaged by the C4 blast.
        Assert.True(barrel.health < 25);
    }

    [Fact]
    public void ClaymoreArmsAfterThreeSecondsDrawsItsLaserAndHurtsOnlyInItsCone()
    {
        SpawnWith("Claymore");
        PlayerControl me = Me();
        Run("down Three", "up Three", "seconds 1", "down Fire1", "frames 3", "up Fire1", "seconds 2");
        PlayerExplosive claymore = Thrown(ExplosiveType.Motion);
        // No laser while arming; one laser segment exists about 3.5 seconds after release.
        Assert.Equal(0, claymore.laserArray.length);
        Run("seconds 1.5");
        Assert.Equal(1, claymore.laserArray.length);
        Health barrel = GameObject.Find("ExplodingBarrel").GetComponent<Health>();
        // The barrel is placed three units behind the claymore, relative to the player's facing,
        // and the claymore is set off directly; the barrel keeps its full 25.
        barrel.transform.position = claymore.transform.position - me.transform.forward * 3;
        claymore.StartCoroutine(claymore.Detonate(0));
        Run("frames 3");
        Assert.False(claymore);
        Assert.Equal(25, barrel.health);
        Run("down Fire1", "seconds 2", "up Fire1", "seconds 2");
        claymore = Thrown(ExplosiveType.Motion);
        // A second claymore with the barrel three units in front of it does damage the barrel.
        barrel.transform.position = claymore.transform.position + me.transform.forward * 3;
        claymore.StartCoroutine(claymore.Detonate(0));
        Run("frames 3");
        Assert.True(barrel.health < 25);
    }

    // The laser is drawn beside the enemy, then the armed claymore is slid across so the line meets it.
    [Fact]
    public void ClaymoreGoesOffWhenItsLaserMeetsAnEnemy()
    {
        SpawnWith("Claymore");
        PlayerControl enemy = EnemyJoins();
        Run("seconds 2");
        PlayerControl me = Me();
        // The player stands 1.5 units to the side of the enemy, so the claymore lands with its
        // laser passing beside him.
        me.transform.position = enemy.transform.position + new Vector3(1.5f, 0, -5);
        Run("down Three", "up Three", "seconds 1", "down Fire1", "frames 3", "up Fire1", "seconds 0.5");
        me.transform.position += new Vector3(5, 0, -3);
        PlayerExplosive claymore = Thrown(ExplosiveType.Motion);
        claymore.transform.position = enemy.transform.position + new Vector3(1.5f, 0.1f, -3);
        // Zeroing the velocity keeps the claymore where it was placed.
        claymore.rigidbody.velocity = Vector3.zero;
        Run("seconds 3");
        Assert.Equal(1, claymore.laserArray.length);
        Run("seconds 0.5");
        Assert.True(claymore);
        // Moving only the claymore's x to the enemy's x brings the laser line onto him, and it
        // detonates within half a second.
        claymore.transform.position += new Vector3(enemy.transform.position.x - claymore.transform.position.x, 0, 0);
        Run("seconds 0.5");
        Assert.False(claymore);
        Assert.True(Until(() => enemy.GetComponent<Health>().health < 100));
    }

    [Fact]
    public void LauncherRoundExplodesOnImpact()
    {
        SpawnWith("Frag Grenade", "M79");
        PlayerControl me = Me();
        Health barrel = BarrelAhead(me, 8);
        // A single launcher round: five frames in, the barrel is untouched; half a second later
        // the round is gone and the barrel damaged.
        Run("down Fire1", "frames 2", "up Fire1", "frames 5");
        PlayerExplosive round = Thrown(ExplosiveType.Impact);
        Assert.Equal(25, barrel.health);
        Run("seconds 0.5");
        Assert.False(round);
        Assert.True(barrel.health < 25);
    }

    // A round that hits the enemy's legs goes off at the surface it hit, and the blast kills him.
    [Fact]
    public void LauncherRoundOnTheEnemysLegsKillsHim()
    {
        SpawnWith("Frag Grenade", "M79");
        Assert.Equal(FireMode.Launcher, Me().GetComponent<PlayerWeapons>().weapons[0].fireMode);
        PlayerControl enemy = EnemyJoins();
        Run("seconds 2");
        Me().transform.position = enemy.transform.position - new Vector3(0, 0, 7);
        // Aiming at the centre of the right calf's collider.
        Issue7Tests.Aim(enemy.GetComponentsInChildren<Transform>().First(t => t.name == "Bip01 R Calf").collider.bounds.center);
        Run("down Fire1", "frames 2", "up Fire1");
        Assert.True(Until(() => enemy.GetComponent<Health>().dead, 20));
        Assert.True(GameObject.Find("GrenadeExplosion(Clone)").transform.position.z < enemy.transform.position.z - 0.4f); // not inside or behind him
    }

    [Fact]
    public void AmmoBoxRefillsWhoStandsInItEveryTick()
    {
        SpawnWith("Ammo Supply Box");
        PlayerControl me = Me();
        PlayerGun rifle = me.GetComponent<PlayerWeapons>().weapons[0];
        // Three seconds of fire and a reload leave three spare clips before the supply box is
        // drawn and placed.
        Run("down Fire1", "seconds 3", "up Fire1", "seconds 1.5", "down Three", "up Three", "seconds 1");
        Assert.Equal(3, rifle.clips);
        Run("down Fire1", "frames 3", "up Fire1", "seconds 0.5");
        PlayerSupplyBox box = (PlayerSupplyBox)Object.FindObjectOfType(typeof(PlayerSupplyBox));
        // Straight after the box is placed nothing has changed; one second later a tick adds a
        // clip.
        Assert.Equal(3, rifle.clips);
        Run("seconds 1");
        Assert.Equal(4, rifle.clips);
    }

    [Fact]
    public void HealthBoxDoublesTheRegenerationOfWhoStandsInIt()
    {
        SpawnWith("Health Supply Box");
        Health mine = Me().GetComponent<Health>();
        Run("down Three", "up Three", "seconds 1", "down Fire1", "frames 3", "up Fire1", "seconds 1");
        Assert.True(mine.beingHealed);
        // Dropping health to 20 leaves room for regeneration to show. Over one measured second the
        // gain equals twice `regenSpeed`, rounded to whole numbers.
        mine.health = 20;
        Run("seconds 1.1");
        float before = mine.health;
        Run("seconds 1");
        Assert.Equal(2 * mine.regenSpeed, mine.health - before, 0);
    }

    [Fact]
    public void BarrelShotBelowThreeQuartersBurnsThenExplodesHurtingWhatIsNear()
    {
        SpawnWith("Frag Grenade");
        PlayerControl me = Me();
        Transform cam = Camera.main.transform;
        GameObject barrel = GameObject.Find("ExplodingBarrel");
        Vector3 aim = cam.position + cam.forward * 8;
        // The barrel is set on the ground eight units along the camera's view, so a short burst
        // hits it.
        barrel.transform.position = new Vector3(aim.x, 0, aim.z);
        Health health = barrel.GetComponent<Health>();
        ParticleSystem fire = barrel.GetComponentInChildren<ParticleSystem>();
        Health mine = me.GetComponent<Health>();
        Run("down Fire1", "frames 3", "up Fire1", "frames 3");
        // A three-frame burst takes the barrel below 18.75 (three quarters of 25) and lights its
        // fire.
        Assert.True(health.health < 25 * 0.75f && fire.isPlaying);
        float shot = health.health;
        Run("seconds 1");
        Assert.True(barrel);
        // While burning, the barrel keeps losing health; within four seconds it explodes and kills
        // the player eight units away.
        Assert.True(health.health < shot);
        Run("seconds 3");
        Assert.False(barrel);
        Assert.True(mine.dead);
    }

    // At the blast's edge the player's colliders reach into it while their centres lie beyond.
    [Fact]
    public void BarrelBlastAtItsEdgeDoesNotHeal()
    {
        SpawnWith("Frag Grenade");
        Health barrel = BarrelAhead(Me(), 9.05f), mine = Me().GetComponent<Health>();
        Issue7Tests.Aim(barrel.collider.bounds.center);
        Run("down Fire1", "frames 3", "up Fire1", "frames 3");
        Assert.True(barrel.health < 25);
        Run("seconds 4");
        Assert.False(barrel);
        // Standing 9.05 units away, the player loses at most 5 health and ends no higher than 100.
        Assert.InRange(mine.health, 95, 100);
    }

    [Fact]
    public void SupplyBoxGoesWhenItsOwnerDies()
    {
        SpawnWith("Ammo Supply Box");
        // The ammo box is placed, then One switches back to the rifle so the barrel five units
        // ahead can be shot.
        Run("down Three", "up Three", "seconds 1", "down Fire1", "frames 3", "up Fire1", "seconds 1", "down One", "up One", "seconds 1");
        PlayerSupplyBox box = (PlayerSupplyBox)Object.FindObjectOfType(typeof(PlayerSupplyBox));
        Issue7Tests.Aim(BarrelAhead(Me(), 5).collider.bounds.center);
        Run("down Fire1", "frames 3", "up Fire1", "seconds 4");
        Assert.True(Me().health.dead);
        // The player dies in the barrel blast, and the box is removed along with its owner.
        Assert.False(box);
    }
}
