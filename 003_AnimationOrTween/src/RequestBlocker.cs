using UnityEngine;

/// <summary>
/// Marks a blocker popup with the request it waits for, so PopupStack.CloseBlockerForRequest closes
/// the popup of that request only.
/// </summary>
public class RequestBlocker : MonoBehaviour
{
	public Request request;
}
