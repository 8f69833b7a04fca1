/*
 * Plays the entrance of a level-up popup: it sets the level number, grows the background from near
 * zero past full size to 1.22 and then settles it at 1, pops the effect to 1.7 and back, and fades
 * the labels in after a delay. SM_OnClose shrinks the whole popup to zero and destroys it when
 * that tween finishes.
 */
using UnityEngine;

public class LevelUpPopup : MonoBehaviour {

    public UILabel[] text;
    public GameObject effect;
    public UILabel levelLabel;
    public UISprite background;

	
	public void ShowLevel(int level)
	{
		
		levelLabel.text = level.ToString();
		
		background.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		effect.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		
		TweenScale scaleTween = TweenScale.Begin(background.gameObject, 0.26f, new Vector3(1.22f,1.22f,1.22f));
		EventDelegate.Add(scaleTween.onFinished, 
		                  delegate() {
			TweenScale.Begin(background.gameObject, 0.06f, Vector3.one);
		}, true);
		
		// These Invoke calls find the methods by their name strings, so renaming IM_FadeText or
		// IM_Effect stops them without an error; the effect starts at 0.16 s and the text fades in
		// at 0.4 s.
		Invoke("IM_FadeText",0.4f);
		Invoke("IM_Effect", 0.16f);
		
	}
	
	public void IM_FadeText()
	{
        foreach(UILabel t in text)
        {   
            TweenAlpha.Begin(t.gameObject, 0.13f, 1.0f);
        }

	}
	
	public void IM_Effect()
	{
		TweenScale tween = TweenScale.Begin(effect, 0.2f, new Vector3(1.7f, 1.7f,1.7f));
		
		EventDelegate.Add(tween.onFinished,
		                  delegate() {
			TweenScale.Begin(effect, 0.1f, Vector3.one);
		}, true);
	}
	
	public void SM_OnClose()
	{
		EventDelegate.Add(TweenScale.Begin(gameObject, 0.2f, Vector3.zero).onFinished,
		                  delegate() {
			Destroy(gameObject);
		}, true);
	}

}
