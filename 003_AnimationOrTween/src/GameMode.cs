/// <summary>
/// Five game modes numbered 0 to 4, with None as the zero default.
/// </summary>
public enum GameMode
{
	None,
	HotSeat,
	Challenge,
	Tutorial,
	Online
}
