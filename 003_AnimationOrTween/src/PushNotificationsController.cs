/*
 * Registers the device with Google Cloud Messaging and sends the resulting registration id, with
 * the stored user alias and current language, to a notifications server by an HTTP PUT. One
 * instance is kept across scene loads. Start clears shown notifications, checks pending ones and
 * asks for registration. Login, logout and a language change that still holds three seconds later
 * each ask for registration again. The success callback stores the id in the static deviceId
 * before updateGCM runs, because the request URL is built from that field.
 */
using UnityEngine;
using System.IO;
using System.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class PushNotificationsController : MonoBehaviour
{
	private static string domain = TrackingServicesConfig.notificationsServerUrl;
	private static string path = "gcm_tokens/";
	private static string sender_id = "YOUR_GCM_SENDER_ID";
	/// <summary>
	/// Shared by all instances; written by the registration success and failure callbacks and read
	/// when the server URL is built.
	/// </summary>
	private static string deviceId = string.Empty;
	private static PushNotificationsController Instance = null;

	public static void Initialize()
	{
	}

	public void RegisterForNotifications()
	{
		GoogleCloudMessaging.register(sender_id);
	}

	public void Awake()
	{
		// The first instance becomes the one kept across scenes; any later copy destroys its own
		// GameObject.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	public void Start() 
	{
		clearAllNotifications();
		GoogleCloudMessaging.checkForNotifications();
		RegisterForNotifications();
	}

	public void clearAllNotifications()
	{		
		GoogleCloudMessaging.cancelAll();
	}

	public void OnEnable()
	{
		Messenger.AddListener("OnLogedOut", RegisterForNotifications);
		Messenger.AddListener("OnLogedIn", RegisterForNotifications);
		Messenger.AddListener<string>("OnLanguageChanged", OnLanguageChanged);

		// Handlers are added here and removed in OnDisable, so a disabled or destroyed object no
		// longer receives callbacks.
		GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
		GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
		GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceivedEvent;
	}

	public void OnDisable()
	{
		Messenger.RemoveListener("OnLogedOut", RegisterForNotifications);
		Messenger.RemoveListener("OnLogedIn", RegisterForNotifications);
		Messenger.RemoveListener<string>("OnLanguageChanged", OnLanguageChanged);

		GoogleCloudMessagingManager.registrationSucceededEvent -= registrationSucceededEvent;
		GoogleCloudMessagingManager.registrationFailedEvent -= registrationFailedEvent;
		GoogleCloudMessagingManager.notificationReceivedEvent -= notificationReceivedEvent;
	}

	string getFullURL()
	{	
		string protocol = "https://";
		return protocol + domain + path + getDeviceId();
	}
	
	string getDeviceId() {
		string device_id = string.Empty;
		device_id = deviceId;
		return device_id;
	}

	private void OnLanguageChanged(string language)
	{
		StartCoroutine(UpdateLanguage(language));
	}

	private IEnumerator UpdateLanguage(string language)
	{
		// Waits three seconds and re-registers only if the language still matches, so a change
		// that is quickly replaced does not trigger registration.
		yield return new WaitForSeconds(3);

		if( GameSettings.instance.Language() == language)
			RegisterForNotifications();
	}

	void registrationSucceededEvent(string registrationId)
	{
		// Must be set before updateGCM, since getFullURL reads this static field rather than the
		// parameter.
		deviceId = registrationId;
		updateGCM(registrationId);
	}
	
	void registrationFailedEvent(string error)
	{
		deviceId = string.Empty;
	}
	
	void notificationReceivedEvent(Dictionary<string,object> parameters)
	{

	}	

	public void updateGCM(string deviceId)
	{
		try {
			var httpWebRequest = (HttpWebRequest)WebRequest.Create(getFullURL());
			// Basic authorization value is the Base64 of the UTF-8 bytes of the configured login
			// string.
			string credentials = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(TrackingServicesConfig.notificationsServerUserLogin));
			httpWebRequest.Headers.Add("Authorization", "Basic " + credentials);
			httpWebRequest.ContentType = "application/json";
			httpWebRequest.Method = "PUT";

			using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
			{
				string json = GenerateJson();
				
				streamWriter.Write(json);
				streamWriter.Flush();
				streamWriter.Close();
				
				// The body is written and closed before GetResponse sends the request and waits
				// for the reply.
				HttpWebResponse httpResponse = (HttpWebResponse) httpWebRequest.GetResponse();
				
				using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
				{
					var result = streamReader.ReadToEnd();
				}
			}
		}
		catch (Exception){
			// Any failure, including a WebException for an error status, is reported here and not
			// rethrown.
			DebugUtils.Assert("Couldn't connect to the internal notification server");
		}
	}

	string GenerateJson() {

		var hash = new Hashtable();

		// The JSON body holds two keys, alias and locale.
		hash.Add("alias", PlayerPrefsExt.GetString("user_id").ToString());
		hash.Add("locale", GameSettings.instance.Language());

		return MiniJsonExtensions.toJson(hash);
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Runs on resume (pauseStatus false) and not on pause.
		if (!pauseStatus) {
			clearAllNotifications();
		}
	}
}
