/*
 * Fills the popup's two labels with localized text from InfoData keys and, when an image path is
 * given, loads it into the texture.
 */
using UnityEngine;


public class ControllInfoPopup : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelDescription;
    public UITexture imageTexture;

    public void ShowPopup(InfoData data)
    {
        labelName.text = Localization.Localize(data.NameKey);
        labelDescription.text = Localization.Localize(data.DescriptionKey);
        // An empty path or an unassigned texture leaves the current image untouched.
        if (!string.IsNullOrEmpty(data.ImageConfig) && imageTexture != null)
        {
            imageTexture.mainTexture = ResourcesHelper.Load(data.ImageConfig) as Texture2D;
            // Resizes the widget to the loaded texture's native size.
            imageTexture.MakePixelPerfect();
        }    
    }


}
