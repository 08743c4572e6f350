/*
 * Checks the level TranslateXP returns for given XP, and that each call leaves
 * AchievementManager.experienceToLevel at the next threshold: 1250 below it, then 3125.
 */
using Xunit;

public class ScoreTrackerTests
{
    [Fact]
    public void TranslateXPClimbsOneLevelPerThresholdAndNamesTheNext()
    {
        Assert.Equal(1, ScoreTracker.TranslateXP(0));
        Assert.Equal(1250, AchievementManager.experienceToLevel);
        Assert.Equal(1, ScoreTracker.TranslateXP(1249));
        Assert.Equal(2, ScoreTracker.TranslateXP(1250));
        Assert.Equal(3125, AchievementManager.experienceToLevel);
        Assert.Equal(3, ScoreTracker.TranslateXP(3125));
    }
}
