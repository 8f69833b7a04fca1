/*
 * Command that does nothing on run or revert except signal completion at once.
 */
using UnityEngine;

public class UseAbilityCommand : GameCommand
{
    protected override void ExecuteInternal(Callback callback)
    {
        callback();
    }

    protected override void RevertInternal(Callback callback)
    {
        callback();
    }
}
