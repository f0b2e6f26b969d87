using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    private void ContinueWith(string scene, params string[] flags)
    {
        Run("wait 3");
        foreach (string f in flags) GameData.Instance.SetEventFlg(f);
        Continue(scene);
    }

    private static EventManager Manager => GameObject.Find("Manager").GetComponent<EventManager>();
    private static float Yaw => GameObject.Find("CameraObject").transform.eulerAngles.y;
    private static bool Flag(string f) => GameData.Instance.GetEventFlg(f);
    private static bool Has(string path) => GameObject.Find(path) != null;

    // Runs the lines and returns what the game logged meanwhile.
    private string Logged(params string[] lines)
    {
        TextWriter old = Console.Out;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        try { Run(lines); } finally { Console.SetOut(old); }
        return text.ToString();
    }

    [Fact]
    public void ArrivingInARoomSetsItUp()
    {
        ContinueWith("SCENE_PLAYROOM", "FLG_MOVE_WAY_MSG_END");
        Run("tap PanoramaView/TouchPlayroom/EVENT_MOVE_DOGROOM", "wait 7");
        Assert.Equal("Playroom", GlobalObject.getInstance().StringParam);
        string screen = Run("show");
        foreach (string part in new[] { "TouchDogroom", "Room (playing 405)", "PREFAB_FADE_IN_WHITE", "\"Dog Room\"", "Header", "in_11" })
            Assert.Contains(part, screen);
        Assert.Equal("01_1", GameObject.Find("PanoramaView/Sphere/polygon_01").GetComponent<Renderer>().material.mainTexture.name);
        Assert.True(GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>().bannerShown);
        Assert.True(GameObject.Find("Manager").GetComponent<RandomSoundManager>().sec > 0);
        Assert.DoesNotContain(Engine.Errors, e => e.Contains("Exception"));
        Run("tap PanoramaView/TouchDogroom/EVENT_MOVE_PLAYROOM", "wait 4");
        Assert.Equal(290, Yaw, 1);
    }

    [Fact]
    public void NewGameOpeningIsAStillSceneThenLoadsTheWarehouse()
    {
        Run("wait 3", "tap UICanvas/TitlePrefab/New", "tap UICanvas/TitlePrefab/NewGamePop/Yes", "wait 5");
        Assert.Equal("op_01", GameObject.Find("EventCanvas/Image").GetComponent<Image>().sprite.name);
        Assert.False(Has("PanoramaView/TouchWarehouse"));
        Assert.Contains("(playing 501)", Run("show SoundManager"));
        Run("tap EventCanvas/PREFAB_FULL_TEXT/Next", "wait 0.9");
        Assert.True(Has("EventCanvas/PREFAB_FULL_TEXT"));
        Run("wait 3");
        Assert.Equal("SCENE_OP_WAREHOUSE", GameData.Instance.SceneString);
        Assert.Contains("Where am I?", Run("show EventCanvas/Msg"));
        Run("wait 8");
        Assert.Equal("SCENE_WAREHOUSE_FIRST", GameData.Instance.SceneString);
        Assert.Equal("op", GlobalObject.getInstance().StringParam);
        Assert.False(GameData.Instance.CanTouchFlg);
        Run("tap UICanvas/PREFAB_TUTORIAL_4/Close");
        Assert.True(GameData.Instance.CanTouchFlg);
        Assert.Contains("140", AudioSource.Played);
    }

    [Fact]
    public void TouchingObjectsRunsTheirChains()
    {
        ContinueWith("SCENE_WAREHOUSE_FIRST", "FLG_TUTORIAL_1");
        Run("tap PanoramaView/TouchWarehouse/EVENT_WAREHOUSE_DUSTER");
        Assert.Contains("<item_duster>", Run("show EventCanvas/ItemGet"));
        Assert.Contains("113", AudioSource.Played);
        Assert.False(GameData.Instance.CanTouchFlg);
        Run("wait 3.1");
        Assert.True(Flag("FLG_WAREHOUSE_GET_DUSTER") && GameData.Instance.GetHasItem("item_duster") && GameData.Instance.CanTouchFlg);

        Run("tap PanoramaView/TouchWarehouse/TEXT_PICTURE_WAREHOUSE");
        Assert.Equal(1, GameData.Instance.PictureTouchCount);
        Assert.True(Has("EventCanvas/Msg") && GameData.Instance.CanTouchFlg);

        Run("tap PanoramaView/TouchWarehouse/MAGATAMA_WAREHOUSE", "tap PanoramaView/TouchWarehouse/MAGATAMA_WAREHOUSE");
        Assert.Equal(1, GameData.Instance.GetAllMagatama());
        Assert.True(Flag("MAGATAMA_WAREHOUSE") && Has("GET_MAGATAMA(Clone)"));
        Run("wait 1.1");
        Assert.False(Has("GET_MAGATAMA(Clone)"));

        // Holding the duster, the picture jumps to its cleaning steps and pulls the player in (a white move).
        GameData.Instance.SetItem = "item_duster";
        Run("tap PanoramaView/TouchWarehouse/EVENT_WAREHOUSE_PICTURE");
        Assert.Equal("warehouse_picture_01", GameObject.Find("EventCanvas/Image").GetComponent<Image>().sprite.name);
        Assert.DoesNotContain("showIntersAd", Logged("wait 4.5"));
        Assert.Equal("SCENE_PLAYROOM", GameData.Instance.SceneString);
        Assert.Equal("Warehouse", GlobalObject.getInstance().StringParam);
        Run("tap EventCanvas/TouchMsg/Next");
        Assert.Contains("Tap a door", Run("show EventCanvas/TouchMsg"));
        Run("tap EventCanvas/TouchMsg/Next");
        Assert.False(Has("EventCanvas/TouchMsg"));
        Assert.True(Flag("FLG_MOVE_WAY_MSG_END"));
    }

    [Fact]
    public void MovePlacePicksTheHighestOpenSceneThroughTheInterstitial()
    {
        ContinueWith("SCENE_EXHIBITION_I", "FLG_ESCAPE_PLAYROOM");
        Assert.Contains("showIntersAd 1", Logged("tap PanoramaView/TouchExhibitionI/EVENT_MOVE_WAREHOUSE", "wait 0.5"));
        Assert.True(Has("UICanvas/FADE_OUT"));
        Run("wait 1.5");
        Assert.Equal("SCENE_WAREHOUSE", GameData.Instance.SceneString);
        Assert.Equal("ExhibitionI", GlobalObject.getInstance().StringParam);
        Assert.True(Has("UICanvas/PREFAB_FADE_IN(Clone)"));
        Run("wait 2", "tap PanoramaView/TouchWarehouse/EVENT_MOVE_EXHIBITION_I", "wait 4");
        Assert.Equal(180, Yaw, 1);
        GameData.Instance.SetNonActiveEventFlg("FLG_ESCAPE_PLAYROOM");
        Run("tap PanoramaView/TouchExhibitionI/EVENT_MOVE_WAREHOUSE", "wait 4");
        Assert.Equal("SCENE_WAREHOUSE_FIRST", GameData.Instance.SceneString);
    }

    [Fact]
    public void BackButtonRunsTheStoredEventOnceElseEndsTheEvent()
    {
        ContinueWith("SCENE_DOGROOM", "FLG_DOGROOM_AVOID_CLOTH");
        Run("tap PanoramaView/TouchDogroom/EVENT_DOGROOM_BOX");
        Assert.True(Has("EventCanvas/BackBtn") && Has("EventCanvas/PREFAB_DOGROOM_BOX"));
        Run("tap EventCanvas/BackBtn", "wait 0.3");
        Assert.False(Has("EventCanvas/BackBtn") || Has("EventCanvas/PREFAB_DOGROOM_BOX"));
        Assert.False(GameObject.Find("EventCanvas/Image").GetComponent<Image>().enabled);

        ContinueWith("SCENE_EXHIBITION_II");
        Run("tap PanoramaView/TouchExhibitionII/EVENT_EXHIBITION_II_FRAME");
        Assert.Equal("EVENT_EXHIBITION_II_FRAME_BACK", Manager.backBtnEvent);
        Run("tap EventCanvas/BackBtn", "wait 0.3");
        Assert.Equal("", Manager.backBtnEvent);
        Assert.False(Has("EventCanvas/PREFAB_ONE_FRAME"));
        Assert.True(GameData.Instance.CanTouchFlg);
    }

    [Fact]
    public void IdleDollFallsInThePlayroomAfterTheTutorialOnly()
    {
        ContinueWith("SCENE_PLAYROOM");
        Run("tap EventCanvas/TouchMsg/Next", "tap EventCanvas/TouchMsg/Next", "wait 12");
        Assert.False(Has("UICanvas/PREFAB_FALL_DOLL"));
        Run("tap PanoramaView/TouchPlayroom/EVENT_MOVE_DOGROOM", "wait 4", "tap PanoramaView/TouchDogroom/EVENT_MOVE_PLAYROOM", "wait 4");
        // Dragging the view starts the idle count again.
        Run("wait 6", "drag PanoramaView 10 0", "wait 6");
        Assert.False(Has("UICanvas/PREFAB_FALL_DOLL"));
        Run("wait 5");
        Assert.True(Has("UICanvas/PREFAB_FALL_DOLL") && Flag("FLG_COMMON_FALL_DOLL"));
    }

    [Fact]
    public void RandomScareAndRandomSoundsComeAfterTheirCountdowns()
    {
        ContinueWith("SCENE_DOGROOM");
        Assert.InRange(Manager.randomSec, 60, 119);
        Run("wait 60");
        Assert.True(AudioSource.Played.Contains("334") || AudioSource.Played.Contains("319"));
        Run("wait 60");
        Assert.True(Has("UICanvas/PREFAB_TELL"));
        Assert.False(GameData.Instance.CanTouchFlg);
        Run("tap UICanvas/PREFAB_TELL", "wait 0.1");
        Assert.False(Has("UICanvas/PREFAB_TELL"));
        Assert.True(GameData.Instance.CanTouchFlg && GameData.Instance.CanPushUIFlg);
    }

    [Fact]
    public void DraggingTurnsTheCameraAndPortraitGhostAndHandFollow()
    {
        ContinueWith("SCENE_PLAYROOM", "FLG_MOVE_WAY_MSG_END");
        float yaw = Yaw;
        Run("drag PanoramaView -100 0", "wait 1");
        Assert.NotEqual(yaw, Yaw);

        ContinueWith("SCENE_PORTRAIT");
        Run("tap PanoramaView/TouchPortrait/EVENT_PORTRAIT_MIRROR", "wait 13");
        Assert.True(Flag("FLG_PORTRAIT_SAW_LADY") && GameData.Instance.GetHasItem("item_picture_portrait"));
        UnityEngine.Random.InitState(1);
        Run("drag PanoramaView -2000 0", "wait 1");
        Assert.True(Flag("FLG_COMMON_HAND") && Has("UICanvas/PREFAB_HAND"));
    }

    [Fact]
    public void VibrationFollowsTheOptionAndTheChainGoesOn()
    {
        foreach (bool on in new[] { true, false })
        {
            ContinueWith("SCENE_DOGROOM");
            GameData.Instance.IsVIBRATE = on;
            GameData.Instance.SetNonActiveEventFlg("FLG_DOGROOM_WAKE_DOG");
            int before = Engine.Vibrations;
            Run("tap PanoramaView/TouchDogroom/EVENT_DOGROOM_DOG");
            Assert.Equal(on ? before + 1 : before, Engine.Vibrations);
            Assert.Contains("growls", Run("show EventCanvas/Msg"));
        }
    }

    [Fact]
    public void SoundFollowsTheOptions()
    {
        ContinueWith("SCENE_PORTRAIT");
        Assert.Contains("Room (playing 329)", Run("show SoundManager"));
        GameData.Instance.IsBGM = false;
        GameData.Instance.IsSE = false;
        int se = AudioSource.Played.Count;
        SoundManager.Instance.StopRoomBGM();
        SoundManager.Instance.PlayRoomBGM("405", 0.5f);
        SoundManager.Instance.PlaySE("113");
        SoundManager.Instance.PlayRandomSE("330", 0.8f);
        Assert.DoesNotContain("(playing", Run("show SoundManager"));
        Assert.Equal(new[] { "330" }, AudioSource.Played.GetRange(se, AudioSource.Played.Count - se));
        GameData.Instance.IsBGM = true;
        SoundManager.Instance.PlayBGM("503", 1f);
        SoundManager.Instance.BGMFadeOut();
        Run("wait 2");
        Assert.Equal(0f, GameObject.Find("SoundManager/BGM").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void EventPrefabButtonsAndTapEffect()
    {
        ContinueWith("SCENE_PORTRAIT");
        GameData.Instance.IsVIBRATE = true;
        Run("tap PanoramaView/TouchPortrait/EVENT_PORTRAIT_TV");
        Transform image = GameObject.Find("EventCanvas/Image").transform;
        Vector3 at = image.position;
        int movies = AdfurikunMovieInterstitialUtility.Played, buzz = Engine.Vibrations;
        Run("tap EventCanvas/PREFAB_MOVIE_AD/Play", "tap EventCanvas/PREFAB_MOVIE_AD/Knock", "tap EventCanvas/PREFAB_MOVIE_AD/Buzz", "tap EventCanvas/PREFAB_MOVIE_AD/Shake");
        Assert.Equal(movies + 1, AdfurikunMovieInterstitialUtility.Played);
        Assert.Equal(buzz + 1, Engine.Vibrations);
        Assert.Contains("602", AudioSource.Played);
        Assert.NotEqual(at, image.position);
        Run("tap EventCanvas/PREFAB_MOVIE_AD/Close");
        Assert.False(Has("EventCanvas/PREFAB_MOVIE_AD"));
        Assert.Contains("goes dark", Run("show EventCanvas/Msg"));
        ParticleSystem effect = GameObject.Find("UICamera/TapEffect").GetComponent<ParticleSystem>();
        int emitted = effect.emitted;
        Run("tap-at 10 10");
        Assert.Equal(emitted + 100, effect.emitted);
    }

    // Adds steps "name|no|kind|content|other" to the loaded event table, then runs the event key.
    private static void Play(string key, params string[] rows)
    {
        foreach (string[] f in Array.ConvertAll(rows, r => r.Split('|')))
            Resources.Load<EventData>("Xml/Data/EventData").list.Add(new EventData.Param { name = f[0], no = int.Parse(f[1]), kind = f[2], content = f[3], other = f[4] });
        if (Manager.SetEvent(key)) Manager.StartEvent();
    }

    [Fact]
    public void JumpsLandOnTheStepTheyName()
    {
        ContinueWith("SCENE_WAREHOUSE_FIRST", "FLG_TUTORIAL_1");
        Play("T1", "T2|1|ACTIVE_EVENT_FLG|FLG_GET_GUIDE|", "T2|2|END_EVENT|isNotTouch|", "T1|1|JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG|FLG_WAREHOUSE_GET_DUSTER|3", "T1|2|ACTIVE_EVENT_FLG|FLG_GET_MEMO|",
            "T1|3|JUMP_EVENT_NO_WHEN_USE_ITEM|item_duster|5", "T1|4|ACTIVE_EVENT_FLG|FLG_GET_DIARY|", "T1|5|JUMP_EVENT|T2|2");
        Assert.True(Flag("FLG_GET_MEMO") && Flag("FLG_GET_DIARY") && !Flag("FLG_GET_GUIDE"));
        GameData.Instance.SetNonActiveEventFlg("FLG_GET_MEMO");
        GameData.Instance.SetNonActiveEventFlg("FLG_GET_DIARY");
        GameData.Instance.SetEventFlg("FLG_WAREHOUSE_GET_DUSTER");
        GameData.Instance.SetItem = "item_duster";
        Play("T1");
        Assert.False(Flag("FLG_GET_MEMO") || Flag("FLG_GET_DIARY") || Flag("FLG_GET_GUIDE"));
        Assert.True(!GameData.Instance.CanTouchFlg && GameData.Instance.CanPushUIFlg);
    }

    [Fact]
    public void EndEventOptionsDecideBackButtonImagePrefabsAndInput()
    {
        ContinueWith("SCENE_PLAYROOM", "FLG_MOVE_WAY_MSG_END");
        Image image = GameObject.Find("EventCanvas/Image").GetComponent<Image>();
        Play("T3", "T3|1|SET_EVENT_BACKGROUND_SPRITE|playroom_warehouse_01|PlayroomAtlas1", "T3|2|CREATE_PREFAB|PREFAB_NOTE|");
        Manager.EndEvent("isDspBackBtn,isNotEndPrefab");
        Run("wait 0.1");
        Assert.True(Has("EventCanvas/BackBtn") && Has("EventCanvas/PREFAB_NOTE"));
        Manager.EndEvent("isNotEndEventCanvas,isNotUI");
        Run("wait 0.1");
        Assert.False(Has("EventCanvas/BackBtn") || Has("EventCanvas/PREFAB_NOTE"));
        Assert.True(image.enabled && GameData.Instance.CanTouchFlg && !GameData.Instance.CanPushUIFlg);
        Manager.EndEvent("isDspBackBtn");
        Assert.True(image.enabled && Has("EventCanvas/BackBtn") && GameData.Instance.CanPushUIFlg);
        Manager.EndEvent("");
        Assert.False(image.enabled || Has("EventCanvas/BackBtn"));
    }

    [Fact]
    public void GapsUnknownKindsBadNumbersAndTextKeys()
    {
        ContinueWith("SCENE_EXHIBITION_I");
        Engine.Errors.Clear();
        Play("T4", "T4|1|DELAY|soon|", "T4|2|CHANGE_360VIEW_IMMEDIATE|01|x", "T4|3|ACTIVE_EVENT_FLG|FLG_GET_MEMO|", "T4|3|ACTIVE_EVENT_FLG|FLG_GET_DIARY|",
            "T4|4|NO_SUCH_KIND||", "T4|5|ACTIVE_EVENT_FLG|FLG_GET_GUIDE|");
        Assert.True(Flag("FLG_GET_MEMO") && !Flag("FLG_GET_DIARY") && !Flag("FLG_GET_GUIDE"));
        Play("T5", "T5|1|JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG|FLG_GET_MEMO|x", "T5|2|ACTIVE_EVENT_FLG|FLG_GET_GUIDE|", "T5|4|ACTIVE_EVENT_FLG|FLG_GET_DIARY|");
        Assert.False(Flag("FLG_GET_GUIDE"));
        GameData.Instance.SetNonActiveEventFlg("FLG_GET_MEMO");
        Play("T5");
        Assert.True(Flag("FLG_GET_GUIDE") && !Flag("FLG_GET_DIARY"));
        Assert.False(Manager.SetEvent("TEXT_NO_SUCH_TEXT"));
        foreach (string e in new[] { "ディレイ", "360度view", "重なって", "イベント指定間違い", "JumpEventWhenHasEventFlg", "飛んでる", "テキストメッセージ" })
            Assert.Contains(Engine.Errors, x => x.Contains(e));

        Manager.EndEvent("");
        Run("tap PanoramaView/TouchExhibitionI/TEXT_SCULPTURE_1");
        Assert.Equal(1, GameData.Instance.SculptureTouchCount);
        Assert.Equal(0, GameData.Instance.PictureTouchCount);
        Assert.True(GameData.Instance.CanTouchFlg && Has("EventCanvas/Msg"));
    }
}
