/*
 * Holds one tutorial step: its type, title, text, delay, vertical offset, custom capsule prefab
 * path and image path. FromJson reads the short keys that are present, and ToJsonObject writes the
 * same eight keys. nextMessage, callwhenhide, duration and color are neither read nor written by
 * these two methods.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Used to display text and Images
/// </summary>
public class TutorialMessage : JsonInterface
{
    public int index = 0;
    public TutorialMessageType Type;
    public string messageText;
    public float delay;
    public string titleText;

    public TutorialMessage nextMessage = null;

    public Callback<TutorialMessage> callwhenhide;
    /// <summary>How long a message shown by a unit event stays (seconds), and its text colour.</summary>
    public float duration;
    public string color;

    public float VerticalOffset;

    public string customCapsule;

    public string imageText;

    public override void FromJson(Hashtable json)
    {
        if(json.Contains("i"))
            index = (int)json["i"];
        // The stored number is unboxed as int and then cast to the enum. A value outside 0–4 still
        // becomes an unnamed TutorialMessageType value rather than failing.
        if (json.Contains("tp"))
            Type = (TutorialMessageType)(int)json["tp"];
        if (json.Contains("tt"))
            titleText = (string)json["tt"];
        if (json.Contains("mt"))
            messageText = (string)json["mt"];
        // Floats go through GetFloat instead of a direct cast, unlike the int and string fields.
        if (json.Contains("d"))
            delay = json.GetFloat("d");
        if (json.Contains("oy"))
            VerticalOffset = json.GetFloat("oy");
        if (json.Contains("src"))
            customCapsule = (string)json["src"];
        if (json.Contains("im"))
        {
            imageText = (string)json["im"];
        }
    }

    /// <summary>
    /// Writes every key even when its string is null.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        json["i"] = index;
        json["tp"] = Type;
        json["tt"] = titleText;
        json["mt"] = messageText;
        json["d"] = delay;
        json["oy"] = VerticalOffset;
        json["src"] = customCapsule;
        json["im"] = imageText;
    }

    public enum TutorialMessageType
    {
        MESSAGE = 0,
        SPEECH = 1,
        SWITCHER = 2,
        SWITCHEREXTRA = 3,
        HEALTHBARPOINTER = 4
    }
}
