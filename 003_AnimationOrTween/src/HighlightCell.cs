/// <summary>
/// Unit event action whose Invoke runs only the base action behaviour.
/// </summary>
public class HighlightCell : UnitEventAction
{
    protected override void Invoke(BaseUnit unit)
    {
        base.Invoke(unit);
        
    }
}
