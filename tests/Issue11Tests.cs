/*
 * Plays the game end to end and checks the effects and in-match behaviour a player sees: footsteps
 * and water splashes, an explosion death with its ragdoll, remote copies of another player's
 * avatar, zombie and smoke grenade, hit feedback and the end-of-round camera, menu blur and
 * loadout preview, bullet impacts, skidmarks and hot spots built by hand, and a lamp, sign and
 * sentry gun placed in the levels. Most tests start from Spawn, which boots the game, hosts a
 * match and spawns a marine, then drive input through Run command strings. They read the resulting
 * scene through Engine.Objects and FindObjectOfType. Until and WaitFor poll for later results.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 11: footsteps, ragdolls, hit indicators, health bars, end-game camera, networked objects,
// effects, the pieces no level places and the levels' hanging light, cropped sign and sentry gun.
public class Issue11Tests : Play
{
    // Boots, creates a game on the map of the given button and spawns as a marine.
    void Spawn(string map = "MarketAlley")
    {
        // Every command string goes to Run in order, so the waits between the clicks give each
        // window and the map load time to appear before the next click.
        Boot();
        Run("point ServerBrowser", "down mouse0", "up mouse0", "seconds 1", "click Create Server", "seconds 1",
            "click " + map, "click Create", "seconds 10", "click Marines", "seconds 3", "click Spawn", "seconds 3");
    }

    /// <summary>
    /// Counts scene objects whose name matches exactly, so spawned copies must be asked for with
    /// their "(Clone)" suffix.
    /// </summary>
    static int Count(string name)
    {
        return Engine.Objects.Count(o => o.name == name);
    }

    [Fact]
    public void WalkingStepsSoundOnConcreteAndSplashInTheRiver()
    {
        Spawn("LA River");
        // The map's TextureStreamer swapped its renderers' 512 px textures for LA_RiverTextures_<q>'s 64 px ones.
        Assert.All(((TextureStreamer)Object.FindObjectOfType(typeof(TextureStreamer))).texturesToStream, r => Assert.Equal(64, r.sharedMaterial.mainTexture.width));
        // The component is read from Me(), the local player's avatar, which exists only once Spawn
        // has finished.
        PlayerFootsteps steps = Me().GetComponent<PlayerFootsteps>();
        // Holding W from the spawn up the concrete south of the river, then A too: on and left into it.
        Run("down W", "axis Vertical 1", "seconds 2");
        // On the concrete the step sound plays at a pitch held between 0.6 and 0.65.
        Assert.True(steps.audioSource.isPlaying);
        Assert.InRange(steps.audioSource.pitch, 0.6f, 0.65f);
        // No splash has spawned yet, so any splash found later comes from the walk into the water.
        Assert.Equal(0, Count("particle_water(Clone)"));
        Run("down A", "axis Horizontal -1");
        // Polls for up to 10 seconds for the first splash while both keys stay held.
        Assert.True(Until(() => Count("particle_water(Clone)") > 0, 10));
        Assert.True(Me().transform.position.z > -30f && Me().transform.position.x < -5.5f); // at the river
    }

    [Fact]
    public void ExplosionDeathScattersLimbsAndTheRagdollGoesAfterItsTime()
    {
        Spawn();
        Health health = Me().GetComponent<Health>();
        Run("seconds 3");
        // A fixed seed makes the limb scatter come out the same on every run.
        Random.seed = 3;
        // 500 damage from the player's own transform is far more than a fresh marine's health, so
        // this call kills the avatar by explosion.
        health.ApplyExplosionDamage(500f, health.transform, "Tester1", 10f);
        Run("frames 2");
        Ragdoll ragdoll = (Ragdoll)Object.FindObjectOfType(typeof(Ragdoll));
        // At least one hand or leg has been detached from the body, left without a parent and is
        // still visible.
        Assert.Contains(Engine.Objects, o => (o.name == "DeadHand" || o.name == "DeadLeg") && o.transform.parent == null && o.renderer.enabled);
        // After the death the player camera follows the ragdoll's camFollow transform.
        Assert.Same(ragdoll.GetComponent<DestroyOverTime>().camFollow, ((PlayerCamera)Object.FindObjectOfType(typeof(PlayerCamera))).target);
        ragdoll.ExplodeHead();
        Run("frames 1");
        // Exploding the head hides the body's head by scaling it to zero, and a separate head
        // object is spawned in its place.
        Assert.Equal(Vector3.zero, ragdoll.head.localScale);
        Assert.True(Engine.Objects.First(o => o.name == ragdoll.headToSpawn.name + "(Clone)").rigidbody.velocity.y > 0f);
        // After 11 more seconds the ragdoll has been destroyed; a destroyed Unity object compares
        // as false, which the next assertion relies on.
        Run("seconds 11");
        Assert.False(ragdoll);
    }

    [Fact]
    public void RemoteAvatarZombiesAndSmokeFollowTheirOwnerWithListedScriptsOff()
    {
        Boot(); // this copy hosts the relay; Tester2 hosts a Zombies game, waits to list Tester1, throws smoke, walks in circles
        // The second copy's script waits until Tester1 appears on its scoreboard, so the smoke
        // throw and the walking only start once this copy has joined. The long final wait keeps
        // that player in the room for the rest of the test.
        StartSecond("Tester2", "wait Save and Continue 600", "type \"new player name\" Tester2", "click Save and Continue",
            "point ServerBrowser", "down mouse0", "up mouse0", "wait Create Server 600", "click Create Server", "wait Zombies 600",
            "click Zombies", "click Create", "wait Marines 600", "click Marines", "wait Current Loadout: 600", "click Equipment",
            "click Smoke Grenade", "seconds 3", "click Spawn", "seconds 1", "down Scoreboard", "wait Tester1 100000", "up Scoreboard",
            "down Three", "up Three", "seconds 1", "down Fire1", "frames 3", "up Fire1", "axis Vertical 1", "axis Mouse X 0.3", "seconds 100000");
        Run("point ServerBrowser", "down mouse0", "up mouse0");
        Assert.True(Until(() => Shows("Tester2's Server")));
        Run("click Tester2's Server", "seconds 1", "click Join Server");
        Assert.True(Until(() => Shows("Marines")));
        Run("click Marines");
        PlayerExplosive smoke = null;
        // The lambda stores the grenade it finds in smoke, so the polling loop also hands the
        // object to the following lines.
        Assert.True(Until(() => (smoke = Object.FindObjectsOfType(typeof(PlayerExplosive)).Cast<PlayerExplosive>().FirstOrDefault(e => e._explosiveType == ExplosiveType.Smoke)) != null));
        Vector3 from = smoke.transform.position;
        // The grenade belongs to the other copy, so every move seen here arrives over the network.
        Assert.False(smoke.photonView.isMine);
        // Ends when the grenade has moved over half a unit on the ground plane or has been
        // destroyed. The next assertion rules out the destroyed case.
        Assert.True(Until(() => !smoke || new Vector2(smoke.transform.position.x - from.x, smoke.transform.position.z - from.z).magnitude > 0.5f));
        Assert.True(smoke);
        GameObject other = GameObject.Find("Tester2");
        Assert.False(other.GetComponent<PhotonView>().isMine);
        // Footsteps stay off on a remote avatar, so only the owning copy plays them.
        Assert.False(other.GetComponent<PlayerFootsteps>().enabled);
        Vector3 before = other.transform.position;
        Quaternion turn = other.transform.rotation;
        // The remote avatar must both move over half a unit and turn by more than 5 degrees, which
        // matches the other player's forward walk with steady mouse turning.
        Assert.True(Until(() => Vector3.Distance(before, other.transform.position) > 0.5f && Quaternion.Angle(turn, other.transform.rotation) > 5f));
        BaseAI zombie = (BaseAI)Object.FindObjectOfType(typeof(BaseAI));
        Assert.False(zombie.GetComponent<PhotonView>().isMine);
        before = zombie.transform.position;
        Assert.True(Until(() => Vector3.Distance(before, zombie.transform.position) > 0.5f));
        // the moves smoothed in on this copy play the zombie's walking clip
        Animation clips = zombie.GetComponent<Animation>();
        // Any one of the three movement clips counts, whichever one the zombie uses.
        Assert.True(Until(() => new[] { "walk", "shamble", "crawl" }.Any(n => clips[n].enabled)));
    }

    [Fact]
    public void HitsShowIndicatorAndBarsAndTheRoundEndsFacingTheWinner()
    {
        Boot();
        Run("point ServerBrowser", "down mouse0", "up mouse0", "seconds 1", "click Create Server", "seconds 1",
            "click Team Deathmatch", "type \"round time\" 1", "click Create", "seconds 10", "click Marines", "seconds 3", "click Spawn", "seconds 3");
        Health me = Me().GetComponent<Health>();
        Transform barrel = GameObject.Find("ExplodingBarrel").transform;
        // The two calls hurt the player from the barrel and the barrel from the player, so both
        // the hit arrow and the barrel's world-space bar have something to show.
        me.ApplyDamage(40f, barrel, "ExplodingBarrel", 1f, false);
        barrel.GetComponent<Health>().ApplyDamage(5f, me.transform, "Tester1", 1f, false);
        Run("seconds 1.5");
        HitIndicator arrow = (HitIndicator)Object.FindObjectOfType(typeof(HitIndicator));
        // About 1.5 seconds after the hit, the arrow's remaining life is asserted near 0.5.
        Assert.InRange(arrow.life, 0.4f, 0.6f);
        // The up and down parts of the barrel's bar split its width, 0.8 plus 0.2 making 1.
        Assert.Equal(0.8f, barrel.Find("HealthBar/HealthBarUp").localScale.x, 3);
        Assert.Equal(0.2f, barrel.Find("HealthBar/HealthBarDown").localScale.x, 3);
        PlayerHealthBar bar = GameObject.Find("PlayerHealthBar").GetComponent<PlayerHealthBar>();
        Assert.True(bar.onScreen);
        Assert.Equal(0.5f, bar.guiBG.color.a, 1);
        // After the 40-point hit the player bar's fill is asserted at 76.8 pixels wide, and its
        // background at half alpha.
        Assert.Equal(76.8f, bar.guiBar.pixelInset.width, 1);
        me.beingHealed = true; // standing in a health supply box
        Run("seconds 0.3");
        // While beingHealed is set, the bar's colour gains a green component.
        Assert.True(bar.guiBar.color.g > 0f);
        // The round time of 1 was typed in the create window. With no kills scored, the round must
        // end as a tie within 70 seconds.
        Assert.True(WaitFor("Tie Game", 70));
        // The hit arrow has been destroyed by the end of the round.
        Assert.False(arrow);
        Transform cam = Camera.main.transform;
        // At round end the camera sits 2.4 units above the player and 3.5 units in front of it,
        // and this must match exactly.
        Assert.Equal(me.transform.position + Vector3.up * 2.4f + me.transform.forward * 3.5f, cam.position);
    }

    [Fact]
    public void MenuBlursLoadoutPreviewSpinsAndShotsLeaveImpactsMarksAndSounds()
    {
        Boot();
        Run("point QuickPlay", "down mouse0", "up mouse0", "frames 2");
        // Two frames after the QuickPlay window opens, the menu camera's vignetting blur reads 35.
        Assert.Equal(35f, ((PostProcessControl)Object.FindObjectOfType(typeof(PostProcessControl))).vignetting.blur);
        Run("wait Create Server 30", "click Create Server", "seconds 1", "click Create", "seconds 10", "click Marines", "seconds 3");
        Preview preview = (Preview)Object.FindObjectOfType(typeof(Preview));
        // Only one of the two marine models is active in the preview, and its transform is the one
        // that spins.
        Transform model = (preview.marine.activeSelf ? preview.marine : preview.marine2).transform;
        Assert.NotNull(preview.currentWeaponPreivew);
        float y = model.localEulerAngles.y;
        Run("mouse 600 400", "axis Mouse X 1", "down Fire1", "frames 3", "up Fire1", "axis Mouse X 0");
        // Dragging with the mouse held turns the model by -20 degrees, wrapped into 0 to 360. For
        // example, y = 10 gives (10 - 20 + 360) % 360 = 350, and y = 30 gives 10.
        Assert.Equal((y - 20f + 360f) % 360f, model.localEulerAngles.y, 1);
        Run("click Spawn", "seconds 3", "down Fire1", "frames 2", "up Fire1", "frames 1");
        // The shot hit concrete, so a concrete impact is spawned, and each of its emitters already
        // holds particles.
        GameObject impact = Engine.Objects.First(o => o.name == "particle_concrete(Clone)");
        Assert.All(impact.GetComponent<ParticleImpact>().particles, p => Assert.True(((ParticleEmitter)p).particleCount > 0));
        // The shot's one-shot sound is pitched within plus or minus 6 percent of 1.
        Assert.InRange(Engine.Objects.First(o => o.name == "One shot audio").audio.pitch, 0.94f, 1.06f);
        Assert.Equal(1, Count("BulletMark(Clone)"));
        Run("seconds 2.5");
        // The impact effect is gone after 2.5 seconds, but the single bullet mark stays.
        Assert.False(impact);
        Assert.Equal(1, Count("BulletMark(Clone)"));
    }

    [Fact]
    public void UnplacedPiecesSkidmarksAndHotSpots()
    {
        // The player name is not saved, so this start does not get a player name and no level is
        // loaded.
        Boot(saveName: false);
        GameObject skid = new GameObject("Skidmarks");
        skid.AddComponent<MeshRenderer>();
        skid.AddComponent<MeshFilter>();
        Skidmarks marks = skid.AddComponent<Skidmarks>();
        // The first mark passes -1 as the previous index. The second passes the returned index and
        // gets 1 back, and a negative intensity is refused with -1.
        int first = marks.AddSkidMark(Vector3.zero, Vector3.up, 2f, 0.5f, -1);
        Assert.Equal(1, marks.AddSkidMark(new Vector3(0f, 0f, 1f), Vector3.up, 0.5f, 0.5f, first));
        Assert.Equal(-1, marks.AddSkidMark(Vector3.one, Vector3.up, -1f, 0.5f, 1));
        Run("frames 1");
        Mesh mesh = skid.GetComponent<MeshFilter>().mesh;
        // Vertex 2 is the second mark's left edge. Half of the 0.5 width gives -0.25 on x, it is
        // lifted 0.02 along the up normal, and it sits at z = 1.
        Assert.Equal(new Vector3(-0.25f, 0.02f, 1f), mesh.vertices[2]);
        // Alpha follows intensity per mark: the first mark's 2 shows as 1 on both of its vertices,
        // and the second's 0.5 shows as 0.5.
        Assert.Equal(new[] { 1f, 1f, 0.5f, 0.5f }, mesh.colors.Select(c => c.a));

        for (int i = 0; i < 2; i++)
            new GameObject("Spot" + i).AddComponent<HotSpot>().transform.position = new Vector3(i * 10f, 2f, 5f);
        GameObject.Find("Spot1").transform.eulerAngles = new Vector3(0f, 90f, 0f);
        Transform cam = new GameObject("ADCamera").AddComponent<ADCamera>().transform;
        // Clicking the second hot spot's button hides the hot spot menu during the move. After a
        // second the menu is back and the camera has taken Spot1's position and yaw.
        Run("frames 1", "click Hot Spot 1", "frames 3");
        Assert.False(Shows("Hot Spot 1"));
        Run("seconds 1");
        Assert.True(Shows("Hot Spot 1"));
        Assert.Equal(new Vector3(10f, 2f, 5f), cam.position);
        Assert.Equal(90f, cam.eulerAngles.y, 1);
    }

    [Fact]
    public void TheFactoryLampSwaysAndItsSignIsCroppedFromTheAtlas()
    {
        Spawn("AbandonedFactory");
        // lightR is the lamp's rigidbody, and its velocity is sampled for the sway.
        Rigidbody lamp = GameObject.Find("HangingLight").GetComponent<SwayLight>().lightR;
        Vector3 sum = Vector3.zero;
        // Over 40 half-second steps, or 20 seconds, only increases in velocity are added up per
        // axis. A positive total on x, y and z means some force pushed the lamp along each axis.
        for (int i = 0; i < 40; i++)
        {
            Vector3 v = lamp.velocity;
            Run("seconds 0.5");
            sum += Vector3.Max(lamp.velocity - v, Vector3.zero);
        }
        Assert.True(sum.x > 0f && sum.y > 0f && sum.z > 0f);
        GameObject sign = GameObject.Find("Sign");
        Texture2D cropped = (Texture2D)sign.renderer.sharedMaterial.mainTexture;
        // The sign's texture is a 16-pixel-wide crop of a larger atlas, and a known pixel of the
        // crop must be pure red.
        Assert.Equal(16, cropped.width);
        Assert.Equal(Color.red, cropped.GetPixel(4, 2));
    }

    [Fact]
    public void SentryGunInZombiesTurnsToTheNearestZombieInRangeAndFires()
    {
        Spawn("Zombies");
        PlayerSentryGun gun = (PlayerSentryGun)Object.FindObjectOfType(typeof(PlayerSentryGun));
        BaseAI zombie = (BaseAI)Object.FindObjectOfType(typeof(BaseAI));
        // Every zombie is moved to (200, 0, 200), then the chosen one is put 10 units along x from
        // the gun. This makes it the only zombie near the gun.
        foreach (BaseAI z in Object.FindObjectsOfType(typeof(BaseAI)))
            z.transform.position = new Vector3(200f, 0f, 200f);
        zombie.transform.position = gun.transform.position + new Vector3(10f, 0f, 0f);
        Run("frames 1");
        Assert.Same(zombie.transform, gun.target);
        Health health = zombie.GetComponent<Health>();
        // The gun must hurt the zombie below 100 health within 30 seconds.
        Assert.True(Until(() => health.health < 100f, 30));
        Vector3 to = zombie.transform.position - gun.transform.position;
        // The gun's rotating bone faces the zombie to within 10 degrees, measured on the ground
        // plane only.
        Assert.InRange(Vector3.Angle(gun.rotateBone.forward, new Vector3(to.x, 0f, to.z)), 0f, 10f);
    }
}
