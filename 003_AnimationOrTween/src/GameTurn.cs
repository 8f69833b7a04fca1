/*
 * Records the actions of one turn and replays actions received from the server. Local actions are
 * pushed onto a stack with the newest on top; the stack drives undo and is read oldest first when
 * sending to the server. Received data becomes action objects in a queue, and each
 * ProcessNextQueuedAction call moves one onto the stack and executes it, so replayed actions can
 * be undone and sent like local ones.
 */
using System.Collections.Generic;
using System.Linq;

public class GameTurn
{
    /// <summary>
    /// Newest action on top; undo, the counts and the server export all read this stack.
    /// </summary>
    private Stack<GameAction> actionsStack = new Stack<GameAction>();
    /// <summary>
    /// Actions built from server data, waiting to be executed in arrival order.
    /// </summary>
    private Queue<GameAction> actionsQueueToProcess = new Queue<GameAction>();

    public void AddAction(GameAction aAction)
    {
        actionsStack.Push(aAction);
    }

    /// <summary>
    /// Pops and cancels the newest action; an empty stack does nothing.
    /// </summary>
    public void UndoLastAction()
    {
        if (actionsStack.Count > 0 && actionsStack.Peek() != null)
        {
            actionsStack.Pop().Cancel();
        }
    }

    /// <summary>
    /// After the swap the previously second action is on top. The guard requires an undoable
    /// action and at least two actions on the stack.
    /// </summary>
    public void SwapLastTwoActions()
    {
        if (UndoableActionsCount > 0 && actionsStack.Count > 1)
        {
            GameAction last = actionsStack.Pop();
            GameAction previous = actionsStack.Pop();
            actionsStack.Push(last);
            actionsStack.Push(previous);
        }
    }

    /// <summary>
    /// Returns the top entry as it is, without checking its type, or null when the stack is empty.
    /// </summary>
    public GameAction LastUndoableAction
    {
        get
        {
            if (actionsStack.Count == 0)
            {
                return null;
            }
            else
            {
                return actionsStack.Peek();
            }
        }
    }

    /// <summary>
    /// Copies the stack on every read and counts entries that are neither PerTurnAction nor
    /// ArtifactsDamagingAction, subclasses included.
    /// </summary>
    public int UndoableActionsCount
    {
        get
        {
            return actionsStack.ToList().FindAll(IsUndoableAction).Count;
        }
    }

    private bool IsUndoableAction(GameAction item)
    {
        return !(item is PerTurnAction) && !(item is ArtifactsDamagingAction);
    }

    public List<GameActionData> GetActionsDataForSendingToServer()
    {
        List<GameActionData> result = new List<GameActionData>();

        GameAction[] actionsArray = actionsStack.ToArray();
        // Stack.ToArray lists the newest first, so walking backwards sends the oldest first:
        // pushes A, B, C give [C, B, A] and a result of A, B, C. Actions with no data are left
        // out.
        for(int i = actionsArray.Length - 1; i >= 0; i--)
        {
            GameActionData data = actionsArray[i].GetActionData();
            if(data != null)
            {
                result.Add(data);
            }
        }
        return result;
    }

    public void InitializeActionsQueueFromReceivedData(List<GameActionData> receivedData)
    {
        // Clearing drops any actions from an earlier batch that were not yet processed.
        actionsQueueToProcess.Clear();

        for (int i = 0; i < receivedData.Count; i++)
        {
            GameAction action = null;
            // UIDs 1 to 4 choose the action type; any other UID is logged and skipped, and the
            // rest keep their order. Actions start with null arguments, which SetupActionFromData
            // then fills.
            switch (receivedData[i].UID)
            {
                case 1:
                    action = new ApplyUnitAbilitiesAction(null, null);
                    break;
                case 2:
                    action = new MoveCardToDeckAction(null);
                    break;
                case 3:
                    action = new UseCardAction(null, null);
                    break;
                case 4:
                    action = new ArtifactsDamagingAction();
                    break;
                default:
                    DebugUtils.LogError("Unknown action type: " + receivedData[i].UID);
                    break;
            }

            if (action != null)
            {
                action.SetupActionFromData(receivedData[i]);
                actionsQueueToProcess.Enqueue(action);
            }
        }
    }

    /// <summary>
    /// Returns SKUs oldest first; an extra card used twice gives its SKU twice.
    /// </summary>
    public List<string> GetExtraCardsSKUUsedInThisTurn()
    {
        List<string> result = new List<string>();

        GameAction[] actionsArray = actionsStack.ToArray();
        for (int i = actionsArray.Length - 1; i >= 0; i--)
        {
            if (actionsArray[i] is UseCardAction) {
                Card card = ((UseCardAction)actionsArray[i]).card;
                if (card.IsExtra)
                {
                    result.Add(ExtraCardsConfig.Instance.GetSKUByUID(card.GetUID()));
                }
            }
        }
        return result;
    }

    public bool IsCardExtraUsedInThisTurn(int anUID)
    {
        GameAction[] actionsArray = actionsStack.ToArray();
        for (int i = actionsArray.Length - 1; i >= 0; i--)
        {
            if (actionsArray[i] is UseCardAction)
            {
                Card card = ((UseCardAction)actionsArray[i]).card;
                if (card.IsExtra && card.uid == anUID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Unknown names map to 0.
    /// </summary>
    public static int GetActionUIDForServerString(string s)
    {
        if (s == "ApplyUnitAbilities")
            return 1;
        if (s == "MoveCardToDeck")
            return 2;
        if (s == "UseCard")
            return 3;
        if (s == "UndoAction")
            return GameActionData.UNDO_ACTION_UID;
		if (s == "SubmitMessage")
			return GameActionData.SUBMIT_MESSAGE_UID;
		if (s == "UnitInfoAction")
			return GameActionData.UNITINFO_ACTION_UID;
        return 0;
    }

	/// <summary>
	/// Checks every action in the stack, not just the last one.
	/// </summary>
	public bool WasArtifactDamage()
	{
		return actionsStack.ToList().Find(IsArtifactsDamagingAction) != null;
	}

	private static bool IsArtifactsDamagingAction (GameAction item) {
		return item is ArtifactsDamagingAction;
	}

    public bool ProcessNextQueuedAction()
    {
        if(actionsQueueToProcess.Count > 0)
        {
            GameAction action = actionsQueueToProcess.Dequeue();
            // The action is pushed before Execute, so it is on the stack while it runs and can be
            // undone later. Returning false on an empty queue lets callers loop until done.
            actionsStack.Push(action);
            action.Execute();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Cancels actions newest first until the stack is empty.
    /// </summary>
    public void UndoAll()
    {
        while(actionsStack.Count > 0)
        {
            UndoLastAction();
        }
    }
}
