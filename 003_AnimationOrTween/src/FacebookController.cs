/*
 * Tracks the player's Facebook login: while enabled it listens to Facebook plugin events and
 * Messenger messages, keeps the Facebook id, token and a pending merge id in PlayerPrefsExt, and
 * passes profile data to NetworkController. After a session opens, the Graph "me" reply is checked
 * against the shared static ids to start a merge, confirm the stored account or log out. OnAuth
 * later turns a pending merge into the account id. The SM_ methods parse JSON strings for login,
 * friends and shop prices.
 */
using UnityEngine;
using System.Collections;
using System;
using Prime31;
using System.Text;
using Behave.Runtime;
using System.Collections.Generic;

public class FacebookController : MonoBehaviour {
	private static bool isAvailable = false;
	public static bool IsAvailable {
		get { return isAvailable; }
		set { 
			// Broadcasts OnFBCanvas only on a real change, so assigning the value it already holds
			// raises no event.
			if (isAvailable != value) {
				isAvailable = value;
				Messenger.Broadcast<bool>("OnFBCanvas",isAvailable); 
            }
		}
	}
	public static BetterList<FacebookFriendInfo> ingameFriends = new BetterList<FacebookFriendInfo>();
	public static BetterList<FacebookFriendInfo> otherFriends = new BetterList<FacebookFriendInfo>();
	
	/// <summary>
	/// Starts as an empty table so SM_MoreProducts can call Contains before any connect reply; each
	/// SM_fbConnectComplete replaces it with the whole parsed reply, whose currency entry is read
	/// later.
	/// </summary>
	private static Hashtable tmpPurchase = new Hashtable();
	
	// For native FB login
	private static string fbUIDforCanvas = null;
	/// <summary>
	/// fbUIDforCanvas holds the Facebook id the game already has on record, and fbUIDforMerge holds
	/// an id from a Graph reply that still waits for the server to accept it; which one is set
	/// picks the branch in OnFacebookMeRequest, OnAuth and SM_fbLogout.
	/// </summary>
	private static string fbUIDforMerge = null;
	
	void OnEnable() {
		FacebookManager.sessionOpenedEvent += HandleSessionOpenedEvent;
        FacebookManager.loginFailedEvent += facebookLoginFailedEvent;
		// Instantiate Facebook Manager
		var go = new GameObject( "FacebookManager" );
		go.AddComponent<FacebookManager>();

		Messenger.AddListener<bool>("OnAuthentication", OnAuth);

		Messenger.AddListener( "MergeFalse", SM_fbLogout );
		
		Messenger.AddListener( "OnPluginFBLogout", OnPluginFBLogout );
		Messenger.AddListener( "OnProducts", SM_MoreProducts );
	}
	
	void OnDisable() {
		FacebookManager.sessionOpenedEvent -= HandleSessionOpenedEvent;
        FacebookManager.loginFailedEvent -= facebookLoginFailedEvent;
		
		Messenger.RemoveListener<bool>("OnAuthentication", OnAuth);
		
		Messenger.RemoveListener( "MergeFalse", SM_fbLogout );
		
		Messenger.RemoveListener( "OnPluginFBLogout", OnPluginFBLogout );
		Messenger.RemoveListener( "OnProducts", SM_MoreProducts );
	}
	
	void HandleSessionOpenedEvent() {	
		DebugUtils.Log("Successfully logged in to Facebook");
		Facebook.instance.graphRequest( "me", HTTPVerb.GET, new Dictionary<string,object> { { "fields", "id,name,email,first_name,last_name,link,gender,timezone,locale,verified,updated_time,currency" } }, OnFacebookMeRequest );
	}

    void facebookLoginFailedEvent( P31Error error ) {
		DebugUtils.Log("Facebook login failed: " + error.ToString());
	}
	
	void facebookDidLogoutEvent() {
		DebugUtils.Log( "facebookDidLogoutEvent" );
	}
	
	void Start() {
	}
	
	byte[] Base64UrlDecode(string encoded)
    {
        // Turns URL-safe Base64 into standard Base64 and pads with '=' to the next multiple of
        // four before decoding: a 6-character input gives (6 + 3) >> 2 << 2 = 8, so two '=' are
        // added, while an 8-character input is left as it is.
        return Convert.FromBase64String(encoded.Replace('-', '+').Replace('_', '/').PadRight((encoded.Length + 3) >> 2 << 2, '='));
    }
	
    string GetHashString(byte[] hash)
    {
        return string.Empty;
    }
	
