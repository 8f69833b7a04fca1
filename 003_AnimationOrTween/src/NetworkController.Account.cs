/*
 * Runs the account and lobby traffic with the server: signing in, signing in with Facebook,
 * merging accounts, validating a name, logging out, fetching the games list and entering a game.
 * Each outgoing call adds a new Request component to this game object, keeps it in a field
 * (_requestAuth, _requestFetch or _requestBattle) and posts it with a success callback plus
 * OnAppUnblockServerError. Most calls also block the UI under a localization key. Response
 * handlers switch on the status code, write to PlayerPrefsExt, broadcast Messenger events and
 * usually end in UnblockUI with a report message. The in-flight request fields act as guards:
 * LogOut and FetchGamesList refuse to start while another request is held.
 */
using System;
using System.Collections;
using UnityEngine;
using Behave.Runtime;

public partial class NetworkController : MonoBehaviour
{
	/// <summary>
	/// Shared success handler for SignIn and AuthorizeWithFacebook. The stored auth token follows
	/// the response: a non-empty token is saved, an empty string deletes the key, and null leaves
	/// it as it was.
	/// </summary>
	private void onAccount(AuthResponse response) {
		
		if (!string.IsNullOrEmpty(response.authToken)) {
			PlayerPrefsExt.SetString("authtoken", response.authToken);
		}
		else if (response.authToken != null) {
			PlayerPrefsExt.DeleteKey("authtoken");
		}
		PlayerPrefsExt.Save();
		
		// Setting cancel keeps the Facebook attempt data and skips the final UnblockUI. The 406
		// popup path relies on this.
		bool cancel = false;
		string reportMessage = string.Empty;
		switch (response.Code) {
			case 200:
				// Merge data means the credentials belong to a second account, so only the merge
				// popup is shown. Its email comes from the _enemy entry, falling back to the _host
				// entry when empty.
				if (response.mergeData != null)	{
					UnblockUI(response.request);
					string email = ((Hashtable)response.mergeData[_enemy])[_email].ToString();
					if (string.IsNullOrEmpty(email)) {
						email = ((Hashtable)response.mergeData[_host])[_email].ToString();
					}

					MergeEmail = email;

					Messenger.Broadcast("ShowMergePopup");
				}
				else {
					int id = PlayerPrefsExt.GetInt("user_id", 0);
					// A stored id of 0 means no earlier user. A different non-zero id means
					// another account was cached, so its local data is wiped before the new id is
					// written below.
					if (id != 0 && id != response.Id) {
						LogOutLight();
					}
					Messenger.Broadcast<int, bool>("OnBalance", response.balance, false);
					ConnectionFailed = false;

					IsAuthenticated = true;
					// By precedence this reads (FGL or Kongregate, outside the editor) or network
					// platform. On other platforms IsConnected is left unchanged.
					if ((Platform.isFGL() || Platform.kongregate()) && !Application.isEditor || Platform.isNetwork()) {
						IsConnected = true;
					}

					PlayerPrefsExt.SetInt("user_id", response.Id);
					PlayerPrefsExt.SetString("username", response.Name);
					PlayerPrefsExt.SetInt("ads_disable", response.adFree);
					if (Platform.kongregate()) {
						KongregateController.proposedName = response.suggestName;
					}

					Messenger.Broadcast("OnLogedIn");

					if (!string.IsNullOrEmpty(response.token)) {
						Token = response.token;
					}

					PlayerPrefsExt.Save();


					// An account without a username is incomplete; the profile, the day's quests and
					// the trophies are fetched only once a name exists.
					IsComplete = !string.IsNullOrEmpty(response.Name);

					UnblockUI(response.request);

					OnPreferences(response, true);

					if (IsComplete) {
						GetUserProfile(0, string.Empty, null, true);
						DailyQuests(0, string.Empty, null, true);
						Trophies();
					}
					Messenger.Broadcast("ShowBlitzHint");
					Messenger.Broadcast("ShowTutorialPopup");
				}
				// Returning here skips the shared tail, so on success the Facebook attempt fields
				// stay set, AppUnblocked is not broadcast and _isConnectTry is not set.
				return;
			
			case 403:
				reportMessage = response.Message;
				Messenger.Broadcast("OnLoginFailure");
				Messenger.Broadcast("OnPluginFBLogout");
				break;
			
			case 406:
				// For this error code a confirm popup offers BeginNewGame. Its text is built from
				// _facebookIdTry, which is why cancel keeps that field alive.
				if (response.errorCode == 10148) {
					UnblockUI(response.request, reportMessage, response.errorCode);

					cancel = true;
					PopupStack.Instance.OnConfirmMessage(null, string.Format(Localization.Localize("const_NewUserCreateConfirmMsg"), _facebookIdTry), null, null, new Callback(PopupStack.Instance.OnClose), new Callback(BeginNewGame), false);
				}
				Messenger.Broadcast("OnPluginFBLogout");
				break;
			
			case 409:
				Messenger.Broadcast("OnLoginFailure");
				reportMessage = "error_CredentialsAlreadyExist";
				Messenger.Broadcast("OnPluginFBLogout");
				break;
			
			case 500:
			default:
				Messenger.Broadcast("OnLoginFailure");
				Messenger.Broadcast("OnPluginFBLogout");
				reportMessage = response.Message;
				break;
		}

		// Tail for every error path: clears the Facebook attempt, unblocks the UI with the chosen
		// message, then marks that a connect attempt happened.
		if (!cancel) {
			_facebookIdTry = null;
			_facebookDataTry = null;

			UnblockUI(response.request, reportMessage, response.errorCode);
		}

		Messenger.Broadcast("AppUnblocked");
		_isConnectTry = true;
	}
	
