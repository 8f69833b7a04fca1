/// <summary>
/// Values shared with the server.
/// </summary>
public static class Constants
{
	/// <summary>
	/// Status of an online game as the lobby lists it (GameReference.GameStatus, compared as int).
	/// </summary>
	public enum GameStatus
	{
		WAITING_FOR_OPPONENT,
		INVITED_BY_OPPONENT,
		PLAYER1_INVITED,
		STORED,
		PLAYER1WON,
		PLAYER2WON,
		DECLINED,
		REVOKED
	}
}
