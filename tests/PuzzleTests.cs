/*
 * Opens each puzzle or special object through its room's touch object and plays it through the
 * game's own taps and drags. It checks clear flags, achievements, items, magatama costs, and that
 * the prefab closes afterwards. Hold gives an item and makes it the held one, which the paper,
 * picture and bar steps need before their taps. Open helpers resume a scene and tap into the
 * object. Ask returns a popup's text and then answers it. At reads local positions, so block and
 * glass positions are compared in their parents' space.
 */
using UnityEngine;
using Xunit;

// The puzzles and special objects (J22-J26), reached in their rooms through the touch objects.
public class PuzzleTests : GameTest
{
    /// <summary>
    /// Block has no canvas prefix because the block puzzle is a root object named PREFAB_PUZZLE,
    /// while the other two live under EventCanvas.
    /// </summary>
    const string Block = "PREFAB_PUZZLE/", Game2 = "EventCanvas/PREFAB_PUZZLE_2/", Box = "EventCanvas/PREFAB_DOGROOM_BOX/";
    const string Glass = "EventCanvas/PREFAB_GLASS_CASE/Glass";

    private void Hold(string item)
    {
        // Both calls are needed: SetItemFlg puts the item in the inventory and SetItem makes it
        // the held item.
        GameData.Instance.SetItemFlg(item);
        GameData.Instance.SetItem = item;
    }

    private void OpenBlockPuzzle()
    {
        Continue("SCENE_PORTRAIT");
        Hold("item_puzzle_paper");
        // The puzzle paper is held before the table is tapped, and the one-second wait lets the
        // puzzle open.
        Run("tap PanoramaView/TouchPortrait/EVENT_PORTRAIT_TABLE", "wait 1");
    }

    private static Vector3 At(string path) => GameObject.Find(path).transform.localPosition;

    private static bool Flag(string flag) => GameData.Instance.GetEventFlg(flag);

    [Fact]
    public void BlockPuzzleClearsWhenEveryBlockStandsOnItsCell()
    {
        OpenBlockPuzzle();
        // While the puzzle is open the main camera is parented to PREFAB_PUZZLE. Once the puzzle
        // closes it is back under CameraObject.
        Assert.Equal("PREFAB_PUZZLE", Camera.main.transform.parent.name);
        // Three blocks moved are not enough. The clear comes only after Block3 is dragged 200
        // left, and it brings the clear sound, achievement 6 and a picture piece.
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
        // Cells seem to be 100 apart with centres at 50 and 150: a drag of -130, 20 ends Block1
        // exactly on (50, 50, 50).
        Run("drag PREFAB_PUZZLE/Block1 -130 20");
        Assert.Equal(new Vector3(50, 50, 50), At(Block + "Block1"));
        // A drag of 10, 90 leaves Block1 at (50, 50, 50), so that drop is refused and the block
        // returns. The puzzle stays open either way.
        Run("drag PREFAB_PUZZLE/Block1 10 90");
        Assert.Equal(new Vector3(50, 50, 50), At(Block + "Block1"));
        // A drag of 80, -40 snaps Block4 onto the centre (150, 150, 50).
        Run("drag PREFAB_PUZZLE/Block4 80 -40");
        Assert.Equal(new Vector3(150, 150, 50), At(Block + "Block4"));
        Assert.NotNull(GameObject.Find("PREFAB_PUZZLE"));
    }

    [Fact]
    public void BlockPuzzleBackAndHintWithAndWithoutMagatama()
    {
        OpenBlockPuzzle();
        // Without magatama, Hint opens the reduce-magatama popup. Choosing Shop closes the puzzle
        // and restores the camera before the shop shows.
        Run("tap PREFAB_PUZZLE/Hint");
        Run("tap SpecialCanvas/PREFAB_REDUCE_MAGATAMA(Clone)/Shop", "wait 1");
        Assert.Contains("Shop", Show("UICanvas"));
        Assert.Null(GameObject.Find("PREFAB_PUZZLE"));
        Assert.Equal("CameraObject", Camera.main.transform.parent.name);

        OpenBlockPuzzle();
        // Back closes the puzzle without clearing it.
        Run("tap PREFAB_PUZZLE/Back", "wait 1");
        Assert.Null(GameObject.Find("PREFAB_PUZZLE"));
        Assert.False(Flag("FLG_PORTRAIT_CLEAR_PUZZLE"));

        // With 6 magatama, Hint asks first and puts PREFAB_BLOCK_PUZZLE_GARD over the puzzle until
        // answered. No removes it, and Yes spends 5, leaving 1, then clears and closes the puzzle.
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
        // Each cell number is sent as its own tap command, in the order given.
        foreach (int n in cells) Run("tap " + Game2 + "Main/" + n);
    }

