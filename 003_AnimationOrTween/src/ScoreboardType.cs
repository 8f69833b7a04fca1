/// <summary>
/// Three scoreboard kinds numbered 0 to 2, with General as the default.
/// </summary>
public enum ScoreboardType
{
	General,
	Friends,
	Weekly
}
