/*
 * Builds the trophy detail popup: icon, localized title and description, a progress bar, and one
 * grid row per recognized reward. InitData stores the trophy and runs the four refresh methods
 * once; afterwards only progress is redrawn, each time the popup is enabled again. The trophy
 * state drives every part: 0 can show progress over a grayscale image, 1 shows the normal image, 2
 * a secret image with placeholder texts.
 */
using System;
using UnityEngine;

public class ProfileTrophyInfo : Popup
{
    public UILabel title;
    public UILabel description;
    public UITablePositioned grid;
    public UISprite progress;
    public UILabel progressLabel;
    public GameObject rewardCurrency;
    public GameObject rewardCard;
    public GameObject rewardAvatar;
    public UITexture iconTexture;
    public Shader normalShader;
    public Shader grayScaleShader;

    private TrophyDetails trophy;
    string titleSecret = "const_SecretTrophyTitle";
    string descriptionSecret = "const_SecretTrophyDescription";

    private void OnEnable()
    {
        // trophy is null until InitData runs, so an enable before that skips the refresh.
        if (trophy != null)
        {
            RefreshProgress();
        }
    }

    private void OnDisable()
    {
    }

    public void InitData(TrophyDetails trophy)
    {
        this.trophy = trophy;

        RefreshIcon();
        RefreshProgress();
        RefreshRewards();
        RefreshInfo();
    }

    public void RefreshProgress()
    {
        // Progress is shown only for locked trophies with some progress made.
        if (trophy.state == 0 && trophy.progress > 0)
        {
            // The bar's parent is toggled so the whole progress block shows or hides together.
            progress.parent.gameObject.SetActive(true);

            // ProgressPoints must not be zero, or the decimal division throws.
            decimal percentage = ((decimal)trophy.progress) / ((decimal)trophy.maxScore);
            if (percentage >= 1) // prevent to say user complete trophy when trophy state = 0
            {
                // Values above 1 are clamped too: progress 120 of 100 shows a bar at 0.99 and the
                // label 99%.
                percentage = 0.99m;
            }
            progress.fillAmount = (float)percentage;

            // Values from 0.99 on are floored and the rest rounded up: 0.995 shows 99% rather than
            // 100%, while 1 of 300 (about 0.0033) shows 1% rather than 0%.
            progressLabel.text = percentage >= 0.99m ? Math.Floor(percentage * 100m) + "%" : Math.Ceiling(percentage * 100m) + "%";
        }
        else
        {
            progress.parent.gameObject.SetActive(false);
        }
    }

    public void RefreshIcon()
    {
        // The pending texture request for iconTexture is cancelled before the state picks a new
        // image.
        ResourcesHelper.CancelTextureAsync(iconTexture);
        switch (trophy.state)
        {
            case 0:
                ResourcesHelper.LoadTextureAsuncAndAddToTransfrom(iconTexture, trophy.image);
                iconTexture.shader = grayScaleShader;
                break;
            case 1:
                ResourcesHelper.LoadTextureAsuncAndAddToTransfrom(iconTexture, trophy.image);
                iconTexture.shader = normalShader;
                break;
            case 2:
                ResourcesHelper.LoadTextureAsuncAndAddToTransfrom(iconTexture, UserController.trophy_secret_locked);
                iconTexture.shader = grayScaleShader;
                break;
            default:
                break;
        }
        
    }

    public void RefreshRewards()
    {
        // No reward array means no rows and no grid reposition.
        if (trophy.asRewardArray() == null)
        {
            return;
        }
        Reward[] rewards = trophy.asRewardArray();
        GameObject prefab = new GameObject();
        int rewardIterator = 0;
        foreach (Reward reward in rewards)
        {
            // The counter rises for every reward, skipped ones included, so names follow the array
            // position: a third entry is "reward3" even when the second had no item.
            rewardIterator++;
            if (reward.rewardItem == null)
            {
                continue;
            }
            if (reward.rewardItem.productID == ShopController.ProductIDs.BalanceOneCoin)
            {

                // Coin and crystal rewards share the currency prefab and differ only in the icon
                // sprite; the label shows the plain amount.
                prefab = (GameObject)Instantiate(rewardCurrency);

                prefab.transform.Find("Icon").GetComponent<UISprite>().spriteName = "ea_coins_pack1";
                prefab.GetComponentInChildren<UILabel>().text = reward.Amount.ToString();

                // Each row is parented to the grid at local zero; grid.Reposition after the loop
                // lays all rows out at once.
                prefab.transform.parent = grid.transform;
                prefab.transform.localPosition = Vector3.zero;
                prefab.name = "reward" + rewardIterator;
            }
            else if (reward.rewardItem.productID == ShopController.ProductIDs.BalanceOneCrystal)
            {
                prefab = (GameObject)Instantiate(rewardCurrency);
                prefab.transform.Find("Icon").GetComponent<UISprite>().spriteName = "ea_crystals_pack1";
                prefab.GetComponentInChildren<UILabel>().text = reward.Amount.ToString();
                prefab.transform.parent = grid.transform;
                prefab.transform.localPosition = Vector3.zero;
                prefab.name = "reward" + rewardIterator;
            }
            else
            {

                // Any other sku is tried first as an extra card, then parsed as an integer avatar
                // id; a reward matching neither adds no row.
                string id = reward.rewardItem.sku;
                //check if extra card
                ExtraCardConfig extraCardConfig = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(id);
                if (extraCardConfig != null)
                {
                    prefab = (GameObject)Instantiate(rewardCard);

                    // As with other config icons the string is "atlas:sprite", and only the sprite
                    // part is used, so the atlas stays the one set on the prefab.
                    prefab.transform.Find("Icon").GetComponent<UISprite>().spriteName = extraCardConfig.icon.Split(':')[1];

                    string quantity = string.Empty;
                    // The " xN" suffix appears only for amounts above 1, so 3 cards read as the
                    // card name plus " x3".
                    if (reward.Amount > 1)
                    {
                        quantity = " x" + reward.Amount;
                    }
                    prefab.GetComponentInChildren<UILabel>().text = Localization.Localize(extraCardConfig.localizationKey) + quantity;

                    prefab.transform.parent = grid.transform;
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.name = "reward" + rewardIterator;
                }
                else
                {
                    //check if avatar
                    AvatarPack avatar = AvatarsConfig.instance.GetAvatarById(int.Parse(id));
                    if (avatar != null)
                    {
                        prefab = (GameObject)Instantiate(rewardAvatar);

                        prefab.transform.Find("Icon").GetComponent<UISprite>().spriteName = avatar.icon.Split(':')[1];

                        string quantity = string.Empty;
                        if (reward.Amount > 1)
                        {
                            quantity = " x" + reward.Amount;
                        }
                        prefab.GetComponentInChildren<UILabel>().text = Localization.Localize(avatar.localizationKey) + quantity;

                        prefab.transform.parent = grid.transform;
                        prefab.transform.localPosition = Vector3.zero;
                        prefab.name = "reward" + rewardIterator;
                    }
                }
            }

        }

        grid.Reposition();
    }

    public void RefreshInfo()
    {
        // State 2 swaps both texts for the fixed secret keys, so a hidden trophy shows neither its
        // title nor its description.
        if (trophy.state == 2)
        {
            title.text = Localization.Localize(titleSecret);
            description.text = Localization.Localize(descriptionSecret);
        }
        else
        {
            title.text = Localization.Localize(trophy.title);
            description.text = Localization.Localize(trophy.description);
        }
    }
}
