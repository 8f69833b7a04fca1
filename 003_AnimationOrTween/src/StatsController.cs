/*
 * Keeps integer counters of gameplay events in a static Hashtable keyed by short numeric strings,
 * and exposes them through GetStat. Game code calls the public Register methods with units,
 * abilities, cards or boosts. Each method filters for the relevant case and then, rather than
 * writing the table itself, passes an IntPropertyChangeCommand to GameController.PerformCommand.
 * That command carries the current value, the incremented value and a private Reg setter. The win
 * counter is also moved directly by turn-submit messages received through Messenger while the
 * component is enabled, and disabling the component unsubscribes and empties the table.
 */
using UnityEngine;
using System.Collections;

public class StatsController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the Instance getter returns null until a StatsController has woken, and the
    /// last one to wake replaces any earlier one.
    /// </summary>
    private static StatsController m_Instance;

    /// <summary>
    /// Static, so it is shared by every instance; values are boxed ints written only by the Reg
    /// setters.
    /// </summary>
    public static Hashtable registeredEvents = new Hashtable();

    void Awake()
    {
        m_Instance = this;
    }

    void OnEnable()
    {
        Messenger.AddListener("OnTurnSubmiting", RegisterStat);
        Messenger.AddListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", RegisterStat);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnTurnSubmiting", RegisterStat);
        Messenger.RemoveListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", RegisterStat);

        // Clears the shared table, so every counter reads 0 again after the component is disabled.
        registeredEvents.Clear();
    }

    /// <summary>
    /// Unboxes with an int cast, which works because every Reg setter stores an int; any id never
    /// written returns 0.
    /// </summary>
    public int GetStat(string statId)
    {
        if (registeredEvents.Contains(statId))
            return (int) registeredEvents[statId];

        return 0;
    }

    /// <summary>
    /// While the grid is loading or a replay runs, events are not counted, so rebuilt or replayed
    /// actions leave the counters unchanged.
    /// </summary>
    private bool isInvalid
    {
        get
        {
            return GridManager.Instance.Grid.IsLoading || GameController.Instance.IsReplaying();
        }
    }

    private int counterIdKill
    {
        get
        {
            return GetStat("1");
        }
    }

    private void RegKill(int value)
    {
        registeredEvents["1"] = value;
    }

    public void RegisterKill(BaseUnit unit)
    {
        if (isInvalid)
            return;

        // Counts only ally BaseCharacter units; IsAlly(null) is the ally test used by every method
        // here.
        if(unit is BaseCharacter && unit.IsAlly(null))
        {

            // value2 holds the current count and value1 the count plus one, e.g. 4 and 5; the
            // command gets RegKill to write them.
            IntPropertyChangeCommand command = new IntPropertyChangeCommand();
            command.value2 = counterIdKill;
            command.value1 = counterIdKill + 1;
            command.SetValues(RegKill);

            GameController.Instance.PerformCommand(command);

        }
    }

    private int counterIdReceiveDamage
    {
        get
        {
            return GetStat("2");
        }
    }

    private int counterIdReceiveDeath
    {
        get
        {
            return GetStat("3");
        }
    }

    private int counterIdReceiveHitFromVictory
    {
        get
        {
            return GetStat("9");
        }
    }

    private void RegReceivedDamage(int value)
    {
        registeredEvents["2"] = value;
    }

    private void RegReceivedDeath(int value)
    {
        registeredEvents["3"] = value;
    }

    private void RegReceivedHitFromVictory(int value)
    {
        registeredEvents["9"] = value;
    }

    public void RegisterReceivedDamage(BaseUnit attacker, BaseUnit target, int damageCalc, int damageReal)
    {
        if (isInvalid)
            return;
        
        // Only ally targets are counted. The death and victory-unit branches are exclusive of each
        // other, but the damage branch below is checked separately, so one hit that kills an ally
        // BaseCharacter with damageCalc above 0 can raise both "3" and "2".
        if (target.IsAlly(null))
        {
            if (target is Character && target.IsDead)
            {
                IntPropertyChangeCommand command = new IntPropertyChangeCommand();
                command.value2 = counterIdReceiveDeath;
                command.value1 = counterIdReceiveDeath + 1;
                command.SetValues(RegReceivedDeath);

                GameController.Instance.PerformCommand(command);
            }
            else if (target is VictoryUnit && target.IsDead)
            {
                IntPropertyChangeCommand command = new IntPropertyChangeCommand();
                command.value2 = counterIdReceiveHitFromVictory;
                command.value1 = counterIdReceiveHitFromVictory + 1;
                command.SetValues(RegReceivedHitFromVictory);

                GameController.Instance.PerformCommand(command);
            }

            if (target is BaseCharacter && damageCalc > 0)
            {
                IntPropertyChangeCommand command = new IntPropertyChangeCommand();
                command.value2 = counterIdReceiveDamage;
                command.value1 = counterIdReceiveDamage + 1;
                command.SetValues(RegReceivedDamage);
                GameController.Instance.PerformCommand(command);
            }
        }
    }

    private int counterIdDamageTarget
    {
        get
        {
            return GetStat("4");
        }
    }

    private int counterIdAttackMiss
    {
        get
        {
            return GetStat("12");
        }
    }

    private void RegDamageTarget(int value)
    {
        registeredEvents["4"] = value;
    }

    private void RegAttackMiss(int value)
    {
        registeredEvents["12"] = value;
    }

    public void RegisterDamageTarget(Ability ability)
    {
        if (isInvalid)
            return;

        // An Attack or Special ability owned by an ally raises "4".
        if ((ability.abilityType == AbilityType.Attack || ability.abilityType == AbilityType.Special) && ability.unitOwner.IsAlly(null))
        {
            IntPropertyChangeCommand command = new IntPropertyChangeCommand();
            command.value2 = counterIdDamageTarget;
            command.value1 = counterIdDamageTarget + 1;
            command.SetValues(RegDamageTarget);


            GameController.Instance.PerformCommand(command);
        }
        else if (ability.name == "Bless")
        {
            // This branch is reached for an ability named "Bless" by any owner, as long as the
            // first condition failed, and it raises "12".
            IntPropertyChangeCommand command = new IntPropertyChangeCommand();
            command.value2 = counterIdAttackMiss;
            command.value1 = counterIdAttackMiss + 1;
            command.SetValues(RegAttackMiss);

            GameController.Instance.PerformCommand(command);
        }
    }

    private int counterIdDamageSource
    {
        get
        {
            return GetStat("5");
        }
    }

    private int counterIdMiss
    {
        get
        {
            return GetStat("6");
        }
    }

    private void RegDamageSource(int value)
    {
        registeredEvents["5"] = value;
    }

    private void RegMiss(int value)
    {
        registeredEvents["6"] = value;
    }

    public void RegisterDamageSource(BaseUnit attacker, BaseUnit target, int damageCalc, int damageReal)
    {
        if (isInvalid)
            return;
        
        if(target.IsAlly(null))
        {
            // The command is created before the branch, so the branches only fill its values.
            // damageCalc 0 counts a miss ("6"). With damageCalc 3, damageReal 5 and a live target,
            // "5" is raised instead.
            IntPropertyChangeCommand command = new IntPropertyChangeCommand();
            if(damageCalc== 0)
            {                
                command.value2 = counterIdMiss;
                command.value1 = counterIdMiss + 1;
                command.SetValues(RegMiss);

            }
            else if (target.IsAlive && damageReal > damageCalc)
            {
                command.value2 = counterIdDamageSource;
                command.value1 = counterIdDamageSource + 1;
                command.SetValues(RegDamageSource);

            }

            GameController.Instance.PerformCommand(command);
        }
    }

    private int counterIdItemReceived
    {
        get
        {
            return GetStat("8");
        }
    }

    private void RegItemReceived(int value)
    {
        registeredEvents["8"] = value;
    }

    public void RegisterItemReceived(Card card)
    {
        if (isInvalid)
            return;

        // Only cards whose IsExtra is true are counted.
        if(card.IsExtra)
        {
            IntPropertyChangeCommand command = new IntPropertyChangeCommand();
            command.value2 = counterIdItemReceived;
            command.value1 = counterIdItemReceived + 1;
            command.SetValues(RegItemReceived);

            GameController.Instance.PerformCommand(command);

        }
    }

    private int counterIdChestOpen
    {
        get
        {
            return GetStat("10");
        }
    }

    private int counterIdInclusion
    {
        get
        {
            return GetStat("11");
        }
    }

    private void RegChestOpen(int value)
    {
        registeredEvents["10"] = value;
    }

    private void RegInclusion(int value)
    {
        registeredEvents["11"] = value;
    }

    private int counterIdWin
    {
        get
        {
            return GetStat("13");
        }
    }

    private void RegWin(int value)
    {
        registeredEvents["13"] = value;
    }

    /// <summary>
    /// Handler for "OnTurnSubmiting": adds one step of the player's score type to the win counter.
    /// </summary>
    private void RegisterStat()
    {
        RegisterStat(1);
    }

    /// <summary>
    /// Handler for "OnTurnSubmited": only a Fail status subtracts the step again; every other
    /// status leaves the counter as it is.
    /// </summary>
    private void RegisterStat(GameSubmitState.SubmitStatus status)
    {
        if(status == GameSubmitState.SubmitStatus.Fail)
            RegisterStat(-1);

    }

    /// <summary>
    /// Writes the counter directly instead of through a command. With a score type of 2 and a
    /// counter at 5, submitting gives 7 and a failed submit brings it back to 5.
    /// </summary>
    private void RegisterStat(int loser)
    {
        RegWin(counterIdWin + loser * BaseCharacter.PlayerScoreType());
    }

    /// <summary>
    /// Unlike the other Register methods, this has no early return on isInvalid; the flag is only
    /// read inside the condition below.
    /// </summary>
    public void RegisterChestOpen(BaseUnit chest, BaseUnit characterTeam)
    {
        IntPropertyChangeCommand command;
        // Both halves of this test require an ally characterTeam, and either one raises the win
        // counter "13" by one.
        if ((isInvalid && characterTeam.IsAlly(null)) || (!isInvalid && characterTeam.IsAlly(null)))
        {
            command = new IntPropertyChangeCommand();
            command.value2 = counterIdWin;
            command.value1 = counterIdWin + 1;
            command.SetValues(RegWin);

            GameController.Instance.PerformCommand(command);
        }
        else if (characterTeam.IsAlly(null))
        {
            command = new IntPropertyChangeCommand();
            // A null chest counts under "11"; any chest given counts under "10".
            if (chest == null)
            {

                command.value2 = counterIdInclusion;
                command.value1 = counterIdInclusion + 1;
                command.SetValues(RegInclusion);
            }
            else
            {
                command.value2 = counterIdChestOpen;
                command.value1 = counterIdChestOpen + 1;
                command.SetValues(RegChestOpen);
            }

            GameController.Instance.PerformCommand(command);
        }

    }
    private int counterIdBoostConsumed
    {
        get
        {
            return GetStat("7");
        }
    }

    private void RegBoostConsumed(int value)
    {
        registeredEvents["7"] = value;
    }

    /// <summary>
    /// Every boost passed in is counted, with no filter on its type or owner.
    /// </summary>
    public void RegisterBoostConsumed(BoostUnit boost)
    {
        if (isInvalid)
            return;

        IntPropertyChangeCommand command = new IntPropertyChangeCommand();
        command.value2 = counterIdBoostConsumed;
        command.value1 = counterIdBoostConsumed + 1;
        command.SetValues(RegBoostConsumed);

        GameController.Instance.PerformCommand(command);

    }

    /// <summary>
    /// Returns the instance registered in Awake, not a new one, so it is null if none exists yet.
    /// </summary>
    public static StatsController Instance
    {
        get
        {
            return m_Instance;
        }
    }
}
