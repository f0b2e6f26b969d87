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
        foreach (string part in new[] { "TouchDogroom", "Room (playing 405)", "PREFAB_FADE_IN_WHITE", "Text \"Dog Room\"", "Header", "in_11", "in_12" })
            Assert.Contains(part, screen);
        Assert.Equal("01_1", GameObject.Find("PanoramaView/Sphere/polygon_01").GetComponent<Renderer>().material.mainTexture.name);
        Assert.True(GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>().bannerShown);
        Assert.True(GameObject.Find("Manager").GetComponent<RandomSoundManager>().sec > 0);
        Assert.Empty(Engine.Errors.FindAll(e => e.Contains("Exception")));
        // Back in the Playroom from the Dogroom the camera faces the Dogroom door.
        Run("tap PanoramaView/TouchDogroom/EVENT_MOVE_PLAYROOM", "wait 4");
        Assert.Equal(290, Yaw, 1);
    }

    [Fact]
    public void NewGameOpeningIsAStillSceneThenLoadsTheWarehouse()
    {
        Run("wait 3", "tap UICanvas/TitlePrefab/New", "tap UICanvas/TitlePrefab/NewGamePop/Yes", "wait 5");
        Assert.Equal("op_01", GameObject.Find("EventCanvas/Image").GetComponent<Image>().sprite.name);
        Assert.Null(GameObject.Find("PanoramaView/TouchWarehouse"));
        Assert.Contains("(playing 501)", Run("show SoundManager"));
        Run("tap EventCanvas/PREFAB_FULL_TEXT/Next", "wait 0.9");
        Assert.NotNull(GameObject.Find("EventCanvas/PREFAB_FULL_TEXT"));
        Run("wait 3");
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_FULL_TEXT"));
        Assert.Equal("SCENE_OP_WAREHOUSE", GameData.Instance.SceneString);
        Assert.Contains("Where am I?", Run("show EventCanvas/Msg"));
        Run("wait 8");
        Assert.Equal("SCENE_WAREHOUSE_FIRST", GameData.Instance.SceneString);
        Assert.Equal("op", GlobalObject.getInstance().StringParam);
        Assert.NotNull(GameObject.Find("UICanvas/PREFAB_TUTORIAL_4"));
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
        Assert.True(GameData.Instance.GetHasItem("item_duster"));
        Assert.Contains("113", AudioSource.Played);
        Assert.False(GameData.Instance.CanTouchFlg);
        Run("wait 3.1");
        Assert.True(GameData.Instance.GetEventFlg("FLG_WAREHOUSE_GET_DUSTER"));
        Assert.True(GameData.Instance.CanTouchFlg);
        Assert.Null(GameObject.Find("EventCanvas/ItemGet"));

        Run("tap PanoramaView/TouchWarehouse/TEXT_PICTURE_WAREHOUSE");
        Assert.Equal(1, GameData.Instance.PictureTouchCount);
        Assert.True(GameData.Instance.CanTouchFlg);
        Assert.NotNull(GameObject.Find("EventCanvas/Msg"));

        Run("tap PanoramaView/TouchWarehouse/MAGATAMA_WAREHOUSE", "tap PanoramaView/TouchWarehouse/MAGATAMA_WAREHOUSE");
        Assert.Equal(1, GameData.Instance.GetAllMagatama());
        Assert.True(GameData.Instance.GetEventFlg("MAGATAMA_WAREHOUSE"));
        Assert.NotNull(GameObject.Find("GET_MAGATAMA(Clone)"));
        Run("wait 1.1");
        Assert.Null(GameObject.Find("GET_MAGATAMA(Clone)"));

        // With the duster held the picture jumps to its cleaning steps and pulls the player in.
        GameData.Instance.SetItem = "item_duster";
        Run("tap PanoramaView/TouchWarehouse/EVENT_WAREHOUSE_PICTURE");
        Assert.True(GameData.Instance.GetEventFlg("FLG_WAREHOUSE_CLEAN_PICTURE"));
        Assert.Equal("warehouse_picture_01", GameObject.Find("EventCanvas/Image").GetComponent<Image>().sprite.name);
        string log = Logged("wait 4.5");
        Assert.DoesNotContain("showIntersAd", log);
        Assert.Equal("SCENE_PLAYROOM", GameData.Instance.SceneString);
        Assert.Equal("Warehouse", GlobalObject.getInstance().StringParam);
        Assert.Contains("TouchMsg", Run("show EventCanvas"));
        Run("tap EventCanvas/TouchMsg/Next");
        Assert.Contains("Tap a door", Run("show EventCanvas/TouchMsg"));
        Run("tap EventCanvas/TouchMsg/Next");
        Assert.Null(GameObject.Find("EventCanvas/TouchMsg"));
        Assert.True(GameData.Instance.GetEventFlg("FLG_MOVE_WAY_MSG_END"));
    }

    [Fact]
    public void MovePlacePicksTheHighestOpenSceneThroughTheInterstitial()
    {
        ContinueWith("SCENE_EXHIBITION_I", "FLG_ESCAPE_PLAYROOM");
        string log = Logged("tap PanoramaView/TouchExhibitionI/EVENT_MOVE_WAREHOUSE", "wait 0.5");
        Assert.Contains("showIntersAd 1", log);
        Assert.NotNull(GameObject.Find("UICanvas/FADE_OUT"));
        Run("wait 1.5");
        Assert.Equal("SCENE_WAREHOUSE", GameData.Instance.SceneString);
        Assert.Equal("ExhibitionI", GlobalObject.getInstance().StringParam);
        Assert.NotNull(GameObject.Find("UICanvas/PREFAB_FADE_IN(Clone)"));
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
        Assert.NotNull(GameObject.Find("EventCanvas/BackBtn"));
        Assert.NotNull(GameObject.Find("EventCanvas/PREFAB_DOGROOM_BOX"));
        Run("tap EventCanvas/BackBtn", "wait 0.3");
        Assert.Null(GameObject.Find("EventCanvas/BackBtn"));
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_DOGROOM_BOX"));
        Assert.False(GameObject.Find("EventCanvas/Image").GetComponent<Image>().enabled);

        ContinueWith("SCENE_EXHIBITION_II");
        Run("tap PanoramaView/TouchExhibitionII/EVENT_EXHIBITION_II_FRAME");
        Assert.Equal("EVENT_EXHIBITION_II_FRAME_BACK", Manager.backBtnEvent);
        Run("tap EventCanvas/BackBtn", "wait 0.3");
        Assert.Equal("", Manager.backBtnEvent);
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_ONE_FRAME"));
        Assert.True(GameData.Instance.CanTouchFlg);
    }

    [Fact]
    public void IdleDollFallsInThePlayroomAfterTheTutorialOnly()
    {
        ContinueWith("SCENE_PLAYROOM");
        Run("tap EventCanvas/TouchMsg/Next", "tap EventCanvas/TouchMsg/Next", "wait 12");
        Assert.Null(GameObject.Find("UICanvas/PREFAB_FALL_DOLL"));
        Run("tap PanoramaView/TouchPlayroom/EVENT_MOVE_DOGROOM", "wait 4", "tap PanoramaView/TouchDogroom/EVENT_MOVE_PLAYROOM", "wait 4");
        // Dragging the view starts the idle count again.
        Run("wait 6", "drag PanoramaView 10 0", "wait 6");
        Assert.Null(GameObject.Find("UICanvas/PREFAB_FALL_DOLL"));
        Run("wait 5");
        Assert.NotNull(GameObject.Find("UICanvas/PREFAB_FALL_DOLL"));
        Assert.True(GameData.Instance.GetEventFlg("FLG_COMMON_FALL_DOLL"));
    }

    [Fact]
    public void RandomScareAndRandomSoundsComeAfterTheirCountdowns()
    {
        ContinueWith("SCENE_DOGROOM");
        Assert.InRange(Manager.randomSec, 60, 119);
        Run("wait 60");
        Assert.True(AudioSource.Played.Contains("334") || AudioSource.Played.Contains("319"));
        Run("wait 60");
        Assert.NotNull(GameObject.Find("UICanvas/PREFAB_TELL"));
        Assert.False(GameData.Instance.CanTouchFlg);
        Run("tap UICanvas/PREFAB_TELL", "wait 0.1");
        Assert.Null(GameObject.Find("UICanvas/PREFAB_TELL"));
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
        Assert.True(GameData.Instance.GetEventFlg("FLG_PORTRAIT_SAW_LADY"));
        Assert.True(GameData.Instance.GetHasItem("item_picture_portrait"));
        Assert.Null(GameObject.Find("PREFAB_LADY_GHOST")?.GetComponent<PortraitLadyGhost>());

        UnityEngine.Random.InitState(1);
        Run("drag PanoramaView -2000 0", "wait 1");
        Assert.True(GameData.Instance.GetEventFlg("FLG_COMMON_HAND"));
        Assert.NotNull(GameObject.Find("UICanvas/PREFAB_HAND"));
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
            Assert.Contains("603", AudioSource.Played);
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
}
