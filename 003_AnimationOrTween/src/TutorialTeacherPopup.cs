/*
 * Lays out a tutorial popup from a TutorialMessage. SetMessage shows or hides the message, image
 * and title. When the image or title is missing, it moves the message's anchor and position into
 * that element's slot. It then loads the teacher texture, instantiates an optional capsule prefab,
 * and finally calls CheckContentSize. That method sizes the background to the bounds of the active
 * widgets under content, never below minSize, plus the borders.
 */
using UnityEngine;

public class TutorialTeacherPopup : MonoBehaviour {
	
	public UILabel title; 		
	public UILabel message;	
	public UITexture image;
	public UITexture teacher;
	public GameObject content;	
	public UISprite background;
	
	public Vector2 minSize = Vector2.zero;
	public Vector2 verticalBorder = Vector2.zero;
	public Vector2 horizontalBorder = Vector2.zero;
		
	public void SetMessage(TutorialMessage Message, string teacherTexture)
	{			
		// The message is anchored through its parent's UIAnchor, so both the anchor and the
		// parent's position are moved below.
		UIAnchor messageAnchor = message.transform.parent.gameObject.GetComponent<UIAnchor>();
		UIAnchor titleAnchor = title.gameObject.GetComponent<UIAnchor>();
		UIAnchor imageAnchor = image.gameObject.GetComponent<UIAnchor>();
			
		// check Message		
		if (!string.IsNullOrEmpty(Message.messageText))
		{
			message.gameObject.SetActive(true);
			message.text = Localization.Get(Message.messageText);
		}
		else
		{
			message.gameObject.SetActive(false);
		}
		
		// check image
		if (!string.IsNullOrEmpty(Message.imageText))
		{
			image.gameObject.SetActive(true);
            image.mainTexture = ResourcesHelper.Load(Message.imageText, typeof(Texture)) as Texture;
		}
		else
		{
			// Without an image, the message takes over the image's container and adds the image's
			// pixel offset to its own. It also moves to the image's y position, so no empty gap is
			// left.
			messageAnchor.container = imageAnchor.container;
			messageAnchor.pixelOffset += imageAnchor.pixelOffset;
			
			message.transform.parent.localPosition = new Vector3(message.transform.parent.localPosition.x, image.transform.localPosition.y, 0);
			image.gameObject.SetActive(false);
		}
		
		// check title
		if (!string.IsNullOrEmpty(Message.titleText))
		{
			title.gameObject.SetActive(true);
			title.text = Localization.Get(Message.titleText);
		}
		else
		{
			// Without a title, the message is anchored top-left in the title's container. Its
			// offset is the left border and the title's y offset, and it moves up to the title's y
			// position. This branch runs after the image branch, so it overrides the image
			// container and offset set there.
			messageAnchor.container = titleAnchor.container;
            // Lowers the height floor used by CheckContentSize by 78 units. The value is a field,
            // so it is subtracted again on every call that has no title.
            minSize.y -= 78.0f;
			messageAnchor.pixelOffset = new Vector2(horizontalBorder.x, titleAnchor.pixelOffset.y);
			messageAnchor.side = UIAnchor.Side.TopLeft;
			
			message.transform.parent.localPosition = new Vector3(message.transform.parent.localPosition.x, title.transform.localPosition.y, 0);
			title.gameObject.SetActive(false);
		}
		
		if (!string.IsNullOrEmpty(teacherTexture))
		{
            teacher.mainTexture = ResourcesHelper.Load(teacherTexture, typeof(Texture)) as Texture;
		}
		
		// check custom capsule				
		if (!string.IsNullOrEmpty(Message.customCapsule)) 
		{
			// A capsule replaces the title and message. Their labels are disabled, not
			// deactivated, so their GameObjects stay active and CalculateWidgetBounds still counts
			// them.
			title.enabled = false;
			message.enabled = false;
			
			// load capsule
			GameObject capsule = (GameObject)ResourcesHelper.Load(Message.customCapsule);
			
			// instantiate capsule
			capsule = (GameObject)GameObject.Instantiate(capsule);
			
			// set scale and parent
			capsule.transform.parent = content.transform;
			// Reset after parenting so the prefab sits at the content origin at unit scale.
			capsule.transform.localPosition = Vector3.zero;
			capsule.transform.localScale = Vector3.one;
			
			UIAnchor anchor = capsule.GetComponent<UIAnchor>();
			if(anchor != null)
			{
				// Lets the capsule's anchor follow the background it will be sized by.
				anchor.container = background.gameObject;
			}
		}
		
		// Must run last, after every element has been shown, hidden or added.
		CheckContentSize();
	}
	
	private void CheckContentSize()
	{
		
		Vector2 size = CalculateWidgetBounds(content.transform).size;
		
		// Example: bounds of 200×100, minSize (300,80), horizontalBorder (20,20) and
		// verticalBorder (10,30) give a size of 300×100, so the background becomes 340 wide and
		// 140 high.
		size.x = Mathf.Max(size.x, minSize.x);
		size.y = Mathf.Max(size.y, minSize.y);
		
		background.width = (int)(size.x + horizontalBorder.x + horizontalBorder.y);
		background.height = (int)(size.y + verticalBorder.x + verticalBorder.y);
	}
	
	private Bounds CalculateWidgetBounds(Transform root)
	{
		if (root == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		
		// Passing true finds widgets on inactive objects too; the loop then skips the ones not
		// active themselves.
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>(true);
		if (widgets.Length == 0)
		{
			return new Bounds(root.position, Vector3.zero);
		}
		
		// min and max start at the float extremes so that the first corner replaces both.
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		
		foreach (UIWidget widget in widgets)
		{
			// only widgets that are active themselves count
			if (!widget.gameObject.activeSelf)
				continue;
			
			// worldCorners gives the four corners of each widget, and all of them are folded into
			// min and max.
			Vector3[] corners = widget.worldCorners;
			for (int corner = 0; corner < 4; corner++)
			{
				max = Vector3.Max(corners[corner], max);
				min = Vector3.Min(corners[corner], min);
			}
		}
		
		// A zero-size box at min that is grown to reach max spans the whole widget area.
		Bounds bounds = new Bounds(min, Vector3.zero);
		bounds.Encapsulate(max);
		return bounds;
	}
}
