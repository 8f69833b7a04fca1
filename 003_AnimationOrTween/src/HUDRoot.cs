/*
 * On Awake, publishes its own GameObject and three new child containers through static fields, all
 * set to layer 16; the two help-balloon containers also get a UIPanel with depth 10.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/HUD Root")]
public class HUDRoot : MonoBehaviour
{
    /// <summary>
    /// These statics are shared: each HUDRoot that wakes overwrites them, and they stay null until
    /// one has.
    /// </summary>
    public static GameObject go;
    public static GameObject helpBalloonContainerForUnits;
    public static GameObject helpBalloonContainerForControles;
    public static GameObject pointersOnUnitsContainer;
    void Awake()
    {
        go = gameObject;
        helpBalloonContainerForUnits                   = new GameObject("helpBalloonContainerForUnits");
        helpBalloonContainerForUnits.transform.parent  = go.transform;
        helpBalloonContainerForUnits.AddComponent<UIPanel>().depth = 10;
        helpBalloonContainerForUnits.layer             = 16;

        helpBalloonContainerForControles                   = new GameObject("helpBalloonContainerForControles");
        helpBalloonContainerForControles.transform.parent  = go.transform;
        helpBalloonContainerForControles.AddComponent<UIPanel>().depth = 10;
        helpBalloonContainerForControles.layer             = 16;

        pointersOnUnitsContainer                 = new GameObject("PointersOnUnitsContainer");
        pointersOnUnitsContainer.transform.parent= go.transform;
        pointersOnUnitsContainer.layer           = 16;
    }
}
