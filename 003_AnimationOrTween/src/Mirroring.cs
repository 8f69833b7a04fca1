/// <summary>
/// Lowercase mirroring modes: none is the zero default, then real and inverted.
/// </summary>
public enum Mirroring
{
	none,
	real,
	inverted
}
