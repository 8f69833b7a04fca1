using UnityEngine;

/// <summary>
/// Present while the player is being signed in and taken into the game; the network layer ends it
/// when that process stops (merge, sign-in failure), which removes it.
/// </summary>
public class EnterGameProcess : MonoBehaviour
{
	public static EnterGameProcess Instance;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void EndProcess()
	{
		Destroy(gameObject);
	}
}
