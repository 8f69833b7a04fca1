/// <summary>
/// Property values 0 to 4, plain and not [Flags], so they cannot be combined, with None at 0.
/// </summary>
public enum UnitProperty
{
	None,
	IsKnockbackable,
	CanAttack,
	IsVisibleForOpponent,
	CanBeUpgraded
}
