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
	MagicalDefenceModifier
}
