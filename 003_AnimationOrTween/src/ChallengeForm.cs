/*
 * A Unity dialog for challenging other players, either by typing a player name or by picking from
 * server-side or Facebook friend lists. OnEnable asks NetworkController for the friend list,
 * resets the tabs and subscribes to Messenger events; OnDisable removes the same listeners and
 * calls DestroyOnlineFriends. The "OnBuildFriendsList" and "OnUpdateFriendsList" events rebuild
 * the rows for requested and current friends, and "OnFacebookFriends" rebuilds the Facebook rows.
 * "OnSearchFriend" opens a sliding popup and stores the user in selectedFriend, which the add,
 * accept, decline, unfriend and create-game handlers then act on.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// The ChalengeForm handles the challenge dialog. It creates entries for all friends and
// a texbox to challenge players directly by entering their player id.
public partial class ChallengeForm : MonoBehaviour
{
	#region GUI elements
	public UIInput Username;
	public SlidingPopup slidingPopup;
	
	// Create friend orientated
	public GameObject challengeFriendPrefab;
	public GameObject grid;
	public GameObject gridRequestedFriends;
	public GUIController guiController;
	public GameObject labelChallenge;
	public GameObject labelRequestedFriend;
	public UIScrollBar myScrollBar;
	public UIGrid buttonsGrid;
	
	// nickname
	public GameObject tabNickName;
	
	// facebook
	public GameObject tabFacebook;
	public GameObject facebookChallengePrefab;
	public GameObject facebookInvitePrefab;
	public GameObject gridFB;
	public GameObject buttonEmail;
	public GameObject buttonFacebook;
	public FriendDescription friendDescription;
	// none and no facebook...
	public GameObject tabNoFacebookAvailable;
	public GameObject labelFacebookChallenge;
	
	private GameObject _currentTab;

	/// <summary>
	/// Switching tabs hides the previous tab through guiController, then activates and shows the
	/// new one. Assigning null hides the current tab and shows nothing.
	/// </summary>
	private GameObject currentTab
	{
		get
		{
			return _currentTab;
		}
		set
		{
			// Assigning the tab that is already current does nothing, so it is neither hidden nor
			// shown again.
			if (_currentTab != value)
			{
				if (_currentTab)
				{
					guiController.HideObject(_currentTab);
				}
				
				_currentTab = value;
				
				if (_currentTab)
				{
					_currentTab.SetActive(true);
					guiController.ShowObject(_currentTab);
				}
			}
		}
	}

	// get Username because Username is not viable on ipads?
	public string username
	{
		// Reads the input field's text at the moment of the call, so it always reflects what is
		// typed now.
		get { return Username.value; }
	}

	#endregion

	/// <summary>
	/// The layout uses these as vertical steps in local units: a header takes labelHeight plus
	/// friendPrefabInterval, and each row takes gameHeight plus friendPrefabInterval.
	/// </summary>
	public float labelHeight = 70;
	public float friendPrefabInterval = 10;
	public float gameHeight = 130;
	public float refreshTime = 60;
	/// <summary>
	/// Holds every friend row built by OnBuildFriendsList, so the rows can be destroyed before a
	/// rebuild or on disable.
	/// </summary>
	private BetterList<GameObject> cFriends = new BetterList<GameObject>();
	private List<PreferencesResponse> onlineFriends = new List<PreferencesResponse>();
	private List<PreferencesResponse> currentFriendsRequested = new List<PreferencesResponse>();
	/// <summary>
	/// Holds both the challenge rows and the invite rows built by BuildFacebookList.
	/// </summary>
	private BetterList<GameObject> challengedFacebookFriends = new BetterList<GameObject>();
	/// <summary>
	/// Set only by OnSearchFriend. The unfriend, accept, decline and create-game handlers read it,
	/// and several read selectedFriend.Id, so they assume a search result has arrived.
	/// </summary>
	PreferencesResponse selectedFriend;
	/// <summary>
	/// Removes the Facebook button when the platform has no Facebook support or is Amazon.
	/// </summary>
	void Awake() {
		if (Platform.HasNoFacebookSupport()) {			
			Destroy(this.buttonFacebook);
		} else if (Platform.IsAmazon()) {
			Destroy(this.buttonFacebook);
		}
        StartCoroutine(RestoreScrollPosition());
	}

#pragma warning disable 168
    IEnumerator RestoreScrollPosition() {
        // Waits one frame, then repositions the buttons grid, so the layout runs after Awake
        // rather than during it.
        yield return null;
        buttonsGrid.Reposition();
        buttonsGrid.onReposition = delegate {
            Debug.LogWarning("ONRepos!!!");
        };
    }
#pragma warning restore 168

	void OnEnable() {
		/* Request friendlist*/
		RequestFriendsList ("const_FetchingYourFriends");
		// Reset tabs
		this.tabFacebook.SetActive(false);
		this.tabNickName.SetActive(false);
		// hide tabs
		this.currentTab = null;
		this.SM_ShowTabNickname();
		guiController.challengedUser = null;
		this.Username.value = string.Empty;
		this.labelChallenge.SetActive(false);
		this.labelRequestedFriend.SetActive(false);
		// Each listener added here is removed in OnDisable, so a disabled form receives no events.
		Messenger.AddListener("OnBuildFriendsList", OnBuildFriendsList);
		Messenger.AddListener("OnUpdateFriendsList", OnUpdateFriendsList);
		Messenger.AddListener<PreferencesResponse>("OnSearchFriend", OnSearchFriend);
		Messenger.AddListener("OnFacebookFriends", BuildFacebookList);
		Messenger.AddListener("FacebookSSOsuccessful", SM_ShowTabFacebook); // also reshow after facebook SSO
	}
	
	public void RequestFriendsList(string headerText) {
		NetworkController.Instance.UpdateFriendsList(headerText);
	}

	/* Do cleanup to avoid eventing fails*/
	public void OnDisable() {
		// Prevents flickering if closed.
		if (myScrollBar)
			myScrollBar.alpha = 0;
		DestroyOnlineFriends();
		
		Messenger.RemoveListener("OnBuildFriendsList", OnBuildFriendsList);
		Messenger.RemoveListener("OnUpdateFriendsList", OnUpdateFriendsList);
		Messenger.RemoveListener<PreferencesResponse>("OnSearchFriend", OnSearchFriend);
		Messenger.RemoveListener("OnFacebookFriends", BuildFacebookList);
		Messenger.RemoveListener("FacebookSSOsuccessful", SM_ShowTabFacebook); 
	}
	
	void FacebookAuthCallback ()
	{
		DebugUtils.Log ("ChallengeForm: Successfully logged in to Facebook");
		SM_ShowTabFacebook ();
	}

	void FacebookAuthFailedCallback (Prime31.P31Error error)
	{
		DebugUtils.Log ("ChallengeForm: Facebook login failed: " + error);
	}
	public void OnSearchFriend(PreferencesResponse user) {
		selectedFriend = user;
		this.slidingPopup.slidePanel.SetActive(true);
		// When the popup closes, the callback deactivates the slide panel that was activated just
		// above.
		this.slidingPopup.Closed = () => { OnCloseFriendBanner(); };
		this.slidingPopup.OpenPopup();
		this.friendDescription.SetupDescription(user);
	}

	public bool IsFriend(PreferencesResponse user) {
		// Matches entries by Id only. Find returns the default value when no friend matches, so
		// the method then returns false.
		PreferencesResponse listedFriend = onlineFriends.Find(delegate(PreferencesResponse friend) {return friend.Id == user.Id;});
		return (listedFriend != default(PreferencesResponse));
	}
	
	public void SM_AddFriend(bool state) {
		this.guiController.addToFriends = state;
	}
	
	void ConfirmedUnfriend()
	{
		PopupStack.Instance.OnClose();
		// remove friend from DB
		NetworkController.Instance.DeleteFriend(selectedFriend.Id);
	}
	
	public void SM_Unfriend() {
		this.slidingPopup.SM_HidePopup();
		
		// The null callback and ConfirmedUnfriend are passed in the same order as the const_No and
		// const_Yes labels. The friend's name fills the localized prompt.
		PopupStack.Instance.OnConfirmMessage(
			String.Format(Localization.Get("const_WishToRemoveFriend"), selectedFriend.Name),
			"const_No", "const_Yes",
			null,
			new Callback(ConfirmedUnfriend)
		);
	}
