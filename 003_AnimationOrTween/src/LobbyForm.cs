/*
 * Drives a lobby screen that lists the player's games and keeps that list refreshed. OnEnable
 * builds the list, asks the network controller for games and subscribes to Messenger events, and
 * OnDisable removes the same listeners. Update and SC_AutoRefresh form a timed refresh loop gated
 * by lobbyEnabled, and the refresh button can cut it short. CleanupUnseenLabel starts a tween
 * whose finish callback, SM_UpdateUnseenLabel, shows the next unseen game or hides the label.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class LobbyForm : MonoBehaviour
{
	public GameObject grid;

	public GameObject lobbyGamePrefab;

	public GameObject labelCurrent;

	public GameObject labelWaiting;

	public GameObject labelFinished;

	public GameObject labelRecentlyCompleted;

	public GameObject labelBored;

	public GameObject gamesList;

	public GameObject startFirstGame;

	public GameObject unseenGameLabel;

	public UIScrollBar scrollBar;

	public float gameInterval = 10f;

	public float titleInterval = 10f;

	public float labelHeight = 80f;

	public float gameHeight = 130f;

	public float gridHeight = 280f;

	public UITexture myAvatar;

	/// <summary>
	/// This is read from GameSettings.instance when the component is created, so GameSettings must
	/// exist by then.
	/// </summary>
	public float refreshTime = GameSettings.instance.autorefreshTime;

	/// <summary>
	/// While true, Update starts a new refresh coroutine; the coroutine clears it right away, so
	/// only one wait runs at a time.
	/// </summary>
	private bool lobbyEnabled = true;

	public GUIController main;

	public BetterList<GameReference> currentGames = new BetterList<GameReference>();

	public BetterList<GameReference> waitingGames = new BetterList<GameReference>();

	public BetterList<GameReference> finishedGames = new BetterList<GameReference>();

	public BetterList<GameReference> unseenGames = new BetterList<GameReference>();

	private BetterList<GameObject> gamesArray = new BetterList<GameObject>();

	private void OnEnable()
	{
		this.SM_BuildGamesList(true);
		this.lobbyEnabled = true;
		// If the first fetch request returns false while popups are open, the top popup is closed
		// and the fetch is tried once more.
		if (!this.SM_UpdateGames("const_FetchingYourGames") && PopupStack.popupsOpen)
		{
			PopupStack.Instance.OnClose();
			this.SM_UpdateGames("const_FetchingYourGames");
		}
		Messenger.AddListener<bool>("OnBuildGamesList", new Callback<bool>(this.SM_BuildGamesList));
		Messenger.AddListener("OnUpdateGamesList", new Callback(this.SM_UpdateGames));
		Messenger.AddListener("OnCleanupUnseen", new Callback(this.CleanupUnseenLabel));
		Messenger.AddListener("OnPreferences", new Callback(this.OnPreferences));
		Messenger.AddListener("OnLobbyChanged", new Callback(this.OnLobbyChanged));
		this.OnPreferences();
		// The interstitial is shown at most once while the static flag stays set, and never when
		// "ads_disable" is nonzero.
		if (!GUIController.showedIntersitialChartBoost && PlayerPrefsExt.GetInt("ads_disable", 0) == 0)
		{
			Chartboost.showInterstitial(null);
			GUIController.showedIntersitialChartBoost = true;
		}
		this.main.challengedUser = null;
	}

	private void Update()
	{
		if (this.lobbyEnabled)
		{
			// Starting the coroutine by name lets SM_ButtonResfreshClicked stop it with
			// StopCoroutine("SC_AutoRefresh").
			base.StartCoroutine("SC_AutoRefresh", string.Empty);
		}
	}

	/// <summary>
	/// Waits refreshTime seconds, fetches the games and then sets lobbyEnabled again, so the next
	/// Update schedules the following refresh.
	/// </summary>
	private IEnumerator SC_AutoRefresh(string msg)
	{
		this.lobbyEnabled = false;
		yield return new WaitForSeconds(this.refreshTime);
		this.SM_UpdateGames(msg);
		this.lobbyEnabled = true;
		yield break;
	}

	public bool SM_UpdateGames(string msg)
	{
		return NetworkController.Instance.FetchGamesList(msg);
	}

	private void DisableLabels()
	{
		this.labelCurrent.SetActive(false);
		this.labelWaiting.SetActive(false);
		this.labelFinished.SetActive(false);
		this.labelBored.SetActive(false);
		this.labelRecentlyCompleted.SetActive(false);
	}

	private void OnPreferences()
	{
		this.myAvatar.mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
		if (this.myAvatar.material == null)
		{
			Material material = new Material(this.myAvatar.shader);
			material.mainTexture = this.myAvatar.mainTexture;
			this.myAvatar.material = material;
		}
		this.myAvatar.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
	}

	private void OnDisable()
	{
		this.CancelInvoke();
		if (this.scrollBar)
		{
			this.scrollBar.alpha = 0f;
		}
		// The new delegate instances are equal to the ones added, because delegates compare by
		// target and method, so removal matches the OnEnable subscriptions.
		Messenger.RemoveListener<bool>("OnBuildGamesList", new Callback<bool>(this.SM_BuildGamesList));
		Messenger.RemoveListener("OnUpdateGamesList", new Callback(this.SM_UpdateGames));
		Messenger.RemoveListener("OnCleanupUnseen", new Callback(this.CleanupUnseenLabel));
		Messenger.RemoveListener("OnPreferences", new Callback(this.OnPreferences));
		Messenger.RemoveListener("OnLobbyChanged", new Callback(this.OnLobbyChanged));
	}

	private void OnLobbyChanged()
	{
	}

	/// <summary>
	/// Grows the label to 1.1 scale over 0.5 s while fading every visible child widget to alpha 0
	/// over 0.3 s. When the scale tween ends, it calls SM_UpdateUnseenLabel on this object by name.
	/// </summary>
	public void CleanupUnseenLabel()
	{
		TweenScale tweenScale = TweenScale.Begin(this.unseenGameLabel, 0.5f, new Vector3(1.1f, 1.1f, 1f));
		tweenScale.eventReceiver = base.gameObject;
		tweenScale.callWhenFinished = "SM_UpdateUnseenLabel";
		UIWidget[] componentsInChildren = this.unseenGameLabel.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UIWidget uIWidget = componentsInChildren[i];
			if (uIWidget.color.a != 0f)
			{
				Color color = uIWidget.color;
				color.a = 0f;
				TweenColor.Begin(uIWidget.gameObject, 0.3f, color);
			}
		}
	}

	/// <summary>
	/// The scale reset undoes the 1.1 growth. If unseen games remain, the widgets are faded back in
	/// and the first one is loaded; otherwise alpha is restored directly, the label is hidden and
	/// the scroll view is reset.
	/// </summary>
	public void SM_UpdateUnseenLabel()
	{
		this.unseenGameLabel.transform.localScale = new Vector3(1f, 1f, 1f);
		if (this.unseenGames.size > 0)
		{
			UIWidget[] componentsInChildren = this.unseenGameLabel.GetComponentsInChildren<UIWidget>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				UIWidget uIWidget = componentsInChildren[i];
				Color color = uIWidget.color;
				color.a = 1f;
				TweenColor.Begin(uIWidget.gameObject, 0.01f, color);
			}
			this.unseenGameLabel.GetComponent<LobbyUnseenGame>().game = this.unseenGames[0];
			this.unseenGameLabel.GetComponent<LobbyUnseenGame>().Load();
			return;
		}
		UIWidget[] componentsInChildren2 = this.unseenGameLabel.GetComponentsInChildren<UIWidget>();
		for (int j = 0; j < componentsInChildren2.Length; j++)
		{
			UIWidget uIWidget2 = componentsInChildren2[j];
			Color color2 = uIWidget2.color;
			color2.a = 1f;
			uIWidget2.color = color2;
		}
		this.unseenGameLabel.SetActive(false);
		this.SM_ResetPosition();
	}

	/// <summary>
	/// Stopping the pending coroutine and setting the flag again means an immediate fetch replaces
	/// the wait, and Update schedules a fresh cycle.
	/// </summary>
	public void SM_ButtonResfreshClicked()
	{
		base.StopCoroutine("SC_AutoRefresh");
		this.lobbyEnabled = true;
		this.SM_UpdateGames("const_FetchingYourGames");
	}

	public void SM_ButtonNewGame()
	{
		this.main.accepted = null;
		this.main.SM_ShowSetupForm();
	}

	public void SM_ButonChallenge()
	{
		this.main.accepted = null;
		this.main.SM_ShowChallengeForm();
	}

	/// <summary>
	/// The game is assigned before Load so the row renders that game. The position is set after
	/// parenting, so pos is relative to the grid.
	/// </summary>
	public void CreateGameRow(GameReference game, Vector3 pos)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(this.lobbyGamePrefab) as GameObject;
		gameObject.GetComponent<LobbyGame>().game = game;
		gameObject.GetComponent<LobbyGame>().Load();
		gameObject.transform.parent = this.grid.transform;
		gameObject.transform.localPosition = pos;
		this.gamesArray.Add(gameObject);
	}

	/// <summary>
	/// This overload is the "OnUpdateGamesList" handler. It only reloads rows that already exist
	/// and sends no network request.
	/// </summary>
	private void SM_UpdateGames()
	{
		if (this.gamesArray.size > 0)
		{
			for (int i = 0; i < this.gamesArray.size; i++)
			{
				this.gamesArray[i].GetComponent<LobbyGame>().Load();
			}
		}
	}

	public void SM_ResetPosition()
	{
		// The scroll view is reset only when the grid's parent has a ResetPosition component that
		// reports Started.
		if (this.grid.transform.parent.GetComponent<ResetPosition>() != null && this.grid.transform.parent.GetComponent<ResetPosition>().Started)
		{
			this.grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}
	}
}
