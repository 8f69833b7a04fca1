/*
 * Receives animation-event callbacks for a character and turns each one into a call on that
 * character or its managers: actions, special attacks, sounds, effects, projectiles, submesh
 * visibility, target effects, camera shake and weapon trails. Names arrive in the event's string
 * parameter and are looked up in the assigned effects, projectile and weapon-trail containers. A
 * missing container or entry is logged and the call is dropped. Four dictionaries, keyed by the
 * name of the animation state that fired the event, record which immortal effects, submesh changes
 * and weapon trails that state has turned on. PlaySoundOnce keeps one remembered event time, which
 * ResetAnimationEventsFlags clears.
 */
using System.Collections.Generic;
using UnityEngine;
using Audio;




/// <summary>
/// Handles all callbacks fired from unity events on animations.
/// </summary>
public class CharacterAnimationEventHandler : MonoBehaviour 
{
    public BaseCharacter character;
	public EffectsContainer effectsContainer;
	public ProjectileContainer projectileContainer;
	public WeaponTrailsContainer weaponTrailsContainer;

    /// <summary>
    /// Per animation state, the submeshes shown and not yet cancelled by a hide in the same state;
    /// ShowSubMesh and HideSubMesh keep it balanced against hidedSubMeshes.
    /// </summary>
    private Dictionary<string, BetterList<string>> showedSubMeshes = new Dictionary<string, BetterList<string>>();
    /// <summary>
    /// Per animation state, the submeshes hidden and not yet cancelled by a show in the same state;
    /// this mirrors showedSubMeshes.
    /// </summary>
    private Dictionary<string, BetterList<string>> hidedSubMeshes = new Dictionary<string, BetterList<string>>();
    /// <summary>
    /// Per animation state, the weapon trails started by WeaponTrailStart and not yet removed by
    /// WeaponTrailStop or WeaponTrailFadeOut.
    /// </summary>
    private Dictionary<string, BetterList<string>> showedWeaponTrail = new Dictionary<string, BetterList<string>>();
    /// <summary>
    /// Per animation state, the immortal effects started by PlayEffect that StopEffect has not yet
    /// removed.
    /// </summary>
    private Dictionary<string, BetterList<string>> startedEffects = new Dictionary<string, BetterList<string>>();

    private void ApplyAction()
    {
        character.ApplyAction();
    }

    private void ActiveSpecialAttack()
    {
        character.SpecialAttacks(true);
    }

    private void DeActiveSpecialAttack()
    {
        character.SpecialAttacks(false);
    }
	
	#region RockChair
	/// <summary>
	/// Assumes the character is a Captain; for any other type the as-cast yields null and the
	/// assignment throws.
	/// </summary>
	private void ActiveHook()
	{
		(character as Captain).moveHook = true;
	}
	#endregion

    #region Secondary magnetic disc
    /// <summary>
    /// Sets the remembered time back to -1, so the next PlaySoundOnce plays even if its event time
    /// equals the last one.
    /// </summary>
    public void ResetAnimationEventsFlags()
    {
        SoundTime = -1;
    }

    /// <summary>
    /// Holds the time of the last event that played a sound; -1 means none since the last reset.
    /// </summary>
    private float SoundTime = -1;
    private void PlaySoundOnce(AnimationEvent effectName)
    {
        // Suppresses a repeat of the same event. For example, if the event at 0.4 fires twice, the
        // first call stores 0.4 and the second returns without playing.
        if (SoundTime == effectName.time)
            return;
        SoundTime = effectName.time;
        SoundManager.instance.PlaySound(effectName.stringParameter);
    }
    #endregion

    #region Effects

    private void PlayEffect(AnimationEvent effectName)
    {
        // Returns before the container checks, so nothing is logged when no character is assigned.
        if (character == null)
            return;
        if(effectsContainer != null)
        {
            EffectData effect = effectsContainer.GetEffectByName(effectName.stringParameter);
            if (effect != null)
            {
                character.EffectManager.StartEffect(effect);
                // Only immortal effects are recorded under the firing state; other effects are
                // started and not tracked.
                if (effect.immortal)
                {
                    if (startedEffects.ContainsKey(effectName.animationState.name))
                        startedEffects[effectName.animationState.name].Add(effectName.stringParameter);
                    else
                    {
                        startedEffects[effectName.animationState.name] = new BetterList<string>();
                        startedEffects[effectName.animationState.name].Add(effectName.stringParameter);
                    }
                }
            }
            else
                DebugUtils.LogError("[" + character.gameObject.name + "] Could not find effect configuration for: \"" + effectName+"\"");
        }
        else
            DebugUtils.LogError("[" + character.gameObject.name + "] Trying to play effect \"" + effectName+"\", but there is no effects configured");
    }

