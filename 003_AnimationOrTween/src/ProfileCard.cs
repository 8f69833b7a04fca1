/*
 * Shows one extra card's counts, name and icon. InitData(CardProfile) finds the card config by the
 * profile's sku and loads the icon from it. The parameterless InitData then fetches fresh stats
 * from ShopController by that sku, and either fills the labels or hides the card when the shop
 * returns none.
 */
using UnityEngine;

public class ProfileCard : MonoBehaviour
{
    public UISprite icon;

    public UILabel owned;
    public UILabel inUse;
    public UILabel avaliable;
    public UILabel nameLabel;

    private ExtraCardConfig cardConfig;
    private CardProfile profile;

    /// <summary>
    /// Initialise card
    /// </summary>
    public void InitData(CardProfile cardUsage)
    {
        profile = cardUsage;
        cardConfig = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(profile.sku);
        LoadIcon();
        InitData();
    }

    /// <summary>
    /// Refresh card info
    /// </summary>
    public void RefreshCardCount()
    {
        avaliable.text = profile.amountValue.ToString();
        inUse.text = profile.inUse.ToString();
        // Owned is the sum of available and in-use, so 3 available and 2 in use shows 5.
        owned.text = (profile.amountValue + profile.inUse).ToString();
        nameLabel.gameObject.GetComponent<UILocalize>().key = cardConfig.localizationKey;
        nameLabel.gameObject.GetComponent<UILocalize>().Localize();
    }

    /// <summary>
    /// Refreshs the card.
    /// </summary>
    public void InitData()
    {
        if (cardConfig != null)
        {
            // The profile passed to InitData(CardProfile) is replaced here by the shop's current
            // stats for the same sku.
            profile = ShopController.Instance.GetCardStats(cardConfig.sku);
            if (profile != null)
            {
                RefreshCardCount();
                icon.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Loads card icon
    /// </summary>
    private void LoadIcon()
    {
        // The config icon is read as "atlas:sprite": the part before the colon picks the atlas,
        // the part after names the sprite.
        icon.atlas = AtlasKeeper.Instance.GetAtlas(cardConfig.icon.Split(':')[0]);
        icon.spriteName = cardConfig.icon.Split(':')[1];
    }
    
    /// <summary>
    /// Opens buy form by event binding
    /// </summary>
    private void SM_ShowBuyForm()
    {
        Messenger.Broadcast<string>("ShowExtraCardInfoPopup", profile.sku);
    }
    

}
