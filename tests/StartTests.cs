/*
 * Drives the game from boot through scripted Run commands, stepping the engine frame by frame
 * where timing matters. It checks the sign-in state, the change from the Top scene to the Game
 * scene, the title screen's music, banner and interstitial overlay, and resuming into a saved
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void BootSignsInThenLoadsTheTitle()
    {
        Run("wait 1");
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
        // Waits add up: connected by 1 s, Top at 2.4 s, Game at 2.6 s.
        Run("wait 1.4");
        Assert.Equal("Top", SceneManager.GetActiveScene().name);
        Run("wait 0.2");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("top", GlobalObject.getInstance().StringParam);
    }

    [Fact]
    public void TitleIsBuiltWithItsBgmAndBannerAndTheInterstitialGoes()
    {
        // 2.6 s matches the moment the Game scene takes over in the previous test.
        string screen = Run("wait 2.6", "show");
        Assert.Contains("TitlePrefab", screen);
        Assert.Contains("(playing 311)", screen);
        Assert.Matches("<banner_promotion_[01]>", screen);
        // The interstitial's overlay comes 3 s later and goes when the stand-in reports back.
        int frames = 0;
        while (GameObject.Find("UICanvas/DUMMY") == null && frames++ < 300) Engine.Step();
        // The loop stops at 300 steps, so an overlay that never appears leaves frames at 301 and
        // fails the range.
        Assert.InRange(frames, 150, 200);
        // The overlay must last exactly one step.
        Engine.Step();
        Assert.Null(GameObject.Find("UICanvas/DUMMY"));
    }

    [Fact]
    public void ContinueStartsPlayInTheSavedScene()
    {
        Continue("SCENE_PLAYROOM");
        Assert.Null(GameObject.Find("UICanvas/TitlePrefab"));
        Assert.NotNull(GameObject.Find("UICanvas/Header"));
        Assert.NotNull(GameObject.Find("PanoramaView/TouchPlayroom"));
        Assert.Contains("Playroom", Run("show UICanvas"));
    }
}
