/*
 * Points the HUD arrow at the carousel card given by cardUID, stored under "cu"; without a HUD the
 * action does nothing.
 */
#pragma warning disable
using System.Collections;
using UnityEngine;
using System;

public class ShowCardPointer : UnitEventAction
{
	public int cardUID;

	protected override void Invoke(BaseUnit unit)
	{
		base.Invoke (unit);
		
		if(HUD.Instance != null)
		{
			HUD.Instance.ShowArrowPointerToCarouselCard(cardUID);
		}
	}
	
    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
		
        if(json.Contains("cu"))
        {
            // Unboxed directly, so the stored value must already be an int.
            cardUID = (int)json["cu"];
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);

        json["cu"] = cardUID;
    }
}
