/// <summary>
/// AnalyticsManager.SendEventFlg に渡すイベントフラグの番号
/// </summary>
public class AnalyticsKind {
	/// <summary>
	/// The flags run from 0 to 18 with no gaps or repeats, one number per event. A new flag would
	/// take the next free number, 19. Changing an existing value would move that event to another
	/// number wherever it is sent.
	/// </summary>
	public const int FLG_TUTORIAL_1 = 0;
	public const int FLG_WAREHOUSE_GET_DUSTER = 1;
	public const int FLG_PLAYROOM_DISAPPEAR_WAREHOUSE_PICTURE = 2;
	public const int FLG_DOGROOM_AVOID_CLOTH = 3;
	public const int FLG_CRUCIFIXION_GET_OIL = 4;
	public const int FLG_CRUCIFIXION_GET_TRANSFER_PAPER = 5;
	public const int FLG_DOGROOM_INVISIBLE_INK = 6;
	public const int FLG_DOGROOM_GET_WAREHOUSE_PICTURE = 7;
	public const int FLG_PLAYROOM_TAKE_PAINT = 8;
	public const int FLG_PORTRAIT_SET_PUZZLE_PAPER = 9;
	public const int FLG_PORTRAIT_GET_WAREHOUSE_PICTURE = 10;
	public const int FLG_PORTRAIT_EAT_SWEETS = 11;
	public const int FLG_PORTRAIT_DRINK = 12;
	public const int FLG_PORTRAIT_NOTHING = 13;
	public const int FLG_CRUCIFIXION_GET_WAREHOUSE_PICTURE = 14;
	public const int FLG_ESCAPE_PLAYROOM = 15;
	public const int FLG_EXHIBITION_II_OPEN_GLASS_CASE = 16;
	public const int FLG_DOGROOM_DRAW_DOG = 17;
	public const int FLG_EXHIBITION_II_SET_BIG_FRAME = 18;
}
