/*
 * Runs a first launch with Play.Launch and checks that a second of play loads the 24-entry car
 * table and the singletons, puts car 0 in top slot 0, and holds time at scale 0 behind the privacy
 * panel until its button is clicked.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstLaunchReadsTheTableSeedsTheGarageAndRunsOnAfterThePrivacyPanel()
    {
        Play.Launch();
        Play.Type("wait 1");
        Assert.Equal(24, GameManager.instance.carParas.Count);
        Assert.NotNull(GSdk.instance);
        Assert.NotNull(SoundManager.instance);
        Assert.Contains("setContext com.unity3d.player.UnityPlayer.currentActivity", AndroidJavaObject.calls);
        Assert.True(PreManager.isCarUnlock(0));
        Assert.Equal(0, PreManager.getGarageTopCarId(0));
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("GDPRCanvas(Clone)/Panel/Accept/Label: accept", Host.Show());
        Play.Type("click GRPD.closeGPDRPanel", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("gdpr"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.errors);
    }
}
