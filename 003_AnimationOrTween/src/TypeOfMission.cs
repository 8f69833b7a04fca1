/// <summary>
/// Tutorial is 0 and Challenge 1, unlike GameMode's same-named members, which are 3 and 2.
/// </summary>
public enum TypeOfMission
{
	Tutorial,
	Challenge
}
