using UnityEngine;

/// <summary>
/// Shows the ranked or the casual "versus" icon of a game (lobby rows, blitz popups, loading screen).
/// </summary>
public class VersusIconsSwitcher : MonoBehaviour
{
	public GameObject rankedIcon;
	public GameObject casualIcon;

	bool isRanked;

	public bool IsRanked
	{
		get { return isRanked; }
		set
		{
			isRanked = value;
			if (rankedIcon != null) rankedIcon.SetActive(value);
			if (casualIcon != null) casualIcon.SetActive(!value);
		}
	}
}
