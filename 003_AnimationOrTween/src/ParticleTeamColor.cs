/*
 * On Awake, tints the particle system's renderer material with the current team's color, when both
 * exist.
 */
using UnityEngine;

public class ParticleTeamColor : MonoBehaviour
{
    private void Awake()
    {
        if (particleSystem != null && GameController.Instance != null)
        {
            particleSystem.renderer.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(GameController.Instance.CurrentTeam));
        }
    }
}
