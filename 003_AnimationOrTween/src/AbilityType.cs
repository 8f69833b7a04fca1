/// <summary>
/// Kind of an ability (Ability.abilityType, "b" in its JSON as the int value).
/// </summary>
public enum AbilityType
{
	Attack,
	Special,
	Move,
	Movement,
	Other
}
