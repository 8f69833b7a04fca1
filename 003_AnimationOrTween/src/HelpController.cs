/*
 * Shows a help balloon over this object while the shared help mode is on, and opens an info popup
 * when that balloon is clicked. Messenger events switch help on and off. Activation runs in two
 * passes 0.06 s apart: the first clears the card and tile selection, and the second builds the
 * balloon with a child trigger that takes over this object's click area. Deactivation, or
 * disabling the component, destroys the balloon and re-enables this object's own collider and
 * button. Tutorial checks against TutorialAI can block both closing help and opening popups.
 */
using UnityEngine;



public class HelpController : MonoBehaviour
{
  /// <summary>
  /// Prefab cloned on each activation; its name also decides which HUD container the clone is
  /// parented to.
  /// </summary>
  public GameObject helpBalloon;

  /// <summary>
  /// When set, the balloon spawns at this transform and is told to follow it if it has UIFollow2.
  /// The components on its parent decide which popup ShowHelpInfo opens.
  /// </summary>
  public Transform target;

  GameObject balloon;

  /// <summary>
  /// Added to this object's position only when target is null.
  /// </summary>
  public Vector3 offset = new Vector3(0, 0, 0);

  /// <summary>
  /// Its depth is copied onto the balloon's child widgets so the balloon draws at this widget's
  /// layer.
  /// </summary>
  public UIWidget widgetForTakingDepth;

  /// <summary>
  /// Static, so every HelpController shares one flag. An instance enabled while it is true builds
  /// its balloon at once.
  /// </summary>
  public static bool isHelpActive = false;

  /// <summary>
  /// False means the next IM_OnActivateHelp call is the preparing first pass; true means that call
  /// builds the balloon. Only OnDeactivateHelp resets it.
  /// </summary>
  bool isSystemDeactivation = false;

  private bool canActiveteBalloon = true;

  /// <summary>
  /// Hides or shows an existing balloon while help is active. A balloon built while this is false
  /// starts hidden.
  /// </summary>
  public bool CanActiveteBalloon
  {
    get
    {
      return canActiveteBalloon;
    }

    set
    {
      // Acts only on a real change, so setting the same value twice does nothing.
      if (canActiveteBalloon != value)
      {
        canActiveteBalloon = value;
        if (isHelpActive && canActiveteBalloon && balloon != null)
        {
          balloon.SetActive(true);
        }
        else if (isHelpActive && !canActiveteBalloon && balloon != null)
        {
          balloon.SetActive(false);
        }
      }
    }
  }

  void OnEnable()
  {
    Messenger.AddListener("OnActivateHelp", IM_OnActivateHelp);
    Messenger.AddListener("OnDeActivateHelp", OnDeactivateHelp);
    Messenger.AddListener("OnFallThroughClick", OnDeactivateHelp);
    Messenger.AddListener("OnTurnReplayStart", OnDeactivateHelp);
    Messenger.AddListener("OnBeforeBlitzAutosubmit", OnDeactivateHelp);
    Messenger.AddListener<Tile>("OnTileClick", OnTileClick);
    Messenger.AddListener<GameObject>("ShowHelpInfo", ShowHelpInfo);
    Messenger.AddListener("OnCardsDepthUpdated", UpdateDepth);
    Messenger.AddListener("OnLeftButtonPressedEvent", OnDeactivateHelp);
    Messenger.AddListener("OnRightButtonPressedEvent", OnDeactivateHelp);

    // Joins a help mode that another instance has already started.
    if (isHelpActive)
    {
      IM_OnActivateHelp();
    }
  }
  private void OnDisable()
  {
    Messenger.RemoveListener("OnActivateHelp", IM_OnActivateHelp);
    Messenger.RemoveListener("OnDeActivateHelp", OnDeactivateHelp);
    Messenger.RemoveListener("OnFallThroughClick", OnDeactivateHelp);
    Messenger.RemoveListener("OnTurnReplayStart", OnDeactivateHelp);
    Messenger.RemoveListener("OnBeforeBlitzAutosubmit", OnDeactivateHelp);
    Messenger.RemoveListener<Tile>("OnTileClick", OnTileClick);
    Messenger.RemoveListener<GameObject>("ShowHelpInfo", ShowHelpInfo);
    Messenger.RemoveListener("OnCardsDepthUpdated", UpdateDepth);
    Messenger.RemoveListener("OnLeftButtonPressedEvent", OnDeactivateHelp);
    Messenger.RemoveListener("OnRightButtonPressedEvent", OnDeactivateHelp);
    // Drops a pending second activation pass so no balloon is built after disable; the static flag
    // is left as it is.
    CancelInvoke("IM_OnActivateHelp");
    SM_OnDisable();
  }

