/*
 * Builds a reinforcement panel for one team. Initialize picks that team's card list, makes
 * team-tinted copies of the card icon atlases, opens the regular-cards tab, and fills in the
 * title, tab texts, avatar and usage markers. The SM_ handlers switch between the two tabs: each
 * sets currentTab, shows either the list or its empty placeholder, fills the list once, and swaps
 * the tab buttons. Card buttons come from a resources prefab through SetupButtonForCard and use
 * the copied atlases. In local games, a row of power-card markers is cloned from one template and
 * given used or unused sprites.
 */
using System.Collections.Generic;
using UnityEngine;


public class ReinforcementContentPrefab : MonoBehaviour {

	public UIGrid tableCards;
	public UIGrid tableExtraCards;
	public UILabel title;
	public UIScrollView panelCards;
	public UIScrollView panelExtraCards;
	public UITexture avatar;
	public UILabel teamName;
	public GameObject cardsButton;
	public GameObject extraCardsButton;
	
	public GameObject tabCards;
	public GameObject cardsList;
	public GameObject cardsListEmpty;
	public GameObject tabExtraCards;
	public GameObject extraCardsList;
	public GameObject extraCardsListEmpty;
	
	GameObject _currentTab;
	/// <summary>
	/// Setting a different tab deactivates the previous one and activates the new one. Setting the
	/// same tab again does nothing, so a tab that was active before the first assignment is not
	/// switched off here.
	/// </summary>
	GameObject currentTab
	{
		set 
		{
			if ( _currentTab != value )
			{
				if ( _currentTab != null ) _currentTab.SetActive(false);
				_currentTab = value;
				if ( _currentTab != null ) _currentTab.SetActive(true);
			}
		}
		get
		{
			return _currentTab;
		}
	}

	public Indicator cardsIndicator;
	
	public GameObject card;
	public UIGrid grid;
	public GameObject cardsUsageObject;
	
	/// <summary>
	/// Runs only in local games. It keeps the template marker as the first entry and clones it
	/// until there are configuration_PowerCardsCount markers under the grid; for example, 3 gives
	/// the template plus 2 clones. With a count of 0 the template is hidden and no reposition
	/// handler is attached. It must run before SetupCardsUsage, which reads cardSprites.
	/// </summary>
	public void UpdateCardsUsage()
	{
		if ( !GameController.IsLocalGame() )
		{
			cardsUsageObject.SetActive(false);
			return;
		}
		cardSprites = new BetterList<UISprite>();
		int countAll = NetworkController.Instance.currentGame.configuration_PowerCardsCount;
		if ( countAll == 0 )
		{
			card.SetActive(false);
			return;
		}
		else
		{
			cardSprites.Add(card.GetComponent<UISprite>());
			for ( int i = 0; i < countAll-1; i++ )
			{
				var tmpObj = (GameObject)Instantiate(card);
				cardSprites.Add(tmpObj.GetComponent<UISprite>());
				tmpObj.transform.parent = grid.transform;
			}
		}
		grid.GetComponent<UIGrid>().onReposition = grid_onRespoition;
		grid.GetComponent<UIGrid>().Reposition();
	}
	
	public void SetupCardsUsage()
	{
		if ( !GameController.IsLocalGame() )
		{
			cardsUsageObject.SetActive(false);
			return;
		}
		// For the own team the count is total minus usedCardCount plus countUsedExtraCard, e.g. 5
		// - 2 + 1 = 4. For the other team it is total minus opponentUsedCards. Without a current
		// game it stays 0.
		int currentCardCount = 0;
		if ( NetworkController.Instance.currentGame != null )
		{
			if (team == GameController.Instance.OwnTeam)
			{
				currentCardCount = NetworkController.Instance.currentGame.configuration_PowerCardsCount 
					- NetworkController.Instance.currentGame.usedCardCount
					+ GameController.Instance.countUsedExtraCard;
			}
			else
			{
				currentCardCount = NetworkController.Instance.currentGame.configuration_PowerCardsCount 
					- NetworkController.Instance.currentGame.opponentUsedCards;
			}
		}
		// The first currentCardCount markers get powercard_used and the rest get
		// powercard_notused, so a count of 4 with 5 markers leaves only the last one as
		// powercard_notused.
		for (int i = 0; i < cardSprites.size; i++ )
		{
			UISprite sprite = cardSprites[i];
			if ( i < currentCardCount)
			{
				sprite.spriteName = "powercard_used";
			}
			else 
			{
				sprite.spriteName = "powercard_notused";
			}
		}
	}
	
