/// <summary>
/// High is 2, Medium 3, Low 4, so zero matches no member.
/// </summary>
public enum DofResolution
{
	High = 2,
	Medium,
	Low
}
