using UnityEngine;

/// <summary>
/// The speech balloon over a unit; BaseUnit shows and hides its GameObject.
/// </summary>
public class BalloonFiller : MonoBehaviour {
}
