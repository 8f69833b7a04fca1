
/// <summary>
/// A fighting unit (as opposed to artifacts, boosts, portals and other objects on the field).
/// </summary>
public class Character : BaseCharacter
{
}
