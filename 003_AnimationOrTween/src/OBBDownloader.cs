/*
 * A singleton that reports through IsLoading whether the main Android expansion (OBB) file is
 * ready. Awake keeps the first instance and destroys the GameObject of any later one. On Android,
 * the Start coroutine looks for the main OBB under the expansion path. If the file is absent, it
 * starts a fetch and polls once per second until the file appears, then clears IsLoading. If no
 * expansion path is available, Start only logs and IsLoading stays true.
 */
using UnityEngine;
using System.Collections;

public class OBBDownloader : MonoBehaviour {
	private static OBBDownloader mInstance;
	
	public static OBBDownloader Instance 
	{
        get 
		{
			return mInstance;
        }
    }
	
	private bool isLoading;
	
	public bool IsLoading {
		get {
			return isLoading;
		}
		private set {
			isLoading = value;
		}
	}
	
	void Awake () {
		if (mInstance == null) {
			mInstance = this;
		} else {
			Destroy(gameObject);
        }
		
		// Loading starts true; Start clears it once the OBB is there, or at once off Android.
		IsLoading = true;
	}
	
	IEnumerator Start()
	{
		if (GooglePlayDownloader.RunningOnAndroid())
		{
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath == null)
			{
				Debug.Log("External storage is not available!");
			}
			else
			{
				string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				Debug.Log("Main = " + ((mainPath == null) ? " NOT AVAILABLE" : mainPath.Substring(expPath.Length)));
				if (mainPath == null)
				{
					GooglePlayDownloader.FetchOBB();
					// Rechecks each second using the path found before the fetch, with no limit on
					// the number of tries.
					while (GooglePlayDownloader.GetMainOBBPath(expPath) == null)
					{
						print("Downloading OBB...");											
						yield return new WaitForSeconds( 1 );
					}
					
					print("OBB downloaded");
				}
				
				print("OBB exist");
				IsLoading = false;
			}
		}
		else
		{
			IsLoading = false;
		}
	}
}
