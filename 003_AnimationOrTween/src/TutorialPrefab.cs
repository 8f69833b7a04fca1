/*
 * Shows one tutorial entry: marks it won when the cache reports its uid as passed, localizes its
 * label, and broadcasts its config under "EnterTutorial" when clicked.
 */
using UnityEngine;

/// <summary>
/// UI Controller for a tutorial entry
/// </summary>
public class TutorialPrefab : MonoBehaviour
{
    

    public UILabel name;

    public TutorialConfig config;

    public UISprite tutorialWon;

    public void InitializeTutorialData(TutorialConfig etc)
    {
        // Must be set first, because the parameterless overload reads config.
        this.config = etc;
        InitializeTutorialData();
    }

    public void InitializeTutorialData()
    {
        tutorialWon.gameObject.SetActive(TutorialsConfigCacheManager.Instance.IsTutorialPassed(config.uid));
        name.gameObject.GetComponentInChildren<UILocalize>().key = this.config.TeamConfigName;
        name.gameObject.GetComponentInChildren<UILocalize>().Localize();
    }

    public void SM_ButtonClicked()
    {
        Messenger.Broadcast("EnterTutorial", config);
    }
}
