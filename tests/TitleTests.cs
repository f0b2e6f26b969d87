/*
 * Exercises the title screen's buttons and the in-play config popup by tapping object paths under
 * the UI canvases. Each test then checks GameData, PlayerPrefs, the SoundManager's AudioSources,
 * the active scene, opened URLs or recorded analytics hits. Most tests wait 3 s first so the title
 * is built, and Restart between steps shows what survives a relaunch. The helpers read a sound
 * source's playing flag, force the Google Play connection state, and tap through the two-page
 * tutorial message shown after continuing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    private const string Title = "UICanvas/TitlePrefab/";

    private static bool Playing(string source)
    {
        // A missing source object makes Find return null and the test fails here.
        return GameObject.Find("SoundManager/" + source).GetComponent<AudioSource>().isPlaying;
    }

    private static void SignIn(GPConnectionState state)
    {
        // Static property, so the reflection call passes null as its target.
        typeof(GooglePlayConnection).GetProperty("State").SetValue(null, state);
    }

    private void EndTutorial()
    {
        Run("tap EventCanvas/TouchMsg/Next", "wait 1", "tap EventCanvas/TouchMsg/Next", "wait 1");
    }

    [Fact]
    public void NewGameAsksThenResetsAndSkipLeavesTheOpening()
    {
        Run("wait 3");
        GameData.Instance.SceneString = "SCENE_PLAYROOM";
        // A saved scene and 2 magatama are set so the reset done by Yes is observable.
        GameData.Instance.AddFreeMagatama(2);
        Run("tap " + Title + "New", "tap " + Title + "NewGamePop/No", "wait 0.1");
        Assert.Null(GameObject.Find(Title + "NewGamePop"));
        Run("tap " + Title + "New", "tap " + Title + "NewGamePop/Yes");
        Assert.Equal("SCENE_OP", GameData.Instance.SceneString);
        Assert.Equal(0, GameData.Instance.GetAllMagatama());
        Assert.NotNull(GameObject.Find("UICanvas/FADE_OUT"));
        Run("wait 1.9");
        // StringParam stays "top" until the scene switch at about 2 s, then becomes "newgame".
        Assert.Equal("top", GlobalObject.getInstance().StringParam);
        Run("wait 0.2");
        Assert.Equal("newgame", GlobalObject.getInstance().StringParam);
        Assert.Contains("<op_01>", Run("show EventCanvas"));
        // Skipping the opening moves play to the first warehouse scene.
        Run("tap UICanvas/PREFAB_SKIP", "wait 2.1");
        Assert.Equal("SCENE_WAREHOUSE_FIRST", GameData.Instance.SceneString);
        Assert.NotNull(GameObject.Find("PanoramaView/TouchWarehouse"));
    }

    [Fact]
    public void LoadWithAdsShowsTheShopOffer()
    {
        // With IsPurchaseAds left unset, Load opens NotPurchaseSavePop, unlike the next test,
        // which sets it.
        Run("wait 3", "tap " + Title + "Load", "tap " + Title + "NotPurchaseSavePop/No", "wait 0.1");
        Assert.Null(GameObject.Find(Title + "NotPurchaseSavePop"));
        Run("tap " + Title + "Load", "tap " + Title + "NotPurchaseSavePop/Shop", "wait 0.1");
        Assert.Null(GameObject.Find(Title + "NotPurchaseSavePop"));
        // Shop opens HintPop on its Shop page rather than its List.
        Assert.NotNull(GameObject.Find("UICanvas/HintPop/Shop/Scroll"));
        Assert.Null(GameObject.Find("UICanvas/HintPop/List"));
        Run("tap UICanvas/HintPop/Shop/Close", "wait 0.1");
        Assert.Null(GameObject.Find("UICanvas/HintPop"));
    }

    [Fact]
    public void LoadWithoutSlotShowsTheError()
    {
        Run("wait 3");
        // With ads purchased, Load asks through SavedataLoadPop; with no saved slot, OK shows the
        // error and the title stays.
        GameData.Instance.IsPurchaseAds = true;
        Run("tap " + Title + "Load", "tap " + Title + "SavedataLoadPop/No", "wait 0.1");
        Assert.Null(GameObject.Find(Title + "SavedataLoadPop"));
        Run("tap " + Title + "Load", "tap " + Title + "SavedataLoadPop/OK", "wait 0.1");
        Assert.NotNull(GameObject.Find("UICanvas/SaveLoadErrorPop"));
        Assert.NotNull(GameObject.Find(Title + "Start"));
        Run("tap UICanvas/SaveLoadErrorPop/Close", "wait 0.1");
        Assert.Null(GameObject.Find("UICanvas/SaveLoadErrorPop"));
    }

    [Fact]
    public void LoadedSlotKeepsMagatamaHintsAndOptions()
    {
        Run("wait 1");
        GameData.Instance.IsPurchaseAds = true;
        Continue("SCENE_PLAYROOM");
        EndTutorial();
        Run("tap UICanvas/Header/Save", "tap UICanvas/SavePop/Yes", "wait 0.2");
        // These changes come after the save. After loading, the scene reverts to the saved one,
        // but magatama, hint release and SE keep their post-save values.
        GameData.Instance.SceneString = "SCENE_WAREHOUSE";
        GameData.Instance.AddFreeMagatama(3);
        GameData.Instance.SetHintRelease("1");
        GameData.Instance.IsSE = false;
        Restart();
        Run("wait 3", "tap " + Title + "Load", "tap " + Title + "SavedataLoadPop/OK", "wait 3");
        Assert.Equal("SCENE_PLAYROOM", GameData.Instance.SceneString);
        Assert.NotNull(GameObject.Find("PanoramaView/TouchPlayroom"));
        Assert.Null(GameObject.Find(Title + "Start"));
        Assert.Equal(3, GameData.Instance.GetAllMagatama());
        Assert.True(GameData.Instance.IsHintRelease("1"));
        Assert.False(GameData.Instance.IsSE);
    }

    [Fact]
    public void ConfigTogglesSaveOptionsAndStartFromThem()
    {
        Run("wait 3", "tap " + Title + "Config");
        const string pop = Title + "ConfigPop/";
        // The popup shows the stored user_id after "No:", and that id is non-empty.
        Assert.Equal("No:" + PlayerPrefs.GetString("user_id"), GameObject.Find(pop + "UserID").GetComponent<Text>().text);
        Assert.NotEqual("", PlayerPrefs.GetString("user_id"));
        // In show output, "[on]" marks the selected choice; BGM starts on ON.
        Assert.Contains("ON [on]", Run("show " + pop + "BGM"));
        Run("tap " + pop + "BGM/OFF");
        Assert.False(GameData.Instance.IsBGM);
        Assert.False(Playing("Room"));
        Run("tap " + pop + "BGM/ON");
        Assert.True(GameData.Instance.IsBGM);
        Assert.True(Playing("Room"));
        // Turn all three options off so the restart can check that they persist.
        Run("tap " + pop + "SE/OFF", "tap " + pop + "VIBRATE/OFF", "tap " + pop + "BGM/OFF", "tap " + pop + "Close", "wait 0.1");
        Assert.Null(GameObject.Find(Title + "ConfigPop"));
        Restart();
        string shown = Run("wait 3", "tap " + Title + "Config", "show " + pop.TrimEnd('/'));
        Assert.Contains("OFF [on]", shown);
        Assert.DoesNotContain("ON [on]", shown);
        Assert.False(GameData.Instance.IsSE || GameData.Instance.IsVIBRATE || GameData.Instance.IsBGM);
        Assert.False(Playing("Room"));
    }

    [Fact]
    public void ConfigInPlayStopsBothBgmAndGoesBackToTheTitle()
    {
        Continue("SCENE_PLAYROOM");
        EndTutorial();
        // A second track on the BGM source, alongside Room, so the toggle can be seen acting on
        // both.
        SoundManager.Instance.PlayBGM("501", 1);
        Run("tap UICanvas/Header/Config", "tap UICanvas/ConfigPop/BGM/OFF");
        Assert.False(Playing("Room") || Playing("BGM"));
        Run("tap UICanvas/ConfigPop/BGM/ON");
        Assert.True(Playing("Room") && Playing("BGM"));
        Run("tap UICanvas/ConfigPop/Close", "wait 0.1");
        Assert.Null(GameObject.Find("UICanvas/ConfigPop"));
        SoundManager.Instance.StopBGM(); // as an event's STOP_BGM: opening Config leaves it stopped
        // Answering No must not restart the stopped BGM.
        Run("tap UICanvas/Header/Config", "tap UICanvas/ConfigPop/Top", "tap UICanvas/ConfigPop/TopPop/No");
        Assert.False(Playing("BGM"));
        Assert.Null(GameObject.Find("UICanvas/ConfigPop/TopPop"));
        Run("tap UICanvas/ConfigPop/Top", "tap UICanvas/ConfigPop/TopPop/Yes");
        Assert.NotNull(GameObject.Find("UICanvas/FADE_OUT"));
        var scenes = new System.Collections.Generic.List<string>();
        // Steps for 70 frames, recording the scene names; the Black scene must appear before Game
        // returns with the title's Start button.
        for (int i = 0; i < 70; i++) { Engine.Step(); scenes.Add(SceneManager.GetActiveScene().name); }
        Assert.Contains("Black", scenes);
        Assert.Equal("Game", scenes.Last());
        Assert.NotNull(GameObject.Find(Title + "Start"));
    }

    [Fact]
    public void AchievementsNeedTheSignIn()
    {
        Run("wait 3", "tap " + Title + "Achievements");
        // Connected since boot, the first tap opens the achievements UI. Connecting and
        // disconnected states show different error texts and leave the count at 1.
        Assert.Equal(1, GooglePlayManager.AchievementsUIShown);
        SignIn(GPConnectionState.STATE_CONNECTING);
        Run("tap " + Title + "Achievements");
        Assert.Equal("現在Google Play サービスに接続中です。", GameObject.Find("UICanvas/GameCenterErrorPop/Text").GetComponent<Text>().text);
        Run("tap UICanvas/GameCenterErrorPop/Close", "wait 0.1");
        SignIn(GPConnectionState.STATE_DISCONNECTED);
        Run("tap " + Title + "Achievements");
        Assert.Equal("Google Play サービスにログインしてください。", GameObject.Find("UICanvas/GameCenterErrorPop/Text").GetComponent<Text>().text);
        Assert.Equal(1, GooglePlayManager.AchievementsUIShown);
    }

    [Fact]
    public void SnsSharesAndFallsBackToTheTweetIntent()
    {
        Run("wait 3", "tap " + Title + "SNS", "tap " + Title + "SNSPop/Twitter", "tap " + Title + "SNSPop/Line");
        // Both share buttons are tapped, yet only the tweet intent URL is opened, while each logs
        // its own analytics event.
        string url = Assert.Single(Engine.OpenedUrls);
        Assert.Matches(@"^http://twitter\.com/intent/tweet\?text=.+", url);
        Assert.Contains("event SNS/Share/Twitter/1", GoogleAnalyticsV4.Hits);
        Assert.Contains("event SNS/Share/Line/1", GoogleAnalyticsV4.Hits);
        Run("tap " + Title + "SNSPop/Close", "wait 0.1");
        Assert.Null(GameObject.Find(Title + "SNSPop"));
    }

    [Fact]
    public void PortalAndPromoOpenTheirPages()
    {
        string banner = Run("wait 3", "show " + Title + "Promo");
        Run("tap " + Title + "Portal", "tap " + Title + "Promo");
        Assert.Equal(2, Engine.OpenedUrls.Count);
        Assert.StartsWith("https://", Engine.OpenedUrls[0]);
        // A banner_promotion_0 banner opens a twitter.com page; the other banner opens an https
        // page elsewhere.
        Assert.Equal(banner.Contains("banner_promotion_0"), Engine.OpenedUrls[1].StartsWith("https://twitter.com/"));
    }
}
