/*
 * Reports analytics events to a remote HTTP API and starts and stops a native session binding.
 * Only one persistent instance is kept, and every static report method goes through BaseRequest.
 * BaseRequest adds a Unix-seconds timestamp and runs DoBaseRequest as a coroutine on that
 * instance. Login, logout and purchase messages start or stop the session or report revenue, and a
 * repeating timer sends a ping every 30 seconds.
 */
using UnityEngine;
using System.Collections;

public class Kontagent : MonoBehaviour 
{
	public enum KontagentMode
	{
		Test = 0,
		Production
	}
	
	/// <summary>
	/// Set by the first Awake. While it is null, BaseRequest drops every request.
	/// </summary>
	private static Kontagent _instance;
	private string PRODUCT_KEY;
	private KontagentMode _kontagentMode;
	
	private static string SERVER_URL_PROD = "http://api.geo.kontagent.net/api/v1/";
	private static string SERVER_URL_TEST = "http://test-server.kontagent.com/api/v1/";

	/// <summary>
	/// Read from stored prefs on every request, so a changed id shows up in later requests.
	/// </summary>
	public static int uid
	{
		get
		{
			return PlayerPrefsExt.GetInt("user_id");
		}
	}

	public void Awake()
	{
	   // The first instance survives scene loads; any later copy destroys its own GameObject.
	   if (_instance == null)
	   {
	      _instance = this;
	      DontDestroyOnLoad(this.gameObject);
		  // Mode and key are copied once here, so later changes to GameSettings do not reach
		  // requests.
		  _kontagentMode = GameSettings.kontagentMode;
		  PRODUCT_KEY = GameSettings.kontagentKey;
		  
		  // Pings right away and then every 30 seconds through IM_Ping and IM_Pong.
		  InvokeRepeating("IM_Ping", 0.0f, 30.0f);
		  SendAddition();
	   }
	   else
	   {
	      Destroy(this.gameObject);
	   }
	}
	
	void Start()
	{
		StartSession();
		KontagentBinding.sendDeviceInformation(null);
	}
	
    void OnApplicationQuit()
	{
        StopSession();
	}

	// Unity Events
	public void OnEnable()
	{
		Messenger.AddListener("OnLogedOut", OnLogedOut);
		Messenger.AddListener("OnLogedIn", OnLogedIn);
		Messenger.AddListener<float, string>("OnPurchaseProduct", OnPurchaseProduct);
	}

	public void OnDisable()
	{
		Messenger.RemoveListener("OnLogedOut", OnLogedOut);
		Messenger.RemoveListener("OnLogedIn", OnLogedIn);
		Messenger.RemoveListener<float, string>("OnPurchaseProduct", OnPurchaseProduct);
	}

	public void OnLogedOut()
	{
		KontagentEventTracker.Instance.SendEvent("AccountLogout", Platform.GetPlatform());
		StopSession();
	}

	public void OnLogedIn()
	{
		KontagentEventTracker.Instance.SendEvent("AccountLogin", Platform.GetPlatform());
		StartSession();
	}
	
	public void OnPurchaseProduct(float price, string key)
	{
		// Revenue is sent in hundredths and truncated toward zero, so a price of 1.5 sends 150;
		// the key argument is not used.
		KontagentBinding.revenueTracking((int)(price*100), null);
	}
	
	public void IM_Ping()
	{
		// An empty id leaves the u parameter blank in the ping request.
		IM_Pong(string.Empty);
	}
	
	public static void LogPageView()
	{
		int width = GetWidth();
		int height = GetHeight();
		
		string resolution = GetResolution();
		string platformName = GetPlatformName();

		// GetHeight returns 0, so neither launch branch runs and only the device, OS and
		// resolution events are sent.
		if (height == 1)
			LogEvent("Mobile", "Launch", string.Empty, "AppLaunchMobile", string.Empty, string.Empty);
		else if (height == 2)
			LogEvent("Mobile", "Launch", string.Empty, "AppLaunchWiFi", string.Empty, string.Empty);

		LogEvent("Mobile", "Device", string.Empty, width.ToString(), string.Empty, string.Empty);
		LogEvent("Mobile", "OS", string.Empty, platformName, string.Empty, string.Empty);
		// Width is sent as the resolution event's third string, and the "WxH" screen size as its
		// name.
		LogEvent("Mobile", "Resolution", width.ToString(), resolution, string.Empty, string.Empty);
	}

	public static void SendAddition()
	{
		BaseRequest("apa/?s=" + uid + "&st1=Account&st2=Added&n=" + Platform.GetPlatform());
	}
	
	public static void IM_Pong(string snuid)
	{
		BaseRequest("pgr/?s=" + uid + "&u=" + snuid);
	}
	
	public static void StartSessionExt()
	{
		BaseRequest("cpu/?s=" + uid);
	}

	public static void StopSessionExt()
	{
		BaseRequest("apr/?s=" + uid);
	}

	public static void NotificationResponse(string responseType, string parentEventId)
	{
		BaseRequest("ins/?s=" + uid + "&r=" + responseType + "&u=" + parentEventId);
	}

