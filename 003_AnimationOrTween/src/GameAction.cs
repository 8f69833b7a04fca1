/*
 * Base class for a game action. Execute sets executing, which fires onStart and an
 * OnActionExecuting broadcast, and then runs the subclass's ActionStartInternal. The action
 * finishes at once, or, if the subclass set isStarted, once a per-frame wait sees the flag clear.
 * Each step run through RunCommand is kept on a stack so that Cancel can undo them all, newest
 * first. Two static timestamps are shared by every action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class GameAction
{
    /// <summary>
    /// Set to Time.time when an action finishes or is cancelled, and set back to -1 by
    /// StartDeleteInterval and by the game reset.
    /// </summary>
    public static float DELETE_COMMAND_INTERVAL = -1;
    /// <summary>
    /// Time of the last action start, finish or cancel; idle units start resting some time after it.
    /// </summary>
    public static float TimeOfChange = -1;
    public const int UID = 0;

    /* Parameters */
    public Tile from;
    public Tile to;
    public Tile tile;
    public Tile tile2;

    /// <summary>
    /// Set by a subclass while its work runs past ActionStartInternal; the action finishes when it
    /// is cleared.
    /// </summary>
    protected bool isStarted;

    bool isExecuting = false;
    public bool executing { get { return isExecuting; }
        set
        {
            // Only a real change fires anything, so setting the same value twice raises no
            // duplicate callbacks or broadcasts.
            if (isExecuting != value)
            {
                isExecuting = value;
                TimeOfChange = Time.time;

                if (isExecuting)
                {
                    if (onStart != null)
                    {
                        onStart(this);
                    }
                    Messenger.Broadcast<GameAction>("OnActionExecuting", this);
                }
                else
                {
                    DELETE_COMMAND_INTERVAL = Time.time;
                    if (onExecuted != null)
                    {
                        onExecuted(this);
                    }
                    Messenger.Broadcast<GameAction>("OnActionExecuted", this);
                }
            }
        }
    }

    /* Commands */
    private Stack<GameCommand> commands = new Stack<GameCommand>();

    public void RunCommand(GameCommand command)
    {
        // Kept on the stack so that Cancel can pop it and undo it; the stack order makes undo run
        // newest first.
        commands.Push(command);
        command.Execute();
    }

    public abstract void ActionStartInternal();
    public abstract GameActionData GetActionData();
    public abstract void SetupActionFromData(GameActionData actionData);

    public virtual void ActionFinished()
    {
    }

    public Callback<GameAction> onStart;
    public Callback<GameAction> onExecuted;
    public Callback<GameAction> onCancel;
    public Callback<GameAction> onCanceled;

    public virtual void Cancel()
    {
        if (onCancel != null)
        {
            onCancel(this);
        }
        Messenger.Broadcast("OnActionCanceling");
        // Undoes every recorded command in the reverse order of running and leaves the stack
        // empty, so a second Cancel undoes nothing but still fires its callbacks and broadcasts.
        while(commands.Count>0)
        {
            commands.Pop().Undo();
        }
        DELETE_COMMAND_INTERVAL = Time.time;
        TimeOfChange = Time.time;
        if (onCanceled != null)
        {
            onCanceled(this);
        }
        Messenger.Broadcast("OnActionCanceled");
    }

    public static void StartDeleteInterval()
    {
        DELETE_COMMAND_INTERVAL = -1;
    }

    /// <summary>
    /// Starts the action: runs ActionStartInternal and finishes once isStarted is clear.
    /// </summary>
    public void Execute()
    {
        // Cleared first so that a value left from an earlier run cannot keep this run waiting.
        isStarted = false;
        executing = true;
        ActionStartInternal();
        if (isStarted)
        {
            // Runs on the controller's coroutine runner, so GameController.Instance must exist
            // while the action runs.
            GameController.Instance.StartCoroutine(WaitForFinish());
        }
        else
        {
            Finish();
        }
    }

    private IEnumerator WaitForFinish()
    {
        while (isStarted)
        {
            // Checks the flag once per frame.
            yield return null;
        }
        Finish();
    }

    private void Finish()
    {
        // Subclass cleanup runs before executing goes false, so it happens before onExecuted and
        // the OnActionExecuted broadcast.
        ActionFinished();
        executing = false;
    }

    public static void ResetSomeStaticsVariablesOnGameReset()
    {
        DELETE_COMMAND_INTERVAL = -1;
        TimeOfChange = -1;
    }
}
