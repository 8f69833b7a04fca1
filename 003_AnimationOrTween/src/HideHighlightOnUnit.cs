/// <summary>
/// Unit event action that turns off the unit's HighlightableObject highlight and switches its
/// occluder on, if that component is present.
/// </summary>
public class HideHighlightOnUnit : UnitEventAction
{
    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);
        HighlightableObject obj = unit.gameObject.GetComponent<HighlightableObject>();
        if (obj != null)
        {
            obj.Off();
            obj.OccluderOn();
        }
    }
}
