/*
 * Runs a fixed behavior tree for one agent, one step per Tick call. The root is a sequence of four
 * parts: ResetTargetAttacker; then IsTargetDefined or else DefineTarget; then IsAttackerDefined or
 * else DefineAttacker; then the first of three options that works (attack, reset after
 * IsTargetAlive fails, or ApproachTarget). Composite nodes keep their child index in fields
 * between calls, so a Running child resumes on the next Tick and a finished child hands over to
 * its sibling one Tick later. Leaves reach game code through the sender's TickAgent and
 * ResetAgent, which use the init, tick and reset delegates stored per action ID or fall back to
 * the agent. A Reset that arrives during a Tick is deferred until that Tick ends.
 */
using System;
using Behave.Runtime;

/// [DocBeg]
/// -----------------------------------------------------------------------------
/// Behave Tree class implementation.
/// -----------------------------------------------------------------------------
/// 
public class BTEnemyBehaveLibraryT0 : Behave.Runtime.Tree
{
    /// -------------------------------------------------------------------------
    /// Private Members
    /// -------------------------------------------------------------------------
    /// 
    private int        activeComponent = -1;
    /// <summary>
    /// Action ID of the TickAgent or ResetAgent call in progress. Each of those calls puts it back
    /// to -1 before returning, so it reads -1 between calls.
    /// </summary>
    private int        activeID = -1;
    /// <summary>
    /// Float argument of the current TickAgent or ResetAgent call; TickAgent sets it back to 0 when
    /// it ends.
    /// </summary>
    private float      activeFloatParameter;
    /// <summary>
    /// String argument of the current TickAgent or ResetAgent call; TickAgent sets it back to empty
    /// when it ends.
    /// </summary>
    private string     activeStringParameter = string.Empty;
    /// <summary>
    /// Backing value for ActiveContext, kept as the library's ContextType and exposed as an int.
    /// Reset returns it to Unknown.
    /// </summary>
    private BLEnemyBehaveLibrary.ContextType activeContext = BLEnemyBehaveLibrary.ContextType.Unknown;
    /// <summary>
    /// Agent passed to Tick or Reset, held only for that call and nulled before it returns.
    /// ActiveAgent is therefore null between calls.
    /// </summary>
    private Behave.Runtime.IAgent    activeAgent;
    /// <summary>
    /// User data passed to Tick or Reset. Like activeAgent, it is cleared before those calls
    /// return.
    /// </summary>
    private object     activeData;
    /// <summary>
    /// SetActiveComponent clears this every time a node is entered.
    /// </summary>
    private Behave.Runtime.Tree      activeReferenceTree;
    /// <summary>
    /// Each action leaf writes this through the sender's LastTickedAction setter after every tick.
    /// Reset returns it to Unknown.
    /// </summary>
    private BLEnemyBehaveLibrary.ActionType   lastTickedAction      = BLEnemyBehaveLibrary.ActionType.Unknown;
    private BLEnemyBehaveLibrary.DecoratorType lastTickedDecorator = BLEnemyBehaveLibrary.DecoratorType.Unknown;
    /// <summary>
    /// Time read from Behave.Runtime.Resources.Time at the start of each Tick.
    /// </summary>
    private float      lastTickTime;
    /// <summary>
    /// Written by both the LastTickedAction and LastTickedDecorator setters, so it holds the
    /// integer value of whichever was set last.
    /// </summary>
    private int        lastTicked = 0;
    /// <summary>
    /// True only while Tick is running the tree. Reset checks it so that it can defer itself.
    /// </summary>
    private bool       tickActive;
    /// <summary>
    /// Set by a Reset that arrives during a tick. Tick checks it once the tree returns and then
    /// runs the deferred reset.
    /// </summary>
    private bool       resetRequest;
    /// <summary>
    /// Init flag of the latest TickAgent call, exposed through TickInit.
    /// </summary>
    private bool       init;
    
    /// <summary>
    /// Init forwards (AIF) let game code veto an action. On an init tick, a Failure from the
    /// delegate makes TickAgent fail the action without calling its tick forward. This pair serves
    /// the IsTargetDefined slot, which is used by node 4.
    /// </summary>
    private Behave.Runtime.TickForward AIFIsTargetDefined; 
    /// <summary>
    /// Tick forwards (ATF) produce an action's result when set. When null, TickAgent falls back to
    /// the sender's active agent Tick.
    /// </summary>
    private Behave.Runtime.TickForward ATFIsTargetDefined; 
    /// <summary>
    /// DefineTarget slot, used by node 5.
    /// </summary>
    private Behave.Runtime.TickForward AIFDefineTarget; 
    private Behave.Runtime.TickForward ATFDefineTarget; 
    /// <summary>
    /// IsAttackerDefined slot, used by node 6.
    /// </summary>
    private Behave.Runtime.TickForward AIFIsAttackerDefined; 
    private Behave.Runtime.TickForward ATFIsAttackerDefined; 
    /// <summary>
    /// DefineAttacker slot, used by node 7.
    /// </summary>
    private Behave.Runtime.TickForward AIFDefineAttacker; 
    private Behave.Runtime.TickForward ATFDefineAttacker; 
    /// <summary>
    /// AttackTarget slot, used by node 8 at the end of the attack sequence.
    /// </summary>
    private Behave.Runtime.TickForward AIFAttackTarget; 
    private Behave.Runtime.TickForward ATFAttackTarget; 
    /// <summary>
    /// ResetTargetAttacker slot. Two nodes share it: node 16, which opens each root pass, and node
    /// 9, inside Tick14.
    /// </summary>
    private Behave.Runtime.TickForward AIFResetTargetAttacker; 
    private Behave.Runtime.TickForward ATFResetTargetAttacker; 
    /// <summary>
    /// TargetInAttackRange slot, used by node 10.
    /// </summary>
    private Behave.Runtime.TickForward AIFTargetInAttackRange; 
    private Behave.Runtime.TickForward ATFTargetInAttackRange; 
    /// <summary>
    /// ApproachTarget slot, used by node 11.
    /// </summary>
    private Behave.Runtime.TickForward AIFApproachTarget; 
    private Behave.Runtime.TickForward ATFApproachTarget; 
    /// <summary>
    /// IsTargetAttackable slot, used by node 13.
    /// </summary>
    private Behave.Runtime.TickForward AIFIsTargetAttackable; 
    private Behave.Runtime.TickForward ATFIsTargetAttackable; 
    /// <summary>
    /// IsTargetAlive slot, used by node 15, whose result is inverted.
    /// </summary>
    private Behave.Runtime.TickForward AIFIsTargetAlive; 
    private Behave.Runtime.TickForward ATFIsTargetAlive; 
    /// <summary>
    /// Reset forwards (ARF) replace the agent's own Reset for their action ID when ResetAgent runs.
    /// When null, ResetAgent calls the active agent's Reset instead.
    /// </summary>
    private Behave.Runtime.ResetForward ARFIsTargetDefined; 
    private Behave.Runtime.ResetForward ARFDefineTarget; 
    private Behave.Runtime.ResetForward ARFIsAttackerDefined; 
    private Behave.Runtime.ResetForward ARFDefineAttacker; 
    private Behave.Runtime.ResetForward ARFAttackTarget; 
    private Behave.Runtime.ResetForward ARFResetTargetAttacker; 
    private Behave.Runtime.ResetForward ARFTargetInAttackRange; 
    private Behave.Runtime.ResetForward ARFApproachTarget; 
    private Behave.Runtime.ResetForward ARFIsTargetAttackable; 
    private Behave.Runtime.ResetForward ARFIsTargetAlive; 

