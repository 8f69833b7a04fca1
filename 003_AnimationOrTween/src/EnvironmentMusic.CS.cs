/*
 * Starts a random clip from the play list through the shared music manager. This happens on enable
 * if the network controller reports the app unblocked, and on the next LateUpdate after an
 * AppUnblocked message arrives while it reports blocked.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EnvironmentMusic : MonoBehaviour
{
    public AudioClip[] playList = null;
    /// <summary>
    /// Static, so one flag serves every instance; the first LateUpdate that sees it plays and
    /// clears it.
    /// </summary>
    public static bool reset = false;

    void OnEnable()
    {
        Messenger.AddListener("AppUnblocked", OnAppUnblocked);
        if (NetworkController.Instance.IsAppUnblocked)
        {
          PlayFirstMusic();
        }
    }

    void OnDisable()
    {
        Messenger.RemoveListener("AppUnblocked", OnAppUnblocked);
    }

    void PlayFirstMusic()
    {
        if (playList != null && playList.Length > 0)
        {
            AudioClip firstMusic = playList[Random.Range(0, playList.Length)];

            Audio.MusicManager.Instance.Play(new Audio.Sound(firstMusic));
        }
    }

    void LateUpdate()
    {
        if (reset)
        {
            PlayFirstMusic();
            reset = false;
        }
    }

    public static void OnAppUnblocked()
    {
        if (!NetworkController.Instance.IsAppUnblocked)
        {
            reset = true;
        }
    }
}
