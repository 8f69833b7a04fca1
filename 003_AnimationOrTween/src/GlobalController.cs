using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;

using Random = UnityEngine.Random;

public class View
{
	public ViewType type;
	public bool isBanner;

	public View (ViewType type, bool isBanner)
	{
		this.type = type;
		this.isBanner = isBanner;
	}
}

/// <summary>
/// Singleton created by the static field initializer the first time the class is touched, so it
/// exists before any scene object asks for it.
/// </summary>
public class GlobalController: MonoBehaviour
{
	//статическое поле с единственным экземпляром класса 
	//(статическое так как инициализируется вместе с классом)
	private static GlobalController sharedInstance = new GameObject("GlobalController").AddComponent<GlobalController>();

	//для обеспечения синглетоны гарантируем, что эти значения будут установлены единственным способом - в методе Instance.
	public static GlobalController Instance
	{
		get { return sharedInstance; }
	}

	public Stack<View> viewPath = new Stack<View>();

	/// <summary>
	/// Name of the menu view on top of the history (for error reports), empty when there is none.
	/// </summary>
	public string GetCurrentTabName()
	{
		return viewPath.Count > 0 ? viewPath.Peek().type.ToString() : string.Empty;
	}

	//остальной код класса
	public Vector3 modalPopupSize = new Vector3 (584f, 450f);

	private void Awake ()
	{
		// Keeps the controller and its view history alive across scene loads.
		DontDestroyOnLoad (gameObject);
	}

	#region Sending Messages
    private void SM_CloseFbSharingPopup(string json)
    {
        Messenger.Broadcast<string>("OnFbAchievement", json);
    }

    public string getCurrentView()
    {
        // Falls back to "Unknown" when the history is empty or its top entry is null.
        if (viewPath != null && viewPath.Count > 0 && viewPath.Peek() != null)
        {
            return viewPath.Peek().type.ToString();
        }
        return "Unknown";
    }
	#endregion
}