    [Fact]
    public void MovingGameSolvedGivesTheCrowbar()
    {
        OpenMovingGame();
        // These fifteen taps solve the board. The solved game unlocks achievement 12, sets its
        // clear flag, gives item_bar and closes.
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
        // After 4, 1, 7, cell 1 still shows a piece and cell 4 is empty. Tapping 2 then moves a
        // piece into cell 4, leaving cell 2 empty.
        TapPieces(4, 1, 7);
        Assert.DoesNotContain("[Image off]", Show(Game2 + "Main/1"));
        Assert.Contains("[Image off]", Show(Game2 + "Main/4"));
        TapPieces(2);
        Assert.Contains("<exhibition_two_game_03>", Show(Game2 + "Main/4"));
        Assert.Contains("[Image off]", Show(Game2 + "Main/2"));
        Assert.Null(GameObject.Find(Game2 + "GameOver"));
        // Tapping 1 on this board brings up GameOver. A tap on 5 afterwards still changes that
        // cell's sprite.
        TapPieces(1);
        Assert.NotNull(GameObject.Find(Game2 + "GameOver"));
        TapPieces(5);
        Assert.Contains("<exhibition_two_game_02>", Show(Game2 + "Main/5"));

        // Reset removes the game-over overlay and shows cell 4 empty again. Back closes the game
        // and gives touch back.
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
        // Five magatama is the exact cost: No keeps the game open, while Yes spends all five,
        // leaving 0, and clears the game.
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
        // The first Continue loads the room and the flag is then set. The second Continue reloads
        // the room with FLG_DOGROOM_AVOID_CLOTH already set before the box is tapped.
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
        // Each press moves its button one colour on. Three presses on button 1 read Purple, and
        // five on button 3 are not yet the answer.
        Press(1, 3);
        Press(2, 1);
        Press(3, 5);
        Assert.Contains("Purple", Show(Box + "Text1"));
        Assert.False(Flag("FLG_DOGROOM_CLEAR_BOX"));
        // Two more presses on button 3, seven in all, read Gray and switch its sprite to
        // dogroom_closet_10. Two seconds later the box opens, gives item_warehouse_picture_1 and
        // closes.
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
        // Seven presses on button 2 read White, and the eighth wraps round to Red with sprite
        // dogroom_closet_04.
        Press(2, 7);
        Assert.Contains("White", Show(Box + "Text2"));
        Press(2, 1);
        Assert.Contains("Red", Show(Box + "Text2"));
        Assert.Contains("<dogroom_closet_04>", Show(Box + "Button2"));
    }

    private void OpenFrame(bool big)
    {
        Continue("SCENE_EXHIBITION_II");
        if (big) GameData.Instance.SetEventFlg("FLG_EXHIBITION_II_SET_BIG_FRAME");
        // Picture slot 2 holds the playroom picture only for the big frame. For the one frame it
        // is emptied.
        GameData.Instance.SetPictureDic("2", big ? "item_picture_playroom" : "");
        Run("tap PanoramaView/TouchExhibitionII/EVENT_EXHIBITION_II_FRAME", "wait 1");
    }

    private string Ask(string frame, string pop, string answer)
    {
        Run("tap EventCanvas/" + frame);
        // The popup text is read before the answer tap, and that text is what Ask returns.
        string text = Show("UICanvas/" + pop);
        Run("tap UICanvas/" + pop + "/" + answer);
        return text;
    }

    [Fact]
    public void OneFrameHangsReplacesAndTakesDownPicturesThenComesDownWithTheBar()
    {
        OpenFrame(false);
        const string frame = "PREFAB_ONE_FRAME/FRAME", set = "PREFAB_SET_PICTURE_POPUP";
        Hold("item_picture_portrait");
        // The portrait is hung and leaves the inventory. The dog picture then replaces it, so the
        // portrait comes back and slot 1 records the dog picture.
        Assert.Contains("\"肖像画を飾りますか？\"", Ask(frame, set, "Yes"));
        Assert.Contains("<exhibition_two_frame_06>", Show("EventCanvas/" + frame));
        Assert.False(GameData.Instance.GetHasItem("item_picture_portrait"));
        Hold("item_picture_dogroom");
        Assert.Contains("肖像画を外して\\nイヌの絵を飾りますか？", Ask(frame, set, "Yes"));
        Assert.True(GameData.Instance.GetHasItem("item_picture_portrait"));
        Assert.Equal("item_picture_dogroom", GameData.Instance.GetPictureDic()["1"]);
        // Taking the dog picture down returns it and turns Picture1's image off. Tapping the empty
        // frame then only shows a message.
        Assert.Contains("イヌの絵を\\n外しますか？", Ask(frame, "PREFAB_REMOVE_PICTURE_POPUP", "Yes"));
        Assert.True(GameData.Instance.GetHasItem("item_picture_dogroom"));
        Assert.Contains("Picture1 [Image off]", Show("EventCanvas/" + frame));
        Run("tap EventCanvas/" + frame);
        Assert.Contains("An empty frame.", Show("EventCanvas/Msg"));
        Hold("item_bar");
        // With the bar held, the frame itself comes down. This sets
        // FLG_EXHIBITION_II_GET_ONE_FRAME and closes the prefab.
        Assert.Contains("額縁を外しますか？", Ask(frame, "PREFAB_REMOVE_FRAME_POPUP", "Yes"));
        Run("wait 1");
        Assert.True(Flag("FLG_EXHIBITION_II_GET_ONE_FRAME"));
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_ONE_FRAME"));
    }

