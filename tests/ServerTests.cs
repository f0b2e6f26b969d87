/*
 * Checks how the game copes with the API server being down at boot, and that the account and the
 * state held on the server survive a server restart.
 */
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
    [Fact]
    public void ServerDownLeavesErrorRemovesLoadingAndPlayGoesOn()
    {
        // The finally block starts the server again, even if an assertion fails.
        ApiServer.Stop();
        try
        {
            Restart();
            Run("wait 1.5");
            // With the server stopped the client reports Error, the loading object is removed and
            // the title still appears.
            Assert.Equal(ServerState.Error, Client.GetInstance().IsReady());
            Assert.Null(GameObject.Find("Loading"));
            Run("wait 3");
            Assert.NotNull(GameObject.Find("UICanvas/TitlePrefab"));
        }
        finally
        {
            ApiServer.Start();
        }
    }

    [Fact]
    public void AccountIsCreatedOnceAndANewServerStartStillKnowsItsMagatamaAndNoAds()
    {
        // The boot's handshake went out at construction; the one-second retry follows only a failed one.
        Assert.DoesNotContain("login/handshake", Logged("wait 1.5"));
        Assert.Equal(ServerState.Success, Client.GetInstance().IsReady());
        string userId = PlayerPrefs.GetString("user_id");
        Assert.NotEqual("", userId);
        Assert.NotEqual("", PlayerPrefs.GetString("login_hash"));
        // Magatama 3 and the no-ads status are stored on the server. The local values are zeroed
        // before Restart, so only a reload from the server can bring them back.
        Client.GetInstance().SetMagatamaCount("3", response => { });
        Client.GetInstance().SetClientStatusNotAd(response => { });
        Run("wait 0.1");
        ApiServer.Stop();
        ApiServer.Start();
        GameData.Instance.SetPayMagatama(0);
        GameData.Instance.IsPurchaseAds = false;
        Restart();
        Run("wait 1.5");
        Assert.Equal(userId, PlayerPrefs.GetString("user_id"));
        Assert.Equal(3, GameData.Instance.GetPayMagatama());
        Assert.True(GameData.Instance.IsPurchaseAds);
    }
}
