/*
 * Keeps a shadow under its target in LateUpdate by adding the target's horizontal offset, measured
 * in the parent's space, to the shadow's starting local position.
 */
using UnityEngine;

public class AnimateShadow : MonoBehaviour
{
    public Transform target;
    private Transform mTransform;
    private Vector3 position = Vector3.zero;
    // Use this for initialization
    private void Awake()
    {
        mTransform = this.transform.parent.transform;
        position = transform.localPosition;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        if (GameController.IsLoaded())
            return;
        Vector3 offSet = mTransform.InverseTransformPoint(target.position);
        // Dropping y keeps the shadow's height fixed, so a target at parent-local (2, 5, 3) shifts
        // it by (2, 0, 3).
        offSet.y = 0;
        transform.localPosition = position + offSet;
    }
}
