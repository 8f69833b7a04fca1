
/// <summary>
/// A point where units enter the field (reinforcements appear on it).
/// </summary>
public class EntrancePoint : BaseUnit
{
}