    /// -- Children Data Members ---
    /// 
    private int        idx0;
    /// <summary>
    /// Each rstN flag is set when node N is ticked and cleared when ResetN runs. A reset therefore
    /// reaches only nodes that ran since their last reset, and ResetAgent is never called for an
    /// action that did not start. idx0 chooses the root's next child.
    /// </summary>
    private bool       rst0;
    /// <summary>
    /// Child that Tick1 ticks next: 0 for IsTargetDefined (node 4), 1 for DefineTarget (node 5).
    /// </summary>
    private int        idx1;
    private bool       rst1;
    /// <summary>
    /// Child that Tick2 ticks next: 0 for IsAttackerDefined (node 6), 1 for DefineAttacker (node
    /// 7).
    /// </summary>
    private int        idx2;
    private bool       rst2;
    /// <summary>
    /// Option that Tick3 tries next: 0 for the attack sequence Tick12, 1 for Tick14, 2 for
    /// ApproachTarget (node 11).
    /// </summary>
    private int        idx3;
    private bool       rst3;
    /// <summary>
    /// Nodes 4 to 11, 13, 15 and 16 are action leaves. They keep no index, only an rst flag and an
    /// init flag.
    /// </summary>
    private bool       rst4;
    private bool       rst5;
    private bool       rst6;
    private bool       rst7;
    private bool       rst8;
    private bool       rst9;
    private bool       rst10;
    private bool       rst11;
    /// <summary>
    /// Step of Tick12 that runs next: 0 IsTargetAttackable, 1 TargetInAttackRange, 2 AttackTarget.
    /// </summary>
    private int        idx12;
    private bool       rst12;
    private bool       rst13;
    /// <summary>
    /// Step of Tick14 that runs next: 0 the inverted IsTargetAlive (node 15), 1 ResetTargetAttacker
    /// (node 9).
    /// </summary>
    private int        idx14;
    private bool       rst14;
    private bool       rst15;
    private bool       rst16;
    /// <summary>
    /// Each initN flag is the init argument for leaf N. It starts true, is false while the action
    /// keeps returning Running, and becomes true again once the action finishes or is reset, so
    /// only the first tick of each run carries init.
    /// </summary>
    private bool       init4 = true;
    private bool       init5 = true;
    private bool       init6 = true;
    private bool       init7 = true;
    private bool       init8 = true;
    private bool       init9 = true;
    private bool       init10 = true;
    private bool       init11 = true;
    private bool       init13 = true;
    private bool       init15 = true;
    /// <summary>
    /// Node 16 has its own flag even though node 9 runs the same action. A run of one therefore
    /// does not change the init state of the other.
    /// </summary>
    private bool       init16 = true;

    
    /// -------------------------------------------------------------------------
    /// Constructor/Destructor.
    /// -------------------------------------------------------------------------
    /// 
    /// <summary> Initializes the tree state for the agent and optionally binds
    /// forward functions found on the agent. </summary>
    /// 
    internal BTEnemyBehaveLibraryT0(Behave.Runtime.IAgent agent, bool reflectAgent)
        : base()
    {

        /// >> Init Non-Serialized Members  ---
        /// 
        activeComponent         = -1;
        activeID                = -1;
        activeStringParameter   = string.Empty;
        activeContext           = BLEnemyBehaveLibrary.ContextType.Unknown;
        lastTickedAction        = BLEnemyBehaveLibrary.ActionType.Unknown;
        lastTickedDecorator     = BLEnemyBehaveLibrary.DecoratorType.Unknown;
        init4 = true;
        init5 = true;
        init6 = true;
        init7 = true;
        init8 = true;
        init9 = true;
        init10 = true;
        init11 = true;
        init13 = true;
        init15 = true;
        init16 = true;

        // Core.Init runs before base.Init(agent) binds the agent. The default constructor below
        // runs Core.Init only.
        Behave.Runtime.Core.Init();

        /// >> Construct Base Class  ---
        /// 
        base.Init(agent);

        /// >> Bind and cache tick and reset forward functions.  ---
        /// 
        if (reflectAgent)
        {
            // With reflectAgent false no forward is set here, so every action uses the agent's own
            // Tick and Reset. Forwards can still be set later with SetInitForward, SetTickForward
            // and SetResetForward.
            ReflectForwards(agent);
        }

    }

    /// <summary> Constructor override. </summary>
    internal BTEnemyBehaveLibraryT0(Behave.Runtime.IAgent agent)
        : this(agent, true) {}
    /// <summary> Default constructor. </summary>
    internal BTEnemyBehaveLibraryT0() 
        : base()
    {
        // No agent is bound and no forwards are reflected here. The field initializers supply the
        // start state.
        Behave.Runtime.Core.Init();

    }

    /// -------------------------------------------------------------------------
    /// Public interface/properties.
    /// -------------------------------------------------------------------------
    /// 

    /// Descriptions ---
    /// 
    public override System.Type LibraryActions
    { get { return typeof(BLEnemyBehaveLibrary.ActionType); }
    }
    public override bool TickActive
    {
        // True only between the start and the end of Tick. Reset reads the same field to decide
        // whether to defer.
        get { return tickActive; }
    }
    public override int ActiveContext
    {
        // Casts between the runtime's int and the library's ContextType. The composite nodes write
        // 0 to 3 through the sender's setter as they are entered.
        get { return (int)activeContext; }
        set { activeContext = (BLEnemyBehaveLibrary.ContextType)value; }
    }
    /// <summary>  Returns behave tree execution frequency in Hz 
    /// </summary>
    public override float Frequency
    { get { return 1.0f; } }
    public override int ActiveID
    {
        // Reads -1 except during a TickAgent or ResetAgent call.
        get { return activeID; }
    }
    public override string ActiveStringParameter
    {
        get { return activeStringParameter; }
    }
    public override float ActiveFloatParameter
    {
        get { return activeFloatParameter; }
    }
    public override Behave.Runtime.IAgent ActiveAgent
    {
        // Non-null only while Tick or Reset runs. When the sender is this tree, TickAgent and
        // ResetAgent reach the agent through this property.
        get { return activeAgent; }
    }
    public override object ActiveData
    {
        // Non-null only while Tick or Reset runs, and only if the caller passed data.
        get { return activeData; }
    }
    public override int LastTicked
    {
        // Integer of the action or decorator set last through the two setters below.
        get { return lastTicked; }
    }
    public override int LastTickedAction
    {
        get
        {
            return (int)lastTickedAction;
        }
        set
        {
            // lastTicked is written as well, so LastTicked follows whichever of this setter and
            // LastTickedDecorator ran last.
            lastTickedAction = (BLEnemyBehaveLibrary.ActionType)value;
            lastTicked = (int)lastTickedAction;
        }
    }
    public override int LastTickedDecorator
    {
        get
        {
            return (int)lastTickedDecorator;
        }
        set
        {
            // Overwrites lastTicked in the same way as the action setter.
            lastTickedDecorator = (BLEnemyBehaveLibrary.DecoratorType)value;
            lastTicked = (int)lastTickedDecorator;
        }
    }
    public override float LastTickTime
    {
        // Time at which the most recent Tick started.
        get { return lastTickTime; }
    }
    public override string Name
    {
        get { return "ChallengeEnemyAI"; }
    }
    public override string ToString()
    {
        return Name;
    }

