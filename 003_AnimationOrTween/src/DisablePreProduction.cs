using UnityEngine;

public class DisablePreProduction : MonoBehaviour
{
	
	//---DEBUG VARIABLE. CAN NOT BE USED IN OTHER WAYS PLEASE---
	string Customers_Access = "Production";
	
	// Start is called once
	public void Start()
	{
		// The string is fixed to "Production", so this branch only runs if that literal is
		// changed.
		if(Customers_Access == "PreProduction")
		{
			UIButtonMessage tempButton = gameObject.GetComponent<UIButtonMessage>();
			
			// Reuses an existing UIButtonMessage so a second one is not added and fired alongside
			// it.
			if(tempButton == null)
			tempButton = gameObject.AddComponent<UIButtonMessage>();
			
			tempButton.target = gameObject;
			tempButton.functionName = "SM_NotImplementedYet";
		}
	}
	
	public void SM_NotImplementedYet()
	{
		PopupStack.Instance.OnShowMessage("Feature is not available yet");
	}
}
