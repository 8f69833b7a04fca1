/// <summary>
/// How a unit's ability is checked on the field: Event abilities fire by themselves on their event
/// (the default); Effect abilities do not, and ApplyUnitAbilitiesAction applies them at each turn change.
/// </summary>
public enum FieldAbilityCheckType
{
	Event,
	Effect
}
