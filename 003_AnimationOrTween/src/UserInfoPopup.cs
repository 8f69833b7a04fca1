/*
 * Shows one team's match info on a popup: team name and icon, round number, remaining card count,
 * nickname and avatar. A second tab shows that player's profile stats. Show stores the team and
 * the player's preferences and redraws every section. The profile tab reads local PlayerPrefsExt
 * values for the own team and uses a received PreferencesResponse for the other team. If no
 * response has arrived yet, it requests stats and shows the loading tab until the
 * "OnShowPlayerProfile" message re-runs Show. The visibleTab property keeps at most one tab
 * active, and the SM_ methods open further popups through PopupStack.
 */
using UnityEngine;

public class UserInfoPopup : MonoBehaviour
{
	public UILabel labelNickName;
	public UILabel lableTeamName;
	public UILabel labelCardsCount;
	public UILabel labelRoundNumber;
	public UITexture teamIcon;
	/// <summary>
	/// Set by Show; almost every section compares it with GameController.Instance.OwnTeam to choose
	/// between own-player and opponent data.
	/// </summary>
	private Team team;
	//avatar
	public UITexture avatar;
	public GameObject reinforcementButton;
	public SlidingPopupForStack slidingPopup;
	public GameObject buttons;
	/// <summary>
	/// Written by ShowCardsCount and read by CheckReinforcementState, so Show must call
	/// ShowCardsCount first or the button state would reflect the previous team's counts.
	/// </summary>
	int reinforcementCardsCount = 0;
	int itemsCount = 0;
	
	public GameObject tabMatchInfo;
	public GameObject tabPlayerProfile;
	public GameObject tabLoading;
	
	public UILabel elo;
	public UILabel level;
	public UILabel rankName;
	public UISprite rankBigSprite;
	public UILabel wins;
	public UILabel looses;
	
	public GameObject iconMyCards;
	public GameObject iconReinforcement;
	
	public GameObject DailyQuestsButton;
	
	public GameObject FriendRequestButton;
	public GameObject FriendRequestSentLabel;
	public Indicator FriendRequestIndicator;
	public GameObject friendDescription;
	/// <summary>
	/// Preferences of the shown player; null until a profile response exists, and set again by
	/// Show, OnShowPlayerProfile and getShowedPlayerStats.
	/// </summary>
	private PreferencesResponse u;

	private GameObject _visibleTab;

	/// <summary>
	/// Only acts when the tab changes: the old tab is deactivated and the new one activated, so
	/// switching from tabLoading to tabPlayerProfile turns loading off and profile on, and
	/// assigning null just hides the current tab.
	/// </summary>
	private GameObject visibleTab {
		set {
			if (_visibleTab != value) {
				if (_visibleTab != null)
					_visibleTab.SetActive(false);
				_visibleTab = value;
				if (_visibleTab != null)
					_visibleTab.SetActive(true);
			}
		}
		get {
			return _visibleTab;
		}
	}
	
	/// <summary>
	/// Resets every tab before showing match info, then subscribes to profile responses for as long
	/// as the popup stays enabled.
	/// </summary>
	public void OnEnable()
	{
		hideStates();
		SM_ShowTabMatchInfo();				
		Messenger.AddListener<PreferencesResponse>("OnShowPlayerProfile", OnShowPlayerProfile);
	}
	
	public void OnDisable()
	{
		// Mirrors the subscription in OnEnable so a disabled popup no longer reacts to profile
		// responses and repeated enable/disable keeps one listener.
		Messenger.RemoveListener<PreferencesResponse>("OnShowPlayerProfile", OnShowPlayerProfile);
	}
	
	public void SM_ShowTabMatchInfo()
	{
		visibleTab = tabMatchInfo;
	}
	
	public void SM_ShowTabPlayerProfile()
	{
		showPlayerPortfile();
	}
	
	public void hideStates()
	{
		tabMatchInfo.SetActive(false);
		tabPlayerProfile.SetActive(false);
		tabLoading.SetActive(false);
		// Clearing the backing field matters because the setter skips unchanged values; if it
		// still held tabMatchInfo, the next SM_ShowTabMatchInfo would leave that tab inactive.
		_visibleTab = null;
	}
	