    /// -- Behavior ---
    /// 
    public override int ActiveComponent
    {
        // Number of the node entered most recently, from 0 for the root to 16; -1 before the first
        // tick. Within a tick it ends on the deepest node reached.
        get { return activeComponent; }
    }
    public override bool TickInit
    {
        // Returns the init flag of the latest TickAgent call. Unlike activeID, it is not cleared
        // when that call ends.
        get { return init; }
    }
    public override Behave.Runtime.Tree ActiveReferenceTree
    {
        get { return activeReferenceTree; }
    }

    public override int DataSize
    {
        get { return 113; }
    }


    /// -- Debug ---
    /// 
    public override bool DebugAvailable
    {
        // Always false, so this tree offers no debug data.
        get { return false; }
    }
    public override byte[] AssetData
    {
        get
        {
            // No asset data is provided, so callers always get null.
            return null;
        }
    }

    /// -- Plug ---
    /// 
    public override bool Plugged
    {
        get
        {
            // Always reports true. The setter discards any value given to it.
            return true;
        }
        set
        {
        }
    }


    /// -------------------------------------------------------------------------
    /// Root and Children Execution Interface.
    /// -------------------------------------------------------------------------
    /// 
    private void SetActiveComponent(int id)
    {
        // Every node calls this before doing anything else, so ActiveComponent tracks the latest
        // node entered. Each call also drops any reference tree.
        activeComponent = id;
        activeReferenceTree = null;
    }
    /// ._______________________________________________________________________
    /// | <summary> Root tick execution function. Always returns a behave tree 
    /// | execution state. </summary>
    /// 
    /// <param name="agent"> Agent instance that tree logics are implemented 
    /// | for. The agent represent the game entity that the tree and tree logics
    /// | run for. </param>
    /// <param name="sender"> Tree that assert execution for this tick </param>
    /// ---- Additional Inputs ---
    /// <param name="data"> Pointer to user data. </param>
    /// 
    public override Behave.Runtime.BehaveResult Tick(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
    {
        // Set before the tree runs, so a Reset called from inside an action only records a request
        // instead of resetting nodes that are still being evaluated.
        tickActive = true;

        /// ---- Cache call arguments and tick inputs  -------------------------
        /// 
        activeAgent         = agent;
        // Agent and data stay cached for the whole tree walk, so forwards can read them through
        // ActiveAgent and ActiveData.
        activeData          = data;
        // Recorded once per Tick, before any node runs, so every forward in this tick sees the
        // same LastTickTime.
        lastTickTime        = Behave.Runtime.Resources.Time;

        /// Execute tree and cache result  --------------------------------------
        /// 
        Behave.Runtime.BehaveResult result  = Tick0(sender);

        // Agent and data are held only for this call. Clearing tickActive here lets the deferred
        // Reset below run instead of deferring itself again.
        activeData              = null;
        activeAgent             = null;
        tickActive              = false;

        /// Reset tree logics by request  --------------------------------------
        /// 
        if (resetRequest)
        {
            // Runs the reset requested during the tick with this call's agent, sender and data.
            // Because tickActive is now false, Reset clears resetRequest and performs the reset.
            // The result computed before the reset is still returned.
            Reset(agent, sender, data);
        }

        return result;
    }

    /// ._______________________________________________________________________
    /// | <summary> Root reset execution function. </summary>
    /// 
    public override void Reset(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
    {
        // A Reset made while Tick is running only records the request. Tick carries it out after
        // the tree returns.
        if (tickActive)
        {
            resetRequest = true;
            return;
        }

        // Clearing the request first means a deferred reset runs only once.
        resetRequest = false;

        /// ---- Cache call arguments ------------------------------------------
        /// 
        activeAgent             = agent;
        // Cached so that forwards called through ResetAgent during Reset0 can see the agent and
        // data.
        activeData              = data;

        /// Reset tree ----------------------------------------------------------
        /// 
        Reset0(sender);

        /// Clear context -------------------------------------------------------
        /// 
        activeData              = null;
        // Agent and data are released after the reset, as Tick does.
        activeAgent             = null;

        /// Reset initial state -------------------------------------------------
        /// 
        lastTickedAction        = BLEnemyBehaveLibrary.ActionType.Unknown;
        // The last ticked action, last ticked decorator and context return to Unknown. lastTicked
        // keeps its value.
        lastTickedDecorator     = BLEnemyBehaveLibrary.DecoratorType.Unknown;
        activeContext           = BLEnemyBehaveLibrary.ContextType.Unknown;
    }

    /// ._______________________________________________________________________
    /// | <summary> Agent tick execution function. Always returns a behave tree 
    /// | execution state. </summary>
    /// 
    public override Behave.Runtime.BehaveResult TickAgent(int id, bool init, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
    {
        /// Cache persistent tick interface data ------
        Behave.Runtime.BehaveResult result = Behave.Runtime.BehaveResult.Success;
        // activeID, init and the parameters are visible through the properties only for the length
        // of this call.
        activeID                = id;
        // The parameter shadows the field, so this.init is needed to store the flag for TickInit.
        this.init               = init;
        activeStringParameter   = stringParameter;
        activeFloatParameter    = floatParameter;

        // Every case handles one action the same way. On an init tick, a registered init forward
        // can veto the action by returning Failure. Otherwise the registered tick forward gives
        // the result, and without one the sender's active agent ticks itself.
        switch (id)
        {
            case 1: /* IsTargetDefined */
            
                // An init forward that returns Success or Running does not end the call; control
                // goes on to the tick forward, whose result is returned. For example, with init
                // true, AIFIsTargetDefined returning Running and ATFIsTargetDefined returning
                // Success, the call returns Success. On later ticks of the same run (init false)
                // the init forward is not called.
                if (                         
                    init
                    && AIFIsTargetDefined != null && AIFIsTargetDefined(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFIsTargetDefined != null
                )
                result = ATFIsTargetDefined(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            // DefineTarget is ticked by node 5, the second option of Tick1, after IsTargetDefined
            // has failed.
            case 2: /* DefineTarget */
            
                if (                         
                    init
                    && AIFDefineTarget != null && AIFDefineTarget(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFDefineTarget != null
                )
                result = ATFDefineTarget(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            // IsAttackerDefined is ticked by node 6, the first option of Tick2.
            case 3: /* IsAttackerDefined */
            
                if (                         
                    init
                    && AIFIsAttackerDefined != null && AIFIsAttackerDefined(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFIsAttackerDefined != null
                )
                result = ATFIsAttackerDefined(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            // DefineAttacker is ticked by node 7, which Tick2 tries after IsAttackerDefined fails.
            case 4: /* DefineAttacker */
            
                if (                         
                    init
                    && AIFDefineAttacker != null && AIFDefineAttacker(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFDefineAttacker != null
                )
                result = ATFDefineAttacker(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            // AttackTarget is ticked by node 8, the last step of the Tick12 sequence.
            case 5: /* AttackTarget */
            
                if (                         
                    init
                    && AIFAttackTarget != null && AIFAttackTarget(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFAttackTarget != null
                )
                result = ATFAttackTarget(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            // ResetTargetAttacker is ticked by two nodes, node 16 and node 9, and both pass
            // through this same case and the same forwards.
            case 6: /* ResetTargetAttacker */
            
                if (                         
                    init
                    && AIFResetTargetAttacker != null && AIFResetTargetAttacker(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFResetTargetAttacker != null
                )
                result = ATFResetTargetAttacker(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            // TargetInAttackRange is ticked by node 10, the middle step of Tick12.
            case 7: /* TargetInAttackRange */
            
                if (                         
                    init
                    && AIFTargetInAttackRange != null && AIFTargetInAttackRange(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFTargetInAttackRange != null
                )
                result = ATFTargetInAttackRange(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            // ApproachTarget is ticked by node 11, the last option of Tick3.
            case 8: /* ApproachTarget */
            
                if (                         
                    init
                    && AIFApproachTarget != null && AIFApproachTarget(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFApproachTarget != null
                )
                result = ATFApproachTarget(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            // IsTargetAttackable is ticked by node 13, the first step of Tick12.
            case 9: /* IsTargetAttackable */

                if (                         
                    init
                    && AIFIsTargetAttackable != null && AIFIsTargetAttackable(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFIsTargetAttackable != null
                )
                result = ATFIsTargetAttackable(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            // IsTargetAlive is ticked by node 15. Its caller inverts the result returned here.
            case 10: /* IsTargetAlive */
            
                if (                         
                    init
                    && AIFIsTargetAlive != null && AIFIsTargetAlive(sender) == BehaveResult.Failure
                ) result = BehaveResult.Failure;

                else if
                (
                    ATFIsTargetAlive != null
                )
                result = ATFIsTargetAlive(sender);

                else
                result = sender.ActiveAgent.Tick(sender);

                break;

            default:
            {
                // An ID outside the ten known cases is logged and reported as Failure, which makes
                // the calling node fail.
                Behave.Runtime.Resources.LogError("Tree evaluation error: Invalid ID: " + id);
                result = Behave.Runtime.BehaveResult.Failure;
            break;
            }
        }

        /// Reset local cached tick interface data ------
        /// 
        activeID                = -1;
        // Clearing these after the switch stops the properties from reporting a call that has
        // ended. The init field keeps its value.
        activeStringParameter   = string.Empty;
        activeFloatParameter    = 0.0f;
        return result;
    }


    /// ._______________________________________________________________________
    /// | <summary> Agent reset execution function. </summary>
    /// 
    public override void ResetAgent(int id, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
    {
        /// Cache persistent tick interface data ------
        activeID                = id;
        activeStringParameter   = stringParameter;
        activeFloatParameter    = floatParameter;

        // For a known ID with a registered reset forward, only that forward runs and the method
        // returns early. A known ID without one, and any unknown ID, reach the agent's own Reset
        // after the switch.
        switch (id)
        {
            case 1: /* IsTargetDefined */
                if (null != ARFIsTargetDefined) 
                {
                ARFIsTargetDefined(sender); 
                // The early return skips the shared cleanup at the end of the method, so activeID
                // is cleared here.
                activeID = -1; // Override reset
                return;
                }
                break;

            case 2: /* DefineTarget */
                if (null != ARFDefineTarget) 
                {
                ARFDefineTarget(sender); 
                // Same early return as above, for DefineTarget.
                activeID = -1; // Override reset
                return;
                }
                break;

            case 3: /* IsAttackerDefined */
                if (null != ARFIsAttackerDefined) 
                {
                ARFIsAttackerDefined(sender); 
                activeID = -1; // Override reset
                return;
                }
                break;

            case 4: /* DefineAttacker */
                if (null != ARFDefineAttacker) 
                {
                ARFDefineAttacker(sender); 
                // Same early return as above, for DefineAttacker.
                activeID = -1; // Override reset
                return;
                }
                break;

            case 5: /* AttackTarget */
                if (null != ARFAttackTarget) 
                {
                ARFAttackTarget(sender); 
                activeID = -1; // Override reset
                return;
                }
                break;

            case 6: /* ResetTargetAttacker */
                if (null != ARFResetTargetAttacker) 
                {
                ARFResetTargetAttacker(sender); 
                // Same early return as above, for ResetTargetAttacker; it serves both node 9 and
                // node 16.
                activeID = -1; // Override reset
                return;
                }
                break;

            case 7: /* TargetInAttackRange */
                if (null != ARFTargetInAttackRange) 
                {
                ARFTargetInAttackRange(sender); 
                activeID = -1; // Override reset
                return;
                }
                break;

            case 8: /* ApproachTarget */
                if (null != ARFApproachTarget) 
                {
                ARFApproachTarget(sender); 
                // Same early return as above, for ApproachTarget.
                activeID = -1; // Override reset
                return;
                }
                break;

            case 9: /* IsTargetAttackable */
                if (null != ARFIsTargetAttackable) 
                {
                ARFIsTargetAttackable(sender); 
                activeID = -1; // Override reset
                return;
                }
                break;

            case 10: /* IsTargetAlive */
                if (null != ARFIsTargetAlive) 
                {
                ARFIsTargetAlive(sender); 
                // Same early return as above, for IsTargetAlive.
                activeID = -1; // Override reset
                return;
                }
                break;


        }

        /// Default agent reset and clear cached tick interface data ------
        sender.ActiveAgent.Reset(sender);
        // After the agent's reset, the cached ID and parameters return to their idle values.
        activeID                = -1;
        activeStringParameter   = string.Empty;
        activeFloatParameter    = 0.0f;
    }


    /// ._______________________________________________________________________
    /// | <summary> Validate and cache forwards.  </summary>
    /// 
    public override bool SetInitForward(int id, Behave.Runtime.TickForward init)
    {
        // Stores the delegate in the slot for the given action ID; passing null empties that slot.
        // An unknown ID changes nothing and returns false, and any known ID returns true.
        switch (id)
        {
            case 1: /* IsTargetDefined */
                AIFIsTargetDefined = init;
                break;

            case 2: /* DefineTarget */
                AIFDefineTarget = init;
                break;

            case 3: /* IsAttackerDefined */
                AIFIsAttackerDefined = init;
                break;

            case 4: /* DefineAttacker */
                AIFDefineAttacker = init;
                break;

            case 5: /* AttackTarget */
                AIFAttackTarget = init;
                break;

            case 6: /* ResetTargetAttacker */
                AIFResetTargetAttacker = init;
                break;

            case 7: /* TargetInAttackRange */
                AIFTargetInAttackRange = init;
                break;

            case 8: /* ApproachTarget */
                AIFApproachTarget = init;
                break;

            case 9: /* IsTargetAttackable */
                AIFIsTargetAttackable = init;
                break;

            case 10: /* IsTargetAlive */
                AIFIsTargetAlive = init;
                break;

            default:
        return (false);
        }
        return (true);
    }

    public override bool SetTickForward(int id, Behave.Runtime.TickForward tick)
    {
        // Same slot mapping as SetInitForward. A null tick forward makes TickAgent fall back to
        // the active agent's Tick for that ID.
        switch (id)
        {
            case 1: /* IsTargetDefined */
                ATFIsTargetDefined = tick;
                break;

            case 2: /* DefineTarget */
                ATFDefineTarget = tick;
                break;

            case 3: /* IsAttackerDefined */
                ATFIsAttackerDefined = tick;
                break;

            case 4: /* DefineAttacker */
                ATFDefineAttacker = tick;
                break;

            case 5: /* AttackTarget */
                ATFAttackTarget = tick;
                break;

            case 6: /* ResetTargetAttacker */
                ATFResetTargetAttacker = tick;
                break;

            case 7: /* TargetInAttackRange */
                ATFTargetInAttackRange = tick;
                break;

            case 8: /* ApproachTarget */
                ATFApproachTarget = tick;
                break;

            case 9: /* IsTargetAttackable */
                ATFIsTargetAttackable = tick;
                break;

            case 10: /* IsTargetAlive */
                ATFIsTargetAlive = tick;
                break;

            default:
        return (false);
        }
        return (true);
    }

    public override bool SetResetForward(int id, Behave.Runtime.ResetForward reset)
    {
        // Same slot mapping. With null stored, ResetAgent for that ID falls back to the active
        // agent's Reset.
        switch (id)
        {
            case 1: /* IsTargetDefined */
                ARFIsTargetDefined = reset;
                break;

            case 2: /* DefineTarget */
                ARFDefineTarget = reset;
                break;

            case 3: /* IsAttackerDefined */
                ARFIsAttackerDefined = reset;
                break;

            case 4: /* DefineAttacker */
                ARFDefineAttacker = reset;
                break;

            case 5: /* AttackTarget */
                ARFAttackTarget = reset;
                break;

            case 6: /* ResetTargetAttacker */
                ARFResetTargetAttacker = reset;
                break;

            case 7: /* TargetInAttackRange */
                ARFTargetInAttackRange = reset;
                break;

            case 8: /* ApproachTarget */
                ARFApproachTarget = reset;
                break;

            case 9: /* IsTargetAttackable */
                ARFIsTargetAttackable = reset;
                break;

            case 10: /* IsTargetAlive */
                ARFIsTargetAlive = reset;
                break;

            default:
        return (false);
        }
        return (true);
    }

    /// ._______________________________________________________________________
    /// | <summary> Use reflection to look for compatible forward functions in 
    /// | target object and set interface pointers.  </summary>
    /// 
    public override void ReflectForwards(object target)
    {
        // A null target is ignored and leaves every existing forward as it was.
        if (null != target)
        {
            // Each action ID is paired with a method name made from the action name plus the
            // suffix Action, for example AttackTargetAction with ID 5, and passed to the base
            // class lookup.
            base.ReflectForwards(target, 1, "IsTargetDefinedAction");
            base.ReflectForwards(target, 2, "DefineTargetAction");
            base.ReflectForwards(target, 3, "IsAttackerDefinedAction");
            base.ReflectForwards(target, 4, "DefineAttackerAction");
            base.ReflectForwards(target, 5, "AttackTargetAction");
            base.ReflectForwards(target, 6, "ResetTargetAttackerAction");
            base.ReflectForwards(target, 7, "TargetInAttackRangeAction");
            base.ReflectForwards(target, 8, "ApproachTargetAction");
            base.ReflectForwards(target, 9, "IsTargetAttackableAction");
            base.ReflectForwards(target, 10, "IsTargetAliveAction");
        }
    }

    /// ._______________________________________________________________________
    /// | <summary> Reset pointers to forward functions.  </summary>
    /// 
    public override void ResetForwards()
    {

        // Clears all thirty delegates, three per action ID. Every action then uses the agent's own
        // Tick and Reset, and no init veto remains.
        AIFIsTargetDefined = null;
        ATFIsTargetDefined = null;
        ARFIsTargetDefined = null;
        AIFDefineTarget = null;
        ATFDefineTarget = null;
        ARFDefineTarget = null;
        AIFIsAttackerDefined = null;
        ATFIsAttackerDefined = null;
        ARFIsAttackerDefined = null;
        AIFDefineAttacker = null;
        ATFDefineAttacker = null;
        ARFDefineAttacker = null;
        AIFAttackTarget = null;
        ATFAttackTarget = null;
        ARFAttackTarget = null;
        AIFResetTargetAttacker = null;
        ATFResetTargetAttacker = null;
        ARFResetTargetAttacker = null;
        AIFTargetInAttackRange = null;
        ATFTargetInAttackRange = null;
        ARFTargetInAttackRange = null;
        AIFApproachTarget = null;
        ATFApproachTarget = null;
        ARFApproachTarget = null;
        AIFIsTargetAttackable = null;
        ATFIsTargetAttackable = null;
        ARFIsTargetAttackable = null;
        AIFIsTargetAlive = null;
        ATFIsTargetAlive = null;
        ARFIsTargetAlive = null;
    }


    /// -------------------------------------------------------------------------
    /// Tree Root Priority Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick0(Behave.Runtime.Tree sender)
    {
        // Marking the root as run lets Reset0 clear it later. Reset0 does nothing while this flag
        // is false.
        rst0 = true;

        SetActiveComponent(0);
        /// ______________________________________________
        /// Evaluate root priority
        /// 

        /// Set active context ------------
        /// 
        sender.ActiveContext = 0;

        /// Assert priority selection by index ------------
        /// 
        Behave.Runtime.BehaveResult  result;
        // The root acts as a sequence. idx0 chooses which child to tick: 0 node 16
        // (ResetTargetAttacker), 1 Tick1, 2 Tick2, 3 Tick3. Only one child is ticked per call.
        switch (idx0)
        {
            case 0:
            result  = Tick16(sender);
            break;

            case 1:
            result  = Tick1(sender);
            break;

            case 2:
            result  = Tick2(sender);
            break;

            case 3:
            result  = Tick3(sender);
            break;

            default:
            // Reached only if idx0 is outside 0 to 3. The root resets and reports Success.
            Reset0(sender);
            return (Behave.Runtime.BehaveResult.Success);
        }
    
        /// Evaluate priority result and reset ------------
        /// 
        switch (result)
        {
            case Behave.Runtime.BehaveResult.Success:
            {
                
                // A successful child moves the root on by one, but the next child waits for the
                // next Tick and the root returns Running in between. Example: node 16 succeeds,
                // idx0 becomes 1 and Running is returned; the following Tick starts Tick1.
                idx0++;

                if (idx0 >= 4)
                {
                    // When the fourth child succeeds, idx0 reaches 4 and the whole tree resets and
                    // succeeds. The next Tick starts again at node 16.
                    Reset0(sender);
                    return (Behave.Runtime.BehaveResult.Success);
                }
            break;
            }
            case Behave.Runtime.BehaveResult.Failure:
            {
                // Any failing child fails the whole tree and resets it, so the next Tick restarts
                // at node 16.
                Reset0(sender);
            return (Behave.Runtime.BehaveResult.Failure);
            }
            default:
            // Running, or any other result, passes up unchanged with idx0 kept, so the same child
            // resumes on the next Tick.
            return(result);
        }
        return(Behave.Runtime.BehaveResult.Running);
    }

    // Reset priority variables
    // ------------
    private void Reset0(Behave.Runtime.Tree sender)
    {
        // Nothing to do if the root has not run since its last reset.
        if (!rst0)
            return;

        /// Reset children ------------
        idx0 = 0;
        // Children are reset in tick order. Each child reset returns at once unless that child
        // ran.
        Reset16(sender);
        Reset1(sender);
        Reset2(sender);
        Reset3(sender);
        rst0 = false;
    }


    /// -------------------------------------------------------------------------
    /// Tick Priority Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick1(Behave.Runtime.Tree sender)
    {
        // Set before any child runs, so a later Reset1 from the root also reaches a child left
        // Running.
        rst1 = true;

        SetActiveComponent(1);
        /// ______________________________________________
        /// Evaluate Tick priority
        /// 

        /// Set active context ------------
        /// 
        sender.ActiveContext = 1;

        /// Assert priority selection by index ------------
        /// 
        Behave.Runtime.BehaveResult  result;
        // Tick1 is a priority selector. idx1 0 runs IsTargetDefined (node 4) and 1 runs
        // DefineTarget (node 5).
        switch (idx1)
        {
            case 0:
            result  = Tick4(sender);
            break;

            case 1:
            result  = Tick5(sender);
            break;

            default:
            // Reached only if idx1 is outside 0 and 1. The selector resets and fails.
            Reset1(sender);
            return (Behave.Runtime.BehaveResult.Failure);
        }
    
        /// Evaluate priority result and reset ------------
        /// 
        switch (result)
        {
            case Behave.Runtime.BehaveResult.Failure:
            {
                
                // A failing child hands over to the next one on the following Tick, with Running
                // returned in between. Example: IsTargetDefined fails, idx1 becomes 1 and Running
                // goes up; the next Tick runs DefineTarget.
                idx1++;

                if (idx1 >= 2)
                {
                    Reset1(sender);
                    // Both children failed, so Tick1 fails and the root fails and resets with it.
                    return (Behave.Runtime.BehaveResult.Failure);
                }
            break;
            }
            case Behave.Runtime.BehaveResult.Success:
            {
                // The first success ends the selector. The root then advances to Tick2 on its next
                // call.
                Reset1(sender);
            return (Behave.Runtime.BehaveResult.Success);
            }
            default:
            return(result);
        }
        return(Behave.Runtime.BehaveResult.Running);
    }

    // Reset priority variables
    // ------------
    private void Reset1(Behave.Runtime.Tree sender)
    {
        if (!rst1)
            return;

        /// Reset children ------------
        idx1 = 0;
        // These reset the agent-side state of IsTargetDefined and DefineTarget through ResetAgent,
        // but only for whichever of them ran.
        Reset4(sender);
        Reset5(sender);
        rst1 = false;
    }


    /// -------------------------------------------------------------------------
    /// Tick Priority Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick2(Behave.Runtime.Tree sender)
    {
        // Same bookkeeping as Tick1: marking the node as run lets Reset2 clear it later.
        rst2 = true;

        SetActiveComponent(2);
        /// ______________________________________________
        /// Evaluate Tick priority
        /// 

        /// Set active context ------------
        /// 
        sender.ActiveContext = 2;

        /// Assert priority selection by index ------------
        /// 
        Behave.Runtime.BehaveResult  result;
        // Same selector pattern as Tick1, here over IsAttackerDefined (node 6) and DefineAttacker
        // (node 7), chosen by idx2.
        switch (idx2)
        {
            case 0:
            result  = Tick6(sender);
            break;

            case 1:
            result  = Tick7(sender);
            break;

            default:
            // Reached only if idx2 is outside 0 and 1. The selector resets and fails.
            Reset2(sender);
            return (Behave.Runtime.BehaveResult.Failure);
        }
    
        /// Evaluate priority result and reset ------------
        /// 
        switch (result)
        {
            case Behave.Runtime.BehaveResult.Failure:
            {
                
                // Example: IsAttackerDefined fails on one Tick, idx2 becomes 1 and Running is
                // returned; DefineAttacker runs on the next.
                idx2++;

                if (idx2 >= 2)
                {
                    Reset2(sender);
                    // Both failed, so Tick2 fails, which fails and resets the root.
                    return (Behave.Runtime.BehaveResult.Failure);
                }
            break;
            }
            case Behave.Runtime.BehaveResult.Success:
            {
                // Success lets the root advance to Tick3 on its next call.
                Reset2(sender);
            return (Behave.Runtime.BehaveResult.Success);
            }
            default:
            return(result);
        }
        return(Behave.Runtime.BehaveResult.Running);
    }

    // Reset priority variables
    // ------------
    private void Reset2(Behave.Runtime.Tree sender)
    {
        if (!rst2)
            return;

        /// Reset children ------------
        idx2 = 0;
        // Only the children that ran since the last reset receive ResetAgent calls.
        Reset6(sender);
        Reset7(sender);
        rst2 = false;
    }


    /// -------------------------------------------------------------------------
    /// Tick Priority Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick3(Behave.Runtime.Tree sender)
    {
        rst3 = true;

        SetActiveComponent(3);
        /// ______________________________________________
        /// Evaluate Tick priority
        /// 

        /// Set active context ------------
        /// 
        sender.ActiveContext = 3;

        /// Assert priority selection by index ------------
        /// 
        Behave.Runtime.BehaveResult  result;
        // Selector over three options tried in order: the attack sequence Tick12, the sequence
        // Tick14 that requires IsTargetAlive to fail, and ApproachTarget (node 11).
        switch (idx3)
        {
            case 0:
            result  = Tick12(sender);
            break;

            case 1:
            result  = Tick14(sender);
            break;

            case 2:
            result  = Tick11(sender);
            break;

            default:
            // Reached only if idx3 is outside 0 to 2. The selector resets and fails.
            Reset3(sender);
            return (Behave.Runtime.BehaveResult.Failure);
        }
    
        /// Evaluate priority result and reset ------------
        /// 
        switch (result)
        {
            case Behave.Runtime.BehaveResult.Failure:
            {
                
                // Example: Tick12 fails because TargetInAttackRange fails. idx3 becomes 1, and the
                // next Tick tries Tick14.
                idx3++;

                if (idx3 >= 3)
                {
                    Reset3(sender);
                    // All three options failed, so Tick3 fails and the root resets.
                    return (Behave.Runtime.BehaveResult.Failure);
                }
            break;
            }
            case Behave.Runtime.BehaveResult.Success:
            {
                // Success of any option completes the root's last step. The root therefore
                // succeeds and resets on this same call.
                Reset3(sender);
            return (Behave.Runtime.BehaveResult.Success);
            }
            default:
            return(result);
        }
        return(Behave.Runtime.BehaveResult.Running);
    }

    // Reset priority variables
    // ------------
    private void Reset3(Behave.Runtime.Tree sender)
    {
        if (!rst3)
            return;

        /// Reset children ------------
        idx3 = 0;
        Reset12(sender);
        Reset14(sender);
        // Resets follow tick order: Tick12, Tick14, then ApproachTarget. The two sequences pass
        // the reset on to their own leaves.
        Reset11(sender);
        rst3 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 01: Is Target Defined Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick4(Behave.Runtime.Tree sender)
    {
        // An action leaf sets its rst flag before calling the agent. A reset from a parent while
        // the action is Running therefore reaches ResetAgent.
        rst4 = true;

        SetActiveComponent(4);
        /// Evaluate agent action using ID 1  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.IsTargetDefined,         // ID (for runtime, switch & case)
            init4,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        // Recorded on the sender after every tick, whatever the result.
        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.IsTargetDefined;
        // init4 stays true unless the action is Running, so the next call passes init only when a
        // new run starts. Example: results Running, Running, Success give init true, false, false
        // on those three calls, and true again afterwards.
        init4 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            // Finishing either way resets this action, so its agent-side state is cleared before
            // the parent moves on.
            Reset4(sender);
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset4(sender);
            // Failure lets Tick1 try DefineTarget on the next Tick.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 1
    // ------------
    private void Reset4(Behave.Runtime.Tree sender)
    {
        if (!rst4)
            return;

        // init4 is restored first, so an interrupted run restarts with init on its next tick.
        init4 = true;
        // ResetAgent passes the reset to the action's reset forward or, without one, to the agent.
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.IsTargetDefined,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst4 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 02: Define Target Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick5(Behave.Runtime.Tree sender)
    {
        // DefineTarget leaf, reached only after IsTargetDefined failed on an earlier Tick.
        rst5 = true;

        SetActiveComponent(5);
        /// Evaluate agent action using ID 2  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.DefineTarget,         // ID (for runtime, switch & case)
            init5,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.DefineTarget;
        // Same init rule as the other leaves: false only while DefineTarget keeps returning
        // Running.
        init5 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            // Success here makes Tick1 succeed.
            Reset5(sender);
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset5(sender);
            // Failure here leaves Tick1 with no options, so the root fails.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 2
    // ------------
    private void Reset5(Behave.Runtime.Tree sender)
    {
        if (!rst5)
            return;

        // Restored before the agent reset, so a DefineTarget interrupted by a root reset starts
        // fresh with init set.
        init5 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.DefineTarget,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst5 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 03: Is Attacker Defined Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick6(Behave.Runtime.Tree sender)
    {
        // IsAttackerDefined leaf, the first option of Tick2.
        rst6 = true;

        SetActiveComponent(6);
        /// Evaluate agent action using ID 3  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.IsAttackerDefined,         // ID (for runtime, switch & case)
            init6,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.IsAttackerDefined;
        // Cleared only while the agent reports Running, as for the other leaves.
        init6 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            Reset6(sender);
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset6(sender);
            // Failure lets Tick2 try DefineAttacker on the next Tick.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 3
    // ------------
    private void Reset6(Behave.Runtime.Tree sender)
    {
        if (!rst6)
            return;

        // Restored before the agent reset, so the next IsAttackerDefined run starts with init set.
        init6 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.IsAttackerDefined,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst6 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 04: Define Attacker Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick7(Behave.Runtime.Tree sender)
    {
        // DefineAttacker leaf, the second option of Tick2.
        rst7 = true;

        SetActiveComponent(7);
        /// Evaluate agent action using ID 4  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.DefineAttacker,         // ID (for runtime, switch & case)
            init7,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.DefineAttacker;
        init7 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            // Success here makes Tick2 succeed, and the root moves on to Tick3.
            Reset7(sender);
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset7(sender);
            // Failure here fails Tick2 and therefore the whole tree.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 4
    // ------------
    private void Reset7(Behave.Runtime.Tree sender)
    {
        if (!rst7)
            return;

        init7 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.DefineAttacker,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst7 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 05: Attack Target Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick8(Behave.Runtime.Tree sender)
    {
        // AttackTarget leaf, the third and last step of Tick12. It runs only after
        // IsTargetAttackable and TargetInAttackRange have each succeeded on earlier Ticks.
        rst8 = true;

        SetActiveComponent(8);
        /// Evaluate agent action using ID 5  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.AttackTarget,         // ID (for runtime, switch & case)
            init8,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.AttackTarget;
        // While the agent keeps returning Running, later calls pass init false and the init
        // forward is not consulted again.
        init8 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            Reset8(sender);
            // Success completes Tick12, which makes Tick3 and the root succeed on this call.
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset8(sender);
            // Failure fails Tick12, so Tick3 tries Tick14 on the next Tick.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 5
    // ------------
    private void Reset8(Behave.Runtime.Tree sender)
    {
        if (!rst8)
            return;

        init8 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.AttackTarget,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst8 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 06: Reset Target/Attacker Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick9(Behave.Runtime.Tree sender)
    {
        // ResetTargetAttacker inside Tick14. It runs only after Tick15 has succeeded, which means
        // IsTargetAlive failed.
        rst9 = true;

        SetActiveComponent(9);
        /// Evaluate agent action using ID 6  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.ResetTargetAttacker,         // ID (for runtime, switch & case)
            init9,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.ResetTargetAttacker;
        // Uses init9, separate from node 16's init16, although both pass the same action type.
        init9 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            // Success completes Tick14 and therefore Tick3.
            Reset9(sender);
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset9(sender);
            // Failure fails Tick14, so Tick3 tries ApproachTarget on the next Tick.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 6
    // ------------
    private void Reset9(Behave.Runtime.Tree sender)
    {
        if (!rst9)
            return;

        // Resetting node 9 sends the same ResetAgent call for ResetTargetAttacker that node 16's
        // reset sends.
        init9 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.ResetTargetAttacker,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst9 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 07: Target In Attack-Range? Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick10(Behave.Runtime.Tree sender)
    {
        // TargetInAttackRange leaf, the middle step of Tick12.
        rst10 = true;

        SetActiveComponent(10);
        /// Evaluate agent action using ID 7  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.TargetInAttackRange,         // ID (for runtime, switch & case)
            init10,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.TargetInAttackRange;
        init10 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            // Success lets Tick12 run AttackTarget on the next Tick.
            Reset10(sender);
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset10(sender);
            // Failure here fails Tick12, so Tick3 moves on to Tick14.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 7
    // ------------
    private void Reset10(Behave.Runtime.Tree sender)
    {
        if (!rst10)
            return;

        init10 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.TargetInAttackRange,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst10 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 08: Approach Target Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick11(Behave.Runtime.Tree sender)
    {
        // ApproachTarget leaf, the last option of Tick3.
        rst11 = true;

        SetActiveComponent(11);
        /// Evaluate agent action using ID 8  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.ApproachTarget,         // ID (for runtime, switch & case)
            init11,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.ApproachTarget;
        init11 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            Reset11(sender);
            // Success makes Tick3 succeed, which completes the root's pass.
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset11(sender);
            // Failure here, with both earlier options already failed, fails Tick3 and the root.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 8
    // ------------
    private void Reset11(Behave.Runtime.Tree sender)
    {
        if (!rst11)
            return;

        init11 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.ApproachTarget,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst11 = false;
    }


    /// -------------------------------------------------------------------------
    /// Tick Sequence Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick12(Behave.Runtime.Tree sender)
    {
        // Marking the sequence as run lets Reset12 reach its three leaves.
        rst12 = true;

        SetActiveComponent(12);
        /// ______________________________________________
        /// Evaluate Tick sequence
        /// 

        /// Assert sequence by index ------------
        /// 
        Behave.Runtime.BehaveResult  result;
        // Sequence: idx12 0 runs IsTargetAttackable, 1 TargetInAttackRange, 2 AttackTarget. Each
        // success moves on by one on the next Tick, and any failure fails the sequence.
        switch (idx12)
        {
            case 0:
            result  = Tick13(sender);
            break;

            case 1:
            result  = Tick10(sender);
            break;

            case 2:
            result  = Tick8(sender);
            break;

            default:
            // Reached only if idx12 is outside 0 to 2. The sequence resets and succeeds.
            Reset12(sender);
            return Behave.Runtime.BehaveResult.Success;
        }
    
        /// Evaluate sequence result ------------
        switch (result)
        {
            case Behave.Runtime.BehaveResult.Success:
            {
                
                // Example: IsTargetAttackable succeeds, idx12 becomes 1 and Running is returned;
                // the next Tick checks TargetInAttackRange.
                idx12++;

                if (idx12 >= 3)
                {
                    Reset12(sender);
                    // All three steps succeeded.
                    return Behave.Runtime.BehaveResult.Success;
                }
            break;
            }
            case Behave.Runtime.BehaveResult.Failure:
            {
                Reset12(sender);
            // Any failing step resets the sequence, so a later attempt starts again at
            // IsTargetAttackable.
            return Behave.Runtime.BehaveResult.Failure;
            }
            default:
            // Running passes up with idx12 unchanged, so the same step resumes.
            return(result);
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset sequence variables
    // ------------
    private void Reset12(Behave.Runtime.Tree sender)
    {
        if (!rst12)
            return;

        /// Reset children ------------
        /// 
        idx12 = 0;
        // Resets follow step order. Steps that have not run yet are skipped by their own rst
        // guard.
        Reset13(sender);
        Reset10(sender);
        Reset8(sender);
        rst12 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 09: Target Attackable? Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick13(Behave.Runtime.Tree sender)
    {
        // IsTargetAttackable, the first step of Tick12.
        rst13 = true;

        SetActiveComponent(13);
        /// Evaluate agent action using ID 9  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.IsTargetAttackable,         // ID (for runtime, switch & case)
            init13,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.IsTargetAttackable;
        init13 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            Reset13(sender);
            // Success lets Tick12 move on to TargetInAttackRange on the next Tick.
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset13(sender);
            // Failure fails Tick12 at once, before any range check.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 9
    // ------------
    private void Reset13(Behave.Runtime.Tree sender)
    {
        if (!rst13)
            return;

        init13 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.IsTargetAttackable,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst13 = false;
    }


    /// -------------------------------------------------------------------------
    /// Tick Sequence Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick14(Behave.Runtime.Tree sender)
    {
        // Marking the sequence as run lets Reset14 reach its two leaves.
        rst14 = true;

        SetActiveComponent(14);
        /// ______________________________________________
        /// Evaluate Tick sequence
        /// 

        /// Assert sequence by index ------------
        /// 
        Behave.Runtime.BehaveResult  result;
        // Sequence of two: idx14 0 runs the inverted IsTargetAlive (node 15), 1 runs
        // ResetTargetAttacker (node 9).
        switch (idx14)
        {
            case 0:
            result  = Tick15(sender);
            break;

            case 1:
            result  = Tick9(sender);
            break;

            default:
            // Reached only if idx14 is outside 0 and 1. The sequence resets and succeeds.
            Reset14(sender);
            return Behave.Runtime.BehaveResult.Success;
        }
    
        /// Evaluate sequence result ------------
        switch (result)
        {
            case Behave.Runtime.BehaveResult.Success:
            {
                
                // Example: IsTargetAlive fails, Tick15 reports Success, idx14 becomes 1 and
                // Running is returned; the next Tick runs ResetTargetAttacker.
                idx14++;

                if (idx14 >= 2)
                {
                    Reset14(sender);
                    // Both steps succeeded.
                    return Behave.Runtime.BehaveResult.Success;
                }
            break;
            }
            case Behave.Runtime.BehaveResult.Failure:
            {
                Reset14(sender);
            // Failure here, including IsTargetAlive succeeding, lets Tick3 fall through to
            // ApproachTarget on the next Tick.
            return Behave.Runtime.BehaveResult.Failure;
            }
            default:
            return(result);
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset sequence variables
    // ------------
    private void Reset14(Behave.Runtime.Tree sender)
    {
        if (!rst14)
            return;

        /// Reset children ------------
        /// 
        idx14 = 0;
        // Clears the inverted check first, then ResetTargetAttacker if it ran.
        Reset15(sender);
        Reset9(sender);
        rst14 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 10: Target Alive? Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick15(Behave.Runtime.Tree sender)
    {
        // IsTargetAlive leaf. It is the only leaf that inverts its result.
        rst15 = true;

        SetActiveComponent(15);
        /// Evaluate agent action using ID 10  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.IsTargetAlive,         // ID (for runtime, switch & case)
            init15,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.IsTargetAlive;
        // The init rule uses the raw agent result, before the inversion below.
        init15 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Failure)
        {
            // Results are inverted: a failing IsTargetAlive counts as Success for Tick14.
            Reset15(sender);
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Success)
        {
            Reset15(sender);
            // A succeeding IsTargetAlive counts as Failure, which ends Tick14.
            return Behave.Runtime.BehaveResult.Failure;
        }
        // Running is not inverted and passes up unchanged.
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 10
    // ------------
    private void Reset15(Behave.Runtime.Tree sender)
    {
        if (!rst15)
            return;

        init15 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.IsTargetAlive,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        rst15 = false;
    }


    /// -------------------------------------------------------------------------
    /// Action 06: Reset Target/Attacker Tick Function.
    /// -------------------------------------------------------------------------
    /// 
    private Behave.Runtime.BehaveResult Tick16(Behave.Runtime.Tree sender)
    {
        // First child of the root, run at the start of every pass. It uses the same action as node
        // 9 but keeps its own init and rst flags.
        rst16 = true;

        SetActiveComponent(16);
        /// Evaluate agent action using ID 6  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        Behave.Runtime.BehaveResult result =  sender.TickAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.ResetTargetAttacker,         // ID (for runtime, switch & case)
            init16,                   // Tick initialization flag
            sender,                         // sender Tree
            string.Empty,  // Command (string)
            0.0f                            // Floating-point parameter (float)
        );

        sender.LastTickedAction       = (int)BLEnemyBehaveLibrary.ActionType.ResetTargetAttacker;
        // Uses init16, kept apart from node 9's init9.
        init16 = (result == Behave.Runtime.BehaveResult.Running) ? false : true;

        /// Return state  ### DO NOT REMOVE THIS DOCUMENTATION ###
        /// 
        if (result == Behave.Runtime.BehaveResult.Success)
        {
            Reset16(sender);
            // Success lets the root move on to Tick1 on the next Tick.
            return Behave.Runtime.BehaveResult.Success;
        }
        else if (result == Behave.Runtime.BehaveResult.Failure)
        {
            Reset16(sender);
            // Failure fails the whole tree before any target check runs.
            return Behave.Runtime.BehaveResult.Failure;
        }
        return (Behave.Runtime.BehaveResult.Running);
    }

    // Reset agent action 6
    // ------------
    private void Reset16(Behave.Runtime.Tree sender)
    {
        if (!rst16)
            return;

        // Restored before the agent reset, so the next pass starts this action with init set.
        init16 = true;
        sender.ResetAgent
        (
            (int)BLEnemyBehaveLibrary.ActionType.ResetTargetAttacker,         // ID (for runtime, switch & case)
            sender,                         // sender Tree
            string.Empty,       // Command (string)
            0.0f                            // Floating-point parameter (float)
        );
        // Cleared last, so a later Reset0 skips this leaf until it runs again.
        rst16 = false;
    }

}
/// -----------------------------------------------------------------------------
/// [DocEnd]
/// -----------------------------------------------------------------------------
/// 
