/*
 * Scripts the match-start flow through the `Play` helpers and checks the results: hosting, team
 * choice, the weapon menu, spawning and loadouts. `Host` boots, opens the server browser, picks a
 * game type, runs any extra setup commands and then blocks until the team menu shows "Auto
 * Assign", so most tests can click a team straight away. Tests that need an opponent start Tester2
 * with `StartSecond`, passing `Boot2` plus their own steps. They then poll the shared scene
 * through `Setup`, `Gui`, `Players` and `Drawn`, which look objects up again on every read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Match start: level start and player list, team choice, weapon select and spawn, loadouts.
public class Issue6Tests : Play
{
    public Issue6Tests()
    {
        // Set in the constructor, so it is in place before each test's first command runs;
        // Issue8Tests uses 10 instead.
        pauseMs = 2;
    }

    /// <summary>
    /// Tester2's opening steps: wait 15 seconds for the menu, save the name Tester2 and open the
    /// server browser. Callers append the join, team and spawn steps.
    /// </summary>
    static readonly string[] Boot2 = { "seconds 15", "type \"new player name\" Tester2", "click Save and Continue",
        "point ServerBrowser", "down mouse0", "up mouse0", "seconds 1" };

    /// <summary>
    /// Commands in `more` run after the game type is picked and before Create, so options such as
    /// Force Even Teams or round time can be set there. Each call boots afresh, so one test can
    /// call it several times in a row.
    /// </summary>
    void Host(string type, params string[] more)
    {
        Boot();
        Run("point ServerBrowser", "down mouse0", "up mouse0", "frames 5", "click Create Server", "click " + type);
        Run(more);
        Run("click Create");
        Assert.True(Until(() => Shows("Auto Assign")));
    }

    /// <summary>
    /// These lookups are not cached, so they pick up objects recreated by a level load; `Drawn`
    /// throws when no drawn element has exactly that text.
    /// </summary>
    static GameSetup Setup => (GameSetup)Object.FindObjectOfType(typeof(GameSetup));
    static PlayerGUI Gui => (PlayerGUI)Object.FindObjectOfType(typeof(PlayerGUI));
    static PlayerControl[] Players => Object.FindObjectsOfType(typeof(PlayerControl)).Cast<PlayerControl>().ToArray();
    static GUI.Drawn Drawn(string text) => GUI.screen.First(d => d.Text == text);

    [Fact]
    public void PlayersJoiningAndLeavingLandInEveryPlayerListWithTeamsAndServerLines()
    {
        Host("Team Deathmatch");
        // Team Deathmatch hosted with no extra options stores a round length of 360 seconds in the
        // room properties.
        Assert.Equal(360, (int)PhotonNetwork.room.customProperties["totalGameSeconds"]);
        Run("click Marines");
        Assert.True(Until(() => GUI.screen.Any(d => d.Text == "Spawn")));
        Run("click Spawn", "seconds 2");
        // Tester2 joins by server name, takes Insurgents, spawns, stays 30 seconds and then quits,
        // which produces the "has left" message checked below.
        StartSecond("Tester2", Boot2.Concat(new[] { "wait Tester1's Server 6000", "click Tester1's Server", "click Join Server",
            "wait Insurgents 6000", "seconds 3", "click Insurgents", "seconds 4", "click Spawn", "seconds 30", "quit" }).ToArray());
        Assert.True(Until(() => Shows("Tester2 has joined the game.")));
        // Waits until both list entries have a team above zero and the remote copy reports team 2,
        // because these arrive over the network after the join message.
        Assert.True(Until(() => Setup.playerList.Count(n => n.team > 0) == 2 && Players.Any(p => p.name == "Tester2" && p.team == 2)));
        // Sorting first makes the comparison independent of the order in which players were added.
        Assert.Equal(new[] { "Tester1:1", "Tester2:2" }, Setup.playerList.Select(n => n.name + ":" + n.team).OrderBy(s => s));
        Assert.True(Setup.playerList.All(n => n.kills == 0 && n.deaths == 0 && n.health != null));
        // Below 360 shows the round clock has started counting down.
        Assert.True(System.Convert.ToSingle(PhotonNetwork.room.customProperties["currentGameSeconds"]) < 360);
        PlayerControl other = Players.Single(p => !p.photonView.isMine);
        Assert.Equal("Tester2", other.name);
        Assert.Equal(2, other.team);
        Assert.Equal("", other.textMesh.text); // no name tag over an enemy
        Assert.Equal(2, GameObject.Find("Tester2").GetComponent<Health>().team);
        Assert.True(Until(() => Shows("Tester2 has left the game.")));
        Run("seconds 1");
        // `Single` also proves the leaver's entry was removed, since it throws on more than one
        // entry.
        Assert.Equal("Tester1", Setup.playerList.Single().name);
        Assert.Single(Players);
    }

    [Fact]
    public void TeamMenuDisablesTheBiggerTeamAutoAssignsTheSmallerAndSpectatesOptionsAndDisconnects()
    {
        Boot();
        // Here Tester2 hosts with Force Even Teams and a 25-second round, joins Marines and
        // spawns, then waits for a "has left" message before quitting, so it stays until this
        // player disconnects.
        StartSecond("Tester2", Boot2.Concat(new[] { "click Create Server", "click Team Deathmatch", "click Force Even Teams:", "type \"round time\" 25",
            "click Create", "seconds 5", "click Marines", "seconds 4", "click Spawn", "wait has left 3000", "quit" }).ToArray());
        Run("point ServerBrowser", "down mouse0", "up mouse0");
        Assert.True(Until(() => Shows("Tester2's Server")));
        Run("click Tester2's Server", "click Join Server");
        Assert.True(Until(() => Shows("Marines (1)")));
        // With Marines at one player and Insurgents at none, only the bigger team's label is drawn
        // in the Custom24 style.
        Assert.Equal("Custom24", Drawn("Marines (1)").Style);
        Assert.NotEqual("Custom24", Drawn("Insurgents (0)").Style);
        Run("click Marines (1)", "seconds 1");
        // Clicking the bigger team while teams are forced even creates no local player.
        Assert.DoesNotContain(Players, p => p.photonView.isMine);
        Run("click Spectate", "frames 2");
        Assert.True(Gui.playerCamera.spectate);
        Run("key O", "frames 2", "click Options", "frames 2");
        Assert.True(Shows("Shadow Distance"));
        Run("click Save and Close", "frames 2");
        // Auto Assign puts the player on team 2, the smaller team, and the local player's object
        // is named after the Insurgents.
        Run("click Auto Assign", "seconds 2");
        Assert.Equal(2, GameSetup.team);
        Assert.StartsWith("Insurgent", GameSetup.localRef.name);
        Run("click Disconnect", "seconds 3");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void WeaponMenuListsOwnedWeaponsShowsStatsTurnsThePreviewAndSpawnEquipsAndGivesControl()
    {
        Host("Team Deathmatch");
        Run("click Marines", "frames 5");
        Assert.True(Until(() => Shows("Current Loadout:")));
        // While the spawn countdown runs, the button text is "Spawn (n)"; it is drawn in the
        // Custom23 style then.
        Assert.Equal("Custom23", GUI.screen.First(d => d.Text.StartsWith("Spawn (")).Style);
        Run("click Spawn (");
        Assert.True(Gui.weaponSelect);
        var me = Players.Single(p => p.photonView.isMine);
        var rules = (GameRules)Object.FindObjectOfType(typeof(GameRules));
        // The local player object already exists during weapon select, placed within 0.01 units of
        // a team-1 spawn point.
        Assert.Contains(rules.spawnPoints, sp => sp.team == 1 && Vector3.Distance(sp.transform.position, me.transform.position) < 0.01f);
        Assert.True(Shows("M4A1") && Shows("AK47"));
        Run("click Secondary");
        Assert.True(Shows("M9"));
        Run("click Equipment");
        Assert.True(Shows("Frag Grenade") && Shows("Smoke Grenade"));
        Run("click Primary", "hover AK47");
        // Hovering a weapon draws its stats, with four WhiteBar elements drawn for it.
        Assert.True(Shows("Damage: 25.00") && Shows("Clip Size: 30") && GUI.screen.Count(d => d.Text == "WhiteBar") == 4);
        Run("hover");
        // Either preview model name is accepted, depending on which Marine preview is shown.
        Transform model = GameObject.Find("MarinePreview") ? GameObject.Find("MarinePreview").transform : GameObject.Find("Marine2Preview").transform;
        float turn = model.localEulerAngles.y;
        // Dragging with Fire1 held and Mouse X at 1 for three frames rotates the preview.
        Run("mouse 640 400", "down Fire1", "axis Mouse X 1", "frames 3", "axis Mouse X 0", "up Fire1");
        Assert.NotEqual(turn, model.localEulerAngles.y);
        // The three seconds let the spawn countdown finish so the plain Spawn click takes effect.
        Run("click AK47", "seconds 3", "click Spawn", "seconds 1");
        Assert.False(Gui.weaponSelect);
        Assert.Equal("Tester1", me.name);
        Assert.Equal(8, me.gameObject.layer);
        Assert.StartsWith("AK47", me.GetComponent<PlayerWeapons>().weapons[0].name);
        Assert.True(Vector3.Distance(Camera.main.transform.position, me.transform.position) < 6f);
        Vector3 at = me.transform.position;
        Run("axis Vertical 1", "seconds 1", "axis Vertical 0");
        Assert.True(Vector3.Distance(at, me.transform.position) > 1f);
    }

    [Fact]
    public void LoadoutIsSavedChangesAtRespawnClearsAndComesBackAtTheNextStart()
    {
        Host("Team Deathmatch");
        Run("click Marines");
        Assert.True(Until(() => Shows("Current Loadout:")));
        // Spawning saves the choices as PlayerPrefs indices: AK47 and Smoke Grenade are each
        // stored as 1 here.
        Run("click AK47", "click Equipment", "click Smoke Grenade", "seconds 3", "click Spawn", "seconds 1");
        Assert.Equal(1, PlayerPrefs.GetInt("loadoutPrimary0"));
        Assert.Equal(1, PlayerPrefs.GetInt("loadoutEquipment0"));
        var weapons = Players.Single(p => p.photonView.isMine).GetComponent<PlayerWeapons>().weapons;
        // Changing the loadout mid-life only shows a notice; the current weapon is still the AK47.
        Run("key O", "frames 2", "click Weapon Select", "click Primary", "click M4A1", "seconds 3", "click Change Loadout", "frames 2");
        Assert.True(Shows("Your weapons will change at respawn."));
        Assert.StartsWith("AK47", weapons[0].name);
        Run("key Return", "type ChatBar /kill", "click Send");
        Assert.True(WaitFor("has committed suicide."));
        Assert.True(WaitFor("Current Loadout:", 10));
        Run("click Spawn", "seconds 1");
        Assert.StartsWith("M4A1", weapons[0].name);
        // Clear Weapons removes the "Primary:" line but keeps the weapon list; picking M9 then
        // shows the new secondary.
        Run("key O", "frames 2", "click Weapon Select", "click Clear Weapons", "frames 2");
        Assert.False(Shows("Primary: "));
        Assert.True(Shows("M4A1") && Shows("AK47"));
        Run("click Secondary", "click M9", "frames 2");
        Assert.True(Shows("Secondary: M9"));
        // The `global::` prefix is needed because this class's own `Host` method hides the `Host`
        // type.
        global::Host.Shutdown();
        Host("Team Deathmatch");
        Run("click Marines");
        Assert.True(Until(() => Shows("Current Loadout:")));
        // After the restart the loadout saved at the last spawn (M4A1 and Smoke Grenade) returns;
        // the cleared state and the M9 pick were never confirmed by a spawn.
        Assert.True(Shows("Primary: M4A1") && Shows("Equipment: Smoke Grenade"));
    }

    [Fact]
    public void AfterDeathSpawnWaitsForAWeaponOnceTheyAreCleared()
    {
        Host("Team Deathmatch");
        Run("click Marines");
        Assert.True(Until(() => Shows("Current Loadout:")));
        Run("seconds 3", "click Spawn", "seconds 1", "key Return", "type ChatBar /kill", "click Send");
        Assert.True(WaitFor("Current Loadout:", 10));
        // With the loadout cleared, Spawn keeps the weapon menu open and the player stays dead
        // until a weapon is picked.
        Run("seconds 3", "click Clear Weapons", "click Spawn", "seconds 1");
        Assert.True(Gui.weaponSelect && Players.Single(p => p.photonView.isMine).health.dead);
        Run("click M4A1", "click Spawn", "seconds 1");
        Assert.False(Players.Single(p => p.photonView.isMine).health.dead);
        // A fresh M4A1 shows a full clip of 30 and four spare clips.
        Assert.True(Shows("30/4"));
    }

    [Fact]
    public void GameTypeTurnsOnItsObjectsAndLmsCountdownWaitsForASecondPlayer()
    {
        Host("Capture the Flag");
        // Flags are active only under Capture the Flag, and the marine and insurgent com objects
        // only under Search and Destroy.
        Assert.True(Setup.marineFlag.gameObject.active && Setup.insurgentFlag.gameObject.active && !Setup.marineCom.gameObject.active);
        Host("Search and Destroy");
        Assert.True(Setup.marineCom.gameObject.active && Setup.insurgentCom.gameObject.active && !Setup.marineFlag.gameObject.active);
        Host("Last Man Standing");
        var rules = (GameRules)Object.FindObjectOfType(typeof(GameRules));
        Run("seconds 3");
        // With a single player in Last Man Standing, the countdown stays at 10 and the game does
        // not start even after three seconds.
        Assert.True(rules.roundStartCountdown == 10 && !rules.gameStarted);
        // Last Man Standing team buttons carry no player count, and the flags stay off.
        Assert.True(Shows("Marines") && !Shows("Marines (") && !Setup.marineFlag.gameObject.active);
    }
}
