/*
 * Chooses display names for the two sides by game mode. Hot-seat games use names from the current
 * hot-seat data, challenge and tutorial use localized generic words, and otherwise the stored
 * username or a localized enemy label is used.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class NicknamesController : MonoBehaviour
{
	public static string GetMainPlayerNickname ()
	{
		if (GameController.gameMode == GameMode.HotSeat)
			return HotSeatController.Instance.currentHotSeatData.gameName;
		else if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
			return Localization.Localize ("const_You");
		else
			return PlayerPrefsExt.GetString ("username");
	}
	
	public static string GetOtherPlayerNickname ()
	{
		// The online opponent name is read only once a current game exists; otherwise the
		// localized enemy label is returned.
		if (GameController.gameMode == GameMode.Online && NetworkController.Instance.currentGame != null)
			return NetworkController.Instance.Current.name;
		else if (GameController.gameMode == GameMode.HotSeat)
			return HotSeatController.Instance.currentHotSeatData.opponentName;
		else
			return Localization.Localize ("const_Enemy");
	}
}
