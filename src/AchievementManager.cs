using UnityEngine;

/// <summary>
/// Keeps the local player's career stats. It sits in the menu level, but everything it holds is
/// static, so the game levels report to it without a reference. ButtonControl.GetPlayerStats fills
/// the counters from the portal and then calls GotStats. Nothing is sent back.
/// Kills, deaths and money are added as they happen. XP earned in a match waits in matchXP until
/// EndGame, because during a match PlayerHUD counts totalXP + ScoreTracker.localXP, and localXP
/// already holds that XP.
/// </summary>
[System.Serializable]
public class AchievementManager : MonoBehaviour
{
    // Sent to Photon as the game version and to the portal's version check.
    public static int versionNumber = 1;

    public static int totalKills;
    public static int totalDeaths;
    public static int totalXP;
    public static int money;

    public static int dmWins;
    public static int dmLoss;
    public static int tdmWins;
    public static int tdmLoss;
    public static int sdWins;
    public static int sdLoss;
    public static int ctfWins;
    public static int ctfLoss;
    public static int lmsWins;
    public static int lmsLoss;

    // Total XP needed for the next level. ScoreTracker.TranslateXP sets it; 1250 is level 1's.
    public static int experienceToLevel = 1250;

    // XP earned in the current match, added to totalXP by EndGame.
    public static int matchXP;

    public static int headshots;
    public static int flagCaptures;
    public static int comCentersDestroyed;
    public static int freeFalls;
    public static int longestFall;

    // True once the portal's answer has been read.
    public static bool statsLoaded;

    /// <summary>
    /// The portal's answer replaces the counters, so XP from a match that was never finished is
    /// dropped, and the XP needed for the next level is worked out again.
    /// </summary>
    public virtual void GotStats()
    {
        statsLoaded = true;
        matchXP = 0;
        ScoreTracker.TranslateXP(totalXP);
    }

    public static void AddKill(bool headShot)
    {
        totalKills++;
        if (headShot)
            headshots++;
    }

    public static void AddDeath()
    {
        totalDeaths++;
    }

    public static void AddXP(int xp)
    {
        matchXP += xp;
    }

    public static void AddMoney(int amount)
    {
        money += amount;
    }

    public static void CapFlag()
    {
        flagCaptures++;
    }

    public static void ComCenterDestroy()
    {
        comCentersDestroyed++;
    }

    /// <summary>
    /// Only falls long enough to hurt are reported (more than 7 units).
    /// </summary>
    public static void FreeFall(int distance)
    {
        freeFalls++;
        if (distance > longestFall)
            longestFall = distance;
    }

    /// <summary>
    /// gameType is a GameType name as GameRules.EndRound passes it. Zombies keeps no win or loss
    /// count, and a tie arrives as a loss. The match's XP goes into totalXP here.
    /// </summary>
    public static void EndGame(string gameType, bool won)
    {
        switch (gameType)
        {
            case "Deathmatch":
                if (won) dmWins++; else dmLoss++;
                break;
            case "TeamDeathmatch":
                if (won) tdmWins++; else tdmLoss++;
                break;
            case "CaptureTheFlag":
                if (won) ctfWins++; else ctfLoss++;
                break;
            case "SearchAndDestroy":
                if (won) sdWins++; else sdLoss++;
                break;
            case "LastManStanding":
                if (won) lmsWins++; else lmsLoss++;
                break;
        }
        totalXP += matchXP;
        matchXP = 0;
        ScoreTracker.TranslateXP(totalXP);
    }
}
