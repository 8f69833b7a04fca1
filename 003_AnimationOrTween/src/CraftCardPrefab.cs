/*
 * A craft-screen card for one product that shows how many copies are still free. Dragging left
 * spawns a draggable copy, and dropping a copy back returns one. An Init overload must run first,
 * because Init() reads the product and card profile it stores. cardsInSlotsCount ties the spawned
 * copies to the indicator. Clicks are debounced so that only a single click selects the card.
 * SetColorToNarmal and SetColorToShadow toggle whether the card can be dragged and clicked.
 */
using UnityEngine;


public class CraftCardPrefab : MonoBehaviour {

    public UISprite sprite;
    public Indicator indicator;
    public GameObject DragableCraftCard;

    public int _cardsInSlotsCount = 0;

    // For sound
    public AudioClip soundMovingCard;



    private Product _product;
    private CardProfile _cardProfile;

    public int amount;

    public int clicked = 0;



    /// <summary>
    /// Cleared by SetColorToNarmal and set again by SetColorToShadow; OnDrag and OnCardSelected
    /// check it.
    /// </summary>
    private bool _canMove = true;

    public Product GetProduct()
    {
        return _product;
    }

    public void Init(Product prod)
    {
        _product = prod;
        _cardProfile = ShopController.Instance.GetCardStats(prod.sku);

        Init();
    }

    public void Init(CardProfile prof)
    {
        _product = ShopController.Instance.GetProduct(prof.sku);
        _cardProfile = prof;

        Init();
    }

    public void Init()
    {
        ExtraCardConfig config = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(_product.sku);

        // Expects icon in "atlas:sprite" form and keeps the part after the colon; a value
        // with no colon throws.
        sprite.spriteName = config.icon.Split(':')[1];
        // Always tints with TEAM_1's color, whatever team owns the card.
        sprite.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
        amount = _cardProfile.amountValue;
        // Subtracts copies already placed, so a re-init keeps the remaining count.
        indicator.LablelValue = amount - cardsInSlotsCount;
    }

    public int cardsInSlotsCount
    {
        get
        {
            return _cardsInSlotsCount;
        }
        set
        {
            _cardsInSlotsCount = value;
            // Clamps the shown count at zero. For example, with amount 2 and 3 copies in slots it
            // shows 0, not -1.
            indicator.LablelValue = (amount - _cardsInSlotsCount) < 0 ? 0 : amount - _cardsInSlotsCount;
        }
    }

    public void PlayPickSound()
    {
        Audio.SoundManager.instance.PlaySound(new Audio.Sound(soundMovingCard));
    }

    public void DoDrop(GameObject craftCard)
    {
        DragableCraftCard card = craftCard.GetComponent<DragableCraftCard>();

        // A copy of the same product is absorbed: the count drops by one and the copy is
        // destroyed.
        if (card != null && card.Card.sku == _product.sku)
        {
            PlayPickSound();
            cardsInSlotsCount--;

            // Detaches the copy from its parent before destroying it.
            craftCard.transform.parent = null;
            Destroy(card.gameObject);

            Messenger.Broadcast("OnCardDrop");
        }
        else { 
            // A copy of another product is handed to the CraftCardPrefab it sits under, so that
            // card can take it back.
            craftCard.transform.parent.GetComponent<CraftCardPrefab>().DoDrop(craftCard);
        }
    }

    public void SetColorToNarmal()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();

        foreach(UIWidget widget in widgets)
        {
            // Widgets already fully transparent are left hidden.
            if (widget.color.a != 0)
            {
                Color startColor = widget.color;
                startColor.a = 0.5f;
                TweenColor.Begin(widget.gameObject, 0.05f, startColor);
            }
        }

        _canMove = false;
        // Turns off the button and its scale effect, together with _canMove, so the dimmed card
        // ignores drags and selection.
        gameObject.GetComponent<UIButton>().enabled = false;
        gameObject.GetComponent<UIButtonScale>().enabled = false;
    }

    public void SetColorToShadow()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();

        foreach (UIWidget widget in widgets)
        {
            // Skips the button's tween target, whose color the button itself drives, and widgets
            // kept fully transparent, so they stay hidden.
            if (widget != gameObject.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>() && widget.color.a != 0)
            {
                Color startColor = widget.color;
                startColor.a = 1;
                TweenColor.Begin(widget.gameObject, 0.05f, startColor);
            }
        }


        _canMove = true;
        gameObject.GetComponent<UIButton>().enabled = true;
        gameObject.GetComponent<UIButtonScale>().enabled = true;
    }

    void OnDrag(Vector2 delta)
    {
        if (!_canMove)
            return;            

        // Normalizing makes the check below depend only on direction. For example, delta (-3, 1)
        // becomes about (-0.95, 0.32): y is within ±0.65 and x ≤ 0, so a copy spawns. (-1, -1)
        // gives y ≈ -0.71 and does nothing.
        delta.Normalize();

        GameObject object1 = UICamera.hoveredObject;


        // Reacts only while the pointer is still over this card.
        if (object1 != gameObject)
            return;

        this.SendMessage("SM_OnHover", false);

        if (delta.y > -0.65 && delta.y < 0.65 && delta.x <= 0)
        {

            GameObject newCraftCard = (GameObject)Instantiate(DragableCraftCard);
            newCraftCard.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            newCraftCard.GetComponent<DragableCraftCard>().SetConfig(this);
            // The copy's collider stays off while it is first grabbed.
            newCraftCard.collider.enabled = false;
            cardsInSlotsCount++;
            

            // Once more copies exist than amount, the extra copy is marked as not droppable.
            if ((amount - _cardsInSlotsCount) < 0)
                newCraftCard.GetComponent<DragableCraftCard>().CanBeDropped = false;

            
            // Simulates a press so the new copy starts following the pointer at once.
            newCraftCard.SendMessage("OnPress", true);
        }
    }

    public void SM_ShowCardInfo()
    {
        Messenger.Broadcast<string>("ShowExtraCardInfoPopup", _product.sku);
    }


    public void SM_CardClicked()
    {

        // Clicks within the 0.25 s window add up. Only the first click schedules the check, so a
        // double click gives 2 and does not select.
        clicked++;

        if (!IsInvoking("IM_WaitForNextClick"))
        {
            Invoke("IM_WaitForNextClick", 0.25F);
        }
    }

    void IM_WaitForNextClick()
    {
        // Select with single click
        if (clicked <= 1)
        {
            OnCardSelected();
        }

        clicked = 0;
    }

    public void OnCardSelected()
    {
        if (!_canMove)
            return;

        Messenger.Broadcast<CraftCardPrefab>("OnCraftCardSelected", this);
    }

    public string getTitle()
    {
        return _product.title;
    }

}
