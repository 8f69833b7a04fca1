/*
 * Keeps a header panel of coins, avatar, level progress, rank and an unread-notification badge in
 * step with the values saved in PlayerPrefsExt and with the network login state. While enabled it
 * listens for Messenger events and sends each one down one of a few refresh paths: OnAuth shows or
 * hides the online-only widgets and reloads level, progress, avatar and rank; OnGamesList redraws
 * the badge; OnBalance sets the coin label or counts it up. currentBalance holds the last balance
 * shown so later calls can decide whether to animate. A level update spawns a popup that closes
 * itself after three seconds.
 */
using UnityEngine;
using System.Collections;
using Audio;

public class LabelMoneyController : MonoBehaviour
{
    public UILabel labelOffLine;
    public GameObject content;
    /// <summary>
    /// Last balance written to the label or set as the count-up target; OnBalance compares incoming
    /// values against it.
    /// </summary>
    private int currentBalance = 0;
    public UILabel labelCoins;
    public AudioClip changeSound;
    public UITexture avatar;
    public UILabel messages;
    public UISlider progress;
    public UILabel level;
    public GameObject indicatorNotMessages;
    public UISprite ballonMessages;
    public UISprite rank;
    public UISprite rankBackground;
    public Texture2D avatarUnkown;
    public GameObject levelUpPopup;

    void Awake()
    {
        OnAuthentication(NetworkController.IsAuthenticated);
		OnGamesList ();
    }

    void OnEnable()
    {
        // Shows the stored balance without animation on every enable, because no listeners are
        // registered while disabled and balance events sent in that time are not received.
        OnBalance(PlayerPrefsExt.GetInt("balance"), false);
        if(NetworkController.IsAuthenticated)
        {
            NetworkController.Instance.SendPreferences();
        }
        // Each AddListener here has a matching RemoveListener in OnDisable with the same event
        // name and signature; changing one without the other leaves a handler registered on a
        // disabled object.
        Messenger.AddListener<int, bool>("OnBalance", OnBalance);
        Messenger.AddListener<bool>("OnAuthentication", OnAuthentication);
        Messenger.AddListener("OnPreferences", OnPreferences);
        Messenger.AddListener("UpdateMyAvatar", UpdateMyAvatar);
        Messenger.AddListener<GameReference[]>("OnGamesList", OnGamesList);
        Messenger.AddListener<bool>("OnCompletion", OnCompletion);
        Messenger.AddListener("OnEloChanged", OnEloChanged);
		Messenger.AddListener("OnIndicatorsUpdate", OnGamesList);
        Messenger.AddListener<int>("OnLevelUpdated", OnLevelUpdated);
    }


    void OnDisable()
    {
        Messenger.RemoveListener<int, bool>("OnBalance", OnBalance);
        Messenger.RemoveListener<bool>("OnAuthentication", OnAuthentication);
        Messenger.RemoveListener("OnPreferences", OnPreferences);
        Messenger.RemoveListener("UpdateMyAvatar", UpdateMyAvatar);
        Messenger.RemoveListener<GameReference[]>("OnGamesList", OnGamesList);
        Messenger.RemoveListener<bool>("OnCompletion", OnCompletion);
        Messenger.RemoveListener("OnEloChanged", OnEloChanged);
		Messenger.RemoveListener("OnIndicatorsUpdate", OnGamesList);
        Messenger.RemoveListener<int>("OnLevelUpdated", OnLevelUpdated);
    }

    /// <summary>
    /// Lets the games-list event, which carries an array, reuse the parameterless badge refresh;
    /// the array itself is ignored.
    /// </summary>
    private void OnGamesList(GameReference[] listGames)
    {
        OnGamesList();
    }

    /// <summary>
    /// A count from 1 to 9 is shown as that digit and anything from 10 up as "9+" (12 gives "9+");
    /// zero or less hides the number and shows the no-messages indicator instead, and the balloon
    /// turns blue instead of red.
    /// </summary>
    private void OnGamesList()
    {
        int messagesCount = NetworkController.Instance.TotalCountYourNotifications;
        if(messagesCount > 0)
        {
            messages.gameObject.SetActive(true);
            indicatorNotMessages.SetActive(false);
            ballonMessages.color = new Color32(255,0,0,255);
            messages.text = messagesCount < 10 ? messagesCount.ToString() : "9+";
        }
        else
        {
            messages.gameObject.SetActive(false);
            indicatorNotMessages.SetActive(true);
            ballonMessages.color = new Color32(74, 171, 207, 255);
        }
    }

    private void OnEloChanged()
    {
        OnAuthentication(NetworkController.IsAuthenticated);
    }

    private void OnPreferences()
    {
        OnAuthentication(NetworkController.IsAuthenticated);
    }

    /// <summary>
    /// A material is created only when the avatar has none, copying the new texture into it; the
    /// team colour is set on every call, and the panel is refreshed so the new texture gets drawn.
    /// </summary>
    void UpdateMyAvatar()
    {
        avatar.mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader; 

   
        if(avatar.material == null)
        {
            Material mat = new Material(avatar.shader);
            mat.mainTexture = avatar.mainTexture;
            avatar.material = mat;
        }
        avatar.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
        UIPanel.Find(avatar.transform).Refresh();
    }

    /// <summary>
    /// When the login succeeds but NetworkController is not yet complete, the UI is left as it is
    /// and OnCompletion later runs OnAuth; a failed login goes straight through and shows the
    /// offline state.
    /// </summary>
    private void OnAuthentication(bool success)
    {
        if(success && !NetworkController.IsComplete)
        {
            return;
        }

        OnAuth(success);
    }