	private Vector3 gridBasePosition;
	private bool gridBasePositionSet = false;
	/// <summary>
	/// Runs after each grid reposition and places the grid its own width left of its first
	/// position, so the markers end there however often the grid repositions.
	/// </summary>
	public void grid_onRespoition()
	{
		var parent = grid.transform.parent;
		var bounds = NGUIMath.CalculateRelativeWidgetBounds(parent, grid.transform);
		if (!gridBasePositionSet)
		{
			gridBasePosition = grid.transform.localPosition;
			gridBasePositionSet = true;
		}
		grid.transform.localPosition = gridBasePosition - new Vector3(bounds.size.x, 0, 0);
	}
	
	#region Messages
	
	public void SM_OnDeckSelected()
	{	
		// Returning early when the tab is already open keeps ChangeTabsPositions from shifting the
		// panel depths a second time for the same switch.
		if ( currentTab == tabCards ) return;
		currentTab = tabCards;
		
		// Relies on cards having been set by Initialize. The empty placeholder is shown instead of
		// the list when the remainders sum to 0.
		if ( NumberOfCardsToShow() > 0 )
		{
			cardsList.SetActive(true);
			cardsListEmpty.SetActive(false);
			//fill list if it is not filled
			FillCardList();
		}
		else
		{
			cardsList.SetActive(false);
			cardsListEmpty.SetActive(true);
		}
		
		ChangeTabsPositions(extraCardsButton, cardsButton);
	}
	
	public void SM_OnExtraSelected()
	{
		if ( currentTab == tabExtraCards ) return;
		currentTab = tabExtraCards;
		
		if ( NumberOfExtraCardsToShow() > 0 )
		{
			extraCardsList.SetActive(true);
			extraCardsListEmpty.SetActive(false);
			//fill list if it is not filled
			FillExtraCardList();  
		}
		else
		{
			extraCardsList.SetActive(false);
			extraCardsListEmpty.SetActive(true);
		}
		
		ChangeTabsPositions(cardsButton, extraCardsButton);
	}
	
	public void SM_SwitchDeck()
	{
		// Any state other than the extra tab, including no tab at all, opens the regular tab.
		if ( currentTab == tabExtraCards )
			SM_OnDeckSelected();
		else
			SM_OnExtraSelected();
	}
	
	#endregion
	List<Card> cards;
	Team team;
		
	List<UIAtlas> atlases = new List<UIAtlas>();
	
	string ReinforcementsLocalizationKey = "const_SomeoneReinforcements";
	
	BetterList<UISprite> cardSprites = new BetterList<UISprite>();
	
	//  '      _   _ _   _ _ _           
	//  '     | | | | | (_) |_ _   _    
	//  '     | | | | |_| | __| | | |   
	//  '     | |_| |  _  | |_| |_| |   
	//  '      \___/|_| |_|\__|\__, |   
	//  '                      |___/    
	
	public void ChangeTabsPositions (GameObject toUp, GameObject toDown)
	{
		// Both buttons tween over 0.1 s to fixed local positions. The button passed as toUp loses
		// its collider and the other regains it. Each call moves the two panel depths 2 further
		// apart in opposite directions, which is why the handlers call it only once per switch.
		TweenPosition.Begin(toUp, 0.1f, new Vector3(16, -51, 0));
		TweenPosition.Begin(toDown, 0.1f, new Vector3(43, -79, 0));
		
		toUp.collider.enabled = false;
		toDown.collider.enabled = true;
		
		toUp.GetComponent<UIPanel>().depth -= 2;
		toDown.GetComponent<UIPanel>().depth += 2;
	}
	
