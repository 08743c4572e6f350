/*
 * Runs two-player scenarios through Play's text commands. HostGame boots this copy, creates a room
 * named for the test, picks a team and spawns. Join starts a second game process that follows a
 * command list built by Script. Each test then polls the screen text with Until and Shows until
 * the other player's actions appear. Board cuts one window's text out of the screen dump so that
 * each team table can be checked on its own.
 */
using UnityEngine;
using Xunit;

// Issue 9: social and HUD jobs, with a second player (Play.StartSecond) on this process's relay.
public class Issue9Tests : Play
{
    public Issue9Tests()
    {
        // The base constructor runs first and sets the shared static to 0, so this 2 ms sleep per
        // Until frame has to be set here.
        pauseMs = 2;
    }

    // Boots, hosts a room (a unique name) of the game type with auto-balance on, joins the team and spawns.
    void HostGame(string room, string gameType = "Team Deathmatch", string team = "Marines (")
    {
        Boot();
        Run("point ServerBrowser", "down mouse0", "up mouse0", "click Create Server", "type \"Game Name:\" " + room,
            "click " + gameType, "click Force Even Teams:", "click Create");
        // The default team text is the start of a button label such as "Marines (1)", the label
        // that Join scripts wait for.
        if (team != null)
        {
            Assert.True(Until(() => Shows(team)));
            Run("click " + team);
        }
        Spawn();
        Run("axis Mouse X 0.001"); // a player who looks around is not idled out
    }

    // The Spawn button counts down ("Spawn (3)") before it takes a click.
    static void Spawn()
    {
        // A click lands only when the class screen shows and the countdown text is gone, so no
        // clicks are spent during the countdown; on failure the assertion message is the screen
        // text.
        Assert.True(Until(() =>
        {
            if (Shows("Clear Weapons") && !Shows("Spawn ("))
                Run("click Spawn");
            return Shows("XP:") || Shows("Waiting for more players...");
        }), GUI.ScreenText());
    }

    // The second player's script: joins the room, waits for WAIT, picks TEAM, spawns, then plays MORE.
    void Join(string room, string wait, string team, params string[] more)
    {
        StartSecond("Tester2", Script("Tester2", room, wait, team, more));
    }

    /// <summary>
    /// Builds the second player's command list: 17 fixed steps that name the player, join the room,
    /// choose the team and spawn, then MORE, then one last long wait that keeps the player in the
    /// room until Dispose kills the process.
    /// </summary>
    static string[] Script(string name, string room, string wait, string team, string[] more)
    {
        string[] start = { "seconds 15", "type \"new player name\" " + name, "click Save and Continue",
            "point ServerBrowser", "down mouse0", "up mouse0", "wait " + room + " 600", "click " + room,
            "click Join Server", "wait " + wait + " 3000", "click " + team, "wait Clear Weapons 600", "seconds 5",
            "click Spawn", "seconds 3", "click Spawn", "wait XP: 600" };
        string[] end = { "wait never-shown 100000" };
        // The size is the 17 start lines plus MORE plus the single end line; with no MORE commands
        // it holds 18 lines.
        string[] all = new string[start.Length + more.Length + 1];
        start.CopyTo(all, 0);
        more.CopyTo(all, start.Length);
        end.CopyTo(all, start.Length + more.Length);
        return all;
    }

    /// <summary>
    /// OPEN is the key that opens the chat bar. The frame after each key press lets the bar open,
    /// or the message go out, before the next command runs.
    /// </summary>
    static void Say(string open, string text)
    {
        Run("key " + open, "frames 1", "type ChatBar " + text, "key Return", "frames 1");
    }

    // The screen text between one window's title and the next window.
    static string Board(string title)
    {
        string s = GUI.ScreenText();
        int at = s.IndexOf("[Window] " + title);
        if (at < 0)
            return "";
        // The search starts past this title's own marker. For "[Window] Marines…[Window]
        // Insurgents…", Board("Marines") ends just before the second marker; the last window runs
        // to the end of the text.
        int end = s.IndexOf("[Window]", at + 1);
        return end < 0 ? s.Substring(at) : s.Substring(at, end - at);
    }

    [Fact]
    public void ChatReachesTheOtherPlayerTeamLinesStayInTheTeamAndWhispersAreAnswered()
    {
        HostGame("I9Chat");
        // Tester2 plays for the Insurgents, so its Y-key team line must never reach Tester1 on the
        // Marines. It replies with /r only after Tester1's whisper has arrived.
        Join("I9Chat", "Marines (1)", "Insurgents", "key T", "frames 1", "type ChatBar hello from two", "key Return",
            "frames 1", "key Y", "frames 1", "type ChatBar team only secret", "key Return", "wait From [Tester1] 3000",
            "key Return", "frames 1", "type ChatBar /r got it", "key Return");
        Assert.True(Until(() => Shows("hello from two")), GUI.ScreenText());
        Assert.True(Shows("Tester2 has joined the game."));
        Say("Return", "/w Tester2 psst");
        Assert.True(Until(() => Shows("got it")), GUI.ScreenText());
        Assert.True(Shows("From [Tester2]:") && Shows("To [Tester2]:"));
        Assert.False(Shows("team only secret"));
        // An 80-character line must come out cut to exactly 75 characters.
        Say("T", new string('x', 80));
        Assert.True(Shows(new string('x', 75)) && !Shows(new string('x', 76)));
        Say("Return", "/kill");
        Assert.True(Until(() => Shows("Tester1 has committed suicide.")));
        Assert.False(Shows("hello from two")); // only the last 5 lines show
    }

