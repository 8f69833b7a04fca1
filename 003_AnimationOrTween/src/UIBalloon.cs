using UnityEngine;

/// <summary>
/// The sliced speech-balloon sprite behind HUD texts (skip popup, your-turn splash, timers).
/// </summary>
public class UIBalloon : UISprite {
}