	public void OnMerge(MergeForm form) {
		MergeAccount(form.email, form.password);
	}
	
	/// <summary>
	/// Posts the entered credentials to the login validation endpoint. The answer goes to OnMerged
	/// rather than onAccount, so no session state is stored here.
	/// </summary>
	private void MergeAccount(string email, string password) {
		if (EnterGameProcess.Instance) {
			EnterGameProcess.Instance.EndProcess();
		}
		
		var request = gameObject.AddComponent<Request>();
		BlockUI(request, "const_SigningIn");
		_requestAuth = request;
		
		request.Accept();
		request.SetField("email", email);
		request.SetField("password", password);
		request.Post<AuthResponse>(BASE_URL + "user/validatelogin", new Callback<AuthResponse>(OnMerged), new Callback<Request> (OnAppUnblockServerError));
	}
	
	/// <summary>
	/// A 200 with merge data reopens the merge popup using the _enemy email only. A 200 without
	/// merge data is logged and falls through to an unblock with an empty message.
	/// </summary>
	private void OnMerged(AuthResponse response) {
		string reportMessage = string.Empty;
		switch (response.Code) {
			case 200:
				if (response.mergeData != null) {
					UnblockUI(response.request);
					MergeEmail = ((Hashtable)response.mergeData[_enemy])[_email].ToString();
					Messenger.Broadcast("ShowMergePopup");
					return;
				}
				DebugUtils.LogError("Merge OK response without merge data!");
				break;
			
			case 403:
			case 500:
			default:
				reportMessage = response.Message;
				break;
		}
		
		UnblockUI(response.request, reportMessage, response.errorCode);
	}
	
	public void SignIn(LoginForm form) {
		SignIn(form.email, form.password);
	}

	/// <summary>
	/// The email is stored right after posting, before the server answers, so it persists even if
	/// sign-up fails. Always returns true.
	/// </summary>
	public bool SignIn(string email, string password) {
		if (EnterGameProcess.Instance) {
			EnterGameProcess.Instance.EndProcess();
		}

		var request = gameObject.AddComponent<Request>();
		BlockUI(request, "const_SigningUp");
		_requestAuth = request;

		request.SetField("email", email);
		request.SetField("password", password);
		request.Post<AuthResponse>(BASE_URL + METHOD_SIGNUP, new Callback<AuthResponse>(onAccount), new Callback<Request> (OnAppUnblockServerError));

		PlayerPrefsExt.SetString("email", email);
		PlayerPrefsExt.Save();

		return true;
	}

	public bool ValidateName(string name) {
		if (EnterGameProcess.Instance) {
			EnterGameProcess.Instance.EndProcess();
		}
		
		var request = gameObject.AddComponent<Request>();
		BlockUI(request, "const_Verifying");
		_requestAuth = request;

		request.Accept();
		request.SetField("username", name);
		request.Post<AuthResponse>(BASE_URL + METHOD_NAME, new Callback<AuthResponse>(OnNameValidation), new Callback<Request> (OnAppUnblockServerError));
		return true;
	}

