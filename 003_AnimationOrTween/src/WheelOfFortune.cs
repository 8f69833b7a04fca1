using UnityEngine;

/// <summary>
/// The wheel of fortune screen (the "WheelOfFortune" scene): shows the server's wheel answer that
/// initializeData holds when it opens, spins for the day's prize and shows it (or the server's
/// refusal), and goes back to the main menu.
/// </summary>
public class WheelOfFortune : MonoBehaviour
{
	public static WheelResponse initializeData;

	public UILabel wheelIndex;
	public UILabel prize;

	void OnEnable()
	{
		Messenger.AddListener<WheelResponse>("OnWheelSpin", OnWheelSpin);
		Show(initializeData);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<WheelResponse>("OnWheelSpin", OnWheelSpin);
	}

	void Show(WheelResponse response)
	{
		wheelIndex.text = response.wi.ToString();
		prize.text = response.bc.ToString();
	}

	void SM_Spin()
	{
		NetworkController.Instance.SpinWheelInfo();
	}

	void OnWheelSpin(WheelResponse response)
	{
		if (response.Code == CommonResponse.CODE_OK)
		{
			Show(response);
		}
		else
		{
			PopupStack.Instance.OnShowMessage(response.Message);
		}
	}

	void SM_OnBack()
	{
		SceneLoader.LoadMainMenu();
	}
}
