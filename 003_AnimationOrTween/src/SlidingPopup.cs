/*
 * Slides a UI panel in from the left, right or top edge of the screen and back out, using NGUI
 * tweens. Awake adds a UIAnchor that keeps the panel pinned to the chosen edge. OpenPopup turns
 * that anchor off, places the panel at its hidden spot and tweens it inward by width. SM_HidePopup
 * tweens it back to the hidden spot. The tweens' finish callbacks clear isControlLocked, so open
 * and hide requests are ignored while a slide runs. A static flag shared by all instances tells
 * whether any popup is open, and screen-resize messages re-place the panel at its hidden or open
 * position.
 */
using UnityEngine;

/// 지정된 위치에서 슬라이딩하며 나오는 팝업
/// 왼쪽, 오른쪽 또는 위쪽에서 
public class SlidingPopup : MonoBehaviour {

	public enum Side {
		Left = 0,
		Right,
		Top,
	}
		
	/// <summary>
	/// One flag for every instance: it is set when any instance starts opening and cleared when any
	/// instance finishes hiding or is disabled while open.
	/// </summary>
	static bool isAnyPopupOpened = false;
	public static bool IsAnyPopupOpened { get { return isAnyPopupOpened; } }

	// 슬라이딩 패널 (부모 객체)
	public GameObject slidePanel;
	public GameObject colliderObject;

    //슬라이드 팝업의 폭
    public float width = 400f;
    //슬라이드 팝업이 나오는 사이드
    public Side side;

    //슬라이딩 제어 불가능 플래그
    bool isControlLocked = false;
    /// <summary>
    /// Anchor added in Awake. It is off from the start of OpenPopup until a hide slide finishes, so
    /// it cannot pull the panel back while the panel is tweened or shown.
    /// </summary>
    UIAnchor uiAnchor;
    public float offsetX;
    public float offsetY;
    public bool forceDepth=false;
    public Callback Opening, Opened, Closing, Closed;
    public float zdepth=0;
    UIPanel thisPanel;
    Vector2 screenSize = Vector2.zero;
    /// <summary>
    /// True only between the end of the open slide and the start of a hide, so escape and resize
    /// treat a panel that is still sliding in as hidden.
    /// </summary>
    public bool isOpened = false;

    void Awake()
    {
        UIAnchor anchor;
        anchor = slidePanel.AddComponent<UIAnchor>();
        // Keeps the anchor repositioning on every update instead of once, so while it is enabled
        // the panel follows its edge across screen changes.
        anchor.runOnlyOnce = false;
        if (side == Side.Left)
        {
            anchor.side = UIAnchor.Side.Left;
        }
        else if(side == Side.Right)
        {
            anchor.side = UIAnchor.Side.Right;
        }
        else if(side == Side.Top)
        {
            anchor.side = UIAnchor.Side.Top;
        }
        uiAnchor = anchor;
        thisPanel = gameObject.GetComponent<UIPanel>();
    }

	public void OnEnable()
	{
		Messenger.AddListener("OnResizeScreen", OnResizeScreen);
        // Clears the lock, hides the collider and fires Closed, so each enable starts from a
        // hidden, unlocked state.
        ClosePopup();
        slidePanel.transform.position = PanelPositionForHide();
	}

	public void OnDisable() {
		Messenger.RemoveListener("OnResizeScreen", OnResizeScreen);
		// Only an instance that was open clears the shared flag.
		if(isOpened) isAnyPopupOpened = false;
        isOpened = false;
	}

    void OnEscapeButtonEvent()
    {
        if (isOpened)
            SM_HidePopup();
    }
	
    public Vector3 PanelPositionForHide()
    {
        UnityEngine.Camera cam = NGUITools.FindCameraForLayer(slidePanel.layer);
        // Pixel size scaled by the UI root's adjustment and by the camera's orthographic size; the
        // result is also kept in screenSize.
        screenSize = GetScreenSize() * cam.orthographicSize;
        Vector3 result = Vector3.zero;
        float depth = 0;

        // For Left with screenSize.x 1000 and both offsets 0, the panel rests at (-500, 0, 0), and
        // Right gives (500, 0, 0). Top ignores offsetX and uses a fixed x shift of 83.
        if (side == Side.Left)
        {
            result = new Vector3(-screenSize.x*0.5f + offsetX, 0 + offsetY, depth);
        }
        else if (side == Side.Right)
        {
            result = new Vector3(screenSize.x *0.5f + offsetX, 0+ offsetY, depth);
        }
        else if(side == Side.Top)
        {
            result = new Vector3(screenSize.x * 0.5f - 83, screenSize.y * 0.5f + offsetY, depth);
        }
        return result;

    }


