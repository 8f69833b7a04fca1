/*
 * Converts a unit cache entry to and from a Hashtable using the short keys "u", "p", "i" and "d".
 */
using System.Collections;

public class BaseUnitCache : JsonInterface
{
	public int userId;
	public string contractAddress;
	public UnitInfo info = new UnitInfo ();
	public BaseUnitData data = new BaseUnitData ();

	public override void FromJson (Hashtable json)
	{
		// FromJson sets a field only when its key is present. Otherwise the field keeps its
		// current value, such as the default UnitInfo or BaseUnitData.
		if (json.Contains ("u"))
		{
			userId = (int)json ["u"];
		}

		if (json.Contains ("p"))
		{
			contractAddress = (string)json ["p"];
		}

		if (json.Contains ("i"))
		{
			info = ((Hashtable)json ["i"]).toObject <UnitInfo> ();
		}

		if (json.Contains ("d"))
		{
			data = ((Hashtable)json ["d"]).toObject <BaseUnitData> ();
		}
	}

	public override void ToJsonObject (Hashtable json)
	{
		json ["u"] = userId;
		json ["p"] = contractAddress;
		json ["i"] = info;
		json ["d"] = data;
	}
}
