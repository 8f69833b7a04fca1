/// <summary>
/// Unit event action that disables the HUD replay control pointers if a HUD exists.
/// </summary>
public class HideUndoPointer : UnitEventAction
{


	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.DisableReplayControlsPointers();
		}
	}

	}