	/// <summary>
	/// Handles the ValidateName answer. On 200 the account becomes complete, and the profile and
	/// trophies are fetched (daily quests are not). On 300 the count is broadcast through OnFound
	/// and the method returns after a plain unblock.
	/// </summary>
	private void OnNameValidation(AuthResponse response) {
		string reportMessage = string.Empty;
		switch (response.Code) {
			case 200:
				PlayerPrefsExt.SetString("username", response.Name);
				PlayerPrefsExt.SetInt("ads_disable", response.adFree);
				PlayerPrefsExt.Save();

				IsComplete = true;
				OnProfileUpdating();
				GetUserProfile(0, string.Empty, null, true);
				Trophies();

				TapjoyPlugin.ActionComplete(GameSettings.NOOB_COMPLETE_TAPJOY_ACTION_ID);
				if (ChallengesConfigCacheManager.Instance.hasPassedAny()) {
					TapjoyPlugin.ActionComplete(GameSettings.CHALLENGE_COMPLETE_TAPJOY_ACTION_ID);
				}

				if (Platform.isFGL()) {
					Application.ExternalCall("onAccountActivated");
				}

				break;
			case 300:
				UnblockUI(response.request);
				Messenger.Broadcast<int>("OnFound", response.count);
				return;
			case 409:
				reportMessage = "error_UsernameIsInUse";
				break;
			default:
				reportMessage = response.Message;
				break;
		}
		
		UnblockUI(response.request, reportMessage, response.errorCode);
	}
	
	/// <summary>
	/// The three Facebook values are posted as-is. The reply goes through onAccount, sharing its
	/// token, merge and error handling.
	/// </summary>
	public bool AuthorizeWithFacebook(string facebookId, string oauthToken, string facebookData) {
		if (EnterGameProcess.Instance) {
			EnterGameProcess.Instance.EndProcess();
		}
		
		var request = gameObject.AddComponent<Request>();
		BlockUI(request, "const_SigningIn");
		_requestAuth = request;
		
		request.Accept();
		request.SetField("facebook_id", facebookId);
		request.SetField("oauth_token", oauthToken);
		request.SetField("facebook_data", facebookData);
		request.Post<AuthResponse>(BASE_URL + METHOD_FACEBOOK, new Callback<AuthResponse>(onAccount), new Callback<Request> (OnAppUnblockServerError));
		return true;
	}
	
	/// <summary>
	/// Clears the cached user data but keeps authtoken; LogOut deletes that key separately. It also
	/// runs from onAccount when a different user id arrives.
	/// </summary>
	public void LogOutLight() {
		_logged = false;

		PlayerPrefsExt.DeleteKey("user_id");
		PlayerPrefsExt.DeleteKey("username");
		PlayerPrefsExt.DeleteKey("token");
		PlayerPrefsExt.DeleteKey("avatar_id");
		PlayerPrefsExt.DeleteKey("color_host");
		PlayerPrefsExt.DeleteKey("color_guest");
		PlayerPrefsExt.DeleteKey("rank");
		PlayerPrefsExt.DeleteKey("games_won");
		PlayerPrefsExt.DeleteKey("games_lost");
		PlayerPrefsExt.DeleteKey("Passed Tutorials");
		PlayerPrefsExt.DeleteKey("Passed Challenges");
		PlayerPrefsExt.DeleteKey("email");
		PlayerPrefsExt.DeleteKey("level");
		PlayerPrefsExt.DeleteKey("next_level");
		PlayerPrefsExt.DeleteKey("progress_level");
		PlayerPrefsExt.DeleteKey("elo");
		PlayerPrefsExt.DeleteKey("iap");
		PlayerPrefsExt.DeleteKey("LastSetupTeamId");
		PlayerPrefsExt.DeleteKey("LastSetupRanked");
		PlayerPrefsExt.DeleteKey("games_started");

		PlayerPrefsExt.DeleteKey("userDeck");
		PlayerPrefsExt.DeleteKey("ReachBlocker");

		// Three cache keys are removed per ScoreboardType name. For example, an enum with 4 names
		// removes 12 keys.
		foreach (string key in Enum.GetNames(typeof(ScoreboardType))) {
			PlayerPrefsExt.DeleteKey("lastupdate_leaderboards_" + key);
			PlayerPrefsExt.DeleteKey("leaderboards_cashe_" + key);
			PlayerPrefsExt.DeleteKey("my_leaderboards_cashe_" + key);
		}

		PlayerPrefsExt.Save();

		Instance.FacebookName = string.Empty;

		// The next account starts from the game's own tutorial and mission data again (cleared only, the
		// caches would stay empty for the rest of the session: nothing else loads them after the intro).
		TutorialsConfigCacheManager.Instance.Begin();
		ChallengesConfigCacheManager.Instance.Restore();
		
		IsProfileDirty = false;
		// Resetting to 0 makes the next lobby fetch send updatedAt 0.
		_lobbyUpdated = 0;
		Messenger.Broadcast<int, bool>("OnBalance", 0, false);
	}
	
