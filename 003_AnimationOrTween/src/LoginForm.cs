/*
 * Handles the login and sign-up form: on submit it checks the email and password locally, then
 * passes itself to NetworkController as Login or SignIn, depending on Mode. Results come back as
 * messenger events that are subscribed only while the form is enabled. Completion shows the splash
 * or the name form, a login failure clears the password, and a merge request opens the
 * merge-accounts popup. Disabling the form clears both fields.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class LoginForm : MonoBehaviour
{
    public enum Methods
    {
        Login,
        Signup
    }

    public GameObject GUIController;
    public GameObject popupBasePrefab;
    public GameObject contentPrefab;
    public Methods Mode;

    public UIInput Email;
    public UIInput Password;

    /// <summary>
    /// The setter skips a missing input field, but the getter reads Email without a check.
    /// </summary>
    public string email
    {
        get { return Email.value; }
        set
        {
            if (Email != null)
            {
                Email.value = value;
            }
        }
    }

    public string password
    {
        get { return Password.value; }
        set
        {
            if (Password != null)
            {
                Password.value = value;
            }
        }
    }

    void Awake()
    {
    }

    void OnEnable()
    {
        Messenger.AddListener<bool>("OnAuthentication", OnOnAuthentication);
        Messenger.AddListener("ShowMergePopup", ShowMergePopup);
        Messenger.AddListener("OnLoginFailure", OnLoginFailure);
        Messenger.AddListener<bool>("OnCompletion", OnOnCompletion);
    }

    void OnDisable()
    {
        // Clear empties the email and, through OnLoginFailure, the password before the handlers
        // are removed.
        Clear();
        Messenger.RemoveListener("OnLoginFailure", OnLoginFailure);
        Messenger.RemoveListener<bool>("OnAuthentication", OnOnAuthentication);
        Messenger.RemoveListener("ShowMergePopup", ShowMergePopup);
        Messenger.RemoveListener<bool>("OnCompletion", OnOnCompletion);
    }

    public void OnSubmitEvent()
    {
    }

    public void SM_OnSubmit()
    {
        if (IsValid())
        {
            if (Mode == Methods.Login)
            {
                NetworkController.Instance.Login(this);
            }
            else if (Mode == Methods.Signup)
            {
                NetworkController.Instance.SignIn(this);
            }
            else
            {
                DebugUtils.Trace("invalid mode");
            }
            // The connection check runs after the call, so it reports a failed attempt rather than
            // preventing one.
            if (!NetworkController.IsConnected)
            {
                DebugUtils.Break("server connection failed");
            }
        }
    }

    public void SM_OnForgotPassword()
    {
        GameSettings.instance.OpenResetPasswordPage();
    }

    /// <summary>
    /// The bool argument is not used; the result is read from NetworkController.IsAuthenticated
    /// instead.
    /// </summary>
    void OnOnAuthentication(bool isAuthorised)
    {
        if(NetworkController.IsAuthenticated)
        {
            
        }
        else
        {
            DebugUtils.Break("authentication failed");
        }
    }

    void OnOnCompletion(bool isAuthorised)
    {
        // A completed profile goes to the splash screen; otherwise the user is sent to choose a
        // name.
        if (NetworkController.IsComplete)
        {
            GUIController.GetComponent<GUIController>().ShowSplash();
        }
        else
        {
            GUIController.GetComponent<GUIController>().ShowNameForm();
        }
    }

    /// <summary>
    /// Runs the checks in order and shows only the first error: empty email, malformed email, empty
    /// password. Example: "a@b" passes, "a@b." fails because each dot must be followed by at least
    /// one letter, digit or hyphen, and "a b@c" fails on the space.
    /// </summary>
    bool IsValid()
    {
        if (string.IsNullOrEmpty(email))
        {
            PopupStack.Instance.OnShowMessage("error_ProvideValidEmail");
            return false;
        }
        var isEmail = Regex.IsMatch(email, @"^[a-zA-Z0-9.!#$%&'*+\/=?^_`{|}~-]+@[a-zA-Z0-9-]+(?:\.[a-zA-Z0-9-]+)*$",
                                    RegexOptions.IgnoreCase);
        if (!isEmail)
        {
            PopupStack.Instance.OnShowMessage("error_ProvideValidEmail");
            return false;
        }
        if (string.IsNullOrEmpty(password))
        {
            PopupStack.Instance.OnShowMessage("error_EmptyPassword");
            return false;
        }
        return true;
    }

    void SM_OnFacebook()
    {
        NetworkController.Instance.FacebookLogin();
    }

	void ShowMergePopup(){
        var popup = (GameObject)Instantiate((ResourcesHelper.Load("HUD/MergeAccountsContentPrefab", typeof(GameObject)) as GameObject));
        PopupStack.Instance.OpenPopup(popup);
	}
    /// <summary>
    /// Clearing the password is shared with the login-failure handler; Clear adds the email.
    /// </summary>
    void Clear()
    {
        email = string.Empty;
        OnLoginFailure();
    }

    void OnLoginFailure()
    {
        password = string.Empty;
    }
}