#region Callbacks
	public void OnBuildFriendsList() {
		// Destroys the old rows first, so repeated builds do not stack duplicate rows.
		this.DestroyOnlineFriends();
		if (grid != null){ 
			// Fix issue where scrool has moved downwards making list items unreachable
			grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}
		this.onlineFriends = NetworkController.Instance.currentFriends;
		currentFriendsRequested = NetworkController.Instance.currentFriendsRequsted;
		
		// posY runs down from 0 and is shared by both loops. For example, with two requested
		// friends the header sits at 0, the rows at -80 and -220, the challenge label at -360 and
		// the first friend at -440.
		float posX = 0,
			  posY = 0;
		// Requested friends
		if (currentFriendsRequested != null && currentFriendsRequested.Count > 0){			
			this.labelRequestedFriend.SetActive(true);
			this.labelRequestedFriend.transform.localPosition = new Vector3(posX, posY, 0);
			posY -= labelHeight + friendPrefabInterval;
		} else 
			this.labelRequestedFriend.SetActive(false);
		//
		for (int i = 0; i < currentFriendsRequested.Count; i++)
		{
			
			GameObject g = Instantiate(this.challengeFriendPrefab) as GameObject;
			// Requested rows go under gridRequestedFriends and friend rows under grid, but the
			// shared posY keeps the friend rows below the requested ones.
			g.transform.parent = gridRequestedFriends.transform;
            g.GetComponent<ChallengeFriendPrefab>().FillInfo(currentFriendsRequested[i]);
			g.transform.localPosition = new Vector3(posX, posY, 0);
			posY -= gameHeight + friendPrefabInterval;
			this.cFriends.Add(g);
		}
		// Online friends
		this.labelChallenge.SetActive(true);
		this.labelChallenge.transform.localPosition = new Vector3(posX, posY, 0);
		posY -= labelHeight + friendPrefabInterval;
		//
		for (int i = 0; i < onlineFriends.Count; i++)
		{
			GameObject g = Instantiate(this.challengeFriendPrefab) as GameObject;
			g.transform.parent = this.grid.transform;
            g.GetComponent<ChallengeFriendPrefab>().FillInfo(onlineFriends[i]);
			g.transform.localPosition = new Vector3(posX, posY, 0);
			posY -= gameHeight + friendPrefabInterval;
			this.cFriends.Add(g);
		}
		
		// After a rebuild, no user is preselected and adding to friends is switched back on.
		this.guiController.challengedUser = null;
		this.guiController.addToFriends = true;
	}
