#pragma warning disable
using UnityEngine;

public class ShowUndoPointer : UnitEventAction
{
	/// <summary>
	/// Does nothing when no HUD instance exists.
	/// </summary>
	protected override void Execute(BaseUnit unit)
	{
		base.Execute (unit);

		if(HUD.Instance != null)
		{
			HUD.Instance.ShowUndoPointer();
		}
	}
}
