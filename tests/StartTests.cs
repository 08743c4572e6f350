/*
 * Boots without saving a name, then checks for level 1, a Photon connection and the new-player
 * prompt.
 */
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void BootFadesTheLogosIntoTheMenuAndAsksANewPlayerForAName()
    {
        Boot(saveName: false);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(PhotonNetwork.connected);
        Assert.True(Shows("New player detected"));
    }
}