	/// <summary>
	/// This handles the "OnShowPlayerProfile" message that arrives after the stats request in
	/// showPlayerPortfile. It redraws the popup for the stored team with the received preferences,
	/// and the profile tab then shows them in place of the loading tab.
	/// </summary>
	void OnShowPlayerProfile(PreferencesResponse u)
	{
		this.u = u;	
		Show(team, this.u);
		showPlayerPortfile();
	}
	
	public void Show(Team _team, PreferencesResponse u)
	{
		team = _team;
		this.u = u;
		
		// u is null in offline modes or before the opponent's profile arrives. The log and
		// FriendRequestUpdate both tolerate that here.
		if(u!=null) {
			Debug.Log(u.facebookId+" "+u.Id);
		}
		else {
			Debug.LogWarning("bad user");
		}
		
		lableTeamName.text = Localization.Localize(TeamsConfig.Instance.GetTeamByUID(TeamHelper.GetTeamId(team)).localizationKey);
		// Fetches the same team config again by id, here for the card texture path used as the
		// team icon.
		var teamConfig = TeamsConfig.Instance.GetTeamByUID(TeamHelper.GetTeamId(team));
		teamIcon.mainTexture = (Texture2D)ResourcesHelper.Load(teamConfig.cardTextPath, typeof(Texture2D));
		
		ShowDailyQuestsButton();
		FriendRequestUpdate();

		// The card counts computed here feed CheckReinforcementState below, so this call must stay
		// ahead of it.
		ShowRoundNumber();
		ShowCardsCount();

		ShowNickname();
		ShowAvatar();
			
		CheckReinforcementState();

		CheckPlayerProfileState();
		
	}

	/// <summary>
	/// Hides the button group in HotSeat, Challenge and Tutorial; nothing here reactivates it in
	/// other modes, so it keeps whatever state the scene gave it.
	/// </summary>
	public void CheckPlayerProfileState() {
		if(GameController.gameMode == GameMode.HotSeat || GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
			buttons.SetActive(false);
		}
	}

	public void ShowRoundNumber() {
		// The label shows one more than CurrentTurnNumber, so a value of 0 is displayed as round
		// 1.
		var turn = GameController.Instance.CurrentTurnNumber() + 1;
		labelRoundNumber.text = turn.ToString();
	}



	void SetUserIcons()
	{
		// Exactly one of the two icons is active: "my cards" for the own team, the reinforcement
		// icon for the other.
		iconMyCards.SetActive((team == GameController.Instance.OwnTeam));
		iconReinforcement.SetActive((team != GameController.Instance.OwnTeam));
	}
	
	void CheckReinforcementState() {
		SetUserIcons();

		// The button is dimmed and made unclickable when both counts are zero or in Tutorial and
		// Challenge; for example 0 cards and 2 items in a standard game still highlight it.
		if ((reinforcementCardsCount == 0 && itemsCount == 0) || (GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)) {
			UnColorizebutton(reinforcementButton.transform);
			return;
		}

		ColorizeButton(reinforcementButton.transform);
	}
	
	/// <summary>
	/// Tweens every child widget except the UIButton's tweenTarget widget to full alpha over 0.05
	/// seconds, fades the tweenTarget to alpha 0 and enables the collider; requires a UIButton
	/// whose tweenTarget has a UIWidget.
	/// </summary>
	void ColorizeButton(Transform t) {
		var widgets = t.GetComponentsInChildren<UIWidget>();
		var c = new Color();
		foreach (var w in widgets) {
			if (w != t.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>()) {
				c = w.color;
				c.a = (float)1.0;
				TweenColor.Begin(w.gameObject, 0.05f, c);
			}
		}
		c = t.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color;
		c.a = (float)(0.0);
		
		TweenColor.Begin(t.GetComponent<UIButton>().tweenTarget, 0.05f, c);
		t.collider.enabled = true;
	}
	
	/// <summary>
	/// Widgets already at alpha 0, such as a tweenTarget faded out by ColorizeButton, stay
	/// invisible; the rest go to half alpha, and disabling the collider stops clicks.
	/// </summary>
	void UnColorizebutton(Transform t) {
		var widgets = t.GetComponentsInChildren<UIWidget>();
		foreach (var w in widgets) {
			if (w.color.a != 0) {
				Color c = w.color;
				c.a = (float)0.5;
				TweenColor.Begin(w.gameObject, 0.05f, c);
			}
		}
		t.collider.enabled = false;
	}
	
