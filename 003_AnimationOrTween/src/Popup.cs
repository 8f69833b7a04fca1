/*
 * Base popup holding optional callbacks that its handlers invoke: cancel, two choices, show and
 * hide. A null callback is skipped, except that closing falls back to PopupStack.
 */
using UnityEngine;
using System;

using Random = UnityEngine.Random;

public class Popup : MonoBehaviour
{
    public int depthCounter = 0;
	public bool isBubbling = true;
	public bool useSimpleShader = true;

	public bool freeToClose = false;
	public bool stopBubble = false;
	
	public Callback onCancel = null;
	public Callback onTimeOut = null;
	
	//Real Objects
	private Callback m_onChoice1 = null;
	private Callback m_onChoice2 = null;
	private Callback m_onShow = null;
	private Callback m_onHide = null;
	
	//Alternate way with properties
	public virtual Callback onChoice1 {
		get { return m_onChoice1; }
		set { m_onChoice1=value; }
	}
	
	//Alternate way with properties
	public virtual Callback onChoice2 {
		get { return m_onChoice2; }
		set { m_onChoice2=value; }
	}
	
	//Alternate way with properties
	public virtual Callback onShow {
		get { return m_onShow; }
		set { m_onShow=value; }
	}
	
	//Alternate way with properties
	public virtual Callback onHide {
		get { return m_onHide; }
		set { m_onHide=value; }
	}
	#region Send Messages
    public void SM_ClosePopup()
    {
		// An assigned onCancel replaces the default close entirely; PopupStack is told to close
		// only when none is set.
		if (onCancel != null) {
			onCancel ();
		} else {
		    PopupStack.Instance.OnClose();
		}
	}
	
	/// <summary>
	/// Reads through the property, so a subclass override of the getter is honoured.
	/// </summary>
	private void SM_Choice1 ()
	{
		if (onChoice1 != null) {
			onChoice1 ();
		}
	}
	
	private void SM_Choice2 ()
	{
		if (onChoice2 != null) {
			onChoice2 ();
		}
	}

	public void fireShowPopup()
	{
		if (onShow != null) {
			onShow ();
		}
	}
	
	public void fireHidePopup()
	{
		if (onHide != null) {
			onHide ();
		}
	}
	#endregion
}
