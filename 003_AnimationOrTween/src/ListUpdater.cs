/*
 * Turns a pull past a threshold in a scroll view into a message. When a drag ends while a
 * SpringPanel is pulling the panel back, it measures the gap between the spring target and the
 * current local y; at deltaForUpdate (50 by default) or more, it broadcasts eventName to target
 * and its children.
 */
using UnityEngine;

public class ListUpdater : MonoBehaviour
{
	public GameObject target;
	public string eventName;
	public float deltaForUpdate = 50f;
	
	private UIScrollView currentScrollView;

	/// <summary>
	/// The scroll view is found in Awake, which runs before OnEnable, so the handler is attached on
	/// the first enable; OnDisable removes it so re-enabling does not add it twice.
	/// </summary>
	void OnEnable()
	{
		if(currentScrollView != null)
		{
			currentScrollView.onDragFinished += new UIScrollView.OnDragFinished (OnDragListFinished);
		}
	}

	void OnDisable()
	{
		if(currentScrollView != null)
		{
			currentScrollView.onDragFinished -= new UIScrollView.OnDragFinished(OnDragListFinished);
		}
	}

	void Awake ()
	{
		currentScrollView = gameObject.GetComponent<UIScrollView> ();
	}
	
	void Start ()
	{

	}

	void Update ()
	{

	}

	void OnDragListFinished()
	{
		SpringPanel dragListFinish = gameObject.GetComponent<SpringPanel> ();
		if (dragListFinish != null && dragListFinish.enabled)
		{
			float deltaPosY = dragListFinish.target.y - gameObject.transform.localPosition.y;

			if(deltaPosY >= deltaForUpdate && !string.IsNullOrEmpty(eventName) && target != null)
			{
				target.BroadcastMessage(eventName);
			}
		}
	}
}
