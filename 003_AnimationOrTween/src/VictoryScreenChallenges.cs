using UnityEngine;

/// <summary>
/// The victory popup of a won challenge: the challenge's name and the gold and energy it rewards.
/// Cancelling it sends the challenge score (HUD sets Popup.onCancel).
/// </summary>
public class VictoryScreenChallenges : MonoBehaviour {
	public UILabel labelName;
	public UILabel labelGold;
	public UILabel labelEnergy;

	public void SetSubmitPointsPopup(int mapUID) {
		Challenge challenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID(mapUID);
		if (challenge == null)
			return;
		if (labelName != null)
			labelName.text = Localization.Get(challenge.name);
		ChallengeReward.Reward reward = challenge.challengeReward.reward;
		if (labelGold != null)
			labelGold.text = reward.gold.ToString();
		if (labelEnergy != null)
			labelEnergy.text = reward.energy.ToString();
	}
}
