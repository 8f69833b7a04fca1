using System.Collections;

public class TeleportState : JsonInterface {
	
	// Position
	public float mPositionX;
	public float mPositionY;
	public float mPositionZ;
	
	// Zoom Rotation
	public float mZoomX;
	public float mRotation;
	
	// Zone and Scene ID
	public string ZoneID = string.Empty;
	public string SceneID = string.Empty;

	// Teleport of a unit (TeleportingState): effect prefabs shown at the start and at the end, and
	// the timeline in seconds from the state's entry.
	public string prefEffectTeleportStart;
	public string prefEffectTeleportEnd;
	public float effShortFlattenScale;
	public float effWaitBeforeHide;
	public float delayTeleport;
	public float teleportEffectTime;
	public float effWaitAfterHide;
	
	public TeleportState() 
	{
	}
	
	public TeleportState(Hashtable theHash) : base(theHash)
	{
	}
	
	public override void FromJson(Hashtable json)
	{
		// Missing keys leave the current value, so positions and angles default to 0 and the IDs
		// to empty.
		if(json.Contains("a"))
		{
			mPositionX = json.GetFloat("a");
		}		
		if(json.Contains("b"))
		{
			mPositionY = json.GetFloat("b");
		}		
		if(json.Contains("c"))
		{
			mPositionZ = json.GetFloat("c");
		}		

		if(json.Contains("d"))
		{
			mZoomX = json.GetFloat("d");
		}		
		if(json.Contains("e"))
		{
			mRotation = json.GetFloat("e");
		}		
		
		if(json.Contains("f"))
		{
			// Both IDs are read back with a plain cast, so a null stored under the key replaces
			// the empty-string default.
			ZoneID = (string)json["f"];
		}
		if(json.Contains("g"))
		{
			SceneID = (string)json["g"];
		}
	}
	
	public override void ToJsonObject(Hashtable json)
	{
		// These keys must match FromJson: a to c position, d zoom, e rotation, f zone, g scene.
		json["a"] = mPositionX;
		json["b"] = mPositionY;
		json["c"] = mPositionZ;
		
		json["d"] = mZoomX;
		json["e"] = mRotation;
		
		json["f"] = ZoneID;
		json["g"] = SceneID;
	}
}
