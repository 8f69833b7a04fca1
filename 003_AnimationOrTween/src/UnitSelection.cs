/*
 * An action that, when invoked, sets whether units may be selected and which identifiers apply,
 * read from JSON keys "a" and "i".
 */
using System;
using System.Collections;

///
/// 유닛 선택을 액션으로 수행하도록 함
///
public class UnitSelection : UnitEventAction
{
    public string[] unitIdentifiers;
    public bool allowUnitSelection = true;

    protected override void Invoke(BaseUnit sourceUnit)
    {
        base.Invoke(sourceUnit);

        // Both values go to the shared GameController, replacing whatever an earlier UnitSelection
        // action set there.
        GameController.Instance.AllowUnitSelection = allowUnitSelection;
        GameController.Instance.unitSelectionIdentifiers = unitIdentifiers;
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);

        if (json.Contains("a")) this.allowUnitSelection = (bool)json["a"];
        if (json.Contains("i")) this.unitIdentifiers = ((ArrayList)json["i"]).asArray<string>();
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

        json["a"] = allowUnitSelection;
        json["i"] = unitIdentifiers;
    }
}
