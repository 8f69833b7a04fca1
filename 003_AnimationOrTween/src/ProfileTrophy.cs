/*
 * Shows one trophy tile: an icon whose texture and shader depend on the trophy state, and a
 * localized title. InitData(trophy) keeps the given trophy only for its code, then reloads the
 * current details from UserController and redraws from them. SM_ShowTrophyDetails opens a detail
 * popup built from the same trophy.
 */
using UnityEngine;

public class ProfileTrophy : MonoBehaviour
{
    public UITexture iconTexture;
    public Shader normalShader;
    public Shader grayScaleShader;
    public UILabel titleLabel;
    public GameObject infoPopupPrefab;
    public Material grayScaleMeterial;
    
    public TrophyDetails Tropy
    {
        get
        {
            return trophy;
        }
    }
    
    private int trophyState;
    private TrophyDetails trophy;
    string titleSecret = "const_SecretTrophyTitle";

    /// <summary>
    /// Initialize trophy info
    /// </summary>
    /// <param name="trophy">Trophy.</param>
    public void InitData(TrophyDetails trophy)
    {
        this.trophy = trophy;

        LoadIcon();
        InitData();
    }

    /// <summary>
    /// Refresh trophy states
    /// </summary>
    public void RefreshState()
    {
        // A state of 2 hides the real title behind the secret-trophy key.
        if(trophy.state == 2)
        {
            titleLabel.text = Localization.Localize(titleSecret);
        }else
        {
            titleLabel.text = Localization.Localize(trophy.title);
        }
    }
    
    /// <summary>
    /// Refreshs data in trophy
    /// </summary>
    public void InitData()
    {
        // The passed trophy is replaced by UserController's copy with the same code, so state,
        // image and title come from there.
        trophy = UserController.Instance.GetTrophyById(trophy.code);
        trophyState = trophy.state;
        // State 0 is drawn grayscale with its own image, 1 with the normal shader, 2 grayscale
        // with the shared secret image; any other value leaves the icon as it was.
        switch (trophyState)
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

        RefreshState();
    }

    /// <summary>
    /// Loads icon
    /// </summary>
    private void LoadIcon()
    {
    }
    
    /// <summary>
    /// Shows the trophy details.
    /// </summary>
    void SM_ShowTrophyDetails()
    {
        GameObject popup = (GameObject)Instantiate(infoPopupPrefab);
        popup.GetComponentInChildren<ProfileTrophyInfo>().InitData(trophy);
        PopupStack.Instance.OpenPopup(popup);
    }
}
