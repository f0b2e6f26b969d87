using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
    [Fact]
    public void AccountIsCreatedOnce()
    {
        Run("wait 1.5");
        Assert.Equal(ServerState.Success, Client.GetInstance().IsReady());
        string userId = PlayerPrefs.GetString("user_id");
        Assert.NotEqual("", userId);
        Assert.NotEqual("", PlayerPrefs.GetString("login_hash"));
        Restart();
        Run("wait 1.5");
        Assert.Equal(userId, PlayerPrefs.GetString("user_id"));
    }

    [Fact]
    public void ServerDownLeavesErrorRemovesLoadingAndPlayGoesOn()
    {
        ApiServer.Stop();
        try
        {
            Restart();
            Run("wait 1.5");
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
}
