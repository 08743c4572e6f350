using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class Issue10Tests : Play
{
    public Issue10Tests()
    {
        pauseMs = 1;
    }

    static readonly string[] Create = { "point ServerBrowser", "down mouse0", "up mouse0", "click Create Server", "type \"round time\" 1" };

    // Hosts a room of the given type (the grid's text) on MarketAlley with a one-minute round.
    void Host(string type, params string[] pick)
    {
        Boot();
        Run(Create);
        Run("type \"Game Name:\" I10" + type.Replace(" ", ""), "click " + type, "click Create", "seconds 10", "click Marines");
        Run(pick);
        Run("seconds 3", "click Spawn", "seconds 2");
    }

    static string Timer()
    {
        return GUI.screen.Select(d => d.Text).FirstOrDefault(t => t != null && System.Text.RegularExpressions.Regex.IsMatch(t, @"^\d\d:\d\d$"));
    }

    // Walks the local player onto a named object (from a step away, so the trigger is entered anew).
    static void GoTo(string name)
    {
        Vector3 at = GameObject.Find(name).transform.position;
        Me().transform.position = at + new Vector3(0f, 0f, 3f);
        Run("frames 3");
        Me().transform.position = at;
        Run("frames 3");
    }

    // Switches team from the pause menu and spawns once the Spawn button's countdown is over.
    static void SwitchTeam()
    {
        Run("key O", "frames 1", "click Switch Team", "frames 1");
        for (int i = 0; i < 900 && !Shows("XP:"); i++)
            Run(Shows("Spawn (") ? "frames 1" : "click Spawn");
        Run("seconds 1");
    }

    [Fact]
    public void TheRoundTimerGoesOnWithTheNextMasterAndTheRoundEndsIntoTheNextMap()
    {
        Boot();
        StartSecond("Tester2", "seconds 15", "type \"new player name\" Tester2", "click Save and Continue",
            Create[0], Create[1], Create[2], Create[3], Create[4], "click Team Deathmatch", "click Create", "seconds 10",
            "click Marines", "seconds 3", "click Spawn", "wait Tester1 100000", "quit");
        Run("point ServerBrowser", "down mouse0", "up mouse0");
        Assert.True(Until(() => Shows("Tester2's Server")));
        Run("click Tester2's Server", "click Join Server");
        // the host leaves as soon as it sees this player come in: this one is master and the timer goes on
        Assert.True(Until(() => Application.loadedLevel == 2 && PhotonNetwork.room != null && PhotonNetwork.room.playerCount == 1));
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.True(WaitFor("Auto Assign", 80));
        Run("click Insurgents");
        // the Spawn button counts down first ("Spawn (2)")
        for (int i = 0; i < 600 && !Shows("XP:"); i++)
            Run(Shows("Spawn (") ? "frames 1" : "click Spawn");
        Run("seconds 2");
        string before = Timer();
        Run("seconds 3");
        Assert.NotEqual(before, Timer());
        int losses = AchievementManager.tdmLoss;
        Assert.True(WaitFor("Tie Game", 70));
        Assert.Equal(losses + 1, AchievementManager.tdmLoss);
        Assert.True(WaitFor("Auto Assign", 15));
        Assert.Equal(2, Application.loadedLevel);
    }

    // An insurgent's walk to the wall at one end (v 1 south, -1 north, facing south) along the east
    // wall, back to the flags' line and across it: it steals or captures there.
    static string Leg(int v)
    {
        return $"axis Horizontal -1|seconds 5|axis Horizontal 0|axis Vertical {v}|seconds 11|axis Vertical 0|axis Vertical {-v}|frames 33|axis Vertical 0|frames 30|axis Horizontal 1|seconds 4|axis Horizontal 0|";
    }

    [Fact]
    public void CapturingTheEnemyFlagThreeTimesWinsCaptureTheFlagAfterTheOtherTeamsTwo()
    {
        Host("Capture the Flag");
        // Tester2 joins the insurgents and captures twice (a held key keeps him from idling).
        StartSecond("Tester2", ("seconds 15|type \"new player name\" Tester2|click Save and Continue|" + string.Join("|", Create, 0, 3)
            + "|wait I10CaptureTheFlag 60|click I10CaptureTheFlag|click Join Server|wait Auto Assign 600|click Insurgents|wait Clear Weapons 600|seconds 5|click Spawn|seconds 3|click Spawn|wait XP: 600|down F9|axis Mouse X 1|frames 36|axis Mouse X 0|"
            + Leg(1) + Leg(-1) + Leg(1) + Leg(-1) + "wait never-shown 100000").Split('|'));
        ScoreTracker tracker = (ScoreTracker)Object.FindObjectOfType(typeof(ScoreTracker));
        pauseMs = 50; // this copy's round clock runs slowly meanwhile
        Assert.True(Until(() => tracker.totalInsurgentObjectivePoints == 2, 120), GUI.ScreenText());
        pauseMs = 1;
        Flag enemy = GameObject.Find("InsurgentFlag").GetComponent<Flag>();
        Vector3 home = enemy.transform.position;
        for (int i = 0; i < 3; i++)
        {
            GoTo("InsurgentFlag");
            Assert.True(Me().hasFlag && Shows("Tester1 has stolen the Insurgent's Flag!"));
            if (i == 0)
            {
                // the carrier dies: the flag drops where he fell
                Me().transform.position = new Vector3(4f, 0f, 10f);
                Run("frames 3");
                Me().health.ApplyDamage(500f, Me().transform, "Tester1", 0f, false);
                Run("seconds 1");
                Assert.True(Shows("has dropped the Insurgent's Flag!"));
                Assert.True(Vector3.Distance(enemy.transform.position, new Vector3(4f, 0f, 10f)) < 2f);
                Run("seconds 8", "click Spawn", "seconds 2");
                GoTo("InsurgentFlag");
            }
            GoTo("MarineFlag");
            Assert.True(Shows("Tester1 has captured the Insurgent's Flag!") || i == 2);
            Assert.Equal(home, enemy.transform.position);
            Run("seconds 3");
        }
        Assert.True(WaitFor("Marines Win", 2), GUI.ScreenText());
        Assert.Equal(3, tracker.totalMarineObjectivePoints);
    }

    [Fact]
    public void TouchingYourOwnDroppedFlagReturnsIt()
    {
        Host("Capture the Flag");
        Flag flag = GameObject.Find("InsurgentFlag").GetComponent<Flag>();
        Vector3 home = flag.transform.position;
        GoTo("InsurgentFlag");
        Me().transform.position = new Vector3(4f, 0f, 10f);
        Run("frames 3");
        Me().health.ApplyDamage(500f, Me().transform, "Tester1", 0f, false);
        Run("seconds 8", "click Spawn", "seconds 2");
        SwitchTeam();
        Assert.True(Me().team == 2 && !flag.atBase, Me().team + " " + flag.atBase + GUI.ScreenText());
        GoTo("InsurgentFlag");
        Assert.True(Shows("Tester1 has returned the Insurgent's Flag!"), GUI.ScreenText());
        Assert.True(flag.atBase && flag.transform.position == home);
    }

    [Fact]
    public void PlantingTheBombDestroysTheEnemyComCentreAndWinsSearchAndDestroy()
    {
        Host("Search and Destroy");
        Vector3 com = GameObject.Find("InsurgentComCenter").transform.position;
        Me().transform.position = com - new Vector3(0f, 0f, 2.5f);
        Me().transform.LookAt(new Vector3(com.x, Me().transform.position.y, com.z));
        Run("frames 3");
        Assert.True(Shows("ComEnemy"), GUI.ScreenText()); // its marker, now that it is in view
        Run("down Use", "seconds 8", "up Use");
        Assert.True(Shows("Tester1 has armed the Insurgent's Communication Center!"));
        Assert.True(WaitFor("Marines Win", 32));
    }

    [Fact]
    public void ADefenderHoldingUseAtThePlantedComDisarmsIt()
    {
        Host("Search and Destroy");
        Vector3 com = GameObject.Find("InsurgentComCenter").transform.position;
        Me().transform.position = com - new Vector3(0f, 0f, 2.5f);
        Run("frames 3", "down Use", "seconds 6", "up Use");
        Assert.True(Shows("Tester1 has armed the Insurgent's Communication Center!"));
        // switch to the defenders and hold Use at the armed com
        SwitchTeam();
        Assert.Equal(2, Me().team);
        Me().transform.position = com - new Vector3(0f, 0f, 2.5f);
        Run("frames 3", "down Use", "seconds 2");
        Assert.True(GameObject.Find("InteractionBar").GetComponent<GUITexture>().pixelInset.width > 10f);
        Run("seconds 4", "up Use");
        Assert.True(Shows("Tester1 has disarmed the Insurgent's Communication Center!"), GUI.ScreenText());
        Assert.False(WaitFor("Marines Win", 25)); // the bomb no longer goes off
    }

    // Stands 8 in front of the first living one of the others, aims at its chest and fires single
    // shots until one of them falls (two players may share a spawn point).
    static void ShootDown(PlayerControl[] others)
    {
        PlayerControl other = others.First(p => !p.health.dead);
        int dead = others.Count(p => p.health.dead);
        Me().transform.position = other.transform.position + (other.transform.position.z > 0 ? -8f : 8f) * Vector3.forward;
        Issue7Tests.Aim(other.GetComponentsInChildren<Transform>().First(t => t.name == "Bip01 Spine1").collider.bounds.center);
        for (int i = 0; i < 30 && others.Count(p => p.health.dead) == dead; i++)
            Run("down Fire1", "up Fire1", "frames 8");
        Assert.Equal(dead + 1, others.Count(p => p.health.dead));
    }

    [Fact]
    public void LastManStandingWaitsForTwoPlayersCountsDownAndTheLastOneAliveWinsOnEveryCopy()
    {
        Host("Last Man Standing");
        Assert.True(Shows("Waiting for more players..."));
        int told = 0;
        pauseMs = 50; // the countdown waits (real time) for the third player
        foreach (string name in new[] { "Tester2", "Tester3" })
        {
            // one after the other: two copies spawning at once take the same spawn point
            StartSecond(name, "seconds 15", "type \"new player name\" " + name, "click Save and Continue",
                Create[0], Create[1], Create[2], "wait I10LastManStanding 60", "click I10LastManStanding", "click Join Server", "wait Auto Assign 600",
                "click Insurgents", "wait Clear Weapons 600", "seconds 5", "click Spawn", "seconds 3", "click Spawn", "wait Tester1 Wins 100000")
                .OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("\"Tester1 Wins\" shown")) Interlocked.Increment(ref told); };
            Assert.True(Until(() => Shows(name + " has joined the game."), 90));
        }
        Assert.True(Until(() => Object.FindObjectsOfType(typeof(PlayerControl)).Length == 3 && Shows("Round starting in... "), 90), GUI.ScreenText());
        pauseMs = 0; // the round starts at this copy's full pace, as in the example
        PlayerWeapons weapons = Me().GetComponent<PlayerWeapons>();
        Assert.True(weapons.weapons[0] == null);
        Assert.True(Until(() => weapons.weapons[0] != null, 60));
        Assert.False(Shows("Round starting in... "));
        Run("seconds 3");
        // no respawn: the first one shot down leaves two, the second one this player, who wins
        PlayerControl[] others = Object.FindObjectsOfType(typeof(PlayerControl)).Cast<PlayerControl>().Where(p => !p.photonView.isMine).OrderBy(p => p.name).ToArray();
        Assert.Equal(new[] { "Tester2", "Tester3" }, others.Select(p => p.name));
        ShootDown(others);
        Assert.False(Until(() => Shows(" Wins"), 2, true), GUI.ScreenText());
        ShootDown(others);
        Assert.True(Until(() => Shows("Tester1 Wins"), 10));
        Assert.True(Until(() => told == 2, 20), "the others saw Tester1 win: " + told);
    }

    [Fact]
    public void AShotZombieFallsAsItsRagdollAndPaysItsKiller()
    {
        Host("Zombies");
        // away from the sentry gun, the player fires at the nearest zombie until one falls
        Me().transform.position = new Vector3(0f, Me().transform.position.y, 10f);
        int money = ScoreTracker.localMoney;
        Run("seconds 1", "down Fire1");
        BaseAI zombie = null;
        Health health = null;
        for (int i = 0; i < 600 && ScoreTracker.localMoney == money; i++)
        {
            zombie = Zombies().OrderBy(z => Vector3.Distance(z.transform.position, Me().transform.position)).First();
            health = zombie.GetComponent<Health>();
            Issue7Tests.Aim(zombie.GetComponentsInChildren<Transform>().First(t => t.name == "Bip01 Spine1").collider.bounds.center, frames: 1);
        }
        Run("up Fire1", "frames 2");
        Assert.Equal("Tester1", health.hitByName);
        Assert.Equal(money + 50, ScoreTracker.localMoney);
        Assert.False(zombie);
        Assert.Contains(Engine.Objects, o => o.name == "ZombieRagdoll(Clone)");
    }

    // A second copy joins this Zombies game and plays the script after it; meanwhile this player
    // waits in a corner away from the zombies, its time in step with the other copy's.
    void JoinSecond(System.Func<bool> joined, params string[] then)
    {
        Me().transform.position = new Vector3(25f, Me().transform.position.y, 0f);
        StartSecond("Tester2", new[] { "seconds 15", "type \"new player name\" Tester2", "click Save and Continue", Create[0], Create[1], Create[2],
            "wait I10Zombies 60", "click I10Zombies", "click Join Server", "wait Auto Assign 600" }.Concat(then).Append("seconds 100000").ToArray());
        Assert.True(Until(joined, 90, true), string.Join(",", Setup().playerList.Select(p => p.name + ":" + (p.health != null))));
    }

    static GameSetup Setup()
    {
        return (GameSetup)Object.FindObjectOfType(typeof(GameSetup));
    }

    static void Suicide()
    {
        Run("key Return", "type ChatBar /kill", "key Return", "frames 2");
    }

    [Fact]
    public void TheZombiesRoundEndsWhenEveryPlayerWithABodyIsDead()
    {
        Host("Zombies");
        JoinSecond(() => Setup().playerList.Any(p => p.name == "Tester2")); // joins and never spawns
        Suicide();
        Assert.True(WaitFor("Game Over", 5));
    }

    [Fact]
    public void ZombiesLeaveADeadPlayerForTheLivingOneNearby()
    {
        Host("Zombies");
        GameObject other = null;
        JoinSecond(() => (other = GameObject.Find("Tester2")) != null && Setup().playerList.Count(p => p.health != null) == 2,
            "click Marines", "wait Clear Weapons 600", "seconds 5", "click Spawn", "seconds 3", "click Spawn");
        Me().transform.position = other.transform.position + new Vector3(7.5f, 0f, 0f);
        Run("seconds 1");
        Suicide();
        Assert.True(Until(() => Zombies().Any(z => z.attackTarget == other.transform), 60, true));
        Run("seconds 3");
        Assert.DoesNotContain(Zombies(), z => z.attackTarget == Me().transform);
    }

    [Fact]
    public void WhenTheZombiesHostLeavesTheNextPlayerRunsTheZombies()
    {
        Boot();
        StartSecond("Tester2", "seconds 15", "type \"new player name\" Tester2", "click Save and Continue", Create[0], Create[1], Create[2], Create[3],
            "type \"Game Name:\" I10ZombieHost", "click Zombies", "click Create", "seconds 10", "wait Tester1 100000", "quit");
        Run("point ServerBrowser", "down mouse0", "up mouse0");
        Assert.True(Until(() => Shows("I10ZombieHost")));
        Run("click I10ZombieHost", "click Join Server");
        Assert.True(Until(() => Shows("Auto Assign")));
        // the host leaves as soon as it sees this player come in
        Run("click Marines");
        Assert.True(Until(() => PhotonNetwork.room.playerCount == 1), GUI.ScreenText());
        Assert.True(PhotonNetwork.isMasterClient);
        BaseAI[] adopted = Zombies();
        Assert.NotEmpty(adopted);
        Vector3 at = adopted[0].transform.position;
        Run("seconds 3");
        // this copy now spawns the next zombies and moves the ones it took over
        Assert.True(Zombies().Length > adopted.Length);
        Assert.NotEqual(at, adopted[0].transform.position);
    }

    static BaseAI[] Zombies()
    {
        return Object.FindObjectsOfType(typeof(BaseAI)).Cast<BaseAI>().Where(z => !z.GetComponent<Health>().dead).ToArray();
    }

    [Fact]
    public void AClearedZombieWaveBringsTheNextAndMoneyBuysAmmo()
    {
        Host("Zombies", "seconds 1", "click Equipment", "click Smoke Grenade");
        Run("down Three", "frames 2", "up Three", "seconds 1", "down Fire1", "frames 30", "up Fire1");
        // the wave's 15 zombies are shot down as they come
        int money = ScoreTracker.localMoney + 750;
        for (int i = 0; i < 40 && ScoreTracker.localMoney < money; i++)
        {
            foreach (BaseAI z in Zombies())
                z.GetComponent<Health>().ApplyDamage(1000f, Me().transform, "Tester1", 0f, false);
            Run("seconds 0.5");
        }
        Assert.Equal(money, ScoreTracker.localMoney);
        Run("key O", "frames 1", "click Weapon Select", "frames 1");
        Assert.True(Shows("Purchase Ammo ($30)"), GUI.ScreenText());
        Run("click Purchase Ammo ($30)", "frames 2");
        Assert.Equal(money - 30, ScoreTracker.localMoney);
        Assert.True(Me().GetComponent<PlayerWeapons>().weapons[2].fullAmmo);
        // the wave is cleared: the next one starts within the manager's 5 s check
        Assert.Empty(Zombies());
        for (int i = 0; i < 400 && Zombies().Length == 0; i++)
            Run("frames 1");
        Assert.NotEmpty(Zombies());
    }
}
