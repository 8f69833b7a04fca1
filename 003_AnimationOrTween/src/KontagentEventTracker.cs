/*
 * Loads event templates from an XML resource once, on the first access to Instance, and sends them
 * by id to FlurryController.LogEvent. Ids missing from the list are ignored. The overload that
 * takes arguments formats a copy of the template, so the stored one keeps its placeholders.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class KontagentEventTracker
{
	/// <summary>
	/// Filled from ktEvents/ktEvent elements under the Config root.
	/// </summary>
	[System.Xml.Serialization.XmlArray("ktEvents")]
	[System.Xml.Serialization.XmlArrayItem("ktEvent")]
	public List<ktEventInfo> events = new List<ktEventInfo>();
	
	private static KontagentEventTracker _instance;
	
	public static KontagentEventTracker Instance
	{
		get
		{
			if(_instance == null)
			{
				// This empty instance is replaced by the deserialized one just below.
				_instance = new KontagentEventTracker();
				var ta = ResourcesHelper.Load("Kontagent/ktEvents", typeof(TextAsset)) as TextAsset;
				
				XmlSerializer xs = new XmlSerializer(typeof(KontagentEventTracker), new XmlRootAttribute("Config"));
				
				using(TextReader txtReader = new StringReader(ta.text))
				{
					_instance = xs.Deserialize(txtReader) as KontagentEventTracker;
				}
			}
			
			return _instance;
		}
	}
	
	public void SendEvent(string id)
	{
		var eventInfo = events.Find(e => e.id == id);
		
		if(eventInfo != null)
		{
			SendTrackingEvent(eventInfo);
		}
	}
	
	/// <summary>
	/// A string[] passed here becomes the args array itself, so each element fills its own
	/// placeholder.
	/// </summary>
	public void SendEvent(string id, params object[] args)
	{
		var eventInfo = events.Find(e => e.id == id);
		
		if(eventInfo != null)
		{
			// The template is copied first because formatting the stored one would erase its
			// placeholders for later calls. For example, subtype1 "level_{0}" with args {"3"}
			// becomes "level_3".
			eventInfo = new ktEventInfo(eventInfo);
			eventInfo.subtype1 = string.Format(eventInfo.subtype1, args);
			eventInfo.subtype2 = string.Format(eventInfo.subtype2, args);
			eventInfo.subtype3 = string.Format(eventInfo.subtype3, args);
			eventInfo.eventName = string.Format(eventInfo.eventName, args);
			eventInfo.l = string.Format(eventInfo.l, args);
			SendTrackingEvent(eventInfo);
		}
	}
	
	private static void SendTrackingEvent(ktEventInfo eventInfo)
	{
		// id stays out of the parameters, and eventName becomes the logged event name.
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		parameters.Add("subtype1", eventInfo.subtype1);
		parameters.Add("subtype2", eventInfo.subtype2);
		parameters.Add("subtype3", eventInfo.subtype3);
		parameters.Add("l", eventInfo.l);
		
		FlurryController.LogEvent(eventInfo.eventName, parameters);
	}
}

/// <summary>
/// One event template; its XML element names match the field names.
/// </summary>
public class ktEventInfo : JsonInterface
{
	[System.Xml.Serialization.XmlElement("id")] 
	public string id = string.Empty;
	
	[System.Xml.Serialization.XmlElement("eventName")] 
	public string eventName = string.Empty;
	
	[System.Xml.Serialization.XmlElement("subtype1")] 
	public string subtype1 = string.Empty;
	
	[System.Xml.Serialization.XmlElement("subtype2")] 
	public string subtype2 = string.Empty;
	
	[System.Xml.Serialization.XmlElement("subtype3")] 
	public string subtype3 = string.Empty;
	
	[System.Xml.Serialization.XmlElement("l")] 
	public string l = string.Empty;
	
	public ktEventInfo()
	{
	}
	
	public ktEventInfo(ktEventInfo other)
	{
		id = other.id;
		eventName = other.eventName;
		subtype1 = other.subtype1;
		subtype2 = other.subtype2;
		subtype3 = other.subtype3;
		l = other.l;
	}
	
	/// <summary>
	/// id is not written to JSON.
	/// </summary>
	public override void ToJsonObject(System.Collections.Hashtable json)
	{
		json["eventName"] = eventName;
		json["subtype1"] = subtype1;
		json["subtype2"] = subtype2;
		json["subtype3"] = subtype3;
		json["l"] = l;
	}

	/// <summary>
	/// Only keys that are present overwrite fields; absent keys keep their current values, which
	/// are empty strings by default.
	/// </summary>
	public override void FromJson(System.Collections.Hashtable json)
	{
		if(json.Contains("eventName")) eventName = (string)json["eventName"];
		if(json.Contains("subtype1")) subtype1 = (string)json["subtype1"];
		if(json.Contains("subtype2")) subtype2 = (string)json["subtype2"];
		if(json.Contains("subtype3")) subtype3 = (string)json["subtype3"];
		if(json.Contains("l")) l = (string)json["l"];
	}
}
