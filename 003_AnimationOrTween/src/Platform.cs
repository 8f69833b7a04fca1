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
		
		return Utils.GetParam(Application.absoluteURL, "platform", string.Empty) == "facebook";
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
		
		return Utils.GetParam(Application.absoluteURL, "platform", string.Empty) == "kongregate";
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
}
