/*
 * Hands two editor-set boxes to the in-game camera singleton when the scene starts, and outlines
 * them in the Scene view, inner in green and outer in red.
 */
using UnityEngine;

public class EnvironmentBounds : MonoBehaviour
{
    public Bounds innerBounds;
    public Bounds outerBounds;

    private void Start()
    {
        InGameCamera.Instance.innerBounds = innerBounds;
        InGameCamera.Instance.outerBounds = outerBounds;
    }

    void OnDrawGizmos()
    {
        // Gizmos are drawn in this object's local space, while Start passes the camera the boxes
        // exactly as entered.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(innerBounds.center, innerBounds.size);
        Gizmos.color = Color.clear;
        Gizmos.DrawCube(innerBounds.center, innerBounds.size);

        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(outerBounds.center, outerBounds.size);
        Gizmos.color = Color.clear;
        Gizmos.DrawCube(outerBounds.center, outerBounds.size);
    }
}
