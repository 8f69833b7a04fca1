using UnityEngine;

public class LabelVersion : MonoBehaviour {

	// Use this for initialization
	
	public void Start () {
        // Needs a UILabel on the same object and shows the revision prefixed with "rev. ".
        gameObject.GetComponent<UILabel>().text="rev. "+Version.Revision;
	}
	
}