	// SP login result
	public void SM_spLogin() {
		IsAvailable = false;
		PlayerPrefsExt.DeleteKey("facebook_id");
		PlayerPrefsExt.DeleteKey("facebook_token");
		PlayerPrefsExt.Save();

		NetworkController.Instance.FacebookName = string.Empty;
		NetworkController.IsConnected = true;
	}
	
	// FB login result
    public void SM_fbLogin(string json)
    {
		IsAvailable = true;
        Hashtable e = MiniJsonExtensions.hashtableFromJson(json);
        PlayerPrefsExt.SetString("facebook_id", (string)e["user_id"]);
        PlayerPrefsExt.SetString("facebook_token", (string)e["oauth_token"]);
        PlayerPrefsExt.Save();
    }
	
	// FB login result
	public void SM_fbConnectComplete(string json) {
		tmpPurchase = MiniJsonExtensions.hashtableFromJson(json);
		
		NetworkController.Instance.FacebookName = (string)tmpPurchase["name"];
		NetworkController.Instance.FacebookFirst = (string)tmpPurchase["first_name"];
		
		// The id and token are read back from PlayerPrefsExt, so SM_fbLogin has to store this
		// login's values before this call for them to be sent with the raw JSON.
		NetworkController.Instance.FacebookLoginUpstream(
			PlayerPrefsExt.GetString("facebook_id"),
			PlayerPrefsExt.GetString("facebook_token"),
			json
		);
	}
	
	// FB Logout
	public void SM_fbLogout() {
		DebugUtils.LogWarning("MergeFalse trapped");
		// A pending merge with no known account id is also cancelled and its plugin session
		// closed; the stored id and token are dropped in every case.
		if (!string.IsNullOrEmpty(fbUIDforMerge) && string.IsNullOrEmpty(fbUIDforCanvas)) { 
			fbUIDforMerge = null;
			fbUIDforCanvas = null;
			PlayerPrefsExt.DeleteKey("facebook_merge");
			FacebookAndroid.logout();
		}
		
		PlayerPrefsExt.DeleteKey("facebook_id");
		PlayerPrefsExt.DeleteKey("facebook_token");
		PlayerPrefsExt.Save();
	}
	
	PreferencesResponse CheckInGameFriend( FacebookFriendInfo finfo ) {
		// Matches by Facebook id against NetworkController's current friends; a null result means
		// the friend is not in the game.
		return NetworkController.Instance.currentFriends.Find( delegate( PreferencesResponse obj ) {
			return obj.facebookId == finfo.uid;
		});
	}
	
	public void SM_fbFriendList(string json) {
		FacebookList list = MiniJsonExtensions.toObject<FacebookList>(json);
		// Clearing first makes each call a full rebuild rather than an append, and the broadcast
		// follows only once both lists are complete.
		ingameFriends.Clear();
		otherFriends.Clear();
		foreach ( FacebookFriendInfo data in list.data ) {
			data.ingameFriend = CheckInGameFriend(data);
			if ( data.ingameFriend != null ) {
				ingameFriends.Add(data);
			} else {
				otherFriends.Add(data);	
			}
		}
        Messenger.Broadcast("OnFacebookFriends");
	}

    void SM_MoreProducts() {
        if (tmpPurchase.Contains("currency")) {
            var currency = (Hashtable)tmpPurchase["currency"];
            foreach (var product in ShopController.Instance.currentInventory.products) {
                // Converts the dollar price and rounds it to steps of 1 / currency_offset: 0.99
                // dollars with usd_exchange_inverse 0.9 and offset 100 gives Round(0.891 * 100) /
                // 100 = 0.89, and the decimal count is Round(log10(100)) = 2.
                var val = Math.Round(product.priceDollars * currency.GetDouble("usd_exchange_inverse") * currency.GetInt32("currency_offset")) / currency.GetInt32("currency_offset");
                var count = (int)Math.Round(Math.Log10(currency.GetDouble("currency_offset")));
                if (count < 0)
                {
                    count = 0;
                }

                product.priceText = StringFormatter.GetMoneyFormat(currency.GetString("user_currency"), val, count);
            }
        }
    }
	
	void SM_MoreGameInfo() {
		GameResponse tmpGR = NetworkController.Instance.currentGame;
		if (tmpGR.lastGameTime > 0) {
		}
	}
	
