/*
 * Describes one downloadable asset bundle: its uid, cache version and URL template are read from
 * and written to JSON. Load starts one cached-or-downloaded fetch, the caller copies the result
 * into bundle, Dispose then frees the download, and Unload releases the bundle.
 */
using UnityEngine;
using System.Collections;




public class BundleData : JsonInterface 
{
    public int uid;
    public int version;
    public AssetBundle bundle;
    public WWW loader;
    
    string url;

    public string urlPlatform
    {
        get
        {
            string platform = Platform.GetPlatformName() + "_" + Version.MAIN + "_" + Version.MINOR;

            // For example, platform "X" with MAIN 1 and MINOR 2 turns {PLATFORM} into X_1_2. If no
            // url was read from JSON, url is null and this throws.
            return url.Replace("{PLATFORM}", platform);
        }
    }

    //Checks to see if asset is already on device
    public bool isCached
    {
        get
        {
            Debug.Log("Is cached: " + this.urlPlatform + " :: " + version + " :: " + Caching.IsVersionCached(this.urlPlatform, version).ToString());
            return Caching.IsVersionCached(this.urlPlatform, version);
        }
    }

    //Load a resource from the Web
    public void Load()
    {
        // A call while a loader exists is ignored, so only one download per bundle runs until
        // Dispose clears it.
        if(loader != null)
            return;

        loader = WWW.LoadFromCacheOrDownload(this.urlPlatform, version);
    }

    //Dispose reference to www
    public void Dispose()
    {
        if(loader == null)
            return;

        loader.Dispose();
        loader = null;
    }

    //Unload bundle
    public void Unload()
    {
        if(bundle == null)
            return;

        // Passing true also destroys objects already loaded from this bundle.
        bundle.Unload(true);
        bundle = null;
    }

    //Configure bundle data from json
    public override void FromJson(Hashtable json) 
    {
        if(json.Contains("uid"))
            uid = json.GetInt32("uid");

        if(json.Contains("url"))
            url = (string)json["url"];

        if(json.Contains("version"))
            version = (int)json["version"];
    }

    //Convert current bundle data to json representation
    public override void ToJsonObject(Hashtable json)
    {
        json["uid"] = uid;
        json["url"] = url;
        json["version"] = version;
    }
}