	void ShowDailyQuestsButton()
	{	
		if(team == GameController.Instance.OwnTeam) {
			DailyQuestsButton.SetActive(true);
		}
		else {
			DailyQuestsButton.SetActive(false);
		}		
	}
	/// <summary>
	/// Resets both counts first so a mode that skips a count leaves it at zero instead of a
	/// previous team's value.
	/// </summary>
	void ShowCardsCount()
	{		
		reinforcementCardsCount = 0;
		itemsCount = 0;
		//setting reinforcement cards count
		labelCardsCount.text = reinforcementCardsCount.ToString();
		
		// tutorial and challenge
		if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
			// In Challenge and Tutorial only the own team gets a count of non-extra available
			// cards, taken from OpponentsDeck during the AI turn and from CurrentDeck otherwise;
			// itemsCount stays 0.
			if(team == GameController.Instance.OwnTeam) {
				reinforcementCardsCount = GameController.Instance.IsAITurn ? GameController.Instance.OpponentsDeck.GetAvailableCards().FindAll(c => c.IsExtra == false).Count : 
							                                        GameController.Instance.CurrentDeck.GetAvailableCards().FindAll(c => c.IsExtra == false).Count;
			}
			else {
				reinforcementCardsCount = 0;
			}
			labelCardsCount.text = reinforcementCardsCount.ToString();
			return;
		}
		