#endregion
	//BuildFacebookList
	public void BuildFacebookList() {
		// Clears the earlier Facebook rows before building a single column from posY 0, stepping
		// down by gameHeight plus friendPrefabInterval.
		DestroyFacebookFriends();
		if (gridFB != null) {
			// Fix issue where scrool has moved downwards making list items unreachable
			gridFB.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}
		float posY = 0; // Friends start at top have most space available
		
		BetterList<FacebookFriendInfo> facebookFriends = FacebookController.ingameFriends;
		for (int i = 0; i < facebookFriends.size; i++) {
			
			// Friends who already play get the challenge prefab. The remaining friends below get
			// the invite prefab, and both kinds are tracked in challengedFacebookFriends.
			GameObject g = Instantiate(this.facebookChallengePrefab) as GameObject;
			g.transform.parent = gridFB.transform;
            g.GetComponent<FacebookFriendPrefab>().UpdateFriendInfo(facebookFriends [i]);
			g.transform.localPosition = new Vector3(0, posY, 0);
			posY -= gameHeight + friendPrefabInterval;
			challengedFacebookFriends.Add(g);
		}
		// then the friends who don't play yet, to invite them
		BetterList<FacebookFriendInfo> otherFriends = FacebookController.otherFriends;
		for (int i = 0; i < otherFriends.size; i++) {
			GameObject g = Instantiate(facebookInvitePrefab) as GameObject;
			g.transform.parent = gridFB.transform;
            g.GetComponent<FacebookFriendPrefab>().UpdateFriendInfo(otherFriends [i]);
			g.transform.localPosition = new Vector3(0, posY, 0);
			posY -= gameHeight + friendPrefabInterval;
			challengedFacebookFriends.Add(g);
		}
		this.guiController.challengedUser = null;
		this.guiController.addToFriends = true;
		ResourcesHelper.UnloadUnused();
	}
	
    public void SM_CreateGame() {
		// Clears any accepted challenge and makes selectedFriend the opponent before the setup
		// form opens. SM_CreateBlitzGame does the same with Blitz mode.
		guiController.accepted = null;
		guiController.challengedUser = selectedFriend;
		guiController.SM_ShowSetupForm();
	}
	
	public void SM_CreateBlitzGame() {
		guiController.accepted = null;
		guiController.challengedUser = selectedFriend;
		guiController.SM_ShowSetupForm(OnlineGameMode.Blitz);
	}
