/*
 * Holds the hot-seat menu actions: continuing loads the game scene, while starting a new game
 * first asks for confirmation and, only on Yes, starts setup and shows the setup form.
 */
using UnityEngine;

public class HotSeatForm : MonoBehaviour {
    public GUIController guiController;

    public void SM_StartNewGame() {
        PopupStack.Instance.OnConfirmMessage("Do you want to abandon current game and start new one?", "No", "Yes", null, StartNewGameiPhone);
    }

    public void SM_ContinueGame() {
        SceneLoader.LoadGame();
    }

    void StartNewGameiPhone() {
        HotSeatController.Instance.StartSettingInfo();
        guiController.SM_ShowSetupForm();
    }
}
