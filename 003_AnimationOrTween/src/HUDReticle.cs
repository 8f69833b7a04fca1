/*
 * Toggles the attack and special reticle objects, either both together or only the one matching an
 * ability type.
 */
using UnityEngine;

public class HUDReticle : MonoBehaviour {

    public GameObject reticleAttack;
    public GameObject reticleSpecial;

    public void HideReticles()
    {
        reticleAttack.SetActive(false);
        reticleSpecial.SetActive(false);
    }

    public void ShowReticles()
    {
        reticleAttack.SetActive(true);
        reticleSpecial.SetActive(true);
    }

    public void ShowReticle(AbilityType type)
    {
        // Both are hidden first, so any ability type other than Attack or Special leaves no
        // reticle shown.
        HideReticles();

        switch (type)
        {
            case AbilityType.Attack:
                ShowReticle(reticleAttack);
                break;

            case AbilityType.Special:
                ShowReticle(reticleSpecial);
                break;
        }
    }

    void ShowReticle(GameObject reticle)
    {
        if (reticle != null)
        {
            reticle.SetActive(true);
        }
    }
}
