/// <summary>
/// Two playing modes: Always is 0 and the default, Delay is 1.
/// </summary>
public enum TypeOfPlaying
{
	Always,
	Delay
}
