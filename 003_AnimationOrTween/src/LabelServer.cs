/*
 * Removes its object when text is empty or Platform.IsIosOrAndroidEditor is true; otherwise shows
 * text in the first child UILabel.
 */
using UnityEngine;

public class LabelServer : MonoBehaviour {

    string text = string.Empty;

    public void Start()
    {
        if (text == string.Empty || Platform.IsIosOrAndroidEditor())
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.GetComponentInChildren<UILabel>().text = text;
        }
    }

}