	public static bool IsManualLogout {
		get {return _isManualLogout;}
		private set {_isManualLogout = value;}
	}
	
	/// <summary>
	/// Local state is cleared and OnLogedOut broadcast before any network check, so the player is
	/// logged out locally even when this returns false. Returns true only when a logout request was
	/// actually posted; no UI block is used.
	/// </summary>
	public bool LogOut() {
		PlayerPrefsExt.DeleteKey("authtoken");
		LogOutLight();
		IsManualLogout = true;
		currentGames.Clear();
		waitingGames.Clear();
		finishedGames.Clear();
		currentFriends.Clear();
		_friendsUpdated = 0;
		IsAuthenticated = false;
		Messenger.Broadcast("OnLogedOut");

		if (Connected) {
			// An auth request still held (the Unity object test) stops the server logout, though
			// the local logout above has already run.
			if (_requestAuth) {
				return false;
			}
			
			if (EnterGameProcess.Instance) {
				EnterGameProcess.Instance.EndProcess();
			}
			
			var request = gameObject.AddComponent<Request>();
			
			_requestAuth = request;
			
			request.Accept();
			request.Post<AuthResponse>(BASE_URL + METHOD_LOGOUT, new Callback<AuthResponse>(onLogOut), new Callback<Request> (OnAppUnblockServerError));
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// The logout reply only matters on failure, where its message is logged; no state changes
	/// here.
	/// </summary>
	private void onLogOut(AuthResponse response) {
		switch (response.Code) {
			case 200:
				break;
			
			case 500:
			default:
				DebugUtils.LogEventAndConsole(response.Message);
				break;
		}
	}

	public int LobbyUpdated {
		get {return _lobbyUpdated;}
	}
	
	public bool FetchGamesList() {
		return FetchGamesList(string.Empty);
	}

	public bool FetchGamesList(string startupAppBlockerID) {
		return FetchGamesList(false, startupAppBlockerID);
	}
	
	public bool FetchGamesList(bool readyOnly) {
		return FetchGamesList(readyOnly, string.Empty);
	}

	/// <summary>
	/// The getter has a side effect. It returns true while the last recorded moment plus
	/// FETCH_OVERLOAD_NECESSARY_TIME is at or after now; otherwise it records now and returns
	/// false. With a window of 2 and last moment 10, a read at 11.5 gives true and keeps 10, while
	/// a read at 12.5 gives false and stores 12.5.
	/// </summary>
	private bool IsFetchOverload {
		get {
			float time = Time.realtimeSinceStartup;
			if (_lastFetchMoment + GameSettings.Config.FETCH_OVERLOAD_NECESSARY_TIME >= time) {
				return true;
			}

			_lastFetchMoment = time;
			return false;
		}
	}
	
	/// <summary>
	/// Any held fetch blocks a new one. Without a startup blocker id, the fetch also needs a
	/// connection and no auth request in flight; with one, it is refused while popups are open.
	/// </summary>
	private bool FetchGamesList(bool readyOnly, string startupAppBlockerID) {
		if (_requestFetch) {
			return false;
		}

		if (string.IsNullOrEmpty(startupAppBlockerID)) {
			if (!Connected) {
				return false;
			}
			if (_requestAuth) {
				return false;
			}
		}
		else if (PopupStack.popupsOpen) {
			return false;
		}
		
		var request = gameObject.AddComponent<Request>();
		BlockUI(request, startupAppBlockerID);
		
		// readyOnly fetches are not stored, so they never block a later full fetch.
		if (!readyOnly) {_requestFetch = request;}
		
		request.Accept();
		request.SetField("readyOnly", readyOnly);
		request.SetField("updatedAt", _lobbyUpdated);
		request.Post<LobbyResponse>(BASE_URL + METHOD_LOBBY, new Callback<LobbyResponse>(OnGamesList), new Callback<Request> (OnAppUnblockServerError));
		return true;
	}
	
	/// <summary>
	/// Ready and unseen lists are rebuilt on every 200. Current, waiting and finished lists are
	/// cleared only on a complex update, which also advances _lobbyUpdated to response.z. A partial
	/// update therefore appends to the waiting and finished lists.
	/// </summary>
	private void OnGamesList(LobbyResponse response) {
		string reportMessage = string.Empty;
		switch (response.Code) {
			case 200:
				_readyGameIndex = -1;
				readyGames.Clear();
				unseenGames.Clear();
				
				if (response.isComplexUpdate) {
					currentGames.Clear();
					waitingGames.Clear();
					finishedGames.Clear();
					_lobbyUpdated = response.z;
				}
				
				foreach (GameReference game in response.games) {
					switch (game.status) {
						// A running game; it is ready when it is this player's turn.
						case (int)Constants.GameStatus.STORED:
							// A stored game goes into currentGames only on a complex update, but
							// it can be marked ready on any update.
							if (response.isComplexUpdate) {
								currentGames.Add(game);
							}
							if (game.isReady) {
								readyGames.Add(game);
								// _readyGameIndex stays -1 unless at least one ready game arrived.
								_readyGameIndex = 0;
							}
							break;
						
						case (int)Constants.GameStatus.INVITED_BY_OPPONENT:
						case (int)Constants.GameStatus.WAITING_FOR_OPPONENT:
						case (int)Constants.GameStatus.PLAYER1_INVITED:
							waitingGames.Add(game);
							break;
						
						case (int)Constants.GameStatus.PLAYER1WON:
						case (int)Constants.GameStatus.PLAYER2WON:
						case (int)Constants.GameStatus.DECLINED:
						case (int)Constants.GameStatus.REVOKED:
							if (game.hasLogs) {
								// A finished game with logs counts as unseen unless it is the game
								// currently open with a GameController present.
								if (game.gameId != currentID || GameController.Instance == null) {
									unseenGames.Add(game);
								}
							}
							finishedGames.Add(game);
							break;
					}
				}
				TotalCountYourTurnGames = response.tt;
				Messenger.Broadcast<GameReference[]>("OnGamesList",  response.games);
				Messenger.Broadcast<bool>("OnBuildGamesList", response.isComplexUpdate);
				break;
			
			case 304:
				Messenger.Broadcast("OnUpdateGamesList");
				break;
			
			default:
				reportMessage = response.Message;
				break;
		}
		UnblockUI(response.request, reportMessage, response.code);
	}
	
	/// <summary>
	/// Reads the id straight from _gameCurrent, which must already be set.
	/// </summary>
	public int currentID {
		get {
			return _gameCurrent.gameId;
		}
	}

	private string _BATTLE_PATH {
		get {
			return _baseUrl + "game/index";
		}
	}
	
	private string _BATTLE_COMMIT_PATH {
		get {
			return _baseUrl + "game/submit";
		}
	}

	private string _BATTLE_NEW_PATH {
		get {
			return _baseUrl;
		}
	}

	public GameReference Current {
		get {
			return _gameCurrent;
		}
	}
	
	/// <summary>
	/// The pending reference is stored first because the private overload reads it to choose the
	/// endpoint.
	/// </summary>
	public bool EnterGame(GameReference game) {
		_PendingGameReference = game;
		return EnterGame(_BATTLE_PATH, game.gameId, null);
	}

	public bool EnterGame(GameReference game, Callback callback) {
		_PendingGameReference = game;
		return EnterGame(_BATTLE_PATH, game.gameId, callback);
	}
	
	/// <summary>
	/// Marks entry in progress and holds the request in _requestBattle without blocking the UI. A
	/// failure passes the caller's callback to OnEnterGameFail; a success goes to GameBecameReady.
	/// Always returns true.
	/// </summary>
	private bool EnterGame(string path, int gameID, Callback callback) {
		var request = gameObject.AddComponent<Request>();

		IsEnteringGame = true;
		
		_requestBattle = request;
		
		request.Accept();
		request.SetField("userId", PlayerPrefsExt.GetInt("user_id"));
		request.SetField("gameId", gameID);
		string url = path;
		// An accepted blitz game (challengeType 1) still at status 0 goes to the blitz confirm endpoint
		// instead of the normal battle path.
		if (_PendingGameReference != null && _PendingGameReference.challengeType == 1 && _PendingGameReference.opponentAccepted && _PendingGameReference.status == 0) {
			url = _baseUrl + METHOD_BLITZ_CONFIRM;
		}
		
		request.Post<GameResponse>(url, new Callback<GameResponse>(GameBecameReady), new Callback<Request> (delegate(Request request0) {
			OnEnterGameFail(request0, callback);
		}));
		return true;
	}
}
