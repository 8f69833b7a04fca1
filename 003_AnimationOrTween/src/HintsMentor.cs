/*
 * Fills a hint popup from HintData with localized text, an optional picture and the mentor image
 * of the current map's challenge pack, then sizes the background to fit the text.
 */
using UnityEngine;

public class HintsMentor : MonoBehaviour
{
    public UILabel hint;
    public UITexture mentor;

    public UISprite background;
    public UITexture hintPicture;

    public UILabel title;

    public void ShowHint(GameData2.HintData data)
    {
        hint.text = Localization.Get(data.hintMessage);
        if (!string.IsNullOrEmpty(data.hintTitle))
        {
            // Falls back to the lbl_Hint key when the data has no title.
            title.text = Localization.Get(data.hintTitle);
        }
        else
        {
            title.text = Localization.Get("lbl_Hint");
        }
        if (!string.IsNullOrEmpty(data.hintPicture))
        {			
			ResourcesHelper.AssignTexture(hintPicture, data.hintPicture);
            // Width is fixed at 128 and height keeps the texture's aspect: a 256x512 texture gets
            // a height of 256.
            hintPicture.width = 128;            
            hintPicture.height=(int)(hintPicture.mainTexture.height * (128f / hintPicture.mainTexture.width));            
        }
        mentor.mainTexture = ResourcesHelper.Load(ChallengesConfigCacheManager.instance.FindPackByChallengeUID(GameController.MapUID).mentor, typeof(Texture)) as Texture;
        // Height is the text block plus 120, clamped to 300..1000: a block 150 high gives 270,
        // which is raised to 300.
        background.height = Mathf.Clamp((int)NGUIMath.CalculateAbsoluteWidgetBounds(hint.transform.parent).size.y + 120, 300, 1000);
    }

    void SM_Continue()
    {
        SendMessage("SM_ClosePopup");
    }
}
