/// <summary>
/// Unit event action that, when invoked, copies its allow flag and uid array onto the
/// GameController instance; both are stored under the "a" and "u" JSON keys.
/// </summary>
public class CardSelection : UnitEventAction
{
    public int[] uids;
    public bool allow = true;

    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);
        GameController.Instance.AllowCardSelection = allow;
        GameController.Instance.cardSelectionUIDs = uids;

    }

    public override void FromJson(System.Collections.Hashtable json)
    {
        base.FromJson(json);

        if (json.Contains ("a")) { allow = (bool)json ["a"]; }
		// Without a "u" key, uids keeps its current value, which is null on a new instance, and
		// that value is what Invoke hands to the controller.
		if (json.Contains ("u")) { uids = ((System.Collections.ArrayList)json ["u"]).asArray<int>(); }
    }

    public override void ToJsonObject(System.Collections.Hashtable json)
    {
        base.ToJsonObject(json);
        json["a"] = allow;
        json["u"] = uids;
    }
}
