public class OnlineGameData
{
	public int opponentID;

	public int opponentTeam;
	public int myTeam;

	public bool isServerChange;

	public int version;

	public OnlineGameData()
	{

	}

	/// <summary>
	/// Takes a snapshot of the current online game, used later to detect changes.
	/// </summary>
	public void CopyMultiplayer()
	{
		opponentID = NetworkController.Instance.currentID;
		opponentTeam = NetworkController.Instance.currentGame.opponentTeam;
		myTeam = NetworkController.Instance.currentGame.myTeam;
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
			&& (NetworkController.Instance.currentGame.opponentTeam - opponentTeam > 1
				|| GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.IsTurnTimeOver());
	}

	public bool CanContinue()
	{
		return !IsGameChanged() && !GameController.IsGameOver();
	}
}
