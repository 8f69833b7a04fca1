/// <summary>
/// Store choices numbered 0 to 3, with None as the zero default.
/// </summary>
public enum Market
{
	None,
	Amazon,
	GooglePlay,
	AppStore
}
