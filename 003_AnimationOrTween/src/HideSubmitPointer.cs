/// <summary>
/// Unit event action that hides the HUD submit pointer if a HUD exists.
/// </summary>
public class HideSubmitPointer : UnitEventAction
{

	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.HideSubmitPointer();
		}
	}
}
