/// <summary>
/// Instant abilities apply once (Ability.Init turns them into Temporal with durationMax 1);
/// Temporal ones last durationMax turns. Stored as the int value ("f").
/// </summary>
public enum AbilityDuration
{
	Instant,
	Temporal
}
