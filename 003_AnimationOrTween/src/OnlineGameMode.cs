/// <summary>
/// Online modes: None is 0 and the default, Blitz is 1.
/// </summary>
public enum OnlineGameMode
{
	None,
	Blitz
}
