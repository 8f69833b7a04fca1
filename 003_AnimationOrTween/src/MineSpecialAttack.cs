/*
 * Shows a mine while its attack animation plays, then hides it again and clears its removal
 * timing. Enter sets isVisibleForOpponent and calls Activate only when the mine's team is not
 * OwnTeam. Run reports success until ATTACK stops, then requests nextState. Leave clears the
 * visibility flag, zeroes removeDelay and removeTweenTime, and then sends OnTileChanged.
 */
using UnityEngine;

public class MineSpecialAttack : SpecialAttackState
{

    private BaseCharacter enemyUnit;
    private float explodeTime;

	#region Setter/Getter
	
	public override string GetName()
	{
		return ToString();
	}

	#endregion

	#region Interface implementation of IState

	public override void Enter(FiniteStateAutomaton fsaOwner) 
	{
        enemyUnit = ((BaseCharacter)fsaOwner.Owner);

	    enemyUnit.isVisibleForOpponent = true;
        // The owner must be a Mine when this branch runs, because the as-cast would otherwise
        // yield null.
        if (enemyUnit.team != GameController.Instance.OwnTeam)
        {
            ((enemyUnit as Mine)).Activate();
        }

        base.Enter(fsaOwner);
    }

	/// <summary>
	/// This only forwards to the base class.
	/// </summary>
	public override void FixedUpdate(FiniteStateAutomaton fsaOwner) 
	{
		base.FixedUpdate(fsaOwner);
	}
	
	public override StateResult Run(FiniteStateAutomaton fsaOwner) 
	{
        if (enemyUnit.animationController.IsPlaying(AnimationType.ATTACK))
        {
            return StateResult.success;
        }
        else
        {
            return new StateResult(StateResult.Code.RunNewState, nextState);
        }
    }
	
	public override void Leave (FiniteStateAutomaton fsaOwner)
    {
        base.Leave(fsaOwner);

        enemyUnit.isVisibleForOpponent = false;
	    // Both values are zeroed before OnTileChanged is sent, so any handler of that message sees
	    // them already at zero.
	    enemyUnit.removeDelay = 0.0f;
	    enemyUnit.removeTweenTime = 0.0f;
        enemyUnit.SendStaticMessage("OnTileChanged", enemyUnit);
        
    }

    public override void OnInterrupted(FiniteStateAutomaton fsaOwner)
    {
        base.OnInterrupted(fsaOwner);
    }
    #endregion
}