    private void OnCompletion(bool success)
    {
        OnAuth(success);
    }

    /// <summary>
    /// On success this shows the level, progress, content and rank and hides the offline label; on
    /// failure it does the reverse and uses avatarUnkown. Level, progress and rank are reloaded
    /// from PlayerPrefsExt in both cases.
    /// </summary>
    private void OnAuth(bool success)
    {
		OnGamesList ();
        level.gameObject.SetActive(success);
		progress.gameObject.SetActive(success);
        labelOffLine.gameObject.SetActive(!success);
        content.SetActive(success);
        rank.gameObject.SetActive(success);
        rankBackground.gameObject.SetActive(success);

        level.text = PlayerPrefsExt.GetInt("level").ToString();
        // When next_level is 0 the bar is set to empty. Otherwise progress is the fraction of the
        // current level's range, e.g. current 100, next 200, progress 150 gives
        // (150-100)/(200-100) = 0.5.
        if(PlayerPrefsExt.GetInt("next_level") == 0)
        {
            progress.value = 0;
        }
        else
        {
            progress.value = (float)(PlayerPrefsExt.GetInt("progress_level") - PlayerPrefsExt.GetInt("current_level"))/ (float)(PlayerPrefsExt.GetInt("next_level") - PlayerPrefsExt.GetInt("current_level"));
        }
        avatar.mainTexture = success ? AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader : avatarUnkown;
        
        if(avatar.material == null)
        {
            Material mat = new Material(avatar.shader);
            mat.mainTexture = avatar.mainTexture;
            avatar.material = mat;
        }
        avatar.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));

        // Sprite name comes from the stored rank, e.g. rank 3 gives "rank_small_3".
        rank.spriteName = "rank_small_" + PlayerPrefsExt.GetInt("rank").ToString();
    }

    /// <summary>
    /// Animates only when asked to and when the new balance is above currentBalance; an equal or
    /// lower balance, or a call without animation, writes the label at once. If labelCoins is
    /// missing, nothing changes, including currentBalance.
    /// </summary>
    private void OnBalance(int balance, bool showAnimation)
    {
        if(showAnimation)
        {
            if(currentBalance < balance)
            {
                StartCoroutine(SC_BalanceChanged(balance));
            }
            else
            {
                if(labelCoins) 
                {
                    labelCoins.text = balance.ToString();
                    currentBalance = balance;
                }
            }
        }
        else
        {
            if(labelCoins) 
            {
                labelCoins.text = balance.ToString();
                currentBalance = balance;
            }
        }
    }

    /// <summary>
    /// Counts the label up from the value it currently shows to the target, adding deltaCount per
    /// second, so the count takes about one second whatever its size (100 to 400 climbs 300 per
    /// second). currentBalance is set to the target before the loop, so a later event compares
    /// against the target rather than the digits on screen.
    /// </summary>
    IEnumerator SC_BalanceChanged(int current)
    {
        SoundManager.instance.PlaySound(new Sound(changeSound));

        int countStart;
        countStart = System.Convert.ToInt32(labelCoins.text);
        int deltaCount = current - countStart;

        currentBalance = current;

        if(deltaCount != 0)
        {
            float tempCount = countStart;
            
            while(tempCount <= current)
            {
                // The label shows the truncated running value each frame; the loop ends once
                // tempCount passes current.
                labelCoins.text = ((int)tempCount).ToString();
                yield return null;
                tempCount += (deltaCount) * Time.deltaTime;
            }

            // Needed because the last value shown inside the loop can be below the target.
            labelCoins.text = current.ToString();



            // Pulses the label's parent to 1.5 scale and back, 0.2 s each way.
            TweenScale.Begin(labelCoins.transform.parent.gameObject, 0.2f, new Vector3(1.5f,1.5f,1.5f));
            yield return new WaitForSeconds(0.2f);
            TweenScale.Begin(labelCoins.transform.parent.gameObject, 0.2f, new Vector3(1.0f,1.0f,1.0f));
        }
    }

    /// <summary>
    /// If a FirstOnlineMatchPopup exists, the level-up popup waits until that popup is cancelled:
    /// OnCancel is replaced, not added to, so it closes the popup stack and then shows the level.
    /// Otherwise the level-up popup starts at once.
    /// </summary>
    void OnLevelUpdated(int level)
    {
        if(FirstOnlineMatchPopup.Instance != null)
        {
            FirstOnlineMatchPopup.Instance.OnCancel = 
                () => { 
                PopupStack.Instance.OnClose();
                    StartCoroutine(SC_LevelChanged(level));
            };
        }
        else
        {
            StartCoroutine(SC_LevelChanged(level));
        }
    }

    /// <summary>
    /// Creates the popup under this object, shows the level, and after three seconds asks it to
    /// shrink and destroy itself; the null check skips this when the popup was already destroyed
    /// during the wait.
    /// </summary>
    IEnumerator SC_LevelChanged(int level)
    {
        GameObject go = Instantiate(levelUpPopup) as GameObject;

        go.transform.parent = transform;

        LevelUpPopup popup = go.GetComponent<LevelUpPopup>();

       
        popup.ShowLevel(level);

        //show 3 seconds
        yield return new WaitForSeconds(3.0f);
        if(go != null)
        {
            popup.SM_OnClose();
        }
    }
}
