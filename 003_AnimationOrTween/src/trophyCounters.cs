/// <summary>
/// String constants "1" through "42", one per name, rising by one with no gaps or repeats. The
/// first thirteen copy eventCodes name for name and value for value, so a key from either class
/// matches the other, while entries 14 to 42 exist only here, all with the BNSITEM_ prefix. The
/// values are strings, not numbers: sorted as text, "10" comes before "2", so convert them before
/// any numeric ordering. Because they are const, callers compile the values in, and a changed value
/// reaches other assemblies only after those assemblies are rebuilt.
/// </summary>
public static class trophyCounters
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

	public const string BNSITEM_MUSTASZ = "14";

	public const string BNSITEM_DYNIA = "15";

	public const string BNSITEM_BEKON = "16";

	public const string BNSITEM_HARFA = "17";

	public const string BNSITEM_PALETA = "18";

	public const string BNSITEM_SZTANGA = "19";

	public const string BNSITEM_GRZEBIEN = "20";

	public const string BNSITEM_OWAL = "21";

	public const string BNSITEM_KASK = "22";

	public const string BNSITEM_KUBEK = "23";

	public const string BNSITEM_MIENIE = "24";

	public const string BNSITEM_LOSY_LOZ = "25";

	public const string BNSITEM_AUTOSTRZALY = "26";

	public const string BNSITEM_MARCHEW = "27";

	public const string BNSITEM_LOTOS = "28";

	public const string BNSITEM_SRUBOKRET = "29";

	public const string BNSITEM_PIENIADZ = "30";

	public const string BNSITEM_JEDZENIE = "31";

	public const string BNSITEM_MONITOR = "32";

	public const string BNSITEM_RADIOWOZ = "33";

	public const string BNSITEM_CISZA_NOCNA = "34";

	public const string BNSITEM_ZRESETUJ = "35";

	public const string BNSITEM_PANCERZ = "36";

	public const string BNSITEM_TRZYKROP = "37";

	public const string BNSITEM_TOPOWANIE = "38";

	public const string BNSITEM_TRASA = "39";

	public const string BNSITEM_AMUNICJA = "40";

	public const string BNSITEM_GWIAZDA = "41";

	public const string BNSITEM_42 = "42";
}
