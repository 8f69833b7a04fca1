/*
 * Runs the nickname form: it prefills the name from Kongregate or Steam and keeps the register
 * button enabled only while the input's validator reports a valid name. On submit it asks
 * NetworkController to validate the chosen name. Server results arrive as messenger events:
 * completion shows the splash, "OnFound" records how many accounts match and opens a join-accounts
 * popup, and "MergeAccounts" picks a merge form and closes every popup. The button is enabled or
 * disabled by fading its widgets with colour tweens and switching its collider.
 */
using UnityEngine;

public class NameForm : MonoBehaviour
{
    public GameObject GUIController;
    public GameObject contentPrefab;
    public UILabel chooseNicnameLabel;
    public GameObject buttonRegister;
    public GameObject buttonInfo;
    public GameObject freeDeckLable;
    /// <summary>
    /// Holds the count from the last OnFound; SM_OnMerge uses it on Steam to pick a form.
    /// </summary>
    private int numAccounts = 0;

    public UIInput Username;
    public SlidingPopup slidingPopup;
    private GameObject infoInstance;
    public GameObject infoHolder;
    public UIScrollView dragablePanel;
    public UIGrid grid;
    public GameObject gridCenter;
    private bool isValid = true;

    private string errorMessageKey = "const_ChooseYourNickName";

    private string prefixMessageKey = "const_TapADeckToSelect";

    public string username
    {
        get { return Username.value; }
        private set { Username.value = value; }
    }

    /// <summary>
    /// OnEnable calls this with the LengthValidator's current state, so the button starts in the
    /// right state.
    /// </summary>
    void SM_OnTextChange(bool _isValid)
    {
        isValid = _isValid;
        if (isValid)
            EnableButton(buttonRegister.transform);
        else
            DisableButton(buttonRegister.transform);
    }

    void OnEnable()
    {
        // The label's current text becomes the placeholder shown when the input is empty.
        Username.defaultText = Username.label.text;
        if (Platform.kongregate() && !Application.isEditor && !string.IsNullOrEmpty(KongregateController.proposedName))
        {
            Username.value = KongregateController.proposedName;
            Username.isSelected = true;
        }
		// Runs after the Kongregate check, so a Steam name replaces a Kongregate one when both
		// apply.
		if(Platform.isSteam && !string.IsNullOrEmpty(SteamManager.Instance.GetUserName())){
			Username.value = SteamManager.Instance.GetUserName();
			Username.isSelected = true;
		}
        SetChooseNicknameLabel();

        if (Username.GetComponent<LengthValidator>() != null)
        {
            // Runs only when a LengthValidator is attached; without one, the button keeps its
            // previous state.
            SM_OnTextChange(Username.GetComponent<LengthValidator>().IsValid);
        }
        Messenger.AddListener<bool>("OnCompletion", OnOnCompletion);
        Messenger.AddListener<int>("OnFound", OnFound);
        Messenger.AddListener("MergeAccounts", SM_OnMerge);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<bool>("OnCompletion", OnOnCompletion);
        Messenger.RemoveListener<int>("OnFound", OnFound);
        Messenger.RemoveListener("MergeAccounts", SM_OnMerge);
    }

    /// <summary>
    /// Fills the prompt with the Steam or Facebook name, else with the saved email, else with an
    /// empty string. Example: with no name and a saved email "x", the localized text is formatted
    /// with "x".
    /// </summary>
    void SetChooseNicknameLabel()
    {
        var facebook = string.Empty;
        string facebookName;
        if (Platform.isSteam)
	    {
        facebookName =SteamManager.Instance.GetUserName();
	    }
	    else
	    {
        facebookName = NetworkController.Instance.FacebookName;
    	}
	    
        var email = PlayerPrefsExt.GetString("email");
        if (!string.IsNullOrEmpty(facebookName))
        {
            facebook += facebookName;
        }else if (!string.IsNullOrEmpty(email))
        {
            facebook += email;
        }
        facebook = string.Format(Localization.Localize(errorMessageKey), facebook);
        chooseNicnameLabel.text = facebook;
    }

