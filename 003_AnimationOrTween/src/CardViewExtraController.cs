using UnityEngine;

/// <summary>
/// Extra card button; the Card behind it is a copy built lazily on first interaction, and its
/// tooltip is infoPopup.
/// </summary>
public class CardViewExtraController : MonoBehaviour {
	public Card card;
	public string sku;
	public GameObject infoPopup;
	public UILabel labelName;
	public UILabel labelType;

	private int counter;

	public int Counter {
		get {
			return counter;
		}
		set  {
			counter = value;
		}
	}

	private void OnEnable () {
		Messenger.AddListener<Card> ("OnCardSelected", HandleOnCardSelected);
		Messenger.AddListener<Card> ("OnCardDeselected", HandleOnCardDeselected);
	}

	private void OnDisable () {
		Messenger.RemoveListener<Card> ("OnCardSelected", HandleOnCardSelected);
		Messenger.RemoveListener<Card> ("OnCardDeselected", HandleOnCardDeselected);
	}
	
	public void FillInfo()
	{
		ExtraCardConfig config = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(sku);
		card = ExtraCardsConfig.Instance.GetCardByUID(config.uid);

		if (card != null) {
			// Works on a copy of the config card, so setting deck, viewObj and the counter never
			// changes the shared config object.
			card = (Instantiate(card.gameObject) as GameObject).GetComponent<Card>();

			card.deck = GameController.Instance.CurrentDeck;
			
			card.viewObj = gameObject;

			Counter = card.Counter;
		}
		else {
			// config is not checked for null here, so an unknown sku fails on config.uid before
			// this line is reached.
			DebugUtils.LogError("Could not find card with UID: " + config.uid);
		}
	}

	/// <summary>
	/// Static, so only one extra card is selected across all instances; setting a new one hides the
	/// previous tooltip first.
	/// </summary>
	static Card selectedCard;

	public Card SelectedCard {
		get {
			return selectedCard;
		}
		set {
			if (value != selectedCard) {
				if (selectedCard != null) {
					selectedCard.viewObj.GetComponent<CardViewExtraController>().HandleOnCardDeselected(selectedCard);
				}
				selectedCard = value;
				if (selectedCard != null) {
					selectedCard.viewObj.GetComponent<CardViewExtraController>().HandleOnCardSelected(selectedCard);
				}
			}
		}
	}

	static public Card GetSelectedCard() {
		return selectedCard;
	}
	
	public void SetSelectedCard(Card card) {
		// Si yo aun no tenia cargada la carta en el inspector entonces la cargo ahora y termino
		// el metodo para que no tenga efecto esa carta que solo va a tooltipear
		if (selectedCard == null) {
			SelectedCard = card;
			return;
		}

		// Si la carta que me llega en el param no es igual a la cargada en el inspector
		// entonces le mando un mensaje de que se encogiera a la que estaba haciendo scale up
		// y termino el metodo para que no le aparezca el tooltip positivo
		if (card != selectedCard) {
			selectedCard.viewObj.GetComponent<CardViewExtraController>().HandleOnCardDeselected(selectedCard);
			return;
		}

		// Se que la carta es la misma que esta cargada en el inspector, entonces si el tooltip
		// esta visible, quiere decir que estoy clickeando otra vez la carta para ocultar su 
		// tooltip y le mando mensaje de que se encogera
		// Si el tooltip no esta visible, le mando mensaje de que tiene que aparecer
		if (infoPopup.activeSelf == true) {
			selectedCard.viewObj.GetComponent<CardViewExtraController>().HandleOnCardDeselected(selectedCard);
		} else {
			selectedCard.viewObj.GetComponent<CardViewExtraController>().HandleOnCardSelected(selectedCard);
		}
	}

