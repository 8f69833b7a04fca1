using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base for a player action; records the commands it runs so that Cancel can undo them in reverse
/// order.
/// </summary>
public abstract class GameAction
{
    /// <summary>
    /// Time of the last finish or cancel; -1 means no interval is running.
    /// </summary>
    public static float DELETE_COMMAND_INTERVAL = -1;
    public const int UID = 0;

    /* Parameters */
    public Tile from;
    public Tile to;

    bool isExecuting = false;
    public bool executing { get { return isExecuting; }
        set
        {
            // Events fire only when the value changes, so setting the same value twice raises
            // nothing.
            if (isExecuting != value)
            {
                isExecuting = value;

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
                    if (onFinish != null)
                    {
                        onFinish(this);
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
        // Pushed before it runs, so a command that is still running gets undone too if the action
        // is cancelled.
        commands.Push(command);
        command.PerformActions();
    }

    public abstract void PerformActions();
    public abstract GameActionData PackData();
    public abstract void UpdateData(GameActionData data);

    public Callback<GameAction> onStart;
    public Callback<GameAction> onFinish;
    public Callback<GameAction> onCancel;
    public Callback<GameAction> onCanceled;

    public virtual void Cancel()
    {
        if (onCancel != null)
        {
            onCancel(this);
        }
        Messenger.Broadcast("OnActionCanceling");
        // Commands are popped last-in first-out, so they are undone in reverse order of execution.
        while(commands.Count>0)
        {
            commands.Pop().Cancel();
        }
        DELETE_COMMAND_INTERVAL = Time.time;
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
}