		//standart game		
		if(team == GameController.Instance.OwnTeam) {
			// Which deck belongs to whom depends on whose turn it is: when the own team is
			// current, CurrentDeck is the own deck, otherwise OpponentsDeck is.
			if(GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam) {
				reinforcementCardsCount = GameController.Instance.CurrentDeck.GetAvailableCards().FindAll(c => c.IsExtra == false).Count;
				itemsCount = GameController.Instance.CurrentDeck.GetReinforcementCount();
			}		
			else {
				reinforcementCardsCount = GameController.Instance.OpponentsDeck.GetAvailableCards().FindAll(c => c.IsExtra == false).Count;
				itemsCount = GameController.Instance.OpponentsDeck.GetReinforcementCount();		
			}
		}
		else {
			if(GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam) {
				// The other team's count also adds its extra base cards, so 5 non-extra available
				// cards plus 2 extra base cards shows 7.
				reinforcementCardsCount = GameController.Instance.OpponentsDeck.GetAvailableCards().FindAll(c => c.IsExtra == false).Count + GameController.Instance.OpponentsDeck.GetExtraBaseCards().Count;
				itemsCount = GameController.Instance.OpponentsDeck.GetReinforcementCount();		
			}		
			else {
				reinforcementCardsCount = GameController.Instance.CurrentDeck.GetAvailableCards().FindAll(c => c.IsExtra == false).Count + GameController.Instance.CurrentDeck.GetExtraBaseCards().Count;
				itemsCount = GameController.Instance.CurrentDeck.GetReinforcementCount();		
			}			
		}
		labelCardsCount.text = reinforcementCardsCount.ToString();
	}

	void ShowNickname()
	{
		// Both nicknames are fetched, and the shown team decides which one reaches the label.
		var ownNick = NicknamesController.GetMainPlayerNickname();
		var enemyNick = NicknamesController.GetOtherPlayerNickname();
		if (team == GameController.Instance.OwnTeam) {
			labelNickName.text = ownNick;
		} else {
			labelNickName.text = enemyNick;
		}
	}
	
	void ShowAvatar()
	{			
		// Offline modes: the material is created once from the avatar's shader and current
		// texture, so "_TeamColor" can then be set on this avatar's own material.
		if(GameController.gameMode == GameMode.HotSeat || GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
			//hotseat mode
			if(avatar.material == null) {
				var mat = new Material(avatar.shader);
				mat.mainTexture = avatar.mainTexture;
				avatar.material = mat;
			}
			
			if(team == Team.TEAM_1) {			
				avatar.mainTexture = AvatarsConfig.instance.GetDefaultAvatar().SpriteLoader;
				avatar.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
			}
			else if(team == Team.TEAM_2) {			
				// TEAM_2 uses the avatar for gameData2.user2_uid when gameData2 exists and the uid
				// is not -1; otherwise it falls back to the default avatar, as TEAM_1 always does.
				avatar.mainTexture = (GameController.Instance.gameData2 != null && GameController.Instance.gameData2.user2_uid != -1) ? AvatarsConfig.instance.GetAvatarByUID(GameController.Instance.gameData2.user2_uid).SpriteLoader : AvatarsConfig.instance.GetDefaultAvatar().SpriteLoader;
				avatar.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_2));
			}	
		}
		else {
			//network mode			
			if(NetworkController.Instance.currentGame == null) return;
			
			// Network mode: the own side always shows the default avatar, while the opponent's
			// avatar and color come from toPlayer.
			Texture avatarOpp = AvatarsConfig.instance.GetAvatarByUID(NetworkController.Instance.Current.toPlayer.avatarId).SpriteLoader;
			Texture avatarOwn = AvatarsConfig.instance.GetDefaultAvatar().SpriteLoader;
			Color teamColorOpp =  TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.toPlayer.colorHost);
			Color teamColorOwn =  TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);
			
			// IsSender decides which side is which: as sender, TEAM_1 gets the own avatar and
			// color and TEAM_2 the opponent's; otherwise they swap, and a colorHost of 0 replaces
			// the opponent color with the team's default color.
			if(team == Team.TEAM_1) {
				if(NetworkController.Instance.Current.toPlayer.colorHost == 0)				
					teamColorOpp =  TeamHelper.GetTeamColor(Team.TEAM_1);
				
				avatar.mainTexture = NetworkController.Instance.currentGame.IsSender ? avatarOwn : avatarOpp;								
				Color _color = NetworkController.Instance.currentGame.IsSender ? teamColorOwn : teamColorOpp;
				
				if(avatar.material == null) {
					var mat = new Material(avatar.shader);
					mat.mainTexture = avatar.mainTexture;
					avatar.material = mat;
				}
				avatar.material.SetColor("_TeamColor", _color);
			}
			else if(team == Team.TEAM_2) {
				if(NetworkController.Instance.Current.toPlayer.colorHost == 0)				
					teamColorOpp =  TeamHelper.GetTeamColor(Team.TEAM_2);
				
				avatar.mainTexture = NetworkController.Instance.currentGame.IsSender ? avatarOpp : avatarOwn;
				Color _color = NetworkController.Instance.currentGame.IsSender ? teamColorOpp : teamColorOwn;
				
				if(avatar.material == null) {
					var mat = new Material(avatar.shader);
					mat.mainTexture = avatar.mainTexture;
					avatar.material = mat;
				}
				avatar.material.SetColor("_TeamColor", _color);
			}	
		}
	}
	
	public void SM_ShowReinforcements()
	{
		// Deck contents are shown for the own team, when the spyglass (sku plus skuSuffix) is
		// owned, or when the current game has the "token.Spyglass" card drop; otherwise a spyglass
		// description popup opens instead.
		if (team == GameController.Instance.OwnTeam || ShopController.Instance.AlreadyOwned("misc.spyglass" + ShopController.skuSuffix) || (NetworkController.Instance.currentGame != null && NetworkController.Instance.currentGame.isCardDrop("token.Spyglass"))) {
			var reinforcementContentPrefab = UnityEngine.Object.Instantiate(ResourcesHelper.Load("HUD/ReinforcementContentPrefab", typeof(GameObject)) as GameObject) as GameObject;
			reinforcementContentPrefab.GetComponentInChildren<ReinforcementContentPrefab>().Initialize(team);
			
			PopupStack.Instance.OpenPopup(reinforcementContentPrefab);
		}
		else {
			
			var spyglassInfo2 = new BaseProductConfig {
				sku = "misc.spyglass",
				localizationKey = "lbl_Spyglass"
			};
			// Both the suffixed shop sku and the token sku are registered with the same label in
			// the shared key pool, so the description resolves its text under either sku; indexer
			// assignment just overwrites on repeated clicks.
			spyglassInfo2.sku = spyglassInfo2.sku + ShopController.skuSuffix;	
			BaseProductConfig._localizationKeyPool[spyglassInfo2.sku] = spyglassInfo2.localizationKey;
			
			var spyglassInfo = new BaseProductConfig {
				sku = "token.Spyglass",
				localizationKey = "lbl_Spyglass"
			};
			
			BaseProductConfig._localizationKeyPool[spyglassInfo.sku] = spyglassInfo2.localizationKey;
			
			// A copy of the sliding popup template is sized, given the content under its
			// slidePanel at a fixed offset, displayed and then pushed on the popup stack.
			var p = UnityEngine.Object.Instantiate(slidingPopup.gameObject) as GameObject;
			var popup = p.GetComponent<SlidingPopupForStack>();
			popup.width = 800f;
			
			var reinforcementDescription = UnityEngine.Object.Instantiate(ResourcesHelper.Load("HUD/SpyglassDescriptionSpecial", typeof(GameObject)) as GameObject) as GameObject;
			reinforcementDescription.GetComponent<SpyglassDescriptionPopup>().SetCard(spyglassInfo2, spyglassInfo);
			
			reinforcementDescription.transform.parent = popup.slidePanel.transform;
			reinforcementDescription.transform.localPosition = new Vector3(270f, 0f, -1f);
			
			popup.HM_DisplayPopup();
			
			PopupStack.Instance.OpenPopup(p);
		}
	}
	
	/// <summary>
	/// Builds the team description in a sliding popup the same way as the spyglass popup, after
	/// registering the suffixed "misc.Spyglass" label.
	/// </summary>
	public void SM_ShowTeamInfo()
	{
		var spyglassInfo = new BaseProductConfig {
			sku = "misc.Spyglass",
			localizationKey = "lbl_Spyglass"
		};
		spyglassInfo.sku = spyglassInfo.sku + ShopController.skuSuffix;	
		BaseProductConfig._localizationKeyPool[spyglassInfo.sku] = spyglassInfo.localizationKey;
		
		var p = UnityEngine.Object.Instantiate(slidingPopup.gameObject) as GameObject;
		var popup = p.GetComponent<SlidingPopupForStack>();
		popup.width = 850f;
		
		var teamInfo = UnityEngine.Object.Instantiate(ResourcesHelper.Load("HUD/TeamDescription", typeof(GameObject)) as GameObject) as GameObject;
		teamInfo.GetComponent<TeamDescriptionPopup>().team = team;
		teamInfo.GetComponent<TeamDescriptionPopup>().SetConfig(TeamsConfig.Instance.GetTeamByUID(TeamHelper.GetTeamId(team)));
		teamInfo.transform.parent = popup.slidePanel.transform;
		teamInfo.transform.localPosition = new Vector3(330f, 0f, -1f);
		
		// Passing true includes inactive panels, so every UIPanel in the description, hidden or
		// not, gets depth 1.
		var panels = teamInfo.GetComponentsInChildren<UIPanel>(true);
		foreach(var p2 in panels) {		
			p2.depth = 1;
		}
		
		popup.HM_DisplayPopup();		
		PopupStack.Instance.OpenPopup(p);
	}
	
	public void showPlayerPortfile()
	{
		// Own team reads local stats, a known opponent uses the stored response, and otherwise
		// stats are requested and the loading tab shows until OnShowPlayerProfile calls Show and
		// this method again with u set.
		if (team == GameController.Instance.OwnTeam) {
			getLocalPlayerStats();
		}
		else if (u != null) {
			getShowedPlayerStats(u);
		}
		else {
			NetworkController.Instance.GetPlayerStats(NetworkController.Instance.Current.opponent.socialUser.uid, false);
			visibleTab = tabLoading;
		}
	}
	
	/// <summary>
	/// The rank number forms both the localization key and the sprite name, so rank 4 gives
	/// "rank.name_4" and "rank_4"; the rank widgets are optional and skipped when unassigned.
	/// </summary>
	void getShowedPlayerStats(PreferencesResponse shownUserPreferenceResponse)
	{
		visibleTab = tabPlayerProfile;
		this.u = shownUserPreferenceResponse;
		
		elo.text = shownUserPreferenceResponse.elo.ToString();
		level.text = shownUserPreferenceResponse.level.ToString();
		if (rankName != null) {
			rankName.text = Localization.Localize("rank.name_" + shownUserPreferenceResponse.rank.ToString());
		}
		if (rankBigSprite != null) {
			rankBigSprite.spriteName = "rank_" + shownUserPreferenceResponse.rank.ToString();
		}
		
		wins.text = shownUserPreferenceResponse.wins.ToString();
		looses.text = shownUserPreferenceResponse.losses.ToString();
	}
	
	void getLocalPlayerStats()
	{
		visibleTab = tabPlayerProfile;
		// Each stat is read from its own PlayerPrefsExt key: "elo", "level", "rank", "games_won"
		// and "games_lost".
		elo.text = PlayerPrefsExt.GetInt("elo").ToString();
		level.text = PlayerPrefsExt.GetInt("level").ToString();
		if (rankName != null) {
			rankName.text = Localization.Localize("rank.name_" + PlayerPrefsExt.GetInt("rank").ToString());
		}
		if (rankBigSprite != null) {
			rankBigSprite.spriteName = "rank_" + PlayerPrefsExt.GetInt("rank").ToString();
		}
		wins.text = PlayerPrefsExt.GetInt("games_won").ToString();
		looses.text = PlayerPrefsExt.GetInt("games_lost").ToString();
	}	
	
	void FriendRequestUpdate()
	{
		// The friend controls stay hidden for the own team, when no preferences are known or when
		// not connected to Facebook.
		if (team == GameController.Instance.OwnTeam	||
		    u == null ||
		    ! GameController.IsConnectedToFacebook()) {
			FriendRequestButton.SetActive(false);
			FriendRequestSentLabel.SetActive(false);
		} else if (GameController.IsConnectedToFacebook()) {
			// requested 2 shows an indicator of 1 and the button. 0 shows the button, 3 shows
			// the "sent" label, and 1 hides both. Any other value leaves the previous state as it
			// was.
			FriendRequestIndicator.LablelValue = ((int)u.requested == 2) ? (int)1 : 0;
			if ((int)u.requested == 0 || (int)u.requested == 2) {
				FriendRequestButton.SetActive(true);
				FriendRequestSentLabel.SetActive(false);
			} else if ((int)u.requested == 3) {
				FriendRequestButton.SetActive(false);
				FriendRequestSentLabel.SetActive(true);
			} else if ((int)u.requested == 1) {
				FriendRequestButton.SetActive(false);
				FriendRequestSentLabel.SetActive(false);
			}
		}
	}
	
	public void SM_ShowDailyQuests()
	{		
		PopupStack.Instance.CloseAll();
		// Every open popup is closed before the daily quests request starts.
		NetworkController.Instance.DailyQuests(0, "const_Loading", null);
	}
	
	/// <summary>
	/// Reads u.requested directly, relying on FriendRequestUpdate activating the button only when u
	/// is set.
	/// </summary>
	public void SM_SendFriendRequest()
	{
		// When requested is 2, the button opens the accept/decline description instead of
		// sending a new request.
		if ((int)u.requested != 2) {
			NetworkController.Instance.OnAddToFriends(u);
		} else  {
			SM_FriendRequestDescription();
		}
	}	

	public void SM_FriendRequestDescription()
	{
		// Builds the accept/decline popup from the friendDescription template inside a 700-wide
		// sliding popup.
		var p = UnityEngine.Object.Instantiate(slidingPopup.gameObject) as GameObject;
		var popup = p.GetComponent<SlidingPopupForStack>();
		popup.width = 700f;

		
		var friendInfo = UnityEngine.Object.Instantiate(friendDescription) as GameObject;
		
		FriendDescription friendDescriptionScript = friendInfo.GetComponent<FriendDescription>();
		
		// The accept and decline buttons send their messages to the new copy, so its
		// FriendDescription receives them and runs onAccept or onDecline.
		friendInfo.transform.FindChild("Buttons").FindChild("AcceptFriend").gameObject.GetComponent<UIButtonMessage>().target = friendInfo;
		friendInfo.transform.FindChild("Buttons").FindChild("DeclineFriend").gameObject.GetComponent<UIButtonMessage>().target = friendInfo;
		
		friendDescriptionScript.SetupDescription(u);
		
		// Both callbacks send u.Id to the server and close all popups once the request completes.
		friendDescriptionScript.onAccept = () =>
		{	
			NetworkController.Instance.OnAcceptFriend(u.Id,
				delegate {
					PopupStack.Instance.CloseAll();
					PopupStack.Instance.CloseAll();
				});
		};
		friendDescriptionScript.onDecline = () =>
		{
			NetworkController.Instance.OnDontAcceptFriend(u.Id,
				delegate {
					PopupStack.Instance.CloseAll();
					PopupStack.Instance.CloseAll();
				});
		};

		friendInfo.transform.parent = popup.slidePanel.transform;
		friendInfo.transform.localPosition = new Vector3(0f, 0f, 0f);
		
		popup.HM_DisplayPopup();
		
		PopupStack.Instance.OpenPopup(p);
	}

}
