/*
 * Auto-scrolls a clipped NGUI scroll view at speed units per second and wraps the content so it
 * loops endlessly. Update moves the panel transform and shifts clipOffset by the opposite amount,
 * so the visible window stays fixed on screen while the content moves. A press on this object
 * pauses scrolling through OnPress. LateUpdate recalculates the wrap limit when the content height
 * changes, then moves the content between screenTop and screenBottom.
 */
using UnityEngine;

public class ScrollCreditsController : MonoBehaviour {

	private UIPanel panel;
	
	public float						speed;

	public UIScrollView 				scrollView;
	private float 						screenBottom = 1000;
	private float 						screenTop = -400;

	private bool 						isPressing = false;
	
	private Transform 					scrollTransform;
	private float						scrollHeight = 100;

	void Start () 
	{
		if (scrollView != null)
		{
			panel = scrollView.panel;
			scrollTransform = scrollView.transform;
		}
		scrollHeight = NGUIMath.CalculateAbsoluteWidgetBounds(scrollTransform).size.y;
		// Example: a clip height of 800 and content height of 1200 give screenBottom 400 + 1200 =
		// 1600 and screenTop -400, so content that rises past 1600 restarts at -400.
		screenBottom = scrollTransform.GetComponent<UIPanel>().clipRange.w/2 + scrollHeight;;
		screenTop = -scrollTransform.GetComponent<UIPanel>().clipRange.w/2;
		

	}
	
	void Update () 
	{
		if (scrollView != null && !isPressing)
		{

			scrollTransform.localPosition += new Vector3(0,speed*Time.deltaTime, 0);
			Vector2 val = panel.clipOffset;
			val.y -= speed*Time.deltaTime;
			panel.clipOffset = val;
		}
	}

	void OnPress(bool pressed)
	{
		isPressing = pressed;

	}
	
	void LateUpdate()
	{
		if (scrollView == null) return;
		
		if (scrollHeight != NGUIMath.CalculateAbsoluteWidgetBounds(scrollTransform).size.y)
		{
			scrollHeight = NGUIMath.CalculateAbsoluteWidgetBounds(scrollTransform).size.y;
			screenBottom = scrollTransform.GetComponent<UIPanel>().clipRange.w/2 + scrollHeight;;
		}


		if(scrollTransform.localPosition.y > screenBottom)
		{
			scrollTransform.localPosition = new Vector3(scrollTransform.localPosition.x,screenTop,scrollTransform.localPosition.z);
			panel.clipOffset =  -(Vector2)scrollTransform.localPosition;
		}
		else if (scrollTransform.localPosition.y < screenTop)
		{
			// With a negative speed, content that drops below screenTop re-enters just under
			// screenBottom, and clipOffset is resynced to the new position.
			scrollTransform.localPosition = new Vector3(scrollTransform.localPosition.x,screenBottom - 2,scrollTransform.localPosition.z);
			panel.clipOffset =  -(Vector2)scrollTransform.localPosition;
		}
		
	}


}
