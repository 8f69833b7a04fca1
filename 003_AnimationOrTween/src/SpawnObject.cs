/*
 * On Start, clones objectToSpawn at this transform's position and rotation and, if spawnAsChild is
 * set, parents the clone here.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour {

	public				GameObject	objectToSpawn;
	private				GameObject	spawnedObject;
	public				bool 		spawnAsChild = true;

	// Use this for initialization
	void Start () {
		spawnedObject = (GameObject)Instantiate(objectToSpawn, transform.position, transform.rotation); 
		
		if(spawnAsChild)
		{
			spawnedObject.transform.parent = transform;	
		}
		
	}

}
