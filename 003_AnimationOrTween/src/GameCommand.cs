using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base class for commands that run and undo asynchronously. Subclasses must call the given
/// callback when they finish, or State stays Running.
/// </summary>
public abstract class GameCommand
{
    public Callback<GameCommand> commandFinished;
    public bool canBeUndone = true;
    protected Stack<GameCommand> nextCommands = new Stack<GameCommand>(0);
    private GameCommandState state = GameCommandState.Idle;
    public GameCommandState State
    {
        get { return state; }
        protected set
        {
            if (value != state)
            {
                state = value;
            }
        }
    }
    public void Execute()
    {
        State = GameCommandState.Running;
        InternalExecute(InternalCommandFinished);
    }
    public void Undo()
    {
        State = GameCommandState.Running;
        InternalUndo(InternalCommandUndone);
    }
    private void InternalCommandFinished()
    {
        // Execute ends in Finished but Undo ends in Idle. Both report through the same
        // commandFinished callback, so listeners must check State.
        State = GameCommandState.Finished;
        if (commandFinished != null)
            commandFinished(this);
    }
    private void InternalCommandUndone()
    {
        State = GameCommandState.Idle;
        if (commandFinished != null)
            commandFinished(this);
    }
    protected abstract void InternalExecute(Callback callback);
    protected abstract void InternalUndo(Callback callback);
}
