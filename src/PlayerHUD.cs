/*
 * Draws the local player's HUD each GUI pass through Unity's immediate-mode OnGUI, turning flags,
 * counters and timers that other methods set into labels and textures. Awake loads the skin and
 * hit-indicator prefab and, only when a "Rules" object exists, finds the rules, score tracker and
 * interaction-bar textures and zeroes the static local XP and money. FirstSpawn has to run before
 * team scores are drawn, since it turns the HUD on, picks the score source and sets the team icons
 * that OnGUI reads. Short coroutines raise a flag or fade value for a few seconds, and DisplayXP
 * and GotHeadshot move lastKillTime forward so the "+XP" label stays up.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerHUD : MonoBehaviour
{
	public int team;
	public float timer;
	/// <summary>
	/// Seconds the "+XP" label stays up after lastKillTime; once they pass, OnGUI resets
	/// recentlyGainedXP to zero.
	/// </summary>
	public float xpGainDuration = 3;
	/// <summary>
	/// Adds up every gain inside the display window. For example, two 50-point gains one second
	/// apart show "+ 100".
	/// </summary>
	public int recentlyGainedXP;
	/// <summary>
	/// Set for two seconds by GotHeadshot, and cleared early by OnGUI while the level-up message is
	/// showing.
	/// </summary>
	public bool awesomeKillAlert;
	public string marineScore = string.Empty;
	public string insurgentScore = string.Empty;
	public bool drawHud;
	public bool drawAmmo;
	public bool drawTeamScore;
	public bool drawTime;
	public Texture2D marineIconDefault;
	public Texture2D marineIconFlipped;
	public Texture2D insurgentIconDefault;
	public Texture2D insurgentIconFlipped;
	public string helperText = string.Empty;
	public bool sprintHelper;
	public string youKilledName = string.Empty;
	private GUITexture interactionBar;
	private GUITexture interactionBarBG;
	private float lastKillTime;
	private GUISkin skin;
	/// <summary>
	/// Set once in FirstSpawn for TeamDeathmatch. OnGUI reads only this flag, so any other team
	/// mode shows objective points instead of kills.
	/// </summary>
	private bool killType;
	private bool objectiveType;
	private float roundTime;
	public string formatTime;
	private int displayMinutes;
	private int displaySeconds;
	public Health health;
	public PlayerControl playerControl;
	public PlayerWeapons playerWeapons;
	public bool roundCountdown;
	private ScoreTracker scoreTracker;
	private GameRules gameRules;
	private GameObject hitIndicator;
	/// <summary>
	/// Chosen in FirstSpawn so the player's own team uses its default icon and the other team uses
	/// its flipped one.
	/// </summary>
	private Texture2D marineIcon;
	private Texture2D insurgentIcon;
	private Transform myTransform;
	private Rect ammoRect;
	private string ammoText;
	private string ammoTextSnapshot = string.Empty;
	/// <summary>
	/// Starts at 0.5, so OnGUI draws the still-empty snapshot label until AmmoEffect first runs and
	/// fades it to zero or below.
	/// </summary>
	private float effectAlpha = 0.5f;
	private float effectOffset;
	private bool leveledUp;
	private string levelName;
	/// <summary>
	/// When true, OnGUI shows the waiting message in place of the round countdown.
	/// </summary>
	public bool needMorePlayers;

	public PlayerHUD()
	{
		
	}

	public virtual void Awake()
	{
		// OnGUI indexes customStyles up to 39, so this skin needs at least forty custom styles.
		skin = (GUISkin)Resources.Load("Skin", typeof(GUISkin));
		myTransform = (Transform)GetComponent(typeof(Transform));
		hitIndicator = (GameObject)Resources.Load("HitIndicator", typeof(GameObject));
        GameObject rules = GameObject.Find("Rules");
        // Without a "Rules" object, gameRules, scoreTracker and both interaction bars stay null.
        if (rules != null)
        {
            gameRules = (GameRules)rules.GetComponent(typeof(GameRules));
            scoreTracker = (ScoreTracker)GameObject.Find("Global").GetComponent(typeof(ScoreTracker));
            interactionBar = (GUITexture)GameObject.Find("InteractionBar").GetComponent(typeof(GUITexture));
            interactionBarBG = (GUITexture)GameObject.Find("InteractionBarBG").GetComponent(typeof(GUITexture));
            // These counters are static, so zeroing them here makes the HUD's XP and money readout
            // start from nothing.
            ScoreTracker.localXP = 0;
            ScoreTracker.localMoney = 0;
        }
    }

    /// <summary>
    /// Reads the team from playerControl, so that field must be assigned first. Deathmatch turns on
    /// everything except the team score.
    /// </summary>
    public virtual void FirstSpawn()
    {
        drawHud = true;
        drawAmmo = true;
        drawTime = true;
        team = playerControl.team;
        if (gameRules._gameType != GameType.Deathmatch)
        {
            if (gameRules._gameType == GameType.TeamDeathmatch)
                killType = true;
            else
                objectiveType = true;
            // A team other than 1 or 2 leaves both icons null even though drawTeamScore is still
            // turned on below.
            switch (team)
            {
                case 1:
                    marineIcon = marineIconDefault;
                    insurgentIcon = insurgentIconFlipped;
                    break;
                case 2:	
                    marineIcon = marineIconFlipped;
                    insurgentIcon = insurgentIconDefault;
                    break;	
            }
                drawTeamScore = true;
            }
    }

    /// <summary>
    /// Parents the new indicator to this player before zeroing its local position and rotation, so
    /// the offset of 1 along local z is measured from the player.
    /// </summary>
    public virtual void SpawnIndicator(Vector3 p)
    {
        HitIndicator hitIndct = (HitIndicator)((GameObject)Instantiate(hitIndicator, myTransform.position, myTransform.rotation)).GetComponent(typeof(HitIndicator));
        hitIndct.transform.parent = myTransform;
        // The chained assignment sets both the local position and the local Euler angles to zero.
        hitIndct.transform.localPosition = hitIndct.transform.localEulerAngles = Vector3.zero;
		Vector3 localPosition = hitIndct.transform.localPosition;
		localPosition.z = localPosition.z + 1;
		hitIndct.transform.localPosition = localPosition;
		hitIndct.Startup(p);
    }

    /// <summary>
    /// Each headshot adds 50 to the displayed gain and to the tracker's XP, plus 25 money. A second
    /// headshot within two seconds does not extend the alert, because the earlier coroutine clears
    /// the flag when its own wait ends.
    /// </summary>
    public virtual IEnumerator GotHeadshot()
    {
        lastKillTime = Time.time;
        awesomeKillAlert = true;
        recentlyGainedXP += 50;
        scoreTracker.AddXP(playerControl.playerName, 50);
        scoreTracker.AddMoney(25);
        yield return new WaitForSeconds(2);
        awesomeKillAlert = false;
    }

    /// <summary>
    /// Only the displayed gain changes here, not the tracker. A level-up starts when the combined
    /// XP reaches the threshold: totalXP 900 plus localXP 100 against 1000 starts LevelUp.
    /// </summary>
    public virtual void DisplayXP()
    {
        lastKillTime = Time.time;
        recentlyGainedXP += 50;
        if (AchievementManager.totalXP + ScoreTracker.localXP >= AchievementManager.experienceToLevel)
            StartCoroutine(LevelUp());
    }

    public virtual IEnumerator LevelUp()
    {
        // Converts the combined XP to a rank, then to its name. Concatenating with the empty
        // string only turns it into a string.
        levelName = String.Concat(string.Empty, PlayerUpgrades.GetRankName(ScoreTracker.TranslateXP(AchievementManager.totalXP + ScoreTracker.localXP)));
        leveledUp = true;
        yield return new WaitForSeconds(3.0F);
        leveledUp = false;
    }

    /// <summary>
    /// Waits one frame before taking the snapshot of the current weapon's clipSize and clips. Over
    /// about one second the alpha falls from 1 toward 0 while the offset grows by 15 per second, so
    /// after 0.5 s the label is at alpha 0.5 and raised by 7.5 pixels.
    /// </summary>
    public virtual IEnumerator AmmoEffect()
    {
        yield return null;
        float timeLeft = 1.0F;
        float fadeDuration = 1.0F;
        this.effectOffset = 0;
        this.effectAlpha = 1.0F;
        this.ammoTextSnapshot = String.Concat(this.playerWeapons.weapons[ this.playerWeapons.selectedWeapon ].clipSize, "/", this.playerWeapons.weapons[ this.playerWeapons.selectedWeapon ].clips);
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            this.effectAlpha = timeLeft / fadeDuration;
            this.effectOffset += ( Time.deltaTime * 15 );
            yield return null;
        }
    }

    /// <summary>
    /// A nonzero startTime makes the bar begin part-filled.
    /// </summary>
    public virtual void StartPlayerInteraction(float startTime, float totalTime)
    {
        StartCoroutine(UpdatePlayerIneraction(startTime, totalTime));
    }

        /// <summary>
        /// Runs only while playerControl.f stays true and sT has not passed tT. The bar is scale ×
        /// 50 pixels wide, so sT 1 with tT 4 gives 12.5 pixels, and the background adds a 2-pixel
        /// border on every side.
        /// </summary>
        public virtual IEnumerator UpdatePlayerIneraction(float sT, float tT)
        {
            while (playerControl.f && sT <= tT)
            {
                float scale = sT / tT;
                sT += Time.deltaTime;
                // The new x is computed from the width set on the previous frame, because the
                // rectangle is built before it is assigned.
                interactionBar.pixelInset = new Rect(-interactionBar.pixelInset.width / 2, 32, scale * 50, 5);
                interactionBarBG.pixelInset = new Rect(interactionBar.pixelInset.x - 2, interactionBar.pixelInset.y - 2,
                    interactionBar.pixelInset.width + 4, interactionBar.pixelInset.height + 4);
                yield return null;
            }		
            // Whether the loop ends by release or by completion, both bars collapse to zero width.
            interactionBar.pixelInset = new Rect(0, 32, 0, 5);
            interactionBarBG.pixelInset = new Rect(0, 0, 0, 9);
        }

    public virtual void YouKilled(string killedName)
    {
        youKilledName = killedName;
    }

    /// <summary>
    /// Each centred message is drawn twice with two styles, the second rectangle shifted 2 pixels,
    /// so one style sits over the other. In Zombies mode the timer is switched off on every call.
    /// </summary>
    public virtual void OnGUI()
    {
        if (gameRules && gameRules._gameType == GameType.Zombies)
            drawTime = false;
        if (drawHud)
        {
            GUI.skin = skin;
            if (needMorePlayers)
            {
                if (!gameRules.playerGUI.pickTeam && !gameRules.playerGUI.weaponSelect)
                    GUI.Label(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 150, 400, 300), "Waiting for more players...",
                        skin.customStyles[ 11 ]);
                if (!gameRules.playerGUI.pickTeam && !gameRules.playerGUI.weaponSelect)
                    GUI.Label(new Rect(Screen.width / 2 - 198, Screen.height / 2 - 148, 400, 300), "Waiting for more players... ",
                        skin.customStyles[ 10 ]);
                // Pressing Pause while waiting opens team selection, unless the options screen is
                // already open.
                if (Input.GetButtonDown("Pause") && !gameRules.playerGUI.options)
                    gameRules.playerGUI.pickTeam = true;
            }
            else
            {
                if (roundCountdown)
                {
                    GUI.Label(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 150, 400, 300), String.Concat("Round starting in... ", gameRules.roundStartCountdown), skin.customStyles[ 11 ]);
                    GUI.Label(new Rect(Screen.width / 2 - 198, Screen.height / 2 - 148, 400, 300), String.Concat("Round starting in... ", gameRules.roundStartCountdown), skin.customStyles[ 10 ]);
                }
            }
            if (drawAmmo)
            {
                // A 120×85 area, 5 pixels in from the bottom-right corner, holds the XP, money and
                // ammo readout.
                GUILayout.BeginArea(new Rect(Screen.width - 125, Screen.height - 90, 120, 85));
                GUILayout.BeginHorizontal();
                Rect myRect = new Rect();
                // Each readout is first laid out in black, then drawn again 1 pixel up and left in
                // red, in the original color or in green, which leaves a black edge behind it. The
                // GUI color is restored to oc afterwards.
                Color oc = GUI.color;
                GUI.color = Color.black;
                GUILayout.Label(String.Concat("XP: ", ScoreTracker.localXP));
                myRect = GUILayoutUtility.GetLastRect();
                GUI.color = Color.red;
                GUI.Label(new Rect(myRect.x - 1, myRect.y - 1, myRect.width, myRect.height), String.Concat("XP: ", ScoreTracker.localXP));
                GUI.color = Color.black;
                GUILayout.Label(" / ");
                myRect = GUILayoutUtility.GetLastRect();
                GUI.color = oc;
                GUI.Label(new Rect(myRect.x - 1, myRect.y - 1, myRect.width, myRect.height), " / ");
                GUI.color = Color.black;
                GUILayout.Label(String.Concat("$", ScoreTracker.localMoney));
                myRect = GUILayoutUtility.GetLastRect();
                GUI.color = Color.green;
                GUI.Label(new Rect(myRect.x - 1, myRect.y - 1, myRect.width, myRect.height), String.Concat("$", ScoreTracker.localMoney));
                GUI.color = oc;
                GUILayout.Space(5);
                GUILayout.EndHorizontal();
                // The empty box only reserves 120×60 pixels, and its rectangle is then used to
                // place the ammo text.
                GUILayout.Box(string.Empty, skin.customStyles[ 9 ], GUILayout.Width(120), GUILayout.Height(60));
                ammoRect = GUILayoutUtility.GetLastRect();
                // When the selected slot is null, ammoText keeps whatever it last held.
                if (this.playerWeapons.weapons[ this.playerWeapons.selectedWeapon ] != null)
                    ammoText = String.Concat(this.playerWeapons.weapons[ this.playerWeapons.selectedWeapon ].clipSize, "/", this.playerWeapons.weapons[ this.playerWeapons.selectedWeapon ].clips);
                GUI.Label(ammoRect, ammoText, skin.customStyles[ 11 ]);
                GUI.Label(ammoRect, ammoText, skin.customStyles[ 10 ]);
                // The fading snapshot rises above the ammo box by effectOffset, and the alpha is
                // set back to 1 so later drawing is opaque.
                if (effectAlpha > 0)
                {
					Color fadedColor = GUI.color;
					fadedColor.a = effectAlpha;
					GUI.color = fadedColor;
					GUI.Label(new Rect(ammoRect.x, ammoRect.y - effectOffset, ammoRect.width, ammoRect.height), ammoTextSnapshot, skin.customStyles[ 39 ]);
					Color opaqueColor = GUI.color;
					opaqueColor.a = 1.0F;
					GUI.color = opaqueColor;
                }
                GUILayout.EndArea();
                if (helperText != string.Empty)
                    GUI.Label(new Rect(Screen.width - 355, Screen.height - 45.5f, 200, 20), helperText);
                // Draws one slot-2 icon per unit of clips plus clipSize, each 8 pixels further
                // left. For example, clips 2 and clipSize 1 give icons at Screen.width − 145, −153
                // and −161.
                if (this.playerWeapons.weapons[ 2 ] != null)
                    for (int i = 0; i < this.playerWeapons.weapons[ 2 ].clips + this.playerWeapons.weapons[ 2 ].clipSize; i++)
                        GUI.DrawTexture(new Rect(Screen.width - 145 - i * 8, Screen.height - this.playerWeapons.weapons[ 2 ].icon.height - 22.5f, this.playerWeapons.weapons[ 2 ].icon.width, this.playerWeapons.weapons[ 2 ].icon.height), this.playerWeapons.weapons[ 2 ].icon, ScaleMode.ScaleToFit, true);
            }
            if (drawTeamScore)
            {
                if (killType)
                {
                    marineScore = String.Concat(string.Empty, scoreTracker.totalMarineKills);
                    insurgentScore = String.Concat(string.Empty, scoreTracker.totalInsurgentKills);
                }
                else
                {
                    marineScore = String.Concat(string.Empty, scoreTracker.totalMarineObjectivePoints);
                    insurgentScore = String.Concat(string.Empty, scoreTracker.totalInsurgentObjectivePoints);
                }
                // The player's own team is always drawn on the left at x 30, with the other team
                // at x 94 and its score near x 120.
                switch (team)
                {
                    case 1:
                        GUI.DrawTexture(new Rect(30, 5, marineIcon.width, marineIcon.height), marineIcon, ScaleMode.ScaleToFit, true);
                        GUI.DrawTexture(new Rect(30 + 64, 5, insurgentIcon.width, insurgentIcon.height), insurgentIcon, ScaleMode.ScaleToFit, true);
                        GUI.Label(new Rect(20 - 10, 35, 50, 25), marineScore, skin.customStyles[ 14 ]);
                        GUI.Label(new Rect(20 - 10, 35, 50, 25), marineScore, skin.customStyles[ 12 ]);
                        GUI.Label(new Rect(120, 35, 50, 25), insurgentScore, skin.customStyles[ 15 ]);
                        GUI.Label(new Rect(120, 35, 50, 25), insurgentScore, skin.customStyles[ 13 ]);
                        break;
                    case 2:	
                        GUI.DrawTexture(new Rect(30, 5, insurgentIcon.width, insurgentIcon.height), insurgentIcon, ScaleMode.ScaleToFit, true);
                        GUI.DrawTexture(new Rect(30 + 64, 5, marineIcon.width, marineIcon.height), marineIcon, ScaleMode.ScaleToFit, true);
                        GUI.Label(new Rect(20 - 5, 35, 50, 25), insurgentScore, skin.customStyles[ 14 ]);
                        GUI.Label(new Rect(20 - 5, 35, 50, 25), insurgentScore, skin.customStyles[ 12 ]);
                        GUI.Label(new Rect(120 + 5, 35, 50, 25), marineScore, skin.customStyles[ 15 ]);
                        GUI.Label(new Rect(120 + 5, 35, 50, 25), marineScore, skin.customStyles[ 13 ]);
                        break;
                }
            }
            if (drawTime)
            {
                // Splits timer seconds into mm:ss: 125.7 gives 2 minutes and 5 seconds, shown as
                // "02:05". At 10 seconds or less, style 22 replaces style 16. The timer itself is
                // not advanced here.
                displaySeconds = (int)(timer % 60);
                displayMinutes = (int)(timer / 60);
                formatTime = string.Format("{0:00}:{1:00}", displayMinutes, displaySeconds);
                GUI.Label(new Rect(Screen.width / 2, Screen.height - 30, 150, 25), formatTime, skin.customStyles[ 17 ]);
                if (!(timer <= 10))
                    GUI.Label(new Rect(Screen.width / 2, Screen.height - 30, 150, 25), formatTime, skin.customStyles[ 16 ]);
                else
                    GUI.Label(new Rect(Screen.width / 2, Screen.height - 30, 150, 25), formatTime, skin.customStyles[ 22 ]);
            }
			if (sprintHelper)
				GUI.Label(new Rect(Screen.width - 185, Screen.height - 120.5f, 200, 20), "Hold [Left Shift] to sprint");
            // Shows the gain while fewer than xpGainDuration seconds have passed since
            // lastKillTime. A kill at t = 10 stays visible until t = 13, and after that the total
            // resets so the next gain starts from zero.
            if (!(Time.time - lastKillTime >= xpGainDuration))
            {
                GUI.Label(new Rect(0, Screen.height / 2 - 125, Screen.width, 25), String.Concat("+ ", recentlyGainedXP), skin.customStyles[ 27 ]);
                GUI.Label(new Rect(0, Screen.height / 2 - 125, Screen.width, 25), String.Concat("+ ", recentlyGainedXP), skin.customStyles[ 26 ]);
            }
            else
            {
                recentlyGainedXP = 0;
            }
            if (awesomeKillAlert)
            {
                GUI.Label(new Rect(0, Screen.height / 2 - 95, Screen.width, 25), "HEADSHOT!", skin.customStyles[ 29 ]);
                GUI.Label(new Rect(0, Screen.height / 2 - 95, Screen.width, 25), "HEADSHOT!", skin.customStyles[ 28 ]);
            }
            // Level-up uses the same screen spot as the headshot alert, and clearing the alert
            // here leaves only the rank message there from the next call on.
            if (leveledUp)
            {
                awesomeKillAlert = false;
                GUI.Label(new Rect(0, Screen.height / 2 - 95, Screen.width, 25), String.Concat(String.Concat("Ranked up to ", levelName), "!"), skin.customStyles[ 29 ]);
                GUI.Label(new Rect(0, Screen.height / 2 - 95, Screen.width, 25), String.Concat(String.Concat("Ranked up to ", levelName), "!"), skin.customStyles[ 28 ]);
            }
        }
    }

    public virtual void Main()
    {
    }


}
