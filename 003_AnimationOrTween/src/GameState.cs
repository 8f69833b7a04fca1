/// <summary>
/// Playing is 0, so default(GameState) is Playing.
/// </summary>
public enum GameState
{
	/// <summary>A game whose players still choose their starting hands (set by the server, never by this client's own match).</summary>
	Mulligan = -2,
	/// <summary>Online: waiting for the server's next command (HUD shows the submit button busy).</summary>
	CheckForNextCommand,
	Playing,
	Won,
	Lost
}
