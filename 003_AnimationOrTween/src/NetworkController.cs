using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Behave.Runtime;
using Pathfinding;

public partial class NetworkController : MonoBehaviour
{
	// API
	public const string METHOD_CONNECT 		= "user/connect";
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
			// The first access creates a persistent GameObject that carries both this controller
			// and WebSocketController. Awake then makes it survive scene loads and starts the
			// reconnect loop.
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
		DontDestroyOnLoad(gameObject);
		startIMRepeatingInvalidation();
	}

	public void startIMRepeatingInvalidation()
    {
        // The first attempt comes after 30 seconds and then repeats every 30 seconds until
        // IsConnected becomes true.
        InvokeRepeating("IM_Connect", 30, 30);
    }


	private string _BASE_URL = "https://api.server.example/public/"; 
	public static string BASE_URL
	{
		// This returns an empty string until Instance has been created, so URLs built before then
		// lack the host.
		get { return instance != null ? instance._BASE_URL : string.Empty; }
	} 
	
	// Authentication and connection management

	public static string Token
	{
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
			if (_IsConnected != value)
			{
				if (value)
				{
					// Connecting stops the 30-second reconnect retry and disconnecting restarts
					// it. This only runs when the value actually changes, so repeated assignments
					// never stack extra invokes. The setter uses the static field directly, so
					// Instance must have been created first.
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
			
			// This part runs on every assignment, even when the value did not change. The
			// IsInvoking check keeps it from starting a second preferences poll.
			if (_IsAuthenticated)
			{
				if (!instance.IsInvoking("IM_Preferences"))
				{
					// The coroutine waits 30 seconds before calling InvokeRepeating, which waits
					// another 30. So the first IM_Preferences call comes about 60 seconds after
					// authentication and then every 30 seconds.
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
	
	/// <summary>
	/// While this coroutine is still waiting, IsInvoking returns false. Setting IsAuthenticated to
	/// true again during that wait can start a second coroutine.
	/// </summary>
	private IEnumerator IM_InvokePreferences()
	{
		yield return new WaitForSeconds(30);
		InvokeRepeating("IM_Preferences", 30, 30);
	}
	
	/// <summary>
	/// The profile counts as complete when a username was stored from an earlier session.
	/// </summary>
	private static bool _IsComplete = PlayerPrefsExt.GetString("username") == string.Empty ? false : true;
	
	public static bool IsComplete
	{
		get { return _IsComplete; }
		private set 
		{
			_IsComplete = value;
			Messenger.Broadcast<bool>("OnCompletion", _IsComplete);
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		// With websockets available, the preferences polling is not managed here on scene changes.
		if (IsWSAvailable)
		{
			return;
		}
		
		if (SceneLoader.IsMainMenuLoaded())
		{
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
			// Polling stops inside the game scene. It only restarts on a main menu load or when
			// authentication is set again.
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
		get { return !string.IsNullOrEmpty(PlayerPrefsExt.GetString("updated_at")); }
		set 
		{
			if(value)
			{
				// The value is stored as a UTC round-trip ISO 8601 string ("o"). Only whether it
				// is present matters to the getter.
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
			if (!WebSocketConfig.USE_WEBSOCKETS) return false;
            return WebSocketController.IsWSAvailable();
        }
	}
	
	private Request CurrentRequest;
	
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
		// The UI counts as blocked whenever a blocking request is recorded. The UnblockUI
		// overloads only end the request through PopupStack while this holds.
		get { return CurrentRequest != null; }
	}
	
	private void BlockUI(Request req, string msg)
	{
		req.blockerMessage = msg;
		BlockUI(req);
	}
	
	private void BlockUI(Request req)
	{
		// A request with an empty blocker message never blocks. That is why the timer-driven
		// IM_Connect() runs without touching CurrentRequest.
		if (String.IsNullOrEmpty(req.blockerMessage))
			return;
		
		if (IsBlocked)
		{
			DebugUtils.LogWarningEnhanced("Double block - this should be safely ignored for shop requests and for game scene - otherwise this is a bug to be fixed");
		}
		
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
		if (IsBlocked)
		{
			PopupStack.Instance.EndRequest(orequest);
		
			if (!string.IsNullOrEmpty(msg))
				Messenger.Broadcast<string, int>("ShowMessage", msg, code);
		}
	}
	
	private void UnblockUI(Request orequest, string msg, Callback onClose)
	{
		if (IsBlocked)
		{
			// Messages that carry a close callback are shown with code 3000. If nothing is
			// blocked, the callback runs at once and no message is shown.
			UnblockUI(orequest, msg, onClose, 3000);
		}
		else 
			onClose();
	}
	
	private void UnblockUI(Request orequest, string msg, Callback onClose, int code)
	{
		if (IsBlocked)
		{
			PopupStack.Instance.EndRequest(orequest);
		
			if (!string.IsNullOrEmpty(msg))
			{
				
				Messenger.Broadcast<string, int>("ShowMessage", msg, code);
				// The callback is handed to the message popup, so it runs when the player
				// dismisses the message rather than right away.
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
		return gameObject.AddComponent<Request>();
	}
	
	public void SendRequest<T>(Request p_request, string p_path, Callback<T> p_callback) where T: new()
	{
		SendRequest (p_request, p_path, p_callback, OnConnectionReceived);
	}

	public void SendRequest<T>(Request p_request, string p_path, Callback<T> p_callback, Callback<Request> p_errorcallback) where T : new()
	{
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
		if (isConnected) {
			OnAuthentication(IsAuthenticated);
		} else {
			Messenger.Broadcast("AppUnblocked");
			_IsAppUnblocked = true;
		}
	}

	void OnAuthentication(bool isAuthenticated)
	{
		// Relogin is only attempted when a stored user id (non-zero) and a token both exist. Any
		// other case means there is nothing to restore, so the app is simply unblocked.
		if (!isAuthenticated && PlayerPrefsExt.GetInt("user_id") != 0 && !string.IsNullOrEmpty(Token))
		{

			// Pending login and relogin requests are closed first, so their late callbacks cannot
			// race the new relogin.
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

				if (GUIController.Instance.GetCurrentView().viewType != ViewType.SubChallenges)
				{
					Messenger.Broadcast("ShowSplash");
				}
			}
			
			if (Platform.IsSteam())
			{
				SteamManager.Instance.StartRelogin();
			}
			else
			{
				StartCoroutine(StartRelogin_External());
			}
			
			// The dirty flag is cleared here so the profile change timestamp does not survive into
			// the restored session.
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
		// The relogin is deferred one frame, so it starts after the current OnAuthentication
		// broadcast has finished dispatching.
		yield return 0;
		
		Relogin();
	}

	public bool AmIConnected()
	{
		return true;
	}
	
	void OnConnectionReceived (Request iConnectionRequest)
	{
		// This is the default error callback for SendRequest and login. Any failed request marks
		// the client as disconnected, which restarts the 30-second reconnect loop.
		IsConnected = false;
		UnblockUI(iConnectionRequest, "error_Communication", CurrentCallback);
	}
	
	public void IM_Connect()
	{
		IM_Connect(string.Empty);
	}
	
	public void IM_Connect(string blockerMessage)
	{
		// Steam builds do not call user/connect while unauthenticated. They request a Steam ticket
		// instead, and only while disconnected.
		if (Platform.IsSteam() && !NetworkController.IsAuthenticated) 
		{
			if (NetworkController.IsConnected == false)
			{
				SteamManager.Instance.BeginTicketRequest();
			}
			
			return;	
		}
		
		// Only one connect may be in flight, and none while a login is pending. Login closes any
		// connect request itself.
		if (_CurrentConnectRequest)
		{
			return;
		}
		
		if (_CurrentLoginRequest)
		{
			return;
		}
		
		
		Request request = gameObject.AddComponent<Request>();
		BlockUI(request, blockerMessage);
		_CurrentConnectRequest = request;
		request.CreateNormalRequest();
		
		// An unset user_id is read as 0 and sent that way.
		request.attach("userId", PlayerPrefsExt.GetInt("user_id"));
		
		
		request.Send<AuthResponse>(BASE_URL + METHOD_CONNECT, OnConnectionSuccess, OnConnectionResponse);
	}
	
	private void OnConnectionSuccess(AuthResponse iResponse)
	{
		// An empty authtoken removes the stored value, so a stale token is never reused.
		if (!string.IsNullOrEmpty(iResponse.authtoken))
		{
			PlayerPrefsExt.SetString("authtoken", iResponse.authtoken);
		}
		else
		{
			PlayerPrefsExt.DeleteKey("authtoken");
		}
		
		string networkMessage = string.Empty;
		
		switch (iResponse.Code)
		{
			case ServerResponse.OK:
				IsConnected = true;
				break;
				
			case ServerResponse.Unauthorized:
				IsConnected = true;
				IsAuthenticated = false;
				break;
			case ServerResponse.Teapot:
			{
				if (Platform.IsFacebook() && !Application.isEditor)
				{
					// These assignments write the backing field, not the property. No
					// OnAuthentication broadcast is sent, the counters are not reset and the
					// preferences polling is left as it is. The external page script takes over
					// the sign-in.
					_IsAuthenticated = false;
					UnblockUI(iResponse.Request);	
					Application.ExternalCall("fbConnect", new object[]{true});	
					return;
				}
				else if (Platform.IsKongregate() && !Application.isEditor)
				{
					_IsAuthenticated = false;
					UnblockUI(iResponse.Request);
					Application.ExternalCall("kgConnect", new object[]{true});
					return;
				}
				else
				{
					IsConnected = true;
			
					// A player who was not signed in gets the tutorial popup and returns early. A
					// signed-in player is marked unauthenticated, and the listener then attempts a
					// relogin.
					if (!IsAuthenticated)
					{
						UnblockUI(iResponse.Request);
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
			case ServerResponse.Internal_Server_Error:
			default:
				DebugUtils.LogResponse(iResponse);
				networkMessage = iResponse.Message;
				break;
		}
		
		// ShowCode is passed through as the message code. networkMessage stays empty for the
		// handled codes, so those cases unblock without a popup.
		UnblockUI(iResponse.Request, networkMessage, iResponse.ShowCode);
	}

	public void Login(LoginForm form)
	{
		loginSourceEmail = form.email;
		loginSourcePassword = form.password;
		Login (form.email, form.password);
	}

	public bool Login(string email, string password)
	{
		// Closing a pending connect here keeps its response from overriding the login result.
		if (_CurrentConnectRequest)
		{
			_CurrentConnectRequest.Close();		
		}
		
		Request request = gameObject.AddComponent<Request>();
		BlockUI(request, "const_SigningIn");
		_CurrentLoginRequest = request;
		request.CreateNormalRequest();
		request.attach("email", email);
		request.attach("password", password);
		request.Send<AuthResponse>(BASE_URL + METHOD_LOGIN, OnLoginSuccess, OnConnectionReceived);
		
		// The email is saved after Send is called, so it is stored whether or not the login
		// succeeds.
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
		request.attach("id", userID);
		request.attach("token", authToken);
		request.Send<AuthResponse>(BASE_URL + METHOD_RELOGIN, OnLoginSuccess, OnConnectionReceived);
		
		// The id and token are persisted before the response arrives. A later
		// OnAuthentication(false) can use them to relogin.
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
}