	public void SM_OnCardClick() {
		//Si no tengo cargada la carta la cargo
		if (card == null) {
			FillInfo();
		}

		// Ignored when the card has no uses left (Counter 0); in friendly matches it is also
		// ignored once the turn's extra-card limit is used up or the game version is below 5233.
		if (GameController.FriendlyMatchMaking() &&
		    (GameController.Instance.countUsedExtraCard >= NetworkController.Instance.currentGame.allowedExtraCardPerTurn || 
		     NetworkController.Instance.currentGame.version < 5233) || 
		    Counter == 0) {
			return;
		}
		
		// Every handler that follows calls FillInfo first, because card stays null until it is
		// needed.
		card.SM_OnCardClick(gameObject.GetComponent<CardViewExtraController>().gameObject);
	}

	public void SM_OnCardDoubleClick() {
		//Si no tengo cargada la carta la cargo
		if (card == null) {
			FillInfo();
		}

		card.SM_OnCardDoubleClick(gameObject.GetComponent<CardViewExtraController>().gameObject);
	}

	public void SM_OnCardPressAndHold() {
		//Si no tengo cargada la carta la cargo
		if (card == null) {
			FillInfo();
		}

		card.SM_OnCardPressAndHold(gameObject.GetComponent<CardViewExtraController>().gameObject);
	}
	
	public void SM_OnCardMouseOver() {
		//Si no tengo cargada la carta la cargo
		if (card == null) {
			FillInfo();
		}

		card.SM_OnExtraCardMouseOver(gameObject);
	}
	
	public void SM_OnCardMouseOut() {
		//Si no tengo cargada la carta la cargo
		if (card == null) {
			FillInfo();
		}

		card.SM_OnExtraCardMouseOut(gameObject);
	}
	
	public void HandleOnCardSelected(Card newCard) {
		if (card != newCard) {
			return;
		}
		
		infoPopup.SetActive (true);
		
		// The popup is shrunk almost to zero so the scale tween to 1 makes it grow in from the
		// card.
		infoPopup.transform.localScale = new Vector3 (0.0001f, 0.0001f, 0.0001f);

		// The name carries the remaining count in brackets, e.g. "Name (3)".
		labelName.text = Localization.Localize(card.info.localizedName) + "[FFEEBC] (" + Counter + ")[-]";
		labelType.text = Localization.Localize(card.info.localizedClass);

		// Si el tooltip tenia un tween previo, quiero que vuelva a su lugar original
		// antes de hacer el tween nuevo.
		if (infoPopup.GetComponent<TweenScale> () != null) {
			infoPopup.GetComponent<TweenScale> ().ResetToBeginning ();
		}

		// Si es mi turno entonces el tooltip se tiene que mover un poquito para arriba
		// para que el target siga estando en el centro de la carta
		if (GameController.IsMyTurn()) {
			// On the player's own turn the popup sits 210 units up instead of 165.
			TweenPosition.Begin(infoPopup, 0.1f, Vector3.up * 210);
		} else {
			TweenPosition.Begin(infoPopup, 0.1f, Vector3.up * 165);
		}

		TweenScale tween = TweenScale.Begin(infoPopup, 0.1f, new Vector3 (1f, 1f, 1f));
		// One-shot handler; after the scale tween ends the child widgets are marked changed so
		// NGUI rebuilds them at full size.
		EventDelegate.Add(tween.onFinished, OnTweenInCompleted, true);
	}

	public void HandleOnCardDeselected(Card newCard) {
		if (card != newCard) {
			return;
		}

		// antes de desactivar el tooltip, corto su tween para que no me tire un callback
		// que termine de ajustar los widgets y de error en consola
		if (infoPopup.GetComponent<TweenScale> () != null) {
			infoPopup.GetComponent<TweenScale> ().ResetToBeginning ();
		}

		// Desactivo el gameObject para no gastar recursos extra
		infoPopup.SetActive(false);
	}

	void OnTweenInCompleted()
	{
		UIWidget[] widgets = infoPopup.GetComponentsInChildren<UIWidget>();
		
		foreach (UIWidget widget in widgets)
		{
			widget.MarkAsChanged();
		}
	}
}
