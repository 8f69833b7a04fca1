public class OnlineGameData
{
	public int opponentID;

	public int opponentTeam;
	public int myTeam;

	public bool isServerChange;

	public int version;

	// The server's turn state as last seen by this client.
	public int turnNumber;
	public int myTurnNumber;
	public int winner;
	public int currentPlayer;

	/// <summary>
	/// Set when the snapshot must be taken again before it is next compared.
	/// </summary>
	public bool needRefresh;

	public OnlineGameData()
	{

	}

	/// <summary>
	/// Takes a snapshot of the current online game, used later to detect changes.
	/// </summary>
	public void CopyMultiplayer()
	{
		opponentID = NetworkController.Instance.currentID;
		opponentTeam = NetworkController.Instance.currentGame.opponentTeamId;
		myTeam = NetworkController.Instance.currentGame.myTeamId;
		version = NetworkController.Instance.currentGame.version;
		isServerChange = false;
	}

	/// <summary>
	/// The game counts as changed if the opponent team moved on by more than one step since the
	/// snapshot, or if a Blitz turn timed out. Offline games never count as changed.
	/// </summary>
	public bool IsGameChanged()
	{
		return GameController.IsOnlineGame()
			&& (NetworkController.Instance.currentGame.opponentTeamId - opponentTeam > 1
				|| GameController.onlineGameMode == OnlineGameMode.Blitz && IsOverTimeout());
	}

	public bool CanContinue()
	{
		return !IsGameChanged() && !GameController.Instance.IsGameOver();
	}

	/// <summary>
	/// Takes the snapshot again, with the server's turn number, winner and whose turn it is.
	/// </summary>
	public void Refresh()
	{
		CopyMultiplayer();
		GameResponse game = NetworkController.Instance.currentGame;
		turnNumber = game.ct;
		myTurnNumber = game.mn;
		winner = game.winner;
		currentPlayer = game.mn != 0 ? NetworkController.Instance.currentID : -1;
		needRefresh = false;
	}

	public bool IsFirstTurn()
	{
		return turnNumber <= 1;
	}

	/// <summary>
	/// A blitz turn whose time has run out.
	/// </summary>
	public bool IsOverTimeout()
	{
		return GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.GameTimeLeft == 0;
	}
}