    public void SM_OnSubmit()
    {
        if (!IsValid())
            return;
        // A false return from ValidateName is reported as a failed server connection.
        if (!NetworkController.Instance.ValidateName(username))
        {
            DebugUtils.Break("server connection failed");
        }
    }
    void OnOnCompletion(bool isAuthorised)
    {
        if (NetworkController.IsComplete)
        {
            GUIController.GetComponent<GUIController>().ShowSplash();
        }
        else
        {
            DebugUtils.Break("username failed");
        }
    }

    void OnFound(int num)
    {
        numAccounts = num;
        var popup = (GameObject)Instantiate(contentPrefab);
        popup.GetComponent<JoinAccounts>().setDescription(username);
        PopupStack.Instance.OpenPopup(popup);
    }

    /// <summary>
    /// With a saved facebook_id the merge form opens. On Steam, exactly one found account opens the
    /// merge-with-Facebook form and any other count opens the merge form. Elsewhere the
    /// merge-with-Facebook form opens. All popups are closed in every case.
    /// </summary>
    void SM_OnMerge()
    {
        if (PlayerPrefsExt.HasKey("facebook_id"))
        {
            GUIController.GetComponent<GUIController>().ShowMergeForm();
        }
        else if (Platform.isSteam)
        {
            if (numAccounts == 1)
            {
                GUIController.GetComponent<GUIController>().ShowMergeWithFacebookForm();
            }
            else
            {
                GUIController.GetComponent<GUIController>().ShowMergeForm();
            }
        }
        else
        {
            GUIController.GetComponent<GUIController>().ShowMergeWithFacebookForm();
        }
        PopupStack.Instance.CloseAll();
    }

    /// <summary>
    /// A name is valid once any character lies between 'A' and 'z', a range that also holds the six
    /// symbols between 'Z' and 'a', such as '_'. Example: "12_" passes because of '_', while "1234"
    /// and an empty name fail.
    /// </summary>
    bool IsValid()
    {
        char symb;
        var tmp = username;
        var length = tmp.Length;
        for (int i = 0; i < length; i++)
        {
            symb = tmp[i];
            if (symb >= 'A' && symb <= 'z')
            {
                return true;
            }
        }
        PopupStack.Instance.OnShowMessage(Localization.instance.LocalizeForKey("error_InvalidUsername"));
        return false;
    }

    /// <summary>
    /// Every widget except the button's tween target fades to full opacity, and the tween target
    /// fades to transparent. All fades take 0.05 seconds. The collider is enabled last so clicks
    /// reach the button again.
    /// </summary>
    void EnableButton(Transform btn)
    {
        UIWidget[] btnWidgets = btn.GetComponentsInChildren<UIWidget>();
        Color btnColor = new Color();
        foreach (UIWidget wid in btnWidgets)
        {
            if (wid != btn.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>())
            {
                btnColor = wid.color;
                btnColor.a = 1.0f;
                TweenColor.Begin(wid.gameObject, 0.05f, btnColor);
            }
        }

        btnColor = btn.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color;
        btnColor.a = 0.0f;
        TweenColor.Begin(btn.GetComponent<UIButton>().tweenTarget, 0.05f, btnColor);

        btn.collider.enabled = true;
    }

    /// <summary>
    /// Only widgets that are not already transparent are faded to half opacity, so an enabled
    /// button's transparent tween target stays hidden. The collider is disabled so the button
    /// ignores clicks.
    /// </summary>
    void DisableButton(Transform btn)
    {
        UIWidget[] btnWidgets = btn.GetComponentsInChildren<UIWidget>();
        Color btnColor;
        foreach (UIWidget wid in btnWidgets)
        {
            if (wid.color.a != 0)
            {
                btnColor = wid.color;
                btnColor.a = 0.5f;
                TweenColor.Begin(wid.gameObject, 0.05f, btnColor);
            }
        }
        btn.collider.enabled = false;
    }

    public void OnEnterEvent()
    {
    }
}
