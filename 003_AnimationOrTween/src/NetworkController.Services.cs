/*
 * Sends the game's service calls to the server (news, the wheel, crafting, blitz, achievements,
 * pending counters, error reports, sign-in and mission rewards) and turns the replies into
 * Messenger events. Most senders attach a Request component to this GameObject or get one from
 * CreateRequest, set its fields and post it to BASE_URL plus a path. Each send names a typed
 * success handler and usually OnConnectionReceived for failures. Handlers switch on response.Code,
 * and those whose request went through BlockUI call UnblockUI with response.request. CraftCard and
 * GetBlitz keep their in-flight request in a field so that only one of each runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Net.Sockets;
using System.Text;


public partial class NetworkController : MonoBehaviour 
{
	/// <summary>
	/// Acts only on resume, when paused is false, and takes at most one branch. With the lobby on
	/// top of the main-menu view path, it refetches the games list. In a finished online game, it
	/// reloads the menu and notifies the opponent if the current game's state is 0. In an
	/// unfinished online game with state 0, it only notifies.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if( !paused )
		{
			// the game unpaused!
			if( SceneLoader.IsMainMenuLoaded() && (GlobalController.Instance.viewPath.Count > 0 && GlobalController.Instance.viewPath.Peek().type == ViewType.Lobby) )
			{
				this.FetchGamesList("const_FetchingYourGames");
			}
			else if( SceneLoader.IsGameLoaded() && GameController.Instance != null && GameController.IsOnlineGame() && GameController.Instance.IsGameOver() )
			{
				ReloadMenu(true);
				if( currentGame != null && currentGame.state == 0 )
				{
					NotifyOpponentToCheckMatch();
				}
			}
			else if( SceneLoader.IsGameLoaded() && GameController.Instance != null && GameController.IsOnlineGame() && currentGame != null && currentGame.state == 0 )
			{
				NotifyOpponentToCheckMatch();
			}
		}
	}
	
	/// <summary>
	/// Waits one frame, then schedules IM_Preferences to run every 30 seconds, with the first run
	/// after 30 seconds. The socket ping starts only when IsWSAvailable is true.
	/// </summary>
	IEnumerator StartPreferencesChecking ()
	{
		yield return null;

		instance.InvokeRepeating("IM_Preferences"
		                ,30f
		                ,30f
		                );
		
		if( IsWSAvailable ) instance.InitSocketPing();
	}

	/// <summary>
	/// A stored user id of 0 skips the call. The token is read before the one-frame wait, so the
	/// call uses the value from before that frame.
	/// </summary>
	IEnumerator CheckPreferences()
	{
		int _userId = PlayerPrefsExt.GetInt("user_id");
		if( _userId != 0 )
		{
			string _token = NetworkController.Token;
			
			yield return null;
			
			GetPreferencesIndex(_userId, _token);
		}
	}

	public void GetNews()
	{
		Request _webRequest;
		
		_webRequest = gameObject.AddComponent<Request>();
		_webRequest.ShowLoading();
		
		_webRequest.PostRequest<NewsResponse>( BASE_URL + METHOD_NOTIFICATIONS, OnGetNews, OnConnectionReceived);
	}

	/// <summary>
	/// Only code 200 is broadcast; the other listed codes and any unlisted code are dropped without
	/// effect.
	/// </summary>
	public void OnGetNews(NewsResponse response)
	{
		switch(response.Code)
		{
		case 200:
			Messenger.Broadcast<NewsResponse>("OnGetNews", response);
			break;
		case 304: break;
		case 401: break;
		case 418: break;
		case 500: break;
		}
	}
	
	public void BuyTapjoyStore()
	{
		Request _webRequest = CreateRequest();
		
		_webRequest.ShowLoading();
		
		_webRequest.PostRequest<PreferencesResponse>( BASE_URL + "shop/tapjoyunseen", OnBuyTapjoyStore, OnConnectionReceived);
	}

	void OnBuyTapjoyStore(PreferencesResponse response)
	{
		switch(response.Code)
		{
		case 200: break;
		case 304: break;
		case 401: break;
		case 418: break;
		case 500: break;
		}
	}
	
	/// <summary>
	/// The caller supplies the request. When not authenticated it returns without posting, leaving
	/// the request untouched. gameId is always sent as 0.
	/// </summary>
	public void UpdateAchievments(Request request)
	{
		if(!IsAuthenticated) 
		{
			return;
		}
		
		request.ShowLoading();
		
		request.SetField("gameId", 0);
		request.SetField("userId", PlayerPrefsExt.GetInt("user_id"));
		
		request.PostRequest<GameResponse>(BASE_URL + "achievement/update/", OnUpdateAchievments, OnConnectionReceived);
	}

	/// <summary>
	/// Code 200 broadcasts the response, code 500 only logs the code, and every other code is
	/// ignored.
	/// </summary>
	void OnUpdateAchievments(GameResponse response)
	{
		switch(response.Code)
		{
		case 200:
			Messenger.Broadcast<GameResponse>("OnUpdatedAchivments", response);
			break;
		case 500:
			DebugUtils.Log(response.Code);
			break;
		}
	}
	
	/// <summary>
	/// Shares the shop/wheel endpoint with GetWheelInfo. spin = 1 asks for a spin, while
	/// GetWheelInfo sends spin = 0 and routes the reply to OnEnterWheel instead.
	/// </summary>
	public void SpinWheelInfo()
	{
		Request _webRequest;
		
		_webRequest = CreateRequest();
		_webRequest.SetField("spin", 1);
		
		_webRequest.ShowLoading();
		
		_webRequest.PostRequest<WheelResponse>( BASE_URL + "shop/wheel", OnWheelSpin, OnConnectionReceived);
	}
	
	public void GetWheelInfo()
	{
		Request _webRequest;
		
		_webRequest = CreateRequest();
		_webRequest.SetField("spin", 0);
		
		_webRequest.ShowLoading();
		_webRequest.blockerMessage = "Entering";
		
		_webRequest.PostRequest<WheelResponse>( BASE_URL + "shop/wheel", OnEnterWheel, OnConnectionReceived);
	}

	/// <summary>
	/// Broadcasts whatever Code the response carries. Unlike OnEnterWheel, it calls no UnblockUI.
	/// </summary>
	void OnWheelSpin(WheelResponse response)
	{
		Messenger.Broadcast<WheelResponse>("OnWheelSpin", response);
	}

	void OnEnterWheel(WheelResponse response)
	{
		UnblockUI(response.request);
		
		Messenger.Broadcast<WheelResponse>("OnEnterWheel", response);
	}
	
	/// <summary>
	/// Returns false without sending while _requestCraft still refers to a live Request.
	/// UnityEngine.Object converts to false once destroyed, so the guard lifts when that component
	/// is gone.
	/// </summary>
	public bool CraftCard(ArrayList crafts)
	{
		if( _requestCraft ) return false;
		
		Request _webRequest = gameObject.AddComponent<Request>();
		BlockUI(_webRequest, "const_Crafting");
		_requestCraft = _webRequest;
		_webRequest.ShowLoading();
		
		_webRequest.SetField("products", MiniJsonExtensions.toJson(crafts));
		_webRequest.PostRequest<CraftResponse>(BASE_URL + METHOD_CRAFT_CARD, OnCraftCard, OnConnectionReceived);
		
		return true;
	}
	/// <summary>
	/// A 200 counts as success only if response.key matches a SKU in ExtraCardsConfig; otherwise
	/// the UI is unblocked with the error_CraftFailed toast and nothing is broadcast. On success
	/// the shop parses the summary before OnCardCrafted is sent, so listeners see the updated
	/// state. Code 500 also passes errorCode to UnblockUI; other codes pass only the message.
	/// </summary>
	void OnCraftCard(CraftResponse response)
	{
		string _toast = string.Empty;
		
		switch(response.Code)
		{
		case 200:
			if( ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(response.key) == null )
			{
				_toast = "error_CraftFailed";
				
				UnblockUI(response.request, _toast);
			}
			else
			{
				UnblockUI(response.request);
				
				ShopController.Instance.ParseSummary(response);
				
				Messenger.Broadcast<CraftResponse>("OnCardCrafted", response);
			}
			break;
		case 500:
			_toast = response.Message;
			
			UnblockUI(response.request, _toast, response.errorCode);
			break;
		default:
			_toast = response.Message;
			
			UnblockUI(response.request, _toast);
			break;
		}
	}
	
	/// <summary>
	/// Same single-flight guard as CraftCard, this time on _requestBlitz. It returns true only when
	/// a request was actually sent.
	/// </summary>
	public bool GetBlitz()
	{
		if( _requestBlitz ) return false;
		
		Request _webRequest = gameObject.AddComponent<Request>();
		BlockUI(_webRequest, "const_Loading");
		_requestBlitz = _webRequest;
		_webRequest.ShowLoading();
		
		_webRequest.PostRequest<BlitzIndexResponse>(BASE_URL + METHOD_BLITZ, OnGetBlitz, OnConnectionReceived);
		
		return true;
	}
	/// <summary>
	/// Codes 200 and 304 both unblock with an empty toast and broadcast response.blitz, under
	/// different event names. Any other code unblocks with the server message and error code.
	/// </summary>
	void OnGetBlitz (BlitzIndexResponse response)
	{
		string _toast = string.Empty;
		switch(response.Code)
		{
		case 200:
			UnblockUI(response.request, _toast);
			
			Messenger.Broadcast<GameReference>("OnBlitzIndex", response.blitz);
			
			break;
		case 304:
			UnblockUI(response.request, _toast);
			
			Messenger.Broadcast<GameReference>("OnBlitzIndexNotModified", response.blitz);
			break;
		default:
			_toast = response.Message;
			
			UnblockUI(response.request, _toast, response.errorCode);
			break;
		}
	}
	
	public void RejectBlitz(int gameId)
	{
		Request _webRequest = gameObject.AddComponent<Request>();
		_webRequest.ShowLoading();
		_webRequest.SetField("userId", PlayerPrefsExt.GetInt("user_id"));
		_webRequest.SetField("gameId", gameId);
		
		_webRequest.PostRequest<CommonResponse>(BASE_URL + "blitz/reject", OnRejectBlitz, OnConnectionReceived);
	}

	void OnRejectBlitz(CommonResponse response)
	{
		string _toast = string.Empty;
		switch(response.Code)
		{
		case 200:
			UnblockUI(response.request, _toast);
			
			break;
		default:
			_toast = response.Message;
			
			UnblockUI(response.request, _toast, response.errorCode);
			break;
		}
	}
	
	/// <summary>
	/// Always returns true. The caller's callbacks go straight to the request, so no Messenger
	/// event fires.
	/// </summary>
	public bool GetSocketStatus(Callback<SocketConfigResponse> okCallback, Callback<Request> errorCallback)
	{
		Request _webRequest = gameObject.AddComponent<Request>();
		_webRequest.ShowLoading();
		_webRequest.PostRequest<SocketConfigResponse>(BASE_URL + METHOD_SOCKET_PING, okCallback, errorCallback);
		
		return true;
	}

	/// <summary>
	/// Static, and does nothing when no instance exists. The type, message and trace sections are
	/// added only when non-empty. For type "NullReferenceException", an empty message and a trace,
	/// the text starts "Type:NullReferenceException", then a blank line, then "Trace:" on its own
	/// line. Scene details follow: game id, turn and both modes in a game scene, or the current tab
	/// in the main menu.
	/// </summary>
	public static void ReportException(string message, string stackTrace, string type)
	{
		if( instance == null ) return;

		var builder = new System.Text.StringBuilder();
		if( !string.IsNullOrEmpty(type) )
		{
			builder.Append("Type:").AppendLine(type).AppendLine();
		}
		
		if( !string.IsNullOrEmpty(message) )
		{
			builder.AppendLine("Message:").AppendLine(message).AppendLine();
		}
		
		if( !string.IsNullOrEmpty(stackTrace) )
		{
			builder.AppendLine("Trace:").AppendLine(stackTrace).AppendLine();
		}
		
		builder.AppendLine().AppendLine("Additional Info:");
		builder.AppendLine("-Scene:" + Application.loadedLevelName);
		if( SceneLoader.IsGameLoaded() )
		{
			builder.AppendLine("-ID:" + instance.Current.gameId);
			builder.AppendLine("-Turn:" + instance.Current.currentTurn);
			builder.AppendLine("-Mode:" + GameController.gameMode.ToString());
			builder.AppendLine("-Online Mode:" + GameController.onlineGameMode.ToString());
		}
		else if( SceneLoader.IsMainMenuLoaded() )
		{
			builder.AppendLine("-Tab:" + GlobalController.Instance.GetCurrentTabName());
		}
		
		var request = instance.gameObject.AddComponent<Request>();
		// The report is posted with null callbacks and logFailure off, so its reply or failure is
		// not handled here.
		request.logFailure = false;

		request.ShowLoading();

		// The report text is turned into UTF-8 bytes, then Base64, and sent as the single "data"
		// field.
		byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
		
		request.SetField("data", System.Convert.ToBase64String(bytesToEncode));
		
		request.PostRequest<CommonResponse>(NetworkController.BASE_URL + METHOD_REPORT_ERROR, (Callback<CommonResponse>)null, (Callback<Request>)null);
	}
	
	/// <summary>
	/// Closes any pending preferences-index request before signing in. The new request is stored in
	/// _requestPreferences and its reply goes to onAccount. Always returns true.
	/// </summary>
	public bool PostKongregateLogin(string id, string token, string data)
	{
		if( _requestPreferencesIndex )
			_requestPreferencesIndex.Close();
		
		Request _webRequest = gameObject.AddComponent<Request>();
		BlockUI(_webRequest, "const_SigningIn");
		_requestPreferences = _webRequest;
		_webRequest.ShowLoading();
		
		_webRequest.SetField("kongregate_id", id);
		_webRequest.SetField("oauth_token", token);
		_webRequest.SetField("kongregate_data", data);
		
		_webRequest.PostRequest<AuthResponse>(BASE_URL + METHOD_KONGREGATE, onAccount, OnConnectionReceived);
		
		return true;
	}

	/// <summary>
	/// With showLoading true, the request goes on a new standalone GameObject named "Request" as a
	/// GET. onSuccess is null-checked there, and a failure is forwarded to OnConnectionReceived
	/// with that request. Otherwise a POST from CreateRequest passes onSuccess directly.
	/// </summary>
	public void GetChallengesRewards(Callback<ChallengesRewardsResponse> onSuccess, bool showLoading)
	{
		if (showLoading) {
						Request _webRequest = new UnityEngine.GameObject ("Request").AddComponent<Request> ();
						_webRequest.GetRequest<ChallengesRewardsResponse> (NetworkController.BASE_URL + "mission/rewards", delegate(ChallengesRewardsResponse challangeResponse) {
								if (onSuccess != null) {
										onSuccess (challangeResponse);
								}
								
						}, (Callback)delegate {
								this.OnConnectionReceived (_webRequest);
						});
				} else {
						Request _webRequest = this.CreateRequest ();
						_webRequest.PostRequest<ChallengesRewardsResponse> (NetworkController.BASE_URL + "mission/rewards", onSuccess, OnConnectionReceived);
				}
	}

	#region in development
	public void SM_YourMove(Request request)
	{
		request.PostRequest<CommonResponse>( BASE_URL + METHOD_BLITZ_MOVE, OnYourMove, OnConnectionReceived);
	}

	void OnYourMove(CommonResponse response)
	{
	}

	/// <summary>
	/// Sends a one-entry map from campaign id to level, both as strings. For example, campaignId 7
	/// and level 3 give {"7":"3"} in the "compaign" field.
	/// </summary>
	public void scrapCard(int campaignId, int level)
	{
		Request _webRequest = CreateRequest();
		BlockUI(_webRequest, "const_Loading");
		
		_webRequest.ShowLoading();
		
		System.Collections.Generic.Dictionary<string,string> _list = new System.Collections.Generic.Dictionary<string,string>();
		_list[campaignId.ToString()] = level.ToString();
		
		_webRequest.SetField("compaign", MiniJSON.jsonEncode(_list));
		
		_webRequest.PostRequest<MissionsCompletedResponse>(BASE_URL + NetworkController.METHOD_MISSION_COMPLETED, CheckCompaignCompletedComplete, OnConnectionReceived);
	}
	
	/// <summary>
	/// Unblocks and broadcasts regardless of response.Code.
	/// </summary>
	void CheckCompaignCompletedComplete(MissionsCompletedResponse response)
	{
		UnblockUI(response.request);
		
		Messenger.Broadcast<MissionsCompletedResponse>("OnMissionsComplited", response);
	}
	#endregion

	public void PendingGetIndicators()
	{
		Request _webRequest;
		
		_webRequest = CreateRequest();
		
		_webRequest.ShowLoading();
		
		_webRequest.PostRequest<UserPendingResponse>( BASE_URL + "user/pending", OnPendingIndicators, OnConnectionReceived);
	}

	/// <summary>
	/// Only code 200 updates state. The notification count is what DeserializeNews returns for the
	/// news and secret, and the secret is handed on only after that. OnIndicatorsUpdate fires after
	/// all three counters are set, and the active-blitz event fires only when the reply carries a
	/// blitz.
	/// </summary>
	void OnPendingIndicators(UserPendingResponse response)
	{
		if(response.Code == 200)
		{
			Instance.TotalCountYourTurnGames = response.totalTurnGames;
			Instance.TotalCountYourFriendRequests = response.totalPendingFriends;
			
			Instance.TotalCountYourNotifications = News.Instance.DeserializeNews(response.news, response.secret);
			News.Instance.NotificationReadSecretKey(response.secret);
			
			Messenger.Broadcast("OnIndicatorsUpdate");
			
			if( response.blitz != null )
			{
				Messenger.Broadcast<GameReference>("OnUserHasActiveBlitz", response.blitz);
			}
		}
	}

	public void SM_OnFriends(PreferencesResponse response)
	{
		OnUpdateFriendsList(response);
	}

	#region Blitz

	static void DialogActivateBlitz()
	{
		Messenger.Broadcast("ShowTutorialPopup");
	}
	#endregion

	/// <summary>
	/// Runs the common failure handling first, then broadcasts AppUnblocked at most once, since the
	/// flag is set after the first broadcast.
	/// </summary>
	void OnAppUnblockServerError(Request request)
	{
		OnConnectionReceived(request);
		
		if( !IsAppUnblocked )
		{
			Messenger.Broadcast("AppUnblocked");
			_IsAppUnblocked = true;
		}
	}

	/// <summary>
	/// Closes the popup and retries with the stored credentials, then clears them. A second call
	/// without new credentials would therefore pass nulls to Login.
	/// </summary>
	void RetryLogin()
	{
		PopupStack.Instance.OnClose();
		
		Login(loginSourceEmail, loginSourcePassword);
		
		loginSourceEmail = null;
		loginSourcePassword = null;
	}

	void RetryGetBlitz()
	{
		GetBlitz();
	}

	/// <summary>
	/// Deletes and saves the friends leaderboard timestamp key before refreshing the list.
	/// </summary>
	void OnFriendsChanged(PreferencesResponse response)
	{
		PlayerPrefsExt.DeleteKey("lastupdate_leaderboards_Friends");
		PlayerPrefsExt.Save();
		
		OnUpdateFriendsList(response);
	}

	/// <summary>
	/// Common failure handling runs first, then listeners learn the send failed.
	/// </summary>
	void OnSendMessageError(Request request)
	{
		OnConnectionReceived(request);
		
		Messenger.Broadcast("SendMessageFail");
	}

	/// <summary>
	/// Same pattern as OnSendMessageError, but for the message index.
	/// </summary>
	void OnIndexMessagesError(Request request)
	{
		OnConnectionReceived(request);
		
		Messenger.Broadcast("IndexMessageFail");
	}
}