	void OnFacebookMeRequest(string error, object result) {
		if (error != null) {
			DebugUtils.LogError(error);
		} else {
			NetworkController.Instance.FacebookName = (string)((Dictionary<string,object>)result)["name"];
			NetworkController.Instance.FacebookFirst = (string)((Dictionary<string,object>)result)["first_name"];
			string fbuid = (string)((Dictionary<string,object>)result)["id"];
			
			// No known account id means this session was opened only to merge: the id waits as
			// pending while the server is asked to authorize it, and OnAuth(true) later makes it
			// the account id.
			if (string.IsNullOrEmpty(fbUIDforCanvas)) {
				// FB open for Merging only
				fbUIDforMerge = fbuid;
				PlayerPrefsExt.SetString("facebook_merge", fbuid);
				
				Dictionary<string, object> tmpDict = (Dictionary<string, object>)result;
				NetworkController.Instance.AuthorizeWithFacebook( fbuid, FacebookAndroid.getAccessToken(), JsonExtensions.toJson(tmpDict) );
			} else if (fbUIDforCanvas == fbuid) {
				// Merge
				PlayerPrefsExt.SetString("facebook_id", fbUIDforCanvas);
				PlayerPrefsExt.DeleteKey("facebook_merge");
			} else {
				/* if User is already logged into SSO, when logging into FB */
				fbUIDforCanvas = null;
				fbUIDforMerge = null;
				PlayerPrefsExt.DeleteKey("facebook_id");
				PlayerPrefsExt.DeleteKey("facebook_merge");
				
				// A different Facebook account from the one on record: both ids and their keys are
				// dropped and the plugin session is closed.
				FacebookAndroid.logout();
			}
			PlayerPrefsExt.Save();
		}
	}
	
	void OnAuth( bool authenticated ) {
		DebugUtils.Log("On Auth trapped!!!");
		if (!authenticated) {
			// NO user ID found
			DebugUtils.Log("User not authenticated!!!");
			// Moves the stored id into memory before deleting the key, so a later OnAuth(true) can
			// still find it in fbUIDforCanvas.
			fbUIDforCanvas = PlayerPrefsExt.GetString("facebook_id");
			
			PlayerPrefsExt.DeleteKey("facebook_id");
			if (NetworkController.IsManualLogout) {
				fbUIDforCanvas = null;
				fbUIDforMerge = null;
				PlayerPrefsExt.DeleteKey("facebook_merge");
				FacebookAndroid.logout();
			}
			PlayerPrefsExt.Save();
		} else { // authenticated
			DebugUtils.Log("User authenticated!!!");
			if (string.IsNullOrEmpty(fbUIDforCanvas)) {
				fbUIDforCanvas = PlayerPrefsExt.GetString("facebook_id");
			}
			if (!string.IsNullOrEmpty(fbUIDforCanvas)) {
				bool tmpBool = FacebookAndroid.isSessionValid();
				string token = FacebookAndroid.getAccessToken();
				DebugUtils.LogWarning("FB token: " + (string.IsNullOrEmpty(token) ? "none" : "received"));
				
				// An invalid plugin session starts a new Facebook login through NetworkController;
				// a valid one writes the id back to facebook_id, restoring what the
				// unauthenticated branch deleted.
				if (!tmpBool) {
					NetworkController.Instance.FacebookLogin();
				} else {
					PlayerPrefsExt.SetString("facebook_id", fbUIDforCanvas);
					PlayerPrefsExt.Save();
				}
			} else if (!string.IsNullOrEmpty(fbUIDforMerge)) {
				// merge was successful
				fbUIDforCanvas = fbUIDforMerge;
				PlayerPrefsExt.SetString("facebook_id", fbUIDforCanvas);
				fbUIDforMerge = null;
				PlayerPrefsExt.DeleteKey("facebook_merge");
				PlayerPrefsExt.Save();
				Messenger.Broadcast("FacebookSSOsuccessful");
			}
		}
	}
	
	public void OnPluginFBLogout() {
        fbUIDforCanvas = null;
        fbUIDforMerge = null;
		PlayerPrefsExt.DeleteKey("facebook_id");
		PlayerPrefsExt.DeleteKey("facebook_merge");
		FacebookAndroid.logout();
		PlayerPrefsExt.Save();
	}

    public void SM_FbInviteHasBeenSent(string json)
    {
        // An empty reply, or one of exactly four characters, is treated as no invite sent and
        // shows nothing.
        if( !string.IsNullOrEmpty(json) && json.Length != 4 )
        {
            PopupStack.Instance.OnShowMessage( "const_FbInviteHasBeenSent" );
        }
    }
}
