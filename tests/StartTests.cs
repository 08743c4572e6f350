using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : System.IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-start-" + System.Guid.NewGuid() + ".txt");

    public void Dispose()
    {
        Host.Shutdown();
        File.Delete(prefs);
    }

    [Fact]
    public void BootFadesTheLogosIntoTheMenuAndAsksANewPlayerForAName()
    {
        Host.Boot("Tester1", prefs);
        Assert.Equal(0, Application.loadedLevel);
        Engine.RunSeconds(15);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(PhotonNetwork.connected);
        Assert.True(GUI.ScreenShows("New player detected"));
    }
}
