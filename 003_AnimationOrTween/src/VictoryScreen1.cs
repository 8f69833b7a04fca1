using UnityEngine;

/// <summary>
/// The end-of-match screen: "Victory" with rays when the own side won, "Defeat" otherwise.
/// </summary>
public class VictoryScreen1 : MonoBehaviour {
	public UILabel title;
	public GameObject rays;

	public bool IsVictory { get; private set; }

	public void ShowVictoryScreen() {
		IsVictory = GameController.Instance.CurrentGameState == GameState.Won;
		if (title != null)
			title.text = Localization.Get(IsVictory ? "const_Victory" : "const_Defeat");
		if (rays != null)
			rays.SetActive(IsVictory);
	}
}