    [Fact]
    public void BigFrameAsksForTheMarkedSlotAndTheBarReturnsEveryPicture()
    {
        OpenFrame(true);
        // Slot 2 already shows the playroom picture, as OpenFrame set it. Hanging the crucifixion
        // picture on Picture3 asks with the triangle symbol and fills slot 3.
        Assert.Contains("<exhibition_two_frame_07>", Show("EventCanvas/PREFAB_BIG_FRAME/FRAME/Picture2"));
        Hold("item_picture_crucifixion");
        string ask = Ask("PREFAB_BIG_FRAME/FRAME/Picture3", "PREFAB_SET_PICTURE_POPUP", "Yes");
        Assert.Contains("<symbol_triangle>", ask);
        Assert.Contains("\\n          に\\n磔(はりつけ)の絵を飾りますか？", ask);
        Assert.Equal("item_picture_crucifixion", GameData.Instance.GetPictureDic()["3"]);
        // A tap on Picture4 here only shows the frame's text.
        Run("tap EventCanvas/PREFAB_BIG_FRAME/FRAME/Picture4");
        Assert.Contains("A big frame with four marks.", Show("EventCanvas/Msg"));
        Hold("item_bar");
        // The bar on any slot takes the big frame down. Both pictures come back, slots 2 and 3 are
        // emptied, the big-frame flag is cleared, and the one-frame flag and item_big_frame are
        // set.
        Ask("PREFAB_BIG_FRAME/FRAME/Picture1", "PREFAB_REMOVE_FRAME_POPUP", "Yes");
        Run("wait 1");
        Assert.True(GameData.Instance.GetHasItem("item_picture_crucifixion") && GameData.Instance.GetHasItem("item_picture_playroom"));
        Assert.Equal("", GameData.Instance.GetPictureDic()["2"] + GameData.Instance.GetPictureDic()["3"]);
        Assert.False(Flag("FLG_EXHIBITION_II_SET_BIG_FRAME"));
        Assert.True(Flag("FLG_EXHIBITION_II_GET_ONE_FRAME"));
        Assert.True(GameData.Instance.GetHasItem("item_big_frame"));
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_BIG_FRAME"));
    }

    [Fact]
    public void GlassCaseShowsItsTextAndOpensWhenDraggedLeftFarEnough()
    {
        Continue("SCENE_EXHIBITION_II");
        // After the case opens, a tap at 540, 960 shows its text.
        Run("tap PanoramaView/TouchExhibitionII/EVENT_EXHIBITION_II_GLASS_CASE", "wait 1", "tap-at 540 960");
        Assert.Contains("The glass slides a little.", Show("EventCanvas/Msg"));
        // A drag to the right and a drag on another object both leave the glass at x 0.
        Run("drag " + Glass + " 100 0", "drag PanoramaView/TouchExhibitionII/MAGATAMA_EXHIBITION_II -600 0");
        Assert.Equal(0, At(Glass).x);
        // One drag of 300 to the left moves the glass to about -300 without opening the case. A
        // second one opens it, sets the flag and gives item_big_frame.
        Run("drag " + Glass + " -300 0");
        Assert.InRange(At(Glass).x, -301, -299);
        Assert.False(Flag("FLG_EXHIBITION_II_OPEN_GLASS_CASE"));
        Run("drag " + Glass + " -300 0", "wait 1");
        Assert.True(Flag("FLG_EXHIBITION_II_OPEN_GLASS_CASE"));
        Assert.True(GameData.Instance.GetHasItem("item_big_frame"));
        Assert.Null(GameObject.Find("EventCanvas/PREFAB_GLASS_CASE"));
    }
}