    public void OpenPopup()
    {
		if (isControlLocked) return;

        // Turned off first so the anchor does not override the positions the tween sets.
        uiAnchor.enabled = false;
		isControlLocked = true;

		if(Opening!=null) Opening();
		isAnyPopupOpened = true;
		ActivatePopup();
        // Each open restarts from the hidden spot, wherever the panel was left.
        slidePanel.transform.position = PanelPositionForHide();


        // Slide direction: Left moves +x, Right moves -x and Top moves -y. With width 400 and side
        // Right, the target is the hidden spot plus (-400, 0, 0).
        int sign = 1;
        int signY = 0;

		if (side == Side.Right)
        {
            sign = -1;
        }
        if(side == Side.Top)
        {
            sign = 0;
            signY = -1;
        }
            
        if(thisPanel != null)
           thisPanel.Refresh();

        TweenPosition position = slidePanel.GetComponent<TweenPosition>();

        if (position == null)
        {
            slidePanel.AddComponent<TweenPosition>();
            position = slidePanel.GetComponent<TweenPosition>();
        }
        if (position != null)
        {
            position.from = slidePanel.transform.position;
            position.to = slidePanel.transform.position + new Vector3(width*sign, width*signY, 0);
            position.duration = 0.1f;
            position.method = UITweener.Method.EaseOut;
            // Added as a one-shot delegate, so SM_StopMoving runs only at the end of this slide
            // and does not pile up on the reused tween.
            EventDelegate.Add(position.onFinished, SM_StopMoving, true);
            // Rewinds the reused tween so it plays from the new from value.
            position.ResetToBeginning();
            position.enabled = true;
        }

		
		this.gameObject.GetComponent<UIPanel> ().Refresh ();
    }
		
	public void SM_HidePopup()
    {
		if (isControlLocked) return;

		Audio.SoundManager.instance.PlaySound("Sound/ui_panel_slide_out");

		isControlLocked = true;
		// Cleared before the slide starts, so a resize during the slide snaps the panel to its
		// hidden spot.
		this.isOpened = false;

		if(Closing!=null) Closing();
		this.colliderObject.SetActive(false);

        TweenPosition position = slidePanel.GetComponent<TweenPosition>();

        if (position == null)
        {
            slidePanel.AddComponent<TweenPosition>();
            position = slidePanel.GetComponent<TweenPosition>();
        }
        if (position != null)
        {
            position.from = slidePanel.transform.position;
            position.to = PanelPositionForHide();
            position.method = UITweener.Method.EaseOut;
            position.duration = 0.1f;
            // One-shot finish delegate, as in OpenPopup; the lock stays set until
            // SM_DeactivatePausePopup runs.
            EventDelegate.Add(position.onFinished, SM_DeactivatePausePopup, true);
            position.ResetToBeginning();
            position.enabled = true;
        }
    }


	void SM_DeactivatePausePopup()
    {
		isAnyPopupOpened = false;
        ClosePopup();
        // Re-enabled only after the panel is back at its hidden spot, so it holds the panel to its
        // edge while closed.
        uiAnchor.enabled = true;
	}

    /// <summary>
    /// Does not move the panel; it only hides the collider, clears the lock and fires Closed.
    /// Calling it while a slide runs unlocks the controls early.
    /// </summary>
    public void ClosePopup()
    {
        this.colliderObject.SetActive(false);
        isControlLocked = false;

        if (Closed != null) Closed();
    }

    /// <summary>
    /// Sets the slide distance to the width of the panel's content, so the whole content slides in.
    /// </summary>
    public void MakeWidthFit()
    {
        width = NGUIMath.CalculateAbsoluteWidgetBounds(slidePanel.transform).size.x;
    }

    void ActivatePopup()
    {
        this.colliderObject.SetActive(true);
    }


    /// <summary>
    /// Runs when the open slide ends: it unlocks the controls, marks the popup open and fires
    /// Opened.
    /// </summary>
    void SM_StopMoving()
    {
        isControlLocked = false;
        isOpened = true;
        this.gameObject.GetComponent<UIPanel>().Refresh();
        if (Opened != null) Opened();
    }
	
    void OnResizeScreen()
	{
		// Mirrors OpenPopup: the open position is the hidden spot offset by width in the side's
		// direction. A width changed since opening therefore shifts the panel.
		if(!isOpened)
        {
            slidePanel.transform.position = PanelPositionForHide();
        }
        else if (isOpened)
        {
            int sign = 1;
            int signY = 0;

            if (side == Side.Right)
            {
                sign = -1;
            }
            if (side == Side.Top)
            {
                sign = 0;
                signY = -1;
            }

            slidePanel.transform.position = PanelPositionForHide() + new Vector3(sign * width, signY * width, 0);
        }
    }

	void Update()
	{
	}

    /// <summary>
    /// Screen size in pixels, scaled by the UI root's pixel-size adjustment when the panel has a
    /// root; without a root the raw Screen size is returned.
    /// </summary>
    Vector2 GetScreenSize()
    {
        UIRoot uiRoot = UIPanel.Find(transform).root;
        var size = new Vector2(Screen.width, Screen.height);

        if (uiRoot != null) size *= uiRoot.GetPixelSizeAdjustment(Screen.height);
        return size;
    }
}
