/*
 * Three data classes that derive from JsonInterface and map their fields to short hashtable keys.
 * FromJson fills the fields from a hashtable, and ToJsonObject writes every field back under the
 * same keys. AreaCell and AbilityData also offer copies.
 */
using UnityEngine;
using System.Collections;
using System.Linq;


public class AreaCell : JsonInterface
{
	public Point l;
	public ApplicationValue v = new ApplicationValue();
	public float d;

	public AreaCell()
	{}
	/// <summary>
	/// Copies l through Point's copy constructor and v through its own clone, so the copy can be
	/// edited without changing the original cell.
	/// </summary>
	public AreaCell clone()
	{
		return new AreaCell()
		{
			l = new Point(l),
			v = v.clone(),
			d = d
		};
	}
	/// <summary>
	/// A key missing from json leaves that field as it was, so a partial hashtable updates only the
	/// fields it contains.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if(json.Contains("l"))
		{
			l = ((Hashtable)json["l"]).toObject<Point>();
		}
		if(json.Contains("v"))
		{
			v = new ApplicationValue((Hashtable)json["v"]);
		}
		if(json.Contains("d"))
		{
			d = json.GetFloat("d");
		}
	}
	
	public override void ToJsonObject(Hashtable json)
	{
		json["l"] = l;
		json["v"] = v;
		json["d"] = d;
	}
}

/*
 * for describe of effect that need to know about effect for
 * client side effect discription list
*/
public class AbilityEffectIcon: JsonInterface
{
	public string spriteName;
	public int prioritet;

	public AbilityEffectIcon()
	{}
	public AbilityEffectIcon(Hashtable json):base(json)
	{}
	
	/// <summary>
	/// Sorts in ascending order of prioritet: if x has 3 and y has 5, the result is negative, so x
	/// comes first.
	/// </summary>
	public static int Compare(AbilityEffectIcon x, AbilityEffectIcon y)
    {
		return x.prioritet.CompareTo(y.prioritet);
	}
	
	public override void FromJson(Hashtable json)
	{
		if (json.Contains("n")) {
			spriteName = json.GetString("n");
		}
		if (json.Contains("o")) {
			prioritet = (int)json["o"];
		}
	}
	
	public override void ToJsonObject(Hashtable json)
	{
		json["n"] = spriteName;
		json["o"] = prioritet;
	}
}

public class AbilityData: JsonInterface
{
	public int UID;
	public int lvl = 1;
	/// <summary>
	/// If FromJson finds no "a" or "b" key, lvl stays 1 and mode stays -1.
	/// </summary>
	public int mode = -1;

	public AbilityData()
	{}

	public AbilityData clone()
	{
		return new AbilityData()
		{
			UID = UID,
			lvl = lvl,
			mode = mode
		};
	}
	
	public override void FromJson(Hashtable json)
	{
		if(json.Contains("uid"))
		{
			UID = (int)json["uid"];
		}
		if(json.Contains("a"))
		{
			lvl = (int)json["a"];
		}
		if(json.Contains("b"))
		{
			mode = (int)json["b"];
		}
	}
	
	public override void ToJsonObject(Hashtable json)
	{
		json["uid"] = UID;
		json["a"] = lvl;
		json["b"] = mode;
	}
}
