/// <summary>
/// Two attack kinds, with Physical at 0 and so the default.
/// </summary>
public enum AttackType
{
	Physical,
	Magical
}
