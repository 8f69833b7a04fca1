using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The missions form's reward flow and scroll tracking.
/// </summary>
public partial class ChallengesForm
{
	/// <summary>
	/// After missions are completed on the server: shows the coins won, waits until that popup is
	/// closed, then refreshes the missions grid.
	/// </summary>
	IEnumerator DoComplited(List<MissionReward> cards, int coins)
	{
		if (coins > 0)
		{
			GameObject popup = ShowCoinsReward(coins, null);
			while (popup != null)
			{
				yield return null;
			}
		}
		RefreshChallengesGrid();
	}

	/// <summary>
	/// The missions panel's change callback: remembers where the panel is scrolled to, for the way
	/// back to this form.
	/// </summary>
	void OnPanelPositionChanged()
	{
		dragablePanelPosistion = dragablePanel.cachedTransform.localPosition;
	}
}
