using UnityEngine;
/// <summary>
/// This is a struct, so it is copied on assignment. Editing a copy leaves a queued element
/// unchanged. animationState defaults to null.
/// </summary>
public struct QueuedAnimation
{
	public AnimationState animationState;
	public float time;

	// The names CharacterAnimation queues and reads them by: the state and its fade duration.
	public AnimationState cd27fc937bfe4771a69ae4c5330045732 { get { return animationState; } set { animationState = value; } }
	public float cf7397e672954b5498c3a86a520695971 { get { return time; } set { time = value; } }
}
