/*
 * Drives a health bar that fills a sprite by a 0–1 value, recolors it by threshold, and turns each
 * late update to face the camera around its vertical axis.
 */
using UnityEngine;

public class HUDHealthbar : MonoBehaviour
{
    public Camera   cam;
    public GameObject progress;
    private UISprite progressAnimation;

    public Color colorFull      = new Color(0.0f, 1.0f, 0.0f);
    public Color colorMedium    = new Color(1.0f, 1.0f, 0.0f);
    public Color colorLow       = new Color(1.0f, 0.5f, 0.0f);
    public Color colorCritical  = new Color(1.0f, 0.0f, 0.0f);

    private float val = 1.0f;

    public float Value
    {
        set
        {
            val = value;
            // Keeps a small positive value visible: 0.01 becomes 0.05, while 0 and negatives pass
            // through unchanged.
            if (val < 0.05f && val > 0)
                val = 0.05f;
            // Before Start has cached the sprite this only stores the value, and Start applies it.
            UpdateProgressBar();
        }
    }

    private void Start()
    {
        if (cam == null)
            cam = Camera.main;
        
        if (progress != null)
            progressAnimation = progress.GetComponent<UISprite>();

        UpdateProgressBar();
    }

    private void LateUpdate()
    {
        // Using the bar's own height for the look target keeps it upright, so it rotates only
        // about Y.
        Vector3 campos = new Vector3(cam.transform.position.x, transform.position.y, cam.transform.position.z);

        transform.LookAt(campos);
    }

    private void UpdateProgressBar()
    {
        if (progressAnimation != null)
        {
            progressAnimation.fillAmount = val;

            // Thresholds are exclusive, so exactly 0.75 shows colorMedium and exactly 0.25 shows
            // colorCritical.
            if (val > 0.75)
                progressAnimation.color = colorFull;
            else if (val > 0.5)
                progressAnimation.color = colorMedium;
            else if (val > 0.25)
                progressAnimation.color = colorLow;
            else
                progressAnimation.color = colorCritical;
        }

    }
}
