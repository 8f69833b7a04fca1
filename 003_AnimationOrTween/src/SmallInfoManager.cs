/*
 * Shows or hides every unit's mini info and range display in response to unit and card selection
 * messages and to press and drag input passed to its static methods. A press schedules the display
 * after showInfoDelay, or at once when immediate is set. A release or drag cancels any pending
 * display and hides the info, unless a unit that is in the game and selected, or a card, is
 * currently selected. The static methods work through the last instance to run Awake and do
 * nothing if none exists.
 */
using UnityEngine;

// 표시할 정보가 작은 Tooltip을 표시하는 스크립트
public class SmallInfoManager : MonoBehaviour
{
    // Current instance.
    private static SmallInfoManager _instance = null;

    //정보가 나오기까지 기다려야 하는 지연시간
    public float showInfoDelay = 0.5f;
    void Awake()
    {
        if(_instance != null)
        {
            DebugUtils.Log("This script cannot be duplicated.");
        }
        // A duplicate only logs a message; the newest instance replaces the older one.
        _instance = this;
    }

    //// 개체의 오브젝트가 활성화될 때 호출됨.
    void OnEnable()
    {
        Messenger.AddListener<BaseUnit>("OnUnitSelected", ShowUnitSelected);
        Messenger.AddListener<Card>("OnCardSelected", ShowCardSelected);
        Messenger.AddListener<Card>("OnCardDeselected", ShowCardDeselected);
    }

    //// 개체의 오브젝트가 비활성되었을 때 호출됨.
    void OnDisable()
    {
        Messenger.RemoveListener<BaseUnit>("OnUnitSelected", ShowUnitSelected);
        Messenger.RemoveListener<Card>("OnCardSelected", ShowCardSelected);
        Messenger.RemoveListener<Card>("OnCardDeselected", ShowCardDeselected);
    }

    void ShowUnitSelected (BaseUnit unit)
    {
        // Shows info only while the game's selected unit exists, is in the game and is selected;
        // any other unit selection message hides it.
        if((GameController.Instance.SelectedUnit != null) && GameController.Instance.SelectedUnit.IsInGame (null) && GameController.Instance.SelectedUnit.IsSelected)
        {
            IM_ShowInfo();
        }
        else
        {
            IM_HideInfo();
        }
    }

    void ShowCardSelected (Card card) 
    {
        IM_ShowInfo();
    }

    void ShowCardDeselected (Card card) 
    {
        IM_HideInfo();
    }

    // 정보를 보여주는 함수 호출을 위한 함수
    // - pressed : 누르고 있는지 여부
    public static void OnPress(bool pressed) {
		OnPress (pressed, false);
	}
	public static void OnPress(bool pressed, bool immediate) {

        if (_instance == null) return;

        if (pressed)
        {
            // 딜레이 후 정보 표시
            _instance.Invoke("IM_ShowInfo", (immediate) ? 0f : _instance.showInfoDelay);
        }
        else
        {
            // 일단 정보 취소
            _instance.CancelInvoke("IM_ShowInfo");

			// A current unit or card selection keeps the info on after release.
			if ((GameController.Instance.SelectedUnit != null) && GameController.Instance.SelectedUnit.IsInGame (null) && GameController.Instance.SelectedUnit.IsSelected) return;
			if(GameController.Instance.SelectedCard != null) return;

            _instance.IM_HideInfo();
        }
    }

    public static void OnDrag(Vector2 delta)
    {
        if (_instance == null) return;

        // Dragging cancels a pending display and hides the info under the same selection rules as
        // a release.
        _instance.CancelInvoke("IM_ShowInfo");

		if ((GameController.Instance.SelectedUnit != null) && GameController.Instance.SelectedUnit.IsInGame (null) && GameController.Instance.SelectedUnit.IsSelected) return;
		if(GameController.Instance.SelectedCard != null) return;
        _instance.IM_HideInfo();
    }

    // 정보 보여줌
    void IM_ShowInfo ()
    {
        BaseUnit.ShowAllUnitsMiniInfo(true);
        BaseUnit.ShowUnitRange(true);
    }

    // 정보 감춤
    void IM_HideInfo ()
    {

        BaseUnit.ShowAllUnitsMiniInfo(false);
        BaseUnit.ShowUnitRange(false);
    }

}
