/*
 * Draws a read-only, tabbed profile inside ButtonControl's window, using only GUILayout because
 * the host window owns the layout pass. Each draw recomputes level and rank from
 * AchievementManager.totalXP through ScoreTracker.TranslateXP, then renders whichever tab the enum
 * fields hold; those fields keep the selection between frames because a GUILayout.Button reports
 * true only on the event where it was clicked. Awake must find ButtonControl before the Close
 * button can clear its screenType. All numbers shown come from static counters, so nothing here
 * changes game state except the window's open state.
 */
using UnityEngine;

/// <summary>
/// Sits beside ButtonControl on the menu's "MenuButtons" object. It fills ButtonControl's
/// Player Upgrades window: a row of tab buttons, then the chosen tab, all from data the game
/// already has (AchievementManager's counters, the rank table, GunManager's weapon lists).
/// Nothing is bought and no leaderboard server is asked.
/// </summary>
[System.Serializable]
public class PlayerUpgrades : MonoBehaviour
{
    /// <summary>
    /// Stays on the tab last clicked until another tab button is pressed; starts at the enum's
    /// default value.
    /// </summary>
    public PrimaryTabs primaryTab;
    public WeaponTabs weaponTab;
    public LeaderboardTabs leaderboardTab;
    public int level;
    public string rankName;
    private ButtonControl buttonControl;
    /// <summary>
    /// One scroll offset shared by every tab, so switching tabs keeps the current scroll position.
    /// </summary>
    private Vector2 scrollPos;

    // One name for each level ScoreTracker.TranslateXP gives, 1 to 27.
    private static string[] rankNames = new string[] {
        "Private",
        "Private First Class",
        "Lance Corporal",
        "Corporal",
        "Sergeant",
        "Staff Sergeant",
        "Gunnery Sergeant",
        "Master Sergeant",
        "First Sergeant",
        "Master Gunnery Sergeant",
        "Sergeant Major",
        "Sergeant Major of the Marine Corps",
        "Warrant Officer",
        "Chief Warrant Officer 2",
        "Chief Warrant Officer 3",
        "Chief Warrant Officer 4",
        "Chief Warrant Officer 5",
        "Second Lieutenant",
        "First Lieutenant",
        "Captain",
        "Major",
        "Lieutenant Colonel",
        "Colonel",
        "Brigadier General",
        "Major General",
        "Lieutenant General",
        "General"};

    public PlayerUpgrades()
    {
        rankName = string.Empty;
        scrollPos = Vector2.zero;
    }

    public virtual void Awake()
    {
        // Stays null when no ButtonControl is on the same object; the Close handler checks for
        // that before using it.
        buttonControl = (ButtonControl)GetComponent(typeof(ButtonControl));
    }

    public virtual void Start()
    {
        UpdateRank();
    }

    /// <summary>
    /// Levels below 1 give the first rank and levels above 27 the last.
    /// </summary>
    public static string GetRankName(int level)
    {
        // Clamp keeps the index inside the table: level 0 gives index 0 ("Private"), level 5 gives
        // index 4 ("Sergeant"), and level 30 clamps to 27, giving index 26 ("General").
        int index = Mathf.Clamp(level, 1, rankNames.Length) - 1;
        return rankNames[index];
    }

    /// <summary>
    /// Called when the portal's answer has been read: works out the level and rank from totalXP.
    /// </summary>
    public virtual void GotStats()
    {
        UpdateRank();
    }

    /// <summary>
    /// TranslateXP also sets AchievementManager.experienceToLevel to the next level's XP.
    /// </summary>
    public virtual void UpdateRank()
    {
        // The returned level drives the rank name; the side effect on experienceToLevel is what
        // StatsTab and UpgradesTab later print.
        level = ScoreTracker.TranslateXP(AchievementManager.totalXP);
        rankName = GetRankName(level);
    }

