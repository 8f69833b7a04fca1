/*
 * Shows one product's description inside a sliding popup. An "UpdateProductInfoForm" broadcast is
 * routed by the config's runtime type to a matching builder. The builder sets the popup width,
 * destroys the description shown before, instantiates a type-specific prefab from Resources, fills
 * it with the config and parents it under this form at a fixed x offset. The popup is then opened,
 * and "OnHideDescriptionPopup" hides it. Both listeners exist only while the form is enabled.
 */
using UnityEngine;

public class TeamInfoForm : MonoBehaviour {
	
	/// <summary>
	/// Holds the one description this form shows; each builder destroys it before creating the
	/// next, so a new product replaces the previous one.
	/// </summary>
	private GameObject descriptions = null;
	public SlidingPopup slidingPopup;
	private void OnEnable (){
		Messenger.AddListener<BaseProductConfig>("UpdateProductInfoForm", OnUpdateProductInfo);
		Messenger.AddListener("OnHideDescriptionPopup", OnCloseThis);
	}

    private void OnCloseThis()
    {
        slidingPopup.GetComponent<SlidingPopup>().SM_HidePopup();
    }
	
	private void OnDisable (){
		Messenger.RemoveListener<BaseProductConfig>("UpdateProductInfoForm", OnUpdateProductInfo);
		Messenger.RemoveListener("OnHideDescriptionPopup", OnCloseThis);
	}

	/// <summary>
	/// Team pages get the widest popup (850) and sit at x 350. The other builders follow the same
	/// steps with their own width, prefab path, fill method and offset.
	/// </summary>
	private void OnShowTeamInfo(TeamConfig productConfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 850;
        }
		if (descriptions != null){
			Destroy(descriptions);
		}
		descriptions = Instantiate(((ResourcesHelper.Load("HUD/TeamDescription", typeof(GameObject))) as GameObject)) as GameObject;
		
		// SetConfig runs before parenting, so the unit entries and buy state are built while the
		// instance still has no parent.
		descriptions.GetComponent<TeamDescriptionPopup>().SetConfig(productConfig);
		
		descriptions.transform.parent = transform;
		descriptions.transform.localPosition = new Vector3(350, 0);
    }

    private void OnShowAvatarPackInfo(AvatarPack productConfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 800;
        }
        if (descriptions != null)
        {
            Destroy(descriptions);
        }
        descriptions = Instantiate(((ResourcesHelper.Load("HUD/AvatarPackDescription", typeof(GameObject))) as GameObject)) as GameObject;

        descriptions.GetComponent<AvatarPackDescriptionPopup>().UpdateInfo(productConfig);

        descriptions.transform.parent = transform;
        descriptions.transform.localPosition = new Vector3(300, 0);
    }

    private void OnShowBoosterPackConfig(BoosterPackConfig productConfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 820;
        }
        if (descriptions != null)
        {
            Destroy(descriptions);
        }
        descriptions = Instantiate(((ResourcesHelper.Load("HUD/BoosterPackDescription", typeof(GameObject))) as GameObject)) as GameObject;

        descriptions.GetComponent<BoosterPackDescriptionPopup>().SetObjects(productConfig);

        descriptions.transform.parent = transform;
        descriptions.transform.localPosition = new Vector3(150, 0);
    }

    private void OnShowColorsPackConfig(TeamColorsConfig productConfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 800;
        }
        if (descriptions != null)
        {
            Destroy(descriptions);
        }
        descriptions = Instantiate(((ResourcesHelper.Load("HUD/ColorsPackDescription", typeof(GameObject))) as GameObject)) as GameObject;

        descriptions.GetComponent<ColorsPackDescriptionPopup>().FillInfo(productConfig);

        descriptions.transform.parent = transform;
        descriptions.transform.localPosition = new Vector3(270, 0);
    }

    private void OnShowSpyglassInfo(SpyglassConfig productConfig)
    {
        if (slidingPopup)
        {
            slidingPopup.width = 800;
        }
        if (descriptions != null)
        {
            Destroy(descriptions);
        }
        descriptions = Instantiate(((ResourcesHelper.Load("HUD/SpyglassDescription", typeof(GameObject))) as GameObject)) as GameObject;

        descriptions.GetComponent<SpyglassDescriptionPopup>().SetCard(productConfig);

        descriptions.transform.parent = transform;
        descriptions.transform.localPosition = new Vector3(270, 0);
    }
	
	/// <summary>
	/// The type checks run in order and the first match wins; an unknown type only logs an error.
	/// </summary>
	private void OnUpdateProductInfo(BaseProductConfig config){
        if (config is TeamConfig)
        {
            OnShowTeamInfo(config as TeamConfig);
        }
        else if (config is AvatarPack)
        {
            OnShowAvatarPackInfo(config as AvatarPack);
        }
        else if (config is BoosterPackConfig)
        {
            OnShowBoosterPackConfig(config as BoosterPackConfig);
        }
        else if (config is TeamColorsConfig)
        {
            OnShowColorsPackConfig(config as TeamColorsConfig);
        }
        else if (config is SpyglassConfig)
        {
            OnShowSpyglassInfo(config as SpyglassConfig);
        }
        else
        {
            DebugUtils.LogError("Unsupported Product Config type");
        }

        // Runs after every branch, including the unsupported one, which opens the popup with
        // whatever description was last built.
        slidingPopup.OpenPopup();
	}
}
