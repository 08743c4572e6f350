/*
 * Drives the online menu: creating a room with its settings, browsing, filtering and joining a
 * password room, Quickplay with and without rooms, a room that fills or vanishes during the join,
 * and a failed map download. StartSecond launches another game copy with its own command script.
 * Hosts builds the script for a second player who creates a room named "Alpha" and stays in it.
 * The tests wait on the room list or shown text before acting, because the other copy joins the
 * network at its own pace.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Issue 5: the online menu jobs (create a game, server browser, Quickplay, a failed map download).
public class Issue5Tests : Play
{
    // A second player who hosts "Alpha" with the given create-window commands and stays in it.
    static string[] Hosts(params string[] create)
    {
        // Every host script starts the same way: 15 seconds to boot, naming the player Host2, and
        // opening the create window with the game name "Alpha".
        string[] start = { "seconds 15", "type \"new player name\" Host2", "click Save and Continue",
            "point ServerBrowser", "down mouse0", "up mouse0", "frames 2", "click Create Server", "frames 2",
            "type \"Game Name:\" Alpha" };
        // The long wait keeps the room hosted while this copy acts, and quit ends that copy
        // afterwards.
        string[] end = { "frames 2", "click Create", "seconds 3000", "quit" };
        // The three parts are copied back to back. With a 4-command create list, that makes 10 + 4
        // + 4 = 18 commands.
        string[] all = new string[start.Length + create.Length + end.Length];
        start.CopyTo(all, 0);
        create.CopyTo(all, start.Length);
        end.CopyTo(all, start.Length + create.Length);
        return all;
    }

    static void Open(string button)
    {
        // The two frames give the opened window time to draw before anything reads it.
        Run("point " + button, "down mouse0", "up mouse0", "frames 2");
    }

    [Fact]
    public void CreateServerHostsTheRoomWithItsSettingsAndLoadsTheMap()
    {
        Boot();
        Open("ServerBrowser");
        Run("click Create Server");
        // With the name field emptied, the room takes the default name "Tester1's Server".
        GUI.Type("Game Name:", "");
        Run("frames 2", "click Password:", "frames 2", "type \"Password:\" secret", "type \"round time\" 30",
            "click Capture the Flag", "click Force Even Teams:", "click PrisonEscape", "frames 2");
        Assert.True(Shows("Insurgents have executed an escape"));
        Assert.True(Shows("Teams must capture the enemies flag"));
        // The typed 30 now shows as 25 once the map is chosen. The room stores it as 25 × 60 =
        // 1500 seconds.
        Assert.True(Shows("[TextField \"round time\"] 25"));
        Run("click Create");
        Assert.True(Until(() => Application.loadedLevelName == "Prison"));
        Room room = PhotonNetwork.room;
        Assert.Equal("Tester1's Server", room.name);
        Assert.Equal(14, room.maxPlayers);
        Assert.Equal("Prison", room.customProperties["mapName"]);
        Assert.Equal("CaptureTheFlag", room.customProperties["gameType"]);
        Assert.Equal(1500, room.customProperties["totalGameSeconds"]);
        Assert.Equal("secret", room.customProperties["password"]);
        Assert.Equal(true, room.customProperties["autoBalance"]);
    }

    [Fact]
    public void BrowserFiltersAndJoinsAPasswordRoomOfAnotherPlayer()
    {
        Boot();
        StartSecond("Host2", Hosts("click Password:", "frames 2", "type \"Password:\" secret", "click Team Deathmatch"));
        Open("ServerBrowser");
        // The listed room shows its game type and a 1/14 player count.
        Assert.True(Until(() => Shows("[Label] TeamDeathmatch")));
        Assert.True(Shows("1/14") && Shows("[Label] X"));
        // The first click on the Team Deathmatch filter hides the Alpha room and the second shows
        // it again.
        Run("click Team Deathmatch", "frames 2");
        Assert.False(Shows("[Label] Alpha"));
        Run("click Team Deathmatch", "frames 2", "click Alpha", "frames 2", "click Join Server",
            "type \"Enter server password:\" wrong", "frames 2", "click Enter", "frames 2");
        // The wrong password gives an error message, and the password field stays open for another
        // try.
        Assert.True(Shows("§ Wrong password given."));
        Run("type \"Enter server password:\" secret", "frames 2", "click Enter");
        Assert.True(Until(() => Application.loadedLevelName == "MarketAlley"));
        Assert.Equal("Alpha", PhotonNetwork.room.name);
        // Both the host and this copy are now in the room.
        Assert.Equal(2, PhotonNetwork.room.playerCount);
    }

    [Fact]
    public void QuickplayJoinsAnotherPlayersRoomAfterFindingNone()
    {
        Boot();
        Open("QuickPlay");
        // With no rooms hosted, Quickplay says so and offers to create a server.
        Assert.True(WaitFor("No games currently hosted."));
        Assert.True(Shows("[Button] Create Server"));
        Run("click Close", "frames 2");
        StartSecond("Host2", Hosts("click Zombies", "frames 2", "type \"player limit\" 9"));
        Assert.True(Until(() => PhotonNetwork.GetRoomList().Length > 0));
        // the same name again fails
        Open("ServerBrowser");
        Run("click Create Server", "type \"Game Name:\" Alpha", "frames 2", "click Create");
        // A room named Alpha already exists, so creating another with that name fails.
        Assert.True(WaitFor("Failed to create game Alpha."));
        Run("click Close", "frames 2");
        ButtonControl menu = (ButtonControl)UnityEngine.Object.FindObjectOfType(typeof(ButtonControl));
        Open("QuickPlay");
        // Quickplay now picks the hosted Alpha and then loads its map.
        Assert.True(Until(() => menu.selectedServer == "Alpha"));
        Assert.True(Until(() => Application.loadedLevelName == "MarketAlley"));
        Assert.Equal("Alpha", PhotonNetwork.room.name);
        Assert.Equal(4, PhotonNetwork.room.maxPlayers);
    }

    [Fact]
    public void AQuickplayIntoARoomThatFilledShowsTheErrorAndTheMenuAnswersAgain()
    {
        Boot();
        StartSecond("Host2", Hosts("type \"player limit\" 2"));
        Assert.True(Until(() => PhotonNetwork.GetRoomList().Length > 0));
        ButtonControl menu = (ButtonControl)UnityEngine.Object.FindObjectOfType(typeof(ButtonControl));
        Open("QuickPlay");
        Assert.True(Until(() => menu.selectedServer == "Alpha"));
        // Before this copy's join goes out, a third player takes the room's last place.
        bool full = false;
        // The third player's output is watched for the moment its team window appears, which means
        // it has taken the second and last place.
        StartSecond("Tester3", "seconds 15", "type \"new player name\" Tester3", "click Save and Continue", "point ServerBrowser",
            "down mouse0", "up mouse0", "wait Alpha 600", "click Alpha", "click Join Server", "wait Auto Assign 600", "seconds 3000")
            .OutputDataReceived += (s, e) => full |= e.Data != null && e.Data.Contains("\"Auto Assign\" shown");
        // SpinUntil waits up to 60000 ms on this thread for the third player to get in.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => full, 60000));
        // This copy's join to a full room ends in the filled-room error.
        Assert.True(WaitFor("Room filled while loading, please try again.", 10));
        Run("click Close", "frames 2");
        Open("ServerBrowser");
        // The message passed to the assertion shows the screen text if the browser fails to open.
        Assert.True(Shows("Browse All Servers"), GUI.ScreenText());
    }

    [Fact]
    public void AJoinToARoomThatVanishedHostsItAnew()
    {
        Boot();
        ButtonControl menu = (ButtonControl)UnityEngine.Object.FindObjectOfType(typeof(ButtonControl));
        // The selected room does not exist. After a failed join, the menu hosts a room under that
        // same name.
        menu.selectedServer = "Gone";
        menu.DidntJoinRoom();
        Assert.True(Until(() => PhotonNetwork.room != null, 10));
        Assert.Equal("Gone", PhotonNetwork.room.name);
    }

    [Fact]
    public void AFailedMapDownloadShowsTheErrorAndStaysInTheMenu()
    {
        Boot();
        // An empty temporary directory as the web root means the map request finds nothing.
        WWW.root = Directory.CreateTempSubdirectory().FullName;
        Open("ServerBrowser");
        Run("click Create Server", "click PrisonEscape", "click Create", "seconds 3");
        Assert.True(Shows("404 Not Found"));
        Run("click Close", "frames 2");
        // The loaded level stays at 1 and no room has been joined.
        Assert.Equal(1, Application.loadedLevel);
        Assert.Null(PhotonNetwork.room);
    }
}
