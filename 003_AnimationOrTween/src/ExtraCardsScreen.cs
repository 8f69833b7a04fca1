/*
 * Drives the screen where the player reviews owned extra cards before starting a game. On enable
 * it asks GUIController for cards and listens for product, summary, network, blitz-cancel and
 * allowed-count messages. It builds one ExtraCardViewPrefab panel per CardProfile in
 * ShopController.currentCards and switches between the enough and not-enough cards objects.
 * Starting a game dims and locks the start button, records IsStartedSetup and hands an empty deck
 * list to HotSeat or to "OnTeamSetup" listeners. Cancelling routes back according to the game
 * mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtraCardsScreen : MonoBehaviour
{

	public UIGrid grid;
    private Card viewModel;
    private ExtraCardConfig _config;
    private ExtraCardViewPrefab _selectedCard;
    public GUIController guiController;
    public UIScrollView panel;
	public GameObject cardPrefab;

    public GameObject enoughCardsObject;
    public GameObject notEnoughCardsObject;

    public GameObject buttonStartGame;
	string cardsCount = "lbl_SetupScreenDescription";
	/// <summary>
	/// Static, so the flag is shared by all instances; StartedSetup sets it, and each OnEnable
	/// clears it through StartButtonEnabled.
	/// </summary>
	private static bool isStartedSetup = false;
	public static bool IsStartedSetup
	{
		get {
			return isStartedSetup;
		}
		private set
		{
			isStartedSetup = value;
		}
	}
    private BetterList<GameObject> _panels = new BetterList<GameObject>();
    public UILabel descriptionLabel;

    #region MonoBehaviour

    /// <summary>
    /// The current cards are drawn at once from ShopController, before any reply to GetCards
    /// arrives. The description shows the stored cards_per_game_count until an
    /// OnUpdateAllowedCardsCount message replaces it.
    /// </summary>
    public void OnEnable()
    {
        UpdateView();
        Messenger.AddListener("OnProducts", UpdateView);
        Messenger.AddListener("OnSummary", OnCardUpdate);
		Messenger.AddListener<bool> ("OnNetwork", OnNetworkCall);
    	Messenger.AddListener<int>("OnUpdateAllowedCardsCount", OnUpdateAllowedCardsCount);
        OnCardUpdate();
        StartButtonEnabled();
		descriptionLabel.text = string.Format(Localization.Get(cardsCount), PlayerPrefsExt.GetInt("cards_per_game_count").ToString());
        
        Messenger.AddListener("OnBlitzCanceled", OnCancelingClick);
    }
    /// <summary>
    /// Each of the five listeners added in OnEnable is removed here, so no handler runs while the
    /// screen is disabled.
    /// </summary>
    public void OnDisable()
    {
        Messenger.RemoveListener("OnProducts", UpdateView);
        Messenger.RemoveListener("OnSummary", OnCardUpdate);
        Messenger.RemoveListener<bool>("OnNetwork", OnNetworkCall);
    	Messenger.RemoveListener("OnBlitzCanceled", OnCancelingClick);
        Messenger.RemoveListener<int>("OnUpdateAllowedCardsCount", OnUpdateAllowedCardsCount);
    }
    #endregion
    
	void OnNetworkCall(bool isReachable)
	{
		if (!isReachable)
		{
			guiController.ShowSplash();
		}
	}
    public void OnCardUpdate()
    {
        OnCardUpdate_Old();
    }
    
    public void OnUpdateAllowedCardsCount(int newCount)
    {
		descriptionLabel.text = string.Format(Localization.Get(cardsCount), newCount.ToString());
    }
    #region API

    void UpdateView()
    {
        guiController.GetCards();
    }
    #endregion

    #region Create panels

    void CreateProductsCards( CardProfile[] cards)
    {
        ClearPanels();

        foreach (var card in cards)
        {
            // Each panel is parented to the grid and given the scroll view, so dragging a card
            // scrolls the list. Reposition and ResetPosition run once, after all panels exist.
            var cardPanel = (GameObject)Instantiate(cardPrefab);
            cardPanel.transform.parent = grid.transform;
            cardPanel.transform.localPosition = Vector3.zero;
            ExtraCardViewPrefab extrCard = cardPanel.GetComponent<ExtraCardViewPrefab>();
            extrCard.SetupProfile(card);
            cardPanel.GetComponent<UIDragScrollView>().scrollView = panel;
            _panels.Add(cardPanel);
        }
        grid.Reposition();
        panel.ResetPosition();
    }

	public void OnCancelingClick()
	{
		NetworkController.Instance.GetBlitz ();
	}


    public void OnCardUpdate_Old()
    {
        CardProfile[]s = ShopController.Instance.currentCards;
        // A null card list counts as empty and shows the not-enough-cards object.
        if (s == null)
        {
            s = new CardProfile[0];
        }
        
        int length = s.Length;
        if (length > 0)
        {

            enoughCardsObject.SetActive(true);
            notEnoughCardsObject.SetActive(false);
            CreateProductsCards(s);
			
        }
        else
        {
            enoughCardsObject.SetActive(false);
            notEnoughCardsObject.SetActive(true);
        }
    }

	public void SM_PlayGame()
    {
		// The start button is locked before the deck is handed on, so it takes no further clicks
		// while setup proceeds.
		StartedSetup();

        var deck = new List<Card>();
        
		// The list starts empty, and HotSeatController or the "OnTeamSetup" listeners receive it.
		if(GameController.gameMode == GameMode.HotSeat)
			HotSeatController.Instance.ChooseCards(deck);
        else
			Messenger.Broadcast<List<Card>>("OnTeamSetup",deck);
    }
    

	public void SM_ButtonCancelClicked()
	{
		if(GameController.gameMode == GameMode.HotSeat)
		{
			guiController.ShowSplash();
		}
		else
		{
			guiController.challengedUser = null;
        	// Online, a Blitz cancel pings the accepted game when it has blitz timers and
        	// otherwise opens the blitz screen; other online modes return to the lobby.
        	if (GUIController.onlineGameMode == OnlineGameMode.Blitz)
			{
            	if (guiController.accepted != null && guiController.accepted.blitzTimers != null)
				{
					NetworkController.Instance.PingBlitzGame (guiController.accepted);
				}
				else
				{
					guiController.SM_ShowBlitz();
				}
			}
       		else
			{
				guiController.SM_ShowLobby();
			}
    	}
			
	}
	void StartedSetup()
	{
		IsStartedSetup = true;
		UIWidget[] arr = (buttonStartGame.GetComponentsInChildren<UIWidget>());
		
		foreach (var o in arr)
		{
			Color c = o.color;
			
			// The button's tween target loses its TweenColor and becomes fully transparent, while
			// every other widget drops to half alpha.
			if(o.gameObject == buttonStartGame.GetComponent<UIButton>().tweenTarget)
			GameObject.Destroy(o.gameObject.GetComponent<TweenColor>());
			
			c.a = (o.gameObject == buttonStartGame.GetComponent<UIButton>().tweenTarget) ? 0.0f : 0.5f;
			o.color = c;
		}
		buttonStartGame.collider.enabled = false;
		
	}
	void StartButtonEnabled()
	{
		IsStartedSetup = false;
		UIWidget[] arr = (buttonStartGame.GetComponentsInChildren<UIWidget>());
		foreach (var o in arr)
		{
			// Restores full alpha on all widgets except the tween target, which is left as it is.
			if(o.gameObject != buttonStartGame.GetComponent<UIButton>().tweenTarget)
			{
				Color c = o.color;
				c.a = 1.0f;
				o.color = c;
			}
		}
		buttonStartGame.collider.enabled = true;
	}
	
    void ClearPanels()
    {
        foreach (var item in _panels)
        {
           Destroy(item);
        }
    }
    #endregion

	public void SM_ShowShopBooster()
	{
		guiController.SM_ShowShopCards();
		guiController.boostIsSetup = true;
	}
}
