/*
 * DisableAfterReverse is -1, DoNotDisable 0, DisableAfterForward 1, following Direction's signs.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
