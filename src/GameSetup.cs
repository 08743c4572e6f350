/*
 * Sets up a networked Photon match scene and keeps each client's scoreboard and team counts in
 * step. Awake first hides every capture-the-flag and search-and-destroy object, then
 * ApplyGameTypeChanges turns on only those for the room's gameType; on the master client it also
 * starts the round timer and publishes the room's map, mode and clock. The scoreboard is rebuilt
 * by RPC: AskForAllPlayers clears the lists on every client, and each client then broadcasts
 * GetPlayer, which registers the player and counts each name once per team. Spawn places the local
 * avatar at a random allowed spawn point, using those team counts when the team is auto-assigned.
 * The rest handles host changes, leavers, kicks and streaming in a new map.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class GameSetup : MonoBehaviour {
    /// <summary>
    /// Static, so other code can read the local player's team without a reference; Awake sets it to
    /// -1 and Spawn later sets it to 1 or 2.
    /// </summary>
    [System.NonSerialized]
    public static int team;
    /// <summary>
    /// The local player's networked avatar from the last Spawn; while it is set, the next Spawn
    /// first destroys this player's networked objects.
    /// </summary>
    [System.NonSerialized]
    public static GameObject localRef;
    public Flag marineFlag;
    public Flag insurgentFlag;
    public GameObject[] CTFObjects;
    public GameObject[] SDObjects;
    public Objective marineCom;
    public Objective insurgentCom;
    public PlayerNode[] playerList;
    /// <summary>
    /// Growable backing list for the scoreboard; every add or remove copies it into playerList, so
    /// the two must always change together.
    /// </summary>
    public Array dynamicList = new Array();
    /// <summary>
    /// Counted only through GetPlayer and lowered in RemoveNode; Spawn's auto-assign compares these
    /// two totals.
    /// </summary>
    public int totalMarines;
    public int totalInsurgents;
    /// <summary>
    /// Names already added to the team totals since the last AskForAllPlayers, mapped to the team
    /// they were counted under.
    /// </summary>
    private Hashtable countedPlayers = new Hashtable();
    public PlayerControl playerControl;
    public PlayerWeapons playerWeapons;
    private _QualityControl qualityControl;
    private ScoreTracker scoreTracker;
    public PhotonView photonView;
    private Transform myTransform;
    private PlayerGUI playerGUI;
    private GameRules gameRules;
    /// <summary>
    /// The local player's kills, deaths, objectivePoints and team, pushed to the Photon player's
    /// custom properties, where AskForPlayers and AskForAllPlayers read them back.
    /// </summary>
    public Hashtable playerStats;
    public int maxPlayers;
    public ZombieManager zombieManager;
    /// <summary>
    /// Cleared by the DoneLoadingMap RPC; StreamAndLoadMap will not load the new scene while it is
    /// true.
    /// </summary>
    private bool waitingForHostToLoadNewMap = true;
    /// <summary>
    /// Sorts playerList in place with ScoreboardKillsDesc; dynamicList keeps its own order, so the
    /// next add or remove rebuilds playerList and drops this sort.
    /// </summary>
    public virtual void KillsDesc ()
    {
        ScoreboardKillsDesc compareKills = new ScoreboardKillsDesc();
        System.Array.Sort(playerList, compareKills);
    }

    public virtual void Awake ()
    {
        // There is no return here, so the rest of Awake still runs after the menu scene is
        // requested.
        if (!PhotonNetwork.connected)
            Application.LoadLevel(1);
        // StreamAndLoadMap pauses the message queue before loading a map; turning it back on here
        // lets the new scene receive buffered RPCs.
        PhotonNetwork.isMessageQueueRunning = true;
        scoreTracker = (ScoreTracker)GetComponent(typeof(ScoreTracker));
        // All setup below needs the Rules object; without it Awake returns early and gameRules,
        // playerGUI and the other references stay unset. QualityControl is assumed to exist
        // whenever Rules does.
        if (GameObject.Find("Rules") != null)
        {
            qualityControl = (_QualityControl)GameObject.Find("QualityControl").GetComponent(typeof(_QualityControl));
            gameRules = (GameRules)GameObject.Find("Rules").GetComponent(typeof(GameRules));
            photonView = PhotonView.Get(this);
            // One slot of the room's maximum is left out of this count.
            maxPlayers = PhotonNetwork.room.maxPlayers - 1;
            if (marineFlag != null)
                marineFlag.gameObject.SetActiveRecursively(false);
            if (insurgentFlag != null)
                insurgentFlag.gameObject.SetActiveRecursively(false);
            // Null entries are skipped here, while the SDObjects loop below expects every entry to
            // be set.
            for (int i = 0; i < CTFObjects.Length; i++)
            {
                if (CTFObjects[i] == null)
                {
                    continue;
                }
                CTFObjects[i].gameObject.active = false;
            }
            if (marineCom != null)
                marineCom.gameObject.SetActiveRecursively(false);
            if (insurgentCom != null)
                insurgentCom.gameObject.SetActiveRecursively(false);
            for (int i = 0; i < SDObjects.Length; i++)
                SDObjects[i].gameObject.active = false;
        }
        else
        {
            return;
        }
        playerGUI = (PlayerGUI)GetComponent(typeof(PlayerGUI));
        myTransform = (Transform)GetComponent(typeof(Transform));
        gameRules.LoadedLevel();
        qualityControl.LoadedLevel();
        // -1 means no team chosen yet; Spawn assigns the real team.
        team = -1;
        // Only the master client runs the clock: Last Man Stanading uses a round countdown, every
        // other mode the local timer. Both second counts start at the full round, e.g. 10 minutes
        // gives 600.
        if (PhotonNetwork.isMasterClient)
        {
            if (gameRules._gameType == GameType.LastManStanding)
                gameRules.StartCoroutine(gameRules.StartRoundCountdown());
            else
                gameRules.StartCoroutine(gameRules.CountdownLocalTimer());
            Hashtable optionalCustomProperties = new Hashtable();
            optionalCustomProperties.Add("mapName", gameRules.mapName);
            optionalCustomProperties.Add("gameType", gameRules._gameType.ToString());
            optionalCustomProperties.Add("totalGameSeconds", gameRules.roundMinutes * 60);
            optionalCustomProperties.Add("currentGameSeconds", gameRules.roundMinutes * 60);
            PhotonNetwork.room.SetCustomProperties(optionalCustomProperties);
        }
        // Every player starts at zero with team -1, the value that counts toward neither team
        // total.
        playerStats = new Hashtable();
        playerStats.Add("kills", 0);
        playerStats.Add("deaths", 0);
        playerStats.Add("objectivePoints", 0);
        playerStats.Add("team", -1);
        PhotonNetwork.player.SetCustomProperties(playerStats);
        // The room must carry an autoBalance property; its string form is compared with "True",
        // the text a true bool gives.
        if (PhotonNetwork.room.customProperties["autoBalance"].ToString() == "True")
            gameRules.canAutoBalance = true;
        else
            gameRules.canAutoBalance = false;
        // Runs after the disabling above, so only the current mode's objects end up active.
        ApplyGameTypeChanges();
        // Auto-balance runs on the master client only, and only when the room permits it and the
        // rules enable it; OnMasterClientSwitched starts it again on a new host.
        if (PhotonNetwork.isMasterClient && gameRules.canAutoBalance && gameRules.autoBalance)
            StartCoroutine(gameRules.AutoBalanceUpdate());
        if (gameRules._gameType == GameType.Zombies)
            ZombiesAwake();
    }

    public virtual void ZombiesAwake ()
    {
        zombieManager = (ZombieManager)GetComponent(typeof(ZombieManager));
        zombieManager.StartZombies();
    }

    /// <summary>
    /// Gives the rules object the given PhotonView id so RPCs sent through gameRules.photonView
    /// reach the same object on every client.
    /// </summary>
    [RPC()]
    public virtual void SetRulesViewID (PhotonViewID id)
    {
        ((PhotonView)gameRules.GetComponent(typeof(PhotonView))).viewID = id;
    }

    /// <summary>
    /// Waits a second after the scene starts, then asks every client, this one included, to rebuild
    /// its player list from scratch.
    /// </summary>
    public virtual System.Collections.IEnumerator Start ()
    {
        yield return new WaitForSeconds(1.0f);
        photonView.RPC("AskForAllPlayers", PhotonTargets.All, false);
        yield break;
    }

    /// <summary>
    /// Same starting values as Awake; StartWaitForHost calls this before returning to the menu.
    /// </summary>
    public virtual void ResetStats ()
    {
        playerStats = new Hashtable();
        playerStats.Add("kills", 0);
        playerStats.Add("deaths", 0);
        playerStats.Add("objectivePoints", 0);
        playerStats.Add("team", -1);
        PhotonNetwork.player.SetCustomProperties(playerStats);
    }

    /// <summary>
    /// Replies to the asker alone; kills, deaths and objectivePoints travel packed into a Vector3
    /// as x, y and z, and RegisterPlayer casts them back to int.
    /// </summary>
    [RPC()]
    public virtual void AskForPlayers (PhotonMessageInfo info)
    {
        Debug.Log("Asking for other players");
        photonView.RPC("GetPlayer", info.sender, PhotonNetwork.playerName, PhotonNetwork.player.customProperties["team"], new Vector3(System.Convert.ToSingle(PhotonNetwork.player.customProperties["kills"]), System.Convert.ToSingle(PhotonNetwork.player.customProperties["deaths"]), System.Convert.ToSingle(PhotonNetwork.player.customProperties["objectivePoints"])));
    }

    /// <summary>
    /// Empties the list and counters on the receiving client, then broadcasts this client's own
    /// entry to all, so once every client has answered each list holds everyone again.
    /// </summary>
    [RPC()]
    public virtual void AskForAllPlayers (bool newHost)
    {
        playerList = new PlayerNode[0];
        dynamicList = new Array();
        countedPlayers = new Hashtable();
        totalMarines = 0;
        totalInsurgents = 0;
        photonView.RPC("GetPlayer", PhotonTargets.All, PhotonNetwork.playerName, PhotonNetwork.player.customProperties["team"], new Vector3(System.Convert.ToSingle(PhotonNetwork.player.customProperties["kills"]), System.Convert.ToSingle(PhotonNetwork.player.customProperties["deaths"]), System.Convert.ToSingle(PhotonNetwork.player.customProperties["objectivePoints"])));
    }

    /// <summary>
    /// Registration is a coroutine that finishes later, while the team totals below change at once.
    /// </summary>
    [RPC()]
    public virtual void GetPlayer (string name, int team, Vector3 stats)
    {
        Debug.LogError(name);
        StartCoroutine(RegisterPlayer(name, team, stats));
        scoreTracker.StartCoroutine(scoreTracker.ComputeTeamStats());
        // Recounts asked for close together are each answered; a player is counted once.
        if (countedPlayers.ContainsKey(name))
            return;
        countedPlayers[name] = team;
        // Team 0 (Deathmatch and Last Man Standing) and -1 are recorded as counted but raise
        // neither total.
        if (team == 1)
            totalMarines++;
        else if (team == 2)
            totalInsurgents++;
    }

    /// <summary>
    /// The room's gameType string is handed to GameTypeSet first, and every check below uses the
    /// result. The flags, comms and every array entry are used without null checks, so the active
    /// mode's objects must all be assigned.
    /// </summary>
    public virtual void ApplyGameTypeChanges ()
    {
        Debug.Log(PhotonNetwork.room.customProperties["gameType"].ToString());
        gameRules.GameTypeSet(PhotonNetwork.room.customProperties["gameType"].ToString());
        if (gameRules._gameType == GameType.CaptureTheFlag)
        {
            marineFlag.gameObject.SetActiveRecursively(true);
            insurgentFlag.gameObject.SetActiveRecursively(true);
            for (int i = 0; i < CTFObjects.Length; i++)
                CTFObjects[i].gameObject.active = true;
        }
        if (gameRules._gameType == GameType.SearchAndDestroy)
        {
            marineCom.gameObject.SetActiveRecursively(true);
            insurgentCom.gameObject.SetActiveRecursively(true);
            for (int i = 0; i < SDObjects.Length; i++)
                SDObjects[i].gameObject.active = true;
        }
        // Builds the scoreboard name from the mode, e.g. CaptureTheFlag gives
        // "CaptureTheFlagScoreboard".
        playerGUI.gameTypeScoreboard = string.Empty + gameRules._gameType + "Scoreboard";
    }

    /// <summary>
    /// Only scene index 1 has a display name; any other index returns null.
    /// </summary>
    public virtual string LevelNumberToString ()
    {
        if (Application.loadedLevel == 1)
        {
            return "Market Alley";
        } else
        {
            return null;
        }
    }

    /// <summary>
    /// Adds a bot node with zero stats unless the name is already listed; bots are not added to the
    /// team totals. Deathmatch and Last Man Standing force team 0.
    /// </summary>
    [RPC()]
    public virtual void RegisterAI (string newName, int team)
    {
        if (!PlayerExsists(string.Empty + newName))
        {
            PlayerNode newPlayer = new PlayerNode();
            newPlayer.name = newName;
            if (gameRules._gameType == GameType.Deathmatch || gameRules._gameType == GameType.LastManStanding)
                newPlayer.team = 0;
            else
                newPlayer.team = team;
            newPlayer.kills = 0;
            newPlayer.deaths = 0;
            newPlayer.objectivePoints = 0;
            newPlayer.xp = 0;
            dynamicList.Push(newPlayer);
            playerList = (PlayerNode[])dynamicList.ToBuiltin(typeof(PlayerNode));
        }
    }

    /// <summary>
    /// Adds a player node after trying to find the player's in-scene object for its Health, or
    /// updates the team if the name is already listed.
    /// </summary>
    public virtual System.Collections.IEnumerator RegisterPlayer (string name, int team, Vector3 stats)
    {
        float attemptLimit = 10f;
        if (!PlayerExsists(name))
        {
            PlayerNode newPlayer = new PlayerNode();
            newPlayer.name = name;
            // Links the Photon player by name; if several share the name, the last match wins.
            foreach (PhotonPlayer pp in PhotonNetwork.playerList)
                if (pp.name == name)
                    newPlayer.player = pp;
            // Up to 10 polls, each after a random wait of 0 to 0.5 seconds, so roughly 5 seconds
            // at most; if the object never appears, health stays unset.
            for (int attempts = (int)attemptLimit; true; attempts--)
            {
                if (GameObject.Find(name) != null || attempts <= 0)
                {
                    if (GameObject.Find(name) != null)
                        newPlayer.health = (Health)GameObject.Find(name).GetComponent(typeof(Health));
                    break;
                }
                yield return new WaitForSeconds(UnityEngine.Random.value / 2f);
            }
            // Checked again because another RegisterPlayer for the same name, e.g. one from
            // GetPlayer and one from Spawn, may have added it during the waits.
            if (PlayerExsists(name))
                yield break;
            newPlayer.team = team;
            newPlayer.kills = (int)stats.x;
            newPlayer.deaths = (int)stats.y;
            newPlayer.objectivePoints = (int)stats.z;
            newPlayer.xp = 0;
            dynamicList.Push(newPlayer);
            playerList = (PlayerNode[])dynamicList.ToBuiltin(typeof(PlayerNode));
        }
        else
            UpdatePlayerTeam(name, team);
        yield break;
    }

    /// <summary>
    /// Changes the team of every node with that name; the team totals are left as they are.
    /// </summary>
    public virtual void UpdatePlayerTeam (string newName, int newTeam)
    {
        foreach (PlayerNode up in playerList)
        {
            if (newName == up.name)
                up.team = newTeam;
        }
    }

    /// <summary>
    /// Scans playerList rather than dynamicList, so both must already be in step; the log line is
    /// printed for every miss.
    /// </summary>
    public virtual bool PlayerExsists (string thisName)
    {
        int i = 0;
        for (; i < playerList.Length; i++)
            if (playerList[i].name == thisName)
                return true;
        Debug.Log(string.Empty + "No player in list by the name of " + thisName + ", adding now.");
        return false;
    }

    /// <summary>
    /// Only the client that became master acts: it resumes the timer, restarts auto-balance, and
    /// has every client rebuild its list.
    /// </summary>
    public virtual void OnMasterClientSwitched (PhotonPlayer player)
    {
        if (PhotonNetwork.player == player)
        {
            Debug.Log("*************************************");
            gameRules.ContinueTimer();
            if (gameRules.canAutoBalance && gameRules.autoBalance)
                StartCoroutine(gameRules.AutoBalanceUpdate());
            photonView.RPC("AskForAllPlayers", PhotonTargets.All, true);
            if (gameRules._gameType == GameType.Zombies)
                zombieManager.HostChanged();
        }
    }

    /// <summary>
    /// Closes the team picker and spectating and respawns the local player on the other team; with
    /// team -1 no spawn starts, but the chat message is still shown.
    /// </summary>
    [RPC()]
    public virtual void SwitchTeam ()
    {
        playerGUI.pickTeam = false;
        playerGUI.playerCamera.spectate = false;
        playerGUI.preview.ResetPreview();
        if (team == 1)
            StartCoroutine(Spawn(2));
        else
            if (team == 2)
                StartCoroutine(Spawn(1));
        playerGUI.ChatYouHaveBeenAutoBalanced();
    }

    /// <summary>
    /// t is 1 for marines, 2 for insurgents and 3 for auto-assign, which starts a new Spawn with
    /// the chosen team instead of spawning here.
    /// </summary>
    public virtual System.Collections.IEnumerator Spawn (int t)
    {
        int spawnNumber = 0;
        int classNumber;
        int randomTeam;
        PlayerControl[] players;
        if (gameRules)
        {
            if (localRef)
            {
                PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
                playerGUI.starting = true;
            }
            // Auto-assign leaves the static team alone until the nested Spawn sets it.
            if (t != 3)
                team = t;
            if (gameRules._gameType == GameType.Zombies)
                team = 1;
            // Picks a random spawn point each frame until one qualifies: open and on this team, or
            // open at all in Deathmatch and Last Man Standing. Auto-assign skips this, as it
            // spawns nothing itself.
            while (true)
            {
                if (t == 3)
                    break;
                spawnNumber = UnityEngine.Random.Range(0, gameRules.spawnPoints.Length);
                if (gameRules.spawnPoints[spawnNumber].team == team && gameRules.spawnPoints[spawnNumber].canSpawn || gameRules._gameType == GameType.Deathmatch && gameRules.spawnPoints[spawnNumber].canSpawn || gameRules._gameType == GameType.LastManStanding && gameRules.spawnPoints[spawnNumber].canSpawn)
                    break;
                Debug.Log("Looking For Spawn Point");
                yield return null;
            }
            // Range with int bounds excludes the top, so the class is 0 or 1.
            classNumber = UnityEngine.Random.Range(0, 2);
            if (gameRules._gameType == GameType.Deathmatch || gameRules._gameType == GameType.LastManStanding)
            {
                // In the free-for-all modes the prefab and static team still follow t, but the
                // published and registered team is 0.
                if (t == 1)
                {
                    localRef = PhotonNetwork.Instantiate(PlayerManager.marinePrefab[classNumber].name, gameRules.spawnPoints[spawnNumber].transform.position, gameRules.spawnPoints[spawnNumber].transform.rotation, 0);
                    playerGUI.StartCoroutine(playerGUI.WeaponSelect(localRef.transform, classNumber));
                    team = 1;
                    playerStats["team"] = 0;
                    StartCoroutine(RegisterPlayer(PhotonNetwork.playerName, 0, new Vector3(0f, 0f, 0f)));
                }
                else if (t == 2)
                {
                    localRef = PhotonNetwork.Instantiate(PlayerManager.insurgentPrefab[classNumber].name, gameRules.spawnPoints[spawnNumber].transform.position, gameRules.spawnPoints[spawnNumber].transform.rotation, 0);
                    playerGUI.StartCoroutine(playerGUI.WeaponSelect(localRef.transform, classNumber));
                    team = 2;
                    playerStats["team"] = 0;
                    StartCoroutine(RegisterPlayer(PhotonNetwork.playerName, 0, new Vector3(0f, 0f, 0f)));
                }
                else if (t == 3)
                {
                    // Joins the smaller side; e.g. 3 marines and 2 insurgents gives Spawn(2). On a
                    // tie, Range(1, 3) picks 1 or 2.
                    Debug.Log("Attempting Auto Assign");
                    if (totalMarines < totalInsurgents)
                    {
                        Debug.Log("Assigned To Marines");
                        StartCoroutine(Spawn(1));
                    }
                    else
                    {
                        if (totalInsurgents < totalMarines)
                        {
                            Debug.Log("Assigned To Insurgents");
                            StartCoroutine(Spawn(2));
                        }
                        else
                        {
                            randomTeam = UnityEngine.Random.Range(1, 3);
                            if (randomTeam == 3)
                            {
                                StartCoroutine(Spawn(3));
                                yield break;
                            }
                            else
                            {
                                Debug.Log(string.Empty + "Random team: " + randomTeam);
                                StartCoroutine(Spawn(randomTeam));
                            }
                        }
                    }
                }
            }
            else if (gameRules._gameType == GameType.TeamDeathmatch || gameRules._gameType == GameType.CaptureTheFlag || gameRules._gameType == GameType.SearchAndDestroy)
            {
                if (t == 1)
                {
                    localRef = PhotonNetwork.Instantiate(PlayerManager.marinePrefab[classNumber].name, gameRules.spawnPoints[spawnNumber].transform.position, gameRules.spawnPoints[spawnNumber].transform.rotation, 0);
                    playerGUI.StartCoroutine(playerGUI.WeaponSelect(localRef.transform, classNumber));
                    team = 1;
                    playerStats["team"] = 1;
                    StartCoroutine(RegisterPlayer(PhotonNetwork.playerName, team, new Vector3(0f, 0f, 0f)));
                }
                else if (t == 2)
                {
                    localRef = PhotonNetwork.Instantiate(PlayerManager.insurgentPrefab[classNumber].name, gameRules.spawnPoints[spawnNumber].transform.position, gameRules.spawnPoints[spawnNumber].transform.rotation, 0);
                    playerGUI.StartCoroutine(playerGUI.WeaponSelect(localRef.transform, classNumber));
                    team = 2;
                    playerStats["team"] = 2;
                    StartCoroutine(RegisterPlayer(PhotonNetwork.playerName, team, new Vector3(0f, 0f, 0f)));
                }
                else if (t == 3)
                {
                    Debug.Log("Attempting Auto Assign");
                    if (totalMarines < totalInsurgents)
                    {
                        Debug.Log("Assigned To Marines");
                        StartCoroutine(Spawn(1));
                    }
                    else
                    {
                        if (totalInsurgents < totalMarines)
                        {
                            Debug.Log("Assigned To Insurgents");
                            StartCoroutine(Spawn(2));
                        }
                        else
                        {
                            Debug.Log("Defaulted To Marines");
                            StartCoroutine(Spawn(1));
                        }
                    }
                }
            }
            else if (gameRules._gameType == GameType.Zombies)
                if (t == 1)
                {
                    localRef = PhotonNetwork.Instantiate(PlayerManager.marinePrefab[classNumber].name, gameRules.spawnPoints[spawnNumber].transform.position, gameRules.spawnPoints[spawnNumber].transform.rotation, 0);
                    playerGUI.StartCoroutine(playerGUI.WeaponSelect(localRef.transform, classNumber));
                    team = 1;
                    playerStats["team"] = 1;
                    StartCoroutine(RegisterPlayer(PhotonNetwork.playerName, team, new Vector3(0f, 0f, 0f)));
                }
                else if (t == 2)
                {
                    localRef = PhotonNetwork.Instantiate(PlayerManager.insurgentPrefab[classNumber].name, gameRules.spawnPoints[spawnNumber].transform.position, gameRules.spawnPoints[spawnNumber].transform.rotation, 0);
                    playerGUI.StartCoroutine(playerGUI.WeaponSelect(localRef.transform, classNumber));
                    team = 1;
                    playerStats["team"] = 1;
                    StartCoroutine(RegisterPlayer(PhotonNetwork.playerName, team, new Vector3(0f, 0f, 0f)));
                }
                else if (t == 3)
                {
                    Debug.Log("Attempting Auto Assign");
                    if (totalMarines < totalInsurgents)
                    {
                        Debug.Log("Assigned To Marines");
                        StartCoroutine(Spawn(1));
                    }
                    else
                    {
                        if (totalInsurgents < totalMarines)
                        {
                            Debug.Log("Assigned To Insurgents");
                            StartCoroutine(Spawn(2));
                        }
                        else
                        {
                            Debug.Log("Defaulted To Marines");
                            StartCoroutine(Spawn(1));
                        }
                    }
                }
            // Publishes the team chosen above; after an auto-assign the nested Spawn publishes
            // again once it has run.
            PhotonNetwork.player.SetCustomProperties(playerStats);
            // Refreshes name and team on every PlayerControl in the scene, not just the new one.
            players = (PlayerControl[])UnityEngine.Object.FindObjectsOfType(typeof(PlayerControl));
            foreach (PlayerControl control in players)
            {
                control.SetPlayerInfo(control.gameObject.name, control.team);
            }
        }
        yield break;
    }

    /// <summary>
    /// Destroys the rules and quality objects, waits each frame until Photon is neither connected
    /// nor disconnecting, then loads scene 1.
    /// </summary>
    public virtual System.Collections.IEnumerator OnDisconnectedFromPhoton ()
    {
        if (gameRules.gameObject)
            UnityEngine.Object.Destroy(gameRules.gameObject);
        if (qualityControl.gameObject)
            UnityEngine.Object.Destroy(qualityControl.gameObject);
        while (PhotonNetwork.connectionState == ConnectionState.Disconnecting || PhotonNetwork.connectionState == ConnectionState.Connected)
            yield return null;
        Application.LoadLevel(1);
        yield break;
    }

    public virtual void OnPhotonPlayerConnected (PhotonPlayer player)
    {
        playerGUI.PlayerJoin(player.name);
    }

    public virtual void OnPhotonPlayerDisconnected (PhotonPlayer player)
    {
        // Drops the leaver's node and lowers the team totals before the join/leave message is
        // shown.
        RemoveNode(player.name);
        playerGUI.PlayerLeave(player.name);
    }

    [RPC()]
    public virtual void ResetFlags ()
    {
        marineFlag.ReturnToBase(true);
        insurgentFlag.ReturnToBase(true);
    }

    /// <summary>
    /// Sent to a single player: it leaves the room, destroys the rules and quality objects and
    /// returns to scene 1.
    /// </summary>
    [RPC()]
    public virtual void KickPlayer ()
    {
        PhotonNetwork.LeaveRoom();
        UnityEngine.Object.Destroy(qualityControl.gameObject);
        UnityEngine.Object.Destroy(gameRules.gameObject);
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Removes the node with that name, rebuilds playerList and lowers the matching team total. The
    /// name stays in countedPlayers, so a rejoin under the same name is not counted again until the
    /// next AskForAllPlayers.
    /// </summary>
    public virtual void RemoveNode (string removeName)
    {
        int count = 0;
        int playerTeam = 0;
        PlayerNode pn;
        for (; count < dynamicList.length; count++)
        {
            pn = (PlayerNode)dynamicList[count];
            if (removeName == pn.name)
            {
                playerTeam = pn.team;
                dynamicList.RemoveAt(count);
                playerList = (PlayerNode[])dynamicList.ToBuiltin(typeof(PlayerNode));
                // Only the master reports a death, and only in a started Last Man Standing round
                // for a leaver with a team other than -1.
                if (gameRules.gameStarted && PhotonNetwork.isMasterClient && gameRules._gameType == GameType.LastManStanding && pn.team != -1)
                {
                    Debug.Log("Person Left While Playing LMS");
                    // Only a leaver whose body is still alive takes one from the living.
                    GameObject leaver = GameObject.Find(removeName);
                    if (leaver != null && ((Health)leaver.GetComponent(typeof(Health))).dead == false)
                        gameRules.photonView.RPC("LMSPersonDied", PhotonTargets.MasterClient);
                }
                else
                    Debug.Log(string.Empty + removeName + " disconnected.");
            }
        }
        // If no node matched, playerTeam stays 0 and neither total changes.
        if (playerTeam == 1)
            totalMarines--;
        else if (playerTeam == 2)
            totalInsurgents--;
    }

    /// <summary>
    /// Sent by the master once its map bundle is in; releases the wait in StreamAndLoadMap.
    /// </summary>
    [RPC()]
    public virtual void DoneLoadingMap ()
    {
        waitingForHostToLoadNewMap = false;
    }

    /// <summary>
    /// Counts down 30 seconds plus overRide in one-second steps, e.g. overRide 0 gives 30 ticks,
    /// then resets stats, frees the cursor, notifies the menu and returns to scene 1.
    /// </summary>
    public virtual System.Collections.IEnumerator StartWaitForHost (float overRide)
    {
        float waitForHostTime = 30f + overRide;
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            waitForHostTime -= 1.0f;
            if (waitForHostTime <= 0)
            {
                ResetStats();
                Screen.showCursor = true;
                Screen.lockCursor = false;
                gameRules.StartCoroutine(gameRules.TalkToMenu());
                UnityEngine.Object.Destroy(qualityControl.gameObject);
                yield return null;
                Application.LoadLevel(1);
            }
        }
    }

    /// <summary>
    /// Only the master runs the host timeout. The bundle is fetched by map name; on a download
    /// error it logs and stops, so no new scene loads.
    /// </summary>
    public virtual System.Collections.IEnumerator StreamAndLoadMap (float startTime, string map)
    {
        if (PhotonNetwork.isMasterClient)
            StartCoroutine(StartWaitForHost(0));
        WWW download = new WWW("http://maps.example/v1/" + map + ".unity3d");
        yield return download;
        Debug.Log(map);
        if (download.error != null)
        {
            Debug.LogError(download.error);
            yield break;
        }
        AssetBundle bundle = download.assetBundle;
        download.Dispose();
        gameRules.mapBundle = bundle;
        // The master broadcasts at once and again every second below, so clients that finish later
        // still get the signal.
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("DoneLoadingMap", PhotonTargets.All);
        // Waits until at least 10 seconds since startTime and the host has signalled; e.g.
        // startTime 100 and a download done at 104 wait until 110.
        while (Time.time - startTime < 10 || waitingForHostToLoadNewMap)
        {
            yield return new WaitForSeconds(1.0f);
            if (PhotonNetwork.isMasterClient)
                photonView.RPC("DoneLoadingMap", PhotonTargets.All);
        }
        // Clears buffered RPCs and pauses the message queue so no messages are handled while the
        // scene changes; Awake in the new scene restarts it.
        PhotonNetwork.RemoveRPCs();
        PhotonNetwork.isMessageQueueRunning = false;
        Application.LoadLevel(map);
        yield break;
    }

    public virtual void Main ()
    {
    }
}
