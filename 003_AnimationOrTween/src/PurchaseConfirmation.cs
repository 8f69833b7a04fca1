/*
 * Runs a purchase confirmation popup for a store item. InitWithProduct stores the Product and
 * multiplier, then picks a set-up by the config's runtime type, and each set-up fills the prompt
 * text, the icon and the two buy-button labels. The soft-currency button and the real-money button
 * are shown only when their onChoice callback is set, and the "or" label only when both are
 * visible; the setters and OnEnable keep these in step. Booster-pack icons load asynchronously and
 * are finished in OnConfigImageLoadComplete, which brings in the icon and removes the spinner.
 */
using UnityEngine;


/// <summary>
/// Confirmation dialog for any <see cref="BaseProductConfig"/> based configuration
/// </summary>
public class PurchaseConfirmation : Popup
{
    public GameObject buyCommon;
    public GameObject buyVIP;

    public UILabel labelOr;
    public UITablePositioned buttonLayout;
    public UILabel labelText;
    public UILabel qwy;
    public UITablePositioned table;
    public GameObject qwyObject;
    public UISprite icon;
    public UITexture iconTexture;
    public GameObject spin;

    private int multiplier;
    private Product product;

    private string mainLocalizationKey = "const_WishToPurchase";


    public void InitWithProduct(BaseProductConfig base_product, Product product, int multiplier)
    {
        // These are stored before the dispatch because each set-up path reads product and
        // multiplier, through UpdatePurchaseLabel or its own price code.
        this.product = product;
        this.multiplier = multiplier;

        // The type tests run in this order and the first match wins. Any other config gets only
        // the generic prompt and the default labels.
        if (base_product is TeamConfig)
        {
            InitWithTeam_and_set_LABEL_ICON(base_product as TeamConfig);
        }
        else if (base_product is ExtraCardConfig)
        {
            InitWithExtraCardConfig_and_set_LABEL_ICON(base_product as ExtraCardConfig);
        }
        else if (base_product is AvatarPack)
        {
            InitWithAvatarPack_and_set_LABEL_ICON(base_product as AvatarPack);
        }
        else if (base_product is TeamColorsConfig)
        {
            InitWithTeamColorsConfig_and_LABEL_ICON(base_product as TeamColorsConfig);
        }
        else if (base_product is CurrencyPack)
        {
            InitWithCurrencyPack_and_set_LABEL_ICON(base_product as CurrencyPack);
        }
        else if (base_product is BoosterPackConfig)
        {
            InitWithBoosterPack_and_set_LABEL_ICON(base_product as BoosterPackConfig);
        }

        else
        {
            if (labelText != null)
            {
                // The localized template gets the item's localized name as its first argument.
                labelText.text = string.Format(Localization.Get(mainLocalizationKey), Localization.Get(base_product.localizationKey));
            }

            UpdatePurchaseLabel();
        }

        if (qwy != null)
        {
            // A quantity badge appears only for multiples above one. table.Reposition then lays
            // out the row again after the badge is shown or hidden.
            if (multiplier > 1)
            {
                qwyObject.SetActive(true);
                qwy.text = multiplier.ToString();
            }
            else
            {
                qwyObject.SetActive(false);
            }

            table.Reposition();
        }
    }

    private void UpdatePurchaseLabel()
    {
        string priceText = product.priceDollars.ToString();
        if (priceText == "0")
        {
            priceText = Localization.Get("const_Buy");
        }

        // The VIP button gets the store price text with its digits reordered, or the localized Buy
        // word when there is no price text. The common button gets the soft cost times the
        // multiplier, so 20 with multiplier 2 shows 40.
        if (!string.IsNullOrEmpty(product.priceText))
        {
            priceText = GetNumbersRTLFix(product.priceText);
        }
        else
        {
            priceText = Localization.Get("const_Buy");
        }

        buyCommon.GetComponentInChildren<UILabel>().text = (product.bonesCost * multiplier).ToString();
        buyVIP.GetComponentInChildren<UILabel>().text = priceText;
    }

    private void InitWithTeam_and_set_LABEL_ICON(TeamConfig teamConfig)
    {
        labelText.text = string.Format(Localization.Get(mainLocalizationKey), Localization.Get(teamConfig.localizationKey));
        // The team's store picture is loaded synchronously by path and sized to its pixel
        // dimensions.
        iconTexture.mainTexture = (Texture2D)ResourcesHelper.Load(teamConfig.StorePicture, typeof(Texture2D));
        iconTexture.MakePixelPerfect();

        UpdatePurchaseLabel();
    }

    private void InitWithExtraCardConfig_and_set_LABEL_ICON(ExtraCardConfig extraCardConfig)
    {
        labelText.text = string.Format(Localization.Get(mainLocalizationKey), Localization.Get(extraCardConfig.localizationKey));
        // icon is "atlas:sprite"; without a colon, index 1 throws.
        icon.atlas = AtlasKeeper.Instance.GetAtlas(extraCardConfig.icon.Split(':')[0]);
        icon.spriteName = extraCardConfig.icon.Split(':')[1];
        icon.MakePixelPerfect();

        UpdatePurchaseLabel();
    }

    private void InitWithBoosterPack_and_set_LABEL_ICON(BoosterPackConfig boosterPackConfig)
    {
        labelText.text = string.Format(Localization.Get(mainLocalizationKey), Localization.Get(boosterPackConfig.localizationKey));
        // This only starts the load; the icon is set later in OnConfigImageLoadComplete, while the
        // prompt and price labels are filled right away.
        BundleManager.Instance.LoadObjectAsync(boosterPackConfig.bundleUID, boosterPackConfig.Icon, typeof(Texture2D), OnConfigImageLoadComplete);

        UpdatePurchaseLabel();
    }

