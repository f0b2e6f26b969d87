/*
 * Drives the running game through scripted commands and checks what rooms, event chains and
 * options leave behind: scene strings, event flags, items, canvases, sounds, ads and vibrations.
 * Most tests start from ContinueWith, which waits out the title, sets the given flags and resumes
 * a saved scene. They then tap touch objects whose paths T builds from the current place key. Play
 * appends rows to the loaded event table and runs one key directly, so the later tests reach the
 * event manager's jump, end and error handling without real content. G and Manager are looked up
 * afresh on each access, so they follow scene reloads.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    void ContinueWith(string scene, params string[] flags)
    {
        // Flags are set after the three-second wait and before Continue, so the resumed scene
        // already has them when it starts.
        Run("wait 3");
        foreach (string f in flags) G.SetEventFlg(f);
        Continue(scene);
    }

    /// <summary>
    /// Next pages through the door hint that the playroom shows on arrival. IdleDollAfterTutorial
    /// taps it twice to close the hint.
    /// </summary>
    const string Next = "tap EventCanvas/TouchMsg/Next";
    static GameData G => GameData.Instance;
    static EventManager Manager => GameObject.Find("Manager").GetComponent<EventManager>();
    static float Yaw => GameObject.Find("CameraObject").transform.eulerAngles.y;
    static bool Flag(string f) => G.GetEventFlg(f);
    /// <summary>
    /// The path depends on the place key at the time of the call, so in the warehouse
    /// T("MAGATAMA_WAREHOUSE") gives tap PanoramaView/TouchWarehouse/MAGATAMA_WAREHOUSE, the object
    /// found directly below.
    /// </summary>
    static string T(string obj) => "tap PanoramaView/Touch" + G.GetNowPlaceKey() + "/" + obj;
    /// <summary>
    /// After a move this holds the name of the place that was left, as in the Playroom check once
    /// the dog room is entered.
    /// </summary>
    static string From => GlobalObject.getInstance().StringParam;
    static Image Img => GameObject.Find("EventCanvas/Image").GetComponent<Image>();
    static bool Has(string path) => GameObject.Find(path) != null;
    static bool E(string path) => Has("EventCanvas/" + path);
    static bool U(string path) => Has("UICanvas/" + path);

    [Fact]
    public void RoomSetUpOnArrival()
    {
        ContinueWith("SCENE_PLAYROOM", "FLG_MOVE_WAY_MSG_END");
        // Entering the dog room from the playroom is expected to start BGM 405, fade in from
        // white, show the header and the room name, show the banner and arm the random sound
        // timer. The seven-second wait covers the fade.
        Run(T("EVENT_MOVE_DOGROOM"), "wait 7");
        Assert.Equal("Playroom", From);
        string screen = Run("show");
        foreach (string part in new[] { "TouchDogroom", "Room (playing 405)", "PREFAB_FADE_IN_WHITE", "\"Dog Room\"", "Header", "in_11", "polygon_01 <01_1>" })
            Assert.Contains(part, screen);
        Assert.True(GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>().bannerShown && Manager.GetComponent<RandomSoundManager>().sec > 0);
    }

    [Fact]
    public void StillOpeningThenWarehouse()
    {
        // A new game from the title shows the opening still op_01 first. The opening then hands
        // over to the first warehouse scene, with touch blocked until the tutorial is closed.
        Run("wait 3", "tap UICanvas/TitlePrefab/New", "tap UICanvas/TitlePrefab/NewGamePop/Yes", "wait 5");
        Assert.Equal("op_01", Img.sprite.name);
        // At 0.9 seconds after Next the full-text prefab is still present. Only after three more
        // seconds has the scene moved on to the warehouse opening.
        Run("tap EventCanvas/PREFAB_FULL_TEXT/Next", "wait 0.9");
        Assert.True(E("PREFAB_FULL_TEXT"));
        Run("wait 3");
        Assert.Equal("SCENE_OP_WAREHOUSE", G.SceneString);
        Assert.Contains("Where am I?", Run("show EventCanvas/Msg"));
        Run("wait 8");
        Assert.Equal("SCENE_WAREHOUSE_FIRST op", G.SceneString + " " + From);
        // Touch stays off while tutorial 4 is open. Closing it restores touch and plays sound 140.
        Assert.False(G.CanTouchFlg);
        Run("tap UICanvas/PREFAB_TUTORIAL_4/Close");
        Assert.True(G.CanTouchFlg && AudioSource.Played.Contains("140"));
    }

    [Fact]
    public void TouchRunsChains()
    {
        ContinueWith("SCENE_WAREHOUSE_FIRST", "FLG_TUTORIAL_1");
        // Picking up the duster blocks touch while the item-get panel shows. About three seconds
        // later the flag and the item are set and touch is back.
        Run(T("EVENT_WAREHOUSE_DUSTER"));
        Assert.Contains("<item_duster>", Run("show EventCanvas/ItemGet"));
        Assert.True(AudioSource.Played.Contains("113") && !G.CanTouchFlg);
        Run("wait 3.1");
        Assert.True(Flag("FLG_WAREHOUSE_GET_DUSTER") && G.GetHasItem("item_duster") && G.CanTouchFlg);

        // A TEXT_ key only shows a message and raises the picture touch counter, and touch stays
        // enabled.
        Run(T("TEXT_PICTURE_WAREHOUSE"));
        Assert.True(G.PictureTouchCount == 1 && E("Msg") && G.CanTouchFlg);

        // Off and on again, the pickup still counts one tap once.
        GameObject magatama = GameObject.Find("PanoramaView/TouchWarehouse/MAGATAMA_WAREHOUSE");
        magatama.SetActive(false);
        magatama.SetActive(true);
        // Two taps give one magatama: the second tap adds nothing, and the pickup effect clone is
        // gone about a second later.
        Run(T("MAGATAMA_WAREHOUSE"), T("MAGATAMA_WAREHOUSE"));
        Assert.True(G.GetAllMagatama() == 1 && Flag("MAGATAMA_WAREHOUSE") && Has("GET_MAGATAMA(Clone)"));
        Run("wait 1.1");
        Assert.False(Has("GET_MAGATAMA(Clone)"));

        // With the duster held, the picture event shows its still. 4.5 seconds later the player is
        // in the playroom, coming from Warehouse, and no interstitial call has been logged.
        G.SetItem = "item_duster";
        Run(T("EVENT_WAREHOUSE_PICTURE"));
        Assert.Equal("warehouse_picture_01", Img.sprite.name);
        Assert.DoesNotContain("showIntersAd", Logged("wait 4.5"));
        Assert.Equal("SCENE_PLAYROOM Warehouse", G.SceneString + " " + From);
        // The arrival hint has two pages. After the second Next the message is gone and
        // FLG_MOVE_WAY_MSG_END is set, which is the flag other playroom tests pass to
        // ContinueWith.
        Assert.Contains("Tap a door", Run(Next, "show EventCanvas/TouchMsg"));
        Run(Next);
        Assert.True(!E("TouchMsg") && Flag("FLG_MOVE_WAY_MSG_END"));
    }

    [Fact]
    public void MovePlaceHighestOpenSceneViaInterstitial()
    {
        // With FLG_ESCAPE_PLAYROOM set, the move to the warehouse logs an interstitial request and
        // fades out. It then lands in SCENE_WAREHOUSE rather than the first-visit scene.
        ContinueWith("SCENE_EXHIBITION_I", "FLG_ESCAPE_PLAYROOM");
        Assert.Contains("showIntersAd 1", Logged(T("EVENT_MOVE_WAREHOUSE"), "wait 0.5"));
        Assert.True(U("FADE_OUT"));
        Run("wait 1.5");
        Assert.Equal("SCENE_WAREHOUSE ExhibitionI", G.SceneString + " " + From);
        Assert.True(U("PREFAB_FADE_IN(Clone)"));
        Run("wait 2", T("EVENT_MOVE_EXHIBITION_I"), "wait 4");
        Assert.Equal(180, Yaw, 1);
        // Clearing the flag sends the same move to the first-visit warehouse scene instead.
        G.SetNonActiveEventFlg("FLG_ESCAPE_PLAYROOM");
        Run(T("EVENT_MOVE_WAREHOUSE"), "wait 4");
        Assert.Equal("SCENE_WAREHOUSE_FIRST", G.SceneString);
    }

    [Fact]
    public void BackButtonStoredEventOnceElseEnd()
    {
        // The dog box stores no back event, so Back closes the box prefab, the back button and the
        // event image together.
        ContinueWith("SCENE_DOGROOM", "FLG_DOGROOM_AVOID_CLOTH");
        Run(T("EVENT_DOGROOM_BOX"));
        Assert.True(E("BackBtn") && E("PREFAB_DOGROOM_BOX"));
        Run("tap EventCanvas/BackBtn", "wait 0.3");
        Assert.False(E("BackBtn") || E("PREFAB_DOGROOM_BOX") || Img.enabled);

        ContinueWith("SCENE_EXHIBITION_II");
        // The frame event stores EVENT_EXHIBITION_II_FRAME_BACK. One Back tap runs it, resets the
        // stored key to the empty string and gives touch back.
        Run(T("EVENT_EXHIBITION_II_FRAME"));
        Assert.Equal("EVENT_EXHIBITION_II_FRAME_BACK", Manager.backBtnEvent);
        Run("tap EventCanvas/BackBtn", "wait 0.3");
        Assert.Equal("", Manager.backBtnEvent);
        Assert.True(!E("PREFAB_ONE_FRAME") && G.CanTouchFlg);
    }

    [Fact]
    public void IdleDollAfterTutorial()
    {
        ContinueWith("SCENE_PLAYROOM");
        // Twelve idle seconds after the hint closes, the falling doll has still not appeared.
        Run(Next, Next, "wait 12");
        Assert.False(U("PREFAB_FALL_DOLL"));
        Run(T("EVENT_MOVE_DOGROOM"), "wait 4");
        Run(T("EVENT_MOVE_PLAYROOM"), "wait 4");
        // The checks place the doll between 6 and 11 seconds after the drag that follows a leave
        // and return. FLG_COMMON_FALL_DOLL is set along with it.
        Run("wait 6", "drag PanoramaView 10 0", "wait 6");
        Assert.False(U("PREFAB_FALL_DOLL"));
        Run("wait 5");
        Assert.True(U("PREFAB_FALL_DOLL") && Flag("FLG_COMMON_FALL_DOLL"));
    }

    [Fact]
    public void RandomScareAndSounds()
    {
        ContinueWith("SCENE_DOGROOM");
        // On entry the random timer is between 60 and 119 seconds. After 60 seconds sound 334 or
        // 319 has played, and after 120 PREFAB_TELL is up with touch blocked.
        Assert.InRange(Manager.randomSec, 60, 119);
        Run("wait 60");
        Assert.Contains(AudioSource.Played, x => x == "334" || x == "319");
        Run("wait 60");
        Assert.True(U("PREFAB_TELL") && !G.CanTouchFlg);
        // Tapping PREFAB_TELL closes it and restores both touch and UI input.
        Run("tap UICanvas/PREFAB_TELL", "wait 0.1");
        Assert.True(!U("PREFAB_TELL") && G.CanTouchFlg && G.CanPushUIFlg);
    }

    [Fact]
    public void DragTurnsCameraGhostAndHand()
    {
        ContinueWith("SCENE_PORTRAIT");
        // The 13-second mirror event sets FLG_PORTRAIT_SAW_LADY and gives the portrait picture
        // before the drag.
        Run(T("EVENT_PORTRAIT_MIRROR"), "wait 13");
        Assert.True(Flag("FLG_PORTRAIT_SAW_LADY") && G.GetHasItem("item_picture_portrait"));
        // Seeding fixes any Random draws made after this point, so the hand check gives the same
        // result on each run.
        UnityEngine.Random.InitState(1);
        float yaw = Yaw;
        Run("drag PanoramaView -2000 0", "wait 1");
        Assert.NotEqual(yaw, Yaw);
        Assert.True(Flag("FLG_COMMON_HAND") && U("PREFAB_HAND"));
    }

    [Fact]
    public void NoVibrationWhenOffChainGoesOn()
    {
        ContinueWith("SCENE_DOGROOM");
        // With vibration off, the dog event logs no vibrator call and counts none. It still sets
        // its flag and shows its message.
        G.IsVIBRATE = false;
        Assert.DoesNotContain("[Vibrator]", Logged(T("EVENT_DOGROOM_DOG")));
        Assert.Equal(0, Engine.Vibrations);
        Assert.True(Flag("FLG_DOGROOM_WAKE_DOG") && Run("show EventCanvas/Msg").Contains("growls"));
    }

    [Fact]
    public void SoundFollowsOptions()
    {
        ContinueWith("SCENE_PORTRAIT");
        // With BGM and SE off, the Room, SE and BGM sources stay idle. The random sound still
        // plays 330 at volume 0.8, as the show output records.
        G.IsBGM = G.IsSE = false;
        Run("show");
        SoundManager m = SoundManager.Instance;
        m.StopRoomBGM();
        m.PlayRoomBGM("405", 0.5f);
        m.PlaySE("113");
        m.PlayRandomSE("330", 0.8f);
        Assert.Equal("SoundManager\n  Room\n  SE\n  BGM\n  Random\nplayed: 330 (volume 0.8)\n", Run("show SoundManager"));
        // With BGM on again, BGM 503 fades out to volume 0 within two seconds.
        G.IsBGM = true;
        m.PlayBGM("503", 1f);
        m.BGMFadeOut();
        Run("wait 2");
        Assert.Equal(0f, GameObject.Find("SoundManager/BGM").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void PrefabButtonsAndTapEffect()
    {
        ContinueWith("SCENE_PORTRAIT");
        G.IsVIBRATE = true;
        // Across the four prefab buttons the test expects one movie interstitial, two vibrations
        // including a 5 ms one, sound 602 and a moved event image.
        Run(T("EVENT_PORTRAIT_TV"));
        Vector3 at = Img.transform.position;
        int movies = AdfurikunMovieInterstitialUtility.Played;
        foreach (string b in new[] { "Play", "Knock" }) Run("tap EventCanvas/PREFAB_MOVIE_AD/" + b);
        Assert.Contains("[Vibrator] vibrate 5 ms", Logged("tap EventCanvas/PREFAB_MOVIE_AD/Buzz", "tap EventCanvas/PREFAB_MOVIE_AD/Shake"));
        Assert.Equal(movies + 1, AdfurikunMovieInterstitialUtility.Played);
        Assert.Equal(2, Engine.Vibrations);
        Assert.Contains("602", AudioSource.Played);
        Assert.NotEqual(at, Img.transform.position);
        Run("tap EventCanvas/PREFAB_MOVIE_AD/Close");
        Assert.False(E("PREFAB_MOVIE_AD"));
        Assert.Contains("goes dark", Run("show EventCanvas/Msg"));
        // One tap anywhere emits 100 particles from the UI camera's tap effect.
        var effect = GameObject.Find("UICamera/TapEffect").GetComponent<ParticleSystem>();
        int emitted = effect.emitted;
        Run("tap-at 10 10");
        Assert.Equal(emitted + 100, effect.emitted);
    }

    // Adds rows "name|no|kind|content|other" to the event table, runs key.
    static void Play(string key, params string[] rows)
    {
        // Each row is split on '|' into five fields, so empty fields still need their separators,
        // and the second field must parse as an int. The rows are added to the loaded EventData
        // list, so a later Play with no rows, as for T1 and T5 below, runs the rows added before.
        foreach (string[] f in Array.ConvertAll(rows, r => r.Split('|')))
            Resources.Load<EventData>("Xml/Data/EventData").list.Add(new() { name = f[0], no = int.Parse(f[1]), kind = f[2], content = f[3], other = f[4] });
        // StartEvent runs only when SetEvent accepts the key. An unknown key such as
        // TEXT_NO_SUCH_TEXT returns false.
        if (Manager.SetEvent(key)) Manager.StartEvent();
    }

    [Fact]
    public void JumpOffsets()
    {
        ContinueWith("SCENE_WAREHOUSE_FIRST", "FLG_TUTORIAL_1");
        // First run, with neither the duster flag nor the duster: row 1 falls through and row 2
        // sets FLG_GET_MEMO. Row 3 falls through, row 4 sets FLG_GET_DIARY, and row 5 enters T2 at
        // row 2, so T2's row 1 and FLG_GET_GUIDE are skipped.
        Play("T1", "T2|1|ACTIVE_EVENT_FLG|FLG_GET_GUIDE|", "T2|2|END_EVENT|isNotTouch|", "T1|1|JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG|FLG_WAREHOUSE_GET_DUSTER|3", "T1|2|ACTIVE_EVENT_FLG|FLG_GET_MEMO|",
            "T1|3|JUMP_EVENT_NO_WHEN_USE_ITEM|item_duster|5", "T1|4|ACTIVE_EVENT_FLG|FLG_GET_DIARY|", "T1|5|JUMP_EVENT|T2|2");
        Assert.True(Flag("FLG_GET_MEMO") && Flag("FLG_GET_DIARY") && !Flag("FLG_GET_GUIDE"));
        foreach (string f in new[] { "FLG_GET_MEMO", "FLG_GET_DIARY" }) G.SetNonActiveEventFlg(f);
        G.SetEventFlg("FLG_WAREHOUSE_GET_DUSTER");
        G.SetItem = "item_duster";
        // Second run, with both the flag and the held duster: the two conditional jumps skip rows
        // 2 and 4, so no flag is set. T2's END_EVENT isNotTouch then leaves touch off while UI
        // input stays usable.
        Play("T1");
        Assert.False(Flag("FLG_GET_MEMO") || Flag("FLG_GET_DIARY") || Flag("FLG_GET_GUIDE"));
        Assert.True(!G.CanTouchFlg && G.CanPushUIFlg);
    }

    [Fact]
    public void EndEventOptions()
    {
        ContinueWith("SCENE_PLAYROOM", "FLG_MOVE_WAY_MSG_END");
        Play("T3", "T3|1|SET_EVENT_BACKGROUND_SPRITE|playroom_warehouse_01|PlayroomAtlas1", "T3|2|CREATE_PREFAB|PREFAB_NOTE|");
        // isDspBackBtn shows the back button and isNotEndPrefab keeps PREFAB_NOTE open.
        Manager.EndEvent("isDspBackBtn,isNotEndPrefab");
        Assert.True(E("BackBtn") && E("PREFAB_NOTE"));
        // isNotEndEventCanvas keeps the event image. isNotUI gives touch back but not UI input,
        // and the back button and the note still close.
        Manager.EndEvent("isNotEndEventCanvas,isNotUI");
        Run("wait 0.1");
        Assert.False(E("BackBtn") || E("PREFAB_NOTE"));
        Assert.True(Img.enabled && G.CanTouchFlg && !G.CanPushUIFlg);
        // The options act separately: isDspBackBtn alone re-shows the back button and restores UI
        // input with the image still up. An empty option string ends everything.
        Manager.EndEvent("isDspBackBtn");
        Assert.True(Img.enabled && E("BackBtn") && G.CanPushUIFlg);
        Manager.EndEvent("");
        Assert.False(Img.enabled || E("BackBtn"));
    }

    [Fact]
    public void GapsUnknownKindsBadNumbersTextKeys()
    {
        ContinueWith("SCENE_EXHIBITION_I");
        Engine.Errors.Clear();
        // Rows 1 and 2 carry values that are not numbers, yet the chain goes on. Of the two rows
        // numbered 3 only the first runs, and the unknown kind at row 4 stops the chain before row
        // 5.
        Play("T4", "T4|1|DELAY|soon|", "T4|2|CHANGE_360VIEW_IMMEDIATE|01|x", "T4|3|ACTIVE_EVENT_FLG|FLG_GET_MEMO|", "T4|3|ACTIVE_EVENT_FLG|FLG_GET_DIARY|",
            "T4|4|NO_SUCH_KIND||", "T4|5|ACTIVE_EVENT_FLG|FLG_GET_GUIDE|");
        Assert.True(Flag("FLG_GET_MEMO") && !Flag("FLG_GET_DIARY") && !Flag("FLG_GET_GUIDE"));
        // Row 1 jumps by "x" when FLG_GET_MEMO is set. With the flag set the chain stops before
        // row 2. Once the flag is cleared, row 2 sets FLG_GET_GUIDE and row 4 does not run, since
        // there is no row 3.
        Play("T5", "T5|1|JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG|FLG_GET_MEMO|x", "T5|2|ACTIVE_EVENT_FLG|FLG_GET_GUIDE|", "T5|4|ACTIVE_EVENT_FLG|FLG_GET_DIARY|");
        Assert.False(Flag("FLG_GET_GUIDE"));
        G.SetNonActiveEventFlg("FLG_GET_MEMO");
        Play("T5");
        Assert.True(Flag("FLG_GET_GUIDE") && !Flag("FLG_GET_DIARY"));
        Assert.False(Manager.SetEvent("TEXT_NO_SUCH_TEXT"));
        // Seven errors have been counted since the clear at the start, across both tables and the
        // unknown text key.
        Assert.Equal(7, Engine.Errors.Count);
        Manager.EndEvent("");
        // Text keys still work after these failures: the sculpture text raises its counter and
        // leaves touch on.
        Run(T("TEXT_SCULPTURE_1"));
        Assert.True(G.SculptureTouchCount == 1 && G.CanTouchFlg);
    }
}
