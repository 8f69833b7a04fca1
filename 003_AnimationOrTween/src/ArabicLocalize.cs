/*
 * Holds per-object scale settings and returns a large or small scale by multiplying a stored base
 * scale by a factor. A factor of zero or below falls back to the GameSettings default.
 */
using UnityEngine;

public class ArabicLocalize : MonoBehaviour
{
    public bool keepFont = false;
    public bool keepPivot = false;
    public float scaleFactorLarge= 0;
    public float scaleFactorSmall = 0;
    [HideInInspector]
   public Vector3 defaultScale;

    [HideInInspector]
   public bool hasDefaultScale = false;

    public float getScaleSizeLarge()
    {
        float scale = scaleFactorLarge <= 0 ? GameSettings.DEFAULT_SCALE_TEXT_LARGE : scaleFactorLarge;
        return scale;
    }

    public float getScaleSizeSmall()
    {
        float scale = scaleFactorSmall <= 0 ? GameSettings.DEFAULT_SCALE_TEXT_SMALL : scaleFactorSmall;
        return scale;
    }

    public Vector3 getDefaultScaleLarge()
    {
        float scaleDefault = getScaleSizeLarge();
        // For example, a defaultScale of (1,1,1) with a factor of 1.2 gives (1.2,1.2,1.2). An
        // unset defaultScale is zero, so the result is zero too.
        Vector3 largeScale = defaultScale * scaleDefault;
        return largeScale;
    
    }

    public Vector3 getDefaultScaleSmall()
    {
        float scaleDefault = getScaleSizeSmall();
        Vector3 smallScale = defaultScale * scaleDefault;
        return smallScale;
        
    }
}
