/*
 * Drives a character's legacy Animation component: it maps each AnimationType to a clip name, then
 * plays, cross fades, queues or plays clips once, and reports whether a type is still playing. A
 * request flows from PlayAnimation through ChangeAnimation to GetAnimationState. GetAnimationState
 * tries the per-type override first, then the changeable names, then the inspector arrays, then
 * the default name. With weaponTrailsEnabled set, Awake builds the bookkeeping collections, and
 * CrossFade, CrossFadeQueued and FadeOut only edit those lists. LateUpdate then advances weights
 * and times itself and samples the pose in sub-steps so weapon trails follow the motion. Without
 * the flag the collections stay null and calls go to the Animation component, while a static
 * counter shared by all instances tracks one-shot clips in progress.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CharacterAnimation : MonoBehaviour
{
	/// <summary>
	/// Where PlayAnimation starts a clip: NONE cross fades from the start, LAST jumps to the end,
	/// and RANDOM picks a point in looping clips (start otherwise).
	/// </summary>
	public enum FrameNumber
	{
		// none
		NONE,
		// first frame
		FIRST,
		// random frame
		RANDOM,
		// last frame
		LAST,
	}
	
	/// <summary>
	/// Clip states are looked up on this component by name, and Awake calls Stop on it when the
	/// flag is set, so it must be assigned beforehand.
	/// </summary>
	public Animation _animation;

	/*
	 * Animation
	 */
	public string defaultIdle = "idle";
	/// <summary>
	/// Each type has a default name and an array; GetAnimationState picks an array entry at random
	/// and uses the default name only when the array is null or empty.
	/// </summary>
	public string[] idleAnimations = new string[] { "idle" };
	public string defaultIdleSelected = "idle_selected";
	public string[] idleSelectedAnimations = new string[] { "idle_selected" };
	public string defaultWalk = "walk";
	public string[] walkAnimations = new string[] { "walk" };
	public string defaultAttack = "attack";
	public string[] attackAnimations = new string[] { "attack" };
	public string defaultHeal = "heal";
	public string[] healAnimations = new string[] { "heal" };
	public string defaultDie = "die";
	public string[] dieAnimations = new string[] { "die" };
	public string defaultHit = "hit";
	public string[] hitAnimations = new string[] { "hit" };
	public string defaultSpawn = "spawn";
	public string[] spawnAnimations = new string[] { "spawn" };
	public string defaultKnockBack = "knockBack";
	public string[] knockBackAnimations = new string[] { "knockBack" };
	public string defaultPull = "pull";
	public string[] pullAnimations = new string[] { "pull" };
	public string defaultRotate = "turn";
	public string[] rotateAnimations = new string[] { "turn" };
	public string defaultLoss = "loss";
	public string[] lossAnimations = new string[] { "loss" };
	public string defaultWin = "win";
	public string[] winAnimations = new string[] { "win" };
	public string defaultStomp = "stomp";
	public string[] stompAnimations = new string[] { "stomp" };

	// Rotation animation curve
	public AnimationCurve rotationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	private Dictionary<AnimationType, string> animationOverrideDictionary = new Dictionary<AnimationType, string>(); // overridden animation name per animation type
	/// <summary>
	/// Names added through AddChangeableAnimation; the last one added wins over the arrays, and
	/// removing it falls back to the one added before.
	/// </summary>
	private Dictionary<AnimationType, BetterList<string>> animationChangeableDictionary = new Dictionary<AnimationType, BetterList<string>>();

	/// <summary>
	/// Chooses between two playback modes and must be set before Awake, because the manual-mode
	/// collections are only built there.
	/// </summary>
	public bool weaponTrailsEnabled;
	/// <summary>
	/// Weighted clips for PlayIdleInsertion; Awake sums the weights once, so later weight edits do
	/// not change the pick range.
	/// </summary>
	public WeightedAnimation[] idleInsertions;

	int idleInsertionsTotalWeight;

	/// <summary>
	/// CUSTOM_ACTION has no default name, so a null or empty array here yields no clip.
	/// </summary>
	public string[] customActionAnimations;

	/// <summary>
	/// This instance's share of the static playingAnimationsOnceCount; OnDisable subtracts it so a
	/// disabled character doesn't keep the global count raised.
	/// </summary>
	public int countPlayingAnimationsOnce;

	/// <summary>
	/// Starts at the enum's default value, which Start compares against to tell whether anything
	/// was requested yet.
	/// </summary>
	AnimationType currentAnimationType;

	AnimationState currentAnimationState;

	/// <summary>
	/// Length in seconds of the current frame's sampling window; LateUpdate overwrites it with the
	/// clamped frame time when gatherDeltaTimeAutomatically is set.
	/// </summary>
	protected float sampleDeltaTime = 0.033f;
	/// <summary>
	/// Transform pose at the end of the previous and the current frame; SampleAnimations
	/// interpolates between them on each sub-step.
	/// </summary>
	protected Vector3 previousEulerAngles = Vector3.zero;
	protected Vector3 previousPosition = Vector3.zero;
	protected Vector3 currentEulerAngles = Vector3.zero;
	protected Vector3 currentPosition = Vector3.zero;

	public bool gatherDeltaTimeAutomatically = true;

	BaseCharacter character;

	protected BetterList<WeaponTrail> weaponTrails;

	/// <summary>
	/// Share of the window sampled so far, used as the interpolation factor; it can pass 1 slightly
	/// on the last sub-step.
	/// </summary>
	protected float sampleProgress;

	/// <summary>
	/// Sub-step used while any trail is active, so a 0.033 s frame is sampled about 11 times
	/// instead of once.
	/// </summary>
	protected float trailStepTime = 0.003f;

	/// <summary>
	/// States fading in or at full weight; each sub-step raises their weight.
	/// </summary>
	BetterList<AnimationState> activeAnimations;

	/// <summary>
	/// Playback time per layer, copied into every active state on that layer each sub-step;
	/// CrossFade resets it to 0.
	/// </summary>
	Dictionary<int, float> layerTimes;

	/// <summary>
	/// States per layer whose weight is falling; they are disabled and dropped once weight reaches
	/// 0.
	/// </summary>
	Dictionary<int, BetterList<AnimationState>> fadingAnimations;

	/// <summary>
	/// Fade duration last set for each layer, shared by fading in and fading out on that layer.
	/// </summary>
	Dictionary<int, float> layerFadeDurations;

	/// <summary>
	/// Time sampled in the current window; any overshoot past sampleDeltaTime carries into the next
	/// frame.
	/// </summary>
	float accumulatedTime;

	float stepTime;

	/// <summary>
	/// Per-layer clips waiting for the active clamped clip to finish; a direct CrossFade on the
	/// layer discards them.
	/// </summary>
	Dictionary<int, Queue<QueuedAnimation>> queuedAnimations;

	/// <summary>
	/// Pending delayed ClearSubmeshContainer for the outgoing clip; each cross fade restarts it, so
	/// only the newest runs.
	/// </summary>
	Coroutine clearSubMeshesCoroutine;

	/// <summary>
	/// Pending delayed WIN or LOSS change; a new request replaces it.
	/// </summary>
	Coroutine crossFadeMainCoroutine;

	private AnimationState CurrentAnimationState
	{
		get
		{
			return currentAnimationState;
		}
		// Stopping the pending queued switch keeps a direct assignment from being overwritten
		// later by an older queued state.
		set
		{
			StopCoroutine("SC_ChangeCurrentAnimationQued");
			currentAnimationState = value;
		}
	}

	// Awake
	void Awake()
	{
		// Used for loading, selection and visibility checks and for the sockets that trails attach
		// to.
		character = GetComponent<BaseCharacter>();

		if (idleInsertions != null && idleInsertions.Length > 0)
		{
			// E.g. weights 3 and 1 give a total of 4, the exclusive upper bound for the random
			// pick.
			idleInsertionsTotalWeight = 0;
			for (int i = 0, imax = idleInsertions.Length; i < imax; i++)
			{
				idleInsertionsTotalWeight += idleInsertions[i].weight;
			}
		}

		if (weaponTrailsEnabled)
		{
			weaponTrails = new BetterList<WeaponTrail>();

			fadingAnimations = new Dictionary<int, BetterList<AnimationState>>();

			activeAnimations = new BetterList<AnimationState>();

			layerTimes = new Dictionary<int, float>();

			layerFadeDurations = new Dictionary<int, float>();

			queuedAnimations = new Dictionary<int, Queue<QueuedAnimation>>();

			// Playback stops and playAutomatically is cleared so that only what LateUpdate samples
			// is shown.
			_animation.Stop();

			// Seeds the previous pose so the first window interpolates from the real position
			// rather than the origin.
			previousPosition = transform.position;
			previousEulerAngles = transform.eulerAngles;

			_animation.playAutomatically = false;
			_animation.Stop();
		}
	}

	// Start
	private void Start()
	{
		// If nothing was requested before Start, any clip is stopped so the character stays still
		// until PlayAnimation.
		if (weaponTrailsEnabled && currentAnimationType == default(AnimationType))
		{
			_animation.Stop();
		}
	}

	// Disables
	private void OnDisable()
	{
		if (countPlayingAnimationsOnce > 0)
		{
			playingAnimationsOnceCount -= countPlayingAnimationsOnce;

			countPlayingAnimationsOnce = 0;
		}
	}

	// Retrieves the array of animation names given the animation type
	private string[] GetAnimationNames(AnimationType animationType)
	{
		switch (animationType)
		{
			case AnimationType.IDLE:
				return idleAnimations;

			case AnimationType.IDLE_SELECTED:
				return idleSelectedAnimations;

			case AnimationType.WALK:
				return walkAnimations;

			case AnimationType.ATTACK:
				return attackAnimations;

			case AnimationType.DIE:
				return dieAnimations;

			case AnimationType.HIT:
				return hitAnimations;

			case AnimationType.SPAWN:
				return spawnAnimations;

			case AnimationType.KNOCK_BACK:
				return knockBackAnimations;

			case AnimationType.ROTATE:
				return rotateAnimations;

			case AnimationType.LOSS:
				return lossAnimations;

			case AnimationType.WIN:
				return winAnimations;

			case AnimationType.HEAL:
				return healAnimations;

			case AnimationType.CUSTOM_ACTION:
				return customActionAnimations;

			case AnimationType.PULL:
				return pullAnimations;

			case AnimationType.SPECIALSTOMP:
				return stompAnimations;
		}

		// Types not listed fall through to null, which GetAnimationState treats like an empty
		// array.
		return null;
	}

	// Retrieve the animation name given the animation type
	string GetDefaultAnimationName(AnimationType animationType)
	{
		switch (animationType)
		{
			case AnimationType.IDLE:
				return defaultIdle;

			case AnimationType.IDLE_SELECTED:
				return defaultIdleSelected;

			case AnimationType.WALK:
				return defaultWalk;

			case AnimationType.ATTACK:
				return defaultAttack;

			case AnimationType.DIE:
				return defaultDie;

			case AnimationType.HIT:
				return defaultHit;

			case AnimationType.SPAWN:
				return defaultSpawn;

			case AnimationType.KNOCK_BACK:
				return defaultKnockBack;

			case AnimationType.ROTATE:
				return defaultRotate;

			case AnimationType.LOSS:
				return defaultLoss;

			case AnimationType.WIN:
				return defaultWin;

			case AnimationType.HEAL:
				return defaultHeal;

			case AnimationType.PULL:
				return defaultPull;
			
			case AnimationType.SPECIALSTOMP:
				return defaultStomp;
		}

		// CUSTOM_ACTION and unlisted types have no default, so null here means no clip.
		return null;
	}

	// The animation state played for an animation type: its override if one is set ("NONE_ANIMATION"
	// plays nothing), else the changeable animation added last, else one of the type's animations
	// at random, else the type's default animation. Null when the character has no such clip.
	AnimationState GetAnimationState(AnimationType animationType)
	{
		string animationName;

		// An empty override counts as none, so storing null or empty through OverrideAnimation
		// restores the normal choice.
		if (!animationOverrideDictionary.TryGetValue(animationType, out animationName) || string.IsNullOrEmpty(animationName))
		{
			BetterList<string> changeable;
			string[] names = GetAnimationNames(animationType);

			// E.g. with changeable names [a, b] the type plays b; removing b makes it play a, and
			// removing both falls back to the arrays.
			if (animationChangeableDictionary.TryGetValue(animationType, out changeable) && changeable.size > 0)
				animationName = changeable[changeable.size - 1];
			else if (names != null && names.Length > 0)
				animationName = names[UnityEngine.Random.Range(0, names.Length)];
			else
				animationName = GetDefaultAnimationName(animationType);
		}

		if (string.IsNullOrEmpty(animationName) || animationName == "NONE_ANIMATION")
			return null;

		// The legacy Animation indexer gives null for an unknown name, which HasAnimation relies
		// on.
		return _animation[animationName];
	}

	// Cross fades to the given state at once, as the main animation of layer 0
	void CrossFadeMainState(AnimationState state)
	{
		// Layer 0 makes the state replace the main clip rather than blend over it from a higher
		// layer.
		state.layer = 0;
		CrossFade(state, 0.1f);
	}

	// Adds an animation name to the changeable animations of the given type
	public void AddChangeableAnimation(AnimationType animationType, string animationName)
	{
		if (!animationChangeableDictionary.ContainsKey(animationType))
		{
			animationChangeableDictionary[animationType] = new BetterList<string>();
		}

		// Adding a name makes it the one played for this type until it is removed or another is
		// added.
		animationChangeableDictionary[animationType].Add(animationName);
	}

	// Removes an animation name from the changeable animations of the given type
	public void RemoveChangeableAnimation(AnimationType animationType, string animationName)
	{
		if (animationChangeableDictionary.ContainsKey(animationType))
		{
			animationChangeableDictionary[animationType].Remove(animationName);
		}
	}

	// Overrides the animation name used for the given animation type
	public void OverrideAnimation(AnimationType animationType, string animationName)
	{
		// Empty names and NONE_ANIMATION are stored without a clip lookup: the first restores
		// normal choice, the second makes the type play nothing.
		if (string.IsNullOrEmpty(animationName) || HasAnimation(animationName) || animationName == "NONE_ANIMATION")
		{
			animationOverrideDictionary[animationType] = animationName;
		}
		else
		{
			DebugUtils.LogWarning("[" + gameObject.name + "]Trying to override non-existing animation \"" + animationName + "\" for animation type \"" + animationType.ToString() + "\"");
		}
	}

	// Checks whether an animation exists for the given animation type
	public bool HasAnimation(AnimationType animationType)
	{
		// Resolves a clip the same way playing does, so an override of NONE_ANIMATION reports
		// false.
		return GetAnimationState(animationType) != null;
	}

	// Checks whether an animation with the given name exists
	public bool HasAnimation(string animationName)
	{
		return !string.IsNullOrEmpty(animationName) && _animation[animationName] != null;
	}

	// Checks whether the given animation type is currently playing
	public bool IsPlaying(AnimationType animationType)
	{
		// During a skipped replay nothing counts as playing, so callers waiting on IsPlaying stop
		// waiting at once.
		if (GameController.Instance.SkipReplay)
			return false;
		
		return
				currentAnimationType == animationType &&
			CurrentAnimationState.normalizedTime < 1.0f;
	}

	public void PlayAnimation(AnimationType animationType)
	{
		PlayAnimation(animationType, false);
	}

	// Play animation for the specified character
	public void PlayAnimation(AnimationType animationType, bool jumpToLastFrame)
	{
		// Reset the animation events and flags
		if (gameObject.GetComponentInChildren<CharacterAnimationEventHandler>() != null)
		{
			// Event flags are cleared for every request, even one that is dropped below.
			gameObject.GetComponentInChildren<CharacterAnimationEventHandler>().ResetAnimationEventsFlags();
		}

		var frameNumber = jumpToLastFrame ? FrameNumber.LAST : FrameNumber.NONE;

		// DIE during a skip or undo jumps to its last frame unless per-turn end actions are
		// running; otherwise, while skipping, only IDLE and IDLE_SELECTED get through.
		if (animationType == AnimationType.DIE 
			&& (GameController.Instance.SkipReplay || GameController.Instance.IsUndoing())
			&& !GameController.Instance.IsPerTurnEndActionDoing
		   )
		{
			frameNumber = FrameNumber.LAST;
		}
		else if (GameController.Instance.SkipReplay 
			&& animationType != AnimationType.IDLE 
			&& animationType != AnimationType.IDLE_SELECTED
		   ) 
			return;
		
		// Return if we can't get the animation name
		if (!HasAnimation(animationType))
			return;
		

		// Jump to the last or a random frame
		if (frameNumber == FrameNumber.LAST || frameNumber == FrameNumber.RANDOM)
		{
			AnimationState animationState = GetAnimationState(animationType);

			// Cross fade
			CrossFadeMainState(animationState);

			// Advance frame
			if (frameNumber == FrameNumber.LAST) // Last frame
			{
				animationState.normalizedTime = 1f;
			}
			else if (frameNumber == FrameNumber.RANDOM) // Random frame
			{
				animationState.normalizedTime = animationState.wrapMode == WrapMode.Loop ? UnityEngine.Random.Range(0.0f, 1.0f) : 0.0f;
			}

			// Assign time if weapon trails is enabled
			if (weaponTrailsEnabled)
			{
				// CrossFade reset the layer time to 0 in manual mode, so the jump must also be
				// written there or the next sub-step would undo it; e.g. a 2 s clip at speed 1
				// with normalizedTime 1 gets time 2.
				animationState.time = layerTimes[animationState.layer] = animationState.length * animationState.speed * animationState.normalizedTime;
			}

			// Assign the current animation state
			CurrentAnimationState = animationState;

			currentAnimationType = animationType;
		}
		else if (animationType == AnimationType.LOSS || animationType == AnimationType.WIN)
		{
			// A pending WIN or LOSS change is cancelled first, so only the latest fires.
			if (crossFadeMainCoroutine != null)
			{
				StopCoroutine(crossFadeMainCoroutine);
				crossFadeMainCoroutine = null;
			}

			// Each character draws its own delay from the configured range, so result animations
			// start at different moments.
			crossFadeMainCoroutine = StartCoroutine(SC_CrossFadeMain(animationType,
				UnityEngine.Random.Range(GameSettings.RESULT_ANIMATION_DELAY.minSeconds, GameSettings.RESULT_ANIMATION_DELAY.maxSeconds)));
		}
		else
		{
			ChangeAnimation(animationType);
		}
	}

	// Cross fades to the animation of the given type after an optional delay
	public IEnumerator SC_CrossFadeMain(AnimationType animationType, float delay)
	{
		// With no delay ChangeAnimation runs inside StartCoroutine, in the same frame.
		if (delay > 0.0f)
		{
			yield return new WaitForSeconds(delay);
		}

		ChangeAnimation(animationType);
	}

	// Plays a weighted random idle insertion once, queues the idle animation after it and returns its length
	public float PlayIdleInsertion()
	{
		// Returns 0 when nothing was inserted, so callers can tell that no clip was played.
		if (currentAnimationType != AnimationType.IDLE)
			return 0.0f;

		if (idleInsertions == null || idleInsertions.Length == 0)
			return 0.0f;

		AnimationState animationState = null;

		// Weighted pick: with weights 3 and 1, num 0 to 2 picks the first, and num 3 becomes 0
		// after subtracting 3 and picks the second.
		int num = UnityEngine.Random.Range(0, idleInsertionsTotalWeight);

		for (int i = 0, imax = idleInsertions.Length; i < imax; i++)
		{
			if (num < idleInsertions[i].weight)
			{
				animationState = _animation[idleInsertions[i].animation];
				break;
			}
			else
			{
				num -= idleInsertions[i].weight;
			}
		}

		// A name missing from the component leaves the state null, so nothing plays.
		if (animationState == null)
			return 0.0f;

		// Once makes the clip end, which lets the queued idle take over.
		animationState.wrapMode = WrapMode.Once;

		ChangeAnimation(animationState, AnimationType.IDLE, false);

		// The insertion is cross faded in and idle is queued after it; CurrentAnimationState
		// switches back to idle only after the insertion's length elapses.
		ChangeAnimation(AnimationType.IDLE, true);

		return animationState.length;
	}

	// Returns the animation time of the rotation
	public float GetRotationProgress()
	{
		// Not rotating counts as finished; while rotating, the curve reshapes the raw progress,
		// linear from 0 to 1 by default.
		return !IsPlaying(AnimationType.ROTATE) ?
			1f : rotationCurve.Evaluate(CurrentAnimationState.normalizedTime);
	}

	/// <summary>
	/// Plays an animation once and returns it to the IDLE animation.
	/// </summary>
	/// <param name="animationName">animation name</param>
	/// <param name="fadeInDuration">fade in time</param>
	/// <param name="fadeOutDuration">fade out time</param>
	public void PlayAnimationOnce(string animationName, float fadeInDuration, float fadeOutDuration)
	{
		if (!HasAnimation(animationName))
			return;

		if (character.IsLoading)
			return;

		if (GameController.Instance.IsUndoing())
			return;

		if (GameController.Instance.SkipReplay)
			return;

		StartCoroutine(PlayAnimationOnceRoutine(animationName, fadeInDuration, fadeOutDuration));
	}

	/// <summary>
	/// Shared by all characters: counts one-shot clips in progress across the scene.
	/// </summary>
	static int playingAnimationsOnceCount = 0;

	// Checks whether we are playing an animation once or we are in an animation
	public static bool IsPlayingAnimationOnce
	{
		get
		{
			return playingAnimationsOnceCount > 0;
		}
	}

	IEnumerator PlayAnimationOnceRoutine(string animationName, float fadeInDuration, float fadeOutDuration)
	{
		// These increments are paired with the decrements at the end of the routine.
		playingAnimationsOnceCount++;

		countPlayingAnimationsOnce++;

		// Retrieve the animation by name
		AnimationState animationState = _animation[animationName];

		// Set animation settings
		animationState.normalizedTime = 0.0f;
		// Layer 5 sits above main layer 0, so the one-shot clip takes over while it plays without
		// replacing the main clip.
		animationState.layer = 5;
		CrossFade(animationState, fadeInDuration);

		// Waits until the clip ends, is replaced, or the character becomes selected.
		while (IsPlaying(animationState) && animationState.normalizedTime < 1.0f && !character.IsSelected)
		{
			yield return null;
		}

		// In manual mode FadeOut moves the state from activeAnimations to fading, so the loop
		// below exits at once and SampleAnimations does the fading.
		if (IsPlaying(animationState) && weaponTrailsEnabled)
		{
			FadeOut(animationState, fadeOutDuration);
		}

		while (IsPlaying(animationState) && animationState.weight > 0.0f)
		{
			if (!weaponTrailsEnabled)
			{
				// E.g. a 0.2 s fade at 60 fps lowers weight by about 0.083 per frame, reaching 0
				// in 12 frames; a zero duration drops it to 0 at once.
				animationState.weight = Mathf.Clamp01(animationState.weight - Time.deltaTime / fadeOutDuration);
			}

			yield return null;
		}

		if (IsPlaying(animationState))
		{
			if (animationState.weight == 0.0f)
			{
				// The clip is stopped only if it faded fully while still playing.
				_animation.Stop(animationState.name);
			}
		}

		countPlayingAnimationsOnce--;

		playingAnimationsOnceCount--;

		if (character.IsVisibleNow)
		{
			character.BroadcastMessage("ClearSubmeshContainer", animationState.name);
		}
	}

	bool IsPlaying(AnimationState state)
	{
		if (!weaponTrailsEnabled)
		{
			// In manual mode a state still fading out counts as not playing.
			return _animation.IsPlaying(state.name);
		}

		return activeAnimations.Contains(state);
	}

	// Plays the animation of the given type
	protected void ChangeAnimation(AnimationType animationType)
	{
		ChangeAnimation(animationType, false);
	}

	// Plays the animation of the given type, queued or cross faded
	protected void ChangeAnimation(AnimationType animationType, bool queued)
	{
		AnimationState animationState = GetAnimationState(animationType);

		ChangeAnimation(animationState, animationType, queued);
	}

	// Plays the given animation state, queued or cross faded
	protected void ChangeAnimation(AnimationState state, AnimationType animationType, bool queued)
	{
		if (state == null)
		{
			DebugUtils.LogWarning("[" + gameObject.name + "]Trying to play non-existing animation: " + animationType.ToString());
			return;
		}

		// Every type change runs on the main layer 0.
		state.layer = 0;

		if (queued)
		{
			// A queued clip starts after the current one ends, and CurrentAnimationState is
			// switched only after the current state's length has passed.
			CrossFadeQueued(state, 0.1f);
			
			StartCoroutine("SC_ChangeCurrentAnimationQued", state);
		}
		else
		{
			// A direct change always restarts the clip from its beginning.
			state.normalizedTime = 0.0f;
			CrossFade(state, 0.1f);
			CurrentAnimationState = state;
		}

		currentAnimationType = animationType;
	}

	// Sets the current animation once the current one has finished
	IEnumerator SC_ChangeCurrentAnimationQued(AnimationState anim)
	{
		// Waits the current state's full length in seconds, without regard to how far it has
		// already played.
		yield return new WaitForSeconds(CurrentAnimationState.length);

		CurrentAnimationState = anim;
	}

	// Clears the sub meshes of the animation after a delay
	IEnumerator SC_ClearSubMeshes(string animeName, float deltaTime)
	{
		// With no delay the submeshes are cleared in the same frame.
		if (deltaTime > 0f)
			yield return new WaitForSeconds(deltaTime);

		if (character.IsVisibleNow)
			character.BroadcastMessage("ClearSubmeshContainer", animeName);
	}

	// Animation crossfade
	protected void CrossFade(AnimationState state, float fadeDuration)
	{
		if (!weaponTrailsEnabled)
		{
			_animation.CrossFade(state.name, fadeDuration);

			if (clearSubMeshesCoroutine != null)
			{
				StopCoroutine(clearSubMeshesCoroutine);
				clearSubMeshesCoroutine = null;
			}

			if (CurrentAnimationState != null)
			{
				// CurrentAnimationState still holds the outgoing clip here, because callers assign
				// the new one after CrossFade returns.
				clearSubMeshesCoroutine = StartCoroutine(SC_ClearSubMeshes(CurrentAnimationState.name, fadeDuration));
			}
		}
		else
		{
			int layer = state.layer;

			// A state that is already active on its layer is left as it is, so a repeated cross
			// fade doesn't restart it.
			for (int i = 0, imax = activeAnimations.size; i < imax; i++)
			{
				if (activeAnimations[i].layer == layer && activeAnimations[i] == state)
				{
					return;
				}
			}

			layerFadeDurations[layer] = fadeDuration;

			// A state still fading out is pulled back to active, and all active states on its
			// layer move to fading; its weight and time are kept, so it fades back in from where
			// it was.
			foreach (var current in fadingAnimations)
			{
				for (int j = 0; j < current.Value.size; j++)
				{
					if (state.name == current.Value[j].name)
					{
						current.Value.RemoveAt(j);

						for (int k = 0; k < activeAnimations.size; k++)
						{
							if (activeAnimations[k].layer == layer)
							{
								current.Value.Add(activeAnimations[k]);
								
								activeAnimations.RemoveAt(k);
								k--;
							}
						}

						activeAnimations.Add(state);
						return;
					}
				}
			}

			// Otherwise the first active state on the layer moves to fading.
			for (int l = 0, lmax = activeAnimations.size; l < lmax; l++)
			{
				if (activeAnimations[l].layer == layer)
				{
					if (!fadingAnimations.ContainsKey(layer))
					{
						fadingAnimations[layer] = new BetterList<AnimationState>();
					}

					fadingAnimations[layer].Add(activeAnimations[l]);
					
					activeAnimations.RemoveAt(l);
					
					break;
				}
			}

			// A direct cross fade discards clips queued on this layer.
			if (queuedAnimations.ContainsKey(layer))
			{
				queuedAnimations.Remove(layer);
			}

			// Starts from weight 0; with a 0.1 s fade and 0.033 s frames, UpdateActiveAnimations
			// reaches full weight after four frames.
			state.weight = 0f;

			state.time = layerTimes[layer] = 0f;

			state.enabled = true;

			activeAnimations.Add(state);
		}
	}

	// Queues the animation after the current one
	protected void CrossFadeQueued(AnimationState state, float fadeDuration)
	{
		if (!weaponTrailsEnabled)
		{
			// The state returned by CrossFadeQueued is the one that will play, so that is the one
			// rewound.
			AnimationState animationState = _animation.CrossFadeQueued(state.name, fadeDuration);

			animationState.normalizedTime = 0.0f;
		}
		else
		{
			int layer = state.layer;

			if (!queuedAnimations.ContainsKey(layer))
			{
				queuedAnimations[layer] = new Queue<QueuedAnimation>();
			}

			// The entry's time field holds the fade duration used when the clip is dequeued.
			queuedAnimations[layer].Enqueue(new QueuedAnimation()
			{
				animationState = state,
				time = fadeDuration
			});
		}
	}

	// Fade out animation
	protected void FadeOut (AnimationState state, float fadeDuration)
	{
		// Only a state active on its own layer is moved; a fading or inactive state is ignored.
		// The layer's fade duration is replaced, which also changes the rate of other states
		// fading on that layer.
		int layer = state.layer;

		for (int i = 0, imax = activeAnimations.size; i < imax; i++)
		{
			if (activeAnimations[i].layer == layer && activeAnimations[i] == state)
			{
				activeAnimations.RemoveAt(i);
				
				if (!fadingAnimations.ContainsKey(layer))
				{
					fadingAnimations[layer] = new BetterList<AnimationState>();
				}

				layerFadeDurations[layer] = fadeDuration;

				fadingAnimations[layer].Add(state);
				
				break;
			}
		}
	}

	// Occurs after and Update function has been called
	private void LateUpdate()
	{
		// While paused, nothing is sampled, so manual-mode clips freeze.
		if (GameController.IsGamePause())
			return;

		if (!weaponTrailsEnabled)
			return;

		if (gatherDeltaTimeAutomatically)
		{
			// E.g. a 0.2 s hitch is clamped to 0.066 s, so clips fall behind real time instead of
			// jumping.
			sampleDeltaTime = Mathf.Clamp(Time.deltaTime, 0f, 66f / 1000f);
		}

		SampleAnimations();
	}

	// Updates animation weight and time
	bool UpdateFadingAnimation(AnimationState state, float deltaTime)
	{
		// Weight falls by deltaTime over the fade duration, e.g. 0.003 / 0.1 = 0.03 per sub-step;
		// time keeps advancing, so the outgoing pose still moves while it fades.
		state.weight -= deltaTime / layerFadeDurations[state.layer];

		state.time += deltaTime * state.speed;

		if (state.weight <= 0.0f)
		{
			if (character.IsVisibleNow)
			{
				character.BroadcastMessage("ClearSubmeshContainer", state.name);
			}

			// Disabling the state takes it out of Unity's blend.
			state.enabled = false;

			return true;
		}

		return false;
	}

	// Updates all the active animations
	void UpdateActiveAnimations(float deltaTime)
	{
		AnimationState animationState;

		int num = 0; // layer

		for (int i = 0, imax = activeAnimations.size; i < imax; i++)
		{
			animationState = activeAnimations[i];
			num = animationState.layer;

			// Only non-looping clips hand over to a queued clip, and only once they reach
			// normalizedTime 1.
			if (animationState.wrapMode == WrapMode.Once || animationState.wrapMode == WrapMode.Clamp
					|| animationState.wrapMode == WrapMode.ClampForever)
			{
				if (animationState.normalizedTime >= 1.0f && queuedAnimations.ContainsKey(num) && queuedAnimations[num].Count > 0)
				{
					QueuedAnimation queuedAnimation = queuedAnimations[num].Dequeue();

					queuedAnimation.animationState.normalizedTime = 0.0f;

					CrossFade(queuedAnimation.animationState, queuedAnimation.time);

					if (queuedAnimations.ContainsKey(num) && queuedAnimations[num].Count == 0)
					{
						queuedAnimations.Remove(num);
					}

					// CrossFade removes this entry and appends the queued state, so the count
					// stays the same; i-- revisits this index, which now holds the next entry, and
					// the appended state is reached later in this same pass.
					i--;
					continue;
				}
			}

			// All active states on a layer take that layer's shared time.
			animationState.weight = Mathf.Clamp(animationState.weight + deltaTime / layerFadeDurations[num], 0f, 1f);

			layerTimes[num] += deltaTime * animationState.speed;
			animationState.time = layerTimes[num];
		}
	}

	/// <summary>
	/// Splits the frame window into sub-steps. Each step advances fading and active states, moves
	/// the transform to the interpolated pose, samples the Animation component and lets trails
	/// record a point. Afterwards the real pose is restored and becomes the start of the next
	/// window.
	/// </summary>
	void SampleAnimations()
	{
		if (IsAnyWeaponTrailActive())
		{
			stepTime = trailStepTime;
		}
		else
		{
			stepTime = sampleDeltaTime;
		}

		// A zero window, which a zero frame time produces, skips sampling entirely.
		if (sampleDeltaTime > 0f)
		{
			currentEulerAngles = transform.eulerAngles;

			currentPosition = transform.position;

			// E.g. a 0.033 s window with no leftover runs once at step 0.033, or about 11 times at
			// 0.003 s while a trail is active.
			while (accumulatedTime < sampleDeltaTime)
			{
				accumulatedTime += stepTime;

				foreach (var current in fadingAnimations)
				{
					for (int i = 0; i < current.Value.size; i++)
					{
						if (UpdateFadingAnimation(current.Value[i], stepTime))
						{
							current.Value.RemoveAt(i);
							i--;
						}
					}
				}

				UpdateActiveAnimations(stepTime);

				sampleProgress = accumulatedTime / sampleDeltaTime;

				transform.eulerAngles = new Vector3(
					Mathf.LerpAngle(previousEulerAngles.x, currentEulerAngles.x, sampleProgress),
					Mathf.LerpAngle(previousEulerAngles.y, currentEulerAngles.y, sampleProgress),
					Mathf.LerpAngle(previousEulerAngles.z, currentEulerAngles.z, sampleProgress)
				);

				transform.position = Vector3.Lerp(previousPosition, currentPosition, sampleProgress);

				_animation.Sample();

				for (int j = 0; j < weaponTrails.size; j++)
				{
					if (weaponTrails[j].time > 0f)
					{
						// The window began at roughly Time.time minus sampleDeltaTime, so each
						// point is stamped at its sub-step's moment within the frame.
						weaponTrails[j].Iterate(Time.time - sampleDeltaTime + accumulatedTime);
					}
					else
					{
						weaponTrails[j].ClearTrail();
					}
				}
			}

			// The overshoot, less than one step, shortens the next window's loop.
			accumulatedTime -= sampleDeltaTime;

			// Restores the real pose, which the interpolation had moved.
			transform.position = currentPosition;

			transform.eulerAngles = currentEulerAngles;

			previousPosition = currentPosition;

			previousEulerAngles = currentEulerAngles;

			for (int k = 0; k < weaponTrails.size; k++)
			{
				if (weaponTrails[k].time > 0f)
				{
					weaponTrails[k].UpdateTrail(Time.time, sampleDeltaTime);
				}
			}
		}
	}

	bool IsAnyWeaponTrailActive()
	{
		for (int i = 0, imax = weaponTrails.size; i < imax; i++)
		{
			if (weaponTrails[i].time > 0f)
			{
				return true;
			}
		}

		return false;
	}

	WeaponTrail FindWeaponTrail(string trailName)
	{
		for (int i = 0; i < weaponTrails.size; i++)
		{
			if (weaponTrails[i].name == trailName)
			{
				return weaponTrails[i];
			}
		}

		return null;
	}

	/// <summary>
	/// One trail per name: the first call instantiates the prefab, attaches it to the socket and
	/// keeps it for reuse; later calls restart the existing trail.
	/// </summary>
	public void StartWeaponTrail(WeaponTrailData trailData)
	{
		WeaponTrail weaponTrail = FindWeaponTrail(trailData.name);

		if (weaponTrail == null)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(trailData.trailPrefab);

			character.ObjectSocketSystem.attachObject(trailData.socket, gameObject);

			weaponTrail = gameObject.AddComponent<WeaponTrail>();

			weaponTrails.Add(weaponTrail);
		}

		weaponTrail.StartTrail(trailData);
	}

	public void StopWeaponTrail(WeaponTrailData trailData)
	{
		WeaponTrail weaponTrail = FindWeaponTrail(trailData.name);

		if (weaponTrail != null)
		{
			weaponTrail.FadeOut();
		}
	}

	public void ResetWeaponTrail(WeaponTrailData trailData)
	{
		WeaponTrail weaponTrail = FindWeaponTrail(trailData.name);

		if (weaponTrail != null)
		{
			weaponTrail.ResetTrail();
		}
	}

	public static void ResetPlayingAnimationsOnceCount()
	{
		// Only the static count is reset; each instance's countPlayingAnimationsOnce keeps its
		// value.
		playingAnimationsOnceCount = 0;
	}
}
