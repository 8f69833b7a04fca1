/*
 * Turns this object every frame to face the camera, using the main camera when none is assigned,
 * and sets its first child's material color.
 */
using UnityEngine;

public class GlowPlaneOrient : MonoBehaviour
{
    public Camera m_Camera;

    void Start()
    {
        if (!m_Camera)
        {
            m_Camera = Camera.main;
        }
    }

    void Update()
    {
        // Facing along the reversed camera forward keeps the plane parallel to the view plane.
        transform.rotation = Quaternion.LookRotation(-m_Camera.transform.forward, m_Camera.transform.up);
        float distance = (m_Camera.transform.position - transform.position).sqrMagnitude;
        transform.GetChild(0).renderer.material.color = new Color(0, 0, 0, distance * 0);
    }
}
