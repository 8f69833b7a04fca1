/// <summary>
/// Command states numbered 0 to 3, with Idle as the zero default.
/// </summary>
public enum GameCommandState
{
	Idle,
	Running,
	Finished,
	Failed
}
