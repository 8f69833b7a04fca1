/// <summary>
/// Ordered tiers with gapped values from 100 to 10000 that compare numerically, so zero matches
/// none.
/// </summary>
public enum Quality
{
	Lowest = 100,
	Poor = 190,
	Low = 200,
	Medium = 210,
	High = 300,
	Highest = 500,
	Development = 10000
}
