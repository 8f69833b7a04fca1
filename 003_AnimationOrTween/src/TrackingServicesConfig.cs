/// <summary>
/// Keys and addresses of the tracking and push-notification services. Empty: no service account is
/// configured in this build.
/// </summary>
public static class TrackingServicesConfig
{
	public const string TRACKING_KEY = "";
	public const string apsalarAndroidSdkKey = "";
	public const string notificationsServerUrl = "";
	public const string notificationsServerUserLogin = "";
}
