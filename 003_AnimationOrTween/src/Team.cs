/// <summary>
/// TEAM_1 is 0 and the default, and NONE is last at 2.
/// </summary>
public enum Team
{
	TEAM_1,
	TEAM_2,
	NONE
}
