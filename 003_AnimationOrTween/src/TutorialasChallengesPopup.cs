/*
 * Picks the popup's picture by game mode, loading one texture for Tutorial and another for
 * Challenge, and applies it at native pixel size each time the object is enabled.
 */
using UnityEngine;

public class TutorialasChallengesPopup : MonoBehaviour 
{
	
	/// <summary>
	/// The texture is static and shared by all instances. In any other mode, the texture last
	/// loaded (or null) is applied again.
	/// </summary>
	public static Texture texture;
	
	//-----------------------------//
	public void OnEnable()
    {
        UITexture tutorialasChallengesTexture = this.GetComponentInChildren<UITexture>();
        if(GameController.gameMode == GameMode.Tutorial)
        {
            texture = ResourcesHelper.Load("HUD/TutorialsChallenges/cyclops_tutorial", typeof(Texture)) as Texture;
        }
        else if (GameController.gameMode == GameMode.Challenge)
        {
            texture = ResourcesHelper.Load("HUD/TutorialsChallenges/alchemist_challenges", typeof(Texture)) as Texture;
        }
        tutorialasChallengesTexture.mainTexture = texture;
        tutorialasChallengesTexture.MakePixelPerfect();
    }
}
