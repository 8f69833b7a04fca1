/*
 * Drives a loading screen. It waits for OBBDownloader to finish, shows a splash texture, then in
 * LoadScene spawns core singletons, runs each cache initializer one per frame and loads the Main
 * scene asynchronously while filling a progress bar. Bundle download and load events arrive
 * through Messenger listeners that are registered in OnEnable and removed in OnDisable, and they
 * update the label and the bar. Any fetch, download or load error shows an alert whose button
 * restarts LoadScene. The static bundleLoadingMaxProgress and cacheMaxProgress split the bar into
 * bundle, cache and scene shares.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroController : MonoBehaviour
{
	public UITexture splashTexture;
	public UISlider progressBar;
	public UILabel label;
	public float delay = 2f;
	
	/// <summary>
	/// Share of the bar given to bundle loading. LoadScene sets it to 0, so caching progress after
	/// that point starts at the bottom of the bar.
	/// </summary>
	public static float bundleLoadingMaxProgress = 0.3f;

	/// <summary>
	/// Share of the bar filled by the cache initializers; scene loading fills the remaining 1 -
	/// cacheMaxProgress.
	/// </summary>
	public static float cacheMaxProgress = 0.3f;
	
	/// <summary>
	/// LoadScene runs these initializers in order, one per frame. The delegates are bound when this
	/// component is constructed.
	/// </summary>
	Callback[] caches = {
			Audio.SoundManager.instance.Init,
			AbilityCacheManager.Initialize,
			BaseUnitCacheManager.Init,
			CardDataCacheManager.Initialise,
			GameMapCacheManager.CreateSingleton,
			ChallengesConfigCacheManager.Init,
			TutorialsConfigCacheManager.CheckAndCreateInstance
		};
	
	bool isPopupStackLoaded = false;
	
	void Awake()
	{
		if(Platform.IsStandalone())
			Application.targetFrameRate = 60;
		
		if(label != null) 
			label.text = Localization.Get("const_DownloadingBundle");
		
		Chartboost.init("YOUR_APP_ID", "YOUR_APP_SIGNATURE", "YOUR_SECOND_APP_ID", "YOUR_SECOND_APP_SIGNATURE", true);
	}
		
	IEnumerator Start()
	{
		// Nothing else starts until OBBDownloader is no longer loading.
		while (OBBDownloader.Instance.IsLoading)
		{
			yield return null;
		}
		
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
		
		var tex = ResourcesHelper.Load("Splash/Splash-1382x768", typeof(Texture)) as Texture;
		// Fixed to the 1382x768 pixel size named in the splash asset's path.
		var size = new Vector3(1382f, 768f, 1f);

		splashTexture.width = (int)size.x;
		splashTexture.height = (int)size.y;
		splashTexture.mainTexture = tex;
		
		// Started by name so OnDownloadingBundleFailRefresh can stop and restart it with
		// StopCoroutine(string).
		StartCoroutine("LoadScene");
	}
	
	void OnEnable()
	{
		Messenger.AddListener("OnBundlesFetchingError", OnBundlesFetchingError);
		
		Messenger.AddListener<BundleData, int, int>("OnBundleDownloading", OnBundleDownloading);
		Messenger.AddListener<BundleData, int, int>("OnBundleDownloadingProgress", OnBundleDownloadingProgress);
		Messenger.AddListener<BundleData, int, int>("OnBundleDownloadingError", OnBundleDownloadingError);
		Messenger.AddListener<BundleData, int, int>("OnBundleDownloaded", OnBundleDownloaded);

		Messenger.AddListener<BundleData, int, int>("OnBundleLoading", OnBundleLoading);
		Messenger.AddListener<BundleData, int, int>("OnBundleLoadingProgress", OnBundleLoadingProgress);
		Messenger.AddListener<BundleData, int, int>("OnBundleLoadingError", OnBundleLoadingError);
		Messenger.AddListener<BundleData, int, int>("OnBundleLoaded", OnBundleLoaded);
	}
			
	void OnDisable()
	{
		Messenger.RemoveListener("OnBundlesFetchingError", OnBundlesFetchingError);
		
		Messenger.RemoveListener<BundleData, int, int>("OnBundleDownloading", OnBundleDownloading);
		Messenger.RemoveListener<BundleData, int, int>("OnBundleDownloadingProgress", OnBundleDownloadingProgress);
		Messenger.RemoveListener<BundleData, int, int>("OnBundleDownloadingError", OnBundleDownloadingError);
		Messenger.RemoveListener<BundleData, int, int>("OnBundleDownloaded", OnBundleDownloaded);

		Messenger.RemoveListener<BundleData, int, int>("OnBundleLoading", OnBundleLoading);
		Messenger.RemoveListener<BundleData, int, int>("OnBundleLoadingProgress", OnBundleLoadingProgress);
		Messenger.RemoveListener<BundleData, int, int>("OnBundleLoadingError", OnBundleLoadingError);
		Messenger.RemoveListener<BundleData, int, int>("OnBundleLoaded", OnBundleLoaded);
	}
	
	void OnDestroy()
	{
		// Releases the splash texture loaded in Start.
		ResourcesHelper.UnloadTexture(splashTexture.material.mainTexture);
	}
	
	IEnumerator LoadScene()
	{
		while (OBBDownloader.Instance.IsLoading)
		{
			yield return null;
		}
		
		// Deadline for the minimum time the screen stays up; it is checked after the scene load.
		float finishTime = Time.realtimeSinceStartup + delay;
		
		bundleLoadingMaxProgress = 0f;
		
		if (label != null)
			label.text = Localization.Get("const_Initializing");
		
		// These objects are created before the initializers run, and the 0.2 s wait below lets
		// them pass their first frame before the caches start.
		GameObject.Instantiate(ResourcesHelper.Load("Singletons/PopupStack", typeof(GameObject)) as GameObject);
		GameObject.Instantiate(ResourcesHelper.Load("Singletons/ShopController", typeof(GameObject)) as GameObject);
		GameObject.Instantiate(ResourcesHelper.Load("Singletons/UserController", typeof(GameObject)) as GameObject);
		
		yield return new WaitForSeconds(0.2f);
		
		Callback cca;
		
		int completed = 0;
		
		// A null entry is skipped but still counted, so the bar still reaches cacheMaxProgress.
		// For example, with seven entries and a bundle share of 0, step 3 sets 3/7*0.3 ≈ 0.13.
		for (int i = 0; i < caches.Length; i++)
		{
			cca = caches[i];
			completed++;
			
			if (cca != null)
				cca();
			
			SetCachingProgress(completed, caches.Length);
			
			// Yielding spreads the initializers over frames so the bar can redraw between them.
			yield return null;
		}
		
		AsyncOperation async = Application.LoadLevelAsync("Main");
		
		if (progressBar != null)
		{
			while (!async.isDone)
			{
				// With a bundle share of 0 and a cache share of 0.3, scene progress of 0.5 gives
				// 0.3 + 0.5*0.7 = 0.65.
				progressBar.value = bundleLoadingMaxProgress + cacheMaxProgress + async.progress * (1f - cacheMaxProgress);
				yield return null;
			}
		
			progressBar.value = 1f;
		}
		
		
		// Waits out the rest of delay if initialization and the scene load took less time.
		if (Time.realtimeSinceStartup < finishTime)
		{
			yield return new WaitForSeconds(finishTime - Time.realtimeSinceStartup);
		}
	}
	
	private void SetInitBarToZero()
	{
		if (progressBar != null)
		{
			progressBar.value = 0.01f;
		}
	}
	
	private void SetInitBarProgress(float value)
	{
		if (progressBar != null)
		{
			progressBar.value = value;
		}
	}
	
	/// <summary>
	/// Handles every fetch, download and load error: it spawns a PopupStack, frees bundle resources
	/// and shows a localized failure alert whose button calls OnDownloadingBundleFailRefresh.
	/// </summary>
	private void HandleError()
	{
		GameObject.Instantiate(ResourcesHelper.Load("Singletons/PopupStack", typeof(GameObject)) as GameObject);
		
		isPopupStackLoaded = true;
		
		BundleManager.Instance.DisposeResources();
		
		PopupStack.Instance.OnAlert(string.Empty,
										Localization.Get("const_DownloadingBundleFailed"),
										OnDownloadingBundleFailRefresh,
										Localization.Get("const_DownloadingBundleFailedButton"));
	}
	
	private void OnDownloadingBundleFailRefresh() 
	{
		// Stopping first keeps two LoadScene runs from overlapping.
		StopCoroutine("LoadScene");
		StartCoroutine("LoadScene");
	}
	
	#region OBB FETCH
	
	private void OnBundlesFetchingError()
	{
		HandleError();
	}
	
	#endregion
	
	#region LOADING
	
	void OnBundleDownloading(BundleData bundle, int current, int total)
	{
		SetInitBarToZero();
		
		if(label != null)
			label.text = string.Format(Localization.Get("const_DownloadingBundleN"), current, total);
	}
	
	void OnBundleDownloadingProgress (BundleData bundle, int current, int total)
	{
		// Shows the current bundle's own download progress, so the bar refills for each bundle
		// after OnBundleDownloading resets it.
		SetInitBarProgress(bundle.loader.progress);
	}
	
	void OnBundleDownloadingError(BundleData bundle, int current, int total)
	{
		HandleError();
	}
	
	void OnBundleDownloaded (BundleData bundle, int current, int total)
	{
		SetInitBarProgress(1f);
	}
	
	void OnBundleLoading(BundleData bundle, int current, int total)
	{
		// Only the first bundle resets the bar, so loaded bundles accumulate on it.
		if(current == 1)
			SetInitBarToZero();
		
		if(label != null)
			label.text = Localization.Get("const_Initializing");
		DebugUtils.Log(bundle.urlPlatform);
	}

	void OnBundleLoadingProgress(BundleData bundle, int current, int total)
	{
	}
	
	void OnBundleLoadingError(BundleData bundle, int current, int total)
	{
		HandleError();
	}

	void OnBundleLoaded(BundleData bundle, int current, int total)
	{
		SetLoadingBundleProgress(current, total);
	}

	private void SetLoadingBundleProgress(int current, int total)
	{
		// For example, 2 of 4 bundles with a share of 0.3 gives 0.15. A total of 0 would give NaN
		// or infinity.
		SetInitBarProgress((float)current / total * bundleLoadingMaxProgress);
	}

	private void SetCachingProgress(int current, int total)
	{
		// Places cache progress after the bundle share, with current of total scaled into
		// cacheMaxProgress.
		SetInitBarProgress(bundleLoadingMaxProgress + (float)current / total * cacheMaxProgress);
	}

	#endregion
}