    private void StopEffect(AnimationEvent name)
    {
        // The record is removed only when the state has a list, but the effect manager is told to
        // stop either way, so an effect started without a record is still stopped.
        if (startedEffects.ContainsKey(name.animationState.name))
            startedEffects[name.animationState.name].Remove(name.stringParameter);

        character.EffectManager.StopEffect(name.stringParameter);
    }
    #endregion

    #region Projectiles
    /// <summary>
    /// Takes a plain string, unlike the other event handlers, which read the event's
    /// stringParameter.
    /// </summary>
    private void SpawnProjectile(string projectileName)
    {
		if (projectileContainer != null)
		{
			ProjectileData data = projectileContainer.GetProjectileData(projectileName);
			if (data != null)
			{
                // Start point, target point and hit callback are set only when the current state
                // is an ApplicableState; otherwise the factory receives the data with whatever
                // values it already holds.
                if (character.CurrentState != null && character.CurrentState is ApplicableState)
                {
				    ApplicableState currentState = (ApplicableState)character.CurrentState;
					// The ghost-kill flag on the state mirrors applyActionOnHit, so both kill
					// paths agree on whether the action applies.
					currentState.applyActionOnghostKill = data.applyActionOnHit;
					// The callback captures currentState and character at spawn time, so a hit
					// that lands later still applies effects to the state that launched it.
					data.hitCallback = (p) =>
					                          {
						if (data.applyActionOnHit)
							currentState.ApplyEffects(false);

						if (data.fireTargetHitOnHit)
						{
							character.FireTargetHit(data.interruptHit);
						}

						if (data.hitEffect != null)
						{
							(Instantiate(data.hitEffect) as GameObject).transform.position = p.transform.position;
						}
					};

				    // A named socket gives both position and rotation. Without a socket system or
				    // socket name, only the start point is set, to the character's tile position,
				    // and startRotation keeps its previous value.
				    if (character.ObjectSocketSystem != null && !string.IsNullOrEmpty(data.socket))
				    {
					    data.startPoint = character.ObjectSocketSystem.getSocketPosition(data.socket);
					    data.startRotation = character.ObjectSocketSystem.getSocketRotation(data.socket);
				    }
				    else
					    data.startPoint = character.GetTile().GetPosition();

				    // Aims above the target's position. For example, a target at (2, 0, 3) with
				    // heightOfTarget 1.5 gives (2, 1.5, 3).
				    data.targetPoint = currentState.attackTarget.GetPosition() + Vector3.up * data.heightOfTarget;
                }

				ProjectileFactory.Instance.create(ref data);
			}
			else
                DebugUtils.LogError("[" + character.gameObject.name + "] Could not find projectile configuration for: \"" + projectileName+"\"");
		}
		else
			DebugUtils.LogError("[" + character.gameObject.name + "] Trying to spawn projectile \"" + projectileName+"\", but there is no projectiles configured");
    }
    #endregion
    
    #region Submeshes
    private void ShowSubMesh(AnimationEvent submeshName)
    {
		character.AddEffect(submeshName.stringParameter, false);
        // A show cancels an earlier hide of the same submesh in the same state instead of adding a
        // show record. For example, hiding then showing "Sword" in "Attack" removes it from
        // hidedSubMeshes and leaves showedSubMeshes unchanged.
        if (hidedSubMeshes.ContainsKey(submeshName.animationState.name) && hidedSubMeshes[submeshName.animationState.name].Contains(submeshName.stringParameter))
            hidedSubMeshes[submeshName.animationState.name].Remove(submeshName.stringParameter);
        else if(showedSubMeshes.ContainsKey(submeshName.animationState.name))
            showedSubMeshes[submeshName.animationState.name].Add(submeshName.stringParameter);
        else
        {
            showedSubMeshes[submeshName.animationState.name] = new BetterList<string>();
            showedSubMeshes[submeshName.animationState.name].Add(submeshName.stringParameter);
        }
    }

