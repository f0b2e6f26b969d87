/*
 * Drives the game's endings end to end with host command lines: each test gets into a scene
 * through Continue, directly or by way of HangAndConfirm or PlayEnding, taps through the ending,
 * then checks UI texts, GameData, the unlocked achievements, analytics hits and the URLs the
 * engine opened. Star and LitStars turn a star count into a screen tap and the lit images back
 * into a count. Text reads a Text component by scene path. Each Run keeps its taps and waits in
 * order, because a path is tapped only after the step before it has opened that popup.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndingTests : GameTest
{
    /// <summary>
    /// Order matters: HangAndConfirm puts index i into picture slot i + 1, so swapping the first
    /// two pictures gives the miss ending.
    /// </summary>
    static readonly string[] RightPictures = { "item_picture_portrait", "item_picture_dogroom", "item_picture_crucifixion", "item_picture_playroom" };

    // Hangs the pictures, backs out of the frame and confirms the pop; returns the scene that follows; a last show clears the clips played so far.
    string HangAndConfirm(string scene, bool bigFrame, params string[] pictures)
    {
        Continue(scene);
        if (bigFrame) GameData.Instance.SetEventFlg("FLG_EXHIBITION_II_SET_BIG_FRAME");
        // Slot keys are 1-based strings, so pictures[0] goes into "1" and pictures[3] into "4".
        for (int i = 0; i < pictures.Length; i++) GameData.Instance.SetPictureDic((i + 1).ToString(), pictures[i]);
        // Taps the frame, leaves it with BackBtn and accepts the completion pop; the 8-second wait
        // covers the move into the ending scene before SceneString is read at the return.
        Run("tap PanoramaView/TouchExhibitionII/EVENT_EXHIBITION_II_FRAME", "wait 1", "tap EventCanvas/BackBtn", "wait 1",
            "tap UICanvas/PREFAB_SELECT_COMPLETE_POP/OK", "wait 8", "show");
        return GameData.Instance.SceneString;
    }

    // Plays an ending scene up to its review stars (or its ending).
    void PlayEnding(string scene)
    {
        Continue(scene);
        // Next moves past the full-screen text the ending opens with.
        Run("tap EventCanvas/PREFAB_FULL_TEXT/Next", "wait 1");
    }

    /// <summary>
    /// Stars sit 100 px apart on y 960 with star 3 at x 540: Star(1) taps x 340 and Star(5) taps x
    /// 740.
    /// </summary>
    static string Star(int n) => "tap-at " + (540 + (n - 3) * 100) + " 960";

    /// <summary>
    /// A star is lit when its Image is enabled, so unlit stars still exist and are found by path.
    /// </summary>
    static int LitStars() => Enumerable.Range(1, 5).Count(n => GameObject.Find("UICanvas/PREFAB_REVIEW/" + n).GetComponent<UnityEngine.UI.Image>().enabled);

    static string Text(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

    [Fact]
    public void RightPicturesInTheBigFrameEndInTheClearEndingThenShareAndTitle()
    {
        // The big-frame flag plus the four right pictures in order lead to the clear ending.
        Assert.Equal("SCENE_ED_FRAME_CLEAR", HangAndConfirm("SCENE_EXHIBITION_II_FRAME", true, RightPictures));
        Assert.Equal("PREFAB_FRAME\n  FRAME\n    Picture1 <exhibition_two_frame_06>\n    Picture2 <exhibition_two_frame_04>\n"
            + "    Picture3 <exhibition_two_frame_05>\n    Picture4 <exhibition_two_frame_07>\n", Show("UICanvas/PREFAB_FRAME"));
        // Five stars, then declining the store pop, reach the ending panel.
        Run("tap EventCanvas/PREFAB_FULL_TEXT/Next", "wait 1", Star(5), "tap UICanvas/PREFAB_REVIEW/Decide", "tap UICanvas/PREFAB_REVIEW_STORE/No");
        Assert.StartsWith("ED4 ", Text("UICanvas/PREFAB_ENDING/EDName"));
        Assert.Equal("30%", Text("UICanvas/PREFAB_ENDING/Achievement"));
        Assert.Equal(1, GameData.Instance.ClearCount);
        Assert.Contains("ACHIEVEMENT_ID_16", GooglePlayManager.UnlockedAchievements);
        // Achievement 20 is expected only when the local hour at this assert is from 9 through 16.
        Assert.Equal(DateTime.Now.Hour is >= 9 and < 17, GooglePlayManager.UnlockedAchievements.Contains("ACHIEVEMENT_ID_20"));
        Assert.Contains("event AchievementRate/Rate/30%/1", GoogleAnalyticsV4.Hits);
        Assert.Contains("event GameClear/ClearCount/1/1", GoogleAnalyticsV4.Hits);

        // Title replaces the ending panel with the share pop, whose Twitter button opens a URL
        // carrying the escaped rate.
        Run("tap UICanvas/PREFAB_ENDING/Title", "wait 2.5", "tap UICanvas/PREFAB_END_SHARE/Twitter");
        Assert.Null(GameObject.Find("UICanvas/PREFAB_ENDING"));
        Assert.Contains(WWW.EscapeURL("30%"), Engine.OpenedUrls.Last());
        Run("tap UICanvas/PREFAB_END_SHARE/Title", "wait 3");
        Assert.NotNull(GameObject.Find("UICanvas/TitlePrefab"));
        Assert.Equal("SCENE_OP", GameData.Instance.SceneString);
        // Back at the title, the hung pictures are cleared: slot 1 reads empty.
        Assert.Equal("", GameData.Instance.GetPictureDic()["1"]);
    }

    [Fact]
    public void EscapeWithThePlayroomPhotoAsksForStarsAndMailsUnderFour()
    {
        Continue("SCENE_WAREHOUSE");
        Run("tap PanoramaView/TouchWarehouse/EVENT_WAREHOUSE_EXIT", "wait 1");
        // Without the playroom photo the exit shows the locked-door message instead of an ending.
        Assert.Contains("The door will not open", Run("show EventCanvas/Msg"));
        Run("wait 3");
        GameData.Instance.SetItemFlg("item_picture_playroom");
        Run("tap PanoramaView/TouchWarehouse/EVENT_WAREHOUSE_EXIT", "wait 5", "tap EventCanvas/PREFAB_FULL_TEXT/Next", "wait 1");
        Assert.Equal("SCENE_ED_ESCAPE", GameData.Instance.SceneString);
        // Decide stays hidden until a star is chosen.
        Assert.Null(GameObject.Find("UICanvas/PREFAB_REVIEW/Decide"));

        // Three stars, below four, skip the store pop: the review closes, the ending panel shows
        // and the mail pop is offered.
        Run(Star(3), "tap UICanvas/PREFAB_REVIEW/Decide", "wait 1");
        Assert.Contains("event Review/Valuation/3/1", GoogleAnalyticsV4.Hits);
        Assert.Null(GameObject.Find("UICanvas/PREFAB_REVIEW"));
        Assert.StartsWith("ED2 ", Text("UICanvas/PREFAB_ENDING/EDName"));
        Assert.Contains("ACHIEVEMENT_ID_14", GooglePlayManager.UnlockedAchievements);
        Run("tap UICanvas/PREFAB_REVIEW_MAIL/Yes");
        Assert.StartsWith("mailto:", Engine.OpenedUrls.Last());
        // The mail body carries the escaped ID line; the next assert makes sure the ID is not
        // empty, so this match is not trivial.
        Assert.Contains(WWW.EscapeURL("ID:" + PlayerPrefs.GetString("user_id") + "\n"), Engine.OpenedUrls.Last());
        Assert.NotEqual("", PlayerPrefs.GetString("user_id"));
        Assert.Null(GameObject.Find("UICanvas/PREFAB_REVIEW_MAIL"));
    }

    [Fact]
    public void WrongOrMissingPicturesOrNoBigFrameEndInTheMissEnding()
    {
        // Without the big-frame flag, one right picture in slot 1 gives the miss ending, and only
        // Picture1 is listed in the frame.
        Assert.Equal("SCENE_ED_FRAME_MISS", HangAndConfirm("SCENE_EXHIBITION_II", false, "item_picture_portrait"));
        Assert.Equal("PREFAB_FRAME\n  FRAME\n    Picture1 <exhibition_two_frame_06>\n", Show("UICanvas/PREFAB_FRAME"));
        Run("tap EventCanvas/PREFAB_FULL_TEXT/Next", "wait 1");
        Assert.StartsWith("ED3 ", Text("UICanvas/PREFAB_ENDING/EDName"));
        Assert.Contains("ACHIEVEMENT_ID_15", GooglePlayManager.UnlockedAchievements);
        // The miss ending has no review stars.
        Assert.Null(GameObject.Find("UICanvas/PREFAB_REVIEW"));

        // Restart reboots on the same save folder before each further case.
        Restart();
        // All four right pictures with the first two swapped still miss.
        Assert.Equal("SCENE_ED_FRAME_MISS", HangAndConfirm("SCENE_EXHIBITION_II_FRAME", true, "item_picture_dogroom", "item_picture_portrait", "item_picture_crucifixion", "item_picture_playroom"));
        Assert.Contains("Picture1 <exhibition_two_frame_04>", Show("UICanvas/PREFAB_FRAME"));
        Restart();
        // Three right pictures and an empty slot 4 miss too, and the empty slot shows its image
        // off.
        Assert.Equal("SCENE_ED_FRAME_MISS", HangAndConfirm("SCENE_EXHIBITION_II_FRAME", true, RightPictures.Take(3).Append("").ToArray()));
        Assert.Contains("Picture4 [Image off]", Show("UICanvas/PREFAB_FRAME"));
    }

    [Fact]
    public void RateAddsThePointsOfSetFlagsAndHintsAtAMissingOneUntilFull()
    {
        Run("wait 1");
        GameData.Instance.SetEventFlg("FLG_DOGROOM_CLEAR_BOX");
        GameData.Instance.SetEventFlg("FLG_MENU_VIEW_GHOULIAN");
        // Two flags and a clear count of 2 are set on the running game before PlayEnding reboots
        // into the cutter ending.
        GameData.Instance.ClearCount = 2;
        PlayEnding("SCENE_ED_CUTTER");
        Assert.StartsWith("ED1 ", Text("UICanvas/PREFAB_ENDING/EDName"));
        Assert.Equal("45%", Text("UICanvas/PREFAB_ENDING/Achievement"));
        // Finishing an ending raises ClearCount by one, from 2 to 3.
        Assert.Equal(3, GameData.Instance.ClearCount);
        string hint = Text("UICanvas/PREFAB_ENDING/Hint");
        // Achievement rows whose flag is still unset; six remain here, and the shown hint must
        // match exactly one of them, whose no completes the hint title.
        var missing = GameData.Instance.GetAchievementDic().Values.Where(a => !GameData.Instance.GetEventFlg(a.flgName)).ToList();
        Assert.Equal(6, missing.Count);
        AchievementData.Param row = Assert.Single(missing, a => a.hint == hint);
        Assert.Equal("達成への道 その" + row.no, Text("UICanvas/PREFAB_ENDING/HintTitle"));
        Assert.Contains("ACHIEVEMENT_ID_13", GooglePlayManager.UnlockedAchievements);
        Assert.DoesNotContain("ACHIEVEMENT_ID_19", GooglePlayManager.UnlockedAchievements);

        Restart();
        Run("wait 3");
        // Setting every row's flag gives 100%, which blanks the hint title but keeps a hint text
        // and unlocks achievement 19.
        foreach (var a in GameData.Instance.GetAchievementDic().Values) GameData.Instance.SetEventFlg(a.flgName);
        PlayEnding("SCENE_ED_CUTTER");
        Assert.Equal("100%", Text("UICanvas/PREFAB_ENDING/Achievement"));
        Assert.Equal("", Text("UICanvas/PREFAB_ENDING/HintTitle"));
        Assert.NotEqual("", Text("UICanvas/PREFAB_ENDING/Hint"));
        Assert.Contains("ACHIEVEMENT_ID_19", GooglePlayManager.UnlockedAchievements);
    }

    [Fact]
    public void DiagnosisPicksOneOfEightTypesFromTheTouchCounts()
    {
        // Only the ending panel is needed; each case sets both touch counts and then opens the
        // diagnosis pop.
        PlayEnding("SCENE_ED_CUTTER");
        // Boundary pairs for the eight titles: ties such as (0, 0) and (15, 15) give sculpture
        // titles, while (10, 9) and (20, 19) give painting titles.
        var cases = new (int picture, int sculpture, string title)[] {
            (9, 0, "絵画好きタイプ"), (10, 9, "絵画美術館のオーナータイプ"), (20, 19, "絵画の研究者タイプ"), (35, 0, "絵画の鑑定人タイプ"),
            (0, 0, "彫刻好きタイプ"), (15, 15, "彫刻美術館のオーナータイプ"), (19, 34, "ベテラン彫刻家タイプ"), (0, 35, "彫刻の鑑定人タイプ") };
        foreach (var c in cases)
        {
            GameData.Instance.PictureTouchCount = c.picture;
            GameData.Instance.SculptureTouchCount = c.sculpture;
            Run("tap UICanvas/PREFAB_ENDING/Diagnosis");
            Assert.Equal(c.title, Text("UICanvas/PREFAB_DIAGNOSIS_POP/Title"));
            Assert.NotEqual("", Text("UICanvas/PREFAB_DIAGNOSIS_POP/Contents"));
            // Only the last case is shared: the Twitter URL carries the escaped title and 8.jpg is
            // written under persistentDataPath.
            if (c.picture == 0 && c.sculpture == 35)
            {
                Run("tap UICanvas/PREFAB_DIAGNOSIS_POP/Twitter");
                Assert.Contains(WWW.EscapeURL(c.title), Engine.OpenedUrls.Last());
                Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/8.jpg"));
            }
            // Closing before the next case lets the next Diagnosis tap open the pop again.
            Run("tap UICanvas/PREFAB_DIAGNOSIS_POP/Close");
        }
    }

    [Fact]
    public void StarsLightUpToTheStarTouchedOrDraggedToAndFourOrMoreGoToTheStore()
    {
        PlayEnding("SCENE_ED_ESCAPE");
        for (int n = 1; n <= 5; n++)
        {
            // Touching star n lights stars 1 through n.
            Run(Star(n));
            Assert.Equal(n, LitStars());
        }
        // A tap at y 1200, off the star row, leaves the two lit stars as they are.
        Run(Star(2), "tap-at 540 1200");
        Assert.Equal(2, LitStars());
        // Dragging star 1 (x 340) 300 px to the right ends at x 640, which is star 4's position,
        // so four stars light up.
        Run("drag UICanvas/PREFAB_REVIEW/1 300 0");
        Assert.Equal(4, LitStars());
        // Four stars lead to the store pop; Yes opens the store page, closes the pop and leaves
        // the ending panel showing.
        Run("tap UICanvas/PREFAB_REVIEW/Decide", "tap UICanvas/PREFAB_REVIEW_STORE/Yes");
        Assert.Contains("event Review/Valuation/4/1", GoogleAnalyticsV4.Hits);
        Assert.StartsWith("market://details?id=", Engine.OpenedUrls.Last());
        Assert.Null(GameObject.Find("UICanvas/PREFAB_REVIEW_STORE"));
        Assert.NotNull(GameObject.Find("UICanvas/PREFAB_ENDING"));
    }
}
