/*
 * Builds one help page by stacking an entry for each description of a ScreenConfig under list,
 * from top to bottom. Each entry sits at x -314, and the running height drops by the entry's
 * height plus offset. With entries 100 and 80 tall and offset 30, they land at y 0 and -130.
 */
using UnityEngine;

/// <summary>
/// скрипт для построения контента одной страницы из хелп компонентов приложения
/// </summary>
public class ScreenHelpPopup : MonoBehaviour 
{
	public GameObject Description; //prefab description
	public GameObject DescriptionPicture; //prefab description with picture

	public GameObject list; 

	public int offset = 30;

	public void SetScreen(ScreenConfig config)
	{
		float height = 0;
		foreach (Description d in config.descriptions)
		{
			GameObject go;
			// The picture prefab is used only when both icon and background are set, otherwise the
			// text-only prefab.
			if (string.IsNullOrEmpty(d.icon) || string.IsNullOrEmpty(d.background))
			{
				go = Instantiate(Description) as GameObject;
			}
			else
			{
				go = Instantiate(DescriptionPicture) as GameObject;

				UISprite icon = go.transform.FindChild("Icon").GetComponentInChildren<UISprite>();
				icon.spriteName = d.icon;
				icon.MakePixelPerfect();

				UISprite background = go.transform.FindChild("Background").GetComponentInChildren<UISprite>();
				background.spriteName = d.background;
			}

			go.GetComponentInChildren<UILabel>().text = Localization.Localize(d.text);

			go.transform.parent = list.transform;
			go.transform.localPosition = new Vector3(-314, height, 0);

			if (go.GetComponent<UIPanel>())
			{
				Destroy(go.GetComponent<UIPanel>());
			}

			// The prefab must have a UIDragScrollView, and the list's parent a UIScrollView, so
			// that dragging an entry scrolls the list.
			go.GetComponent<UIDragScrollView>().scrollView = list.transform.parent.GetComponent<UIScrollView>();

			// Existing children are not cleared, so a second call stacks new entries from y 0
			// again.
			height -= NGUIMath.CalculateAbsoluteWidgetBounds(go.transform).size.y + offset;
		}
	}
}
