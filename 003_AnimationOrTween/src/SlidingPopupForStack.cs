/*
 * A stack popup that slides a panel in from the left or right screen edge and back out. Assigning
 * onShow starts the slide-in, and assigning onHide or cancelling starts the slide-out. The tweens'
 * finish callbacks clear isControlLocked, which blocks new slides while one runs. When the
 * slide-out finishes, Closed fires and the popup stack is told the popup has closed. Resize
 * messages re-place the panel at its hidden or open position.
 */
using UnityEngine;

/// 지정된 위치에서 슬라이딩하며 나오는 팝업
/// 왼쪽 또는 오른쪽에서 
public class SlidingPopupForStack : Popup {

	public enum Side {
		Left,
		Right,
	}

	// 슬라이딩 패널 (부모 객체)
	public GameObject slidePanel;

	//슬라이드 팝업의 폭
	public float width = 400f;
	//슬라이드 팝업이 나오는 사이드
	public Side side;

	//슬라이딩 제어 불가능 플래그
	bool isControlLocked = false;
	public Callback Opening, Opened, Closing, Closed;
	/// <summary>
	/// True only from the end of the slide-in until a slide-out starts; resize uses it to pick the
	/// panel's position.
	/// </summary>
	bool isPopupOpened;

	public void OnEnable()
	{
		Messenger.AddListener("OnResizeScreen", OnResizeScreen);
		isControlLocked = false;
		slidePanel.transform.localPosition = PanelPositionForHide();
		// Cancelling the popup runs the slide-out.
		onCancel = SM_HidePopup;
	}

	public void OnDisable() {
		Messenger.RemoveListener("OnResizeScreen", OnResizeScreen);
		isPopupOpened = false;
	}
	
	public Vector3 PanelPositionForHide()
	{
		Camera cam = NGUITools.FindCameraForLayer(slidePanel.layer);
		Vector3 result = Vector3.zero;

		if (side == Side.Left)
		{
			// Screen points at mid height are converted through the panel's camera. For a 1280x720
			// camera, the right side uses screen point (1280, 360, 0).
			Vector3 pos = new Vector3 (0, cam.pixelHeight*0.5f, 0);
			result = cam.ScreenToWorldPoint (pos);
		}
		else
		{
			Vector3 pos = new Vector3 (cam.pixelWidth, cam.pixelHeight*0.5f, 0);
			result = cam.ScreenToWorldPoint (pos);
		}
		return result;
	}

	/// <summary>
	/// Setting a callback also starts the slide-in before the value is stored; the slide is skipped
	/// while another slide is running.
	/// </summary>
	public override Callback onShow { get { return base.onShow; }
		set { 
			HM_DisplayPopup();
			base.onShow = value; 
		}
	}

	/// <summary>
	/// Setting onHide starts the slide-out, which is skipped while a slide is running.
	/// </summary>
	public override Callback onHide { get { return base.onHide; }
		set { 
			SM_HidePopup();
			base.onHide = value; 
		}
	}

	public void HM_DisplayPopup()
	{
		if (isControlLocked) return;
		Audio.SoundManager.instance.PlaySound ("Sound/ui_panel_slide_in");

		isControlLocked = true;

		if(Opening!=null) Opening();
		ActivatePopup();
		slidePanel.transform.localPosition = PanelPositionForHide();

		// Left slides +x and Right slides -x. With width 400 on the right, the target is the start
		// plus (-400, 0, 0).
		int sign = 1;

		if (side == Side.Right)
		{
			sign = -1;
		}

		TweenPosition position = slidePanel.GetComponent<TweenPosition>();

		if (position == null)
		{
			slidePanel.AddComponent<TweenPosition>();
			position = slidePanel.GetComponent<TweenPosition>();
		}
		if (position != null)
		{
			position.from = slidePanel.transform.position;
			position.to = slidePanel.transform.position + new Vector3(width*sign, 0, 0);
			position.duration = 0.1f;
			position.method = UITweener.Method.EaseOut;
			// One-shot finish delegate, so the reused tween does not gather callbacks across
			// opens.
			EventDelegate.Add(position.onFinished, SM_StopMoving, true);
			position.ResetToBeginning();
			position.enabled = true;
		}
	}
	
	public void SM_HidePopup()
	{
		if (isControlLocked) return;
		Audio.SoundManager.instance.PlaySound ("Sound/ui_panel_slide_out");

		isControlLocked = true;
		// Cleared before sliding, so a resize mid-slide puts the panel at its hidden spot.
		this.isPopupOpened = false;

		if(Closing!=null) Closing();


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
			EventDelegate.Add(position.onFinished, SM_DeactivatePausePopup, true);
			position.ResetToBeginning();
			position.enabled = true;
		}
	}


	void SM_DeactivatePausePopup()
	{
		isControlLocked = false;

		if(Closed!=null) Closed();
		// Runs after the Closed callback, once the panel has slid out.
		PopupStack.Instance.OnClose ();
	}

	/// <summary>
	/// Sets the slide distance to the width of the panel's content (call it after the content is
	/// parented), so the whole content slides in.
	/// </summary>
	public void CalculatePopupFrame()
	{
		width = NGUIMath.CalculateAbsoluteWidgetBounds(slidePanel.transform).size.x;
	}

	void ActivatePopup()
	{
	}


	void SM_StopMoving()
	{
		isControlLocked = false;
		isPopupOpened = true;
		if(Opened!=null) Opened();
	}
	
	void OnResizeScreen()
	{
		if(!isPopupOpened)
			slidePanel.transform.localPosition = PanelPositionForHide();
		else if (isPopupOpened)
		{
			int sign = 1;

			if (side == Side.Right)
			{
				sign = -1;
			}

			// The open position is the hidden spot offset by width toward the screen centre, which
			// matches HM_DisplayPopup's target.
			slidePanel.transform.localPosition = PanelPositionForHide() + new Vector3(sign * width,0,0);
		}
	}
}
