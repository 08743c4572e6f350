/*
 * Plain serializable record holding a player's level and experience counters.
 */
using System; // Required for [Serializable]
[Serializable]
public class PlayerStats
{
    public int level;

    public int experience;

    public int experienceToLevel;
}
