/*
 * Drives the news popup: SM_ShowNews closes it when open and otherwise requests news, and the
 * OnGetNews broadcast fills and opens it. Clicking an item closes the popup, lowers the
 * notification count, and either reports the closed item to the server or, for items flagged un,
 * adds its id to a JSON list of seen ids kept in player prefs. DeserializeNews prunes that list to
 * ids still listed and subtracts the seen ones from the unread count. UpdatedAt keeps a numeric
 * stamp in player prefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Random = UnityEngine.Random;

public class News : MonoBehaviour
{
	public GameObject newsPopup;
	public SlidingPopup slidingPopup;

	public int UpdatedAt{
		set {
			PlayerPrefsExt.SetInt ("NewsUpdatedAt", value);
			PlayerPrefsExt.Save ();
		}
		
		get {
			int updatedAt = PlayerPrefsExt.GetInt ("NewsUpdatedAt", 0);
			// A stored 0 means no stamp yet, so the current Unix time in seconds is saved and then
			// read back and returned.
			if (updatedAt==0) {
				System.TimeSpan t = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1));
				UpdatedAt = (int)t.TotalSeconds;
				return UpdatedAt;
			}
			return updatedAt;
		}
	}

	private static News sharedInstance;
	public static News Instance {
		get { return sharedInstance; }
	}

	private void Awake ()
	{
        // Each Awake overwrites the static reference, so Instance points to the News that woke
        // most recently.
        sharedInstance = this;
	}

    public void OnEnable()
	{
        // The listener exists only while enabled, so a news reply arriving while disabled does not
        // open the popup.
        Messenger.AddListener<NewsResponse> ("OnGetNews", events_OnGetNews);
    }

    public void OnDisable()
	{
        Messenger.RemoveListener<NewsResponse> ("OnGetNews", events_OnGetNews);
    }

	#region Send Messages

    public void SM_ShowNews()
	{
		if (slidingPopup.isOpened) {
			SM_HidePopup ();
		} else {
			NetworkController.Instance.GetNews ();
		}
    }

    public void events_OnGetNews(NewsResponse news)
	{
		showPopup(news);
    }

    void showPopup(NewsResponse news)
	{
		newsPopup.GetComponent<NewsPopup> ().generateObjects (news);
		slidingPopup.OpenPopup();
    }

	void SM_HidePopup()
	{
		slidingPopup.SM_HidePopup ();
    }

	public void DoActionURLString(string actionData)
	{
		// Splits at the first colon only, so "url:a:b" keeps "a:b" as the argument; " View:Shop "
		// gives type "view" and args "Shop", which is lowercased to "shop". Text without a colon
		// is ignored.
		var actionParams = actionData.Trim().Split(new char[] {':'}, 2);
		
		if (actionParams.Length > 1) {
			
			var type = actionParams [0].ToLowerInvariant();
			var args = actionParams [1];

			switch (type) {
			
			case "view": GUIController.Instance.ShowScreen(args.ToLowerInvariant()); break;
			case "url": GameSettings.instance.OpenUrl(args); break;

			default: DebugUtils.LogError("Invalid action type: "+type); break;
			
			}
		}
	}

	public void onItemClick(NewsItem newsItem) {
		SM_HidePopup ();
		// The counter drops on every click, including items whose id is already in the seen list.
		NetworkController.Instance.TotalCountYourNotifications--;
		Messenger.Broadcast ("OnIndicatorsUpdate");

		if (!newsItem.un) {
			Request.CloseNews (newsItem.uid);
		} else {
			// Items flagged un are tracked only locally, and a duplicate id returns early, so the
			// list holds each id once.
			ArrayList seenNewsFromServer = (PlayerPrefsExt.GetString ("Seen News")).arrayListFromJson ();
			List<int> seenNews = seenNewsFromServer.asList<int> ();
			
			if (seenNews == null) {
				seenNews = new List<int> ();
			}
			
			if (seenNews.Contains (newsItem.uid)) {
				return;
			}
			
			seenNews.Add (newsItem.uid);
			PlayerPrefsExt.SetString ("Seen News", MiniJSON.jsonEncode (seenNews));
			PlayerPrefsExt.Save ();
		}
	}

	/// <summary>
	/// Reads the news ids of the pending reply: drops stored seen ids that are no longer listed and
	/// returns how many listed news are still unread.
	/// </summary>
	public int DeserializeNews(System.Collections.ArrayList news, int secret){
		// Pruning runs first so the count below compares against only those seen ids that are
		// still listed.
		ClearUnusedSeenNews(news);
		return GetActualNewsCount(news.Count, news);
	}

	/// <summary>
	/// Keeps the server's news stamp from the pending reply; it is sent with the next news request.
	/// </summary>
	public void NotificationReadSecretKey(int secret){
		UpdatedAt = secret;
	}

	/// <summary>
	/// z is the total listed; each stored seen id also found in ids lowers it by one. For example,
	/// z 5 with seen ids 3 and 9 and ids containing only 3 gives 4. With no stored list, z is
	/// returned unchanged.
	/// </summary>
	public int GetActualNewsCount(int z, System.Collections.ArrayList ids){
		
		ArrayList seenNewsFromServer = (PlayerPrefsExt.GetString ("Seen News")).arrayListFromJson ();
		List<int> seenNews = seenNewsFromServer.asList<int> ();
		
		if (seenNews == null) {
			return z;
		}
		
		int alreadyModified = 0;
		
		foreach(int newsId in seenNews) {
			if (ids.Contains(newsId)){
				alreadyModified++;
			}
		}

		return Mathf.Max (0, z - alreadyModified);
	}

	public void ClearUnusedSeenNews(System.Collections.ArrayList ids){

		ArrayList seenNewsFromServer = (PlayerPrefsExt.GetString ("Seen News")).arrayListFromJson ();
		List<int> seenNews = seenNewsFromServer.asList<int> ();
		
		if (seenNews == null) {
			return;
		}

		// Rewrites the stored list with only the ids still present, so seen entries for withdrawn
		// news stop counting against later replies.
		List<int> newsUsed = new List<int>();
			
		foreach(int newsId in seenNews) {
			if (ids.Contains(newsId)){
				newsUsed.Add(newsId);
			}
		}

		PlayerPrefsExt.SetString ("Seen News", MiniJSON.jsonEncode (newsUsed));
		PlayerPrefsExt.Save ();

	}
	#endregion

}