    /// <summary>
    /// Drawn inside ButtonControl's window, so only GUILayout calls are used here.
    /// </summary>
    public virtual void PsudoOnGUI()
    {
        // Recomputed on every draw, so XP folded in by EndGame or a fresh GotStats appears without
        // any notification reaching this component.
        UpdateRank();
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        // GetValues yields the tabs in declared value order, which is the left-to-right order of
        // the buttons.
        foreach (PrimaryTabs tab in System.Enum.GetValues(typeof(PrimaryTabs)))
        {
            if (GUILayout.Button(tab.ToString()))
                primaryTab = tab;
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(10);
        // Only the tab body scrolls; the tab row above and the Close button below stay in place.
        scrollPos = GUILayout.BeginScrollView(scrollPos);
        if (primaryTab == PrimaryTabs.Stats)
            StatsTab();
        else if (primaryTab == PrimaryTabs.Weapons)
            WeaponsTab();
        else if (primaryTab == PrimaryTabs.Upgrades)
            UpgradesTab();
        else if (primaryTab == PrimaryTabs.Leaderboards)
            LeaderboardsTab();
        else if (primaryTab == PrimaryTabs.Achievements)
            AchievementsTab();
        GUILayout.EndScrollView();
        GUILayout.FlexibleSpace();
        // The menu buttons stay disabled while a window is open, so the window closes itself,
        // the way the Options window does.
        if (GUILayout.Button("Close"))
        {
            // With no ButtonControl the button still draws but clicking it does nothing.
            if (buttonControl)
            {
                buttonControl.screenType = ScreenType.None;
                // Model(false) is called only when that reference is set.
                if (buttonControl.postProcessControl)
                    buttonControl.postProcessControl.Model(false);
            }
        }
        GUILayout.EndVertical();
    }

    public virtual void StatsTab()
    {
        GUILayout.Label("Player: " + ButtonControl.displayName);
        GUILayout.Label("Rank: " + rankName + " (level " + level + ")");
        GUILayout.Label("XP: " + AchievementManager.totalXP + " / " + AchievementManager.experienceToLevel);
        GUILayout.Label("Money: $" + AchievementManager.money);
        GUILayout.Space(10);
        GUILayout.Label("Kills: " + AchievementManager.totalKills);
        GUILayout.Label("Deaths: " + AchievementManager.totalDeaths);
        GUILayout.Label("K/D: " + KillDeathRatio());
        GUILayout.Space(10);
        WinLoss("Deathmatch", AchievementManager.dmWins, AchievementManager.dmLoss);
        WinLoss("Team Deathmatch", AchievementManager.tdmWins, AchievementManager.tdmLoss);
        WinLoss("Capture the Flag", AchievementManager.ctfWins, AchievementManager.ctfLoss);
        WinLoss("Search and Destroy", AchievementManager.sdWins, AchievementManager.sdLoss);
        WinLoss("Last Man Standing", AchievementManager.lmsWins, AchievementManager.lmsLoss);
    }

    public virtual void WinLoss(string gameType, int wins, int losses)
    {
        GUILayout.Label(gameType + ": " + wins + " wins / " + losses + " losses");
    }

    /// <summary>
    /// Kills over deaths with two decimals; with no deaths it is the kill count.
    /// </summary>
    public virtual string KillDeathRatio()
    {
        // With no deaths the kill count is used as is, so 7 kills and 0 deaths prints "7.00".
        float ratio = AchievementManager.totalKills;
        if (AchievementManager.totalDeaths > 0)
            ratio = (float)AchievementManager.totalKills / AchievementManager.totalDeaths;
        return ratio.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
    }

    public virtual void WeaponsTab()
    {
        GUILayout.BeginHorizontal();
        foreach (WeaponTabs tab in System.Enum.GetValues(typeof(WeaponTabs)))
        {
            if (GUILayout.Button(tab.ToString()))
                weaponTab = tab;
        }
        GUILayout.EndHorizontal();
        // Stays null when weaponTab matches none of the three tabs, which falls into the "No
        // weapons loaded." message below.
        Weapons[] list = null;
        if (weaponTab == WeaponTabs.Primary)
            list = GunManager.primaryWeapons;
        else if (weaponTab == WeaponTabs.Secondary)
            list = GunManager.secondaryWeapons;
        else if (weaponTab == WeaponTabs.Equipment)
            list = GunManager.equipment;
        // GunManager's static lists can be null or empty before weapons are set up, so both cases
        // share one message.
        if (list == null || list.Length == 0)
        {
            GUILayout.Label("No weapons loaded.");
            return;
        }
        for (int i = 0; i < list.Length; i++)
        {
            // Null slots are skipped so a gap in the array does not throw while drawing.
            if (list[i] == null)
                continue;
            GUILayout.Label(list[i].thisName + (list[i].owned ? " - Owned" : " - Locked"));
        }
    }

    public virtual void UpgradesTab()
    {
        GUILayout.Label("Rank: " + rankName + " (level " + level + ")");
        // Level 27 (the table's length) is the top rank; below it the next name is shown, e.g.
        // level 3 shows "Corporal" for level 4.
        if (level < rankNames.Length)
        {
            GUILayout.Label("Next rank: " + GetRankName(level + 1) + " at " + AchievementManager.experienceToLevel + " XP");
            GUILayout.Label("XP needed: " + (AchievementManager.experienceToLevel - AchievementManager.totalXP));
        }
        else
        {
            GUILayout.Label("Highest rank reached.");
        }
        GUILayout.Label("Money: $" + AchievementManager.money);
        GUILayout.Label("No upgrades are available.");
    }

    public virtual void LeaderboardsTab()
    {
        GUILayout.BeginHorizontal();
        foreach (LeaderboardTabs tab in System.Enum.GetValues(typeof(LeaderboardTabs)))
        {
            if (GUILayout.Button(tab.ToString()))
                leaderboardTab = tab;
        }
        GUILayout.EndHorizontal();
        // Score stays 0 with no unit if leaderboardTab matches none of the three tabs.
        int score = 0;
        string unit = string.Empty;
        if (leaderboardTab == LeaderboardTabs.Cash)
        {
            score = AchievementManager.money;
            unit = "$";
        }
        else if (leaderboardTab == LeaderboardTabs.XP)
            score = AchievementManager.totalXP;
        else if (leaderboardTab == LeaderboardTabs.Kills)
            score = AchievementManager.totalKills;
        GUILayout.Label("Online leaderboards are not available.");
        // Only the local player is listed; for Cash the unit gives a line such as "1. NAME:
        // $1200", while XP and kills print the bare number.
        GUILayout.Label("1. " + ButtonControl.displayName + ": " + unit + score);
    }

    public virtual void AchievementsTab()
    {
        // These counters are only read here; AchievementManager's static methods are what raise
        // them during matches.
        GUILayout.Label("Headshots: " + AchievementManager.headshots);
        GUILayout.Label("Flags captured: " + AchievementManager.flagCaptures);
        GUILayout.Label("Com-centers destroyed: " + AchievementManager.comCentersDestroyed);
        GUILayout.Label("Free falls: " + AchievementManager.freeFalls);
        GUILayout.Label("Longest free fall: " + AchievementManager.longestFall);
    }
}
