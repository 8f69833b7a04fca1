
/// <summary>
/// An object that moves the units stepping on it to another tile.
/// </summary>
public class Teleporter : BaseUnit
{
}
