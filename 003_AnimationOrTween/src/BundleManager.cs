using UnityEngine;
using System.Collections;

public class BundleManager : MonoBehaviour
{
    static BundleManager _Instance;

    BundleData[] bundles;
    bool _IsLoading;

    //Returns if a bundle manager has been created and active
    public static bool isActive { get { return _Instance != null; } }

    //Creates or returns instance to bundle manager that enables other developers to tap into functionality
    public static BundleManager Instance
    {
        get
        {
            // Reuses any BundleManager already in the scene before creating a persistent one, so
            // only one instance drives the bundles.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(BundleManager)) as BundleManager;

                if (_Instance == null)
                {
                    GameObject go = new GameObject("_BundleManager");
                    DontDestroyOnLoad(go);

                    _Instance = go.AddComponent<BundleManager>();
                }
            }

            return _Instance;
        }
    }

    public bool IsLoading { get { return _IsLoading; } private set { _IsLoading = value; } }

    //Configure bundle manager
    void Awake()
    {
        IsLoading = false;

        if (_Instance == null)
        {
            _Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A later duplicate destroys its whole GameObject, not just this component, keeping
            // the first instance as the only one.
            Destroy(gameObject);
        }
    }

    //Attempts to return the first bundle with a matching uid
    public BundleData GetAssetBundle(int uid)
    {
        if (bundles == null)
            return null;

        for (int idx = 0; idx < bundles.Length; idx++)
        {
            if (bundles[idx].uid == uid)
            {
                return bundles[idx];
            }
        }

        return null;
    }

    //Loads all resources from the web
    public void LoadResources()
    {
        // Guards against overlapping catalogue fetches, which would dispose bundles still being
        // filled by the running coroutine.
        if (IsLoading)
            return;

        StartCoroutine(SC_LoadResources());
    }

    //Load all resource from web
    public IEnumerator SC_LoadResources()
    {
        IsLoading = true;

        string www = "https://bundles.example/bundles-json/" + Platform.GetPlatformName() + ".json";
        string url = "https://bundles.example/bundles-json/" + Platform.GetPlatformName() + "-test.json";
        Debug.Log("BundleManager :: Attempting to fetch bundles from " + url);

        // The catalogue request is built from the www string; url is only used in the log message
        // above.
        using (WWW data = new WWW(www))
        {
            yield return data;


            if (data.error == null)
            {
                Hashtable json = MiniJSON.JsonDecode(data.text) as Hashtable;


                // Old bundles are disposed and unloaded before the new catalogue replaces them,
                // since their assets are released by Unload(true).
                if (bundles != null)
                {
                    // Iterate through loaded bundles and dispose of local references
                    foreach (BundleData bundle in bundles)
                    {
                        // Dispose
                        bundle.Dispose();

                        // Unload
                        bundle.Unload();
                    }

                    bundles = null;
                }

                
                // Expects the catalogue to have a "bundles" array of objects; a missing key or
                // malformed entry is logged and ends the load.
                try
                {
                    var _bundles = json["bundles"] as ArrayList;
                    bundles = new BundleData[_bundles.Count];

                    for (int i = 0; i < _bundles.Count; ++i)
                    {
                        bundles[i] = new BundleData();
                        bundles[i].FromJson((Hashtable)_bundles[i]);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Failed to parse bundle catalogue: " + e.Message);
                    bundles = null;
                    IsLoading = false;
                    yield break;
                }

               

                // Iterate through currently loaded bundles and load them from web
                foreach (BundleData bundle in bundles)
                {
                    Debug.Log("BundleManager :: Fetching uid: " + bundle.uid);

                    // Start loading the bundle
                    bundle.Load();

                    // Wait for bundle to load
                    while (!bundle.loader.isDone)
                    {
                        yield return null;
                    }

                    // Check to see if data has loaded
                    if (bundle.loader.error == null)
                    {

                        Debug.Log("BundleManager :: Fetching uid: 1");
                        // Load asset bundle
                        bundle.bundle = bundle.loader.assetBundle;

                        // cleanup
                        bundle.Dispose();
                    }
                    else
                    {
                        Debug.LogError("Failed to download asset bundle: " + bundle.loader.error);
                        break;
                    }
                }
            }
            else
            {
                Debug.LogError("Failed to download: " + data.error);
            }
        }


        // Runs whether or not the fetch succeeded, so waiting callers are always released.
        IsLoading = false;
        yield break;
    }

    //Unloads any bundles that have been downloaded and references removed
    public void DisposeResources()
    {
        if (bundles == null)
            return;

        // Iterate through loaded bundles and dispose of local references
        foreach (BundleData bundle in bundles)
        {
            // Dispose
            bundle.Dispose();

            // Unload
            bundle.Unload();
        }

        bundles = null;
    }

    //Loads object by name
    public void LoadObjectAsync(int bundleUID, string objectName, System.Type objectType, Callback<Object, bool> callback)
    {
        StartCoroutine(SC_LoadObjectAsync(bundleUID, objectName, objectType, callback));
    }

    //Wait for object to be loaded
    IEnumerator SC_LoadObjectAsync(int bundleUID, string objectName, System.Type objectType, Callback<Object, bool> callback)
    {
        int start_frame = Time.frameCount;
        float start_time = Time.realtimeSinceStartup;
        BundleData bundle = GetAssetBundle(bundleUID);

        // If we don't have this bundle loaded, call the bundle manager to load the resource
        if (bundle == null || bundle.bundle == null)
        {
            BundleManager.Instance.LoadResources();
        }

        // Wait for bundles to load
        while (BundleManager.Instance.IsLoading)
        {

            yield return null;
        }

        // Reload bundle
        // NOTE: Should have everything loaded for this point, just playing it safe
        bundle = BundleManager.Instance.GetAssetBundle(bundleUID);

        Object obj = null;

        if (bundle != null && bundle.bundle != null)
        {
            AssetBundleRequest asyncLoad = bundle.bundle.LoadAsync(objectName, objectType);

            // Wait for request to finish
            while (!asyncLoad.isDone)
                yield return asyncLoad;

            obj = asyncLoad.asset;
        }

        // The flag passed is true when the load finished in the same frame it started, i.e. no
        // wait was needed.
        if (callback != null)
        {
            // If we loaded and processed resource on the same frame, issue a warning
            // Usually the bundle is loaded instantly if not on Web player or Editor
            callback(obj, Time.frameCount == start_frame);
        }
    }

    //Load a given asset from loaded bundles
    public Object GetResource(string name)
    {
        // Returns the first bundle that contains the name, so a duplicate name in a later bundle
        // is never reached.
        if (bundles == null || bundles.Length == 0)
            return null;

        foreach (BundleData bundle in bundles)
        {
            if (bundle.bundle != null && bundle.bundle.Contains(name))
            {
                return bundle.bundle.Load(name);
            }
        }

        return null;
    }

    //Load a given asset from loaded bundles, with type
    public Object GetResource(string name, System.Type type)
    {
        if (bundles == null || bundles.Length == 0)
            return null;

        foreach (BundleData bundle in bundles)
        {
            if (bundle.bundle != null && bundle.bundle.Contains(name))
            {
                return bundle.bundle.Load(name, type);
            }
        }

        return null;
    }
}