    private void HideSubMesh(AnimationEvent submeshName)
    {
		character.RemoveEffect(submeshName.stringParameter, false);
        // Same cancellation as in ShowSubMesh, in the other direction: a hide first removes a
        // pending show record.
        if (showedSubMeshes.ContainsKey(submeshName.animationState.name) && showedSubMeshes[submeshName.animationState.name].Contains(submeshName.stringParameter))
            showedSubMeshes[submeshName.animationState.name].Remove(submeshName.stringParameter);
        else if(hidedSubMeshes.ContainsKey(submeshName.animationState.name))
            hidedSubMeshes[submeshName.animationState.name].Add(submeshName.stringParameter);
        else
        {
            hidedSubMeshes[submeshName.animationState.name] = new BetterList<string>();
            hidedSubMeshes[submeshName.animationState.name].Add(submeshName.stringParameter);
        }
    }
    #endregion

	#region Target effects

	private void FireTargetHit()
	{
		// Always passes true here, while projectile hits pass their configured interruptHit.
		character.FireTargetHit(true);
	}

	private void PlayTargetEffect(string effectName)
	{
		// Does nothing, and logs nothing, when the state is not an ApplicableState or the effect
		// is not configured.
		if (character.CurrentState != null && character.CurrentState is ApplicableState)
		{
			ApplicableState currentState = (ApplicableState)character.CurrentState;
			EffectData targetEffect = null;
			if (effectsContainer != null)
				targetEffect = effectsContainer.GetEffectByName(effectName);
			if (targetEffect != null)
			{
				// Works on a clone so the custom position and rotation do not change the shared
				// entry in the container.
				EffectData copy = targetEffect.Clone();
				copy.customTransform = true;
				copy.customPosition = currentState.attackTarget.GetPosition();
				copy.customRotation = character.transform.rotation;
				character.EffectManager.StartEffect(copy);
			}
		}
	}

	#endregion

    private void ShakeCamera(string animationName)
    {
        // The event's string parameter is passed straight through as the shake key.
        InGameCamera.StartShakeByIndex(animationName);
    }
	
	#region Weapon trail
	
	private void WeaponTrailStart(AnimationEvent name)
	{
		if(weaponTrailsContainer == null)
		{
			DebugUtils.LogWarning("Trying to start weapon trail \"" + name.stringParameter + "\" but Weapon Trail Container is not configured.");
			return;
		}

		WeaponTrailData data = weaponTrailsContainer.GetTrailByName(name.stringParameter);

		if(data == null)
		{
			DebugUtils.LogWarning("Trying to start weapon trail \"" + name.stringParameter + "\" but it is not configured.");
			return;
		}	

		// The trail is started on the animation controller before it is recorded, and only once
		// lookup has succeeded.
		character.animationController.StartWeaponTrail(data);

        if (showedWeaponTrail.ContainsKey(name.animationState.name))
            showedWeaponTrail[name.animationState.name].Add(name.stringParameter);
        else
        {
            showedWeaponTrail[name.animationState.name] = new BetterList<string>();
            showedWeaponTrail[name.animationState.name].Add(name.stringParameter);
        }
	}
	
	private void WeaponTrailStop(AnimationEvent name)
	{
		if(weaponTrailsContainer == null)
		{
			DebugUtils.LogWarning("Trying to stop weapon trail \"" + name.stringParameter + "\" but Weapon Trail Container is not configured.");
			return;
		}

		WeaponTrailData data = weaponTrailsContainer.GetTrailByName(name.stringParameter);
		
		if(data == null)
		{
			DebugUtils.LogWarning("Trying to stop weapon trail \"" + name.stringParameter + "\" but it is not configured.");
			return;
		}
		
		// Stop resets the trail through ResetWeaponTrail, while WeaponTrailFadeOut calls
		// StopWeaponTrail; both remove the same record.
		character.animationController.ResetWeaponTrail(data);

        if (showedWeaponTrail.ContainsKey(name.animationState.name))
            showedWeaponTrail[name.animationState.name].Remove(name.stringParameter);
	}
	
	private void WeaponTrailFadeOut(AnimationEvent name)
	{
		if(weaponTrailsContainer == null)
		{
			DebugUtils.LogWarning("Trying to fade out weapon trail \"" + name.stringParameter + "\" but Weapon Trail Container is not configured.");
			return;
		}

		WeaponTrailData data = weaponTrailsContainer.GetTrailByName(name.stringParameter);

		if(data == null)
		{
			DebugUtils.LogWarning("Trying to fade out weapon trail \"" + name.stringParameter + "\" but it is not configured.");
			return;
		}	

        // Uses StopWeaponTrail rather than ResetWeaponTrail, which is the only difference from
        // WeaponTrailStop.
        character.animationController.StopWeaponTrail(data);

        if (showedWeaponTrail.ContainsKey(name.animationState.name))
            showedWeaponTrail[name.animationState.name].Remove(name.stringParameter);
	}
	#endregion
}
