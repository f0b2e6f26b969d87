using UnityEngine;
using Xunit;

// The puzzles and special objects (J22-J26), reached in their rooms through the touch objects.
public class PuzzleTests : GameTest
{
    const string Block = "PREFAB_PUZZLE/", Game2 = "EventCanvas/PREFAB_PUZZLE_2/", Box = "EventCanvas/PREFAB_DOGROOM_BOX/";
    const string Glass = "EventCanvas/PREFAB_GLASS_CASE/Glass";

    private void Hold(string item)
    {
        GameData.Instance.SetItemFlg(item);
        GameData.Instance.SetItem = item;
    }

    private void OpenBlockPuzzle()
    {
        Continue("SCENE_PORTRAIT");
        Hold("item_puzzle_paper");
        Run("tap PanoramaView/TouchPortrait/EVENT_PORTRAIT_TABLE", "wait 1");
    }

    private static Vector3 At(string path) => GameObject.Find(path).transform.localPosition;

    private static bool Flag(string flag) => GameData.Instance.GetEventFlg(flag);

    [Fact]
    public void BlockPuzzleClearsWhenEveryBlockStandsOnItsCell()
    {
        OpenBlockPuzzle();
        Assert.Equal("PREFAB_PUZZLE", Camera.main.transform.parent.name);
        Run("drag PREFAB_PUZZLE/Block1 -100 0", "drag PREFAB_PUZZLE/Block2 -100 0", "drag PREFAB_PUZZLE/Block4 100 0");
        Assert.False(Flag("FLG_PORTRAIT_CLEAR_PUZZLE"));
        Run("drag PREFAB_PUZZLE/Block3 -200 0", "wait 1");
        Assert.True(Flag("FLG_PORTRAIT_CLEAR_PUZZLE"));
        Assert.Contains(define.SoundPuzzleClear, AudioSource.Played);
        Assert.Contains("ACHIEVEMENT_ID_06", GooglePlayManager.UnlockedAchievements);
        Assert.Null(GameObject.Find("PREFAB_PUZZLE"));
        Assert.Equal("CameraObject", Camera.main.transform.parent.name);
        Assert.Contains("Got a picture piece.", Show("EventCanvas"));
    }

    [Fact]
    public void BlocksSnapToCellCentresAndADropOntoAnotherBlockGoesBack()
    {
        OpenBlockPuzzle();
        Run("drag PREFAB_PUZZLE/Block1 -130 20");
        Assert.Equal(new Vector3(50, 50, 50), At(Block + "Block1"));
        Run("drag PREFAB_PUZZLE/Block1 10 90");
        Assert.Equal(new Vector3(50, 50, 50), At(Block + "Block1"));
        Run("drag PREFAB_PUZZLE/Block4 80 -40");
        Assert.Equal(new Vector3(150, 150, 50), At(Block + "Block4"));
        Assert.NotNull(GameObject.Find("PREFAB_PUZZLE"));
    }

    [Fact]
    public void BlockPuzzleBackAndHintWithAndWithoutMagatama()
    {
        OpenBlockPuzzle();
        Run("tap PREFAB_PUZZLE/Hint");
        Run("tap SpecialCanvas/PREFAB_REDUCE_MAGATAMA(Clone)/Shop", "wait 1");
        Assert.Contains("Shop", Show("UICanvas"));
        Assert.Null(GameObject.Find("PREFAB_PUZZLE"));
        Assert.Equal("CameraObject", Camera.main.transform.parent.name);

        OpenBlockPuzzle();
        Run("tap PREFAB_PUZZLE/Back", "wait 1");
        Assert.Null(GameObject.Find("PREFAB_PUZZLE"));
        Assert.False(Flag("FLG_PORTRAIT_CLEAR_PUZZLE"));

        GameData.Instance.AddFreeMagatama(6);
        Run("tap PanoramaView/TouchPortrait/EVENT_PORTRAIT_TABLE", "wait 1", "tap PREFAB_PUZZLE/Hint", "wait 0.1");
        Assert.NotNull(GameObject.Find("PREFAB_PUZZLE/PREFAB_BLOCK_PUZZLE_GARD"));
        Run("tap SpecialCanvas/PREFAB_PUZZLE_HINT_POP(Clone)/No", "wait 0.1");
        Assert.Null(GameObject.Find("PREFAB_PUZZLE/PREFAB_BLOCK_PUZZLE_GARD"));
        Run("tap PREFAB_PUZZLE/Hint", "wait 0.1", "tap SpecialCanvas/PREFAB_PUZZLE_HINT_POP(Clone)/Yes", "wait 1");
        Assert.Equal(1, GameData.Instance.GetAllMagatama());
        Assert.True(Flag("FLG_PORTRAIT_CLEAR_PUZZLE"));
        Assert.Null(GameObject.Find("PREFAB_PUZZLE"));
    }

