/*
 * Runs the pre-game setup screen: it builds one selectable card per configured team in a grid,
 * restores the last team, ranked/casual and quick/standard choices, and shows the player's and the
 * opponent's avatar and stats. Each time the component is enabled it subscribes to two messenger
 * events and rebuilds the team cards, except when returning from the extra-cards view, where the
 * existing cards are kept. It then applies the mode toggles and refreshes the info panels. When
 * disabled it unsubscribes and saves the current team id, typeGame and typeDeck to prefs, which
 * the next enable reads back. Tooltips are shown and hidden by scaling them with TweenScale, with
 * automatic hiding scheduled through Invoke.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetupForm : MonoBehaviour
{
	/// <summary>
	/// Parent of the instantiated team cards; its UICenterOnChild is used to center the selected
	/// card and is handed to each card as its joystick.
	/// </summary>
	public UIGrid grid;
	public UIToggle casualToggle;
	public GameObject casualBackground;
	public UILabel casualLabel;
	public UIToggle rankedToggle;
	public GameObject rankedBackground;
	public UILabel rankedLabel;
	public UIToggle quickToggle;
	public UIToggle standardToggle;
	public GameObject quickBackground;
	public GameObject standardBackground;
	public UILabel quickLabel;
	public UILabel standardLabel;
	public UILabel currentTeamNameLabel;

	/// <summary>
	/// 1 means ranked and 0 casual; set by SM_TypeGameChanged or from an accepted challenge, saved
	/// as LastSetupRanked and passed to SetCurrentGameType. typeDeck below uses 1 for quick and 0
	/// for standard in the same way.
	/// </summary>
	private int typeGame = 0;
	private int typeDeck = 0;
	/// <summary>
	/// Cards in the same order as the TeamsConfig teams, so a card's index in this list is also its
	/// team's index in TeamsConfig.Instance.teams.
	/// </summary>
	private List<GameObject> teamPrefabsGo = new List<GameObject>();

	public GameObject tooltipCasual;
	public GameObject tooltipRanked;
	public GameObject tooltipStandard;
	public GameObject tooltipQuick;
	
	/// <summary>
	/// Last owned team selected; set in OnEnable when an owned team matches the saved id, and in
	/// SM_TeamSelect.
	/// </summary>
	private TeamConfig currentTeamConfig;

	public GUIController GuiController;
	public SlidingPopup slidingPopup;
	public UIInput nickName;

	public GameObject radioButtonsContainerRanked;
	public GameObject radioButtonsContainerQuick;

	public GameObject rankedSelected;
	public GameObject casualSelected;
	public GameObject quickSelected;
	public GameObject standardSelected;

	public UILabel nicknameMine;
	public UILabel winsMine;
	public UILabel losesMine;
	public UITexture avatarMine;
	public UISprite rankMine;

	public UILabel nicknameOpponent;
	public UILabel winsOpponent;
	public UILabel losesOpponent;
	public UITexture avatarOpponent;
	public UISprite rankOpponent;
	public GameObject opponentStatsContainer;

	/// <summary>
	/// Toggle of the last owned card picked through SM_TeamSelect; OnEnable uses a local variable
	/// of the same name, so only SM_TeamSelect assigns this field.
	/// </summary>
	private UIToggle uiToggle;
	
	public void OnEnable()
	{
		// Subscribed on every enable and removed in OnDisable, so the listener pairs stay
		// balanced.
		Messenger.AddListener("OnBlitzCanceled", OnBlitzCanceled);
		Messenger.AddListener("OnSetupFormShow", OnSetupFormShow);

		// Coming back from the ExtraCards view with cards already built keeps the existing cards
		// and selection and only rebinds each card's joystick; prefs are not reapplied and
		// UpdateInfo is not called.
		if (GuiController.ViewBeforeBack != null && 
			GuiController.ViewBeforeBack.type == ViewType.ExtraCards && 
			teamPrefabsGo.Count > 0)
		{
			foreach (GameObject teamPrefab in teamPrefabsGo)
			{
				teamPrefab.GetComponent<TeamSetupPrefab>().SetJoystick(grid.GetComponent<UICenterOnChild>());	
			}
			return;
		}

		// Cards are unparented before Destroy because Unity destroys them at the end of the frame,
		// and the grid would otherwise still lay them out in the Reposition below.
		foreach (GameObject teamPrefab in teamPrefabsGo)
		{
			teamPrefab.transform.parent = null;
			Destroy(teamPrefab);
		}	
		
		teamPrefabsGo = new List<GameObject>();
		
		var countTeams = TeamsConfig.Instance.GetCountTeams();
		var cTeams = TeamsConfig.Instance.GetTeams();
		var numberTeamDefoult = TeamsConfig.Instance.GetNumberDefaultTeam();

		var found = false;

		// A teamId of -1 means no saved team, so the first owned team is taken; the defaults are
		// casual (ranked 0) and quick (quick 1).
		var teamId = PlayerPrefsExt.GetInt("LastSetupTeamId", -1);
		var ranked = PlayerPrefsExt.GetInt("LastSetupRanked", 0);
		var quick = PlayerPrefsExt.GetInt("LastSetupQuick", 1);
		
		// optionCanBeNone is switched on only while the values are assigned, so a toggle can be
		// set to false directly. It is switched off again afterwards so the user cannot leave a
		// pair with nothing selected.
		casualToggle.optionCanBeNone = true;
		rankedToggle.optionCanBeNone = true;
		quickToggle.optionCanBeNone = true;
		standardToggle.optionCanBeNone = true;
		
		casualToggle.value = ranked == 0;
		rankedToggle.value = ranked == 1;
		quickToggle.value = quick == 1;
		standardToggle.value = quick == 0;

		casualToggle.optionCanBeNone = false;
		rankedToggle.optionCanBeNone = false;
		quickToggle.optionCanBeNone = false;
		standardToggle.optionCanBeNone = false;

		GameObject buf = null;
		var countPurchased = 0;
		
		// For each team, a card is instantiated under the grid at its local origin and initialised
		// with that team. The card gets a group-1 toggle that uses its "glow" sprite as the active
		// sprite and calls SM_TeamSelect on change.
		for (var i = 0; i < countTeams; i++)
		{
			var tpgo = (GameObject) Instantiate(ResourcesHelper.Load("HUD/TeamSetupPrefab", typeof (GameObject)) as GameObject);
			tpgo.transform.parent = grid.transform;
			tpgo.transform.localPosition = Vector3.zero;
			
			tpgo.GetComponent<TeamSetupPrefab>().Init(cTeams[i]);

			var uiToggle = tpgo.AddComponent<UIToggle>();
			uiToggle.activeSprite = tpgo.transform.FindChild("glow").GetComponent<UISprite>();
			uiToggle.group = 1;
			EventDelegate.Add(uiToggle.onChange, SM_TeamSelect);

			// Only the first owned team that matches is selected. With a saved id of 5 and teams A
			// (id 3, owned) and B (id 5, owned), A is unchecked because 3 ≠ 5 and B is checked. If
			// B were not owned, no card would be checked and currentTeamConfig would keep its
			// previous value.
			if (!found && ShopController.Instance.AlreadyOwned(cTeams[i].sku))
			{
				if (teamId == -1 || teamId == cTeams[i].Id)
				{
					currentTeamConfig = cTeams[i];
					uiToggle.value = true;
					found = true;
					buf = tpgo;
				}
				else
				{
					uiToggle.value = false;
				}
			}
			else
			{
				uiToggle.value = false;
			}
			
			teamPrefabsGo.Add(tpgo);
			
			if (ShopController.Instance.AlreadyOwned(cTeams[i].sku))
			{
				countPurchased++;
			}
		}
		
		// Once the grid has laid out its children, the view centers on the selected card; the
		// lambda captures buf.
		if (buf != null)
		{
			grid.onReposition = () => grid.GetComponent<UICenterOnChild>().CenterOn(buf.transform);
		}

		// The onReposition callback set above runs after this layout.
		grid.Reposition();
		
		// Called after the prefs were applied, so values from an accepted challenge override them.
		OnSetupFormShow();

		UpdateInfo();
	}

	void Start () {
	
	}

	void OnSetupFormShow()
	{
		// An accepted challenge with a whiteUserUID fixes the mode. The unchosen options are
		// disabled with their labels at 0.3 alpha, and typeGame and typeDeck are taken straight
		// from the challenge.
		if (GuiController.accepted != null && GuiController.accepted.whiteUserUID != null)
		{
			casualToggle.value = !GuiController.accepted.isRanked;
			rankedToggle.value = GuiController.accepted.isRanked;
			quickToggle.value = GuiController.accepted.isQuickmatch;
			standardToggle.value = !GuiController.accepted.isQuickmatch;

			ChangeToggleStatus(quickToggle.transform, GuiController.accepted.isQuickmatch);
			ChangeToggleStatus(standardToggle.transform, !GuiController.accepted.isQuickmatch);

			ChangeToggleStatus(casualToggle.transform, !GuiController.accepted.isRanked);
			ChangeToggleStatus(rankedToggle.transform, GuiController.accepted.isRanked);
			
			rankedToggle.transform.FindChild("Bg").gameObject.SetActive(GuiController.accepted.isRanked);
			casualToggle.transform.FindChild("Bg").gameObject.SetActive(!GuiController.accepted.isRanked);

			quickToggle.transform.FindChild("Bg").gameObject.SetActive(GuiController.accepted.isQuickmatch);
			standardToggle.transform.FindChild("Bg").gameObject.SetActive(!GuiController.accepted.isQuickmatch);
			
			// The chosen option's label gets the warm highlight color; the other label is dimmed.
			rankedLabel.color = GuiController.accepted.isRanked ? new Color(1f, 0.934f, 0.738f) : new Color(1, 1, 1, .3f);	
			casualLabel.color = !GuiController.accepted.isRanked ? new Color(1f, 0.934f, 0.738f) : new Color(1, 1, 1, .3f);

			quickLabel.color = GuiController.accepted.isQuickmatch ? new Color(1f, 0.934f, 0.738f) : new Color(1, 1, 1, .3f);
			standardLabel.color = !GuiController.accepted.isQuickmatch ? new Color(1f, 0.934f, 0.738f) : new Color(1, 1, 1, .3f);

			typeDeck = GuiController.accepted.isQuickmatch ? 1 : 0;
			typeGame = GuiController.accepted.isRanked ? 1 : 0;
		}
		else
		{
			// Without a challenge, all four toggles stay clickable and the unselected labels are
			// plain white rather than dimmed. typeGame and typeDeck are not changed in this
			// branch.
			var filterValueRanked = PlayerPrefsExt.GetInt("LastSetupRanked", 0);
			var filterValueQuick = PlayerPrefsExt.GetInt("LastSetupQuick", 1);

			casualToggle.value = filterValueRanked == 0;
			rankedToggle.value = filterValueRanked == 1;
			quickToggle.value = filterValueQuick == 1;
			standardToggle.value = filterValueQuick == 0;
						
			ChangeToggleStatus(quickToggle.transform, true);
			ChangeToggleStatus(standardToggle.transform, true);
			
			ChangeToggleStatus(casualToggle.transform, true);
			ChangeToggleStatus(rankedToggle.transform, true);
			
			rankedLabel.color = filterValueRanked == 1 ? new Color(1f, 0.934f, 0.738f) : new Color(1, 1, 1);	
			casualLabel.color = filterValueRanked == 0 ? new Color(1f, 0.934f, 0.738f) : new Color(1, 1, 1);

			quickLabel.color = filterValueQuick == 1 ? new Color(1f, 0.934f, 0.738f) : new Color(1, 1, 1);
			standardLabel.color = filterValueQuick == 0 ? new Color(1f, 0.934f, 0.738f) : new Color(1, 1, 1);
		}
	}

	/// <summary>
	/// Expects the transform to have a Collider and an "Icon" child with a UISprite. Disabling the
	/// collider makes the toggle ignore clicks, and the icon alpha drops to 0.3 to show that.
	/// </summary>
	public void ChangeToggleStatus(Transform tr, bool status)
	{
		tr.GetComponent<Collider>().enabled = status;
		var img = tr.FindChild("Icon").GetComponent<UISprite>();
		img.alpha = status ? 1f : .3f;
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("OnBlitzCanceled", OnBlitzCanceled);
		Messenger.RemoveListener("OnSetupFormShow", OnSetupFormShow);
		
		// These three values are what OnEnable and OnSetupFormShow read back as LastSetupTeamId,
		// LastSetupRanked and LastSetupQuick.
		PlayerPrefsExt.SetInt("LastSetupTeamId", currentTeamConfig.Id);
		PlayerPrefsExt.SetInt("LastSetupRanked", typeGame);
		PlayerPrefsExt.SetInt("LastSetupQuick", typeDeck);
		PlayerPrefsExt.Save();
	}

	void SM_TeamSelect()
	{
		// This is the index of the first card whose toggle is on; it is -1 when none is on, and
		// then InRange fails and nothing changes.
		var selectedGameObjectIndex = teamPrefabsGo.FindIndex(t => t.GetComponent<UIToggle>().value);	
		
		if (selectedGameObjectIndex.InRange(0, teamPrefabsGo.Count - 1))
		{
			var teamConfig = TeamsConfig.Instance.teams[selectedGameObjectIndex];
			
			// An unowned team cannot become current. The previous owned card's toggle is checked
			// again, which takes the group selection back, and the product info for the unowned
			// team is shown instead.
			if (ShopController.Instance.AlreadyOwned(teamConfig.sku))
			{
				currentTeamNameLabel.text = teamConfig.localizationKey.Localize();
				uiToggle = teamPrefabsGo[selectedGameObjectIndex].GetComponent<UIToggle>();
				currentTeamConfig = teamConfig;
			}
			else
			{
				uiToggle.value = true;
				SM_ShowTeamInfo(teamConfig);
			}
		}
	}

	/// <summary>
	/// Both checks run independently, and whichever toggle is on sets typeGame. During an accepted
	/// challenge the other label stays at 0.3 alpha, matching its disabled state.
	/// </summary>
	public void SM_TypeGameChanged()
	{
		if (rankedToggle.value)
		{
			rankedLabel.color = new Color(1f, 0.934f, 0.738f);

			if (GuiController.accepted != null && GuiController.accepted.whiteUserUID!=null)
			{
				casualLabel.color = new Color(1, 1, 1, .3f);	
			}
			else
			{
				casualLabel.color = new Color(1, 1, 1);	
			}
			
			rankedToggle.transform.FindChild("Bg").gameObject.SetActive(true);
			casualToggle.transform.FindChild("Bg").gameObject.SetActive(false);
			typeGame = 1;
		}
		if (casualToggle.value)
		{
			casualLabel.color = new Color(1f, 0.934f, 0.738f);
			if (GuiController.accepted != null && GuiController.accepted.whiteUserUID!=null)
			{
				rankedLabel.color = new Color(1, 1, 1, .3f);	
			}
			else
			{
				rankedLabel.color = new Color(1, 1, 1);	
			}
			
			rankedToggle.transform.FindChild("Bg").gameObject.SetActive(false);
			casualToggle.transform.FindChild("Bg").gameObject.SetActive(true);
			typeGame = 0;
		}
	}

	/// <summary>
	/// Mirrors SM_TypeGameChanged for the quick/standard pair and sets typeDeck to 1 for quick or 0
	/// for standard.
	/// </summary>
	public void SM_TypeDeckChanged()
	{
		if (quickToggle.value)
		{
			quickLabel.color = new Color(1f, 0.934f, 0.738f);
			if (GuiController.accepted != null && GuiController.accepted.whiteUserUID != null)
			{
				standardLabel.color = new Color(1, 1, 1, .3f);	
			}
			else
			{
				standardLabel.color = new Color(1, 1, 1);	
			}
			
			quickToggle.transform.FindChild("Bg").gameObject.SetActive(true);
			standardToggle.transform.FindChild("Bg").gameObject.SetActive(false);
			typeDeck = 1;
		}
		if (standardToggle.value)
		{
			standardLabel.color = new Color(1f, 0.934f, 0.738f);
			if (GuiController.accepted != null && GuiController.accepted.whiteUserUID != null)
			{
				quickLabel.color = new Color(1, 1, 1, .3f);
			}
			else
			{
				quickLabel.color = new Color(1, 1, 1);	
			}
			
			quickToggle.transform.FindChild("Bg").gameObject.SetActive(false);
			standardToggle.transform.FindChild("Bg").gameObject.SetActive(true);
			typeDeck = 0;
		}
	}

	/// <summary>
	/// Each of the four click handlers cancels every pending auto-hide and hides the other three
	/// tooltips at once. It then grows its own tooltip over 0.1 s and schedules that tooltip's hide
	/// after 3 s. For example, clicking Casual and then Ranked within 3 s cancels the casual timer,
	/// hides casual immediately and shows ranked for a fresh 3 s.
	/// </summary>
	void SM_CasualClick()
	{
		CancelInvoke("IM_DeactivateRankedTooltip");
		CancelInvoke("IM_DeactivateCasualTooltip");
		CancelInvoke("IM_DeactivateQuickTooltip");
		CancelInvoke("IM_DeactivateStandardTooltip");
		IM_DeactivateRankedTooltip();
		IM_DeactivateQuickTooltip();
		IM_DeactivateStandardTooltip();
		TweenScale.Begin(tooltipCasual, 0.1f, Vector3.one);
		Invoke("IM_DeactivateCasualTooltip", 3f);
	}

	void SM_RankedClick()
	{
		CancelInvoke("IM_DeactivateRankedTooltip");
		CancelInvoke("IM_DeactivateCasualTooltip");
		CancelInvoke("IM_DeactivateQuickTooltip");
		CancelInvoke("IM_DeactivateStandardTooltip");
		IM_DeactivateCasualTooltip();
		IM_DeactivateQuickTooltip();
		IM_DeactivateStandardTooltip();
		TweenScale.Begin(tooltipRanked, 0.1f, Vector3.one);
		Invoke("IM_DeactivateRankedTooltip", 3f);
	}
	
	void SM_StandardClick()
	{
		CancelInvoke("IM_DeactivateRankedTooltip");
		CancelInvoke("IM_DeactivateCasualTooltip");
		CancelInvoke("IM_DeactivateQuickTooltip");
		CancelInvoke("IM_DeactivateStandardTooltip");
		IM_DeactivateRankedTooltip();
		IM_DeactivateQuickTooltip();
		IM_DeactivateCasualTooltip();
		TweenScale.Begin(tooltipStandard, 0.1f, Vector3.one);
		Invoke("IM_DeactivateStandardTooltip", 3f);
	}

	void SM_QuickClick()
	{
		CancelInvoke("IM_DeactivateRankedTooltip");
		CancelInvoke("IM_DeactivateCasualTooltip");
		CancelInvoke("IM_DeactivateQuickTooltip");
		CancelInvoke("IM_DeactivateStandardTooltip");
		IM_DeactivateRankedTooltip();
		IM_DeactivateCasualTooltip();
		IM_DeactivateStandardTooltip();
		TweenScale.Begin(tooltipQuick, 0.1f, Vector3.one);
		Invoke("IM_DeactivateQuickTooltip", 3f);
	}
	
	/// <summary>
	/// Clicking a tooltip cancels every pending auto-hide and hides only that tooltip; the Debug
	/// warning names which one.
	/// </summary>
	public void OnCasualTooltipClickEvent()
	{
		Debug.LogWarning("deactCasual");
		CancelInvoke("IM_DeactivateCasualTooltip");
		CancelInvoke("IM_DeactivateRankedTooltip");
		CancelInvoke("IM_DeactivateQuickTooltip");
		CancelInvoke("IM_DeactivateStandardTooltip");
		IM_DeactivateCasualTooltip();
	}

	public void OnRankedTooltipClickEvent()
	{
		Debug.LogWarning("deactRanked");
		CancelInvoke("IM_DeactivateCasualTooltip");
		CancelInvoke("IM_DeactivateRankedTooltip");
		CancelInvoke("IM_DeactivateQuickTooltip");
		CancelInvoke("IM_DeactivateStandardTooltip");
		IM_DeactivateRankedTooltip();
	}
	
	public void OnQuickTooltipClickEvent()
	{
		Debug.LogWarning("deactQuick");
		CancelInvoke("IM_DeactivateCasualTooltip");
		CancelInvoke("IM_DeactivateRankedTooltip");
		CancelInvoke("IM_DeactivateQuickTooltip");
		CancelInvoke("IM_DeactivateStandardTooltip");
		IM_DeactivateQuickTooltip();
	}

	public void OnStandardTooltipClickEvent()
	{
		Debug.LogWarning("deactStandard");
		CancelInvoke("IM_DeactivateCasualTooltip");
		CancelInvoke("IM_DeactivateRankedTooltip");
		CancelInvoke("IM_DeactivateQuickTooltip");
		CancelInvoke("IM_DeactivateStandardTooltip");
		IM_DeactivateStandardTooltip();
	}
	
	/// <summary>
	/// Hiding tweens the tooltip over 0.1 s to a tiny non-zero scale instead of deactivating it, so
	/// a later TweenScale can grow it back.
	/// </summary>
	void IM_DeactivateRankedTooltip()
	{
		TweenScale.Begin(tooltipRanked, 0.1f, new Vector3(0.0001f, 0.0001f, 0.0001f));
	}

	void IM_DeactivateCasualTooltip()
	{
		TweenScale.Begin(tooltipCasual, 0.1f, new Vector3(0.0001f, 0.0001f, 0.0001f));
	}
	
	void IM_DeactivateQuickTooltip()
	{
		TweenScale.Begin(tooltipQuick, 0.1f, new Vector3(0.0001f, 0.0001f, 0.0001f));
	}
	
	void IM_DeactivateStandardTooltip()
	{
		TweenScale.Begin(tooltipStandard, 0.1f, new Vector3(0.0001f, 0.0001f, 0.0001f));
	}
	
	/// <summary>
	/// A material is created for the own avatar only when it has none, and it is tinted with the
	/// TEAM_1 color. The rank sprite name is built from the saved rank, so rank 3 gives
	/// "rank_small_3".
	/// </summary>
	void UpdateInfo()
	{		
		avatarMine.mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
		
		if (avatarMine.material == null)
		{
			var mat = new Material(avatarMine.shader);
			mat.mainTexture = avatarMine.mainTexture;
			avatarMine.material = mat;
		}
		avatarMine.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));

		nicknameMine.text = NicknamesController.GetMainPlayerNickname();
		winsMine.text = PlayerPrefsExt.GetInt("games_won").ToString();
		losesMine.text = PlayerPrefsExt.GetInt("games_lost").ToString();							
		rankMine.spriteName = "rank_small_" + PlayerPrefsExt.GetInt("rank");
		
		var wantToPlayUser = GuiController.challengedUser;

		// With no challenged user, hot seat shows the current avatar tinted with the TEAM_2 color,
		// and other modes show the avatar for UID -1. The opponent gets the localized unknown
		// name, zero stats and rank 0, and the stats container is hidden.
		if (wantToPlayUser == null)
		{
			if (GameController.gameMode == GameMode.HotSeat)
			{
				avatarOpponent.mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
				avatarOpponent.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_2));
			}
			else
			{
				avatarOpponent.mainTexture = AvatarsConfig.instance.GetAvatarByUID(-1).SpriteLoader;
			}
			

			nicknameOpponent.text = "const_Unknown".Localize();
			winsOpponent.text = "0";
			losesOpponent.text = "0";							
			rankOpponent.spriteName = "rank_small_0";
			opponentStatsContainer.SetActive(false);
		}
		else
		{
			avatarOpponent.mainTexture = AvatarsConfig.instance.GetAvatarByUID(wantToPlayUser.avatarId).SpriteLoader;
			// A configured color of white counts as no custom color, so the TEAM_2 team color from
			// TeamColorsConfig is used instead.
			var enemyColor = TeamColorsConfig.Instance.GetTeamColorByUID(wantToPlayUser.colorHost);

			// The material is created before SetColor below, because a UITexture may not have one
			// yet.
			if (avatarOpponent.material == null)
			{
				var mat = new Material(avatarOpponent.shader);
				mat.mainTexture = avatarOpponent.mainTexture;
				avatarOpponent.material = mat;
			}

			if (enemyColor != Color.white)
			{
				avatarOpponent.material.SetColor("_TeamColor", enemyColor);
			}
			else
			{
				avatarOpponent.material.SetColor("_TeamColor", (Color) TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).teamColor);
			}

			opponentStatsContainer.SetActive(true);
			nicknameOpponent.text = wantToPlayUser.Name;
			winsOpponent.text = wantToPlayUser.wins.ToString();
			losesOpponent.text = wantToPlayUser.losses.ToString();
			rankOpponent.spriteName = "rank_small_" + wantToPlayUser.rank;
		}
	}

	public void SM_ShowCurrentTeamInfo()
	{
		SM_ShowTeamInfo(currentTeamConfig);
	}

	public void SM_ShowTeamInfo(TeamConfig conf)
	{		
		Messenger.Broadcast("UpdateProductInfoForm", (BaseProductConfig) conf);
	}
	
	/// <summary>
	/// Moving on requires an owned current team. Hot seat stores the team id and the typed nickname
	/// in HotSeatController, and other modes pass the team, game type and deck type to
	/// GuiController. Both paths then open the ExtraCards form, which makes the next OnEnable take
	/// its early branch.
	/// </summary>
	public void SM_NextGame()
	{
		if (ShopController.Instance.AlreadyOwned(currentTeamConfig.sku))
		{
			if (GameController.gameMode == GameMode.HotSeat)
			{
				HotSeatController.Instance.SetTeamId(currentTeamConfig.Id);	
				HotSeatController.Instance.SetName(nickName.value);
			}
			else
			{
				GuiController.SetCurrentTeamId(currentTeamConfig.Id);
				GuiController.SetCurrentGameType(typeGame);
				GuiController.SetCurrentDeckType(typeDeck);
			}
			GuiController.ShowExtraCardsForm();
		}
		else
		{
			SM_ShowCurrentTeamInfo();
		}
	}

	/// <summary>
	/// Hot seat goes back to the splash screen. Online, the challenged user is cleared first. In
	/// Blitz, an accepted challenge is cancelled through the network, and without one the Blitz
	/// view is shown; any other online mode returns to the lobby.
	/// </summary>
	public void SM_ButtonCancelClicked()
	{
		if (GameController.gameMode == GameMode.HotSeat)
		{
			GuiController.ShowSplash();
		}
		else
		{
			GuiController.challengedUser = null;
			if (GUIController.onlineGameMode == OnlineGameMode.Blitz)
			{
				if (GuiController.accepted != null && GuiController.accepted.whiteUserUID != null)
				{
					NetworkController.Instance.CancelLobbyGame(GuiController.accepted);
				}
				else
				{
					GuiController.SM_ShowBlitz();	
				}
			}
			else
			{
				GuiController.SM_ShowLobby();	
			}
		}
	}

	/// <summary>
	/// On hover the opposite tooltip is hidden and this one grows after a 0.3 s delay; pending
	/// Invoke timers are left untouched, and hover-out only hides its own tooltip.
	/// </summary>
	public void OnCasualHoverEvent()
	{
		IM_DeactivateRankedTooltip();
		TweenScale.Begin(tooltipCasual, 0.1f, Vector3.one).delay = 0.3f;
	}

	public void OnRankedHoverEvent()
	{
		IM_DeactivateCasualTooltip();
		TweenScale.Begin(tooltipRanked, 0.1f, Vector3.one).delay = 0.3f;
	}

	public void OnCasualHoverOutEvent()
	{
		IM_DeactivateCasualTooltip();
	}
	
	public void OnRankedHoverOutEvent()
	{
		IM_DeactivateRankedTooltip();
	}

	public void OnStandardHoverEvent()
	{
		IM_DeactivateQuickTooltip();
		TweenScale.Begin(tooltipStandard, 0.1f, Vector3.one).delay = 0.3f;
	}
	
	public void OnQuickHoverEvent()
	{
		IM_DeactivateStandardTooltip();
		TweenScale.Begin(tooltipQuick, 0.1f, Vector3.one).delay = 0.3f;
	}
	
	public void OnStandardHoverOutEvent()
	{
		IM_DeactivateStandardTooltip();
	}
	
	public void OnQuickHoverOutEvent()
	{
		IM_DeactivateQuickTooltip();
	}

	/// <summary>
	/// Runs on the "OnBlitzCanceled" messenger event, which is subscribed only while this component
	/// is enabled.
	/// </summary>
	public void OnBlitzCanceled()
	{
		NetworkController.Instance.MakeFriendsCall();
	}
}
