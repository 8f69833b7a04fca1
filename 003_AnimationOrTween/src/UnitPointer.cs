
/// <summary>
/// A marker placed on a tile by the tutorial to point at it; it takes no part in the game.
/// </summary>
public class UnitPointer : BaseUnit
{
	/// <summary>
	/// Selects the pointers among the units on a tile.
	/// </summary>
	public static bool Predicate(BaseUnit unit)
	{
		return unit is UnitPointer;
	}
}
