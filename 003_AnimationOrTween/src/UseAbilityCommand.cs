using UnityEngine;

/// <summary>
/// Does nothing itself and completes at once in both directions.
/// </summary>
public class UseAbilityCommand : GameCommand
{
    protected override void ProcessDo(Callback callback)
    {
        callback();
    }

    protected override void ProcessUndo(Callback callback)
    {
        callback();
    }
}
