/*
 * Fades all UIWidgets under this object by the bearing from the UIFollow2 target to target on the
 * ground plane. Start needs a UIFollow2 on the same object.
 */
using UnityEngine;

public class LabelAlpha : MonoBehaviour {
    public GameObject target;

    private GameObject you;
    private float angle1 = 100f;
    private float angle2 = 270f;
    private float dang2 = 60f;

    // Use this for initialization
    void Start () {
        you = gameObject.GetComponent<UIFollow2>().target.gameObject;
    }

    private float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        float angle = Vector3.Angle(v1, v2);
        float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(v1, v2)));
        float signed_angle = angle * sign;
        float result = (signed_angle + 360) % 360;
        return result;
    }

	// Update is called once per frame
	void Update () {
        Vector3 from = new Vector3(you.transform.position.x, 0, you.transform.position.z);
        Vector3 to = new Vector3(target.transform.position.x, 0, target.transform.position.z);

        Vector3 dir = to - from;
        dir.y = 0f;
        dir.Normalize();

        // Adding 0.5 before the int cast rounds to the nearest degree; with the sign from x and
        // the wrap below, the result runs 0–359 clockwise from +Z, so direction (-1,0,0) gives -90
        // and then 270.
        int angle = (int)(Vector3.Angle(dir, Vector3.forward) + 0.5f);

        if (dir.x < 0)
            angle = -angle;

        angle = (angle + 360) % 360;

        float t1 = angle1 + dang2;
        float t2 = angle2 - dang2;

        float alpha = 1f;
        // Bearings in (100,160] fade from 1 to 0 (130 gives 0.5), [160,210] are hidden, [210,270)
        // fade from 0 to 1, and all others stay opaque.
        if (angle <= t1 && angle > angle1) {
            float ta = angle - angle1;
            float ta2 = ta / dang2;
            alpha = 1f - ta2;
        } else if (angle >= t2 && angle < angle2) {
            float ta = angle - t2;
            float ta2 = ta / dang2;
            alpha = ta2;
        } else if (angle >= t1 && angle < t2) {
            alpha = 0f;
        }

        UIWidget[] labels = gameObject.GetComponentsInChildren<UIWidget>();

        foreach(UIWidget label in labels) {
                    Color col = label.color;
                    col.a = alpha;
                    label.color = col;
        }

    }
}
