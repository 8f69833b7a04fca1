/// <summary>
/// String constants "1" to "13" in order, each matching trophyCounters' first thirteen in both name
/// and value. Being const, the values are compiled into every caller.
/// </summary>
public static class eventCodes
{
	public const string ENEMY_KOTEK = "1";

	public const string ENEMY_KOTECZKI = "2";

	public const string ITEM_KULA = "3";

	public const string ITEM_KLAPA = "4";

	public const string ITEM_PLECAK = "5";

	public const string ITEM_FLAGA = "6";

	public const string ITEM_BUTY = "7";

	public const string ITEM_ROWER = "8";

	public const string ITEM_DROGA = "9";

	public const string ITEM_ZYCIE = "10";

	public const string BNSITEM_ATAK = "11";

	public const string BNSITEM_KASA = "12";

	public const string BNSITEM_PORTFEL = "13";
}
