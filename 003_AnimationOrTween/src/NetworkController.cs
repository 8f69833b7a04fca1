/*
 * Keeps one persistent NetworkController alive across scenes and uses it to talk to an HTTP API:
 * each call is a Request component on the controller's GameObject, sent to BASE_URL plus a method
 * path, with a success callback and an error callback. Connection and authentication state live in
 * static flags whose setters broadcast OnNetwork and OnAuthentication through Messenger, and the
 * controller listens to those same broadcasts. A repeating IM_Connect timer polls user/connect
 * while disconnected, OnConnectionSuccess turns the reply code into connected and authenticated
 * state, and losing authentication with a stored user id and token starts a relogin. BlockUI and
 * UnblockUI pair up around requests that carry a blocker message, closing the blocker and showing
 * any error text.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Behave.Runtime;

public partial class NetworkController : MonoBehaviour
{
	// API
	public const string METHOD_CONNECT 		= "user/connect";
	/// <summary>
	/// The paths are relative; the calls shown build full URLs by prefixing them, e.g. BASE_URL +
	/// METHOD_LOGIN.
	/// </summary>
	public const string METHOD_LOGIN		= "user/login";
	public const string METHOD_LOGOUT 		= "user/logout";
	public const string METHOD_SIGNUP 		= "user/signup";
	public const string METHOD_NAME 		= "user/name";
	public const string METHOD_FACEBOOK		= "user/facebook";
	public const string METHOD_KONGREGATE 	= "user/kongregate";
	public const string METHOD_PREFERENCES	= "user/preferences";
	public const string METHOD_FACEBOOKSSO	= "user/facebooksso";
	public const string METHOD_MERGE 		= "user/merge";
	public const string METHOD_UPDATE		= "user/update";
	public const string METHOD_RELOGIN		= "user/relogin";
	public const string METHOD_USER_INFO	= "user/info";
	public const string METHOD_LOGIN_STEAM  = "user/steam";
	
	public const string METHOD_LOBBY		= "lobby/index";
	public const string METHOD_SETUP 		= "lobby/setup";
	public const string METHOD_CHALLENGE 	= "lobby/challenge";
	public const string METHOD_REJECT 		= "lobby/cancel";
	public const string METHOD_BLITZ		= "blitz/index";
	public const string METHOD_BLITZ_REJECT	= "blitz/cancel";
	public const string METHOD_BLITZ_ACCEPT	= "blitz/accept";
	public const string METHOD_BLITZ_PING	= "blitz/ping";
	
	public const string METHOD_FRIENDS 		= "lobby/search";
	public const string METHOD_DELETE_FRIEND = "lobby/removefriend";
	
	public const string METHOD_SEND 		= "message/send";
	public const string METHOD_INDEX 		= "message/index";
	public const string METHOD_PING 		= "message/ping";
	
	public const string METHOD_SCOREBOARD 			= "elo/scoreboard";
	public const string METHOD_SCOREBOARD_FRIENDS 	= "elo/scoreboard/friends";
	public const string METHOD_SCOREBOARD_WEEKLY 	= "elo/scoreboard/weekly";
	public const string METHOD_TROPHIES 			= "achievement/index";
	public const string METHOD_DEALYQUESTS 			= "quests";
	public const string METHOD_RANKS				= "elo/rank";
	public const string METHOD_ADD_FRIEND 			= "lobby/addfriend";
	public const string METHOD_CLEANUP_UNSEEN		= "game/cleanupunseen";
	public const string METHOD_CRAFT_CARD			= "shop/craft";
	public const string METHOD_BLITZ_CONFIRM		= "blitz/confirm";
	public const string METHOD_SOCKET_PING			= "ws";
	public const string METHOD_REPORT_ERROR			= "report/error";
	
	//new friends methods
	public const string METHOD_FRIENDS_LIST			= "friend";
	public const string METHOD_FRIENDS_SEARCH 		= "friend/search";
	public const string METHOD_FRIENDS_ADD			= "friend/add";
	public const string METHOD_FRIENDS_DECLINE		= "friend/decline";
	public const string METHOD_FRIENDS_REMOVE		= "friend/remove";
	public const string METHOD_FRIENDS_ACCEPT		= "friend/accept";
		
	public const string METHOD_MISSION_COMPLETED	= "mission/complete";
	
	public const string METHOD_NOTIFICATIONS		= "notification";
	
	public const string METHOD_BLITZ_MOVE = "api/";

	private const string KEY_ME = "me";
	private const string KEY_EL = "el";
	private const string KEY_CL = "cl";
	private const string KEY_ER = "er";

	private static NetworkController instance;
	
	public static NetworkController Instance
	{
		get
		{
			// Lazy creation: Unity runs Awake inside AddComponent, so the new controller is
			// already marked DontDestroyOnLoad and polling before the WebSocketController is added
			// next to it.
			if (instance == null)
			{	
				GameObject netGO = new GameObject("NetworkController");
				instance = netGO.AddComponent<NetworkController>();
				netGO.AddComponent<WebSocketController>();
	
			}
			return instance;	
		}
	}

	void Awake()
	{
		// Keeps the controller, its invoke schedules and its Request components alive through
		// scene loads.
		DontDestroyOnLoad(gameObject);
		startIMRepeatingInvalidation();
	}

	public void startIMRepeatingInvalidation()
    {
        // Invokes IM_Connect by name, first after 30 seconds and then every 30 seconds; the
        // IsConnected setter stops and restarts this same schedule.
        InvokeRepeating("IM_Connect", 30, 30);
    }


	private string _BASE_URL = "https://api.server.example/public/"; 
	public static string BASE_URL
	{
		// With no instance yet this is empty, so a URL built then would be just the method path.
		get { return instance != null ? instance._BASE_URL : string.Empty; }
	} 
	
	// Authentication and connection management

	public static string Token
	{
		// Persisted under "token"; Relogin sends it together with the stored "user_id".
		get { return PlayerPrefsExt.GetString("token"); }
		set { PlayerPrefsExt.SetString("token", value); }
	}
	
	private static string _ID = string.Empty;
	
	private static bool _IsConnected = false;
	
	private bool imanlout = false;
	
	private bool _IsAppUnblocked = false;
	
	public bool IsAppUnblocked { get { return _IsAppUnblocked; } }
	
	public static bool IsConnected
	{
		get { return _IsConnected; }
		set 
		{
			// Acts only on a real change: true stops the IM_Connect polling, false restarts it at
			// 30/30 seconds, then OnNetwork is broadcast. It dereferences instance, so an instance
			// must exist before this is set.
			if (_IsConnected != value)
			{
				if (value)
				{
					instance.CancelInvoke("IM_Connect");
				}
				else
				{
					instance.InvokeRepeating("IM_Connect", 30, 30);
				}
				_IsConnected = value;
				Messenger.Broadcast<bool>("OnNetwork", _IsConnected);
			}
		}
	}
	
	private static bool _IsAuthenticated = false;
	
	public static bool IsAuthenticated
	{
		get { return _IsAuthenticated; }
		set 
		{
			// The broadcast and the counter reset happen only on a change; the preferences
			// schedule below is reconciled on every assignment.
			if (_IsAuthenticated != value)
			{
				_IsAuthenticated = value;
				
				Messenger.Broadcast<bool>("OnAuthentication", _IsAuthenticated);
				
				if (!IsAuthenticated)
				{
					NetworkController.Instance.TotalCountYourTurnGames = 0;
					NetworkController.Instance.TotalCountYourFriendRequests = 0;
				}
			}
			
			// Authenticated starts a coroutine that waits 30 seconds and then calls
			// InvokeRepeating with another 30-second delay, so the first IM_Preferences runs about
			// 60 seconds after login; unauthenticated cancels the schedule.
			if (_IsAuthenticated)
			{
				if (!instance.IsInvoking("IM_Preferences"))
				{
					instance.StartCoroutine(instance.IM_InvokePreferences());
				}
			}
			else if (instance.IsInvoking("IM_Preferences"))
			{
				instance.CancelInvoke("IM_Preferences");
			}
			
			if (_IsAuthenticated)
			{
				IsManualLogout = false;
			}
		}
	}
	
	private IEnumerator IM_InvokePreferences()
	{
		yield return new WaitForSeconds(30);
		InvokeRepeating("IM_Preferences", 30, 30);
	}
	
	/// <summary>
	/// Starts as complete only when a username is already stored, e.g. "" gives false.
	/// </summary>
	private static bool _IsComplete = PlayerPrefsExt.GetString("username") == string.Empty ? false : true;
	
	public static bool IsComplete
	{
		get { return _IsComplete; }
		// Broadcasts OnCompletion on every assignment, even when the value does not change.
		private set 
		{
			_IsComplete = value;
			Messenger.Broadcast<bool>("OnCompletion", _IsComplete);
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		// While the web socket is open the preferences schedule is left as it is.
		if (IsWSAvailable)
		{
			return;
		}
		
		if (SceneLoader.IsMainMenuLoaded())
		{
			// On the main menu the IM_Preferences schedule is matched to the auth state, here with
			// a direct 30/30 InvokeRepeating instead of the delayed coroutine; loading the game
			// scene stops it.
			if (IsAuthenticated && !instance.IsInvoking("IM_Preferences"))
			{
				instance.InvokeRepeating("IM_Preferences", 30, 30);
			}
			else if (!IsAuthenticated && instance.IsInvoking("IM_Preferences"))
			{
				instance.CancelInvoke("IM_Preferences");
			}
		}
		else
		{
			if (SceneLoader.IsGameLoaded())
			{
				if (instance.IsInvoking("IM_Preferences"))
				{
					instance.CancelInvoke("IM_Preferences");
				}
			}
		}
	}
	
	public static bool IsProfileDirty
	{
		// Dirty means an "updated_at" key is stored; true writes the current UTC time in
		// round-trip "o" format, false deletes the key, and both save at once.
		get { return !string.IsNullOrEmpty(PlayerPrefsExt.GetString("updated_at")); }
		set 
		{
			if(value)
			{
				PlayerPrefsExt.SetString("updated_at", System.DateTime.Now.ToUniversalTime().ToString("o"));
			}
			else
			{
				PlayerPrefsExt.DeleteKey("updated_at");
			}
			
			PlayerPrefsExt.Save();
		}
	}
	
	public static string loginSource = string.Empty;
	
	private static bool _IsReloginPending = false;

	public bool networkNotReachable = false;

	public bool IsWSAvailable
	{
        get {
			// The config switch wins: with websockets disabled this is false even if a socket is
			// open.
			if (!WebSocketConfig.USE_WEBSOCKETS) return false;
            return WebSocketController.IsOpen();
        }
	}
	
	/// <summary>
	/// The request that holds the UI blocker; IsBlocked is simply whether this is set.
	/// </summary>
	private Request CurrentRequest;
	
	/// <summary>
	/// Defaults to an empty delegate so OnConnectionReceived can run it without a null check.
	/// </summary>
	private Callback CurrentCallback = delegate { };
	
	private Request _CurrentConnectRequest;
	private string loginSourceEmail;
	private string loginSourcePassword;
	private Request _CurrentLoginRequest;
	private Request _CurrentReLoginRequest;
	private int _PreferencesCounter;
	private int _LastPreferencesVersion = -1;
	
	public List<PreferencesResponse> currentFriends = new List<PreferencesResponse>();
	public List<PreferencesResponse> currentFriendsRequsted = new List<PreferencesResponse>();
	public BetterList<GameReference> currentGames = new BetterList<GameReference>();
	public BetterList<GameReference> waitingGames = new BetterList<GameReference>();
	public BetterList<GameReference> finishedGames = new BetterList<GameReference>();
	public List<GameReference> readyGames = new List<GameReference>();
	public int TotalCountYourTurnGames;
	public int TotalCountYourFriendRequests;
	public int TotalCountYourNotifications;
	public BetterList<GameReference> unseenGames = new BetterList<GameReference>();
	
	private Request _CurrentGamesRequest;
	private float _LastGamesRequestTime;
	private Request _CurrentUserInfoRequest;
	public GameResponse currentGame;
	private GameReference _PendingGameReference;
	private GameReference _DefaultGameReference = new GameReference();
	private Request _CurrentGameRequest;
	private int _ScoreboardType;
	private int _ScoreboardPage;
	private Request _CurrentScoreboardRequest;
	public ScoreboardResponse currentScoreboard;
	private Request _CurrentRanksRequest;
	public RanksResponse currentRanks;
	private Request _CurrentTrophiesRequest;
	private Request _CurrentFriendRequest;
	private bool _IsEnteringGame;
	private string _FacebookName;
	private string _FacebookFirst;
	private string _MergeEmail;
	
	private bool IsBlocked
	{
		get { return CurrentRequest != null; }
	}
	
	private void BlockUI(Request req, string msg)
	{
		req.blockerMessage = msg;
		BlockUI(req);
	}
	
	private void BlockUI(Request req)
	{
		// Requests without a blocker message never block, so silent polls such as the timed
		// IM_Connect leave CurrentRequest untouched.
		if (String.IsNullOrEmpty(req.blockerMessage))
			return;
		
		if (IsBlocked)
		{
			DebugUtils.LogWarningEnhanced("Double block - this should be safely ignored for shop requests and for game scene - otherwise this is a bug to be fixed");
		}
		
		// A second blocking request replaces the first after the warning.
		CurrentRequest = req;
	}
	
	private void UnblockUI(Request orequest)
	{
		UnblockUI(orequest, string.Empty);
	}

	private void UnblockUI(Request orequest, string msg)
	{
		UnblockUI(orequest, msg, 0);
	}

	private void UnblockUI(Request orequest, string msg, int code)
	{
		// Nothing happens unless something is blocked; then the blocker tied to this request is
		// closed and a non-empty message is shown with its code.
		if (IsBlocked)
		{
			PopupStack.Instance.CloseBlockerForRequest(orequest);
		
			if (!string.IsNullOrEmpty(msg))
				Messenger.Broadcast<string, int>("ShowMessage", msg, code);
		}
	}
	
	private void UnblockUI(Request orequest, string msg, Callback onClose)
	{
		// When blocked the message code defaults to 3000; when nothing is blocked onClose runs
		// right away and no message is shown.
		if (IsBlocked)
		{
			UnblockUI(orequest, msg, onClose, 3000);
		}
		else 
			onClose();
	}
	
	private void UnblockUI(Request orequest, string msg, Callback onClose, int code)
	{
		if (IsBlocked)
		{
			PopupStack.Instance.CloseBlockerForRequest(orequest);
		
			// With a message, onClose is not called here but handed on through OnMessageDiscard;
			// with no message it runs at once.
			if (!string.IsNullOrEmpty(msg))
			{
				
				Messenger.Broadcast<string, int>("ShowMessage", msg, code);
				Messenger.Broadcast<Callback>("OnMessageDiscard", onClose);
			}
			else 
			{

				onClose();
			}
				
		}
		else 
		{

			onClose();
		}
	}
	
	public Request CreateRequest()
	{
		// Each request is its own component on the controller's GameObject, so it shares the
		// controller's lifetime across scenes.
		return gameObject.AddComponent<Request>();
	}
	
	public void SendRequest<T>(Request p_request, string p_path, Callback<T> p_callback) where T: new()
	{
		// OnConnectionReceived is the default failure handler: it marks the client disconnected
		// and reports error_Communication.
		SendRequest (p_request, p_path, p_callback, OnConnectionReceived);
	}

	public void SendRequest<T>(Request p_request, string p_path, Callback<T> p_callback, Callback<Request> p_errorcallback) where T : new()
	{
		// Blocking comes before Send so the blocker is already registered when the callback
		// unblocks it.
		BlockUI(p_request);
		p_request.Send<T>(p_path, p_callback, p_errorcallback);
	}

	public bool IsEnteringGame
	{
		get { return _IsEnteringGame; }
		private set { _IsEnteringGame = value; }
	}

	void OnEnable()
	{
		// The controller listens to its own flag broadcasts, so setting IsConnected or
		// IsAuthenticated anywhere ends up in the handlers below.
		Messenger.AddListener<bool>("OnAuthentication", OnAuthentication);
		Messenger.AddListener<bool>("OnNetwork", OnNetworkChanged);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<bool>("OnAuthentication", OnAuthentication);
		Messenger.RemoveListener<bool>("OnNetwork", OnNetworkChanged);
	}

	void OnNetworkChanged(bool isConnected)
	{
		// On reconnect the auth state is re-checked, which may start a relogin; on disconnect the
		// app is unblocked so the UI does not wait for the network.
		if (isConnected) {
			OnAuthentication(IsAuthenticated);
		} else {
			Messenger.Broadcast("AppUnblocked");
			_IsAppUnblocked = true;
		}
	}

	void OnAuthentication(bool isAuthenticated)
	{
		// Relogin runs only when unauthenticated with a nonzero stored user_id and a non-empty
		// token; e.g. an AUTHREQUIRED connect reply with user_id 42 stored leads here. Pending
		// login, relogin and, on the main menu, user-info requests are closed first.
		if (!isAuthenticated && PlayerPrefsExt.GetInt("user_id") != 0 && !string.IsNullOrEmpty(Token))
		{

			if (_CurrentLoginRequest)
			{
				_CurrentLoginRequest.Close();
			}
			if (_CurrentReLoginRequest)
			{
				_CurrentReLoginRequest.Close();
			}

			if (SceneLoader.IsMainMenuLoaded())
			{
				if (_CurrentUserInfoRequest)
				{
					_CurrentUserInfoRequest.Close();
				}

				// The splash covers the menu during relogin except on the SubChallenges view.
				if (GUIController.Instance.GetCurrentView().type != ViewType.SubChallenges)
				{
					Messenger.Broadcast("ShowSplash");
				}
			}
			
			if (Platform.IsSteam())
			{
				SteamManager.Instance.LoginUser();
			}
			else
			{
				// Steam logs in through SteamManager; other platforms relogin one frame later
				// through the coroutine.
				StartCoroutine(StartRelogin_External());
			}
			
			IsProfileDirty = false;
		}
		else
		{
			Messenger.Broadcast("AppUnblocked");
			_IsAppUnblocked = true;
		}
	}

	private IEnumerator StartRelogin_External()
	{
		// Waits one frame, so Login runs after the OnAuthentication broadcast that triggered it
		// has finished.
		yield return 0;
		
		Relogin();
	}

	public bool AmIConnected()
	{
		// Returns true whatever the connection state is.
		return true;
	}
	
	void OnConnectionReceived (Request iConnectionRequest)
	{
		// Setting false restarts the IM_Connect polling; the unblock then uses code 3000 when
		// blocked, or runs CurrentCallback at once.
		IsConnected = false;
		UnblockUI(iConnectionRequest, "error_Communication", CurrentCallback);
	}
	
	public void IM_Connect()
	{
		IM_Connect(string.Empty);
	}
	
	public void IM_Connect(string blockerMessage)
	{
		// An unauthenticated Steam client never sends user/connect; it asks Steam to log in, and
		// only while disconnected.
		if (Platform.IsSteam() && !NetworkController.IsAuthenticated) 
		{
			if (NetworkController.IsConnected == false)
			{
				SteamManager.Instance.LoginUser();
			}
			
			return;	
		}
		
		// A Request converts to false once destroyed, so these checks skip a poll only while a
		// connect or login is still alive.
		if (_CurrentConnectRequest)
		{
			return;
		}
		
		if (_CurrentLoginRequest)
		{
			return;
		}
		
		
		Request request = gameObject.AddComponent<Request>();
		// From the timer overload the message is empty, so the periodic poll does not block the
		// UI.
		BlockUI(request, blockerMessage);
		_CurrentConnectRequest = request;
		request.CreateNormalRequest();
		
		request.SetField("userId", PlayerPrefsExt.GetInt("user_id"));
		
		
		request.Send<AuthResponse>(BASE_URL + METHOD_CONNECT, OnConnectionSuccess, OnConnectionReceived);
	}
	
	private void OnConnectionSuccess(AuthResponse iResponse)
	{
		// The stored authtoken always mirrors the last connect reply: set when present, deleted
		// when empty.
		if (!string.IsNullOrEmpty(iResponse.authToken))
		{
			PlayerPrefsExt.SetString("authtoken", iResponse.authToken);
		}
		else
		{
			PlayerPrefsExt.DeleteKey("authtoken");
		}
		
		string networkMessage = string.Empty;
		
		switch (iResponse.Code)
		{
			case CommonResponse.CODE_OK:
				IsConnected = true;
				break;
				
			// Connected but not authenticated; the setter's broadcast reaches OnAuthentication,
			// which may start a relogin.
			case CommonResponse.CODE_AUTHREQUIRED:
				IsConnected = true;
				IsAuthenticated = false;
				break;
			case CommonResponse.CODE_TEAPOT:
			{
				if (Platform.facebook() && !Application.isEditor)
				{
					// The backing field is written directly, so no OnAuthentication broadcast or
					// preferences change happens; the hosting page is asked to connect the user
					// instead.
					_IsAuthenticated = false;
					UnblockUI(iResponse.request);	
					Application.ExternalCall("fbConnect", new object[]{true});	
					return;
				}
				else if (Platform.kongregate() && !Application.isEditor)
				{
					_IsAuthenticated = false;
					UnblockUI(iResponse.request);
					Application.ExternalCall("kgConnect", new object[]{true});
					return;
				}
				else
				{
					IsConnected = true;
			
					// Not yet authenticated: the tutorial popup is shown and the shared unblock
					// below is skipped; already authenticated: auth is dropped, which can trigger
					// a relogin.
					if (!IsAuthenticated)
					{
						UnblockUI(iResponse.request);
						Messenger.Broadcast("ShowTutorialPopup");
						return;
					}
					else
					{
						IsAuthenticated = false;
					}
				}
				break;
			}
			case CommonResponse.CODE_SERVERERROR:
			default:
				DebugUtils.LogResponse(iResponse);
				networkMessage = iResponse.Message;
				break;
		}
		
		// errorCode is passed through as the message code. networkMessage stays empty for the
		// handled codes, so those cases unblock without a popup.
		UnblockUI(iResponse.request, networkMessage, iResponse.errorCode);
	}

	public void Login(LoginForm form)
	{
		// The credentials are kept in fields before the request goes out.
		loginSourceEmail = form.email;
		loginSourcePassword = form.password;
		Login (form.email, form.password);
	}

	public bool Login(string email, string password)
	{
		if (_CurrentConnectRequest)
		{
			// Closes a pending connect so its reply cannot change state during login; the new
			// login request then makes IM_Connect skip its polls while pending.
			_CurrentConnectRequest.Close();		
		}
		
		Request request = gameObject.AddComponent<Request>();
		BlockUI(request, "const_SigningIn");
		_CurrentLoginRequest = request;
		request.CreateNormalRequest();
		request.SetField("email", email);
		request.SetField("password", password);
		// Replies go to onAccount; the email is stored at once, before the server answers, and the
		// method always returns true.
		request.Send<AuthResponse>(BASE_URL + METHOD_LOGIN, onAccount, OnConnectionReceived);
		
		PlayerPrefsExt.SetString ("email", email);
		PlayerPrefsExt.Save();
		
		return true;
	}
	
	public bool Login(int userID, string authToken)
	{
		if (_CurrentConnectRequest)
		{
			_CurrentConnectRequest.Close();		
		}
		
		Request request = gameObject.AddComponent<Request>();
		BlockUI(request, "const_SigningIn");
		_CurrentLoginRequest = request;
		request.CreateNormalRequest();
		request.SetField("id", userID);
		request.SetField("token", authToken);
		// Sends id and token to user/relogin and stores both as the new user_id and Token before
		// the reply arrives.
		request.Send<AuthResponse>(BASE_URL + METHOD_RELOGIN, onAccount, OnConnectionReceived);
		
		PlayerPrefsExt.SetInt("user_id", userID);
		Token = authToken;
		PlayerPrefsExt.Save();
		
		return true;
	}
	
	public string FacebookName
	{
		get { return _FacebookName; }
		set { _FacebookName = value; }
	}
	
	public string FacebookFirst
	{
		get { return _FacebookFirst; }
		set { _FacebookFirst = value; }
	}

	public string MergeEmail 
	{
		get { return _MergeEmail; }
		set { _MergeEmail = value; }
	}

	#region fields the parts share

	// Keys of the merge data in an auth reply ({"enemy":{"email":...},"host":{"email":...}}) and of the
	// Facebook SSO results.
	private const string _enemy = "enemy";
	private const string _host = "host";
	private const string _email = "email";
	private const string KEY_IS_NEW_USER = "isNewUser";
	private const string KEY_USER_TABLE = "user";
	private const string KEY_EMAIL = "email";

	// The game's paths all hang off BASE_URL: the battle paths, the chat messages, the turn submit,
	// the current-game poll and the blitz reject.
	private string _baseUrl { get { return BASE_URL; } }
	private string EventsURL { get { return BASE_URL; } }

	// Requests in flight, one slot per kind: a filled slot keeps a second one of that kind from starting.
	private Request _requestAuth;
	private Request _requestFetch;
	private Request _requestBattle;
	private Request idTokenReqeust;
	private Request FacebookRequest;
	private Request ranksRequest;
	private Request movesRequest;
	private Request _requestGame;
	private Request _requestFriendSearch;
	private Request _requestFriendsList;
	private Request _requestPreferences;
	private Request _requestPreferencesIndex;
	private Request _requestCancelGame;
	private Request _requestBlitz;
	private Request _requestCraft;

	// The game entered last (Current).
	private GameReference _gameCurrent = new GameReference();

	// Index in readyGames of the next game to show; -1 when there is none.
	private int _readyGameIndex = -1;

	// The updatedAt cursors of the lobby and the friends list.
	private int _lobbyUpdated;
	private int _friendsUpdated;

	// A profile sync waits for the next preferences reply.
	private bool _syncProfileAfterPreferences;

	private float _lastFetchMoment = -1000f;
	private static bool _isManualLogout;
	private bool _logged;
	private bool _isConnectTry;
	private string _facebookIdTry;
	private string _facebookDataTry;
	private bool sendOrginalUniqueIdentifier;
	private bool inGameStatsDirty;
	public bool ConnectionFailed;

	private bool Connected
	{
		get { return IsConnected; }
	}

	private bool IsInternetReachable
	{
		get { return !networkNotReachable; }
	}

	#endregion

	// The push channel's keep-alive: its server answers XMPP pings (WebSocketController), so the
	// client starts the connection here.
	void InitSocketPing()
	{
		// Both callbacks are empty, so the reply and any failure are ignored.
		GetSocketStatus(delegate(SocketConfigResponse response) { }, delegate(Request request) { });
	}

	// The friend-request closure: its controller and the player asked.
	private sealed partial class FriendRequestClosure
	{
		internal NetworkController controller;
		internal PreferencesResponse player;
	}

	#region requests and their failures

	public Request CreateAuthenticatedRequest()
	{
		Request request = CreateRequest();
		// A plain component request switched to authenticated mode by SetAuthentationType.
		request.SetAuthentationType();
		return request;
	}

	void OnEnterGameFail(Request request, Callback callback)
	{
		// Clears the entering flag first, then does the shared disconnect handling, broadcasts
		// OnEnterGameFail and finally runs the optional callback.
		IsEnteringGame = false;
		OnConnectionReceived(request);
		Messenger.Broadcast("OnEnterGameFail");
		if (callback != null)
			callback();
	}

	#endregion

	#region account

	void Relogin()
	{
		// Reuses the stored user_id and Token with the relogin overload of Login.
		Login(PlayerPrefsExt.GetInt("user_id"), Token);
	}

	// The player confirmed a new account for the social id that had none.
	void BeginNewGame()
	{
		PopupStack.Instance.OnClose();
		// Reuses the facebook id and data from the last attempt and the stored "facebook_token".
		AuthorizeWithFacebook(_facebookIdTry, PlayerPrefsExt.GetString("facebook_token"), _facebookDataTry);
	}

	// The name is set: the profile goes up once fresh preferences are in.
	void OnProfileUpdating()
	{
		// The flags are set before SendPreferences so the preferences reply sees that a profile
		// sync is pending.
		IsProfileDirty = true;
		_syncProfileAfterPreferences = true;
		SendPreferences();
	}

	// Merges the server's passed tutorials into the stored ones.
	void UpdateTutorialStateProgress(PreferencesResponse response)
	{
		if (string.IsNullOrEmpty(response.tutorialProgress))
			return;
		// Both lists are parsed from JSON arrays of tutorial ids and merged under the "Passed
		// Tutorials" key.
		List<int> local = MiniJsonExtensions.asList<int>(MiniJsonExtensions.arrayListFromJson(PlayerPrefsExt.GetString("Passed Tutorials")));
		List<int> server = MiniJsonExtensions.asList<int>(MiniJsonExtensions.arrayListFromJson(response.tutorialProgress));
		UpdateScoresForPlayer(local, server, "Passed Tutorials");
	}

	// The player's own profile (userId 0), or another player's.
	public void GetUserProfile(int userId, string blockerMessage, Callback onLoaded, bool saveOwn)
	{
		Request request = CreateAuthenticatedRequest();
		BlockUI(request, blockerMessage);
		request.SetField("userID", userId);
		request.Post<PreferencesResponse>(BASE_URL + METHOD_USER_INFO, delegate(PreferencesResponse response) {
			UnblockUI(response.request);
			// Saves only the own profile (userId 0) on status 200 when saveOwn is true; onLoaded
			// runs after any reply, while a failed request goes to OnConnectionReceived.
			if (response.Code == 200 && saveOwn && userId == 0)
				SavePreferences(response);
			if (onLoaded != null)
				onLoaded();
		}, OnConnectionReceived);
	}

	public void GetUserProfile(string username)
	{
		Request request = CreateAuthenticatedRequest();
		BlockUI(request, "const_Loading");
		request.SetField("username", username);
		request.Post<PreferencesResponse>(BASE_URL + METHOD_USER_INFO, OnShowPlayerProfile, OnConnectionReceived);
	}

	void GetPreferencesIndex(int userId, string token)
	{
		Request request = CreateAuthenticatedRequest();
		// Kept in its slot and sent without BlockUI, so this fetch shows no blocker.
		_requestPreferencesIndex = request;
		request.SetField("userId", userId);
		request.SetField("token", token);
		request.Post<PreferencesResponse>(BASE_URL + METHOD_PREFERENCES, OnPreferences, OnConnectionReceived);
	}

	public void GetPlayerStats(string userId, bool blockUI)
	{
		// int.Parse throws a FormatException when userId is not a decimal number.
		OnShowPlayerProfile(int.Parse(userId), blockUI);
	}

	public void GetUserStatsByIDAsync(PreferencesResponse player)
	{
		OnShowPlayerProfile(player.Id);
	}

	#endregion

	#region lobby and games

	void ReloadMenu(bool leaveGame)
	{
		if (leaveGame)
			SceneLoader.LoadMainMenu();
		else
			FetchGamesList();
	}

	void OnSetupRejected()
	{
		FetchGamesList();
	}

	// The current-game poll; a failed poll is reported as CurrentGameCheckFailed.
	public void CheckCurrentGame(bool checkFrozen)
	{
		// Skips while a preferences or game request is in flight. Sends the stored user id,
		// currentID and the turn number currentGame.ct, so currentGame must be set.
		if (_requestPreferences || _requestGame) return;
		Request request = CreateAuthenticatedRequest();
		BlockUI(request, "const_ConnectingToServer");
		_requestGame = request;
		request.SetField("userId", PlayerPrefsExt.GetInt("user_id"));
		request.SetField("gameId", currentID);
		request.SetField("turnNumber", currentGame.ct);
		request.PostSession<GameResponse>(_BATTLE_PATH, delegate(GameResponse response) {
			UnblockUI(response.request);
			OnEnterInCurrentGame(response);
		}, delegate(Request failed) {
			// A failure here unblocks without the shared disconnect handling and broadcasts
			// CurrentGameCheckFailed with checkFrozen.
			UnblockUI(failed);
			Messenger.Broadcast<bool>("CurrentGameCheckFailed", checkFrozen);
		});
	}

	// A rematch invitation that is waiting for this player's answer.
	public GameReference GetUnansweredRematchChallenge()
	{
		// Returns the first waiting game whose status is INVITED_BY_OPPONENT, or null if none is.
		for (int i = 0; i < waitingGames.size; i++)
		{
			if (waitingGames[i].status == (int)Constants.GameStatus.INVITED_BY_OPPONENT)
				return waitingGames[i];
		}
		return null;
	}

	public void PlayTurnResume(int gameId, bool blockUI)
	{
		PollCurrentGame(blockUI);
	}

	public void PlayReconnect(Callback onFailure)
	{
		EnterGame(Current, onFailure);
	}

	// The turn was taken: the game waits for the opponent now.
	void SubmittedTurnSuccessfull()
	{
		// The counter stops at zero.
		if (TotalCountYourTurnGames > 0)
			TotalCountYourTurnGames--;
	}

	// Tells the opponent's client to poll the match (blitz matches, through the push channel).
	void NotifyOpponentToCheckMatch()
	{
		// Only blitz matches with an open socket; e.g. game 17 against opponent 42 sends "notify
		// 17|42|submit" to player 42.
		if (IsWSAvailable && GameController.onlineGameMode == OnlineGameMode.Blitz)
			WebSocketController.Instance.SendTurn(Current.opponent.player.id.ToString(), "notify " + currentID + "|" + Current.opponent.player.id + "|submit");
	}

	#endregion

	#region blitz

	// Game id 0: the player's own waiting blitz, whichever it is.
	public bool CancelWaitingBlitz()
	{
		return CancelLobbyBlitzGame(new GameReference());
	}

	public void DeclineBlitzGame(GameReference game)
	{
		RejectBlitz(game.gameId);
	}

	#endregion

	#region friends, scores, news

	// The friends' count of requests waiting for this player.
	void OnFriendsListLoaded()
	{
		// The badge count equals the number of pending requests, and OnIndicatorsUpdate lets the
		// UI refresh it.
		TotalCountYourFriendRequests = currentFriendsRequsted.Count;
		Messenger.Broadcast("OnIndicatorsUpdate");
	}

	#endregion

	#region messages

	public void FormatAndDisplayError(string message)
	{
		Messenger.Broadcast<string, int>("ShowMessage", message, 0);
	}

	public void OpenUrl(string url, bool inGame)
	{
		Application.OpenURL(url);
	}

	#endregion
}
