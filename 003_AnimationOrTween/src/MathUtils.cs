/// <summary>
/// Integer helpers for hex rows: parity and half of a row index, correct for negative rows too
/// (Mod2(-1) = 1, Div2(-1) = -1), so that odd rows are shifted the same way on both sides of 0.
/// </summary>
public static class MathUtils
{
	public static int Mod2(int value)
	{
		return value & 1;
	}

	public static int Div2(int value)
	{
		return value >> 1;
	}
}