    private void OpenMovingGame()
    {
        Continue("SCENE_EXHIBITION_II");
        Run("tap PanoramaView/TouchExhibitionII/EVENT_EXHIBITION_II_GAME", "wait 1");
    }

    private void TapPieces(params int[] cells)
    {
        foreach (int n in cells) Run("tap " + Game2 + "Main/" + n);
    }

    [Fact]
    public void MovingGameSolvedGivesTheCrowbar()
    {
        OpenMovingGame();
        TapPieces(3, 5, 6, 4, 2, 1, 3, 5, 7, 6, 4, 2, 3, 5, 4);
        Run("wait 1");
        Assert.Contains("ACHIEVEMENT_ID_12", GooglePlayManager.UnlockedAchievements);
        Assert.True(Flag("FLG_EXHIBITION_II_CLEAR_GAME"));
        Assert.True(GameData.Instance.GetHasItem("item_bar"));
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_PUZZLE_2"));
    }

    [Fact]
    public void MovingGamePiecesMoveByTheirRulesAndAStuckBoardIsGameOver()
    {
        OpenMovingGame();
        TapPieces(4, 1, 7);
        Assert.DoesNotContain("[Image off]", Show(Game2 + "Main/1"));
        Assert.Contains("[Image off]", Show(Game2 + "Main/4"));
        TapPieces(2);
        Assert.Contains("<exhibition_two_game_03>", Show(Game2 + "Main/4"));
        Assert.Contains("[Image off]", Show(Game2 + "Main/2"));
        Assert.Null(GameObject.Find(Game2 + "GameOver"));
        TapPieces(1);
        Assert.NotNull(GameObject.Find(Game2 + "GameOver"));
        TapPieces(5);
        Assert.Contains("<exhibition_two_game_02>", Show(Game2 + "Main/5"));

        Run("tap " + Game2 + "Reset", "wait 0.1");
        Assert.Null(GameObject.Find(Game2 + "GameOver"));
        Assert.Contains("[Image off]", Show(Game2 + "Main/4"));
        Run("tap " + Game2 + "Back", "wait 1");
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_PUZZLE_2"));
        Assert.True(GameData.Instance.CanTouchFlg);
    }

    [Fact]
    public void MovingGameHintSpendsFiveMagatamaToClear()
    {
        OpenMovingGame();
        GameData.Instance.AddFreeMagatama(5);
        Run("tap " + Game2 + "Hint", "tap SpecialCanvas/PREFAB_PUZZLE2_HINT_POP(Clone)/No");
        Assert.NotNull(GameObject.Find("EventCanvas/PREFAB_PUZZLE_2"));
        Run("tap " + Game2 + "Hint", "tap SpecialCanvas/PREFAB_PUZZLE2_HINT_POP(Clone)/Yes", "wait 1");
        Assert.Equal(0, GameData.Instance.GetAllMagatama());
        Assert.True(Flag("FLG_EXHIBITION_II_CLEAR_GAME"));
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_PUZZLE_2"));
    }

    private void OpenDogBox()
    {
        Continue("SCENE_DOGROOM");
        GameData.Instance.SetEventFlg("FLG_DOGROOM_AVOID_CLOTH");
        Continue("SCENE_DOGROOM");
        Run("tap PanoramaView/TouchDogroom/EVENT_DOGROOM_BOX", "wait 1");
    }

    private void Press(int button, int times)
    {
        for (int i = 0; i < times; i++) Run("tap " + Box + "Button" + button);
    }

    [Fact]
    public void DogBoxOpensOnPurpleGreenGray()
    {
        OpenDogBox();
        Press(1, 3);
        Press(2, 1);
        Press(3, 5);
        Assert.Contains("Purple", Show(Box + "Text1"));
        Assert.False(Flag("FLG_DOGROOM_CLEAR_BOX"));
        Press(3, 2);
        Assert.Contains("Gray", Show(Box + "Text3"));
        Assert.Contains("<dogroom_closet_10>", Show(Box + "Button3"));
        Run("wait 2");
        Assert.True(Flag("FLG_DOGROOM_CLEAR_BOX"));
        Assert.True(GameData.Instance.GetHasItem("item_warehouse_picture_1"));
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_DOGROOM_BOX"));
    }

    [Fact]
    public void DogBoxColoursWrapFromWhiteToRed()
    {
        OpenDogBox();
        Press(2, 7);
        Assert.Contains("White", Show(Box + "Text2"));
        Press(2, 1);
        Assert.Contains("Red", Show(Box + "Text2"));
        Assert.Contains("<dogroom_closet_04>", Show(Box + "Button2"));
    }
}
