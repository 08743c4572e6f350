using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 4: the main menu's jobs (name, portal stats and version message, Player Upgrades, 3D
// buttons, Options), driven from the start with the example's commands.
public class Issue4Tests : Play
{
    static bool Window(string title)
    {
        // Only a window whose title matches exactly counts; labels with the same text do not.
        return GUI.screen.Any(d => d.Kind == "Window" && d.Text == title);
    }

    static void Press(string button)
    {
        // The frame between pointing and pressing lets the button see the hover before the click
        // arrives.
        Run("point " + button, "frames 1", "down mouse0", "up mouse0");
    }

    // Closing the page writes the prefs; the next start reads them back.
    void Restart()
    {
        Host.Shutdown();
        // The restart does not save a name, so a prompt that shows after it would mean the stored
        // name was not read back.
        Boot(saveName: false);
    }

    [Fact]
    public void NamePromptStripsSignsWantsFiveCharactersAndIsNotShownAgain()
    {
        Boot(saveName: false);
        // "ab|c" loses its "|" and becomes "abc". At 3 characters it is refused, and the prompt
        // stays open with the five-character warning.
        Run("type \"new player name\" ab|c", "click Save and Continue");
        Assert.True(Shows("] abc") && Shows("must be 5 or more") && Shows("New player detected"));
        // Space, "|", "&" and tab are removed, leaving "Tester9", which is long enough and closes
        // the prompt.
        Run("type \"new player name\" Te st|er&\t9", "click Save and Continue");
        Assert.False(Shows("New player detected"));
        // The accepted name is stored in PlayerPrefs and is also the network player name.
        Assert.Equal("Tester9", PlayerPrefs.GetString("playerName"));
        Assert.Equal("Tester9", PhotonNetwork.playerName);
        Restart();
        Assert.False(Shows("New player detected"));
        // The page's answer when the name is taken.
        Web.SendToUnity("MenuButtons", "SetNameFailed", "Taken1");
        // The page's SetNameFailed answer is handled by the next frames. It puts the given name in
        // place and opens an Error window.
        Run("frames 2");
        Assert.Equal("Taken1", PhotonNetwork.playerName);
        Assert.True(Window("Error") && Shows("Username already taken, please try again."));
    }

    [Fact]
    public void PortalStatsAreLoadedAndTheVersionMessageShowsUntilDismissed()
    {
        // The portal of this test answers the version check with a message.
        string root = Path.Combine(Path.GetTempPath(), "www-" + System.Guid.NewGuid());
        string inc = Path.Combine(root, "www.game-portal.example", "_resources", "inc");
        Directory.CreateDirectory(inc);
        // The 14 comma-separated numbers fill the AchievementManager statistics in the order
        // listed below.
        File.WriteAllText(Path.Combine(inc, "getPlayer.php?gamerName=Tester1"), "57,43,6400,1250,4,6,9,7,2,3,1,2,3,5");
        File.WriteAllText(Path.Combine(inc, "getVersionMessage.php?version=1"), "Version 2 is out.");
        Host.Boot("Tester1", Path.Combine(root, "prefs.txt"));
        WWW.root = root;
        // The 15 seconds let the stats and version requests come back before the name prompt is
        // answered.
        Run("seconds 15", "type \"new player name\" Tester1", "click Save and Continue");
        Assert.True(AchievementManager.statsLoaded);
        Assert.Equal(new[] { 57, 43, 6400, 1250, 4, 6, 9, 7, 2, 3, 1, 2, 3, 5 }, new[] {
            AchievementManager.totalKills, AchievementManager.totalDeaths, AchievementManager.totalXP, AchievementManager.money,
            AchievementManager.dmWins, AchievementManager.dmLoss, AchievementManager.tdmWins, AchievementManager.tdmLoss,
            AchievementManager.sdWins, AchievementManager.sdLoss, AchievementManager.ctfWins, AchievementManager.ctfLoss,
            AchievementManager.lmsWins, AchievementManager.lmsLoss });
        // The loaded stats lead to the rank Lance Corporal and 7812 XP for the next level.
        Assert.Equal("Lance Corporal", ((PlayerUpgrades)Object.FindObjectOfType(typeof(PlayerUpgrades))).rankName);
        Assert.Equal(7812, AchievementManager.experienceToLevel);
        Assert.True(Shows("Version 2 is out."));
        // The version message stays until the player dismisses it.
        Run("click Dismiss");
        Assert.False(Shows("Version 2 is out."));
    }

    [Fact]
    public void PlayerUpgradesWindowShowsTheStatsAndRankAndSwitchesTabs()
    {
        Boot();
        Press("PlayerUpgrade");
        Assert.True(Window("Stats"));
        // K/D is kills over deaths: 57 / 43 = 1.3256, shown rounded to 1.33.
        Assert.True(Shows("Rank: Lance Corporal (level 3)") && Shows("Kills: 57") && Shows("Money: $1250") && Shows("K/D: 1.33"));
        Run("click Upgrades");
        Assert.True(Window("Upgrades") && Shows("Next rank: Corporal at 7812 XP"));
        Run("click Close");
        Assert.False(Window("Upgrades"));
    }

