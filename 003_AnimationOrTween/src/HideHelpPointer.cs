/// <summary>
/// Unit event action that hides the HUD help pointer if a HUD exists.
/// </summary>
public class HideHelpPointer : UnitEventAction
{

	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.HideHelpPointer();
		}
	}
}
