/// <summary>
/// Which unit a UnitEventAction acts on: the unit doing the action, its target, or both
/// (stored as the int value, "at").
/// </summary>
public enum ActionTarget
{
	Action,
	Target,
	Both
}
