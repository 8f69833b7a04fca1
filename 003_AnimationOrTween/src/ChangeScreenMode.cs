/*
 * A fullscreen toggle button. Awake destroys its object. Otherwise Update compares
 * Screen.fullScreen with GameSettings, copies any change and refreshes the label key, icon and
 * stored "full_screen_mode", and a click asks GameSettings for the opposite mode.
 */
using UnityEngine;

public class ChangeScreenMode : MonoBehaviour
{
    public GameObject iconIndicator;

    void Awake()
    {
        // В вебке полноэкранные режим отключен
        Destroy(gameObject);
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    private void ChangeButtonText(bool isFullScreen)
    {
        Messenger.Broadcast("OnResizeScreen");
        // The label names the mode a click would switch to: windowed shows "btn_Fullscreen".
        if (!isFullScreen)
        {
            gameObject.GetComponentInChildren<UILocalize>().key = "btn_Fullscreen";
            gameObject.GetComponentInChildren<UILocalize>().Localize();
            iconIndicator.GetComponent<UISprite>().spriteName = "ea_button_icon_fullscreen";
        }
        else
        {
            gameObject.GetComponentInChildren<UILocalize>().key = "btn_Windowed";
            gameObject.GetComponentInChildren<UILocalize>().Localize();
            iconIndicator.GetComponent<UISprite>().spriteName = "ea_button_icon_windowed";
        }

        PlayerPrefsExt.SetInt("full_screen_mode", isFullScreen ? 1 : 0);
        PlayerPrefsExt.Save();
    }

    void Update()
    {
        // Polling catches a change however it happened, not just through this button.
        if (Screen.fullScreen != GameSettings.instance.fullscreen)
        {
            GameSettings.instance.fullscreen = Screen.fullScreen;
            ChangeButtonText(GameSettings.instance.fullscreen);
        }
    }

    void OnClick()
    {
		GameSettings.instance.ChangeScreenMode(!Screen.fullScreen);
    }
}
