/*
 * Handles the first-launch popup buttons. Each closes the popup and shows the GUI objects again,
 * then either loads the path's first challenge after setting its pack as current, or opens the
 * login form.
 */
using UnityEngine;

public class FirstLaunchPopup : MonoBehaviour
{
    public GUIController guiController;

    public void SM_StartTutorial()         // SendMessage from PopupButton:FirstLaunchPopup
    {
        SendMessage("SM_ClosePopup");
        Challenge challenge = ChallengesConfigCacheManager.Instance.GetFirstQuestForPath();
        ChallengesForm.currentChallengePack = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid);
        guiController.ShowGuiObjects();
        SceneLoader.LoadChallenge(challenge);
    }

    public void SM_LogIn()         // SendMessage from PopupButton:FirstLaunchPopup
    {
        SendMessage("SM_ClosePopup");
        guiController.ShowGuiObjects();
        GUIController.Instance.ShowLoginForm();
    }
}
