
/// <summary>
/// A portal on the field.
/// </summary>
public class Portal : BaseUnit
{
}