	public static void InviteResponse(string snuid, string inviteSnUID)
	{
		BaseRequest("inr/?u=" + snuid + "&i=" + inviteSnUID);
	}

	public static void PostToWall(string snuid, string toSnUID)
	{
		BaseRequest("pst/?s=" + uid + "&u=" + snuid + "&tu=" + toSnUID);
	}

	public static void PostToWallResponse(string toSnUID, string snuid)
	{
		BaseRequest("psr/?s=" + uid + "&tu=" + toSnUID + "&i=" + snuid);
	}

	public static void NeedResponse(string responseType, string parentEventId)
	{
		BaseRequest("nes/?s=" + uid + "&r=" + responseType + "&u=" + parentEventId);
	}

	public static void NeedRespondedTo(string snuid, string inviteSnUID) 
	{
		BaseRequest("nei/?u=" + snuid + "&i=" + inviteSnUID);
	}

	public static void ApplicationAdded(int apiKey, string toSnUID)
	{
		BaseRequest("mtu/?s=" + uid + "&v=" + apiKey + "&tu=" + toSnUID);
	}

	public static void ApplicationRemoved(string toSnUID, string inviteSnUID, string additionSnUID)
	{
		BaseRequest("ucc/?tu=" + toSnUID + "&i=" + inviteSnUID + "&su=" + additionSnUID);
	}

	public static void TagLevel(int gcI1, int gcI2, int gcI3, int gcI4)
	{
		BaseRequest("gci/?s=" + uid + "&gc1=" + gcI1 + "&gc2=" + gcI2 + "&gc3=" + gcI3 + "&gc4=" + gcI4);
	}

	public static void LogEvent(string gcS1, string gcS2, string gcS3, string n, string v = "", string level = "")
	{
		BaseRequest("evt/?s=" + uid + "&n=" + n + "&st1=" + gcS1 + "&st2=" + gcS2 + "&st3=" + gcS3 + "&v=" + v + "&l=" + level);
	}

	private static void BaseRequest(string url)
	{
		if (_instance == null)
			return;

		// Seconds since the Unix epoch in UTC, truncated to int before being added as the ts
		// parameter.
		System.TimeSpan timeStamp = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1);
		int tsp = (int)timeStamp.TotalSeconds;
		url = url + "&ts=" + tsp;
		
		// Static callers have no MonoBehaviour of their own, so the coroutine runs on the stored
		// instance.
		_instance.StartCoroutine(_instance.DoBaseRequest(url));
	}
	
	IEnumerator DoBaseRequest(string url)
	{
		string KonURL;

		// Both modes build the same path, product key then the request; only the base server
		// changes.
		if (_kontagentMode == KontagentMode.Production)
			KonURL = SERVER_URL_PROD + PRODUCT_KEY + "/" + url;
		else
			KonURL = SERVER_URL_TEST + PRODUCT_KEY + "/" + url;

		WWW web = new WWW(KonURL);

		// Real time is used, so the 60 second limit still runs out when the game's time scale is
		// paused.
		float timeOut = Time.realtimeSinceStartup + 60f;
		while( ! web.isDone && Time.realtimeSinceStartup < timeOut )
		{
			yield return null;
		}

		// An unfinished request is disposed after the timeout; a finished one with an error is
		// only logged, and success needs no handling.
		if (! web.isDone)
		{
			web.Dispose();
			DebugUtils.Log("Sending Kontagent event timeout.");
		}
		else if (web.error != null)
		{
			DebugUtils.Log("Sending Kontagent event failed: " + web.error);
		}

		yield break;
	}

	// Utils
	private static string ObfuscateString(string stringToObfuscate)
	{
		byte[] bytesToEncode = System.Text.Encoding.ASCII.GetBytes(stringToObfuscate);
		string returnValue = System.Convert.ToBase64String(bytesToEncode);
		return returnValue;
	}

	private static string ReverseObfuscateString(string stringToReverseObfuscate)
	{
		byte[] decodedBytes = System.Convert.FromBase64String(stringToReverseObfuscate);
		string returnValue = System.Text.Encoding.ASCII.GetString(decodedBytes);
		return returnValue;
	}

	private static int GetWidth()
	{
		return 1;
	}

	private static int GetHeight()
	{
		return 0;
	}

	private static string GetResolution()
	{
		return Screen.width + "x" + Screen.height;
	}

	private static string GetPlatformName()
	{
			return Platform.GetPlatform();
	}
	
	IEnumerator StartSessionKontagent()
	{
		// Checks that the server can be reached before starting the native session; on an error it
		// only warns, and no session is started.
		WWW iwww = new WWW("http://api.geo.kontagent.net/");
		yield return iwww;

		if (iwww.error != null)
		{
			DebugUtils.LogWarning ("No internet connection");
		}
		else
		{
			// The test flag passed in is true only when the mode is Test.
			KontagentBinding.startSession(GameSettings.kongregateAPIKey, _kontagentMode==KontagentMode.Test ? true : false, null
												  , true, null, null, null, TrackingServicesConfig.apsalarAndroidSdkKey, true);
		}
	}
	
	void StartSession()
	{
		StartCoroutine(StartSessionKontagent());
	}
	
	void StopSession()
	{
		KontagentBinding.stopSession();
	}
}
