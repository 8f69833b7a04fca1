/// <summary>
/// Values start at 1, so a zero default matches no member.
/// </summary>
public enum DofQualitySetting
{
	OnlyBackground = 1,
	BackgroundAndForeground
}
