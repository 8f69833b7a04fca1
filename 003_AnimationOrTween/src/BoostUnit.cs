
/// <summary>
/// A boost lying on a tile; a unit that steps on it takes it.
/// </summary>
public class BoostUnit : BaseUnit
{
}
