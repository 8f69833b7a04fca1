/*
 * Shows one extra card in the card list with a count of copies still free to place. SetupProfile
 * loads the config by the profile's sku, sets the tinted icon and sets the starting amount.
 * UpdateView later recomputes amount from the shop product, or from HotSeatController in HotSeat.
 * It hides the view when there is no product, or when the product is status 1 with no card slots.
 * The indicator shows amount minus cardsInSlotsCount, and taps go through a short timer that tells
 * a single tap from several.
 */
using Audio;
using System;
using UnityEngine;

public class ExtraCardViewPrefab : MonoBehaviour
{
    private Product product;
    public UISprite icon;
    public Indicator indicator;
    public ExtraCardConfig config;
    public int _cardsInSlotsCount;
    private CardProfile profile;
    public AudioClip soundMovingCard;
    public int amount;
    public int clicked = 0;

    public int cardsInSlotsCount
    {
        get { return _cardsInSlotsCount; }
        set
        {
            _cardsInSlotsCount = value;
            // The shown value is clamped at zero: with amount 3, setting 5 shows 0 and setting 1
            // shows 2.
            indicator.LablelValue = amount - _cardsInSlotsCount < 0 ? 0 : amount - _cardsInSlotsCount;
        }
    }

    public void PlaySound()
    {
        SoundManager.instance.Play(new Sound(soundMovingCard));
    }


    public void SetupProfile(CardProfile profile)
    {
        this.profile = profile;
        // SetupProfile must run before UpdateView, SM_ShowInfo or a tap, since each of them reads
        // config.sku.
        config = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(profile.sku);
        // icon is split on ':' and the part after the first colon is used as the sprite; with
        // no colon this index throws.
        icon.spriteName = config.icon.Split(':')[1];
        icon.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
        
        product = ShopController.Instance.GetProduct(config.sku);
        amount = this.profile.amountValue;

        indicator.LablelValue = amount - cardsInSlotsCount;
    }

    public void UpdateView()
    {

        product = ShopController.Instance.GetProduct(config.sku);
        if (product != null)
        {
            if (product.status == 1 && product.cardSlots == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                if(GameController.gameMode == GameMode.HotSeat)
                {
                    amount = HotSeatController.Instance.extraCardsAmount;
                }
                else
                {
                    amount = product.cardSlots;
                }
                indicator.LablelValue = amount - cardsInSlotsCount;
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }


    public void SM_ShowInfo()
    {
        Messenger.Broadcast<string>("ShowExtraCardInfoPopup", config.sku);
    }

    /// <summary>
    /// Each tap adds to clicked, and only the first one starts the 0.25 s timer. Two taps 0.1 s
    /// apart leave clicked at 2, so the info popup opens instead of a selection change.
    /// </summary>
    public void SM_CardSelected()
    {
        clicked++;
        if (!IsInvoking("IM_WaitForNextClick"))
            Invoke ("IM_WaitForNextClick", 0.25f);
    }

    void IM_WaitForNextClick()
    {
        if (clicked > 1)
        {
			Messenger.Broadcast<string>("ShowExtraCardInfoPopup", config.sku);
        }
        else
        {
            Messenger.Broadcast<ExtraCardViewPrefab>("OnSelectedCardChange", this);
        }
        clicked = 0;
    }

    /// <summary>
    /// A dragged copy of this card flew back without being placed in a slot: the card is counted
    /// back and the copy destroyed.
    /// </summary>
    public void DestroyCardSlot(GameObject copy)
    {
        // Going through the property also refreshes the indicator label.
        cardsInSlotsCount--;
        copy.transform.parent = null;
        Destroy(copy);
    }

    #region ??? I don't know how it works

    public void OnDrop(GameObject go)
    {
    }

    void OnDrag(Vector2 delta)
    {
    }

    #endregion
}
