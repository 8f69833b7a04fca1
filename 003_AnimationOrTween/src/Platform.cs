using UnityEngine;


/**
 * This class provides basic platform checks.
 * Most importantly, it tells you exactly which platform the game is currenly running on.
 */
public static class Platform
{
	
	/**
	 * Checks if the current platform is Android.
	 * This is like using #if (UNITY_ANDROID)
	 */
	public static bool mobile()
	{
		#if UNITY_ANDROID
		return true;
		#else
		return false;
		#endif
	}
	
	/**
     * Checks if the current web player is loaded from Facebook.
     */
    public static bool facebook()
    {
        if (!Application.isWebPlayer) 
		{
			return false;
		}			
		
		return Application.absoluteURL.GetQuerystring("platform", string.Empty) == "facebook";
    }
	
	/**
     * Checks if the current web player is loaded from Kongregate.
     */
    public static bool kongregate()
    {
        if (!Application.isWebPlayer) 
		{
			return false;
		}			
		
		return Application.absoluteURL.GetQuerystring("platform", string.Empty) == "kongregate";
    }
	
	public static bool iOS()
	{
		#if UNITY_IOS
		return true;
		#else
		return false;
		#endif
	}
	
	public static string GetPlatformName()
	{
		return "android";
	}
	
	public static string GetPlatform()
	{
		return "Android";
	}
	
	public static string GetOSDescription()
	{
		return SystemInfo.operatingSystem;
	}
	// The build running here is the plain network (desktop) build: no store, Steam, Facebook,
	// Kongregate or FGL portal around it.

	public static bool isNetwork()
	{
		return true;
	}

	public static bool isFGL()
	{
		return false;
	}

	public static bool isFacebook
	{
		get { return facebook(); }
	}

	public static bool HasNoFacebookSupport()
	{
		return !facebook();
	}

	public static bool isSteam
	{
		get { return IsSteam(); }
	}

	public static bool IsSteam()
	{
		return false;
	}

	public static bool IsAmazon()
	{
		return false;
	}

	public static bool IsBlackBox()
	{
		return false;
	}

	public static bool IsIosOrAndroidEditor()
	{
		return Application.isEditor && (mobile() || iOS());
	}

	public static bool IsStandalone()
	{
		return !mobile() && !iOS() && !Application.isWebPlayer;
	}

	public static string name
	{
		get { return GetPlatformName(); }
	}

	public static string GetDeviceName()
	{
		return SystemInfo.deviceName;
	}
}
