/// <summary>
/// What an ability effect does (AbilityEffect.effectType, stored as the int value).
/// </summary>
public enum AbilityEffectType
{
	PhysicalDamage,
	MagicalDamage,
	SpecialPhysicalDamage,
	SpecialMagicalDamage,
	Move,
	Teleport,
	HealthModifier,
	AddAbility,
	AttackRangeModifier,
	MoveRangeModifier,
	PhysicalDamageModifier,
	MagicalDamageModifier,
	PhysicalDefenceModifier,
	MagicalDefenceModifier,
	/// <summary>A unit card: its unit (value: the base unit's UID) joins the team on the tile.</summary>
	CreateUnit
}
