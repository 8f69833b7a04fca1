using UnityEngine;

public class ButtonUserName : MonoBehaviour
{	
	public Team team;
	
	// Use this for initialization
	void Start ()
	{
		// Tints the first child sprite with the team colour once at start; changing team later has
		// no effect.
		gameObject.GetComponentInChildren<UISprite> ().color = TeamHelper.GetTeamColor (team);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
