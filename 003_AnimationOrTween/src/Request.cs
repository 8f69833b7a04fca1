using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// One call to the game's server, carried by a component on the caller's GameObject. The caller adds
/// fields (every Add/Set/Put form below is the same), then posts: the fields go as a JSON object body,
/// or as a form after MarkJSONAsFormData, or as the query of GetRequest, with the stored session token
/// (PlayerPrefs "authtoken") as "Authorization: Bearer". The server answers HTTP 200 with a JSON object
/// that carries the call's own status ("c"); that reply is read into the type the caller names and
/// handed to the success callback, whatever its status. A transport error, an HTTP error status or a
/// body that is no JSON object goes to the failure callback. Once done (or closed) the request removes
/// itself, so a field holding it reads as null afterwards.
/// </summary>
public class Request : MonoBehaviour
{
	/// <summary>
	/// Text of the blocker popup shown while the request runs; empty shows none.
	/// </summary>
	public string blockerMessage = string.Empty;

	/// <summary>
	/// When false, a failure is not written to the log.
	/// </summary>
	public bool logFailure = true;

	// Fields set by addProperty stay when the routing fields are cleared (SubmitTurn clears and
	// adds its own after GameSubmitState has added the turn).
	private Hashtable properties = new Hashtable();
	private Hashtable fields = new Hashtable();
	private bool formData;
	private bool acceptJson;
	private WWW www;

	public string url { get; private set; }

	public bool isClosed { get; private set; }

	#region fields

	public void SetField(string key, object value)
	{
		fields[key] = value;
	}

	public void addProperty(string key, object value)
	{
		properties[key] = value;
	}

	/// <summary>
	/// Drops the fields set so far, but not those set by addProperty.
	/// </summary>
	public void Clear()
	{
		fields.Clear();
	}

	public void Reset() { Clear(); }

	/// <summary>
	/// Starts a plain call: no fields, the body as a form.
	/// </summary>
	public void CreateNormalRequest()
	{
		Clear();
		formData = true;
	}

	/// <summary>
	/// Asks for a JSON reply (header Accept: application/json).
	/// </summary>
	public void Accept()
	{
		acceptJson = true;
	}

	/// <summary>
	/// Marks a call that needs the session. Every call carries the stored token already, and the
	/// fields set before stay (Ranks, DailyQuests and Scoreboard add theirs first).
	/// </summary>
	public void SetAuthentationType()
	{
	}

	/// <summary>
	/// Sends the fields as form data (urlencoded) instead of a JSON object.
	/// </summary>
	public void MarkJSONAsFormData()
	{
		formData = true;
	}

	/// <summary>
	/// A request shows its blocker while it runs when it has a blocker text (BlockUI or blockerMessage
	/// set it); background calls (socket config, pending counters, error reports) have none and show
	/// nothing, so there is nothing more to do here.
	/// </summary>
	public void ShowLoading()
	{
	}

	#endregion

	#region sending

	public void Post<T>(string url, Callback<T> onSuccess, Callback<Request> onFailure) where T : new()
	{
		Begin(url, Body());
		StartCoroutine(Wait<T>(onSuccess, onFailure));
	}

	public void PostSession<T>(string url, Callback<T> onSuccess, Callback<Request> onFailure) where T : new()
	{
		Post<T>(url, onSuccess, onFailure);
	}

	public void PostRequest<T>(string url, Callback<T> onSuccess, Callback<Request> onFailure) where T : new()
	{
		Post<T>(url, onSuccess, onFailure);
	}

	public void Send<T>(string url, Callback<T> onSuccess, Callback<Request> onFailure) where T : new()
	{
		Post<T>(url, onSuccess, onFailure);
	}

