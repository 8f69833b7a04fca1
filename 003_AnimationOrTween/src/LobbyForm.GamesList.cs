using UnityEngine;

/// <summary>
/// The lobby's game rows: built from NetworkController's lists when the games list arrives.
/// </summary>
public partial class LobbyForm
{
	/// <summary>
	/// "OnBuildGamesList" handler: takes the current, waiting, finished and unseen games from
	/// NetworkController and lays out one titled group for each non-empty list, top to bottom.
	/// A complex update (the whole list changed) puts the scroll view back at its start.
	/// </summary>
	public void SM_BuildGamesList(bool isComplexUpdate)
	{
		currentGames = NetworkController.Instance.currentGames;
		waitingGames = NetworkController.Instance.waitingGames;
		finishedGames = NetworkController.Instance.finishedGames;
		unseenGames = NetworkController.Instance.unseenGames;

		for (int i = 0; i < gamesArray.size; i++)
		{
			Destroy(gamesArray[i]);
		}
		gamesArray.Clear();
		DisableLabels();

		float y = 0f;
		y = BuildGamesGroup(labelCurrent, currentGames, y);
		y = BuildGamesGroup(labelWaiting, waitingGames, y);
		BuildGamesGroup(labelFinished, finishedGames, y);

		bool noGames = currentGames.size + waitingGames.size + finishedGames.size == 0;
		startFirstGame.SetActive(noGames);
		gamesList.SetActive(!noGames);

		unseenGameLabel.SetActive(unseenGames.size > 0);
		if (unseenGames.size > 0)
		{
			SM_UpdateUnseenLabel();
		}
		if (isComplexUpdate)
		{
			SM_ResetPosition();
		}
	}

	float BuildGamesGroup(GameObject label, BetterList<GameReference> games, float y)
	{
		if (games.size == 0)
		{
			return y;
		}
		label.SetActive(true);
		Vector3 labelPosition = label.transform.localPosition;
		label.transform.localPosition = new Vector3(labelPosition.x, y, labelPosition.z);
		y -= labelHeight + titleInterval;
		for (int i = 0; i < games.size; i++)
		{
			CreateGameRow(games[i], new Vector3(0f, y, 0f));
			y -= gameHeight + gameInterval;
		}
		return y;
	}
}
