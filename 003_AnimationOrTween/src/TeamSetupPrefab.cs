/*
 * One team card in an NGUI centering carousel. Init loads the icon and hides the card when its
 * product is missing, or owned and no longer offered. The team is reported through "OnTeamChanged"
 * when Click is called or when centering finishes with this card in the middle. A click on the
 * card that is already centered also opens its product info form.
 */
using UnityEngine;

public class TeamSetupPrefab : MonoBehaviour
{
	public TeamConfig team;
	public UITexture icon;
	
	private bool isSelected = false;
	
	public AudioClip cardSelected;
	
	private UICenterOnChild center;
	
	public void Init(TeamConfig configTeam)
	{
		team = configTeam;
		icon.mainTexture = ResourcesHelper.Load(configTeam.Icon,typeof(Texture)) as Texture;
		if (icon.material == null){
			Material mt = new Material(icon.shader);
			mt.mainTexture = icon.mainTexture;
			icon.material = mt;
		}
		CheckForAvailability();
	}

    public void SetJoystick(UICenterOnChild center)
    {
        this.center = center;
        if(center != null)
        {
            center.onFinished += SM_ChangeTeam;
        }
    }
	
	
	public void OnEnable(){
		Messenger.AddListener("OnTeamPrefabDeselected", Deselect);
	}
	
	public void OnDisable(){
		Messenger.RemoveListener("OnTeamPrefabDeselected", Deselect);
        if (center != null)
        {
            center.onFinished -= SM_ChangeTeam;
        }
    }

    public void SM_ChangeTeam()
    {
        if (center != null
            && gameObject == center.centeredObject)
        {
            Messenger.Broadcast<TeamConfig>("OnTeamChanged", team);
        }
    }
	
	public void Click()
	{
		Messenger.Broadcast<TeamConfig>("OnTeamChanged", team);
		// The deselect broadcast goes out before isSelected is set, so this card ends up enlarged
		// while previously selected cards shrink back.
		Messenger.Broadcast("OnTeamPrefabDeselected");
		isSelected = true;
		TweenScale.Begin(gameObject, 0.05f, new Vector3(1.1f,1.1f,1.1f));
	}
	
	public void Deselect(){
		if (isSelected){
			isSelected = false;
			TweenScale.Begin(gameObject, 0.05f, new Vector3(1f,1f,1f));
		}
	}

	private void OnClick(){
        if (ShopController.Instance.GetProduct(team.sku) == null)
            return;

        if (gameObject.GetComponentInParent<UICenterOnChild>().centeredObject == gameObject)
        {
            Messenger.Broadcast<BaseProductConfig>("UpdateProductInfoForm", team);
		}

        // The carousel is looked up here when SetJoystick never supplied it; centering then ends
        // in SM_ChangeTeam.
        if (center == null)
        {
            center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
            if (center != null)
            {
                center.onFinished += SM_ChangeTeam;
            }
        }
        if (center != null)
            center.CenterOn(transform);
	}

	public void CheckForAvailability()
	{
		Product product = ShopController.Instance.GetProduct(team.sku);
		
		//owned and not available
		if(product == null ||product.stockedValue == 1 && product.status == 0)
		{
			gameObject.SetActive(false);
		}
	}
}
