/// <summary>
/// The wheel of fortune screen: initializeData holds the server's wheel answer that the screen is
/// built from when it opens.
/// </summary>
public static class WheelOfFortune
{
	public static WheelResponse initializeData;
}
