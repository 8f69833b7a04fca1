/*
 * A static wrapper whose typed setters, getters, key checks, deletes and Save pass straight
 * through to Unity's PlayerPrefs. The one-argument getters supply 0, 0f or an empty string as the
 * default. Separately, Serialize can load a dictionary from an XML file into static state. It is
 * guarded by isSerialized, so an attempt that has completed is not repeated.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class PlayerPrefsExt
{	
	/// <summary>
	/// Starts empty and is replaced by the result of a load in Serialize.
	/// </summary>
	private static SerializableDictionary<string, object> dictionary = new SerializableDictionary<string, object>();
	private static bool isSerialized = false;
	
	/// <summary>
	/// The file is read relative to the working directory. isSerialized is set even when the file
	/// is absent, so a file created later is not picked up. If deserialization throws, the flag
	/// stays false and the next call tries again.
	/// </summary>
	private static void Serialize()
	{
		if (!isSerialized)
		{
			if (File.Exists("palyer_prefs.xml"))
			{
				XmlSerializer deserializer = new XmlSerializer(typeof(SerializableDictionary<string, object>));
				using(StreamReader reader = new StreamReader("palyer_prefs.xml"))
				{
					// The as cast yields null if the file's root type differs, which leaves
					// dictionary null.
					dictionary = deserializer.Deserialize(reader) as SerializableDictionary<string, object>;
					reader.Close();
				}
			}
					
			isSerialized = true;
		}
	}
	
	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}
	
	public static int GetInt(string key) 
	{
		return GetInt(key, 0);
	}
	
	public static int GetInt(string key, int defaultValue)
	{				
		return PlayerPrefs.GetInt(key, defaultValue);
	}
	
	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}
	
	public static float GetFloat(string key) 
	{
		return GetFloat(key, 0f);
	}
	
	public static float GetFloat(string key, float defaultValue)
	{				
		return PlayerPrefs.GetFloat(key, defaultValue);
	}
	
	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}
	
	public static string GetString(string key)
	{
		return GetString(key, string.Empty);
	}
	
	public static string GetString(string key, string defaultValue)
	{		
		return PlayerPrefs.GetString(key, defaultValue);
	}
	
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}
	
	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
	
	public static void Save()
	{		
        PlayerPrefs.Save();
	}
}