    private void InitWithAvatarPack_and_set_LABEL_ICON(AvatarPack avatarPack)
    {
        labelText.text = string.Format(Localization.Get(mainLocalizationKey), Localization.Get(avatarPack.localizationKey));
        // This uses the same atlas-and-sprite split as the extra-card icon, so for
        // "atlasName:spriteName" the first part picks the atlas and the second the sprite.
        icon.atlas = AtlasKeeper.Instance.GetAtlas(avatarPack.imageName.Split(':')[0]);
        icon.spriteName = avatarPack.imageName.Split(':')[1];
        icon.MakePixelPerfect();

        UpdatePurchaseLabel();
    }

    private void InitWithTeamColorsConfig_and_LABEL_ICON(TeamColorsConfig teamColorsConfig)
    {
        labelText.text = string.Format(Localization.Get(mainLocalizationKey), Localization.Get(teamColorsConfig.localizationKey));
        icon.atlas = AtlasKeeper.Instance.GetAtlas(teamColorsConfig.Icon.Split(':')[0]);
        icon.spriteName = teamColorsConfig.Icon.Split(':')[1];
        icon.MakePixelPerfect();

        UpdatePurchaseLabel();
    }

    private void InitWithCurrencyPack_and_set_LABEL_ICON(CurrencyPack currencyPack)
    {
        labelText.text = string.Format(Localization.Get(mainLocalizationKey), Localization.Get(currencyPack.localizationKey));
        // Only the sprite name changes, so the icon keeps whatever atlas the sprite already has.
        icon.spriteName = currencyPack.icon;
        icon.MakePixelPerfect();
        string priceText = product.priceDollars.ToString();
        if (priceText == "0")
        {
            priceText = Localization.Get("const_Buy");
        }

        // Both buttons get the same store price text here, with no digit reordering and no
        // soft-currency cost.
        if (!string.IsNullOrEmpty(product.priceText))
        {
            priceText = product.priceText;
        }
        else
        {
            priceText = Localization.Get("const_Buy");
        }

        buyCommon.GetComponentInChildren<UILabel>().text = priceText;
        buyVIP.GetComponentInChildren<UILabel>().text = priceText;
    }

    public override Callback onChoice1
    {
        get
        {
            return base.onChoice1;
        }
        set
        {
            // The button is visible only while a callback is set, and the layout is flagged to
            // rearrange on its next update.
            buyCommon.SetActive(value != null);
            if (buttonLayout != null)
            {
                buttonLayout.repositionNow = true;
            }

            base.onChoice1 = value;
            // This runs after SetActive because CheckForOrLabel reads the activeSelf flag of both
            // buttons.
            CheckForOrLabel();
        }
    }

    public override Callback onChoice2
    {
        get
        {
            return base.onChoice2;
        }
        set
        {
            buyVIP.SetActive(value != null);
            if (buttonLayout != null)
            {
                buttonLayout.repositionNow = true;
            }

            base.onChoice2 = value;
            CheckForOrLabel();
        }
    }

    private void OnEnable()
    {
        // Skipped until InitWithProduct has stored a product. After that, each enable works out
        // button and badge visibility again from the current callbacks and multiplier.
        if (product != null)
        {
            buyCommon.SetActive(onChoice1 != null);
            buyVIP.SetActive(onChoice2 != null);
            if (multiplier <= 1 && qwyObject != null)
            {
                qwyObject.SetActive(false);
            }

            CheckForOrLabel();
        }
    }

    private void CheckForOrLabel()
    {
        // activeSelf ignores parent objects, so the result depends only on the two buttons' own
        // flags.
        if (!buyVIP.activeSelf || !buyCommon.activeSelf)
        {
            labelOr.gameObject.SetActive(false);
        }
        else
        {
            labelOr.gameObject.SetActive(true);
        }
    }

    private void OnConfigImageLoadComplete(UnityEngine.Object obj, bool isError)
    {
        Texture2D texture = obj as Texture2D;
        if (texture != null)
        {
            iconTexture.mainTexture = texture;
        }

        // On error the icon is shown without its fade and the spinner is hidden at once. Any
        // texture that did arrive has already been applied above.
        if (isError)
        {
            iconTexture.gameObject.GetComponent<TweenAlpha>().enabled = false;
            iconTexture.gameObject.SetActive(true);
            spin.SetActive(false);
        }
        else
        {
            // On success the icon's fade is enabled and the spinner's tween is started. The
            // handler is added as one-shot (the true argument), so it removes itself after
            // disabling the tween and hiding the spinner.
            iconTexture.gameObject.GetComponent<TweenAlpha>().enabled = true;
            iconTexture.gameObject.SetActive(true);
            TweenAlpha t = spin.GetComponent<TweenAlpha>();
            // If the spinner has no TweenAlpha, it is left as it is.
            if (t != null)
            {
                t.enabled = true;
                EventDelegate.Add(t.onFinished, () =>
                {
                    t.enabled = false;
                    spin.SetActive(false);
                }, true);
            }
        }
    }

    public string GetNumbersRTLFix(string input)
    {
        // Same reordering as in PricingLabel: "$12.99" becomes "[ffeebc]$[-] 12.99".
        int startIndex = input.IndexOfAny("0123456789".ToCharArray());
        int endIndex = input.LastIndexOfAny("0123456789".ToCharArray());
        string digits = input.Substring(startIndex, endIndex - startIndex + 1);
        input = input.Replace(digits, string.Empty);
        input = string.Format("[ffeebc]{0}[-] ", input);
        input = input.Insert(input.Length, digits);
        return input;
    }
}
