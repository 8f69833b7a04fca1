/*
 * Shows messages in a label while enabled: each "OnTestLabel" string is appended, and "Clear"
 * empties it.
 */
using UnityEngine;

public class TestLabel : MonoBehaviour
{
    public UILabel test;

    #region MonoBehaviour
    public void OnEnable()
    {
        Messenger.AddListener<string>("OnTestLabel", OnTestLabel);
        Messenger.AddListener("Clear", OnClear);
    }

    public void OnDisable()
    {
        Messenger.RemoveListener<string>("OnTestLabel", OnTestLabel);
        Messenger.RemoveListener("Clear", OnClear);
    }

    #endregion

    #region Message Callback

    public void OnTestLabel(string text)
    {
        // Starting from an empty label, the first message leaves a leading newline, e.g. "\nhi".
        test.text = test.text + "\n" + text;
    }

    public void OnClear()
    {
        test.text = string.Empty;
    }

    #endregion
}
