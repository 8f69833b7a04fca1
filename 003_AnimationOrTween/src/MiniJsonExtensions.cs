/*
 * Decoded values are cast with "as", so text whose top level is another kind of value gives null
 * instead of an exception, and the typed helpers pass that null on: toObject returns null for a
 * null table, while toList and asList return an empty list for a null array. Objects are built
 * with new T() and filled by FromJson, so keys missing from the JSON keep the constructor's
 * defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Helpers over MiniJSON: JSON text to Hashtable/ArrayList, decoded values to the game's JsonInterface
/// objects and plain values, and back to JSON text.
/// </summary>
public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json)
	{
		return MiniJSON.jsonDecode(json) as Hashtable;
	}

	public static ArrayList arrayListFromJson(this string json)
	{
		return MiniJSON.jsonDecode(json) as ArrayList;
	}

	public static string toJson(this Hashtable obj)
	{
		return MiniJSON.jsonEncode(obj);
	}

	public static string toJson(this ArrayList obj)
	{
		return MiniJSON.jsonEncode(obj);
	}

	public static T toObject<T>(this Hashtable json) where T : JsonInterface, new()
	{
		if (json == null)
			return null;
		T obj = new T();
		obj.FromJson(json);
		return obj;
	}

	public static T toObject<T>(this string json) where T : JsonInterface, new()
	{
		return hashtableFromJson(json).toObject<T>();
	}

	public static List<T> toList<T>(this ArrayList array) where T : JsonInterface, new()
	{
		List<T> list = new List<T>();
		if (array == null)
			return list;
		foreach (object item in array)
			list.Add((item as Hashtable).toObject<T>());
		return list;
	}

	public static T[] toArray<T>(this ArrayList array) where T : JsonInterface, new()
	{
		return toList<T>(array).ToArray();
	}

	public static List<T> listFromJson<T>(this string json) where T : JsonInterface, new()
	{
		return arrayListFromJson(json).toList<T>();
	}

	/// <summary>Plain values (numbers, strings) of a decoded array, converted to T.</summary>
	public static List<T> asList<T>(this ArrayList array)
	{
		List<T> list = new List<T>();
		if (array == null)
			return list;
		foreach (object item in array)
			list.Add((T)Convert.ChangeType(item, typeof(T), CultureInfo.InvariantCulture));
		return list;
	}

	public static T[] asArray<T>(this ArrayList array)
	{
		return asList<T>(array).ToArray();
	}

	public static Dictionary<K, V> HashtableToDictionary<K, V>(Hashtable table)
	{
		Dictionary<K, V> dictionary = new Dictionary<K, V>();
		foreach (DictionaryEntry entry in table)
			dictionary[(K)Convert.ChangeType(entry.Key, typeof(K), CultureInfo.InvariantCulture)] = (V)Convert.ChangeType(entry.Value, typeof(V), CultureInfo.InvariantCulture);
		return dictionary;
	}

	/// <summary>A decoded number (int, long or double) as int; 0 when the key is absent.</summary>
	public static int GetInt32(this Hashtable json, string key)
	{
		return Convert.ToInt32(json[key], CultureInfo.InvariantCulture);
	}

	public static string GetString(this Hashtable json, string key)
	{
		// A value that is not a string, such as a number, gives null rather than its text.
		return json[key] as string;
	}

	public static long GetLong(this Hashtable json, string key)
	{
		return Convert.ToInt64(json[key], CultureInfo.InvariantCulture);
	}

	public static float GetFloat(this Hashtable json, string key)
	{
		return Convert.ToSingle(json[key], CultureInfo.InvariantCulture);
	}

	public static double GetDouble(this Hashtable json, string key)
	{
		return Convert.ToDouble(json[key], CultureInfo.InvariantCulture);
	}
}
