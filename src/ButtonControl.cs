/*
 * Drives a networked game's main menu with Unity's immediate-mode GUI. It connects to Photon,
 * fetches the player's stats and a version notice over HTTP, and lets the player quick-join,
 * browse, create or configure games. OnGUI runs on every GUI pass and picks the windows and
 * overlays to draw from screenType and the createGame, connecting, showError, warningBanner,
 * needName and enterServerPassword flags; the window callbacks change those same fields, so they
 * act as one shared state machine. A join or create first downloads the map's asset bundle, then
 * asks Photon for the room; the Photon callbacks then start MoveToGameScene, which hands the
 * bundle to GameRules and loads the scene named by mapToPlay. The browser, quick play and the
 * create window each write mapToPlay and GameRules before that chain starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu has no explicit screen stack: screenType holds the one main window and the boolean
/// fields below add the create, loading, error, banner and password layers drawn on top of it.
/// </summary>
[Serializable]
public class ButtonControl : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Name held when the options screen opened; Save and Close compares the edited name against it
    /// to decide whether the hosting page is asked to change the name.
    /// </summary>
    private System.String previousName;
    public System.Boolean showError;
    public System.Boolean joinedRoom;
    public System.String displayErrors;
    public UnityEngine.Transform quickPlay;
    public UnityEngine.Transform serverBrowser;
    public UnityEngine.Transform options;
    public UnityEngine.Transform playerUpgrade;
    /// <summary>
    /// Selects the single main window OnGUI draws (quick play, browser, options or upgrades); None
    /// hides them all while the layered flags still apply.
    /// </summary>
    public ScreenType screenType;
    public OptionType optionType;
    public UnityEngine.Texture2D blackBG;
    public UnityEngine.Texture2D[] loading;
    /// <summary>
    /// Current frame of the loading textures shown by QuickplayWindow; SpinLoader() advances it and
    /// wraps it back to 0 after the last texture.
    /// </summary>
    public System.Int32 loadingIndex;
    public System.Boolean searching;
    public System.Boolean createGame;
    /// <summary>
    /// Room name picked in the browser or by quick play; joins, the password prompt and
    /// DidntJoinRoom all use it, and an empty string means nothing is selected.
    /// </summary>
    public System.String selectedServer;
    public System.Boolean connecting;
    /// <summary>
    /// Map key last passed to SelectMap; pressing Create copies it into mapToPlay and
    /// GameRules.mapName, and it titles the preview window.
    /// </summary>
    public System.String previewName;
    public System.String previewDescription;
    /// <summary>
    /// Download progress from 0 to 1, written by SpinLoader(WWW) and drawn as a percentage bar by
    /// LoadingMapWindow.
    /// </summary>
    public System.Single loadingPercent;
    /// <summary>
    /// Map name that decides both which asset bundle is downloaded and which scene MoveToGameScene
    /// loads, so it has to equal one of the names tested there.
    /// </summary>
    private System.String mapToPlay;
    public UnityEngine.Texture2D previewThumb;
    public UnityEngine.Texture red;
    /// <summary>
    /// Text copies of the player limit and round length; the create window edits these strings and
    /// parses them back into GameRules, so a field can be briefly empty while typing.
    /// </summary>
    private System.String displayLimit;
    private System.String displayMinutes;
    /// <summary>
    /// Static, so the name is shared through the class rather than held per component.
    /// </summary>
    [NonSerialized]
    public static System.String displayName;
    /// <summary>
    /// Set while the options name is too short or still the placeholder; it greys out Save and
    /// Close. Only the Graphics tab updates it, so it keeps its last value on the other tabs.
    /// </summary>
    private System.Boolean optionNameChangeInvalid;
    /// <summary>
    /// Bundle downloaded for the chosen map, kept from the download until MoveToGameScene hands it
    /// to GameRules.
    /// </summary>
    private UnityEngine.AssetBundle bundle;
    public UnityEngine.Texture2D parkingGarageThumb;
    public UnityEngine.Texture2D marketAlleyThumb;
    public UnityEngine.Texture2D prisonThumb;
    public UnityEngine.Texture2D abandonedFactoryThumb;
    public UnityEngine.Texture2D la_RiverThumb;
    public UnityEngine.Texture2D docksThumb;
    private System.String deathmatchDescription;
    private System.String teamDeathmatchDescription;
    private System.String captureTheFlagDescription;
    private System.String searchAndDestroyDescription;
    private System.String lastManStandingDescription;
    private System.String zombiesDescription;
    /// <summary>
    /// Index into selStrings chosen in the create window; it is compared directly with the numeric
    /// GameType value and also picks the game-type description in the preview.
    /// </summary>
    public System.Int32 selGridInt;
    /// <summary>
    /// Labels for the game-type grid; their order has to follow the numeric GameType values,
    /// because the grid index is fed straight into GameTypeSet.
    /// </summary>
    public System.String[] selStrings;
    /// <summary>
    /// While true, OnGUI draws only the new-player name prompt in place of the menu; AskForNewName
    /// sets it and the prompt's Save clears it.
    /// </summary>
    public System.Boolean needName;
    /// <summary>
    /// Time of the last click on a browser row; -1 means no click yet, and the double-click test
    /// requires a value above zero.
    /// </summary>
    private System.Single lastServerClickTime;
    /// <summary>
    /// True for 0.4 s after a double-click join, so further clicks on the selected row are ignored
    /// meanwhile.
    /// </summary>
    private System.Boolean disableClicks;
    /// <summary>
    /// Name used for a created room, by default the player's name followed by "'s Server".
    /// </summary>
    private System.String roomName;
    /// <summary>
    /// Quick play polls remaining before the window offers Close and Create Server; each empty poll
    /// or failed random join lowers it, never below 0.
    /// </summary>
    private System.Int32 quickPlayAttempts;
    private UnityEngine.GUISkin guiSkin;
    private UnityEngine.Camera cam;
    public PostProcessControl postProcessControl;
    private GameRules gameRules;
    private _QualityControl qualityControl;
    private PlayerUpgrades playerUpgrades;
    /// <summary>
    /// Text typed into the password overlay, checked against selectedServerPassword, which the
    /// browser copies from the selected room's "password" property.
    /// </summary>
    private System.String matchedPassword;
    private System.String selectedServerPassword;
    /// <summary>
    /// Auto-balance setting of the selected room, kept as text so DidntJoinRoom can recreate the
    /// room with it.
    /// </summary>
    private System.String selectedServerAutoBalance;
    /// <summary>
    /// Window rectangles. Their heights start at 0 so GUILayout.Window sizes each window to its
    /// content, and each window function re-centres its rectangle on every pass.
    /// </summary>
    public UnityEngine.Rect qRect;
    public UnityEngine.Rect sRect;
    public UnityEngine.Rect cRect;
    public UnityEngine.Rect oRect;
    public UnityEngine.Rect fRect;
    public UnityEngine.Rect lRect;
    public UnityEngine.Rect pRect;
    public UnityEngine.Rect uRect;
    /// <summary>
    /// Shows the filter panel under the server list; the remaining flags are the panel's toggles
    /// read by CheckFilters and CheckGameTypes.
    /// </summary>
    public System.Boolean filters;
    /// <summary>
    /// Both start false, so the browser hides empty and full rooms until the player ticks Show
    /// Empty or Show Full.
    /// </summary>
    public System.Boolean emptyFilter;
    public System.Boolean fullFilter;
    public System.Boolean dmFilter;
    public System.Boolean tdmFilter;
    public System.Boolean ctfFilter;
    public System.Boolean sdFilter;
    public System.Boolean lmsFilter;
    public System.Boolean zombiesFilter;
    /// <summary>
    /// Post-effect switches; the constructor sets all four true, but LoadOptions in Start replaces
    /// them with the saved preferences.
    /// </summary>
    public System.Boolean ccc;
    public System.Boolean fxaa;
    public System.Boolean vignetting;
    public System.Boolean ssao;
    /// <summary>
    /// Display modes cached once in Start; the Fullscreen Resolution list draws one button per
    /// entry.
    /// </summary>
    private UnityEngine.Resolution[] resolutions;
    /// <summary>
    /// True while the red version banner is drawn; CheckGameVersion sets it and Dismiss clears it.
    /// </summary>
    private System.Boolean warningBanner;
    private System.String errorBannerText;
    private System.Int32 heldCurrentRoundTime;
    private System.String password;
    private System.Single lastPasswordChange;
    private System.Boolean passwordGame;
    public System.Boolean enterServerPassword;
    private System.Boolean wrongPassword;
    private System.String previouslySelectedMapName;
    /// <summary>
    /// Scroll offsets for the GUI scroll views; they live in fields because immediate-mode scroll
    /// views forget their position between passes.
    /// </summary>
    private UnityEngine.Vector2 scrollPos;
    public UnityEngine.Vector2 mapScroll;
    private UnityEngine.Vector2 fullScreenScroll;
    private UnityEngine.Vector2 texQualityScroll;
    private UnityEngine.Vector2 movementScroll;
    private UnityEngine.Vector2 combatScroll;
    private UnityEngine.Vector2 miscScroll;
    /// <summary>
    /// Sets the starting values. For public fields, values saved on the component in the scene
    /// replace these after construction.
    /// </summary>
    public ButtonControl()
    {
        this.previousName = System.String.Empty;
        this.displayErrors = System.String.Empty;
        this.selectedServer = System.String.Empty;
        this.previewName = System.String.Empty;
        this.previewDescription = System.String.Empty;
        this.mapToPlay = System.String.Empty;
        this.deathmatchDescription = "Free for all. Player with the most kills wins.";
        this.teamDeathmatchDescription = "Teams combine skills against opposing team. Team with most kills wins.";
        this.captureTheFlagDescription = "Teams must capture the enemies flag and return it back to base. First team with three captures wins.";
        this.searchAndDestroyDescription = "Teams defend and attack enemies com-center. Team with remaining com-center wins.";
        this.lastManStandingDescription = "Free for all. Last man standing at the end of the round wins.";
        this.zombiesDescription = "No description";
        this.selStrings = new System.String[] {
            "Deathmatch",
            "Team Deathmatch",
            "Capture the Flag",
            "Search and Destroy",
            "Last Man Standing",
            "Zombies"};
        // -1 marks "no click yet", so the first click on a selected row can never be taken as the
        // second half of a double-click.
        this.lastServerClickTime = -1;
        this.roomName = "Default";
        // Five empty polls of about a second each before quick play gives up; Quickplay resets
        // this on every start.
        this.quickPlayAttempts = 5;
        this.matchedPassword = System.String.Empty;
        this.selectedServerPassword = System.String.Empty;
        // Kept as text, matching how DidntJoinRoom passes it back into the recreated room's
        // properties.
        this.selectedServerAutoBalance = "False";
        this.dmFilter = true;
        this.tdmFilter = true;
        this.ctfFilter = true;
        this.sdFilter = true;
        this.lmsFilter = true;
        this.zombiesFilter = true;
        this.ccc = true;
        this.fxaa = true;
        this.vignetting = true;
        this.ssao = true;
        this.errorBannerText = System.String.Empty;
        this.password = System.String.Empty;
        this.previouslySelectedMapName = System.String.Empty;
        this.scrollPos = UnityEngine.Vector2.zero;
        this.mapScroll = UnityEngine.Vector2.zero;
        this.fullScreenScroll = UnityEngine.Vector2.zero;
        this.texQualityScroll = UnityEngine.Vector2.zero;
        this.movementScroll = UnityEngine.Vector2.zero;
        this.combatScroll = UnityEngine.Vector2.zero;
        this.miscScroll = UnityEngine.Vector2.zero;
    }
    /// <summary>
    /// Wires up the scene objects the menu depends on and starts naming the player. Outside the
    /// editor it asks the hosting page for a name through the page function AskForName. In the
    /// editor it names the player "Combat" at once, which also starts the stats download.
    /// </summary>
    public virtual void  Awake()
    {
        if (!UnityEngine.Application.isEditor)
        {
            // ExternalCall invokes a JavaScript function on the page that hosts the player; in the
            // editor there is no page, which is why the call is skipped there.
            UnityEngine.Application.ExternalCall("AskForName", new System.Object[] {});
        }
        // GameObject.Find returns null when no object named "Rules" or "QualityControl" exists,
        // and the GetComponent call then throws, so both objects must be present in the menu
        // scene.
        gameRules = ((GameRules)(UnityEngine.GameObject.Find("Rules").GetComponent(typeof(GameRules))));
        qualityControl = ((_QualityControl)(UnityEngine.GameObject.Find("QualityControl").GetComponent(typeof(_QualityControl))));
        playerUpgrades = ((PlayerUpgrades)(this.GetComponent(typeof(PlayerUpgrades))));
        qualityControl.LoadedLevel();
        // The text fields in the create window start from the current GameRules values, turned
        // into strings.
        displayLimit = (("") + (gameRules.playerLimit));
        displayMinutes = (("") + (gameRules.roundMinutes));
        guiSkin = ((UnityEngine.GUISkin)(UnityEngine.Resources.Load("Skin", typeof(UnityEngine.GUISkin))));
        cam = UnityEngine.Camera.main;
        // Camera.main is the camera tagged MainCamera; the PostProcessControl on it receives the
        // Model(true/false) calls made as menu windows open and close.
        postProcessControl = ((PostProcessControl)(cam.GetComponent(typeof(PostProcessControl))));
        if (UnityEngine.Application.isEditor)
        {
            this.SetName("Combat");
        }
    }
    /// <summary>
    /// Same as SetName, but it also shows an error that the name is taken; the name still becomes
    /// the Photon player name, and the stats request still runs with it.
    /// </summary>
    public virtual void  SetNameFailed(System.String name)
    {
        PhotonNetwork.playerName = name;
        ButtonControl.displayName = name;
        roomName = ((ButtonControl.displayName) + ("'s Server"));
        CreateError("Username already taken, please try again.");
        StartCoroutine_Auto(GetPlayerStats());
    }
    /// <summary>
    /// Sets the player name in three places: the Photon player name other players see, the shared
    /// displayName, and the default room name "&lt;name&gt;'s Server". It then starts fetching that
    /// player's stats.
    /// </summary>
    public virtual void  SetName(System.String name)
    {
        PhotonNetwork.playerName = name;
        ButtonControl.displayName = name;
        roomName = ((ButtonControl.displayName) + ("'s Server"));
        StartCoroutine_Auto(GetPlayerStats());
    }
    /// <summary>
    /// Only one error is kept: a second call before Close replaces the earlier message.
    /// </summary>
    public virtual void  CreateError(System.String error)
    {
        this.showError = true;
        this.displayErrors = error;
    }
    /// <summary>
    /// Fetches the player's saved stats as one comma-separated line and copies them into
    /// AchievementManager's static counters. The name is URL-escaped, so it can hold characters
    /// such as '&amp;'.
    /// </summary>
    public virtual System.Collections.IEnumerator GetPlayerStats()
    {
        var www = new UnityEngine.WWW((("https://www.game-portal.example/_resources/inc/getPlayer.php?gamerName=") + (UnityEngine.WWW.EscapeURL(ButtonControl.displayName))));
        yield return www;
        UnityEngine.Debug.Log(www.text);
        // Splits on the comma character. A reply such as "12,5,3400,250,…" with 14 fields gives
        // kills 12, deaths 5, XP 3400 and money 250.
        System.String[] split = www.text.Split(","[0]);
        // A failed request or a short reply (a new player) keeps the stats as they are.
        if (split.Length >= 14)
        {
            // Field order: kills, deaths, XP, money, then win/loss pairs for deathmatch, team
            // deathmatch, search and destroy, capture the flag and last man standing; note that
            // search and destroy comes before capture the flag.
            AchievementManager.totalKills = UnityScript.Lang.UnityBuiltins.parseInt(split[0]);
            AchievementManager.totalDeaths = UnityScript.Lang.UnityBuiltins.parseInt(split[1]);
            AchievementManager.totalXP = UnityScript.Lang.UnityBuiltins.parseInt(split[2]);
            AchievementManager.money = UnityScript.Lang.UnityBuiltins.parseInt(split[3]);
            AchievementManager.dmWins = UnityScript.Lang.UnityBuiltins.parseInt(split[4]);
            AchievementManager.dmLoss = UnityScript.Lang.UnityBuiltins.parseInt(split[5]);
            AchievementManager.tdmWins = UnityScript.Lang.UnityBuiltins.parseInt(split[6]);
            AchievementManager.tdmLoss = UnityScript.Lang.UnityBuiltins.parseInt(split[7]);
            AchievementManager.sdWins = UnityScript.Lang.UnityBuiltins.parseInt(split[8]);
            AchievementManager.sdLoss = UnityScript.Lang.UnityBuiltins.parseInt(split[9]);
            AchievementManager.ctfWins = UnityScript.Lang.UnityBuiltins.parseInt(split[10]);
            AchievementManager.ctfLoss = UnityScript.Lang.UnityBuiltins.parseInt(split[11]);
            AchievementManager.lmsWins = UnityScript.Lang.UnityBuiltins.parseInt(split[12]);
            AchievementManager.lmsLoss = UnityScript.Lang.UnityBuiltins.parseInt(split[13]);
        }
        ((PlayerUpgrades)(UnityEngine.Object.FindObjectOfType(typeof(PlayerUpgrades)))).GotStats();
        ((AchievementManager)(UnityEngine.Object.FindObjectOfType(typeof(AchievementManager)))).GotStats();
    }
    /// <summary>
    /// Runs as a coroutine at startup. It connects to Photon if needed, starts the version check,
    /// loads the spinner frames, sets the starting window rectangles and reads the saved effect
    /// options.
    /// </summary>
    public virtual System.Collections.IEnumerator Start()
    {
        if (PhotonNetwork.connected == false)
        {
            // A disconnect still in progress is allowed to finish before connecting again; the
            // loop yields one frame at a time.
            while (PhotonNetwork.connectionState == ConnectionState.Disconnecting || PhotonNetwork.connectionState == ConnectionState.Connected)
            {
                yield return null;
            }
            // The game version is passed as the connection's version string, and Photon keeps
            // players on different version strings apart.
            PhotonNetwork.ConnectUsingSettings((("") + (AchievementManager.versionNumber)));
        }
        StartCoroutine_Auto(CheckGameVersion());
        // All Texture2D assets under a Resources folder named "Loading" become the spinner frames.
        // If there are none, the array is empty and QuickplayWindow has no frame to draw.
        object[] objectArray = UnityEngine.Resources.LoadAll("Loading", typeof(UnityEngine.Texture2D));
        loading = new UnityEngine.Texture2D[objectArray.Length];
        var textureIndex = 0;
        while (textureIndex < loading.Length)
        {
            object loadedObject = objectArray[textureIndex];
            // Any loaded object that is not already a Texture2D is converted before the cast, so
            // the cast into the array cannot fail on type.
            if (!(loadedObject is UnityEngine.Texture2D)) loadedObject = Boo.Lang.Runtime.RuntimeServices.Coerce(loadedObject, typeof(UnityEngine.Texture2D));
            loading[textureIndex] = ((UnityEngine.Texture2D)(loadedObject));
            textureIndex++;
        }
        // Starting rectangles near the screen centre with zero height; the windows grow to fit
        // their content and re-centre themselves once drawn.
        qRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 75, UnityEngine.Screen.height / 2, 200f, 0f);
        sRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0f, 0f);
        cRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0f, 0f);
        oRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 658f, 0f);
        fRect = new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
        lRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 75, UnityEngine.Screen.height / 2, 200f, 0f);
        uRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 658f, 0f);
        LoadOptions();
        // Cached here so the options screen does not query the display on every GUI pass.
        resolutions = UnityEngine.Screen.resolutions;
    }
    /// <summary>
    /// Asks the server for a message about this version; any non-empty reply is shown as the red
    /// banner, and an empty reply leaves the banner hidden.
    /// </summary>
    public virtual System.Collections.IEnumerator CheckGameVersion()
    {
        var www = new UnityEngine.WWW((("https://www.game-portal.example/_resources/inc/getVersionMessage.php?version=") + (AchievementManager.versionNumber)));
        yield return www;
        if (www.text != System.String.Empty)
        {
            warningBanner = true;
            errorBannerText = www.text;
        }
    }
    /// <summary>
    /// Reads the four post-effect switches from PlayerPrefs, where any non-zero int means on.
    /// Missing keys default to off for colour correction and ambient occlusion and on for
    /// anti-aliasing and vignetting.
    /// </summary>
    public virtual void  LoadOptions()
    {
        int getCCC = UnityEngine.PlayerPrefs.GetInt("ccc", 0);

        if (getCCC == 0)
        {
            this.ccc = false;
        }
        else
        {
            this.ccc = true;
        }
        int getFxaa = UnityEngine.PlayerPrefs.GetInt("fxaa", 1);

        if (getFxaa == 0)
        {
            this.fxaa = false;
        }
        else
        {
            this.fxaa = true;
        }
        int getVignetting = UnityEngine.PlayerPrefs.GetInt("vignetting", 1);
        if (getVignetting == 0)
        {
            this.vignetting = false;
        }
        else
        {
            this.vignetting = true;
        }
        int getSsao = UnityEngine.PlayerPrefs.GetInt("ssao", 0);

        if (getSsao == 0)
        {
            this.ssao = false;
        }
        else
        {
            this.ssao = true;
        }
    }
    /// <summary>
    /// Maps a clicked 3D menu transform to its screen; a transform that is none of the four leaves
    /// the menu unchanged.
    /// </summary>
    public virtual void  ClickedButton(UnityEngine.Transform b)
    {
        if (b == quickPlay)
        {
            Quickplay();
        }
        else if (b == serverBrowser)
        {
            ServerBrowser();
        }
        else if (b == options)
        {
            Options();
        }
        else if (b == playerUpgrade)
        {
            PlayerUpgrade();
        }
    }
    /// <summary>
    /// Starts a quick play search. It opens the searching window, resets the attempt count and
    /// starts the spinner and the polling loop.
    /// </summary>
    public virtual void  Quickplay()
    {
        qRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 100, UnityEngine.Screen.height / 2 - 50, 150f, 0f);
        searching = true;
        quickPlayAttempts = 5;
        postProcessControl.Model(true);
        // screenType must be Quickplay before JoinRandom runs its check one second later, or the
        // loop stops at once.
        screenType = ScreenType.Quickplay;
        StartCoroutine_Auto(SpinLoader());
        StartCoroutine_Auto(JoinRandom());
    }
    public virtual void  ServerBrowser()
    {
        postProcessControl.Model(true);
        screenType = ScreenType.ServerBrowser;
    }
    public virtual void  Options()
    {
        this.previousName = ButtonControl.displayName;
        postProcessControl.Model(true);
        screenType = ScreenType.Options;
        optionType = OptionType.Video;
    }
    public virtual void  PlayerUpgrade()
    {
        postProcessControl.Model(true);
        screenType = ScreenType.PlayerUpgrade;
    }
    /// <summary>
    /// Polls Photon's room list about once a second for a room to join. It stops as soon as the
    /// player leaves the quick play screen.
    /// </summary>
    public virtual System.Collections.IEnumerator JoinRandom()
    {
        yield return new UnityEngine.WaitForSeconds(1f);
        // Closing the searching window sets screenType elsewhere, and this check is what ends the
        // polling loop.
        if (screenType != ScreenType.Quickplay)
        {
            yield break;
        }
        System.String bestRoomName = System.String.Empty;
        System.Int32 bestRoomPlayers = 0;
        var roomIndex = 0;
        RoomInfo[] roomListArray = PhotonNetwork.GetRoomList();
        var roomListLength = roomListArray.Length;
        while (roomIndex < roomListLength)
        {
            // Picks the room with the most players that is not full. For rooms A 3/8, B 6/8 and C
            // 8/8, A is taken first, B replaces it, and C is skipped as full, so B is joined. An
            // empty room never beats the starting count of 0, so it is never chosen.
            if (roomListArray[roomIndex].playerCount > bestRoomPlayers && roomListArray[roomIndex].playerCount != roomListArray[roomIndex].maxPlayers)
            {
                // Map and game type are written for each better room found, so when the loop ends
                // they belong to the room finally chosen.
                mapToPlay = roomListArray[roomIndex].customProperties["mapName"].ToString();
                gameRules.mapName = mapToPlay;
                gameRules.GameTypeSet(roomListArray[roomIndex].customProperties["gameType"].ToString());
                bestRoomName = roomListArray[roomIndex].name;
                bestRoomPlayers = roomListArray[roomIndex].playerCount;
            }
            roomIndex++;
        }
        // The join goes ahead only when an occupied room with a known map was found.
        if (bestRoomName != System.String.Empty && bestRoomPlayers > 0 && mapToPlay != System.String.Empty)
        {
            Debug.Log(bestRoomName);
            selectedServer = bestRoomName;
            // searching is cleared after the join starts; from then on the connecting flag keeps
            // the loading window up.
            StartCoroutine_Auto(StreamAndJoinRoom(bestRoomName));
            searching = false;
            Debug.Log((("Quickplay found ") + (bestRoomName)) + ("."));
            yield break;
        }
        // The count only limits when the window offers Close and Create Server; the poll keeps
        // restarting while the screen stays on quick play.
        if (quickPlayAttempts > 0)
        {
            quickPlayAttempts--;
        }
        // Retries by starting a fresh coroutine; this one then ends, so at most one poll is
        // waiting on each chain.
        StartCoroutine_Auto(JoinRandom());
        Debug.Log("Quickplay found no servers.");
    }
    /// <summary>
    /// Photon callback for a failed random join; it counts as one attempt and restarts the polling
    /// loop the same way an empty poll does.
    /// </summary>
    public virtual void  OnPhotonRandomJoinFailed()
    {
        if (quickPlayAttempts > 0)
        {
            quickPlayAttempts--;
        }
        StartCoroutine_Auto(JoinRandom());
    }
    /// <summary>
    /// Draws the whole menu again on every GUI pass. The name prompt replaces the normal menu; the
    /// error window, version banner and password overlay are drawn after either one, so they appear
    /// on top.
    /// </summary>
    public virtual void  OnGUI()
    {
        UnityEngine.GUI.depth = 1;
        UnityEngine.GUI.skin = guiSkin;
        // New-player prompt: a black full-screen backdrop with a name field, drawn instead of the
        // menu.
        if (needName)
        {
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), blackBG, UnityEngine.ScaleMode.StretchToFill, true);
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 200, UnityEngine.Screen.height / 2 - 50, 400f, 400f));
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.Label("New player detected, please provide a name.", new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Space(10);
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.Label("Player name:", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            UnityEngine.GUI.SetNextControlName("new player name");
            // In the editor the name is reset to "Developer" before the field is drawn on every
            // pass, so the shown name stays "Developer" there.
            if (UnityEngine.Application.isEditor)
            {
                ButtonControl.displayName = "Developer";
            }
            ButtonControl.displayName = UnityEngine.GUILayout.TextField(ButtonControl.displayName, new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.MaxWidth(150))});
            ButtonControl.displayName = RemoveSpecialCharacters(ButtonControl.displayName);
            // "Unknown Soldier" acts as a placeholder: it is cleared when the field takes focus
            // and written back when the field is left empty without focus.
            if (UnityEngine.GUI.GetNameOfFocusedControl() == "new player name" && ButtonControl.displayName == "Unknown Soldier")
            {
                ButtonControl.displayName = System.String.Empty;
            }
            else if (UnityEngine.GUI.GetNameOfFocusedControl() != "new player name" && ButtonControl.displayName == System.String.Empty)
            {
                ButtonControl.displayName = "Unknown Soldier";
            }
            // GUI.changed is set by any edited control in this pass, so the Photon player name
            // follows the field as the player types, but never becomes empty.
            if (UnityEngine.GUI.changed && ButtonControl.displayName.Length > 0)
            {
                PhotonNetwork.playerName = ButtonControl.displayName;
            }
            UnityEngine.GUILayout.EndHorizontal();
            // Names under 5 characters or still the placeholder get a greyed Save button drawn in
            // custom style 23 whose click result is ignored; for example, "Abcd" is refused and
            // "Abcde" is accepted.
            if (ButtonControl.displayName.Length < 5 || ButtonControl.displayName == "Unknown Soldier")
            {
                UnityEngine.GUILayout.Space(5);
                UnityEngine.GUILayout.Label("* Player name must be 5 or more characters long.", new UnityEngine.GUILayoutOption[] {});
                UnityEngine.GUILayout.Space(5);
                UnityEngine.GUILayout.Button("Save and Continue", guiSkin.customStyles[23], new UnityEngine.GUILayoutOption[] {});
            }
            else
            {
                UnityEngine.GUILayout.Space(5);
                UnityEngine.GUILayout.Label(System.String.Empty, new UnityEngine.GUILayoutOption[] {});
                UnityEngine.GUILayout.Space(5);
                if (GUILayout.Button("Save and Continue", new UnityEngine.GUILayoutOption[] {}) == true)
                {
                    // Saving stores the name in PlayerPrefs under "playerName", resets the default
                    // room name and drops the prompt.
                    roomName = ((PhotonNetwork.playerName) + ("'s Server"));
                    PlayerPrefs.SetString("playerName", PhotonNetwork.playerName);
                    needName = false;
                }
            }
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.EndArea();
        }
        else
        {
            // A full-screen layout area whose flexible spaces push the forums button to the
            // bottom-right corner.
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height));
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (UnityEngine.GUILayout.Button("Visit Our Online Forums", guiSkin.customStyles[49], new UnityEngine.GUILayoutOption[] {}))
            {
                UnityEngine.Application.ExternalCall("openWebUrl", new System.Object[] {
                    "http://game-portal.example/forums/"});
            }
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.EndArea();
            // Each main window has its own ID (0, 1, 2, 7) so GUI.Window can track its focus and
            // drag state; the windows return their moved rectangles, which are stored back.
            if (screenType == ScreenType.Quickplay && searching == true)
            {
                qRect = UnityEngine.GUILayout.Window(0, qRect, QuickplayWindow, "Searching For Game", new UnityEngine.GUILayoutOption[] {});
            }
            else if (screenType == ScreenType.ServerBrowser)
            {
                sRect = UnityEngine.GUILayout.Window(1, sRect, ServerBrowserWindow, "Browse All Servers", new UnityEngine.GUILayoutOption[] {});
            }
            else if (screenType == ScreenType.Options)
            {
                oRect = UnityEngine.GUILayout.Window(2, oRect, OptionsWindow, "Options", new UnityEngine.GUILayoutOption[] {});
            }
            else if (screenType == ScreenType.PlayerUpgrade)
            {
                uRect = UnityEngine.GUILayout.Window(7, uRect, PlayerUpgradeWindow, ((playerUpgrades.primaryTab).ToString()), new UnityEngine.GUILayoutOption[] {});
            }
            // The create window and the map preview are drawn as a pair side by side, and the
            // create window is brought to the front so it keeps input focus.
            if (createGame == true)
            {
                cRect = UnityEngine.GUILayout.Window(3, cRect, CreateServerWindow, "Create Server", new UnityEngine.GUILayoutOption[] {});
                pRect = UnityEngine.GUILayout.Window(5, pRect, MapPreviewWindow, previewName, new UnityEngine.GUILayoutOption[] {});
                UnityEngine.GUI.BringWindowToFront(3);
            }
            // The loading bar is drawn last among the windows and forced to the front, above any
            // window still open.
            if (connecting == true)
            {
                lRect = UnityEngine.GUILayout.Window(4, lRect, LoadingMapWindow, "Loading...", new UnityEngine.GUILayoutOption[] {});
                UnityEngine.GUI.BringWindowToFront(4);
            }
        }
        if (showError == true)
        {
            // The error rectangle is a local rebuilt on each pass, so the error window always sits
            // at the same spot and cannot be dragged away.
            var errorRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 150, UnityEngine.Screen.height / 2, 300f, 150f);
            errorRect = UnityEngine.GUILayout.Window(8, errorRect, ErrorWindow, "Error", new UnityEngine.GUILayoutOption[] {});
        }
        if (warningBanner == true)
        {
            // A 75-pixel red strip across the top with the server's version message; Dismiss hides
            // it until the next launch.
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, 75f), red, UnityEngine.ScaleMode.StretchToFill, true);
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 15f, UnityEngine.Screen.width, 60f), errorBannerText, guiSkin.customStyles[45]);
            if (UnityEngine.GUI.Button(new UnityEngine.Rect((UnityEngine.Screen.width / 2) - 100, 48f, 200f, 25f), "Dismiss") == true)
            {
                warningBanner = false;
            }
        }
        // Password prompt over a black backdrop, shown after the player tries to join a room whose
        // password property is not empty.
        if (enterServerPassword == true)
        {
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), blackBG, UnityEngine.ScaleMode.StretchToFill, true);
            UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 175, UnityEngine.Screen.height / 2 - 50, 350f, 250f));
            UnityEngine.Color storedColor = UnityEngine.GUI.color;
            UnityEngine.GUI.color = UnityEngine.Color.red;
            if (wrongPassword == true)
            {
                UnityEngine.GUILayout.Label("§ Wrong password given.", new UnityEngine.GUILayoutOption[] {});
            }
            UnityEngine.GUILayout.Space(15);
            UnityEngine.GUI.color = storedColor;
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.Label("Enter server password:", new UnityEngine.GUILayoutOption[] {});
            matchedPassword = UnityEngine.GUILayout.TextField(matchedPassword, new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.Space(15);
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.Space(10);
            GUILayout.FlexibleSpace();
            // Close returns to the server browser without joining.
            if (UnityEngine.GUILayout.Button("Close", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(100))}) == true)
            {
                enterServerPassword = false;
                screenType = ScreenType.ServerBrowser;
            }
            UnityEngine.GUILayout.Space(15);
            // An empty password gives a greyed Enter drawn in custom style 24 whose click is
            // ignored.
            if (matchedPassword == System.String.Empty)
            {
                UnityEngine.GUILayout.Button("Enter", guiSkin.customStyles[24], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(100))});
            }
            else if (UnityEngine.GUILayout.Button("Enter", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(100))}) == true || UnityEngine.Event.current.keyCode == KeyCode.Return)
            {
                // On a match the join starts and the overlay closes; on a mismatch the red "Wrong
                // password" line appears and the overlay stays open for another try.
                if (matchedPassword == selectedServerPassword)
                {
                    StartCoroutine_Auto(StreamAndJoinRoom(selectedServer));
                    enterServerPassword = false;
                }
                else
                {
                    wrongPassword = true;
                }
            }
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.EndArea();
        }
    }
    /// <summary>
    /// Removes '|', '&amp;', spaces and tabs from a name, for example "Big Al|x" becomes "BigAlx";
    /// other characters pass through.
    /// </summary>
    public virtual System.String RemoveSpecialCharacters(System.String s)
    {
        s = s.Replace("|", System.String.Empty);
        s = s.Replace("&", System.String.Empty);
        s = s.Replace(" ", System.String.Empty);
        s = s.Replace("\t", System.String.Empty);
        return s;
    }
    /// <summary>
    /// Shows displayErrors centred, with a Close button that clears both the flag and the message.
    /// </summary>
    public virtual void  ErrorWindow(System.Int32 windowID)
    {
        UnityEngine.GUILayout.BeginVertical();
        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.Label(displayErrors, new UnityEngine.GUILayoutOption[] {});
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.BeginHorizontal();
        UnityEngine.GUILayout.FlexibleSpace();
        if (UnityEngine.GUILayout.Button("Close", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(100)), (UnityEngine.GUILayout.Height(30))}) == true)
        {
            this.showError = false;
            this.displayErrors = System.String.Empty;
        }
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.EndVertical();
    }
    /// <summary>
    /// Searching window: it shows one spinner frame, and once quickPlayAttempts reaches 0 it adds a
    /// reason and the Close and Create Server buttons.
    /// </summary>
    public virtual void  QuickplayWindow(System.Int32 windowID)
    {
        UnityEngine.GUILayout.BeginVertical();
        UnityEngine.GUILayout.Space(5);
        UnityEngine.GUILayout.Label(loading[loadingIndex], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(175))});
        // The message tells "nothing hosted" (an empty room list) apart from "rooms exist but none
        // fit" (every room empty or full).
        if (quickPlayAttempts <= 0)
        {
            if (PhotonNetwork.GetRoomList().Length == 0)
            {
                UnityEngine.GUILayout.Label("No games currently hosted.", new UnityEngine.GUILayoutOption[] {});
            }
            else
            {
                UnityEngine.GUILayout.Label("Can't find a suitable game.", new UnityEngine.GUILayoutOption[] {});
            }
            UnityEngine.GUILayout.BeginHorizontal();
            if (UnityEngine.GUILayout.Button("Close", new UnityEngine.GUILayoutOption[] {}) == true)
            {
                searching = false;
                screenType = ScreenType.None;
                postProcessControl.Model(false);
            }
            // Create Server opens the create window with MarketAlley preselected, so the preview
            // has a map from the start.
            if (UnityEngine.GUILayout.Button("Create Server", new UnityEngine.GUILayoutOption[] {}) == true)
            {
                searching = false;
                SelectMap("MarketAlley");
                screenType = ScreenType.None;
                createGame = true;
            }
            UnityEngine.GUILayout.EndHorizontal();
        }
        UnityEngine.GUILayout.EndVertical();
        // Re-centres using the window's current fitted size; on a 1280x720 screen a 150x120 window
        // gets x = 640 - 75 = 565 and y = 360 - 60 = 300.
        qRect.x = UnityEngine.Screen.width / 2 - qRect.width / 2;
        qRect.y = UnityEngine.Screen.height / 2 - qRect.height / 2;
    }
    /// <summary>
    /// Server list with header, rows, action buttons, latency readout and optional filters.
    /// Selecting a row copies that room's settings into the fields that join and DidntJoinRoom use
    /// later.
    /// </summary>
    public virtual void  ServerBrowserWindow(System.Int32 windowID)
    {
        UnityEngine.GUILayout.BeginHorizontal();
        UnityEngine.GUILayout.Label("Server Name", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(225))});
        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.Label("Current Map", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(125))});
        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.Label("Game Mode", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(125))});
        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.Label("Players", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(75))});
        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.Label("P", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(50))});
        UnityEngine.GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.Space(2.5f);
        // A scroll view 630 wide and 350 to 390 high holds the rows, each row 20 pixels tall.
        scrollPos = UnityEngine.GUILayout.BeginScrollView(scrollPos, false, false, guiSkin.GetStyle("horizontalscrollbar"), guiSkin.GetStyle("verticalscrollbar"), guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(630)), (UnityEngine.GUILayout.MaxHeight(390)), (UnityEngine.GUILayout.MinHeight(350))});
        System.Int32 plyrCount = 0;
        System.Int32 plyrMax = 0;
        // plyrCount and plyrMax stay 0 when no selected room is drawn in this pass, which keeps
        // the Join button greyed (0 >= 0).
        if (PhotonNetwork.GetRoomList().Length == 0)
        {
            UnityEngine.GUILayout.Space(5);
            UnityEngine.GUILayout.Label("No games hosted...", new UnityEngine.GUILayoutOption[] {});
        }
        else
        {
            var rowIndex = 0;
            var roomIndex = 0;
            RoomInfo[] roomListArray = PhotonNetwork.GetRoomList();
            var roomListLength = roomListArray.Length;
            while (roomIndex < roomListLength)
            {
                // Rooms missing the gameType or mapName property, or rejected by CheckFilters, are
                // skipped without using up a row slot.
                if (roomListArray[roomIndex].customProperties.ContainsKey("gameType") && roomListArray[roomIndex].customProperties.ContainsKey("mapName"))
                {
                    if (!CheckFilters(roomListArray[roomIndex].customProperties["gameType"].ToString(), roomListArray[roomIndex].playerCount, roomListArray[roomIndex].maxPlayers))
                    {
                        roomIndex++;
                        continue;
                    }
                }
                else
                {
                    roomIndex++;
                    continue;
                }
                // Full-width click target for the row, placed at y = 1 + rowIndex * 20 inside the
                // scroll view, so row 0 is at 1 and row 3 at 61. The labels are laid over it.
                var r = new UnityEngine.Rect(0, 1 + rowIndex * 20, 630, 20);
                // The selected row is re-read on every pass, so map, game type, player counts,
                // password and auto-balance follow the live room until the player joins.
                if (roomListArray[roomIndex].name == selectedServer)
                {
                    mapToPlay = roomListArray[roomIndex].customProperties["mapName"].ToString();
                    gameRules.mapName = mapToPlay;
                    selectedServer = roomListArray[roomIndex].name;
                    plyrCount = roomListArray[roomIndex].playerCount;
                    plyrMax = roomListArray[roomIndex].maxPlayers;
                    gameRules.GameTypeSet(roomListArray[roomIndex].customProperties["gameType"].ToString());
                    if (roomListArray[roomIndex].customProperties.ContainsKey("password"))
                    {
                        selectedServerPassword = roomListArray[roomIndex].customProperties["password"].ToString();
                    }
                    if (roomListArray[roomIndex].customProperties.ContainsKey("autoBalance"))
                    {
                        selectedServerAutoBalance = roomListArray[roomIndex].customProperties["autoBalance"].ToString();
                    }
                    // A click on the already selected row counts as the second half of a
                    // double-click when the previous click came less than 0.4 s earlier.
                    if (UnityEngine.GUI.Button(r, System.String.Empty, guiSkin.customStyles[7]) && !disableClicks)
                    {
                        var previousClickTime = lastServerClickTime;
                        lastServerClickTime = UnityEngine.Time.time;
                        // Example: a click at 10.0 s on an unselected row records 10.0 and selects
                        // it; a click at 10.3 s then hits the selected branch, 0.3 < 0.4, and the
                        // room is joined unless it is full.
                        if (previousClickTime > 0 && UnityEngine.Time.time - previousClickTime < 0.4f && plyrCount != plyrMax)
                        {
                            if (selectedServerPassword != System.String.Empty)
                            {
                                enterServerPassword = true;
                                screenType = ScreenType.None;
                            }
                            else
                            {
                                screenType = ScreenType.None;
                                StartCoroutine_Auto(StreamAndJoinRoom(selectedServer));
                            }
                            // Blocks clicks on the selected row for 0.4 s, so a quick third click
                            // cannot start a second join.
                            StartCoroutine_Auto(LockClicks());
                        }
                    }
                }
                else if ((rowIndex % 2) != 0)
                {
                    // Unselected rows alternate custom styles 5 and 6 by visible-row parity, so
                    // the stripes stay even after filtering; a click there only selects the row
                    // and records the time.
                    if (UnityEngine.GUI.Button(r, System.String.Empty, guiSkin.customStyles[5]))
                    {
                        lastServerClickTime = UnityEngine.Time.time;
                        selectedServer = roomListArray[roomIndex].name;
                    }
                }
                else if (UnityEngine.GUI.Button(r, System.String.Empty, guiSkin.customStyles[6]))
                {
                    lastServerClickTime = UnityEngine.Time.time;
                    selectedServer = roomListArray[roomIndex].name;
                }
                UnityEngine.GUILayout.BeginHorizontal();
                UnityEngine.GUILayout.Label(roomListArray[roomIndex].name, guiSkin.customStyles[48], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(225))});
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.Label(roomListArray[roomIndex].customProperties["mapName"].ToString(), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(125))});
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.Label(roomListArray[roomIndex].customProperties["gameType"].ToString(), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(125))});
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.Label((("") + (roomListArray[roomIndex].playerCount) + ("/") + (roomListArray[roomIndex].maxPlayers)), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(75))});
                UnityEngine.GUILayout.FlexibleSpace();
                // Shows an X in the password column when the room's password property is not an
                // empty string.
                if (!System.Object.Equals(roomListArray[roomIndex].customProperties["password"], System.String.Empty) && roomListArray[roomIndex].customProperties.ContainsKey("password"))
                {
                    UnityEngine.GUILayout.Label("X", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(50))});
                }
                else
                {
                    UnityEngine.GUILayout.Space(50);
                }
                UnityEngine.GUILayout.FlexibleSpace();
                UnityEngine.GUILayout.EndHorizontal();
                // rowIndex counts drawn rows and roomIndex counts all rooms, so skipped rooms
                // leave no gaps in the list.
                rowIndex++;
                roomIndex++;
                continue;
            }
        }
        UnityEngine.GUILayout.EndScrollView();
        UnityEngine.GUILayout.BeginVertical();
        UnityEngine.GUILayout.BeginHorizontal();
        // Back keeps the post-process state for an open create window and turns it off only when
        // nothing else is open.
        if (UnityEngine.GUILayout.Button("Back", guiSkin.customStyles[8], new UnityEngine.GUILayoutOption[] {}))
        {
            if (!createGame)
            {
                postProcessControl.Model(false);
            }
            screenType = ScreenType.None;
        }
        GUILayout.FlexibleSpace();
        var cntRect = default(UnityEngine.Rect);
        // The latency text is drawn once in black, then again in colour one pixel up and left,
        // which gives a drop shadow.
        UnityEngine.Color defaultColor = UnityEngine.GUI.color;
        UnityEngine.GUI.color = UnityEngine.Color.black;
        // The skin's shared "Label" style is pushed down 6 pixels for this label only and set back
        // to 0 afterwards; without the reset every later label in the skin would shift.
        var pingStyle = guiSkin.GetStyle("Label");
        UnityEngine.Vector2 pingOffset = pingStyle.contentOffset;
        pingOffset.y = 6;
        pingStyle.contentOffset = pingOffset;
        UnityEngine.GUILayout.Label(((("Latency: ") + (GetMyPhotonPing())) + ("ms")), pingStyle, new UnityEngine.GUILayoutOption[] {});
        cntRect = UnityEngine.GUILayoutUtility.GetLastRect();
        // Colour bands for the cached ping: up to 199 ms green, 200 to 399 ms yellow, 400 ms and
        // above red.
        if (gameRules.myPing <= 199)
        {
            UnityEngine.GUI.color = UnityEngine.Color.green;
            UnityEngine.GUI.Label(new UnityEngine.Rect(cntRect.x - 1, cntRect.y - 1, cntRect.width, cntRect.height), ((("Latency: ") + (GetMyPhotonPing())) + ("ms")), pingStyle);
        }
        else if (gameRules.myPing <= 399)
        {
            UnityEngine.GUI.color = UnityEngine.Color.yellow;
            UnityEngine.GUI.Label(new UnityEngine.Rect(cntRect.x - 1, cntRect.y - 1, cntRect.width, cntRect.height), ((("Latency: ") + (GetMyPhotonPing())) + ("ms")), pingStyle);
        }
        else
        {
            UnityEngine.GUI.color = UnityEngine.Color.red;
            UnityEngine.GUI.Label(new UnityEngine.Rect(cntRect.x - 1, cntRect.y - 1, cntRect.width, cntRect.height), ((("Latency: ") + (GetMyPhotonPing())) + ("ms")), pingStyle);
        }
        UnityEngine.GUI.color = defaultColor;
        pingOffset = pingStyle.contentOffset;
        pingOffset.y = 0;
        pingStyle.contentOffset = pingOffset;
        GUILayout.FlexibleSpace();
        // Opens the create window with MarketAlley preselected and hides the browser.
        if (UnityEngine.GUILayout.Button("Create Server", guiSkin.customStyles[8], new UnityEngine.GUILayoutOption[] {}))
        {
            SelectMap("MarketAlley");
            screenType = ScreenType.None;
            createGame = true;
        }
        GUILayout.Space(5);
        // Join is greyed when nothing is selected, the selected room is full, or it was not drawn
        // in this pass.
        if (selectedServer == System.String.Empty || plyrCount >= plyrMax)
        {
            UnityEngine.GUILayout.Button("Join Server", guiSkin.customStyles[24], new UnityEngine.GUILayoutOption[] {});
        }
        else if (UnityEngine.GUILayout.Button("Join Server", guiSkin.customStyles[8], new UnityEngine.GUILayoutOption[] {}) && selectedServer != System.String.Empty)
        {
            // A password room resets the prompt (empty text, no wrong-password line) before the
            // overlay opens; other rooms start the download and join at once.
            if (selectedServerPassword != System.String.Empty)
            {
                matchedPassword = System.String.Empty;
                wrongPassword = false;
                enterServerPassword = true;
                screenType = ScreenType.None;
            }
            else
            {
                screenType = ScreenType.None;
                StartCoroutine_Auto(StreamAndJoinRoom(selectedServer));
            }
        }
        UnityEngine.GUILayout.EndHorizontal();
        // The filter panel writes straight into the flags CheckFilters and CheckGameTypes read, so
        // the next pass redraws the list with the new filters.
        if (filters)
        {
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginHorizontal(guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.FlexibleSpace();
            this.dmFilter = UnityEngine.GUILayout.Toggle(this.dmFilter, "Deathmatch", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            this.tdmFilter = UnityEngine.GUILayout.Toggle(this.tdmFilter, "Team Deathmatch", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            this.ctfFilter = UnityEngine.GUILayout.Toggle(this.ctfFilter, "Capture the Flag", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            this.sdFilter = UnityEngine.GUILayout.Toggle(this.sdFilter, "Search and Destroy", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            this.zombiesFilter = UnityEngine.GUILayout.Toggle(this.zombiesFilter, "Zombies", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.BeginHorizontal();
            this.lmsFilter = UnityEngine.GUILayout.Toggle(this.lmsFilter, "Last Man Standing", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginHorizontal(guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {});
            GUILayout.FlexibleSpace();
            this.emptyFilter = UnityEngine.GUILayout.Toggle(this.emptyFilter, "Show Empty", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            this.fullFilter = UnityEngine.GUILayout.Toggle(this.fullFilter, "Show Full", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
        }
        UnityEngine.GUILayout.EndVertical();
        // Keeps the browser centred at its current fitted size.
        sRect.x = UnityEngine.Screen.width / 2 - sRect.width / 2;
        sRect.y = UnityEngine.Screen.height / 2 - sRect.height / 2;
    }
    /// <summary>
    /// Returns the Photon ping, refreshed at most every 5 seconds and cached in GameRules. With the
    /// last refresh at 10 s, a call at 14 s returns the cached value and a call at 15.5 s asks
    /// Photon again.
    /// </summary>
    public virtual System.Int32 GetMyPhotonPing()
    {
        if (UnityEngine.Time.time - gameRules.lastGetPingTime > 5f)
        {
            Debug.Log("Updated Ping");
            gameRules.lastGetPingTime = UnityEngine.Time.time;
            gameRules.myPing = PhotonNetwork.GetPing();
            return gameRules.myPing;
        }
        else
        {
            return gameRules.myPing;
        }
    }
    /// <summary>
    /// Create-server form: name, optional password, round length, player limit, team balancing, map
    /// and game type. Create hands the form to StreamAndCreateRoom.
    /// </summary>
    public virtual void  CreateServerWindow(System.Int32 windowID)
    {
        UnityEngine.GUILayout.Space(10);
        UnityEngine.GUILayout.BeginHorizontal();
        UnityEngine.GUILayout.Label("Game Name:", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
        // The room name is capped at 20 characters.
        roomName = UnityEngine.GUILayout.TextField(roomName, 20, new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.BeginHorizontal();
        UnityEngine.GUILayout.Label("Password:", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
        // The password field appears only while the toggle is on; its text is kept when hidden,
        // but Create clears it if the toggle is off.
        if (passwordGame == true)
        {
            password = UnityEngine.GUILayout.TextField(password, new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(124))});
        }
        passwordGame = UnityEngine.GUILayout.Toggle(passwordGame, System.String.Empty, new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(23)), (UnityEngine.GUILayout.Height(23))});
        UnityEngine.GUILayout.EndHorizontal();
        // Zombies has no round-length row.
        if (gameRules._gameType != GameType.Zombies)
        {
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.Label("Game Length (Minutes):", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            // GameRules.roundMinutes is kept between 1 and 25 on every pass, whatever the text
            // shows.
            gameRules.roundMinutes = UnityEngine.Mathf.Clamp(gameRules.roundMinutes, 1, 25);
            UnityEngine.GUI.SetNextControlName("round time");
            displayMinutes = UnityEngine.GUILayout.TextField(StripNonNumerics(displayMinutes), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.MaxWidth(40))});
            // While focused, digits are parsed and clamped straight away: typing "40" gives 25 and
            // "0" gives 1, and the text is rewritten to the clamped value.
            if (displayMinutes.Length > 0 && UnityEngine.GUI.GetNameOfFocusedControl() == "round time")
            {
                gameRules.roundMinutes = UnityEngine.Mathf.Clamp(UnityScript.Lang.UnityBuiltins.parseInt(displayMinutes), 1, 25);
                displayMinutes = ((UnityEngine.Mathf.Clamp(UnityScript.Lang.UnityBuiltins.parseInt(displayMinutes), 1, 25))).ToString();
            }
            else if (displayMinutes.Length == 0 && UnityEngine.GUI.GetNameOfFocusedControl() != "round time")
            {
                // An empty field that has lost focus falls back to 3 minutes; while the field is
                // focused it may stay empty so the player can retype.
                gameRules.roundMinutes = 3;
                displayMinutes = ((("") + (3)));
            }
            UnityEngine.GUILayout.EndHorizontal();
        }
        UnityEngine.GUILayout.BeginHorizontal();
        // The label shows the limit the code enforces: 4 for zombies, 14 otherwise.
        if (gameRules._gameType == GameType.Zombies)
        {
            UnityEngine.GUILayout.Label("Player Limit (Limit 4):", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
        }
        else
        {
            UnityEngine.GUILayout.Label("Player Limit (Limit 14):", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
        }
        UnityEngine.GUI.SetNextControlName("player limit");
        displayLimit = UnityEngine.GUILayout.TextField(StripNonNumerics(displayLimit), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.MaxWidth(40))});
        // Clamped to 1–14 and then, for zombies, to 1–4; typing "9" under zombies first stays 9
        // and then becomes 4.
        if (displayLimit.Length > 0 && UnityEngine.GUI.GetNameOfFocusedControl() == "player limit")
        {
            gameRules.playerLimit = UnityEngine.Mathf.Clamp(UnityScript.Lang.UnityBuiltins.parseInt(displayLimit), 1, 14);
            displayLimit = ((UnityEngine.Mathf.Clamp(UnityScript.Lang.UnityBuiltins.parseInt(displayLimit), 1, 14))).ToString();
            if (gameRules._gameType == GameType.Zombies)
            {
                displayLimit = ((("") + (UnityEngine.Mathf.Clamp(UnityScript.Lang.UnityBuiltins.parseInt(displayLimit), 1, 4))));
                gameRules.playerLimit = UnityEngine.Mathf.Clamp(gameRules.playerLimit, 1, 4);
            }
        }
        else if (displayLimit.Length == 0 && UnityEngine.GUI.GetNameOfFocusedControl() != "player limit")
        {
            // An empty field that has lost focus falls back to a limit of 1.
            gameRules.playerLimit = 1;
            displayLimit = ((("") + (1)));
        }
        UnityEngine.GUILayout.EndHorizontal();
        // Team balancing is offered only for the team modes; deathmatch, last man standing and
        // zombies get spacing instead.
        if (gameRules._gameType != GameType.Deathmatch && gameRules._gameType != GameType.LastManStanding && gameRules._gameType != GameType.Zombies)
        {
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.Label("Force Even Teams:", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            gameRules.canAutoBalance = UnityEngine.GUILayout.Toggle(gameRules.canAutoBalance, System.String.Empty, new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(23)), (UnityEngine.GUILayout.Height(23))});
            UnityEngine.GUILayout.EndHorizontal();
        }
        else
        {
            // The spacing stands in for the missing rows, 27 pixels for the balance row plus 25
            // for zombies' missing round-length row, so the map list and grid keep their position.
            if (gameRules._gameType == GameType.Zombies)
            {
                UnityEngine.GUILayout.Space(25);
            }
            UnityEngine.GUILayout.Space(27);
        }
        UnityEngine.GUILayout.Space(5);
        UnityEngine.GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // Each button passes the map key SelectMap and MoveToGameScene recognise; the button
        // captions differ from the keys.
        mapScroll = UnityEngine.GUILayout.BeginScrollView(mapScroll, false, false, guiSkin.GetStyle("horizontalscrollbar"), guiSkin.GetStyle("verticalscrollbar"), guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(290)), (UnityEngine.GUILayout.MinHeight(100))});
        if (UnityEngine.GUILayout.Button("The Docks", new UnityEngine.GUILayoutOption[] {}))
        {
            SelectMap("The_Dock");
        }
        if (UnityEngine.GUILayout.Button("LA River", new UnityEngine.GUILayoutOption[] {}))
        {
            SelectMap("LA_River");
        }
        if (UnityEngine.GUILayout.Button("AbandonedFactory", new UnityEngine.GUILayoutOption[] {}))
        {
            SelectMap("AbandonedFactory");
        }
        if (UnityEngine.GUILayout.Button("PrisonEscape", new UnityEngine.GUILayoutOption[] {}))
        {
            SelectMap("Prison");
        }
        if (UnityEngine.GUILayout.Button("ParkingGarage", new UnityEngine.GUILayoutOption[] {}))
        {
            SelectMap("ParkingGarage");
        }
        if (UnityEngine.GUILayout.Button("MarketAlley", new UnityEngine.GUILayoutOption[] {}))
        {
            SelectMap("MarketAlley");
        }
        UnityEngine.GUILayout.EndScrollView();
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.Space(10);
        // Two-column grid of game types; the chosen index is kept in selGridInt between passes.
        selGridInt = UnityEngine.GUILayout.SelectionGrid(selGridInt, selStrings, 2, new UnityEngine.GUILayoutOption[] {});
        // The game type is changed only when the grid index differs from the current type;
        // switching to Zombies at once cuts the limit to at most 4.
        if ((int)gameRules._gameType != selGridInt)
        {
            gameRules.GameTypeSet(selGridInt);
            if (gameRules._gameType == GameType.Zombies)
            {
                displayLimit = ((("") + (UnityEngine.Mathf.Clamp(UnityScript.Lang.UnityBuiltins.parseInt(displayLimit), 1, 4))));
                gameRules.playerLimit = UnityEngine.Mathf.Clamp(gameRules.playerLimit, 1, 4);
            }
        }
        UnityEngine.GUILayout.Space(10);
        UnityEngine.GUILayout.BeginHorizontal();
        // Close turns the post-process state off only when no main window is open behind the
        // create window.
        if (UnityEngine.GUILayout.Button("Close", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Height(35))}) == true)
        {
            createGame = false;
            if (screenType == ScreenType.None)
            {
                postProcessControl.Model(false);
            }
        }
        System.String nameRoom;
        // Create shows the loading window, closes the form, fills in defaults and starts the
        // download and room creation.
        if (UnityEngine.GUILayout.Button("Create", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Height(35))}) == true)
        {
            connecting = true;
            createGame = false;
            screenType = ScreenType.None;
            nameRoom = roomName;
            // Trimming is used only to detect a blank name; a name made only of spaces becomes
            // "<player>'s Server", while other names are used as typed.
            nameRoom = nameRoom.TrimEnd();
            if (nameRoom == System.String.Empty)
            {
                roomName = ((PhotonNetwork.playerName) + ("'s") + (" Server"));
            }
            if (passwordGame == false)
            {
                password = System.String.Empty;
            }
            // The previewed map becomes the map to download and load.
            mapToPlay = previewName;
            gameRules.mapName = previewName;
            StartCoroutine_Auto(StreamAndCreateRoom(roomName));
        }
        UnityEngine.GUILayout.EndHorizontal();
        // Places the create window left of centre and the preview right of it. On a 1280-wide
        // screen with widths 320 and 400, the create window starts at 640 - 160 - 200 - 5 = 275
        // and the preview at 640 - 200 + 165 = 605, leaving a 10-pixel gap.
        cRect.x = UnityEngine.Screen.width / 2 - cRect.width / 2 - pRect.width / 2 - 5;
        cRect.y = UnityEngine.Screen.height / 2 - cRect.height / 2;
    }
    /// <summary>
    /// Shows the selected map's thumbnail and description plus a description of the game type
    /// chosen in the grid.
    /// </summary>
    public virtual void  MapPreviewWindow(System.Int32 windowID)
    {
        UnityEngine.GUILayout.Space(10);
        UnityEngine.GUILayout.BeginVertical();
        UnityEngine.GUILayout.BeginHorizontal();
        UnityEngine.GUILayout.Space(50);
        GUILayout.FlexibleSpace();
        // A map without a thumbnail, as set for "Zombies", draws no image; 15 pixels of padding
        // are added around the picture.
        if (previewThumb)
        {
            UnityEngine.GUILayout.Label(previewThumb, guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(previewThumb.width + 15)), (UnityEngine.GUILayout.Height(previewThumb.height + 15))});
        }
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.Space(50);
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.Space(10);
        UnityEngine.GUILayout.Label("Map Description:", guiSkin.customStyles[31], new UnityEngine.GUILayoutOption[] {});
        UnityEngine.GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.Space(25);
        UnityEngine.GUILayout.Label(previewDescription, guiSkin.customStyles[30], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(250))});
        UnityEngine.GUILayout.Space(25);
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.Space(10);
        UnityEngine.GUILayout.Label("Game Type Description:", guiSkin.customStyles[31], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(350))});
        UnityEngine.GUILayout.BeginHorizontal();
        UnityEngine.GUILayout.Space(30);
        // Indexes 0–5 follow selStrings; any other value shows no game-type text.
        if (selGridInt == 0)
        {
            UnityEngine.GUILayout.Label(deathmatchDescription, guiSkin.customStyles[30], new UnityEngine.GUILayoutOption[] {});
        }
        else if (selGridInt == 1)
        {
            UnityEngine.GUILayout.Label(teamDeathmatchDescription, guiSkin.customStyles[30], new UnityEngine.GUILayoutOption[] {});
        }
        else if (selGridInt == 2)
        {
            UnityEngine.GUILayout.Label(captureTheFlagDescription, guiSkin.customStyles[30], new UnityEngine.GUILayoutOption[] {});
        }
        else if (selGridInt == 3)
        {
            UnityEngine.GUILayout.Label(searchAndDestroyDescription, guiSkin.customStyles[30], new UnityEngine.GUILayoutOption[] {});
        }
        else if (selGridInt == 4)
        {
            UnityEngine.GUILayout.Label(lastManStandingDescription, guiSkin.customStyles[30], new UnityEngine.GUILayoutOption[] {});
        }
        else if (selGridInt == 5)
        {
            UnityEngine.GUILayout.Label(zombiesDescription, guiSkin.customStyles[30], new UnityEngine.GUILayoutOption[] {});
        }
        UnityEngine.GUILayout.Space(30);
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.Space(10);
        UnityEngine.GUILayout.EndVertical();
        // Equivalent to centre minus 35, so the preview sits just right of the screen centre.
        pRect.x = UnityEngine.Screen.width / 2 - pRect.width / 2 + (pRect.width / 2 - 35);
        pRect.y = UnityEngine.Screen.height / 2 - pRect.height / 2;
    }
    /// <summary>
    /// Sets the preview text and thumbnail for a map key. An unknown key keeps the previous
    /// description and picture but still becomes previewName, so the key alone decides what is
    /// downloaded.
    /// </summary>
    public virtual void  SelectMap(System.String map)
    {
        if (map == "ParkingGarage")
        {
            previewDescription = "Downtown parking garage turned deadly hot zone over a foiled Insurgent attack on the city.";
            previewThumb = parkingGarageThumb;
        }
        else if (map == "MarketAlley")
        {
            previewDescription = "Middle east market alley maze infiltrated by Marines over a rise of deadly insurgency activity.";
            previewThumb = marketAlleyThumb;
        }
        else if (map == "Prison")
        {
            previewDescription = "Insurgents have executed an escape at a unknown prison compound.";
            previewThumb = prisonThumb;
        }
        else if (map == "AbandonedFactory")
        {
            previewDescription = "Marines have infiltrated an Insurgent weapon factory.";
            previewThumb = abandonedFactoryThumb;
        }
        else if (map == "LA_River")
        {
            previewDescription = "Marines have cut off all Insurgent escape routes including all city river ducts. While posted, Marines encounter waves of Insurgent attempts to push back.";
            previewThumb = la_RiverThumb;
        }
        else if (map == "The_Dock")
        {
            previewDescription = "A vital sea port in the Insurget's weapon trade is held hostege under a night time siege throughout the docks.";
            previewThumb = docksThumb;
        }
        else if (map == "Zombies")
        {
            previewDescription = "No description";
            previewThumb = null;
        }
        // Set for every key, known or not.
        previewName = map;
    }
    /// <summary>
    /// Options window with Graphics, Controls and Audio tabs; Save and Close applies the graphics
    /// options and, if the name changed, asks the page to change it.
    /// </summary>
    public virtual void  OptionsWindow(System.Int32 windowID)
    {
        UnityEngine.GUILayout.BeginHorizontal(guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {});
        GUILayout.FlexibleSpace();
        // The active tab is drawn as a greyed button in custom style 24; the other tabs are live
        // buttons.
        if (this.optionType == OptionType.Video)
        {
            UnityEngine.GUILayout.Button("Graphics", guiSkin.customStyles[24], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Height(25)), (UnityEngine.GUILayout.Width(100))});
        }
        else if (UnityEngine.GUILayout.Button("Graphics", guiSkin.customStyles[8], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Height(25)), (UnityEngine.GUILayout.Width(100))}))
        {
            optionType = OptionType.Video;
            // Zeroing the height makes the window re-fit to the new tab's content instead of
            // keeping the previous tab's size.
            oRect.height = (0);
        }
        UnityEngine.GUILayout.Space(5);
        if (this.optionType == OptionType.Controls)
        {
            UnityEngine.GUILayout.Button("Controls", guiSkin.customStyles[24], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Height(25)), (UnityEngine.GUILayout.Width(100))});
        }
        else if (UnityEngine.GUILayout.Button("Controls", guiSkin.customStyles[8], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Height(25)), (UnityEngine.GUILayout.Width(100))}))
        {
            optionType = OptionType.Controls;
            oRect.height = (0);
        }
        UnityEngine.GUILayout.Space(5);
        if (this.optionType == OptionType.Audio)
        {
            UnityEngine.GUILayout.Button("Audio", guiSkin.customStyles[24], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Height(25)), (UnityEngine.GUILayout.Width(100))});
        }
        else if (UnityEngine.GUILayout.Button("Audio", guiSkin.customStyles[8], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Height(25)), (UnityEngine.GUILayout.Width(100))}))
        {
            optionType = OptionType.Audio;
            oRect.height = 0;
        }
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndHorizontal();
        // Graphics tab: player name, shadows, texture quality, resolution, anisotropic filtering
        // and the four post effects.
        if (this.optionType == OptionType.Video)
        {
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginHorizontal(guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.MinHeight(250)), (UnityEngine.GUILayout.MinWidth(600))});
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.Space(10);
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.Label("Player name:", new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUI.SetNextControlName("new player name");
            ButtonControl.displayName = UnityEngine.GUILayout.TextField(ButtonControl.displayName, new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.MaxWidth(150))});
            ButtonControl.displayName = RemoveSpecialCharacters(ButtonControl.displayName);
            UnityEngine.GUILayout.EndHorizontal();
            // Same placeholder handling and 5-character rule as the new-player prompt.
            if (UnityEngine.GUI.GetNameOfFocusedControl() == "new player name" && ButtonControl.displayName == "Unknown Soldier")
            {
                ButtonControl.displayName = System.String.Empty;
            }
            else if (UnityEngine.GUI.GetNameOfFocusedControl() != "new player name" && ButtonControl.displayName == System.String.Empty)
            {
                ButtonControl.displayName = "Unknown Soldier";
            }
            if (ButtonControl.displayName.Length < 5 || ButtonControl.displayName == "Unknown Soldier")
            {
                UnityEngine.GUILayout.Space(5);
                UnityEngine.GUILayout.Label("* Player name must be 5 or more characters long.", new UnityEngine.GUILayoutOption[] {});
                this.optionNameChangeInvalid = true;
            }
            else
            {
                this.optionNameChangeInvalid = false;
            }
            UnityEngine.GUILayout.Space(15);
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndVertical();
            // Turning shadows on clamps the distance into 20–150; turning them off sets distance 0
            // and a single cascade.
            _QualityControl.enableShadows = UnityEngine.GUILayout.Toggle(_QualityControl.enableShadows, "Real Time Shadows", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            if (_QualityControl.enableShadows)
            {
                UnityEngine.QualitySettings.shadowDistance = UnityEngine.Mathf.Clamp(UnityEngine.QualitySettings.shadowDistance, 20, 150);
            }
            else
            {
                UnityEngine.QualitySettings.shadowDistance = 0;
                UnityEngine.QualitySettings.shadowCascades = 1;
            }
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.Label("Shadow Distance", new UnityEngine.GUILayoutOption[] {});
            UnityEngine.QualitySettings.shadowDistance = UnityEngine.GUILayout.HorizontalSlider(UnityEngine.QualitySettings.shadowDistance, 20, 150, new UnityEngine.GUILayoutOption[] {});
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.Label("Shadow Cascades", new UnityEngine.GUILayoutOption[] {});
            UnityEngine.QualitySettings.shadowCascades = ((System.Int32)(UnityEngine.GUILayout.HorizontalSlider(UnityEngine.QualitySettings.shadowCascades, 1, 4, new UnityEngine.GUILayoutOption[] {})));
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.Label("Texture Quality", new UnityEngine.GUILayoutOption[] {});
            texQualityScroll = UnityEngine.GUILayout.BeginScrollView(texQualityScroll, false, false, guiSkin.GetStyle("horizontalscrollbar"), guiSkin.GetStyle("verticalscrollbar"), guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150)), (UnityEngine.GUILayout.MaxHeight(85))});
            GUILayout.FlexibleSpace();
            // masterTextureLimit drops mip levels: 0 is full resolution, 1 half, 2 quarter and 3
            // eighth; the chosen level is also kept in _QualityControl.texQuality.
            if (UnityEngine.GUILayout.Button("Very High", new UnityEngine.GUILayoutOption[] {}))
            {
                _QualityControl.texQuality = 0;
                UnityEngine.QualitySettings.masterTextureLimit = 0;
            }
            if (UnityEngine.GUILayout.Button("High", new UnityEngine.GUILayoutOption[] {}))
            {
                _QualityControl.texQuality = 1;
                UnityEngine.QualitySettings.masterTextureLimit = 1;
            }
            if (UnityEngine.GUILayout.Button("Medium", new UnityEngine.GUILayoutOption[] {}))
            {
                _QualityControl.texQuality = 2;
                UnityEngine.QualitySettings.masterTextureLimit = 2;
            }
            if (UnityEngine.GUILayout.Button("Low", new UnityEngine.GUILayoutOption[] {}))
            {
                _QualityControl.texQuality = 3;
                UnityEngine.QualitySettings.masterTextureLimit = 3;
            }
            UnityEngine.GUILayout.EndScrollView();
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.Label("Fullscreen Resolution", new UnityEngine.GUILayoutOption[] {});
            fullScreenScroll = UnityEngine.GUILayout.BeginScrollView(fullScreenScroll, false, false, guiSkin.GetStyle("horizontalscrollbar"), guiSkin.GetStyle("verticalscrollbar"), guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150)), (UnityEngine.GUILayout.MaxHeight(85))});
            var resolutionIndex = 0;
            var buttonIndex = 0;
            var resolutionsArray = resolutions;
            var resolutionsLength = resolutionsArray.Length;
            // One button per cached resolution; a click switches to that size in full-screen mode.
            while (buttonIndex < resolutionsLength)
            {
                if (UnityEngine.GUILayout.Button((("") + (resolutionsArray[buttonIndex].width) + ("x") + (resolutionsArray[buttonIndex].height)), new UnityEngine.GUILayoutOption[] {}))
                {
                    UnityEngine.Screen.SetResolution(resolutions[resolutionIndex].width, resolutions[resolutionIndex].height, true);
                }
                resolutionIndex++;
                buttonIndex++;
            }
            UnityEngine.GUILayout.EndScrollView();
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();
            // The toggle forces anisotropic filtering on for all textures or turns it off.
            _QualityControl.enableAF = UnityEngine.GUILayout.Toggle(_QualityControl.enableAF, "Anisotropic Filtering", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            if (_QualityControl.enableAF)
            {
                UnityEngine.QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
            }
            else
            {
                UnityEngine.QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
            }
            GUILayout.FlexibleSpace();
            // The four toggles are read into locals first, so ApplyOptions runs only on a pass
            // where at least one of them changed.
            var toggleCCC = UnityEngine.GUILayout.Toggle(ccc, "Color Correction", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            var toggleFXAA = UnityEngine.GUILayout.Toggle(fxaa, "Anti Aliasing", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            var toggleVignetting = UnityEngine.GUILayout.Toggle(vignetting, "Vignetting", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            var toggleSSAO = UnityEngine.GUILayout.Toggle(ssao, "Ambient Occlusion", new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(150))});
            GUILayout.FlexibleSpace();
            if (toggleCCC != ccc || toggleFXAA != fxaa || toggleVignetting != vignetting || toggleSSAO != ssao)
            {
                ccc = toggleCCC;
                fxaa = toggleFXAA;
                vignetting = toggleVignetting;
                ssao = toggleSSAO;
                _QualityControl.ApplyOptions(ccc, fxaa, vignetting, ssao, _QualityControl.enableShadows, UnityEngine.QualitySettings.shadowDistance, UnityEngine.QualitySettings.shadowCascades, _QualityControl.enableAF, false);
            }
            UnityEngine.GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
        }
        else if (this.optionType == OptionType.Controls)
        {
            UnityEngine.GUILayout.BeginHorizontal(guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {});
            // Controls tab: settings are read from PlayerPrefs on every pass, and the defaults
            // apply when a key was never saved.
            var crouchToggle = UnityEngine.PlayerPrefs.GetInt("crouchToggle", 1);
            var scopeToggle = UnityEngine.PlayerPrefs.GetInt("scopeToggle", 0);
            var getSens = UnityEngine.PlayerPrefs.GetFloat("mouseSensitivity", 1f);
            var getFPS = UnityEngine.PlayerPrefs.GetInt("fps", 0);
            var bolCrouch = default(System.Boolean);
            var bolScope = default(System.Boolean);
            var isShowFPS = default(System.Boolean);
            if (crouchToggle == 1)
            {
                bolCrouch = true;
            }
            else
            {
                bolCrouch = false;
            }
            if (scopeToggle == 1)
            {
                bolScope = true;
            }
            else
            {
                bolScope = false;
            }
            if (getFPS == 1)
            {
                isShowFPS = true;
            }
            else
            {
                isShowFPS = false;
            }
            GUILayout.FlexibleSpace();
            // Reset writes the FPS, scope and sensitivity defaults; the crouch setting is left as
            // it is.
            if (UnityEngine.GUILayout.Button("Reset to Defaults", new UnityEngine.GUILayoutOption[] {}))
            {
                UnityEngine.PlayerPrefs.SetInt("fps", 0);
                UnityEngine.PlayerPrefs.SetInt("scopeToggle", 0);
                getSens = 1f;
                UnityEngine.PlayerPrefs.SetFloat("mouseSensitivity", 1f);
            }
            GUILayout.FlexibleSpace();
            var toggleScope = UnityEngine.GUILayout.Toggle(bolScope, "Scope Toggle", new UnityEngine.GUILayoutOption[] {});
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.Label((("Mouse Sensitivity ") + ("(") + getSens.ToString("f2") + (")")), new UnityEngine.GUILayoutOption[] {});
            // Sensitivity ranges from 0.05 to 2 and is written to PlayerPrefs on every pass,
            // changed or not.
            getSens = UnityEngine.GUILayout.HorizontalSlider(getSens, 0.05f, 2f, new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(75))});
            UnityEngine.PlayerPrefs.SetFloat("mouseSensitivity", getSens);
            GUILayout.FlexibleSpace();
            // The scope preference is written only when the toggle actually flips.
            if (toggleScope != bolScope)
            {
                bolScope = toggleScope;
                if (bolScope)
                {
                    UnityEngine.PlayerPrefs.SetInt("scopeToggle", 1);
                }
                else
                {
                    UnityEngine.PlayerPrefs.SetInt("scopeToggle", 0);
                }
            }
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.BeginHorizontal(guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.MinHeight(125))});
            UnityEngine.GUILayout.BeginVertical();
            // The key lists are display only: each TextField's return value is discarded, so the
            // shown keys cannot be edited.
            UnityEngine.GUILayout.Label("Movement", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            movementScroll = UnityEngine.GUILayout.BeginScrollView(movementScroll, false, false, guiSkin.GetStyle("horizontalscrollbar"), guiSkin.GetStyle("verticalscrollbar"), guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(200)), (UnityEngine.GUILayout.Height(125))});
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.Label("Left", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Right", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Forward", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Backward", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Sprint", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Jump", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Crouch", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Swap Camera Left", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Swap Camera Right", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Use", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.TextField("A", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("D", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("W", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("S", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("Shift", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("Space", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("C", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("Q", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("E", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("F", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.EndScrollView();
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.Label("Combat", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            combatScroll = UnityEngine.GUILayout.BeginScrollView(combatScroll, false, false, guiSkin.GetStyle("horizontalscrollbar"), guiSkin.GetStyle("verticalscrollbar"), guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(200)), (UnityEngine.GUILayout.Height(125))});
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.Label("Shoot", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Scope", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Melee", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Reload", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Select Primary", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Select Secondary", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Select Equipment", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.TextField("Mouse 1", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("Mouse 2", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("V", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("R", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("1", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("2", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("3", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.EndScrollView();
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.Label("Misc.", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            miscScroll = UnityEngine.GUILayout.BeginScrollView(miscScroll, false, false, guiSkin.GetStyle("horizontalscrollbar"), guiSkin.GetStyle("verticalscrollbar"), guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(200)), (UnityEngine.GUILayout.Height(125))});
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.Label("Toggle First Person", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Show Scoreboard", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Show Options (In Game)", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Chat", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Chat (All)", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.Label("Chat (Team)", guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.TextField("X", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("Tab", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("O", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("Enter", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("T", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.TextField("Y", guiSkin.customStyles[25], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.EndScrollView();
            UnityEngine.GUILayout.EndVertical();
            UnityEngine.GUILayout.EndHorizontal();
        }
        else if (this.optionType == OptionType.Audio)
        {
            // Audio tab: one slider for the global listener volume, 0 to 1.
            UnityEngine.GUILayout.BeginHorizontal(guiSkin.GetStyle("Box"), new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Height(125))});
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();
            // A volume of 0.456 shows as 45%, because the percentage is floored.
            UnityEngine.GUILayout.Label((("Volume ") + (UnityEngine.Mathf.Floor(UnityEngine.AudioListener.volume * 100)) + ("%")), guiSkin.customStyles[3], new UnityEngine.GUILayoutOption[] {});
            UnityEngine.AudioListener.volume = UnityEngine.GUILayout.HorizontalSlider(UnityEngine.AudioListener.volume, 0, 1, new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(120))});
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndHorizontal();
        }
        UnityEngine.GUILayout.FlexibleSpace();
        // An invalid name shows a greyed Save and Close in custom style 23, so the window cannot
        // be closed with a bad name.
        if (optionNameChangeInvalid)
        {
            UnityEngine.GUILayout.Button("Save and Close", guiSkin.customStyles[23], new UnityEngine.GUILayoutOption[] {});
        }
        else if (UnityEngine.GUILayout.Button("Save and Close", new UnityEngine.GUILayoutOption[] {}))
        {
            // A changed name is passed to the page's ChangeName function; an unchanged one is
            // simply written back.
            if (ButtonControl.displayName != previousName)
            {
                UnityEngine.Application.ExternalCall("ChangeName", new System.Object[] {
          ButtonControl.displayName});
            }
            else
            {
                ButtonControl.displayName = previousName;
            }
            optionNameChangeInvalid = false;
            // The graphics options are applied again on close, then the window shuts.
            _QualityControl.ApplyOptions(ccc, fxaa, vignetting, ssao, _QualityControl.enableShadows, UnityEngine.QualitySettings.shadowDistance, UnityEngine.QualitySettings.shadowCascades, _QualityControl.enableAF, false);
            screenType = ScreenType.None;
            postProcessControl.Model(false);
        }
        GUILayout.FlexibleSpace();
        // Keeps the options window centred at its current fitted size.
        oRect.x = UnityEngine.Screen.width / 2 - oRect.width / 2;
        oRect.y = UnityEngine.Screen.height / 2 - oRect.height / 2;
    }
    /// <summary>
    /// The upgrade screen's content comes from PlayerUpgrades.PsudoOnGUI; this window only sizes it
    /// to the screen height minus 10 and centres it, leaving 5 pixels above and below.
    /// </summary>
    public virtual void  PlayerUpgradeWindow(System.Int32 windowID)
    {
        playerUpgrades.PsudoOnGUI();
        uRect.height = UnityEngine.Screen.height - 10;
        uRect.x = UnityEngine.Screen.width / 2 - uRect.width / 2;
        uRect.y = UnityEngine.Screen.height / 2 - uRect.height / 2;
    }
    /// <summary>
    /// Loading bar whose width follows progress: at 0.5 the box is 90 of 180 pixels wide and reads
    /// "50%".
    /// </summary>
    public virtual void LoadingMapWindow(int windowID)
    {
        UnityEngine.GUILayout.BeginVertical();
        UnityEngine.GUILayout.Space(5);
        UnityEngine.GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.Box((("") + (UnityEngine.Mathf.Floor(loadingPercent * 100)) + ("%")), guiSkin.customStyles[32], new UnityEngine.GUILayoutOption[] {(UnityEngine.GUILayout.Width(180 * loadingPercent))});
        GUILayout.FlexibleSpace();
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.EndVertical();
        lRect.x = UnityEngine.Screen.width / 2 - lRect.width / 2;
        lRect.y = UnityEngine.Screen.height / 2 - lRect.height / 2;
    }
    /// <summary>
    /// Decides whether a room row is listed from the Show Empty and Show Full toggles and the
    /// game-type toggles; rooms that are neither empty nor full depend only on the game type.
    /// </summary>
    public virtual System.Boolean CheckFilters(System.String gameType, System.Int32 playerCount, System.Int32 maxPlayers)
    {
        // With both toggles on, fullness is not checked at all.
        if (emptyFilter && fullFilter && CheckGameTypes(gameType))
        {
            return true;
        }
        else
        {
            // An empty room is listed only when Show Empty is on, and then its game type decides.
            if (emptyFilter)
            {
                if (playerCount == 0)
                {
                    if (CheckGameTypes(gameType))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (playerCount == 0)
                {
                    return false;
                }
            }
            // Example: with Show Full on, an 8/8 TeamDeathmatch room passes the empty test (8 is
            // not 0), is full, and is listed when the team deathmatch toggle is on.
            if (fullFilter)
            {
                if (playerCount == maxPlayers)
                {
                    if (CheckGameTypes(gameType))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (playerCount == maxPlayers)
                {
                    return false;
                }
            }
            // Rooms that are neither empty nor full reach this point, and their game type alone
            // decides.
            return CheckGameTypes(gameType);
        }
    }
    /// <summary>
    /// Joins a room by first downloading the map bundle and then asking Photon to join. If neither
    /// OnJoinedRoom nor a success follows within about five seconds after the download,
    /// DidntJoinRoom takes over.
    /// </summary>
    public virtual System.Collections.IEnumerator StreamAndJoinRoom(System.String room)
    {
        // Calls the page function buildAdAuto before loading starts; unlike the create path this
        // call is made in the editor too.
        UnityEngine.Application.ExternalCall("buildAdAuto", new System.Object[] {});
        // connecting shows the loading window and keeps SpinLoader(WWW) running; joinedRoom is
        // cleared so an earlier join cannot count.
        connecting = true;
        joinedRoom = false;
        Debug.Log((((room) + ("... on map ")) + (mapToPlay)));
        // Waits one frame so the loading window is drawn before the download begins.
        yield return null;
        // The bundle file is named after mapToPlay with the .unity3d extension, so mapToPlay must
        // already be set by the browser or quick play.
        var download = new UnityEngine.WWW((("http://assets.game-portal.example/v1/") + (mapToPlay)) + (".unity3d"));
        // Tracks this download's progress for the loading bar and clears connecting once it
        // reaches 100%.
        StartCoroutine_Auto(SpinLoader(download));
        yield return download;
        // A failed download shows the error and stops; no join is attempted.
        if (download.error != null)
        {
            Debug.LogError(download.error);
            this.CreateError(System.String.Empty + download.error);
            yield break;
        }
        bundle = download.assetBundle;
        PhotonNetwork.JoinRoom(room);
        Debug.Log("Attempted To Join Room");
        // Waits for connecting to clear, which SpinLoader(WWW) does when the download completes.
        while (connecting)
        {
            yield return null;
        }
        // Five more seconds for Photon to report the join; OnJoinedRoom sets joinedRoom and so
        // prevents the fallback.
        yield return new UnityEngine.WaitForSeconds(5);
        if (!joinedRoom)
        {
            DidntJoinRoom();
        }
    }
    /// <summary>
    /// Creates a room the same way a join starts: download the bundle, then send the create
    /// request. Success continues in OnCreatedRoom and failure in OnPhotonCreateGameFailed.
    /// </summary>
    public virtual System.Collections.IEnumerator StreamAndCreateRoom(System.String room)
    {
        if (!UnityEngine.Application.isEditor)
        {
            UnityEngine.Application.ExternalCall("buildAdAuto", new System.Object[] {});
        }
        connecting = true;
        Debug.Log((((room) + ("... on map ")) + (mapToPlay)));
        yield return null;
        var download = new UnityEngine.WWW(("http://assets.game-portal.example/v1/") + (mapToPlay) + (".unity3d"));
        StartCoroutine_Auto(SpinLoader(download));
        yield return download;
        if (download.error != null)
        {
            Debug.LogError(download.error);
            this.CreateError(download.error);
            yield break;
        }
        bundle = download.assetBundle;
        // Room properties other clients read from the lobby list: the browser and quick play need
        // mapName and gameType, and the password prompt reads password.
        var createServerStuff = new System.Collections.Hashtable();
        createServerStuff.Add("mapName", gameRules.mapName);
        createServerStuff.Add("gameType", gameRules._gameType.ToString());
        // Both timers start at the full round length, for example 3 minutes gives 180 seconds.
        createServerStuff.Add("totalGameSeconds", (gameRules.roundMinutes * 60));
        createServerStuff.Add("currentGameSeconds", (gameRules.roundMinutes * 60));
        createServerStuff.Add("password", password);
        createServerStuff.Add("autoBalance", gameRules.canAutoBalance);
        // Listing all six keys as lobby properties is what makes them appear in GetRoomList's
        // customProperties for other players.
        var toArray = new System.String[] {
            "mapName",
            "gameType",
            "totalGameSeconds",
            "currentGameSeconds",
            "password",
            "autoBalance"};
        // Creates a visible, open room limited to GameRules.playerLimit players.
        PhotonNetwork.CreateRoom(room, true, true, gameRules.playerLimit, createServerStuff, toArray);
    }
    /// <summary>
    /// Returns the filter toggle for a game-type string as produced by GameType.ToString, for
    /// example "TeamDeathmatch"; an unknown string returns false, which hides the room.
    /// </summary>
    public virtual System.Boolean CheckGameTypes(System.String gameType)
    {
        return (string.Equals(gameType, ("Deathmatch")) ? dmFilter : string.Equals(gameType, ("TeamDeathmatch")) ? tdmFilter : string.Equals(gameType, ("CaptureTheFlag")) ? ctfFilter : string.Equals(gameType, ("SearchAndDestroy")) ? sdFilter : string.Equals(gameType, ("LastManStanding")) ? lmsFilter : string.Equals(gameType, ("Zombies")) ? zombiesFilter : false);
    }
    /// <summary>
    /// Photon callback for a successful join: it hides the main window, marks the join so the
    /// five-second fallback is skipped, and moves to the map.
    /// </summary>
    public virtual void  OnJoinedRoom()
    {
        screenType = ScreenType.None;
        joinedRoom = true;
        StartCoroutine(MoveToGameScene());
    }
    /// <summary>
    /// Photon callback after this client created a room; connecting keeps the loading window up
    /// while the scene change starts.
    /// </summary>
    public virtual void  OnCreatedRoom()
    {
        connecting = true;
        StartCoroutine(MoveToGameScene());
    }
    public virtual void  OnDisconnectedFromPhoton()
    {
        Debug.Log((("Disconnected from Photon.")));
    }
    /// <summary>
    /// Photon callback for a failed create: it clears the search and loading state and shows an
    /// error naming the room.
    /// </summary>
    public virtual void  OnPhotonCreateGameFailed()
    {
        searching = false;
        connecting = false;
        postProcessControl.Model(false);
        this.CreateError((("Failed to create game ") + (roomName) + (". (Is there a server already hosted with that name?)")));
    }
    /// <summary>
    /// Runs when a join was not confirmed in time. It checks whether the selected room still
    /// exists: if so the room is taken to have filled; if not, the client recreates it under the
    /// same name with the settings copied from the selection.
    /// </summary>
    public virtual void  DidntJoinRoom()
    {
        var serverStillHosted = false;
        searching = false;
        connecting = false;
        postProcessControl.Model(false);
        var roomIndex = 0;
        RoomInfo[] roomListArray = PhotonNetwork.GetRoomList();
        var roomListLength = roomListArray.Length;
        // Linear scan of the current room list for the selected name.
        while (roomIndex < roomListLength)
        {
            if (roomListArray[roomIndex].name == selectedServer)
            {
                serverStillHosted = true;
            }
            roomIndex++;
        }
        if (serverStillHosted)
        {
            Debug.Log((("Room filled while joining")));
            CreateError("Room filled while loading, please try again.");
            screenType = ScreenType.None;
        }
        else
        {
            // The recreated room reuses the map, game type and round length in GameRules plus the
            // password and auto-balance copied when the room was selected. The bundle is already
            // downloaded, so success goes straight through OnCreatedRoom.
            Debug.Log((("Room destroyed while loading, hosting new game")));
            var createServerStuff = new System.Collections.Hashtable();
            createServerStuff.Add("mapName", gameRules.mapName);
            createServerStuff.Add("gameType", gameRules._gameType.ToString());
            createServerStuff.Add("totalGameSeconds", (gameRules.roundMinutes * 60));
            createServerStuff.Add("currentGameSeconds", (gameRules.roundMinutes * 60));
            createServerStuff.Add("password", selectedServerPassword);
            Debug.Log(("'Selected Server Password' set: ") + (selectedServerPassword != System.String.Empty));
            createServerStuff.Add("autoBalance", selectedServerAutoBalance);
            var toArray = new System.String[] {
                "mapName",
                "gameType",
                "totalGameSeconds",
                "currentGameSeconds",
                "password",
                "autoBalance"};
            // Same visibility, open state and lobby keys as a normal create.
            PhotonNetwork.CreateRoom(selectedServer, true, true, gameRules.playerLimit, createServerStuff, toArray);
        }
    }
    public virtual void  OnFailedToConnectToPhoton()
    {
    }
    /// <summary>
    /// Hands the downloaded bundle to GameRules, waits until Photon reports a current room, pauses
    /// Photon message handling and loads the scene named by mapToPlay.
    /// </summary>
    public virtual System.Collections.IEnumerator MoveToGameScene()
    {
        // The bundle is passed on before loading, while this component still exists.
        gameRules.mapBundle = bundle;
        // Yields one frame at a time until Photon has a current room.
        while (ReferenceEquals(PhotonNetwork.room, null))
        {
            yield return null;
        }
        // Stops Photon from processing incoming messages during the scene load; it stays off until
        // something sets it back to true.
        PhotonNetwork.isMessageQueueRunning = false;
        Debug.Log((("") + (mapToPlay)));
        // Only these exact names load a scene; any other mapToPlay leaves the menu loaded with
        // message handling paused.
        if (string.Equals(mapToPlay, ("ParkingGarage")))
        {
            UnityEngine.Application.LoadLevel("ParkingGarage");
        }
        else if (string.Equals(mapToPlay, ("MarketAlley")))
        {
            UnityEngine.Application.LoadLevel("MarketAlley");
        }
        else if (string.Equals(mapToPlay, ("Prison")))
        {
            UnityEngine.Application.LoadLevel("Prison");
        }
        else if (string.Equals(mapToPlay, ("AbandonedFactory")))
        {
            UnityEngine.Application.LoadLevel("AbandonedFactory");
        }
        else if (string.Equals(mapToPlay, ("LA_River")))
        {
            UnityEngine.Application.LoadLevel("LA_River");
        }
        else if (string.Equals(mapToPlay, ("The_Dock")))
        {
            UnityEngine.Application.LoadLevel("The_Dock");
        }
        else if (string.Equals(mapToPlay, ("Zombies")))
        {
            UnityEngine.Application.LoadLevel("Zombies");
        }
    }
    /// <summary>
    /// Animates the quick play spinner while searching or connecting, wrapping the frame index back
    /// to 0 past the last texture.
    /// </summary>
    public virtual System.Collections.IEnumerator SpinLoader()
    {
        while (searching == true || connecting == true)
        {
            loadingIndex = (loadingIndex + 1);
            if (loadingIndex > loading.Length - 1)
            {
                loadingIndex = 0;
            }
            // Waits about five frames at the current frame rate: at 60 fps, deltaTime near 0.0167
            // gives roughly 0.083 s per frame of animation.
            yield return new UnityEngine.WaitForSeconds(UnityEngine.Time.deltaTime * 5);
        }
    }
    /// <summary>
    /// Copies a download's progress into loadingPercent at the same pacing until it reaches 1 or
    /// the menu stops searching and connecting.
    /// </summary>
    public virtual System.Collections.IEnumerator SpinLoader(UnityEngine.WWW monitorWWW)
    {
        while (searching || connecting)
        {
            loadingPercent = monitorWWW.progress;
            // Stops as soon as the download reports 100%.
            if (loadingPercent == 1)
            {
                break;
            }
            yield return new UnityEngine.WaitForSeconds(UnityEngine.Time.deltaTime * 5);
        }
        // Clearing connecting hides the loading window and lets StreamAndJoinRoom move on to its
        // five-second wait.
        this.connecting = false;
    }
    /// <summary>
    /// Shows the new-player name prompt on the next GUI pass.
    /// </summary>
    public virtual void  AskForNewName()
    {
        needName = true;
    }
    /// <summary>
    /// Keeps only characters that parse as an integer on their own, so "1a2" becomes "12" and "-5"
    /// becomes "5"; an empty input returns an empty string.
    /// </summary>
    public virtual System.String StripNonNumerics(System.String inputString)
    {
        System.String returnStr = System.String.Empty;
        var index = 0;
        while (index < inputString.Length)
        {
            var subStr = inputString.Substring(index, 1);
            var digit = default(System.Int32);
            if (System.Int32.TryParse(subStr, out digit))
            {
                returnStr = (returnStr) + (subStr);
            }
            index++;
        }
        return (returnStr);
    }
    /// <summary>
    /// Sets disableClicks for 0.4 s, the same window the double-click test uses.
    /// </summary>
    public virtual System.Collections.IEnumerator LockClicks()
    {
        this.disableClicks = true;
        yield return new UnityEngine.WaitForSeconds(0.4f);
        this.disableClicks = false;
    }
    public virtual void  Main()
    {
    }
}
