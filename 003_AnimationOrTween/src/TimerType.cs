/// <summary>
/// Four timer display kinds numbered 0 to 3, with Analog as the default.
/// </summary>
public enum TimerType
{
	Analog,
	AnalogShort,
	Digital,
	Spinner
}