	public void SetupIndicator()
	{
		if ( !GameController.IsLocalGame() ) return;
		// Shows the regular-card total from NumberOfCardsToShow. Nothing is set outside local
		// games.
		cardsIndicator.LablelValue = NumberOfCardsToShow();
	}
	
	int NumberOfExtraCardsToShow ()
	{
		int number = 0; 	
		foreach (Card card in cards)
		{		
			if (card.IsExtra) number += card.Counter;
		}
		return number;
	}
	
	int NumberOfCardsToShow ()
	{
		int number = 0;
		foreach (Card card in cards)
		{
			if (!card.IsExtra)
			{
				// Which deck method gives the remainder depends on reinforcementCardsAreVisible,
				// which Initialize sets to true for the own team and false for the other.
				number += reinforcementCardsAreVisible ? card.deck.GetSimpleCardsRemainder(card) : card.deck.GetCardRemainder(card);
			}
		}
		return number;
	}
	
	public void SetupCardImages()
	{
		UIAtlas cardAtlasBase = null,  spellAtlasBase = null;
		GameObject newAtlasObject = null;
		// Only these two samples' atlases are copied, so SetupButtonForCard finds a card's sprite
		// only if it lies in one of them.
		Card spellSample = cards.Find(c => c.IsExtra);
		Card cardSample = cards.Find(c => !c.IsExtra);
		if ( spellSample != null )
		{
			newAtlasObject = NGUITools.AddChild(this.gameObject, spellSample.iconAtlas.gameObject);
			spellAtlasBase = newAtlasObject.GetComponent<UIAtlas>();
			// The material is instantiated so that setting _TeamColor tints only this panel's copy
			// and leaves the sample atlas's material unchanged.
			spellAtlasBase.spriteMaterial = Instantiate(spellSample.iconAtlas.spriteMaterial) as Material;
			spellAtlasBase.spriteMaterial.SetColor("_TeamColor", TeamHelper.GetTeamColor(team));
			// The extra atlas is added first, so a sprite name present in both atlases resolves to
			// it.
			atlases.Add(spellAtlasBase);
		}
		if ( cardSample != null )
		{
			newAtlasObject = NGUITools.AddChild(this.gameObject, cardSample.iconAtlas.gameObject);
			cardAtlasBase = newAtlasObject.GetComponent<UIAtlas>();
			cardAtlasBase.spriteMaterial = Instantiate(cardSample.iconAtlas.spriteMaterial) as Material;
			cardAtlasBase.spriteMaterial.SetColor("_TeamColor", TeamHelper.GetTeamColor(team));
			atlases.Add(cardAtlasBase);			
		}
	}
	
	void SetupTitle()
	{
		string teamNameString = string.Empty;
		if ( team == GameController.Instance.OwnTeam )
			teamNameString = NicknamesController.GetMainPlayerNickname();
		else
			teamNameString = NicknamesController.GetOtherPlayerNickname();
		// The localized text is used as a format string, with the owning player's nickname as its
		// single argument.
		title.text = string.Format( Localization.Localize(ReinforcementsLocalizationKey), teamNameString );
	}
	
	void SetupTabTexts()
	{
		var teamConfig = TeamsConfig.Instance.GetTeamByUID(TeamHelper.GetTeamId(team));
		teamName.text = Localization.Localize(teamConfig.localizationKey);
		cardsButton.GetComponentInChildren<UITexture>().mainTexture = ResourcesHelper.Load(teamConfig.HUDIcon, typeof(Texture2D)) as Texture2D;
	}
	
