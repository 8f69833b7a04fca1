/*
 * Maps an ability's animation settings to and from a Hashtable under keys "a", "b" and "c";
 * FromJson keeps a field's current value when its key is absent, while ToJsonObject writes all
 * three.
 */
using System.Collections;
using System;

public class AbilityEffectAnimation : JsonInterface
{
	public AnimationType mAnimationType;
	public string mAnimationClipName;
	public string mTargetAnimationClip;

	public override void FromJson(Hashtable json)
    {
	    if (json.Contains("a"))
        {
            // Unboxing needs a boxed int here, so a stored long or double throws
            // InvalidCastException.
            mAnimationType = (AnimationType)(int)json["a"];
        }
	    if (json.Contains("b"))
        {
            mAnimationClipName = (string)json["b"];
        }
			
		if(json.Contains("c"))
		{
			mTargetAnimationClip = (string)json["c"];
		}
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["a"] = mAnimationType;
        json["b"] = mAnimationClipName;
        json["c"] = mTargetAnimationClip;
    }
}
