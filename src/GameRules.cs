/*
 * Runs a networked match over Photon: it sets the game mode, times the round, tracks how many
 * players are left alive, balances teams and decides the winner when the round ends. The object
 * survives level loads, and LoadedLevel must run after each map loads to reconnect it to the GUI,
 * score, setup and camera components the other methods use. Round time lives in the room's
 * currentGameSeconds property, so CountdownLocalTimer reads it, ticks it down each second and
 * writes it back, while RPCs tell the other clients. Last Man Standing first waits in
 * StartRoundCountdown for two players on a team, then counts living players, and LMSPersonDied
 * lowers that count until it reaches EndRound. EndRound runs on every client and picks the winner
 * text and camera target for each mode from the score totals and the player list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class GameRules : MonoBehaviour
{
    public Material zombieSkybox;
    /// <summary>
    /// When false, GameTypeSet never turns autoBalance on; team modes set it to true only if this
    /// flag allows it.
    /// </summary>
    public bool canAutoBalance;
    public bool autoBalance = true;
    public Spawnpoint[] spawnPoints;
    [NonSerialized]
    public static bool gameOver;
    public GameType _gameType;
    public int roundMinutes = 6;
    public int playerLimit = 14;
    /// <summary>
    /// Replaced by the room's currentGameSeconds value when a countdown starts, and by UpdateTime
    /// on receiving clients.
    /// </summary>
    public float roundTimeInSeconds = 100000f;
    public string mapName = string.Empty;
    public EndGameCamera endGameCamera;
    private PlayerCamera playerCamera;
    public PhotonView photonView;
    public PlayerGUI playerGUI;
    private PlayerHUD playerHud;
    private GameSetup gameSetup;
    private ScoreTracker scoreTracker;
    public Vector3 updatedStats = new Vector3();
    public bool waitingForStats = false;
    public AssetBundle mapBundle;
    /// <summary>
    /// Cached reference to the room's custom properties; the countdowns edit it and push it back
    /// with SetCustomProperties.
    /// </summary>
    public Hashtable h;
    /// <summary>
    /// Seconds left before a Last Man Standing round starts; LoadedLevel resets it to 10,
    /// StartRoundCountdown counts it down, and UpdateRountStartTime copies it to the other clients.
    /// </summary>
    public int roundStartCountdown = 10;
    /// <summary>
    /// Living players in a Last Man Standing round: StartRoundGame zeroes it, the round start
    /// recounts it, and LMSPersonDied lowers it.
    /// </summary>
    public int numberOfPeopleAlive = 0;
    /// <summary>
    /// True once ToggleGameStart has run; ContinueTimer uses it to choose between resuming the
    /// timer and waiting for players.
    /// </summary>
    public bool gameStarted = true;
    public int myPing = 0;
    public float lastGetPingTime = 0f;

    public void Awake()
    {
        photonView = PhotonView.Get(this);
        // Each client sets the same fixed view ID, so RPCs sent through this view reach the
        // matching GameRules on every peer.
        photonView.viewID = new PhotonViewID(200, null);
        // Keeps this object alive across map loads; LoadedLevel then rebinds its scene references.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        gameStarted = false;
    }

    public void Update()
    {
        // Any press of Fire1 or Fire2 calls the host page's afkChecker function through
        // ExternalCall.
        if (Input.GetButtonDown("Fire1") || Input.GetButtonDown("Fire2"))
        {
            Application.ExternalCall("afkChecker");
        }
    }

    /// <summary>
    /// Must run after each map load and before the timer, round or winner methods, because those
    /// use the components looked up here.
    /// </summary>
    public void LoadedLevel()
    {
        // Reassigns the same fixed view ID after the load and resumes Photon's incoming message
        // processing, so RPCs are dispatched again.
        photonView.viewID = new PhotonViewID(200, null);
        PhotonNetwork.isMessageQueueRunning = true;

        // Unload(false) frees the bundle but keeps the assets already loaded from it, such as the
        // map now in the scene.
        if (mapBundle) mapBundle.Unload(false);
        spawnPoints = ((Spawnpoint[])(UnityEngine.Object.FindObjectsOfType(typeof(Spawnpoint))));
        gameOver = false;
        // Requires a Global object holding PlayerGUI, ScoreTracker and GameSetup, and a main
        // camera holding PlayerCamera, PlayerHUD and EndGameCamera.
        playerGUI = ((PlayerGUI)(GameObject.Find("Global").GetComponent(typeof(PlayerGUI))));
        scoreTracker = ((ScoreTracker)(playerGUI.GetComponent(typeof(ScoreTracker))));
        gameSetup = ((GameSetup)(playerGUI.GetComponent(typeof(GameSetup))));
        playerCamera = ((PlayerCamera)(Camera.main.GetComponent(typeof(PlayerCamera))));
        playerHud = ((PlayerHUD)(playerCamera.GetComponent(typeof(PlayerHUD))));
        endGameCamera = ((EndGameCamera)(playerCamera.GetComponent(typeof(EndGameCamera))));
        endGameCamera.enabled = false;
        roundStartCountdown = 10;
        gameStarted = false;
    }

    /// <summary>
    /// Other modes start the timer directly. Last Man Standing starts it only if the round has
    /// already begun, and then rebroadcasts ToggleGameStart; otherwise it runs the pre-round
    /// countdown.
    /// </summary>
    public void ContinueTimer()
    {
        if (_gameType != GameType.LastManStanding)
        {
            StartCoroutine(CountdownLocalTimer());
        }
        else if (_gameType == GameType.LastManStanding && gameStarted)
        {
            StartCoroutine(CountdownLocalTimer());
            photonView.RPC("ToggleGameStart", PhotonTargets.AllBuffered);
        }
        else if (_gameType == GameType.LastManStanding && !gameStarted)
        {
            StartCoroutine(StartRoundCountdown());
        }
    }

    public IEnumerator StartRoundCountdown()
    {    
        gameStarted = false;
        int readyPlayers = 0;
        // Polls until at least two entries in the player list have a team other than -1; each
        // entry check yields a frame, so one pass over 6 players takes 6 frames.
        while (readyPlayers <= 1)
        {
            readyPlayers = 0;
            int i = 0;
            PlayerNode[] list = gameSetup.playerList;
            while (i < list.Length)
            {
                if (list[i].team != -1) readyPlayers++;
                yield return null;
                i++;
            }
            if (readyPlayers >= 2)
            {
                break;
            }
            yield return null;
        }
        h = PhotonNetwork.room.customProperties;
        // Reads the round length from the room property through the UnityScript parseInt builtin.
        roundTimeInSeconds = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseInt", new object[1] { h["currentGameSeconds"] }, typeof(MonoBehaviour)));
        PhotonNetwork.room.SetCustomProperties(h);
        // Counts down once per second and sends each new value to the other clients; from 10 this
        // takes about 10 seconds and ends at 0, or ends sooner if gameOver is set.
        while (!gameOver && Application.isPlaying && roundStartCountdown > 0)
        {
            roundStartCountdown--;
            photonView.RPC("UpdateRountStartTime", PhotonTargets.Others, roundStartCountdown);
            if (roundStartCountdown < 0)
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }
        StartCoroutine(CountdownLocalTimer());
        // StartRoundGame zeroes numberOfPeopleAlive wherever it runs; the loop below then adds one
        // for each room player whose team property is not -1.
        photonView.RPC("StartRoundGame", PhotonTargets.All);

        // The room's players, not the player list: each round-start spawn empties that for a recount.
        int j = 0;
        PhotonPlayer[] roomPlayers = PhotonNetwork.playerList;
        while (j < roomPlayers.Length)
        {
            if ((int)roomPlayers[j].customProperties["team"] != -1) numberOfPeopleAlive++;
            yield return null;
            j++;
        }
        // Buffered, so clients that join later also receive it and mark the game as started.
        photonView.RPC("ToggleGameStart", PhotonTargets.AllBuffered);
    }

    /// <summary>
    /// Shows a connection timeout on the menu: it waits frame by frame until a ButtonControl
    /// exists, sets its error text, then destroys this persistent object and leaves the room;
    /// Destroy takes effect at the end of the frame, so LeaveRoom still runs.
    /// </summary>
    public IEnumerator TalkToMenu()
    {
        Debug.Log("TalkToMenu()");
        while (!(ButtonControl)(FindObjectOfType(typeof(ButtonControl))))
        {
            Debug.Log("Can't find ButtonControl");
            yield return null;
        }
        Debug.Log("Found ButtonControl");
        ButtonControl buttonControl = (ButtonControl)(FindObjectOfType(typeof(ButtonControl)));
        buttonControl.displayErrors = "Connection timeout.";
        buttonControl.showError = true;
        Destroy(gameObject);
        PhotonNetwork.LeaveRoom();
    }

    [RPC]
    public void ToggleGameStart()
    {
        gameStarted = true;
    }

    [RPC]
    public void UpdateRountStartTime(int t)
    {
        roundStartCountdown = t;
    }

    [RPC]
    public void StartRoundGame()
    {
        Debug.Log("StartRoundGame");
        roundStartCountdown = 0;
        numberOfPeopleAlive = 0;
    }

    [RPC]
    public void LMSPersonDied()
    {
        // Each death lowers the count and pushes it to all clients; with 3 alive, two deaths bring
        // it to 1 and the buffered EndRound fires.
        numberOfPeopleAlive--;
        photonView.RPC("UpdateAlivePeople", PhotonTargets.All, numberOfPeopleAlive);
        if (numberOfPeopleAlive <= 1) photonView.RPC("EndRound", PhotonTargets.AllBuffered);
    }

    [RPC]
    public void UpdateAlivePeople(int peopleAlive)
    {
        numberOfPeopleAlive = peopleAlive;
    }

    /// <summary>
    /// Returns at the first node whose Health exists and is not dead; otherwise, including when the
    /// player list is empty, it ends the round for everyone.
    /// </summary>
    public void CheckForAlivePlayers()
    {
        PlayerNode[] array = gameSetup.playerList;
        for (int i = 0, length = array.Length; i < length; ++i)
        {
            PlayerNode element = array[i];
            if (element.health != null && !element.health.dead)
            {
                return;
            }
        }
        photonView.RPC("EndRound", PhotonTargets.All);
    }

    public IEnumerator CountdownLocalTimer()
    {
        // Zombies has no round clock, so the coroutine ends at once.
        if (_gameType == GameType.Zombies)
        {
            yield break;
        }
        h = PhotonNetwork.room.customProperties;
        roundTimeInSeconds = RuntimeServices.UnboxSingle(UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseInt", new object[1] { h["currentGameSeconds"] }, typeof(MonoBehaviour)));
        while (!gameOver && Application.isPlaying)
        {
            if (PhotonNetwork.room == null || _gameType == GameType.Zombies)
            {
                yield break;
            }
            // The HUD shows the value before the decrement; starting from 2, the ticks show 2, 1
            // and 0, and the round ends when the value reaches -1.
            playerHud.timer = roundTimeInSeconds;
            roundTimeInSeconds -= 1;
            // Writing the remaining time back to the room lets a later CountdownLocalTimer resume
            // from it instead of starting from the full length.
            h["currentGameSeconds"] = roundTimeInSeconds;
            PhotonNetwork.room.SetCustomProperties(h);
            photonView.RPC("UpdateTime", PhotonTargets.Others, roundTimeInSeconds);
            if (roundTimeInSeconds < 0)
            {
                // Resets the shared clock to the room's totalGameSeconds, so the next round reads
                // the full time.
                h["currentGameSeconds"] = h["totalGameSeconds"];
                PhotonNetwork.room.SetCustomProperties(h);
                photonView.RPC("EndRound", PhotonTargets.All);
                break;
            }
            yield return new WaitForSeconds(1);
        }
        yield break;
    }

    public IEnumerator AutoBalanceUpdate()
    {
        // Checks every 30 seconds and never exits on its own; it stops only when the coroutine is
        // stopped or this object is destroyed.
        while (true)
        {
            yield return new WaitForSeconds(30f);
            if (AreTeamsImbalanced())
            {
                StartAutoBalance();
            }
        }
    }

    public void StartAutoBalance()
    {
        Debug.Log("Auto Balance Started");

        //Broadcast a message is teams are imbalanced
        playerGUI.photonView.RPC("ChatTeamsAreImbalanced", PhotonTargets.All);

        // Moves at most one player per call, scanning the list from the end: the last team 1
        // player when Marines outnumber Insurgents, or the last team 2 player in the opposite
        // case; equal totals move nobody.
        if (gameSetup.totalMarines > gameSetup.totalInsurgents)
        {
            for (int j = gameSetup.playerList.Length; j-- > 0; )
            {
                if (gameSetup.playerList[j].team == 2)
                {
                    continue;
                }
                else if (gameSetup.playerList[j].team == 1)
                {
                    // The SwitchTeam RPC goes to the owner of the PhotonView on the scene object
                    // that carries the player's name.
                    gameSetup.photonView.RPC("SwitchTeam", ((PhotonView)(GameObject.Find(gameSetup.playerList[j].name).GetComponent(typeof(PhotonView)))).owner);
                    Debug.Log("Auto Balanced " + gameSetup.playerList[j].name);
                    break;
                }
            }
        }
        else if (gameSetup.totalInsurgents > gameSetup.totalMarines)
        {
            for (int k = gameSetup.playerList.Length; k-- > 0; )
            {
                if (gameSetup.playerList[k].team == 1)
                {
                    continue;
                }
                else if (gameSetup.playerList[k].team == 2)
                {
                    gameSetup.photonView.RPC("SwitchTeam", ((PhotonView)(GameObject.Find(gameSetup.playerList[k].name).GetComponent(typeof(PhotonView)))).owner);
                    Debug.Log("Auto Balanced " + gameSetup.playerList[k].name);
                    break;
                }
            }
        }
    }

    public bool AreTeamsImbalanced()
    {
        // A gap of two or more counts as imbalanced: 5 against 3 triggers a switch, 4 against 3
        // does not.
        if (Mathf.Abs(gameSetup.totalMarines - gameSetup.totalInsurgents) >= 2)
        {
            Debug.Log("Teams are imbalanced");
            return true;
        }
        else
        {
            Debug.Log("Teams aren't imbalanced");
            return false;
        }
    }

    /// <summary>
    /// Runs on each client that receives it: it marks the game over and resets stats, then sets
    /// PlayerGUI.winner, the camera target and whether the local player won according to the mode,
    /// and finally reports to AchievementManager and starts PlayerGUI's end sequence.
    /// </summary>
    [RPC]
    public void EndRound()
    {
        Application.ExternalCall("buildAdAuto");
        gameSetup.ResetStats();
        gameOver = true;
        playerHud.timer = 0;

        bool won = false;

        if (_gameType == GameType.Deathmatch)
        {
            if(gameSetup.playerList.Length > 0)
            {
                Transform bestPlayer = this.GetBestPlayer();
                // GetBestPlayer returns endGameCamera.spectate on a tie, so equality here means
                // there is no single leader.
                if (bestPlayer != endGameCamera.spectate)
                {
                    if (bestPlayer)
                        PlayerGUI.winner = bestPlayer.name + " Wins";
                    else
                        PlayerGUI.winner = "Game Over";
                }
                else
                {
                    PlayerGUI.winner = "Tie Game";
                }
                // The local player has won when the winner's object name matches this client's
                // Photon player name.
                if (bestPlayer && bestPlayer.name == PhotonNetwork.playerName) won = true;
            }
            else
                PlayerGUI.winner = "Game Over";
        }
        else if (_gameType == GameType.SearchAndDestroy)
        {
            int winningTeam = this.GetWinningTeam();
            if (winningTeam == 0)
            {
                // On a team tie the winner text is set only when a best player exists;
                // GetBestPlayer itself writes Tie Game when the top scores are level.
                Transform bestPlayer = this.GetBestPlayer();
                this.SetEndTarget(bestPlayer);
                if (bestPlayer)
                    PlayerGUI.winner = "Tie Game";
            }
            else if (winningTeam == 1)
            {
                PlayerGUI.winner = "Marines Win";
                if (gameSetup.playerList.Length > 0)
                    this.SetEndTarget(gameSetup.insurgentCom.transform);
                Debug.Log("WinningTeamSD = " + winningTeam + " | " + "gameSetup.team = " + GameSetup.team);
                // won compares the winning team number with the static GameSetup.team.
                if (winningTeam == GameSetup.team) won = true;
            }
            else if (winningTeam == 2)
            {
                PlayerGUI.winner = "Insurgents Win";
                if (gameSetup.playerList.Length > 0)
                    this.SetEndTarget(gameSetup.marineCom.transform);
                Debug.Log("WinningTeamSD = " + winningTeam + " | " + "gameSetup.team = " + GameSetup.team);
                if (winningTeam == GameSetup.team) won = true;
            }

        }
        else if (_gameType == GameType.TeamDeathmatch || _gameType == GameType.CaptureTheFlag)
        {
            int winningTeam = this.GetWinningTeam();
            if (winningTeam == 0)
            {
                PlayerGUI.winner = "Tie Game";
            }
            else if (winningTeam == 1)
            {
                PlayerGUI.winner = "Marines Win";
                Debug.Log("WinningTeam = " + winningTeam + " | " + "gameSetup.team = " + GameSetup.team);
                if (winningTeam == GameSetup.team) won = true;
            }
            else if (winningTeam == 2)
            {
                PlayerGUI.winner = "Insurgents Win";
                Debug.Log("WinningTeam = " + winningTeam + " | " + "gameSetup.team = " + GameSetup.team);
                if (winningTeam == GameSetup.team) won = true;
            }
            // Frames the top player of the winning team, or a random player on a tie.
            if (gameSetup.playerList.Length > 0)
                this.SetEndTarget(this.GetBestPlayer(winningTeam));
        }
        else if (_gameType == GameType.LastManStanding)
        {
            // Hides the HUD, then picks the player on a team who has the fewest deaths.
            playerHud.drawHud = false;

            if (gameSetup.playerList.Length > 0)
            {
                Transform bestPlayer = this.GetBestLMSPlayer();
                if (bestPlayer != endGameCamera.spectate)
                    if (bestPlayer)
                        PlayerGUI.winner = bestPlayer.name + " Wins";
                    else
                        PlayerGUI.winner = "Game Over";
                else
                    PlayerGUI.winner = "Tie Game";

                if (bestPlayer && bestPlayer.name == PhotonNetwork.playerName)
                    won = true;
            }
            else
                PlayerGUI.winner = "Game Over";
        }
        else if (_gameType == GameType.Zombies)
        {
            PlayerGUI.winner = "Game Over";
        }

        // Every mode reaches this call, so achievements always get the mode name and won, which
        // stays false in Zombies.
        AchievementManager.EndGame(_gameType.ToString(), won);
        playerGUI.StartCoroutine(playerGUI.EndRound());
    }

    /// <summary>
    /// Ranks by kills in Deathmatch and Team Deathmatch and by objective points otherwise; &gt;=
    /// lets a later node take an equal score. previousBest keeps the old best each time a new
    /// leader appears, so [3,5] compares 5 with 3 and gives a winner, [5,5] compares 5 with 5 and
    /// gives a tie, and all zeros also tie.
    /// </summary>
    public Transform GetBestPlayer()
    {
        PlayerNode player = null;
        int kills = 0;
        int previousBest = 0;
        PlayerNode[] array = gameSetup.playerList;
        for (int i = 0, length = array.Length; i < length; ++i)
        {
            PlayerNode node = array[i];
            if (_gameType == GameType.Deathmatch || _gameType == GameType.TeamDeathmatch)
            {
                if (node.kills >= kills)
                {
                    previousBest = kills;
                    player = node;
                    kills = node.kills;
                }
            }
            else if (node.objectivePoints >= kills)
            {
                previousBest = kills;
                player = node;
                kills = node.objectivePoints;
            }
        }
        if (kills == previousBest)
        {
            PlayerGUI.winner = "Tie Game";
            return endGameCamera.spectate;
        }
        else if (GameObject.Find(player.name))
        {
            return (Transform)(GameObject.Find(player.name).GetComponent(typeof(Transform)));
        }
        else
        {
            Debug.Log("No end target");
            return null;
        }
    }

    /// <summary>
    /// Skips team -1 nodes and keeps the fewest deaths, starting from 100000, with later nodes
    /// winning ties; returns null when no node has a team or the chosen player's object is missing.
    /// </summary>
    public Transform GetBestLMSPlayer()
    {
        PlayerNode player = null;
        int deaths = 100000;
        PlayerNode[] array = gameSetup.playerList;
        for (int i = 0, length = array.Length; i < length; ++i)
        {
            PlayerNode node = array[i];
            if (node.team == -1)
            {
                continue;
            }
            if (node.deaths <= deaths)
            {
                player = node;
                deaths = node.deaths;
            }
        }
        if (player == null)
            return null;
        Debug.Log(player.name);
        if (GameObject.Find(player.name))
        {
            return (Transform)(GameObject.Find(player.name).GetComponent(typeof(Transform)));
        }
        else
        {
            Debug.Log("No end target");
            return null;
        }
    }

    /// <summary>
    /// Team 0 picks a random list entry, and Random.Range with int bounds excludes the maximum. Any
    /// other team gets its top scorer under GetBestPlayer's rule; if there is none or its object is
    /// missing, the method sets shouldSpectate and returns the spectate transform.
    /// </summary>
    public Transform GetBestPlayer(int scrubTeam)
    {
        if (scrubTeam == 0)
        {
            GameObject randomPlayer = GameObject.Find(gameSetup.playerList[UnityEngine.Random.Range(0, gameSetup.playerList.Length)].name);
            if (randomPlayer != null)
                return (Transform)(randomPlayer.GetComponent(typeof(Transform)));
            else
            {
                endGameCamera.shouldSpectate = true;
                return endGameCamera.spectate;
            }
        }
        else
        {
            PlayerNode player = null;
            int bestScore = 0;
            PlayerNode[] array = gameSetup.playerList;
            for (int i = 0, length = array.Length; i < length; ++i)
            {
                PlayerNode element = array[i];
                if (element.team != scrubTeam)
                {
                    continue;
                }
                if (_gameType == GameType.Deathmatch || _gameType == GameType.TeamDeathmatch)
                {
                    if (element.kills >= bestScore)
                    {
                        player = element;
                        bestScore = element.kills;
                    }
                }
                else if (element.objectivePoints >= bestScore)
                {
                    player = element;
                    bestScore = element.objectivePoints;
                }
            }
            if (player == null || GameObject.Find(player.name) == null)
            {
                endGameCamera.shouldSpectate = true;
                return endGameCamera.spectate;
            }
            else
            {
                return (Transform)(GameObject.Find(player.name).GetComponent(typeof(Transform)));
            }
        }
     }

    /// <summary>
    /// Maps 0 to 5 onto the modes and returns the display name; team modes enable autoBalance only
    /// when canAutoBalance allows it, the others force it off, and any other number returns null
    /// and changes nothing.
    /// </summary>
    public string GameTypeSet(int t)
    {
        if (t == 0)
        {
            _gameType = GameType.Deathmatch;
            autoBalance = false;
            return "Deathmatch";
        }
        else if (t == 1)
        {
            if (canAutoBalance) autoBalance = true;
            _gameType = GameType.TeamDeathmatch;
            return "Team Deathmatch";
        }
        else if (t == 2)
        {
            if (canAutoBalance) autoBalance = true;
            _gameType = GameType.CaptureTheFlag;
            return "Capture The Flag";
        }
        else if (t == 3)
        {
            if (canAutoBalance) autoBalance = true;
            _gameType = GameType.SearchAndDestroy;
            return "Search And Destroy";
        }
        else if (t == 4)
        {
            _gameType = GameType.LastManStanding;
            autoBalance = false;
            return "Last Man Standing";
        }
        else if (t == 5)
        {
            _gameType = GameType.Zombies;
            autoBalance = false;
            return "Zombies";
        }
        return null;
    }

    /// <summary>
    /// Same mapping keyed by the mode name without spaces, returning the display name with spaces;
    /// an unknown name returns null.
    /// </summary>
    public string GameTypeSet(string s)
    {
        if (s == "Deathmatch")
        {
            _gameType = GameType.Deathmatch;
            autoBalance = false;
            return "Deathmatch";
        }
        else if (s == "TeamDeathmatch")
        {
            Debug.Log("~TDM");
            if (canAutoBalance) autoBalance = true;
            _gameType = GameType.TeamDeathmatch;
            return "Team Deathmatch";
        }
        else if (s == "CaptureTheFlag")
        {
            if (canAutoBalance) autoBalance = true;
            _gameType = GameType.CaptureTheFlag;
            return "Capture The Flag";
        }
        else if (s == "SearchAndDestroy")
        {
            if (canAutoBalance) autoBalance = true;
            _gameType = GameType.SearchAndDestroy;
            return "Search And Destroy";
        }
        else if (s == "LastManStanding")
        {
            _gameType = GameType.LastManStanding;
            autoBalance = false;
            return "Last Man Standing";
        }
        else if (s == "Zombies")
        {
            _gameType = GameType.Zombies;
            autoBalance = false;
            return "Zombies";
        }
        return null;
    }

    /// <summary>
    /// Ends the round for any team value; EndRound is called directly here, not through an RPC, so
    /// this call alone does not reach other clients.
    /// </summary>
    public void ObjectiveDestroyed(int team)
    {
        EndRound();
    }

    /// <summary>
    /// Returns 1 when the Marine total is higher, 2 when the Insurgent total is higher and 0 when
    /// they are equal; Team Deathmatch compares kills and every other mode compares objective
    /// points, so 10 against 10 returns 0.
    /// </summary>
    public int GetWinningTeam()
    {
        if (_gameType == GameType.TeamDeathmatch)
        {
            if (scoreTracker.totalMarineKills > scoreTracker.totalInsurgentKills)
            {
                return 1;
            }
            if (scoreTracker.totalMarineKills >= scoreTracker.totalInsurgentKills)
            {
                return 0;
            }
            return 2;
        }
        else if (scoreTracker.totalMarineObjectivePoints > scoreTracker.totalInsurgentObjectivePoints)
        {
            return 1;
        }
        else if (scoreTracker.totalMarineObjectivePoints >= scoreTracker.totalInsurgentObjectivePoints)
        {
            return 0;
        }
        else
        {
            return 2;
        }
    }

    /// <summary>
    /// Also called directly by EndRound to aim the player camera at the chosen target.
    /// </summary>
    [RPC]
    public void SetEndTarget(Transform tar)
    {
        playerCamera.SetWinnerTarget(tar);
    }

    [RPC]
    public void UpdateTime(float t)
    {
        playerHud.timer = t;
        roundTimeInSeconds = t;
    }

    [RPC]
    public void SendStats(Vector3 stats, PhotonMessageInfo info)
    {
        updatedStats = stats;
        waitingForStats = false;
    }
}
