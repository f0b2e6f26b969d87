/*
 * Covers services around play: save and restore across a restart, the defaults of a first run,
 * analytics hits per flag, the no-ads purchase, the movie interstitial, the debug scene list and
 * the grid example scene. Jump opens the debug list and picks a row to load a preset scene.
 * OverlayWhileTouching fires a touch handler directly, so the ad overlay can be checked before any
 * frame passes.
 */
using System;
using System.Linq;
using System.Reflection;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class ServiceTests : GameTest
{
    const string Row = "DBG/Scroll/Viewport/Content/Item(Clone)#";

    // The debug list's row n (SceneData order): 5 Exhibition I, 6 Exhibition II, 8 Playroom, 11 Portrait.
    void Jump(int n)
    {
        Run("wait 3", "tap DBG/Button", "tap " + Row + n, "wait 6");
    }

    // Touches the object as the host does, but reports whether the ad overlay is up before the next frame.
    static bool OverlayWhileTouching(string path)
    {
        GameObject obj = GameObject.Find(path);
        // Buttons are clicked through onClick, and other touch objects through their TapGesture.
        if (obj.GetComponent<Button>() != null) obj.GetComponent<Button>().onClick.Invoke();
        else obj.GetComponent<TapGesture>().Tap();
        return GameObject.Find("UICanvas/DUMMY") != null;
    }

    static bool Banner => GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>().bannerShown;

    [Fact]
    public void WhatThePlayerDidIsThereAfterQuitAndRestart()
    {
        // The memo is opened in the archive and BGM is switched off. After Restart these must come
        // back, while the unread diary stays unread.
        Jump(6);
        Run("tap UICanvas/Header/Archive", "wait 1", "tap UICanvas/ArchivePop/List/Scroll/Viewport/Content/file_memo", "wait 1",
            "tap UICanvas/ArchivePop/ArchiveTextDetail(Clone)/Close", "wait 1", "tap UICanvas/ArchivePop/Close",
            "tap UICanvas/Header/Config", "wait 1", "tap UICanvas/ConfigPop/BGM/OFF", "tap UICanvas/ConfigPop/Close", "wait 1");
        // ADsTime is set to a fixed value and compared after Restart to show that it is saved.
        GameData.Instance.ADsTime = new DateTime(2026, 12, 18, 10, 30, 0);
        Restart();
        GameData data = GameData.Instance;
        Assert.Equal("SCENE_EXHIBITION_II", data.SceneString);
        Assert.True(data.GetEventFlg("FLG_ESCAPE_PLAYROOM"));
        Assert.True(data.GetHasItem("item_big_frame"));
        Assert.True(data.GetArchiveData("file_diary"));
        Assert.True(data.ReadFile("file_memo"));
        Assert.False(data.ReadFile("file_diary"));
        Assert.False(data.IsBGM);
        Assert.Equal(new DateTime(2026, 12, 18, 10, 30, 0), data.ADsTime);
        // After Start the archive shows the room name, and the memo row's New image is off because
        // the memo was read.
        Run("wait 3", "tap UICanvas/TitlePrefab/Start", "wait 3", "tap UICanvas/Header/Archive", "wait 1");
        Assert.Contains("Exhibition Room II", Show("UICanvas"));
        Assert.Contains("New [Image off]", Show("UICanvas/ArchivePop/List/Scroll/Viewport/Content/file_memo"));
    }

    [Fact]
    public void FirstRunWithoutSaveStartsFromTheOpeningWithDefaults()
    {
        // With no SaveData key the game starts at SCENE_OP with the sketchbook, all options on and
        // a playroom enter count of 1.
        Run("wait 3");
        GameData data = GameData.Instance;
        Assert.False(PlayerPrefs.HasKey("SaveData"));
        Assert.Equal("SCENE_OP", data.SceneString);
        Assert.True(data.GetHasItem("item_sketchbook"));
        Assert.False(data.GetHasItem("item_oil"));
        Assert.False(data.GetEventFlg("FLG_TUTORIAL_1"));
        Assert.True(data.IsBGM && data.IsSE && data.IsVIBRATE);
        Assert.Equal(1, data.PlayroomEnterCount);
    }

    [Fact]
    public void EachAnalyticsFlagSendsItsKindNumberAndOtherFlagsSendNothing()
    {
        Jump(8);
        Assert.Contains("screen Playroom", GoogleAnalyticsV4.Hits);
        GameData data = GameData.Instance;
        // Each public static field of AnalyticsKind names a flag. Setting that flag must send
        // exactly one hit whose event path contains the field's value. A flag that is not listed
        // there sends none.
        foreach (FieldInfo kind in typeof(AnalyticsKind).GetFields())
        {
            GoogleAnalyticsV4.Hits.Clear();
            data.SetEventFlg(kind.Name);
            Assert.StartsWith("event Event/Clear/" + kind.GetValue(null) + "_", Assert.Single(GoogleAnalyticsV4.Hits));
        }
        GoogleAnalyticsV4.Hits.Clear();
        data.SetEventFlg("FLG_MOVE_WAY_MSG_END");
        Assert.Empty(GoogleAnalyticsV4.Hits);
    }

    [Fact]
    public void NoAdsPurchaseHidesTheBannerAndSkipsTheOverlay()
    {
        Run("wait 1");
        // IsPurchaseAds is set before Restart, so the new session runs with no ads. There is no
        // banner, and the warehouse move shows no overlay but still completes.
        GameData.Instance.IsPurchaseAds = true;
        Restart();
        Jump(5);
        Assert.False(Banner);
        Assert.False(OverlayWhileTouching("PanoramaView/TouchExhibitionI/EVENT_MOVE_WAREHOUSE"));
        Run("wait 3");
        Assert.Equal("SCENE_WAREHOUSE_FIRST", GameData.Instance.SceneString);
        Assert.False(Banner);
    }

    [Fact]
    public void MovieInterstitialFromTheTvAndTheBackKey()
    {
        Jump(11);
        Run("tap PanoramaView/TouchPortrait/EVENT_PORTRAIT_TV", "wait 1", "tap EventCanvas/PREFAB_MOVIE_AD/Play");
        Assert.Equal(1, AdfurikunMovieInterstitialUtility.Played);
        // The back key also plays a movie interstitial, raising the count to 2.
        Run("key Escape");
        Assert.Equal(2, AdfurikunMovieInterstitialUtility.Played);
    }

    [Fact]
    public void DebugListRowResetsThenPresetsItsSceneAndLoadsGame()
    {
        Run("wait 1");
        // The item, archive entry and flag set here are gone after the row tap, which shows that
        // the row resets state before applying its own preset.
        GameData.Instance.SetItemFlg("item_invisible_ink");
        GameData.Instance.SetArchiveGet("file_dog_photo");
        GameData.Instance.SetEventFlg("FLG_MOVE_WAY_MSG_END");
        Run("wait 2", "tap DBG/Button");
        SoundManager.Instance.PlayBGM("405", 1);
        Assert.Contains("BGM (playing 405)", Show("SoundManager"));
        string list = Show("DBG/Scroll/Viewport/Content");
        // The list has one Item(Clone) row for each scene dictionary entry.
        Assert.Equal(GameData.Instance.GetSceneDic().Count, list.Split('\n').Count(l => l.Contains("Item(Clone)")));
        Assert.Contains("Text \"Exhibition II\"", Run("show " + Row + 6));
        Run("tap " + Row + 6);
        GameData data = GameData.Instance;
        // The row tap at once stops the BGM started above, and BGM 311 is not playing either.
        Assert.Contains("BGM\n", Show("SoundManager"));
        Assert.DoesNotContain("playing 311", Show("SoundManager"));
        Run("wait 6");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("SCENE_EXHIBITION_II", data.SceneString);
        Assert.True(data.GetHasItem("item_bar") && data.GetArchiveData("file_ghoulian_1") && data.GetEventFlg("FLG_EXHIBITION_II_OPEN_GLASS_CASE"));
        Assert.False(data.GetHasItem("item_invisible_ink") || data.GetArchiveData("file_dog_photo") || data.GetEventFlg("FLG_MOVE_WAY_MSG_END"));
        Assert.Contains("Exhibition Room II", Show("UICanvas"));
    }

    [Fact]
    public void GridExampleBuildsTheDiscAlignsTheClickedPointAndShowsItsText()
    {
        string screen = Run("scene GridExample", "show");
        Assert.Contains("drawn: Click and drag a block over the grid", screen);
        GFPolarGrid grid = GameObject.Find("PolarGrid").GetComponent<GFPolarGrid>();
        Vector3[] disc = GameObject.Find("PolarGrid").GetComponent<MeshCollider>().sharedMesh.vertices;
        // The disc mesh has sectors times smoothness plus 2 vertices, and every vertex after the
        // first lies at radius size.x.
        Assert.Equal(grid.sectors * grid.smoothness + 2, disc.Length);
        Assert.All(disc.Skip(1), v => Assert.Equal(grid.size.x, v.magnitude, 3));
        // A drag onto the disc draws a green sphere at (1.0, 0.6) and a red one at (0.7, 0.7).
        // Both are gone a second later.
        screen = Run("drag PolarGrid 200 120", "show");
        Assert.Contains("drawn: sphere (1.0, 0.6, 0.0) r=0.3 RGBA(0.000, 1.000, 0.000, 1.000)", screen);
        Assert.Contains("drawn: sphere (0.7, 0.7, 0.0) r=0.3 RGBA(1.000, 0.000, 0.000, 1.000)", screen);
        Assert.DoesNotContain("sphere", Run("wait 1", "show"));
        // A drag to world (1.7, 1.7), outside the disc: the ray misses the mesh and the point falls back to the grid's position.
        screen = Run("drag PolarGrid 326 326", "show");
        Assert.Contains("drawn: sphere (1.4, 1.4", screen);
        Assert.DoesNotContain("sphere (1.7, 1.7", screen);
    }
}