  void IM_OnActivateHelp()
  {
    isHelpActive = true;
    // First pass: clear the selection, then rerun after 0.06 s with the flag set. The flag is
    // instance state, so an instance re-enabled after its first pass skips straight to building.
    if (!isSystemDeactivation)
    {
      GameController.Instance.SelectedCard = null;
      GameController.Instance.MassUnselectedTiles();
      isSystemDeactivation = true;
      Invoke("IM_OnActivateHelp", 0.06f);
      return;
    }



    // Skips the balloon when the first child UIWidget lies outside what its UIPanel shows.
    if (gameObject.GetComponentInChildren<UIWidget>() != null && !UIPanel.Find(gameObject.transform).IsVisible(gameObject.GetComponentInChildren<UIWidget>())) return;

    if (target == null)
    {
      // z is forced to 0 before offset is added; the rotation is the identity quaternion.
      balloon = (GameObject)Instantiate(helpBalloon, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 0) + offset, new Quaternion(0, 0, 0, 1));
    }
    else
    {
      balloon = (GameObject)Instantiate(helpBalloon, target.position, new Quaternion(0, 0, 0, 1));

      if (balloon.GetComponent<UIFollow2>() != null)
      {
        balloon.GetComponent<UIFollow2>().target = target;
      }


    }


    // The trigger is a child of the balloon that stands in for this object on clicks: it takes the
    // same world position and rotation, plus this object's local scale.
    GameObject trigger = NGUITools.AddChild(balloon);
    trigger.transform.position = gameObject.transform.position;
    trigger.transform.rotation = gameObject.transform.rotation;
    trigger.transform.localScale = gameObject.transform.localScale;


    // Ensures the trigger carries a UIWidget; UpdateDepth later sets its depth as well.
    if (trigger.GetComponent<UIWidget>() == null) trigger.AddComponent<UIWidget>();