    [Fact]
    public void MenuButtonsHoverOpenTheirWindowAndBlurAndIgnoreThePointerWhileOpen()
    {
        Boot();
        GameObject options = GameObject.Find("Options");
        Material normal = options.renderer.sharedMaterial;
        Light light = options.GetComponentInChildren<Light>();
        Vignetting blur = Camera.main.GetComponent<Vignetting>();
        Run("point Options", "frames 1");
        // Hovering swaps the button to its hover material and widens its light from 2 to 5. Moving
        // the pointer away restores both.
        Assert.Same(options.GetComponent<Button>().hoverMaterial, options.renderer.sharedMaterial);
        Assert.Equal(5f, light.range);
        Run("mouse 0 0", "frames 1");
        Assert.Same(normal, options.renderer.sharedMaterial);
        Assert.Equal(2f, light.range);
        Press("Options");
        Assert.True(Window("Options"));
        // An open window blurs the menu camera to 35; closing it goes back to 1.
        Assert.Equal(35f, blur.blur);
        // While Options is open, the QuickPlay button gets no hover light and does not open its
        // window.
        Press("QuickPlay");
        Assert.Equal(2f, GameObject.Find("QuickPlay").GetComponentInChildren<Light>().range);
        Assert.False(Window("Searching For Game"));
        Run("click Save and Close");
        Assert.Equal(1f, blur.blur);
        Press("ServerBrowser");
        Assert.True(Window("Browse All Servers"));
        Run("click Back");
        // Once Options is closed, QuickPlay answers the pointer again.
        Press("QuickPlay");
        Assert.True(Window("Searching For Game"));
    }

    [Fact]
    public void OptionsApplyAndAreSavedAndComeBackAtTheNextStart()
    {
        Boot();
        Press("Options");
        // One pass sets a name, shadows, quality, resolution, effect toggles, controls and volume,
        // then saves them all with one button.
        Run("type \"new player name\" Renamed5", "type \"Shadow Distance\" 90", "type \"Shadow Cascades\" 2",
            "click Low", "click 1280x720", "click Anisotropic Filtering", "click Color Correction", "click Vignetting",
            "click Controls", "click Scope Toggle", "type \"Mouse Sensitivity\" 1.5", "click Audio", "type Volume 0.4",
            "click Save and Close");
        Run("frames 1"); // the page answers ChangeName on the next frame
        Assert.Equal("Renamed5", PhotonNetwork.playerName);
        // The Low quality preset gives a master texture limit of 3.
        Assert.Equal(3, QualitySettings.masterTextureLimit);
        Assert.True(Screen.width == 1280 && Screen.height == 720 && Screen.fullScreen);
        Assert.Equal(AnisotropicFiltering.ForceEnable, QualitySettings.anisotropicFiltering);
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Assert.True(Camera.main.GetComponent<ColorCorrectionCurves>().enabled);
        Assert.False(Camera.main.GetComponent<Vignetting>().enabled);
        // After a restart, only the saved prefs can bring these values back.
        Restart();
        Assert.Equal(90f, QualitySettings.shadowDistance);
        Assert.Equal(2, QualitySettings.shadowCascades);
        Assert.True(_QualityControl.enableAF && Camera.main.GetComponent<ColorCorrectionCurves>().enabled);
        Assert.False(Camera.main.GetComponent<Vignetting>().enabled);
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("mouseSensitivity"));
        Run("point Options", "frames 1", "down mouse0", "up mouse0", "click Controls");
        Assert.True(Shows("[Toggle on] Scope Toggle") && Shows("Mouse Sensitivity (1.50)"));
        // Resetting to defaults turns scope toggle off and mouse sensitivity back to 1.00.
        Run("click Reset to Defaults");
        Assert.True(Shows("[Toggle off] Scope Toggle") && Shows("Mouse Sensitivity (1.00)"));
    }

    // The effect toggles reach each listed camera, also after a skipped preview camera.
    [Fact]
    public void EffectTogglesReachEveryListedCameraButNotTheSkippedOnes()
    {
        Boot();
        // Builds one camera named PreviewCamera and one other camera, each with all four effects,
        // so both kinds of camera can be checked.
        Camera[] cams = new[] { "PreviewCamera", "Second" }.Select(n =>
        {
            GameObject go = new GameObject(n);
            go.AddComponent<Camera>();
            go.AddComponent<ColorCorrectionCurves>();
            go.AddComponent<Vignetting>();
            go.AddComponent<AntialiasingAsPostEffect>();
            go.AddComponent<SSAOEffect>();
            return go.camera;
        }).ToArray();
        ((_QualityControl)Object.FindObjectOfType(typeof(_QualityControl))).FindCameras();
        // After FindCameras the list is expected to hold two cameras.
        Assert.Equal(2, _QualityControl.cameras.length);
        _QualityControl.EnableCCC(true);
        Assert.True(cams[1].GetComponent<ColorCorrectionCurves>().enabled && Camera.main.GetComponent<ColorCorrectionCurves>().enabled);
        _QualityControl.EnableCCC(false);
        Assert.False(cams[1].GetComponent<ColorCorrectionCurves>().enabled || Camera.main.GetComponent<ColorCorrectionCurves>().enabled);
        // The preview camera's effect keeps its own state when the others are switched off.
        Assert.True(cams[0].GetComponent<ColorCorrectionCurves>().enabled);
    }
}
