/*
 * Holds open and closed vector values, defaulting to one and zero.
 */
using UnityEngine;

public class ShadeTweeningValues : MonoBehaviour {

	public	Vector3 openValue = Vector3.one;
	public	Vector3 closeValue = Vector3.zero;
}
