/*
 * Runs a popup that stands before a challenge. It shows the pack's mentor image and a message
 * built from saved game counters, and shows the continue button only when the saved blocker type
 * is 1. SetSettings must run before Start, because Start and the handlers read the challenge and
 * flag it stores. Each handler closes the popup through SendMessage and reports an analytics event
 * carrying the challenge's pack uid minus 10000.
 */
using UnityEngine;

public class MissionBlockerController : MonoBehaviour {

	public UITexture mentorTexture;
	public GameObject continueButton;

	public UILabel description;

	bool isStrickBlocker;

	Challenge currentChallenge;


	public void SetSettings(Challenge challenge)
	{
		currentChallenge = challenge;
		// Any saved value other than 1, including the default 0, hides the continue button.
		isStrickBlocker = PlayerPrefsExt.GetInt( "blockerType", 0) == 1;
	}

	// Use this for initialization
	void Start () 
	{
		if (ChallengesForm.currentChallengePack != null) 
		{
			mentorTexture.mainTexture = ResourcesHelper.Load(ChallengesForm.currentChallengePack.iconPopup, typeof(Texture)) as Texture;
		}
        continueButton.SetActive(isStrickBlocker);
        // The suffix is the breakpoint count minus games started, clamped to 1..5. For example, 10
        // and 7 pick "_03", while 7 and 10 pick "_01".
        description.text = Localization.Localize("lbl_MissionBlockerDescription_00") + " " + Localization.Localize("lbl_MissionBlockerDescription_0" + Mathf.Clamp(PlayerPrefsExt.GetInt("count_games_breakpoint") - PlayerPrefsExt.GetInt("games_started"), 1, 5));

        if( isStrickBlocker )
            KontagentEventTracker.Instance.SendEvent( "MissionBlocker", "03_A_ShowNotStrictBlocker", (ChallengesConfigCacheManager.instance.FindPackByChallengeUID(currentChallenge.uid).uid - 10000).ToString());
        else
            KontagentEventTracker.Instance.SendEvent( "MissionBlocker", "03_A_ShowStrictBlocker",  (ChallengesConfigCacheManager.instance.FindPackByChallengeUID(currentChallenge.uid).uid - 10000).ToString());
	}

	void SM_PlayOnline()
	{
		SendMessage("SM_ClosePopup");
		GUIController.Instance.SM_ShowBlitz();
        // The blitz event is reported only for authenticated players.
        if (NetworkController.IsAuthenticated)
        {
            KontagentEventTracker.Instance.SendEvent("MissionBlocker", "04_A_OpenBlitz", (ChallengesConfigCacheManager.instance.FindPackByChallengeUID(currentChallenge.uid).uid - 10000).ToString());
        }
	}

	void SM_ContinueToMission()
	{
		SendMessage("SM_ClosePopup");
		// needBreakpoint is cleared only while the broadcast runs, so ShowTeacherChallenges
		// listeners see false, and is then restored.
		bool isNextMap = currentChallenge.needBreakpoint;
		currentChallenge.needBreakpoint = false;
		Messenger.Broadcast<Challenge> ("ShowTeacherChallenges", currentChallenge);
		currentChallenge.needBreakpoint = isNextMap;

        KontagentEventTracker.Instance.SendEvent("MissionBlocker", "02_UnlockBlocker", (ChallengesConfigCacheManager.instance.FindPackByChallengeUID(currentChallenge.uid).uid - 10000).ToString());
	}

	// Update is called once per frame
	void Update () 
	{

	}
}
