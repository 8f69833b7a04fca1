/*
 * Holds the button handlers for a mentor popup on the mission map. Most handlers close the popup
 * and then open sign-up, the blitz screen or the next challenge pack, or claim a reward.
 */
using UnityEngine;

public class MissionMapMentorPopup : MonoBehaviour 
{
	public UITexture mentorTexture;

	public void SetMentorPhoto(string imagePath)
	{
		mentorTexture.mainTexture = ResourcesHelper.Load(imagePath,typeof(Texture)) as Texture;
		// Resizes the widget to match the loaded texture.
		mentorTexture.MakePixelPerfect();
	}

	public void SM_LogIn()
	{
		SendMessage( "SM_ClosePopup" );
		GUIController.Instance.SM_ShowSignUpForm();
	}

	public void SM_ClaimReward()
	{
		SendMessage( "SM_ClosePopup" );
		
		// The reward goes to the first challenge the cache reports as not yet challenged. The same
		// Claimed status is sent to the server and saved locally.
		int challengeUID = ChallengesConfigCacheManager.instance.GetNextChallegeNotChallenged().uid;
		
		NetworkController.Instance.scrapCard(challengeUID, (int)ChallengeStatus.Claimed);
		ChallengesConfigCacheManager.instance.SaveChallengeProgress(challengeUID, (int)ChallengeStatus.Claimed);
	}

	public void SM_CreateAccount()
	{
		SendMessage( "SM_ClosePopup" );
		SM_LogIn();
	}

	public void SM_PlayAnotherTeam()
	{
		// Closes every popup on the stack, not only this one.
		PopupStack.Instance.CloseAll();
		
		// Wraps around, so after the last pack the first one opens. If the current pack is not in
		// the list, IndexOf gives -1 and the first pack opens.
		int currentPackIndex = ChallengesConfigCacheManager.instance.GetPackList().IndexOf(ChallengesForm.currentChallengePack);

		if (currentPackIndex == ChallengesConfigCacheManager.instance.GetPackList().Count - 1)
		{
			Messenger.Broadcast<ChallengePack>("ShowSubChallenges", ChallengesConfigCacheManager.instance.GetPackList()[0]);
		}
		else
		{
			Messenger.Broadcast<ChallengePack>("ShowSubChallenges", ChallengesConfigCacheManager.instance.GetPackList()[currentPackIndex + 1]);
		}
	}

	public void SM_ContinueStory()
	{
		SendMessage( "SM_ClosePopup" );
	}

	public void SM_Continue()
	{
		SendMessage( "SM_ClosePopup" );
	}

	public void OnPlayOnlineEvent()
	{
		// Clears the whole popup stack before showing the blitz screen.
		PopupStack.Instance.CloseAll();
		GUIController.Instance.SM_ShowBlitz();
	}
}