	/// <summary>
	/// A GET with the fields as query string.
	/// </summary>
	public void GetRequest<T>(string url, Callback<T> onSuccess, Callback onFailure) where T : new()
	{
		string query = FormText();
		Begin(query.Length > 0 ? url + (url.Contains("?") ? "&" : "?") + query : url, null);
		StartCoroutine(Wait<T>(onSuccess, delegate(Request request) {
			if (onFailure != null)
				onFailure();
		}));
	}

	/// <summary>
	/// Marks the news item read on the server; nothing waits for the reply.
	/// </summary>
	public static void CloseNews(int newsId)
	{
		Request request = NetworkController.Instance.CreateRequest();
		request.SetField("id", newsId);
		request.Post<CommonResponse>(NetworkController.BASE_URL + NetworkController.METHOD_NOTIFICATIONS + "/close", null, null);
	}

	/// <summary>
	/// Cancels the call: no callback runs, the blocker goes, the request removes itself.
	/// </summary>
	public void Close()
	{
		isClosed = true;
		Finish();
	}

	private void Begin(string target, byte[] body)
	{
		url = target;
		Dictionary<string, string> headers = new Dictionary<string, string>();
		string token = PlayerPrefsExt.GetString("authtoken");
		if (!string.IsNullOrEmpty(token))
			headers["Authorization"] = "Bearer " + token;
		if (acceptJson)
			headers["Accept"] = "application/json";
		if (body != null)
			headers["Content-Type"] = formData ? "application/x-www-form-urlencoded" : "application/json";
		www = new WWW(target, body, headers);
		if (!string.IsNullOrEmpty(blockerMessage) && PopupStack.Instance != null)
			PopupStack.Instance.OpenBlockerForRequest(this);
	}

	private IEnumerator Wait<T>(Callback<T> onSuccess, Callback<Request> onFailure) where T : new()
	{
		yield return www;
		if (isClosed)
			yield break;
		try {
			Hashtable json = www.error == null ? MiniJSON.jsonDecode(www.text) as Hashtable : null;
			if (json == null) {
				if (logFailure)
					Debug.LogWarning("Request " + url + " failed: " + (www.error ?? "the reply is no JSON object"));
				if (onFailure != null)
					onFailure(this);
			} else {
				T response = new T();
				CommonResponse common = response as CommonResponse;
				if (common != null)
					common.request = this;
				JsonInterface data = response as JsonInterface;
				if (data != null)
					data.FromJson(json);
				if (onSuccess != null)
					onSuccess(response);
			}
		} finally {
			Finish();
		}
	}

	private void Finish()
	{
		if (PopupStack.Instance != null)
			PopupStack.Instance.CloseBlockerForRequest(this);
		Destroy(this);
	}

	private byte[] Body()
	{
		if (formData)
			return Encoding.UTF8.GetBytes(FormText());
		Hashtable body = new Hashtable();
		foreach (DictionaryEntry entry in AllFields())
			body[entry.Key] = entry.Value;
		return Encoding.UTF8.GetBytes(MiniJSON.jsonEncode(body));
	}

	private string FormText()
	{
		StringBuilder text = new StringBuilder();
		foreach (DictionaryEntry entry in AllFields()) {
			if (text.Length > 0)
				text.Append('&');
			text.Append(WWW.EscapeURL((string)entry.Key)).Append('=').Append(WWW.EscapeURL(FieldText(entry.Value)));
		}
		return text.ToString();
	}

	private List<DictionaryEntry> AllFields()
	{
		List<DictionaryEntry> all = new List<DictionaryEntry>();
		foreach (DictionaryEntry entry in properties)
			if (!fields.ContainsKey(entry.Key))
				all.Add(entry);
		foreach (DictionaryEntry entry in fields)
			all.Add(entry);
		return all;
	}

	private static string FieldText(object value)
	{
		if (value == null)
			return string.Empty;
		if (value is string)
			return (string)value;
		if (value is bool)
			return (bool)value ? "true" : "false";
		if (value is IConvertible)
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		return MiniJSON.jsonEncode(value);
	}

	#endregion
}
