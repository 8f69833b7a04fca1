/// <summary>
/// The animations a character plays (CharacterAnimation); stored in data as its int value ("a" in
/// AbilityEffectAnimation), so the order must stay.
/// </summary>
public enum AnimationType
{
	IDLE,
	IDLE_SELECTED,
	WALK,
	ROTATE,
	ATTACK,
	HIT,
	HEAL,
	DIE,
	SPAWN,
	WIN,
	LOSS,
	KNOCK_BACK,
	PULL,
	SPECIALSTOMP,
	CUSTOM_ACTION
}
