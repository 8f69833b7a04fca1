/*
 * Shows one challenge with its localized name and star score, hiding the score at zero stars. A
 * click enters the challenge if the cache marks it available, and otherwise shows a locked
 * message.
 */
using UnityEngine;

public class ChallengePrefab : MonoBehaviour {
	public UILabel name;
	public Challenge challenge;
	public UISprite challengeWon;
	public UILabel score;

	public void FillInfo (Challenge challenge) {
		this.challenge = challenge;
		name.text = Localization.Localize(challenge.name);
		FillInfo ();
	}

	public void FillInfo () {
		int obtainedStars = ChallengesConfigCacheManager.Instance.GetChallengeStars(challenge.uid);
		score.gameObject.SetActive (obtainedStars > 0);

		score.text = obtainedStars.ToString ();
	}

	public void SM_ButtonClicked() {
		if (ChallengesConfigCacheManager.Instance.IsChallengeAvailable(challenge.uid)) 
		{
			Messenger.Broadcast<Challenge>("EnterChallenge", challenge);
		}else{
			PopupStack.Instance.OnShowMessage("This mission is locked.");
		}
	}
}
