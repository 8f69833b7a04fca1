/*
 * A team card in a centering scroll list on account creation. Init sets the team and sprite and
 * hides the card when no product is available. A click finds the parent UICenterOnChild,
 * subscribes to its finish event and centers on this card. When centering finishes, only the
 * centered card checks its toggle and broadcasts OnTeamChanged.
 */
using UnityEngine;

public class TeamCreateAccount : MonoBehaviour
{

    public TeamConfig team;
    public UISprite icon;
    public UISprite glow;
    private bool _bSelected = false;

    public AudioClip cardSelected;

    /// <summary>
    /// Comes from SetCenterOnChild or is found lazily on the first click.
    /// </summary>
    private UICenterOnChild centerOnChild;

    public void Init(TeamConfig newTeam)
    {
        team = newTeam;
        icon.spriteName = team.Icon;
        HandleTeamProduct();
    }

    public void OnEnable()
    {        
        Messenger.AddListener("OnTeamPrefabDeselected", OnTeamPrefabDeselected);
        if (centerOnChild != null)
        {
            // The handler is removed before adding, so re-enabling never subscribes it twice.
            centerOnChild.onFinished -= SM_ChangeSelectedTeam;
            centerOnChild.onFinished += SM_ChangeSelectedTeam;
        }
    }

    public void OnDisable()
    {
        Messenger.RemoveListener("OnTeamPrefabDeselected", OnTeamPrefabDeselected);
        if (centerOnChild != null)
        {
            centerOnChild.onFinished -= SM_ChangeSelectedTeam;
        }
    }

    public void SM_ChangeSelectedTeam()
    {
        // Every subscribed card receives onFinished; only the one now centered reacts.
        if (centerOnChild != null && gameObject == centerOnChild.centeredObject)
        {
            gameObject.GetComponent<UIToggle>().value = true;
            Messenger.Broadcast<TeamConfig>("OnTeamChanged", team);
        }
    } 



    /// <summary>
    /// Scales the card back to 1 over 0.05 seconds if it is flagged as selected.
    /// </summary>
    public void OnTeamPrefabDeselected()
    {
        if (_bSelected)
        {
            _bSelected = false;
            TweenScale.Begin(this.gameObject, 0.05f, new Vector3(1, 1, 1));
        }
    }

    private void OnClick()
    {

        // Lazy lookup; it subscribes once, when the component is first found.
        if (centerOnChild == null)
        {
            centerOnChild = NGUITools.FindInParents<UICenterOnChild>(gameObject);
            if (centerOnChild != null)
            {
                centerOnChild.onFinished += SM_ChangeSelectedTeam;
            }
        }

        if (centerOnChild != null)
        {           
            centerOnChild.CenterOn(transform);

            // The selection sound plays only if a centering component exists.
            Audio.SoundManager.instance.Play(new Audio.Sound(cardSelected));
        }
    }

    public void HandleTeamProduct()
    {

        Product product = ShopController.Instance.GetProduct((ShopController.ProductIDs)team.Id);

        // Hides the card when there is no product, or when status is 1 with stockedValue 0; other
        // combinations stay visible.
        if (product == null || (product.status == 1 && product.stockedValue == 0))
        {
            this.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Stores the component and subscribes; OnEnable and OnDisable then rebind it on later enable
    /// cycles.
    /// </summary>
    public void SetCenterOnChild(UICenterOnChild _centerOnChild)
    {
        this.centerOnChild = _centerOnChild;
        if (centerOnChild != null)
        {
            centerOnChild.onFinished += SM_ChangeSelectedTeam;
        }
    }


 


}
