/*
 * Fills a card's UI from the extra-card config found by SKU. Init(CardProfile) sets the icon, the
 * team colour and the available and in-use counts. It keeps the profile for the rarity checks and
 * SM_ShowCardInfo. Init(string) sets only the icon and colour and keeps the SKU for
 * SM_ShowCardInfoBySku. Both return without changes on null or empty input.
 */
using UnityEngine;

public class CardPrefab : MonoBehaviour
{
    public UISprite sprite;

    public Indicator indicatorAvailable;
    public Indicator indicatorInUse;

    Product _product;
    CardProfile _cardProfile;
    string _sku;

    public void Init(CardProfile c)
    {
        if (c == null)
            return;

        _cardProfile = c;

        ExtraCardConfig config = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(_cardProfile.sku);

        if (sprite != null)
        {
            // The sprite name is the part of the icon string after the first ':', and the material
            // is tinted with team 1's colour.
            sprite.spriteName = config.icon.Split(new char[] { ':' })[1];
            sprite.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
        }

        if (indicatorAvailable != null)
        {
            indicatorAvailable.LablelValue = _cardProfile.amountValue;
        }

        if (indicatorInUse != null)
        {
            indicatorInUse.LablelValue = _cardProfile.inUse;
        }
    }

    public void Init(string cardType)
    {
        if (string.IsNullOrEmpty(cardType))
            return;

        _sku = cardType;

        ExtraCardConfig config = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(cardType);

        if (sprite != null)
        {
            sprite.spriteName = config.icon.Split(new char[] { ':' })[1];
            sprite.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
        }
    }

    /// <summary>
    /// Depends on the profile from Init(CardProfile); it tests the available amount, not inUse.
    /// </summary>
    public bool IsInUse()
    {
        return _cardProfile.amountValue > 0;
    }

    public bool IsCommon()
    {
        // Rarity checks compare exact, case-sensitive strings against the profile set by
        // Init(CardProfile).
        return _cardProfile.rarity == "common";
    }

    public bool IsSeldom()
    {
        return _cardProfile.rarity == "seldom";
    }

    public bool IsRare()
    {
        return _cardProfile.rarity == "rare";
    }

    #region UI event listeners
    public void SM_ShowCardInfo()
    {
        // The popup receives the profile's SKU; the same SKU is then sent as a tracking event.
        Messenger.Broadcast<string>("ShowExtraCardInfoPopup", _cardProfile.sku);
        KontagentEventTracker.Instance.SendEvent("PowerCardsClick", _cardProfile.sku);
    }

    public void SM_ShowCardInfoBySku()
    {
        Messenger.Broadcast<string>("ShowExtraCardInfoPopup", _sku);
    }
    #endregion
}
