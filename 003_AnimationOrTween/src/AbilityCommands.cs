using System;
using UnityEngine;
using System.Xml.Serialization;

/**
 * Этот тип комманд исполняется в момент когда комманда создается,
 * и имеет механизм вызова revert() для того чтоб отменить действие комманды.
 * Примером такой комманды может служить создание и уничтожения юнита.
 */

public class AddAbilityCommand:GameCommand
{
    public BaseUnit unit;
    public Ability ability;
    private Delegate callback;
    private Delegate revertCallback;

    /// <summary>
    /// Callback applies the ability and revertCallback undoes it; both must be set before Execute
    /// or Revert runs.
    /// </summary>
    public void SetValues(Callback<Ability> pCallback, Callback<Ability> pRevertCallback)
    {
        callback = pCallback;
        revertCallback = pRevertCallback;
    }

    protected override void ExecuteInternal(Callback pOnComplete)
    {
        ((Callback<Ability>)callback)(ability);
        pOnComplete();
    }

    protected override void RevertInternal(Callback pOnComplete)
    {
        ((Callback<Ability>)revertCallback)(ability);
        pOnComplete();
    }
}

public class RemoveAbilityCommand : GameCommand
{
    public BaseUnit unit;
    public Ability ability;
    private Delegate callback;
    private Delegate revertCallback;

    public void SetValues(Callback<Ability> pCallback, Callback<Ability> pRevertCallback)
    {
        callback = pCallback;
        revertCallback = pRevertCallback;
    }

    /// <summary>
    /// The pair is reversed here: executing a removal calls the undo delegate, and reverting calls
    /// the apply delegate. Both classes must keep this order.
    /// </summary>
    protected override void ExecuteInternal(Callback pOnComplete)
    {
        ((Callback<Ability>)revertCallback)(ability);//Важно соблюдать систему вызова
        pOnComplete();
    }

    protected override void RevertInternal(Callback pOnComplete)
    {
        ((Callback<Ability>)callback)(ability);
        pOnComplete();
    }
}
