/*
 * Fills a challenge popup with the challenge's localized name and message and with teacher and
 * icon textures loaded through ResourcesHelper. When the player enters, it broadcasts
 * EnterChallenge with the stored challenge and closes the popup. On destroy it unloads whatever
 * textures are then assigned.
 */
using UnityEngine;

public class TeacherChallenges : MonoBehaviour {

	public UILabel title;
	public UILabel description;
	public UITexture icon;
	public UITexture teacher;
	
	private Challenge myChallenge;
	
	public void ChangeTeacherChallenges(Challenge currentChallenge)
	{
		myChallenge = currentChallenge;
		title.text = Localization.Get(currentChallenge.name);
		description.text = Localization.Get(currentChallenge.challengerData.message);
		
		string im = currentChallenge.imageTeacher;

        teacher.mainTexture = ResourcesHelper.Load(im, typeof(Texture)) as Texture;
		
		icon.mainTexture =  ResourcesHelper.Load( currentChallenge.challengerData.icon, typeof(Texture)) as Texture;
	}
	
	public void SM_EnterChallenge()
	{
		// myChallenge is only set by ChangeTeacherChallenges, so that call must come first or a
		// null challenge is broadcast.
		Messenger.Broadcast<Challenge>("EnterChallenge", myChallenge);		
		PopupStack.Instance.OnClose();
	}

	private void OnDestroy()
	{
		ResourcesHelper.UnloadTexture(teacher.mainTexture);
		ResourcesHelper.UnloadTexture(icon.mainTexture);
	}
}
