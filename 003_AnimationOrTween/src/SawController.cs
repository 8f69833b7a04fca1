/*
 * Fades a blur sprite in and out with iTween, making it fully transparent again on each enable.
 */
using UnityEngine;
using System.Collections;

public class SawController : MonoBehaviour
{
    public SpriteRenderer sawBlur;

    public void OnEnable()
    {
        Color newColor = sawBlur.color;
        newColor.a = 0.0f;
        sawBlur.color = newColor;
    }

    public void OnShowBlurEvent()
    {
        Color newColor = Color.white;
        Hashtable tween = new Hashtable();
        // Tweening from the current color lets a fade that was interrupted midway continue from
        // its present alpha.
        tween.Add("from", sawBlur.color);
        tween.Add("to", newColor);
        tween.Add("time", 0.6f);
        // iTween calls this method by name on this object with each interpolated color, so
        // renaming SM_OnColorUpdated stops the fade from showing.
        tween.Add("onupdate", "SM_OnColorUpdated");
        iTween.ValueTo(gameObject, tween);
    }

    public void OnHideBlurEvent()
    {
        Color newColor = Color.white;
        newColor.a = 0.0f;

        Hashtable tween = new Hashtable();
        tween.Add("from", sawBlur.color);
        tween.Add("to", newColor);
        tween.Add("time", 0.3f);
        tween.Add("onupdate", "SM_OnColorUpdated");
        iTween.ValueTo(gameObject, tween);
    }

    public void SM_OnColorUpdated(Color color)
    {
        sawBlur.color = color;
    }
}
