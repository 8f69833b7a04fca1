/*
 * Connects the Tapjoy plugin once the network is available and turns its ad and offerwall events
 * into app actions. OnEnable and OnDisable add and remove matching Messenger listeners and plugin
 * handlers. Start checks the current connection state, and OnNetwork sends the connect request at
 * most once. After a successful connect, or after authentication under a different stored user id,
 * the user id is sent to Tapjoy again. Finished videos and a closed offerwall call BuyTapjoyStore.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapjoyPluginController : MonoBehaviour {
	
	public static string CurrencyID = "TAPJOY_CURRENCY_ID";

	/// <summary>
	/// The user id last taken from PlayerPrefsExt on a successful connect. It stays 0 until then,
	/// and comparing it with the stored id shows when the user has changed.
	/// </summary>
	private int _userId = 0;
	/// <summary>
	/// Once set, this is never cleared, so a later disconnect and reconnect sends no second connect
	/// request.
	/// </summary>
	private bool _initialized = false;

  void OnEnable()
  {
    Messenger.AddListener<bool>("OnNetwork", OnNetwork);
    Messenger.AddListener<bool>("OnAuthentication", OnAuthentication);
    Messenger.AddListener("OnLogedIn", OnLogedIn);

		DebugUtils.Log ("Adding Tapjoy Events");
    TapjoyPlugin.viewClosed += OnViewClosed;
    TapjoyPlugin.connectCallSucceeded += OnTapjoyConnectSucceed;
    TapjoyPlugin.videoAdCompleted += OnVideoAdCompletedHandler;
    TapjoyPlugin.videoAdFailed += OnVideoAdFailedHandler;

    TapjoyPlugin.getFullScreenAdFailed += OnFullScreenAdFailedHandler;
    TapjoyPlugin.getFullScreenAdSucceeded += OnFullScreenAdSucceededHandler;
  }

  void OnDisable()
  {
    Messenger.RemoveListener<bool>("OnNetwork", OnNetwork);
    Messenger.RemoveListener<bool>("OnAuthentication", OnAuthentication);
    Messenger.RemoveListener("OnLogedIn", OnLogedIn);

    TapjoyPlugin.viewClosed -= OnViewClosed;
    TapjoyPlugin.connectCallSucceeded -= OnTapjoyConnectSucceed;
    TapjoyPlugin.videoAdCompleted -= OnVideoAdCompletedHandler;
    TapjoyPlugin.videoAdFailed -= OnVideoAdFailedHandler;
    TapjoyPlugin.getFullScreenAdFailed -= OnFullScreenAdFailedHandler;
    TapjoyPlugin.getFullScreenAdSucceeded -= OnFullScreenAdSucceededHandler;
  }

	/// <summary>
	/// Sends the user id again only when it differs from the one last applied.
	/// </summary>
	void OnAuthentication(bool authenticated){
		if (authenticated && PlayerPrefsExt.GetInt("user_id") != _userId)
			OnTapjoyConnectSucceed();
	}

	void OnLogedIn(){
		if(NetworkController.IsAuthenticated && PlayerPrefsExt.GetInt("user_id") != _userId)
			OnTapjoyConnectSucceed();
	}

  void Start()
  {
    OnNetwork(NetworkController.IsConnected);
  }

  void OnNetwork(bool connected)
  {
		if (_initialized || !connected)
			return;

		_initialized = true;

		// Attaches the calling thread to the JVM so the plugin's JNI calls can run on Android.
		if(Application.platform == RuntimePlatform.Android)
			AndroidJNI.AttachCurrentThread();

    // Flag keys differ by platform. On any other platform no request is sent, but _initialized is
    // still set.
    Dictionary<string, object> connectFlags = new Dictionary<string, object>();
		if(Application.platform == RuntimePlatform.Android){
      connectFlags.Add("ENABLE_LOGGING", true);
      connectFlags.Add("USER_ID", PlayerPrefsExt.GetInt("user_id").ToString());
      TapjoyPlugin.RequestTapjoyConnect("TAPJOY_ANDROID_APP_ID", "TAPJOY_ANDROID_SECRET_KEY", connectFlags);
		} else if(Application.platform == RuntimePlatform.IPhonePlayer){
      connectFlags.Add("enable_logging", true);
      connectFlags.Add("user_id", PlayerPrefsExt.GetInt("user_id").ToString());
      connectFlags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
      TapjoyPlugin.RequestTapjoyConnect("TAPJOY_IOS_APP_ID", "TAPJOY_IOS_SECRET_KEY", connectFlags);
		}
  }

  void Awake()
  {
    
  }

  void OnFullScreenAdFailedHandler()
  {
    // Closing the message broadcasts OnVideoLoaded, so that event fires on failure as well as on
    // success.
    PopupStack.Instance.OnShowMessage(
      Localization.Localize("const_VideoIsNotAvailable"),
      delegate {
        PopupStack.Instance.OnClose();
        Messenger.Broadcast("OnVideoLoaded");
      });
  }

  void OnFullScreenAdSucceededHandler()
  {
    TapjoyPlugin.ShowFullScreenAd();
	
    Messenger.Broadcast("OnVideoLoaded");
  }

  void OnVideoAdFailedHandler()
  {
    TapjoyPlugin.HideDisplayAd();
  }

  public void OnVideoAdCompletedHandler()
  {
    NetworkController.Instance.BuyTapjoyStore();
  }

  public void OnViewClosed(TapjoyViewType viewType)
  {
    // Only the offerwall view triggers the purchase; closing any other view does nothing.
    if (viewType == TapjoyViewType.OFFERWALL)
      NetworkController.Instance.BuyTapjoyStore();
  }

  void OnTapjoyConnectSucceed()
  {
	// A user id of 0 is not sent, but display ad auto-refresh is turned on either way.
	_userId = PlayerPrefsExt.GetInt("user_id");
	if(_userId != 0)
		TapjoyPlugin.SetUserID(_userId.ToString());

	TapjoyPlugin.EnableDisplayAdAutoRefresh(true);
  }
}
