/*
 * Fills a message panel's title, description and button labels with localized text, keeping the
 * existing text for null or empty keys, sizes the background to fit the content, and stores a
 * callback that SM_Continue invokes when one is set.
 */
using UnityEngine;

public class InfoMessageMentor : MonoBehaviour 
{
	public GameObject msg1;
	
	public UILabel title1;
	public UILabel description1;
	public UITexture mentor;
	public UILabel buttonLabel;
	public UISprite background;
	
	private Callback okCallback;
	
	public void Init(string title, string description, string buttonLbl, Callback onOk)
	{	
		if (!string.IsNullOrEmpty(title))
			title1.text = Localization.Get(title);
		
		if (!string.IsNullOrEmpty(description))
			description1.text = Localization.Get(description);
		
		if (!string.IsNullOrEmpty(buttonLbl))
			buttonLabel.text = Localization.Get(buttonLbl);
		
		okCallback = onOk;
		
		// The background is the content height plus 120, clamped to 300..1000. For example,
		// content of 150 gives 300 and content of 500 gives 620.
		background.height = Mathf.Clamp((int)NGUIMath.CalculateAbsoluteWidgetBounds(title1.transform.parent).size.y + 120, 300, 1000);
	}
	
	void SM_Continue()
	{
		if (okCallback != null)
			okCallback();
	}
}