	void SetupAvatarAndColors()
	{
		Texture mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;
		Color teamColor_1 = new Color();
		Color teamColor_2 = new Color();
		// In these modes the avatar is always the current one, and only the shown team's colour is
		// taken from TeamHelper.
		if ( GameController.gameMode == GameMode.HotSeat || GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial )
		{
			mainTexture = AvatarsConfig.instance.GetCurrentAvatar().SpriteLoader;

			if (team == Team.TEAM_1)
			{
				teamColor_1 = TeamHelper.GetTeamColor(Team.TEAM_1);
			}
			else if (team == Team.TEAM_2)
			{
				teamColor_2 = TeamHelper.GetTeamColor(Team.TEAM_2);
			}
		}
		else
		{
			// Without a current network game, the avatar and its material are left unchanged.
			if (NetworkController.Instance.currentGame == null)
			{
				return;
			}
			
			var opponentInfo = AvatarsConfig.instance.GetAvatarByUID(NetworkController.Instance.Current.toPlayer.avatarId);
			var myInfo = AvatarsConfig.instance.GetCurrentAvatar(); 
			var opponentColor = TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.toPlayer.colorHost);
			var myColor = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);
			// hasFlag decides the sides. When it is set, TEAM_1 shows this player's avatar and
			// colour and TEAM_2 shows the opponent's; when it is clear, the reverse. A colorHost
			// of 0 replaces the opponent colour with the default colour of the shown team.
			if (team == Team.TEAM_1)
			{
				if(NetworkController.Instance.Current.toPlayer.colorHost == 0)
					opponentColor = TeamHelper.GetTeamColor(Team.TEAM_1);
				mainTexture = NetworkController.Instance.currentGame.hasFlag ? myInfo.SpriteLoader : opponentInfo.SpriteLoader;
				var teamColor = NetworkController.Instance.currentGame.hasFlag ? myColor : opponentColor;
				teamColor_1 = teamColor;
			}
			else if (team == Team.TEAM_2)
			{
				if(NetworkController.Instance.Current.toPlayer.colorHost == 0)
					opponentColor = TeamHelper.GetTeamColor(Team.TEAM_2);
				mainTexture = NetworkController.Instance.currentGame.hasFlag ? opponentInfo.SpriteLoader : myInfo.SpriteLoader;
				var teamColor = NetworkController.Instance.currentGame.hasFlag ? opponentColor : myColor;
				teamColor_2 = teamColor;
			}
		}
		avatar.mainTexture = mainTexture;
		// A material is created only when none exists, from the widget's shader, so later calls
		// just recolour it.
		if ( avatar.material == null )
		{
			var mat = new Material(avatar.shader);
			mat.mainTexture = avatar.mainTexture;
			avatar.material = mat;
		}
		// Only the colour variable for the shown team was filled, so the other one is never read
		// here.
		avatar.material.SetColor("_TeamColor", team == Team.TEAM_1 ? teamColor_1 : teamColor_2);
	}
	
	public void FillCardList()
	{
		//if are filled dont do anything
		if (cardButtons.size > 0) return; 
		//insert deck data
		foreach (Card card in cards)
		{
			// Extras and cards with a remainder of 0 get no button. The remainder follows the same
			// rule as NumberOfCardsToShow, so the button counts add up to the indicator total.
			int counter = 0;
			if (!card.IsExtra) 
			{	
				counter = reinforcementCardsAreVisible ? card.deck.GetSimpleCardsRemainder(card) : card.deck.GetCardRemainder(card);
			}
			else
			{
				continue;
			}
			if ( counter == 0 )
			{
				continue;
			}
			
			var newButton = SetupButtonForCard(card, counter) as GameObject;
			
			//setup parent objects
			newButton.transform.parent = tableCards.transform;
			// Reparenting through transform.parent keeps the world position, so the local position
			// is zeroed before tableCards.Reposition lays the buttons out.
			newButton.transform.localPosition = Vector3.zero;
			newButton.GetComponent<UIDragScrollView>().scrollView = panelCards;
			cardButtons.Add(newButton);
		} 
		// Reposition lays out the grid, then ResetPosition returns the scroll view to its start
		// for the new content.
		tableCards.Reposition();
		panelCards.ResetPosition();
	}
	
	public void FillExtraCardList()
	{
		//if are filled dont do anything
		if (extraCardButtons.size > 0) return; 
		//insert deck data
		foreach (Card card in cards)
		{
			int counter = 0;
			if (card.IsExtra) 
			{	
				// Extra cards use their own Counter, matching NumberOfExtraCardsToShow.
				counter = card.Counter;
			}
			else
			{
				continue;
			}
			if ( counter == 0 )
			{
				continue;
			}
			
			var newButton = SetupButtonForCard(card, counter) as GameObject;
			
			//setup parent objects
			newButton.transform.parent = tableExtraCards.transform;
			newButton.transform.localPosition = Vector3.zero;
			newButton.GetComponent<UIDragScrollView>().scrollView = panelExtraCards;
			extraCardButtons.Add(newButton);
		} 
		tableExtraCards.Reposition();
		panelExtraCards.ResetPosition();
	}
	
	GameObject SetupButtonForCard(Card card, int count)
	{
		GameObject newButton = (GameObject) Instantiate(ResourcesHelper.Load("HUD/ReinforcementCardPrefab", typeof(GameObject)) as GameObject);;
		var icon = newButton.transform.Find("Icon").gameObject.GetComponent<UISprite>();
		
		// Only the first button made for a card becomes its viewObj; later buttons for the same
		// card leave it unchanged.
		if (card.viewObj == null)
		{
			card.viewObj = newButton;
		}
		
		// Takes the first copied atlas whose sprites include the card's spriteName.
		var atlas = atlases.Find(a => a.GetSprite(card.spriteName) != null);
		icon.atlas = atlas;
		icon.spriteName = card.spriteName;
		
		//setup count label
		newButton.GetComponentInChildren<UILabel>().text = count.ToString();
		// Counts above 99 show as 99+, so 150 shows as 99+ while 99 itself shows as 99.
		if (count > 99)
		{
			newButton.GetComponentInChildren<UILabel>().text = "99+";
		}
		
		//setup card
		newButton.GetComponent<ReinforcementCardPrefab>().SetCard(card);
		newButton.GetComponent<ReinforcementCardPrefab>().SetTeam(team);
		
		return newButton; 
	}
	
	public void Initialize(Team team)
	{	
		this.team = team;
		if ( team == GameController.Instance.OwnTeam ) 
		{
			// For the own team the deck is CurrentDeck when OwnTeam equals CurrentTeam, and
			// OpponentsDeck otherwise. The other team gets the opposite deck through
			// opponentsHumu.
			if ( GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam )
			{
				cards = GameController.Instance.CurrentDeck.GetAvailableCards();
				reinforcementCardsAreVisible = true;
			}
			else
			{
				cards = GameController.Instance.OpponentsDeck.GetAvailableCards();
				reinforcementCardsAreVisible = true;
			}
		}
		else
		{
			if ( GameController.Instance.OwnTeam == GameController.Instance.CurrentTeam )
			{
				cards = GameController.Instance.OpponentsDeck.opponentsHumu();
				reinforcementCardsAreVisible = false;
			}
			else
			{
				cards = GameController.Instance.CurrentDeck.opponentsHumu();
				reinforcementCardsAreVisible = false;
			}
		}
		
		// The atlases must exist before SM_OnDeckSelected builds buttons from them.
		SetupCardImages();
		
		// The extra tab is hidden directly because the currentTab setter only deactivates a tab it
		// set itself.
		tabExtraCards.SetActive(false);

		SM_OnDeckSelected();
		
		SetupIndicator();
		SetupTitle();
		SetupTabTexts();
		SetupAvatarAndColors();
		
		// UpdateCardsUsage builds the markers that SetupCardsUsage then colours, so these two
		// calls must stay in this order.
		UpdateCardsUsage();
		SetupCardsUsage();
	}
	
	/// <summary>
	/// When true, NumberOfCardsToShow and FillCardList use GetSimpleCardsRemainder instead of
	/// GetCardRemainder.
	/// </summary>
	bool reinforcementCardsAreVisible = true;
	
	/// <summary>
	/// Buttons made for each tab. A non-empty list makes the matching Fill method return at once,
	/// so each tab is filled only when it is first opened.
	/// </summary>
	BetterList<GameObject> cardButtons = new BetterList<GameObject>();
	BetterList<GameObject> extraCardButtons = new BetterList<GameObject>();
}
