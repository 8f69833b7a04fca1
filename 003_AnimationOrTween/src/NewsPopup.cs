/*
 * Builds the scrolling news list. NewsPopup.generateObjects clears earlier rows and clones the
 * newsItem prefab once per NewsItem in the response. It fills each row through
 * NewsItemObject.setNewsItem, connects the row's drag to the scroll view on the grid's parent, and
 * then lays out the table. Each row shows a localized message, a formatted time and an icon. When
 * clicked, a row reports itself to News.Instance and then runs its action string.
 */
using UnityEngine;

public class NewsItemObject : MonoBehaviour
{
	private NewsItem m_NewsItem = null;
	public UILabel labelTime;	
	public UILabel labelMessage;
	public UISprite icon;
	
	public void setNewsItem(NewsItem newsItem) 
	{
		m_NewsItem = newsItem;
		labelMessage.text = Localization.Localize(m_NewsItem.message);
		labelTime.text = StringFormatter.TimeRemainingFormat(m_NewsItem.createDate);
		icon.spriteName = m_NewsItem.imagename;
	}
	
	public void OnClick()
	{
		News.Instance.onItemClick(m_NewsItem);
		News.Instance.DoActionURLString(m_NewsItem.addvantureName);
	}
}

public class NewsPopup : MonoBehaviour {
	public UITable grid;
	public GameObject newsItem = null;
	public BetterList<GameObject> news = new BetterList<GameObject> ();
	
	public void removeObjects()
	{				
		for (int i = 0; i < news.size; ++i) 
		{
			// Destroy only takes effect at the end of the frame, so unparenting first removes the
			// old row from the table before the Reposition that follows a rebuild.
			news[i].transform.parent = null;
			UnityEngine.Object.Destroy(news[i]);	
		}

		news = new BetterList<GameObject>();
	}
	
	public void generateObjects(NewsResponse response)
	{
		removeObjects();
		
		foreach(NewsItem item in response.news)
		{
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(newsItem);
			// The prefab must carry NewsItemObject and UIDragScrollView, or these calls throw; the
			// scroll view is looked up on the grid's parent.
			go.GetComponent<NewsItemObject>().setNewsItem(item);
			go.GetComponent<UIDragScrollView>().scrollView = grid.transform.parent.GetComponent<UIScrollView>();
			go.transform.parent = grid.transform;
			news.Add(go);
		}
		
		grid.Reposition();
	}
}