    if (gameObject.GetComponent<BoxCollider>() != null)
    {
      BoxCollider collider = trigger.AddComponent<BoxCollider>();

      collider.center = gameObject.GetComponent<BoxCollider>().center;
      trigger.GetComponent<BoxCollider>().size = gameObject.GetComponent<BoxCollider>().size;

      // Turned off so clicks reach the trigger instead. OnDeactivateHelp and SM_OnDisable turn it
      // back on.
      gameObject.GetComponent<BoxCollider>().enabled = false;
    }
    else
    {
      UIWidget widget = gameObject.GetComponent<UIWidget>();

      BoxCollider collider = trigger.AddComponent<BoxCollider>();

      if (widget != null)
      {
        // NGUI drawingDimensions hold left, bottom, right, top. For (-50, -20, 50, 20) the
        // collider gets center (0, 0) and size (100, 40).
        Vector4 draw = widget.drawingDimensions;
        collider.center = new Vector3((draw.x + draw.z) * 0.5f, (draw.y + draw.w) * 0.5f);
        collider.size = new Vector3(draw.z - draw.x, draw.w - draw.y);
      }
      else
      {
        // With no widget on this object, the collider is sized from the widgets beneath it, with
        // zero depth.
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, true);
        collider.center = bounds.center;
        collider.size = new Vector3(bounds.size.x, bounds.size.y, 0f);
      }


    }



    // A click on the trigger sends SM_OnClick to the balloon.
    UIButtonMessage message = trigger.AddComponent<UIButtonMessage>();
    message.functionName = "SM_OnClick";
    trigger.GetComponent<UIButtonMessage>().target = balloon;

    // Disabled so this button does not act while the balloon covers it.
    if (gameObject.GetComponent<UIButton>() != null)
    {
      gameObject.GetComponent<UIButton>().enabled = false;
    }

    // Points the tween from the spawn position to 10 units above it.
    if (balloon.GetComponent<TweenPosition>() != null)
    {
      balloon.GetComponent<TweenPosition>().from = balloon.transform.position;
      balloon.GetComponent<TweenPosition>().to = balloon.transform.position + new Vector3(0, 10, 0);
    }

    // The two named prefabs go to the unit container. Any other prefab goes to the controls
    // container with its local z set to 0.
    if (helpBalloon.name == "helpBalloonBoost" || helpBalloon.name == "helpBalloonOrdinary")
    {
      balloon.transform.parent = HUDRoot.helpBalloonContainerForUnits.transform;
    }
    else
    {
      balloon.transform.parent = HUDRoot.helpBalloonContainerForControles.transform;
      balloon.transform.localPosition = new Vector3(balloon.transform.localPosition.x, balloon.transform.localPosition.y, 0);
    }

    UpdateDepth();

    balloon.SetActive(CanActiveteBalloon);
  }

  void UpdateDepth()
  {
    // Only direct children are updated, and these include the trigger. This also runs on
    // OnCardsDepthUpdated.
    if (widgetForTakingDepth != null && balloon != null)
    {
      for (int i = 0; i < balloon.transform.childCount; i++)
      {
        UIWidget widget = balloon.transform.GetChild(i).gameObject.GetComponent<UIWidget>();
        if (widget != null)
        {
          widget.depth = widgetForTakingDepth.depth;
        }
      }
    }
  }

  void OnDeactivateHelp()
  {


    // During the tutorial's unit-info step, TutorialAI can veto closing help, which leaves the
    // flags and the balloon untouched.
    if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance != null && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID)
    {
      if (!TutorialAI.Instance.canDeactivateHelp)
      {
        return;
      }

    }


    isHelpActive = false;
    isSystemDeactivation = false;
    // Cancelling here stops a build from following a first pass when help is closed within 0.06 s.
    CancelInvoke("IM_OnActivateHelp");

    if (balloon != null)
    {
      // Removes the TweenPosition from the followed target, not from the balloon.
      if (balloon.GetComponent<UIFollow2>() != null && target.gameObject.GetComponent<TweenPosition>() != null)
      {
        Destroy(target.gameObject.GetComponent<TweenPosition>());
      }

      if (gameObject.GetComponent<BoxCollider>() != null)
      {
        gameObject.GetComponent<BoxCollider>().enabled = true;
      }

      if (gameObject.GetComponent<UIButton>() != null)
      {
        gameObject.GetComponent<UIButton>().enabled = true;
      }

      Destroy(balloon);
    }
  }

  /// <summary>
  /// Same cleanup as OnDeactivateHelp, but the help flags are left unchanged.
  /// </summary>
  void SM_OnDisable()
  {
    if (balloon != null)
    {
      if (balloon.GetComponent<UIFollow2>() != null && target.gameObject.GetComponent<TweenPosition>() != null)
      {
        Destroy(target.gameObject.GetComponent<TweenPosition>());
      }

      if (gameObject.GetComponent<BoxCollider>() != null)
      {
        gameObject.GetComponent<BoxCollider>().enabled = true;
      }

      if (gameObject.GetComponent<UIButton>() != null)
      {
        gameObject.GetComponent<UIButton>().enabled = true;
      }

      Destroy(balloon);
    }
  }

  void OnTileClick(Tile tile_)
  {
    if (!isHelpActive) return;

    BaseUnit baseUnit = tile_.GetUnit();
    // A tile holding this object's unit opens that unit's info popup, and a tile with another unit
    // is ignored. An empty tile closes help for every instance through a deferred broadcast.
    if (baseUnit != null)
    {
      if (baseUnit == gameObject.GetComponent<BaseUnit>())
      {
        // In the unit-info tutorial step, only the unit on the action's destination tile may be
        // inspected.
        if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null &&
          TutorialAI.Instance.CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID &&
          baseUnit.GetTile().PositionOnGrid != TutorialAI.Instance.CurrentAction.to)
        {
          return;
        }

        HUD.ShowInfoPopup(baseUnit);
      }
    } 
    else
    {
      Messenger.DefferedBroadcast("OnDeActivateHelp");
    }
  }
  void ShowHelpInfo(GameObject go)
  {
    // Every instance receives this message; only the one whose balloon was clicked responds.
    if (go == balloon)
    {
      if (target != null)
      {
        //base unit
        if (target.parent.GetComponent<BaseUnit>() != null)
        {
          BaseUnit baseUnit = target.parent.GetComponent<BaseUnit>();

          if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null &&
            TutorialAI.Instance.CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID &&
            baseUnit.GetTile().PositionOnGrid != TutorialAI.Instance.CurrentAction.to)
          {
            return;
          }

          HUD.ShowInfoPopup(baseUnit);
        }
        else
        {
          // In the unit-info tutorial step, targets that are not units open nothing.
          if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null &&
            TutorialAI.Instance.CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID)
          {
            return;
          }

          // For cards, a CardViewExtraController takes precedence; otherwise a UIButtonMessage
          // whose target holds a Card is used.
          if (target.parent.GetComponent<CardViewExtraController>() != null)
          {
            HUD.ShowInfoPopup(target.parent.GetComponent<CardViewExtraController>().card);
          }
          else
          {
            if (target.parent.GetComponent<UIButtonMessage>() != null &&
                target.parent.GetComponent<UIButtonMessage>().target != null &&
                target.parent.GetComponent<UIButtonMessage>().target.GetComponent<Card>() != null)
            {
              HUD.ShowInfoPopup(target.parent.GetComponent<UIButtonMessage>().target.GetComponent<Card>());
            }
          }



        }
      }
      //other info
      else
      {
        // With no target, popups come from this object, and SpecialInfoPopup takes precedence over
        // ControllInfo.
        if (GameController.gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null &&
        TutorialAI.Instance.CurrentAction.UID == GameActionData.UNITINFO_ACTION_UID)
        {
          return;
        }

        if (gameObject.GetComponent<SpecialInfoPopup>() != null && gameObject.GetComponent<SpecialInfoPopup>().infoPopup != null)
        {
          GameObject popup =  (GameObject)Instantiate(gameObject.GetComponent<SpecialInfoPopup>().infoPopup);
          PopupStack.Instance.OpenPopup(popup, true, gameObject.transform.position);

          return;
        }

        // A ControllInfo component is expected here; without a controlConfig, nothing opens.
        if (gameObject.GetComponent<ControllInfo>().controlConfig == null)
        {
          return;
        }

        // Init fills controllInfoData, which the lines below read.
        gameObject.GetComponent<ControllInfo>().Init();


        // An empty ImageConfig selects the popup prefab without an image.
        if(string.IsNullOrEmpty(gameObject.GetComponent<ControllInfo>().controllInfoData.ImageConfig))
        {
          GameObject popup= (GameObject)Instantiate(ResourcesHelper.Load("HUD/ControllInfoPopupWithoutImage",
            typeof(GameObject)) as GameObject);
          popup.GetComponentInChildren<ControllInfoPopup>().ShowPopup(gameObject.GetComponent<ControllInfo>().controllInfoData);
          PopupStack.Instance.OpenPopup(popup, true, gameObject.transform.position);
        }
        else
        {
          GameObject popup = (GameObject)Instantiate(ResourcesHelper.Load("HUD/ControllInfoPopupWithImage",
            typeof(GameObject)) as GameObject);
          popup.GetComponentInChildren<ControllInfoPopup>().ShowPopup(gameObject.GetComponent<ControllInfo>().controllInfoData);
          PopupStack.Instance.OpenPopup(popup, true, gameObject.transform.position);
        }
      }
    }
  }
}