    [Fact]
    public void HoldingTabShowsEachTeamsBoardWithKillsDeathsAndRatio()
    {
        HostGame("I9Boards");
        Join("I9Boards", "Marines (1)", "Insurgents");
        Run("down Tab");
        Assert.True(Until(() => Board("Insurgents").Contains("Tester2")), GUI.ScreenText());
        foreach (string head in new[] { "Name", "Kills", "Deaths", "K/D Ratio" })
            Assert.Contains(head, Board("Marines"));
        Assert.Contains("Tester1", Board("Marines"));
        Assert.DoesNotContain("Tester2", Board("Marines"));
        // Two frames after Tab is released the window is gone, so Board finds no title and returns
        // "".
        Run("up Tab", "frames 2");
        Assert.Equal("", Board("Marines"));
    }

    [Fact]
    public void HudShowsAmmoXpTimerAndWaitsForASecondPlayerBeforeTheRound()
    {
        // The host is alone, so the round waits. The joiner waits for the "Auto Assign" button and
        // then clicks it.
        HostGame("I9Hud", "Last Man Standing", "Auto Assign");
        Assert.True(Shows("Waiting for more players..."));
        Join("I9Hud", "Auto Assign", "Auto Assign");
        Assert.True(Until(() => Shows("Round starting in...")), GUI.ScreenText());
        Assert.True(Until(() => Shows("XP: 0")), GUI.ScreenText());
        Assert.True(Shows("30/4") && Shows("$0") && Shows("Frag GrenadeIcon"), GUI.ScreenText());
        // The round timer is a label of two digits, a colon and two digits, such as "[Label]
        // 04:59".
        Assert.Matches(@"\[Label\] \d\d:\d\d", GUI.ScreenText());
    }

    [Fact]
    public void PauseMenuSwitchesTeamWithACooldownSavesOptionsAndDisconnects()
    {
        HostGame("I9Pause");
        Run("key O", "frames 1");
        Assert.True(Shows("Weapon Select") && Shows("Close") && Shows("Kick Players"), GUI.ScreenText());
        Run("click Switch Team");
        Spawn();
        // After the switch the host is an Insurgent, and its icon comes first in the screen text.
        Assert.True(GUI.ScreenText().IndexOf("InsurgentIcon") < GUI.ScreenText().IndexOf("MarineIcon")); // own score left
        Run("key O", "frames 1");
        Assert.True(Shows("Switch Team ("), GUI.ScreenText());
        Run("click Options", "click Vignetting", "click Save and Close");
        // The fallback is 1, so reading 0 proves that the toggle was saved.
        Assert.Equal(0, PlayerPrefs.GetInt("vignetting", 1));
        Run("click Disconnect");
        Assert.True(Until(() => Application.loadedLevel == 1));
    }

    [Fact]
    public void HostKicksAPlayerWhoGoesBackToTheMenu()
    {
        HostGame("I9Kick");
        Join("I9Kick", "Marines (1)", "Insurgents");
        Run("key O");
        // Kick once Tester2 plays: its join re-registers every player, and a registration still pending
        // when it leaves puts it back in the list.
        Assert.True(Until(() => GameObject.Find("Tester2") != null), GUI.ScreenText());
        // A condition that never holds makes this a fixed run of frames lasting one real second.
        Until(() => false, 1);
        Assert.True(Until(() => Shows("Tester2 - K: 0")), GUI.ScreenText());
        Run("click Tester2 - K: 0");
        Assert.True(Until(() => Shows("Connected Players: 1 /") && PhotonNetwork.room.playerCount == 1), GUI.ScreenText() + PhotonNetwork.room.playerCount);
        Run("click Close");
        Assert.True(Shows("Tester2 has left the game."));
    }

    [Fact]
    public void AutoBalanceMovesTheLastListedPlayerOfATeamTwoLarger()
    {
        HostGame("I9Balance");
        var setup = (GameSetup)UnityEngine.Object.FindObjectOfType(typeof(GameSetup));
        Join("I9Balance", "Marines (1)", "Insurgents", "wait leave now 100000", "key O", "frames 1", "click Disconnect");
        // In step, simulated time runs no faster than real time while the other process joins.
        Assert.True(Until(() => setup.totalInsurgents == 1, 60, true), GUI.ScreenText());
        // Tester3 joins the Marines once the Insurgents count 1, which makes the teams 2 against
        // 1. When Tester2 leaves, the count is 2 against 0 and a Marine is moved over.
        StartSecond("Tester3", Script("Tester3", "I9Balance", "Insurgents (1)", "Marines (", new[] { "key T", "frames 1",
            "type ChatBar three in", "key Return", "wait You have been Auto Balanced. 100000", "key T", "frames 1",
            "type ChatBar moved", "key Return" }));
        Assert.True(Until(() => Shows("three in") && setup.totalMarines == 2 && setup.totalInsurgents == 1, 60, true), GUI.ScreenText());
        Say("T", "leave now");
        Assert.True(Until(() => Shows("Tester2 has left the game.")), GUI.ScreenText());
        Assert.True(Until(() => Shows("Teams aren't even, Auto Balancing now...")), GUI.ScreenText());
        Assert.True(Until(() => Shows("moved") && setup.totalMarines == 1 && setup.totalInsurgents == 1), GUI.ScreenText());
        Run("key O", "frames 1");
        // At 1 against 1, a switch would make the teams uneven, so the pause menu refuses it.
        Assert.True(Shows("Switching teams would cause an imbalance"), GUI.ScreenText());
    }
}