#region Callbacks
	public void SM_ShowTabNickname() {
		currentTab = tabNickName;
	}

	public void SM_ShowTabFacebook() {
		// When Facebook is not reported as available, the code falls back to an Android access
		// token plus a stored facebook_id, and needs both to be non-empty.
		if (FacebookController.IsAvailable) {
			currentTab = tabFacebook;
		} else {
			// Check if player has access token -> then display tabFacebook with friends
			String accessToken = String.Empty;
			accessToken = FacebookAndroid.getAccessToken();

			DebugUtils.Log("ID :" + PlayerPrefsExt.GetString("facebook_id") + ":");
			// Logs only whether a token exists, never the token itself.
			DebugUtils.Log("Token :" + (String.IsNullOrEmpty(accessToken) ? "none" : "present") + ":");
			if (!String.IsNullOrEmpty(accessToken) && !String.IsNullOrEmpty(PlayerPrefsExt.GetString("facebook_id"))) {
				// get friends 
				string myQuery = "SELECT uid,first_name,name,is_app_user,pic_square FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1=me())ORDER BY rand() LIMIT 20";
				
				// make the query

				Facebook.instance.graphRequest("/fql", 
					Prime31.HTTPVerb.GET,
					new Dictionary<string, object> { 
						{"q",myQuery},
						{"access_token",accessToken}
					},
					(_, obj) => {
						// The response dictionary is encoded back to JSON and passed to the
						// FacebookController on guiController's object.
						var dict = obj as Dictionary<string,object>;
						guiController.gameObject.GetComponent<FacebookController>().SM_fbFriendList(MiniJSON.jsonEncode(dict));
					}
				);
				// The tab switches right away, without waiting for the request's callback.
				currentTab = tabFacebook;

			} else 
				currentTab = tabNoFacebookAvailable;
		}
	}
#endregion
	public void SM_OnSubmit() {
		// UIInput has lost focus and final value is ready
		if(String.IsNullOrEmpty(username)) {
			PopupStack.Instance.OnShowMessage("const_ShouldEnterNickname");
			return;
		}
		
		// A false result is only logged; the user sees nothing more.
		if (!NetworkController.Instance.OnSearchFriend(this.username)) {
			DebugUtils.Log("server connection failed");
		}
		
	}
	
		
#region Callbacks
	void OnUpdateFriendsList()
	{
		// An update rebuilds the whole list, the same as a fresh build.
		this.OnBuildFriendsList();
	}
#endregion
	// needed because of gui binding
	void SM_OnFacebook() {
		NetworkController.Instance.FacebookLogin();
	}
	
	void SM_SendEmail() {
		GameSettings.instance.SendInviteEmail();
	}

	void SM_AddToFriend() {
		// Each of these friend actions hides the popup first, then sends the request for
		// selectedFriend.
		this.slidingPopup.SM_HidePopup();
		NetworkController.Instance.OnAddToFriends(selectedFriend);
	}
	
	void SM_AcceptFriend() {
		this.slidingPopup.SM_HidePopup();
		NetworkController.Instance.OnAcceptFriend(selectedFriend.Id);
	}
	
	void SM_DeclineFriend() {
		this.slidingPopup.SM_HidePopup();
		NetworkController.Instance.OnDontAcceptFriend(selectedFriend.Id);
	}
	
	void OnCloseFriendBanner() {
		this.slidingPopup.slidePanel.SetActive(false);
	}

}
