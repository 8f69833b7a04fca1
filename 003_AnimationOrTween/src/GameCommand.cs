/*
 * Base for game commands. Execute and Undo mark the command Running and hand a private completion
 * callback to the subclass's ExecuteInternal or RevertInternal. When the subclass invokes that
 * callback, the state becomes Finished after execution or Idle after undo, and commandFinished is
 * raised either way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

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
    /// <summary>
    /// Subclasses must invoke the given callback when their work ends; otherwise State stays
    /// Running and commandFinished never fires.
    /// </summary>
    public void Execute()
    {
        State = GameCommandState.Running;
        ExecuteInternal(InternalCommandFinished);
    }
    public void Undo()
    {
        State = GameCommandState.Running;
        RevertInternal(InternalCommandUndone);
    }
    private void InternalCommandFinished()
    {
        State = GameCommandState.Finished;
        // The same commandFinished handler serves both Execute and Undo, so a listener tells them
        // apart by State: Finished or Idle.
        if (commandFinished != null)
            commandFinished(this);
    }
    private void InternalCommandUndone()
    {
        State = GameCommandState.Idle;
        if (commandFinished != null)
            commandFinished(this);
    }
    protected abstract void ExecuteInternal(Callback callback);
    protected abstract void RevertInternal(Callback callback);
}
