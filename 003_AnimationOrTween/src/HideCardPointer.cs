/// <summary>
/// Unit event action that hides the HUD arrow pointing at the carousel card with UID cardUID, and
/// does nothing if there is no HUD instance; the UID is stored under the "cu" JSON key.
/// </summary>
public class HideCardPointer : UnitEventAction
{

	public int cardUID;
	
	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.HideArrowPointeToCarouselCard(cardUID);
		}
	}

	public override void FromJson(System.Collections.Hashtable json)
	{
		base.FromJson(json);
		
		if (json.Contains("cu")) { cardUID = (int)json["cu"]; }
	}
	
	public override void ToJsonObject(System.Collections.Hashtable json)
	{
		base.ToJsonObject(json);

		json["cu"] = cardUID;
	}
}
