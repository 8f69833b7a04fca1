/*
 * Drives a tabbed profile screen with a profile tab, a trophies tab and a daily-quests tab.
 * currentPopup tracks the open tab, hiding the old one and showing the new one through
 * guiController. While the form is enabled, broadcasts refresh the avatar, the ELO rank and the
 * shop summary, or switch tabs. RefreshInfo and OnEloChanged read the player's stats and rank from
 * PlayerPrefsExt into labels, the rank texture and the XP slider. Daily quests come from a server
 * request whose response rebuilds the quest list. A countdown timer is set to request the quests
 * again when it runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class ProfileForm : MonoBehaviour
{
	#region From_MonoInspector
	//Tabs
	public GameObject tabProfile;
	public GameObject tabCards;
	public GameObject tabTrophies;
	public GameObject tabDailyQuests;

	//Profile tab
	public UITexture avatar;
	public UILabel nickName;
	public UISprite hostColor;
	public UISprite guestColor;

	public GameObject changeAvatarPopup;
	public GameObject changeColorPopup;

	public UILabel gamesWon;
	public UILabel gamesLost;
	public UILabel skillRatingLabel;
	public UILabel skillRatingNameLabel;
	public UITexture rankPicture;

	public UILabel XPLevelLabel;
	public UILabel XPScoresLabel;
	public UISlider XPScoresSlider;

	//CardsTab
	public UIGrid cardsList;
	public UIGrid trophiesList;
	public UIGrid dailyQuestsList;
	public UITab buttonProfile;
	public UITab buttonDailyQuests;
	public GameObject cardInfoPrefab;
	public GameObject trophiePrefab;
	public GameObject cardsOwned;
	public GameObject cardsEmpty;

	public UILabel trophiesDescription;
	public GUIController guiController;
	//DailyTask Tab
	public GameObject dailyQuestPrefab;
	public ClockTimer timerForDailyQuest;
	public GameObject gameCenterButton;
	/// <summary>
	/// Static, so the server time from the last daily-quests response is kept across form instances
	/// and sent back with the next request.
	/// </summary>
	public static int lastUpdateDailyQuest = 0;

	#endregion

	/// <summary>
	/// Receives each trophy object that LoadTrophyList spawns.
	/// </summary>
	private List<GameObject> trophiesPool = new List<GameObject>();

	private GameObject _currentPopup;
	/// <summary>
	/// The setter acts only when the value changes. It hides the previous tab through
	/// guiController, then activates and shows the new one. Assigning null just hides the current
	/// tab.
	/// </summary>
	private GameObject currentPopup
	{
		get
		{
			return _currentPopup;
		}
		set
		{
			if( _currentPopup != value ) 
			{
				if( _currentPopup != null ) 
				{
					guiController.HideObject(_currentPopup);
				}
				_currentPopup = value;
				if( _currentPopup != null ) 
				{
					_currentPopup.SetActive(true);
					guiController.ShowObject(_currentPopup);
				}
			}
		}
	}

	void OnEnable()
	{
		trophiesDescription.width = 490;
		if(gameCenterButton!=null){
			Object.Destroy(gameCenterButton);
		}
		trophiesDescription.width = 590;
		OnProducts();
		OnTrophiesLoaded();
		tabCards.SetActive(false);
		tabTrophies.SetActive(false);
		tabProfile.SetActive(false);
		// The backing field is cleared directly so the setter sees a change. Without this,
		// SM_ShowTabProfile would skip showing tabProfile if it was already the stored value.
		_currentPopup = null;
		SM_ShowTabProfile();
		Messenger.AddListener("OnProducts", OnProducts);
		Messenger.AddListener("OnTrophiesLoaded", OnTrophiesLoaded);
		Messenger.AddListener("OnPreferences", OnPreferences);
		Messenger.AddListener("UpdateMyAvatar", OnUpdateAvatar);
		Messenger.AddListener("OnShowTabProfile", OnShowTabProfile);
		Messenger.AddListener("OnEloChanged", OnEloChanged);
		Messenger.AddListener<DailyQuestsResponse>("OnDailyQuestsLoaded", ShowTabDailyTabsEvent);
	}
	void OnDisable()
	{
		Messenger.RemoveListener("OnProducts", OnProducts);
		Messenger.RemoveListener("OnTrophiesLoaded", OnTrophiesLoaded);
		Messenger.RemoveListener("OnPreferences", OnPreferences);
		Messenger.RemoveListener("UpdateMyAvatar", OnUpdateAvatar);
		Messenger.RemoveListener("OnShowTabProfile", OnShowTabProfile);
		Messenger.RemoveListener("OnEloChanged", OnEloChanged);
		Messenger.RemoveListener<DailyQuestsResponse>("OnDailyQuestsLoaded", ShowTabDailyTabsEvent);
		if(tabCards!=null)
			tabCards.SetActive(false);
		if(tabTrophies!=null)
			tabTrophies.SetActive(false);
		if(tabProfile!=null)
			tabProfile.SetActive(false);
		if(tabDailyQuests!=null)
			tabDailyQuests.SetActive(false);
		_currentPopup = null;

	}

	void OnShowTabProfile()
	{
		// RequireReceiver makes Unity log an error if nothing on the profile button handles
		// OnClick.
		buttonProfile.gameObject.SendMessage("OnClick",SendMessageOptions.RequireReceiver);
	}

	void OnPreferences()
	{
		RefreshInfo();
	}

	void OnProducts()
	{
		ShopController.Instance.RequestSummary();
	}



	void LoadTrophyList()
	{
		int trophiesLength = UserController.Instance.userTrophies.trophies.Length;
		for (int i = 0; i < trophiesLength; i++)
		{
		    // One trophy object is spawned per entry. Entries with accessAvailable false are still
		    // created and pooled, but start inactive.
		    GameObject trophy = (GameObject) Object.Instantiate(trophiePrefab);
		    trophy.transform.parent = trophiesList.transform;
		    trophy.transform.localPosition = Vector3.zero;
		    trophy.GetComponent<ProfileTrophy>().InitData(UserController.Instance.userTrophies.trophies[i]);
			if (!UserController.Instance.userTrophies.trophies[i].accessAvailable)
				trophy.SetActive(false);
		    trophiesPool.Add(trophy);
		}
		// Sets the grid's repositionNow flag instead of calling Reposition directly.
		trophiesList.repositionNow = true;
	}

	public void RefreshInfo()
	{
		OnUpdateAvatar();
		nickName.text = PlayerPrefsExt.GetString("username");
		gamesWon.text = PlayerPrefsExt.GetInt("games_won").ToString();
		gamesLost.text = PlayerPrefsExt.GetInt("games_lost").ToString();

	    skillRatingLabel.text = PlayerPrefsExt.GetInt("elo").ToString();
        skillRatingNameLabel.text = Localization.Localize("rank.name_" + PlayerPrefsExt.GetInt("rank").ToString());
	    rankPicture.mainTexture = ResourcesHelper.Load("Ranks/rank_" + PlayerPrefsExt.GetInt("rank").ToString()) as Texture2D;
		
		// A material is made from the widget's shader only when none exists. After that, the
		// texture assigned above goes on rankPicture.mainTexture only, so an existing material is
		// kept as it is.
		if(rankPicture.material == null)
		{
			Material standartMat = new Material(rankPicture.shader);
			standartMat.mainTexture = rankPicture.mainTexture;
			rankPicture.material = standartMat;
		}
		XPLevelLabel.text = PlayerPrefsExt.GetInt("level").ToString();
		XPScoresLabel.text = PlayerPrefsExt.GetInt("progress_level").ToString() + " / " + PlayerPrefsExt.GetInt("next_level").ToString();
		// The slider is the fraction of the way from current_level to next_level. For example,
		// current 100, next 200 and progress 150 give (150-100)/(200-100) = 0.5. When next_level
		// is 0, the slider is set to 0.
		if (PlayerPrefsExt.GetInt("next_level") == 0)
		    XPScoresSlider.value = 0;
		else
		    XPScoresSlider.value = ((float)PlayerPrefsExt.GetInt("progress_level") - (float)PlayerPrefsExt.GetInt("current_level")) / ((float)PlayerPrefsExt.GetInt("next_level") - (float)PlayerPrefsExt.GetInt("current_level"));
	}

	void OnUpdateAvatar()
	{
		avatar.mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
		// The avatar needs its own material so the _TeamColor shader property can be set on it.
		// The panel is then refreshed so the new texture and color are drawn.
		if(avatar.material == null)
		{
			Material standartMat = new Material(avatar.shader);
			standartMat.mainTexture = avatar.mainTexture;
			avatar.material = standartMat;
		}
		avatar.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
		UIPanel.Find(avatar.transform).Refresh();
	    hostColor.color = TeamHelper.GetTeamColor(Team.TEAM_1);
        guestColor.color = TeamHelper.GetTeamColor(Team.TEAM_2);
	}

#region From_MonoMessages
	public void SM_ShowTabProfile() 
	{
		currentPopup = tabProfile;
		RefreshInfo();
	}
	
	public void SM_ShowTabTrophies()
	{
			currentPopup = tabTrophies;
			trophiesList.transform.parent.GetComponent<UIScrollView>().ResetPosition();
			// The trophies tab is shown at once, and the server request follows.
			NetworkController.Instance.Trophies("const_ConnectingToServer");
	}

	public void SM_ShowTabDailyTabs()
	{
		NetworkController.Instance.DailyQuests(lastUpdateDailyQuest, "const_ConnectingToServer", ShowTabDailyTabsEvent);
	}
	void ShowTabDailyTabsEvent()
	{
		// This overload, unlike the response overload, goes back to the profile tab and checks its
		// button.
		currentPopup = tabProfile;
		buttonProfile.isChecked = true;
	}
	void ShowTabDailyTabsEvent(DailyQuestsResponse dailyQuestData)
	{
		currentPopup = tabDailyQuests;
		// startEvent is turned off only while the daily-quests button is checked here, and is
		// restored right after.
		buttonDailyQuests.startEvent=false;
		buttonDailyQuests.isChecked = true;
		buttonDailyQuests.startEvent=true;
		lastUpdateDailyQuest = dailyQuestData.serverTime;
		timerForDailyQuest.StartTime = dailyQuestData.timeToUpdate;
		// When the countdown runs out, SM_ShowTabDailyTabs runs again and requests fresh quests
		// with the stored server time.
		timerForDailyQuest.timeoutCallback = SM_ShowTabDailyTabs;
		// The old quest entries are replaced only on a 200 code. Otherwise the existing children
		// stay, and the timer and tab state above still update.
		if (dailyQuestData.Code == 200){
			// The children are walked backwards because unparenting one changes the indexes of
			// those after it. They are unparented before Destroy so Reposition does not lay them
			// out.
			for (int i = dailyQuestsList.transform.childCount-1; i>=0; i--){
				GameObject oldDailyQuestPrefab = dailyQuestsList.transform.GetChild(i).gameObject;
				oldDailyQuestPrefab.transform.parent=null;
				Destroy(oldDailyQuestPrefab);
			}
			foreach(DailyQuest dailyQuest in dailyQuestData.dailyQuests){
				NGUITools.AddChild(dailyQuestsList.gameObject, dailyQuestPrefab).GetComponent<DailyQuestPrefab>().Init(dailyQuest);
			}
		}
		dailyQuestsList.Reposition();
		dailyQuestsList.onReposition = DailyTasksRepositioned;
	}

	public void SM_ShowChangeAvatarPopup()
	{
		GameObject popup = (GameObject)Instantiate(changeAvatarPopup);
		PopupStack.Instance.OpenPopup(popup);
	}
	
	public void SM_ShowChangeColorPopup()
	{
		// The color popup opens only if the team-colors product is owned. Otherwise the
		// product-info form is asked to show that product.
		if(ShopController.Instance.AlreadyOwned(TeamColorsConfig.Instance.sku))
		{
			GameObject popup = (GameObject)Instantiate(changeColorPopup);
			PopupStack.Instance.OpenPopup(popup);
		}else{
			Messenger.Broadcast<BaseProductConfig>("UpdateProductInfoForm", TeamColorsConfig.Instance);
		}
	}    

    /// <summary>
    /// Updates only the rating label, rank name and rank picture, which is the same rank block as
    /// in RefreshInfo.
    /// </summary>
    void OnEloChanged()
    {
        skillRatingLabel.text = PlayerPrefsExt.GetInt("elo").ToString();
        skillRatingNameLabel.text = Localization.Localize("rank.name_" + PlayerPrefsExt.GetInt("rank").ToString());
        rankPicture.mainTexture = ResourcesHelper.Load("Ranks/rank_" + PlayerPrefsExt.GetInt("rank").ToString()) as Texture2D;

        if (rankPicture.material == null)
        {
            Material standartMat = new Material(rankPicture.shader);
            standartMat.mainTexture = rankPicture.mainTexture;
            rankPicture.material = standartMat;
        }
    }
	void DailyTasksRepositioned()
	{
		// The daily-quests grid's parent is expected to hold the UIScrollView that gets reset.
		dailyQuestsList.gameObject.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}

#endregion
}
