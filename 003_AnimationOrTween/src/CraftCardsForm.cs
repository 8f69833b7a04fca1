/*
 * Runs the card-crafting screen, where draggable cards fill slots and SM_CraftCard sends their
 * SKUs to NetworkController. Messenger listeners added in OnEnable and removed in OnDisable route
 * slot drops, card selections, the craft response and summary updates here. A craft response
 * starts a chain: SC_AnimationCoroutine with SC_RaysCoroutine, then an iTween move,
 * SM_PlayBlikEffect and SC_BlikCoroutine, which opens the crafted card's info popup.
 * _withoutProccess stays set while that chain runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Audio;
using UnityEngine;

public partial class CraftCardsForm : MonoBehaviour
{
	public UIGrid gridCards;
	public UIScrollView panel;

	public UnityEngine.GameObject buttonCraftCard;
	public UnityEngine.GameObject DragCardText;
	public UnityEngine.Animation animation;
	public UnityEngine.GameObject blikEffect;
    public UnityEngine.GameObject raysEffect;
    public UnityEngine.GameObject extraCardInfoPopup;
	public UITexture craftedCard;
	public UITexture craftedCardGlow;
	public UnityEngine.GameObject animationContainer;

	public UnityEngine.AudioClip craftSound;
    public UnityEngine.GameObject dragableCraftCard;

	public UnityEngine.GameObject enoughCardsObject;
	public UnityEngine.GameObject notEnoughCardsObject;

	private UnityEngine.GameObject _addCardsIcon;
	public List<UnityEngine.GameObject> slots = new List<UnityEngine.GameObject>();
	public UnityEngine.GameObject cardPrefab;
	private NewExtraCardDescriptionPopup _extraCardInfoPopup;
	private UnityEngine.GameObject _extraCardInfoPopupInstance;
	public string ExcludeRarity = "rare";
	/// <summary>
	/// Every grid row instantiated by UpdateCardsList; SetEnoughCardInFromTexture treats any entry
	/// as having cards to craft with.
	/// </summary>
	private BetterList<UnityEngine.GameObject> _cardsInFormList = new BetterList<UnityEngine.GameObject>();
	private String _craftedCardType = String.Empty;

	public BoxCollider craftingCollider;

	
	public void OnEnable()
	{
        Messenger.AddListener<String>("OnCardToSlotAdded", OnCardDragedToSlot);
        Messenger.AddListener("OnCardDrop", CheckCraftingAvailible);
		Messenger.AddListener<CraftResponse>("OnCardCrafted", SM_Crafted);
        Messenger.AddListener<CraftCardPrefab>("OnCraftCardSelected", SM_OnCraftCardSelected);
        Messenger.AddListener("OnSummary", SM_Summary);

		// Destroys cards left in slots from the last visit before the grid is rebuilt.
		ClearCardsList();

        UpdateCardsList();
        HideAllCardsInFormBanOn();

        // Starts with the button faded and its collider off, the state used while a slot is free.
        ButtonSetColorOn(buttonCraftCard.transform);
        DragCardText.SetActive(true);

        SetEnoughCardInFromTexture();


        // craftingCollider is on only from a craft response until the iTween move ends.
        if (craftingCollider != null)
        {
            craftingCollider.enabled = false;
        }
        
	}

	public void OnDisable()
	{
		Messenger.RemoveListener<String>("OnCardToSlotAdded", OnCardDragedToSlot);
        Messenger.RemoveListener("OnCardDrop", CheckCraftingAvailible);
		Messenger.RemoveListener<CraftResponse>("OnCardCrafted", SM_Crafted);
        Messenger.RemoveListener<CraftCardPrefab>("OnCraftCardSelected", SM_OnCraftCardSelected);
        Messenger.RemoveListener("OnSummary", SM_Summary);

		if (_addCardsIcon != null)
			Destroy(_addCardsIcon);
		var color = craftedCard.color;
		color.a = 0f;
		craftedCard.color = color;

		// Stopping by name works only because these coroutines are started with their string
		// names.
		StopCoroutine("SC_AnimationCoroutine");
		StopCoroutine("SC_RaysCoroutine");
		StopCoroutine("SC_BlikCoroutine");
	}

	private void HideAllCardsInFormBanOn()
	{
		// GetComponentsInChildren skips inactive objects, so only active cards under the animation
		// are reached.
		DragableCraftCard[] dragableCraftCards = animation.gameObject.GetComponentsInChildren<DragableCraftCard>();
		foreach (DragableCraftCard dragableCraftCard in dragableCraftCards)
		{
			dragableCraftCard.HideBanOn();
		}
	}


    public void SetEnoughCardInFromTexture()
    {
        if (_cardsInFormList.size>0)
        {
            enoughCardsObject.SetActive(true);
            notEnoughCardsObject.SetActive(false);
        }
        else
        {
            enoughCardsObject.SetActive(false);
            notEnoughCardsObject.SetActive(true);
        }
    }

    /// <summary>
    /// Adds one copy of the selected card to the first free slot. With amount 3 and
    /// cardsInSlotsCount 2 the difference is 1, so a third copy goes in and the count becomes 3; a
    /// fourth selection does nothing, as does any selection when no slot is free.
    /// </summary>
    public void SM_OnCraftCardSelected(CraftCardPrefab cardClickData)
    {
        UnityEngine.GameObject slot = GetFreeSlot();
        if (slot == null) return;
        CraftCardSlot slotClass = slot.GetComponent<CraftCardSlot>();
        if (cardClickData.amount - cardClickData.cardsInSlotsCount >0)
        {
             cardClickData.cardsInSlotsCount++;

             UnityEngine.GameObject dragableCard = (UnityEngine.GameObject)Instantiate(dragableCraftCard);
             dragableCard.GetComponent<DragableCraftCard>().SetConfig(cardClickData);

             slotClass.DropObject(dragableCard);    
        }
    }

	public void SM_Crafted(CraftResponse response)
	{
		_craftedCardType = response.key;
		int samenameNameConnter = 1;

		// Moves each slot card under the animation, named in slot order: three filled slots give
		// DragableCraftCard1, DragableCraftCard2 and DragableCraftCard3. Dropping the card's
		// UIPanel and collider stops it drawing as its own panel and taking input.
		foreach (UnityEngine.GameObject slot in slots)
		{
			if (slot.GetComponentInChildren<DragableCraftCard>())
			{

				UnityEngine.GameObject card = slot.GetComponentInChildren<DragableCraftCard>().gameObject;

				Destroy(card.GetComponentInChildren<UIPanel>());
				card.transform.parent = null;
				card.transform.parent = animation.transform;
				card.GetComponentInChildren<DragableCraftCard>().collider.enabled = false;

				card.name = "DragableCraftCard" + samenameNameConnter;
				samenameNameConnter++;
			}
		}

        if (craftingCollider != null)
        {
            craftingCollider.enabled = true;
        }
		// Started by name so OnDisable can stop them; the slots are now empty, so the drag text
		// shows again.
		StartCoroutine("SC_AnimationCoroutine");
		StartCoroutine("SC_RaysCoroutine");



		SetCraftingAvailible();
	}

	
	IEnumerator SC_AnimationCoroutine()
	{
		animation.Play();
		while (animation.IsPlaying("CraftAnimation"))
			yield return null;

        setCraftedCardTextureBG();

       

        // Fades every widget under the animation to transparent over 0.6 seconds, then waits 1.5
        // seconds before the popup opens.
        UIWidget[] widgets = animation.gameObject.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            Color alpha = widget.color;
            alpha.a = 0f;
            TweenColor.Begin(widget.gameObject, 0.6F, alpha).method = UITweener.Method.EaseOut;
        }
        yield return new WaitForSeconds(1.5f);

        PreExtraCardInfo();
        // Keeps the animated card drawn five depth steps above the popup's panel.
        animationContainer.GetComponent<UIPanel>().depth = _extraCardInfoPopupInstance.GetComponent<UIPanel>().depth+5;

		var hs = new Hashtable();
        hs.Add("position",new Vector3(-205,62,0));
        hs.Add("easetype",iTween.EaseType.easeInOutQuad);
         hs.Add("time",0.5f);
		// iTween calls SM_PlayBlikEffect on this object when the half-second move ends, continuing
		// the chain.
		hs.Add("oncomplete","SM_PlayBlikEffect");
        hs.Add("oncompletetarget",this.gameObject);
		iTween.MoveTo (animationContainer,hs);

    }


    public void PreExtraCardInfo()
    {
        _extraCardInfoPopupInstance = (GameObject)Instantiate(extraCardInfoPopup);
        _extraCardInfoPopup = _extraCardInfoPopupInstance.GetComponentInChildren<NewExtraCardDescriptionPopup>();
        // Set before the popup opens so its cancel cannot close the popup stack until
        // SC_BlikCoroutine finishes.
        _withoutProccess = true;
        _extraCardInfoPopupInstance.GetComponent<Popup>().onCancel = OnCancel;
        _extraCardInfoPopup.Load(_craftedCardType);
        // The popup's card texture stays off until SC_BlikCoroutine swaps it in for craftedCard.
        _extraCardInfoPopup.TurnOffTexture();
        PopupStack.Instance.OpenPopup(_extraCardInfoPopupInstance,false,Vector3.zero);
    }

    public void setCraftedCardTextureBG()
    {
        ExtraCardConfig extraCardConfig = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(_craftedCardType);
        craftedCard.material.mainTexture = ResourcesHelper.Load(extraCardConfig.largeIcon) as Texture;
        Color alpha = craftedCard.color;
        alpha.a = 1f;
        craftedCard.color = alpha;
    }

    IEnumerator SC_RaysCoroutine()
    {
        // Sound plays 0.2 seconds and rays appear 0.9 seconds after the craft response; the rays
        // are kept in _addCardsIcon so OnDisable can destroy them.
        yield return new WaitForSeconds(0.2f);
        SoundManager.instance.Play(new Sound(craftSound));

        yield return new WaitForSeconds(0.7f);
        _addCardsIcon = Instantiate(raysEffect) as UnityEngine.GameObject;
        _addCardsIcon.transform.parent = animation.gameObject.transform;
        _addCardsIcon.transform.localPosition = new UnityEngine.Vector3(0, 0, -25);
    }

	public void SM_PlayBlikEffect()
	{
        if (craftingCollider != null)
        {
            craftingCollider.enabled = false;
        }
		StartCoroutine("SC_BlikCoroutine");
	}

	IEnumerator SC_BlikCoroutine()
	{
		StartCoroutine(SC_GlowCoroutine());
        // Hands the card from craftedCard to the popup's texture under the blik and glow.
        _extraCardInfoPopup.TurnOnTexture();
		Color alpha = craftedCard.color;
		alpha.a = 0f;
		craftedCard.color = alpha;


		UnityEngine.GameObject blik = Instantiate(blikEffect) as UnityEngine.GameObject;
		blik.transform.parent = animation.gameObject.transform;
		blik.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
		// Draws the blik one depth step above the panel holding the animation.
		blik.GetComponent<UIPanel>().depth = UIPanel.Find(animation.transform).depth + 1;
		yield return new WaitForSeconds(0.7f);

		Destroy(blik);
        HideAllCardsInFormBanOn();
        CheckCraftingAvailible();
        
        _withoutProccess = false;
	}

	/// <summary>
	/// Pulses the glow to 0.7 alpha and back to 0, each half taking 0.35 seconds, 0.7 in all like
	/// the blik.
	/// </summary>
	IEnumerator SC_GlowCoroutine()
	{
		Color alpha = craftedCardGlow.color;
		alpha.a = 0.7f;
		TweenColor.Begin(craftedCardGlow.gameObject, 0.35f, alpha);
		yield return new WaitForSeconds(0.35f);
		alpha.a = 0f;
		TweenColor.Begin(craftedCardGlow.gameObject, 0.35f, alpha);
	}

	public void ClearCardsList()
	{
		foreach (UnityEngine.GameObject slot in slots)
		{
			if (slot.GetComponentInChildren<DragableCraftCard>())
			{
				UnityEngine.GameObject card = slot.GetComponentInChildren<DragableCraftCard>().gameObject;
				// Detached before Destroy, which takes effect at frame end, so slot lookups in the
				// same frame already see the slot empty.
				card.transform.parent = null;
				Destroy(card);
			}
		}
	}

	public void OnCardDragedToSlot(String No)
	{
		CheckCraftingAvailible();
		SetButtons(No);
	}


	/// <summary>
	/// With every slot filled, SetCraftingNotAvailible shows the craft button's widgets, enables
	/// its collider and hides the drag text; while any slot is free, SetCraftingAvailible fades the
	/// button, disables its collider and shows the drag text.
	/// </summary>
	public void CheckCraftingAvailible()
	{
		if (GetFreeSlot() == null)
		{
			SetCraftingNotAvailible();
		}
		else
		{
			SetCraftingAvailible();
		}
	}

	public void SetCraftingNotAvailible()
	{
        ButtonSetColorOff(buttonCraftCard.transform);
        DragCardText.SetActive(false);    
        
	}

	public void SetCraftingAvailible()
	{
        ButtonSetColorOn(buttonCraftCard.transform);
        DragCardText.SetActive(true);      
	}




	/// <summary>
	/// Returns the first slot holding no DragableCraftCard, or null when all are filled or the list
	/// is empty.
	/// </summary>
	public UnityEngine.GameObject GetFreeSlot()
	{
        var slotFree = slots.Find(slot =>
		{
			return slot.GetComponentInChildren<DragableCraftCard>() == null;
		});

        return slotFree;
	}

	public int GetCraftingNotEmpySlotCunt()
	{
        var slotFree = slots.FindAll(slot =>
        {
            return slot.GetComponentInChildren<DragableCraftCard>() != null;
		});
        return slotFree.Count;
	}

	public void SM_Summary()
	{
		UpdateCardsList();
	}

	public void UpdateCardsList()
	{
        CardProfile[] cps = ShopController.Instance.currentCards;
        // Keeps only profiles with a positive amount; amounts 2, 0 and 1 give two visible cards.
        CardProfile[] cardsListVisible = System.Array.FindAll(cps,(CardProfile cp) =>
		{
            return cp.amountValue>0;
		});
		UpdateCardsList(cardsListVisible);
    }

	/// <summary>
	/// Rebuilds the grid from the given profiles; UpdateCardCount drops the rows made earlier.
	/// </summary>
	private void UpdateCardsList(CardProfile[] cardProfiles)
	{
		UpdateCardCount();
		int count = cardProfiles.Length;
		// Walks the profiles from last to first, adding one row each under the grid and wiring its
		// drag to the scroll view.
		for (int i = count - 1; i >= 0; i--)
		{
			UnityEngine.GameObject card = (UnityEngine.GameObject)Instantiate(cardPrefab) as UnityEngine.GameObject;
			card.transform.parent = gridCards.transform;
			card.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);

			CraftCardPrefab cardScript = card.GetComponent<CraftCardPrefab>();
			cardScript.Init(cardProfiles[i]);
			card.GetComponent<UIDragScrollView>().scrollView = panel;

			// Rows whose rarity equals ExcludeRarity, "rare" by default, get SetColorToNarmal; an
			// empty or null ExcludeRarity turns this off.
			if (!string.IsNullOrEmpty(ExcludeRarity) && cardProfiles[i].rarity == ExcludeRarity)
				cardScript.SetColorToNarmal();

			_cardsInFormList.Add(card);
		}
		gridCards.Reposition();

		if (panel.GetComponent<ResetPosition>() != null && panel.GetComponent<ResetPosition>().Started) panel.ResetPosition();
		
	}

	public void SM_CraftCard()
	{
        // Undoes the iTween move to (-205, 62, 0) from the last craft.
        animationContainer.transform.localPosition = new Vector3(0, 0, 0);
        ArrayList List = new ArrayList();

        // Every slot must hold a card here; SKUs are read in slot order.
        foreach (UnityEngine.GameObject slot in slots)
        {
            List.Add(slot.GetComponentInChildren<DragableCraftCard>().Card.sku);
        }

        NetworkController.Instance.CraftCard(List);
	}


	/// <summary>
	/// Fades every child widget but the tweenTarget to full alpha over 0.1 seconds, fades the
	/// tweenTarget out and enables the collider.
	/// </summary>
	private void ButtonSetColorOff(UnityEngine.Transform mainTransform)
	{
		UIWidget[] listOfWidgets = mainTransform.GetComponentsInChildren<UIWidget>();
		Color color = new Color();
		foreach (UIWidget widget in listOfWidgets)
		{
			if (widget != mainTransform.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>())
			{
				color = widget.color;
				color.a = 1f;
				TweenColor.Begin(widget.gameObject, 0.1f, color);
			}
		}

		color = mainTransform.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>().color;
		color.a = 0f;
		TweenColor.Begin(mainTransform.GetComponent<UIButton>().tweenTarget, 0.1f, color);
		mainTransform.collider.enabled = true;
	}

	/// <summary>
	/// Fades all widgets under the button, tweenTarget included, to transparent and disables its
	/// collider.
	/// </summary>
	private void ButtonSetColorOn(UnityEngine.Transform mainTransform)
	{
		UIWidget[] listOfWidgets = mainTransform.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in listOfWidgets)
		{
			Color color = widget.color;
			color.a = 0f;
			TweenColor.Begin(widget.gameObject, 0.1f, color);
		}
		mainTransform.collider.enabled = false;
	}

	private void OnEscapeButtonEvent()
	{
		StopCoroutine("SC_AnimationCoroutine");
	}

    /// <summary>
    /// While true, OnCancel leaves the popup stack open.
    /// </summary>
    private bool _withoutProccess = false;

    private void OnCancel()
    {
        if(!_withoutProccess)
        PopupStack.Instance.CloseAll();
    }

}
