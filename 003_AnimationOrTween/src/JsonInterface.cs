using System;
using System.Collections;

/// <summary>
/// Base of the game's data objects exchanged as JSON. A subclass reads its short keys from the decoded
/// Hashtable in FromJson and writes the same keys in ToJsonObject; a key absent from the Hashtable
/// leaves the field as it is. Subclasses need a public parameterless constructor
/// (MiniJsonExtensions.toObject/toList/toArray build them that way).
/// </summary>
public abstract class JsonInterface
{
	protected JsonInterface()
	{
	}

	/// <summary>Builds the object from decoded JSON (subclasses' Hashtable constructors pass it here).</summary>
	protected JsonInterface(Hashtable json)
	{
		FromJson(json);
	}

	public virtual void FromJson(Hashtable json)
	{
	}

	public virtual void ToJsonObject(Hashtable json)
	{
	}

	public string ToJsonString()
	{
		Hashtable json = new Hashtable();
		ToJsonObject(json);
		return MiniJSON.jsonEncode(json);
	}
}
