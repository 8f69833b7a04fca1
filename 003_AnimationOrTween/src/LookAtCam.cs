/*
 * On each enable, copies the assigned camera's local rotation onto this object; Update does
 * nothing.
 */
using UnityEngine;

public class LookAtCam : MonoBehaviour
{
    public Camera cam;

    void OnEnable()
    {
        transform.localRotation = cam.transform.localRotation;
    }

    void Update()
    {
    }
}
