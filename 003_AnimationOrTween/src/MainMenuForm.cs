/*
 * Controls the main menu screen. While enabled, it listens for ShowBlitzHint and OnLogedIn, keeps
 * the settings and menu sliding panels active and starts the menu effects. OnBlitzHint decides
 * from stored preferences whether to show the first-online-match popup. firstPopupOfSession limits
 * mode 1 to one showing; Awake and each login reset it.
 */
using UnityEngine;

public class MainMenuForm : MonoBehaviour
{
    public SlidingPopup settings;
    public SlidingPopup menu;

    public GameObject FirstOnlineMatchPopup;

    bool firstPopupOfSession;

    void Awake()
    {
        firstPopupOfSession = true;
    }
    public void OnEnable()
    {
        // Added here and removed in OnDisable, so listeners do not pile up across enable cycles;
        // the hint is also checked once right away.
        Messenger.AddListener("ShowBlitzHint", OnBlitzHint);
        Messenger.AddListener("OnLogedIn", OnLogin);
        settings.slidePanel.SetActive(true);
        menu.slidePanel.SetActive(true);
        OnBlitzHint();
        Messenger.Broadcast("StartAllMenuEffects");
    }

    public void OnDisable()
    {
        Messenger.Broadcast("StopAllMenuEffects");
        Messenger.RemoveListener("OnLogedIn", OnLogin);
        Messenger.RemoveListener("ShowBlitzHint", OnBlitzHint);
    }

    public void OnLogin()
    {
        firstPopupOfSession = true;
    }

    void OnEscapeButtonEvent()
    {
        // Opens the menu only when no sliding popup is open and the menu itself is closed.
        if (SlidingPopup.IsAnyPopupOpened == false &&
            menu.isOpened == false)
        {
            menu.OpenPopup();
        }
    }
    
    public void OnBlitzHint()
    {
        if(NetworkController.IsAuthenticated==false)
        {
            return;
        }
        if (PlayerPrefsExt.GetInt("SkipTutorial") == 0)
        {
            return;
        }
        // A mode of 0 or less shows nothing, 2 shows the popup on every call, and 1 shows it once
        // until the next login or Awake.
        int first_online_match_mode =  PlayerPrefsExt.GetInt("blitz_hint_mode");

        // userDeck reads as 1 when unset, so the popup needs a stored value below 1.
        if (first_online_match_mode > 0 && PlayerPrefsExt.GetInt("userDeck", 1) < 1)
        {
            if (first_online_match_mode == 2)
            {
                var obj = (GameObject)Instantiate(FirstOnlineMatchPopup);
                PopupStack.Instance.OpenPopup(obj);
                KontagentEventTracker.Instance.SendEvent("InitialPvP", "01_A_ShowPopUp", string.Empty);
                Popup popup = obj.GetComponent<Popup>();
                // Cancelling closes the top of the popup stack and records that the popup was
                // declined.
                popup.onCancel = () =>
                {
                    PopupStack.Instance.OnClose();
                    KontagentEventTracker.Instance.SendEvent("InitialPvP", "01_B_ShowNoPopUp", string.Empty);
                };
            }
            else if (first_online_match_mode == 1 && firstPopupOfSession)
            {
                var obj = (GameObject)Instantiate(FirstOnlineMatchPopup);
                PopupStack.Instance.OpenPopup(obj);
                firstPopupOfSession = false;
                KontagentEventTracker.Instance.SendEvent("InitialPvP", "01_A_ShowPopUp", string.Empty);
                Popup popup = obj.GetComponent<Popup>();
                popup.onCancel = () =>
                {
                    PopupStack.Instance.OnClose();
                    KontagentEventTracker.Instance.SendEvent("InitialPvP", "01_B_ShowNoPopUp", string.Empty);
                };
            }                      
        }
    }    

    public void SM_ShowSettings()
    {
        settings.OpenPopup();
    }
    public void SM_ShowMenu()
    {
        menu.OpenPopup();
    }    
}
