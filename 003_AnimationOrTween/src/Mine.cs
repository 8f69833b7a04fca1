
/// <summary>
/// A mine hidden from the opponent until it goes off.
/// </summary>
public class Mine : BaseCharacter
{
	/// <summary>
	/// Shows the mine to a player who could not see it, as it goes off.
	/// </summary>
	public void Activate()
	{
		BaseUnit.UpdateRenderersIfNeed(this);
	}
}
