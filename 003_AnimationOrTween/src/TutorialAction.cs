using System;
using System.Collections;
using UnityEngine;

public class TutorialAction : GameActionData
{
    public int UnitId;
    public int Turn;
    public TutorialMessage[] PreMessages;               // 回合开始前
    public TutorialMessage[] UnitPreMessages;   // 单位执行前提示
    public TutorialMessage[] PostMessages;              // 回合结束后

    /// <summary>How many times the player has started this action.</summary>
    public int nbActionUse;
    /// <summary>False: the scripted step is skipped (its action is not possible in this state).</summary>
    public bool canBeDone = true;
    /// <summary>UID of a UI action the step waits for (e.g. UNITINFO_ACTION_UID), 0 for none.</summary>
    public int actionUIDWaiting;

    /// <summary>The player's action for this step has started: its messages are shown.</summary>
    public void ExecuteUIMessages(GameAction action)
    {
        ExecuteUIMessages();
    }

    public void ExecuteUIMessages()
    {
        TutorialAI.Instance.ShowMessages(UnitPreMessages);
    }

    public void HandleActionCompleted(GameAction action)
    {
        HandleActionCompleted();
    }

    public void HandleActionCompleted()
    {
        TutorialAI.Instance.ShowMessages(PostMessages);
    }

    /// <summary>A cancelled action does not count as a use of the step.</summary>
    public void HandleActionCanceled(GameAction action)
    {
        nbActionUse -= 1;
    }

    bool isInTurn;
    public bool IsInTurn
    {
        get { return isInTurn; }
        private set { isInTurn = value; }
    }

    public TutorialAction()
    {
        IsInTurn = false;
    }

    public TutorialAction(Hashtable table) : base(table)
    {
        IsInTurn = false;
    }

    /// <summary>
    /// True while the unit id is 0, a turn is in progress, or Turn is below UnitId.
    /// </summary>
    public bool IsDelay
    {
        get { return (UnitId == 0 || IsInTurn || Turn < UnitId); }
    }

    public void JudgePreMessages()
    {
        JudgePreMessages(null);
    }

    /// <summary>
    /// The action argument is ignored; this only marks the turn as started.
    /// </summary>
    public void JudgePreMessages(GameAction action)
    {
        IsInTurn = true;
    }

    public void JudgeUnitPreMessages()
    {
        JudgeUnitPreMessages(null);
    }

    public void JudgeUnitPreMessages(GameAction action)
    {
        TutorialAI.Instance.ShowMessages(UnitPreMessages);
    }

    public void JudgePostMessages()
    {
        JudgePostMessages(null);
    }

    /// <summary>
    /// The action argument is ignored; this only marks the turn as finished.
    /// </summary>
    public void JudgePostMessages(GameAction action)
    {
        IsInTurn = false;
    }

    /// <summary>
    /// Runs the unit step, then the post step, so IsInTurn ends false.
    /// </summary>
    public void JudgeMessages()
    {
        JudgeUnitPreMessages();
        JudgePostMessages();
    }

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        // Keys that are absent leave the matching field unchanged; the cast expects the parsed
        // value to be a boxed int.
        if (json.Contains("ul")) { UnitId = (int)json["ul"]; }
        if (json.Contains("tam")) { PreMessages = ((ArrayList)json["tam"]).toArray<TutorialMessage>(); }
        if (json.Contains("taum")) { UnitPreMessages = ((ArrayList)json["taum"]).toArray<TutorialMessage>(); }
        if (json.Contains("tapm")) { PostMessages = ((ArrayList)json["tapm"]).toArray<TutorialMessage>(); }
        if (json.Contains("canBeDone")) { canBeDone = (bool)json["canBeDone"]; }
        if (json.Contains("actionUIDWaiting")) { actionUIDWaiting = (int)json["actionUIDWaiting"]; }
    }

    /// <summary>
    /// Writes every key even when a message array is null, using the same short keys FromJson
    /// reads.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        base.ToJsonObject(json);
        json["ul"] = UnitId;
        json["tam"] = PreMessages;
        json["taum"] = UnitPreMessages;
        json["tapm"] = PostMessages;
        json["canBeDone"] = canBeDone;
        json["actionUIDWaiting"] = actionUIDWaiting;
    }
}
