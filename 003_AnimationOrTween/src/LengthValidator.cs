/*
 * Tracks whether the sibling UIInput's text has at least two characters. Each time that state
 * flips, the new flag is sent by SendMessage to the receiver object.
 */
using UnityEngine;
using System;

using Random = UnityEngine.Random;

public class LengthValidator : MonoBehaviour
{
	private int requiredLength = 2;

	public string functionName = "SM_OnTextChange";
	public GameObject eventReceiver = null;

	private bool m_IsValid=false;
	public bool IsValid{
		get{
			return m_IsValid;
		}set{
			// Only a change notifies the receiver, so edits that keep the text valid, or keep it
			// invalid, send nothing.
			if(value!=m_IsValid)
			{
				m_IsValid=value;
				if(eventReceiver!=null)
				{
					eventReceiver.SendMessage(functionName,m_IsValid,SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public void OnEnable ()
	{
        // Evaluated once before subscribing, so the flag matches text already in the field when
        // the component is enabled.
        OnInputChanged();
		EventDelegate.Add(gameObject.GetComponent<UIInput>().onChange, OnInputChanged);
	}

	private void OnInputChanged ()
	{
		IsValid = (gameObject.GetComponent<UIInput>().value.Length >= requiredLength);
	}
}
