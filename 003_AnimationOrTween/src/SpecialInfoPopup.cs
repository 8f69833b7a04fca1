/*
 * Holds a reference to an info popup object and has no behaviour of its own.
 */
using UnityEngine;



public class SpecialInfoPopup : MonoBehaviour {

	public  GameObject infoPopup;
	
}
