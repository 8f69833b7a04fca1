/// <summary>
/// Values run 0 to 5, then 8 to 15, so 6 and 7 match no member.
/// </summary>
public enum ExecutionFrequency
{
	PerOwnerAction,
	PerAnyAction,
	PerTurn,
	PerTrigger,
	PerAttack,
	PerDamage,
	OnUnitCreated = 8,
	CustomEvent,
	OnUnitSpawned,
	PerTurnStart,
	PerTurnEnd,
	OnBeforeReceiveDamage,
	PreAttack,
	OnTeleported
}
