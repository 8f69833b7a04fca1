/*
 * Tracks achievement progress by turning game events (unit deaths, kills, reveals, heals,
 * victories, card moves, cannoneer actions) into counters and one-time flags held in a static
 * table keyed by numeric string ids. Each Register method checks the event, reads the current
 * counter, and builds an IntPropertyChangeCommand holding the current value in value2, the new
 * value in value1 and a private setter as OnApplyChange, then hands it to
 * GameController.PerformCommand, so this class never writes those counters directly. Some counters
 * are per-action fields cleared whenever an "OnActionExecuting" message arrives, and their setters
 * raise a table counter only when a threshold is first crossed within that action.
 * CleanRegisteredAchievements rebuilds the table and clears the counters that span turns, so it is
 * expected before a new game.
 */
using UnityEngine;
using System.Collections;

public class AchievementsController : MonoBehaviour {

	/// <summary>
	/// Shared by every instance and kept across scenes; values are ints boxed in the Hashtable. A
	/// missing key means zero, because ReplaceRegisteredEvent removes any key whose value is not
	/// positive.
	/// </summary>
	public static Hashtable registeredEvents = new Hashtable();
	
	
	
#region singleton
/// <summary>
/// Set in Awake, so it is null until an instance has woken, and the last instance to wake replaces
/// any earlier one.
/// </summary>
private static AchievementsController instance;
	
	public static AchievementsController Instance {
		get {
			return AchievementsController.instance;
		}
	}	

#endregion	

	/// <summary>
	/// These public per-action counters are zeroed in OnActionExecuting. The threshold setters
	/// compare their old value with the new one, so a threshold counts once per action.
	/// </summary>
	public int damageCounter;
	public int knockActionCounter;
	public int hitActionCounter;
	public int knockPowderKegFull;
	public int knockPowderKeg;
	/// <summary>
	/// stompTurnCounter and cannoneerCounter are not reset per action; only
	/// CleanRegisteredAchievements zeroes them.
	/// </summary>
	public int stompTurnCounter;
	private int cannoneerCounter;
	
	void Awake(){
		instance=this;
	}
	
	/// <summary>
	/// Subscribes with the same method group that OnDisable removes, so a disabled controller stops
	/// receiving action messages.
	/// </summary>
	void OnEnable(){
		Messenger.AddListener<GameAction>("OnActionExecuting",OnActionExecuting);
	}
		void OnDisable(){
		Messenger.RemoveListener<GameAction>("OnActionExecuting",OnActionExecuting);
	}

	/// <summary>
	/// Missing keys read as 0, so callers can always add 1 to the result.
	/// </summary>
	public int GetRegisteredEvent(string key)
	{
		if (registeredEvents.Contains(key)) return (int)registeredEvents[key];
		return 0;
	}

	/// <summary>
	/// Non-positive values delete the key instead of storing it, keeping the rule that an absent
	/// key means zero.
	/// </summary>
	void ReplaceRegisteredEvent(string key,int value)
	{
		if (value>0) registeredEvents[key] = value; else registeredEvents.Remove(key);
	}

	/// <summary>
	/// If no instance exists this returns before the table is replaced, so old entries remain.
	/// Outside Challenge and Tutorial, key "1" is set at once. Setting IndianaCounter to 0 removes
	/// key "26" from the new table, which is already empty.
	/// </summary>
	public static void CleanRegisteredAchievements()
	{
			if (AchievementsController.Instance==null) return;
			registeredEvents = new Hashtable();
			if (GameController.gameMode!=GameMode.Challenge && GameController.gameMode!=GameMode.Tutorial){
				registeredEvents["1"] = 1;
			}
			AchievementsController.Instance.stompTurnCounter = 0;
			AchievementsController.Instance.IndianaCounter = 0;
			AchievementsController.Instance.cannoneerCounter=0;
	}

	/// <summary>
	/// Runs on every "OnActionExecuting" message, so the thresholds in setDamageCounter,
	/// setKnockActionCounter and the others are measured within a single action.
	/// </summary>
	void OnActionExecuting(GameAction gameAction){
		damageCounter=0;
		hitActionCounter=0;
		knockActionCounter=0;
		knockPowderKegFull=0;
		knockPowderKeg=0;
		
	}

	
	/// <summary>
	/// Every Register method except RegisterVictory returns at once while this is true, so no
	/// progress is counted during grid loading, after game over, or in Challenge and Tutorial
	/// modes.
	/// </summary>
	bool nonvalidTiming {		get { return GridManager.Instance.Grid.IsLoading||GameController.Instance.IsGameOver() || GameController.gameMode==GameMode.Challenge||GameController.gameMode==GameMode.Tutorial;}	}

	int FriendlyFireCounter {get { return GetRegisteredEvent("2");}	}
	
	/// <summary>
	/// Key "2" holds the count, and key "4" is a flag that exists only while the count is above 2.
	/// For example, values 1 and 2 leave "4" absent, and value 3 sets it to 1.
	/// </summary>
	void setFriendlyFireCounter(int value){
		if (value>0) registeredEvents["2"] = value; else registeredEvents.Remove("2");
		if (value>2) registeredEvents["4"] = 1; else registeredEvents.Remove("4");
	}
	int DamageTotalCounter {	get { return GetRegisteredEvent("5"); }
		set{ ReplaceRegisteredEvent("5",value);}
		}
	/// <summary>
	/// Adds 1 to key "5" only when this call moves damageCounter from below 3500 to 3500 or more.
	/// For example, 3000 then 3600 counts once, and a later 3700 in the same action does not count
	/// again. The comparison uses the old field, so the assignment must come after it.
	/// </summary>
	void setDamageCounter(int value){
		if (damageCounter<3500 && value>3499){
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = DamageTotalCounter;
			ipcc.value1 = DamageTotalCounter+1;
			ipcc.OnApplyChange+=setDamageTotalCounter;
			GameController.Instance.PerformCommand(ipcc);
		}
		damageCounter = value;
	}
	
		
	int toggleCounter {		get { return GetRegisteredEvent("7"); }
		set{ ReplaceRegisteredEvent("7",value);}
		}
			
	int knockCounter {		get { return GetRegisteredEvent("8"); } 
		set{ ReplaceRegisteredEvent("8",value);}
		}

 	/// <summary>
 	/// Adds 1 to key "8" when the per-action knock count first reaches 3 (old below 3, new above
 	/// 2).
 	/// </summary>
 	void setKnockActionCounter(int value){
		if (knockActionCounter<3 && value>2){
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = knockCounter;
			ipcc.value1 = knockCounter+1;
			ipcc.OnApplyChange+=setKnockCounter;
			GameController.Instance.PerformCommand(ipcc);
		}
		knockActionCounter = value;
	}
	int hitCounter {		get { return GetRegisteredEvent("9"); }
		set{ ReplaceRegisteredEvent("9",value);}
		}
	/// <summary>
	/// Adds 1 to key "9" when hitActionCounter first reaches 3. setHit6ActionCounter writes the
	/// same field, so hits from different sources add up together.
	/// </summary>
	void setHitActionCounter(int value){
		if (hitActionCounter<3 && value>2){
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = hitCounter;
			ipcc.value1 = hitCounter+1;
			ipcc.OnApplyChange+=setHitCounter;
			GameController.Instance.PerformCommand(ipcc);
		}
		hitActionCounter = value;
	}
	int hit6Counter {		get { return GetRegisteredEvent("10"); }
		set{ ReplaceRegisteredEvent("10",value);}
		}
	/// <summary>
	/// Adds 1 to key "10" when hitActionCounter first reaches 7 in an action.
	/// </summary>
	void setHit6ActionCounter(int value){
		if (hitActionCounter<7 && value>6){
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = hit6Counter;
			ipcc.value1 = hit6Counter+1;
			ipcc.OnApplyChange+=setHitCounter6;
			GameController.Instance.PerformCommand(ipcc);
		}
		hitActionCounter = value;
	}
	int damage6Counter {		get { return GetRegisteredEvent("11"); }
		set{ ReplaceRegisteredEvent("11",value);}
		}
	void setDamage6ActionCounter(int value){
		if (hitActionCounter<6 && value>5){
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = damage6Counter;
			ipcc.value1 = damage6Counter+1;
			ipcc.OnApplyChange+=setDamageCounter6;
			GameController.Instance.PerformCommand(ipcc);
		}
		hitActionCounter = value;
	}

	int PowderFullKegs {		get { return GetRegisteredEvent("38"); }
		set{ ReplaceRegisteredEvent("38",value);}
		}
	/// <summary>
	/// Adds 1 to key "38" when the per-action count of full-health powder keg kills first reaches
	/// 2.
	/// </summary>
	void setKnockPowderKegFull(int value){
		if (knockPowderKegFull<2 && value>1){
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = PowderFullKegs;
			ipcc.value1 = PowderFullKegs+1;
			ipcc.OnApplyChange+=setPowderFullKegs;
			GameController.Instance.PerformCommand(ipcc);
		}
		knockPowderKegFull = value;
	}
	int PowderKegs {		get { return GetRegisteredEvent("39"); }
		set{ ReplaceRegisteredEvent("39",value);}
		}
	/// <summary>
	/// Adds 1 to key "39" when the per-action count of powder keg kills first reaches 3.
	/// </summary>
	void setKnockPowderKeg(int value){
		if (knockPowderKeg<3 && value>2){
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = PowderKegs;
			ipcc.value1 = PowderKegs+1;
			ipcc.OnApplyChange+=setPowderKegs;
			GameController.Instance.PerformCommand(ipcc);
		}
		knockPowderKeg = value;
	}


	int EnemiesKilled {		get { return GetRegisteredEvent("15"); }
		set{ ReplaceRegisteredEvent("15",value);}
		}
	int TeleporterKilled {		get { return GetRegisteredEvent("28"); }
		set{ ReplaceRegisteredEvent("28",value);}
		}


	int ColonelKilled {		get { return GetRegisteredEvent("35"); }
		set{ ReplaceRegisteredEvent("35",value);}
		}
		
	/// <summary>
	/// Only ally targets are handled. Inside the dead Character branch the source checks form an
	/// else-if chain, so a death adds to at most one of the archer, cyclops, self-inflicted
	/// captainflint or powder keg counters, tested in that order. The Teleporter and damage checks
	/// that follow are separate ifs and can run for the same call.
	/// </summary>
	public void RegisterDeathEvent(BaseUnit srcUnit,BaseUnit destUnit,int damageReceived,int damageAvoided)
	{
		if (nonvalidTiming) return;
		if (destUnit.IsAlly(null)){
			if (destUnit is Character && destUnit.IsDead){
				IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
				ipcc.value2 = FriendlyFireCounter;
				ipcc.value1 = FriendlyFireCounter+1;
				ipcc.OnApplyChange+=setFriendlyFireCounter;
				GameController.Instance.PerformCommand(ipcc);
				
				// Counts only when the archer's damage equals the target's full MaxHealth.
				if (srcUnit!=null && srcUnit.identifier=="archer"
				    && damageReceived==destUnit.MaxHealth){
					ipcc = new IntPropertyChangeCommand();
					ipcc.value2 = toggleCounter;
					ipcc.value1 = toggleCounter+1;
					ipcc.OnApplyChange+=setToggleCounter;
					GameController.Instance.PerformCommand(ipcc);
				}
				else if (srcUnit!=null && 
				    srcUnit.identifier=="cyclops"){
					ipcc = new IntPropertyChangeCommand();
					ipcc.value2 = knockActionCounter;
					ipcc.value1 = knockActionCounter+1;
					ipcc.OnApplyChange+=setKnockActionCounter;
					GameController.Instance.PerformCommand(ipcc);
				}else if (destUnit.identifier=="captainflint" && srcUnit!=null && srcUnit.identifier=="captainflint"){
					ipcc = new IntPropertyChangeCommand();
					ipcc.value2 = ColonelKilled;
					ipcc.value1 = ColonelKilled+1;
					ipcc.OnApplyChange+=setColonelKillCounter;
					GameController.Instance.PerformCommand(ipcc);
				}else if (srcUnit!=null && 
				    srcUnit.identifier=="powderkeg"){
					ipcc = new IntPropertyChangeCommand();
					ipcc.value2 = knockPowderKeg;
					ipcc.value1 = knockPowderKeg+1;
					ipcc.OnApplyChange+=setKnockPowderKeg;
					GameController.Instance.PerformCommand(ipcc);
					// Within the powder keg case, a kill with damage equal to MaxHealth also adds
					// to the full-keg counter, so one death can raise both keg counters.
					if (damageReceived==destUnit.MaxHealth){
						ipcc = new IntPropertyChangeCommand();
						ipcc.value2 = knockPowderKegFull;
						ipcc.value1 = knockPowderKegFull+1;
						ipcc.OnApplyChange+=setKnockPowderKegFull;
						GameController.Instance.PerformCommand(ipcc);
					}
				}
			}else if (destUnit is VictoryUnit && destUnit.IsDead){
				IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
				ipcc.value2 = EnemiesKilled;
				ipcc.value1 = EnemiesKilled+1;
				ipcc.OnApplyChange+=setEnemyKillCounter;
				GameController.Instance.PerformCommand(ipcc);
			}
			if (destUnit is Teleporter && destUnit.IsDead){
				IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
				ipcc.value2 = TeleporterKilled;
				ipcc.value1 = TeleporterKilled+1;
				ipcc.OnApplyChange+=setTeleporterKillCounter;
				GameController.Instance.PerformCommand(ipcc);
			}
			// Adds net damage (received minus avoided) to the per-action total, then counts one
			// hit. Cyclops hits go through the 3-hit setter and all other hits through the 7-hit
			// setter, and both share hitActionCounter.
			if (destUnit is BaseCharacter && damageReceived>0){
				IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
				ipcc.value2 = damageCounter;
				ipcc.value1 = damageCounter+damageReceived-damageAvoided;
				ipcc.OnApplyChange+=setDamageCounter;
				GameController.Instance.PerformCommand(ipcc);
				
				if (srcUnit!=null && srcUnit.identifier=="cyclops"){
					ipcc = new IntPropertyChangeCommand();
					ipcc.value2 = hitActionCounter;
					ipcc.value1 = hitActionCounter+1;
					ipcc.OnApplyChange+=setHitActionCounter;
					GameController.Instance.PerformCommand(ipcc);
				}else{
					ipcc = new IntPropertyChangeCommand();
					ipcc.value2 = hitActionCounter;
					ipcc.value1 = hitActionCounter+1;
					ipcc.OnApplyChange+=setHit6ActionCounter;
					GameController.Instance.PerformCommand(ipcc);
				}
			}
		}
	}
	
	/// <summary>
	/// Key "6" exists only while the count is above 2. The count is not reset per action, so it
	/// grows until CleanRegisteredAchievements.
	/// </summary>
	void setStompTurnCounter(int value){
		stompTurnCounter = value;
		if (value>2) registeredEvents["6"] = 1;else registeredEvents.Remove("6");
	}

	int DragonCounter {		get { return GetRegisteredEvent("12"); }
		set{ ReplaceRegisteredEvent("12",value);}

		}
	int ChaosKillCounter {		get { return GetRegisteredEvent("13"); }
		set{ ReplaceRegisteredEvent("13",value);}
		}
	int Hitcounter {		get { return GetRegisteredEvent("34"); }
		set{ ReplaceRegisteredEvent("34",value);}
		}
	int KillCounter {		get { return GetRegisteredEvent("14"); }
		set{ ReplaceRegisteredEvent("14",value);}
		}

	/// <summary>
	/// For an ally target, a non-null source adds to the stomp count, the target identifier may add
	/// to one of the dragon, chaos or captainflint counters, and key "14" is raised on every call
	/// that passes the ally check. A new command is created after each PerformCommand because
	/// OnApplyChange uses +=, and reusing the object would attach a second setter to it.
	/// </summary>
	public void RegisterSpecialKillEvent(BaseUnit srcUnit,BaseUnit destUnit){
		if (nonvalidTiming) return;
		if (destUnit.IsAlly(null)){
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			if (srcUnit!=null){
				ipcc.value2 = stompTurnCounter;
				ipcc.value1 = stompTurnCounter+1;
				ipcc.OnApplyChange+=setStompTurnCounter;
				GameController.Instance.PerformCommand(ipcc);
				
				ipcc = new IntPropertyChangeCommand();
			}
			if (destUnit.identifier=="dragon"){			
				ipcc.value2 = DragonCounter;
				ipcc.value1 = DragonCounter+1;
				ipcc.OnApplyChange+=setDragonKillCounter;
				GameController.Instance.PerformCommand(ipcc);

				ipcc = new IntPropertyChangeCommand();
			}else if (destUnit.identifier=="chaos"){		
				ipcc.value2 = ChaosKillCounter;
				ipcc.value1 = ChaosKillCounter+1;
				ipcc.OnApplyChange+=setChaosKillCounter;
				GameController.Instance.PerformCommand(ipcc);

				ipcc = new IntPropertyChangeCommand();
			}else if (destUnit.identifier=="captainflint"){		
				ipcc.value2 = Hitcounter;
				ipcc.value1 = Hitcounter+1;
				ipcc.OnApplyChange+=setCaptainFlintHitCounter;
				GameController.Instance.PerformCommand(ipcc);

				ipcc = new IntPropertyChangeCommand();
			}
			ipcc.value2 = KillCounter;
			ipcc.value1 = KillCounter+1;
			ipcc.OnApplyChange+=setKillCounter;
			GameController.Instance.PerformCommand(ipcc);
		}
	}
	int dogCounter {		get { return GetRegisteredEvent("3"); }
		set{ ReplaceRegisteredEvent("3",value);}
		}


	int HealDoctorCounter {		get { return GetRegisteredEvent("41"); }
		set{ ReplaceRegisteredEvent("41",value);}
		}

	/// <summary>
	/// Counts an enemy target that took zero damage, adding to key "3".
	/// </summary>
	public void RegisterRevealEvent(BaseUnit srcUnit,BaseUnit destUnit,int damageReceived,int damageAvoided)
	{
		if (nonvalidTiming) return;
		if (destUnit.IsEnemy(null))
		{
			if (damageReceived==0)
			{
				IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
				ipcc.value2 = dogCounter;
				ipcc.value1 = dogCounter+1;
				ipcc.OnApplyChange+=setDogCounter;
				GameController.Instance.PerformCommand(ipcc);
			}
		}
	}


	/// <summary>
	/// Counts heals by a unit with identifier "doctor" of 3 or more, adding to key "41".
	/// </summary>
	public void RegisterHealEvent(BaseUnit srcUnit,int healValue)
	{
		if (nonvalidTiming) return;
		if (srcUnit.identifier=="doctor" && healValue>=3)
		{
				IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
				ipcc.value2 = HealDoctorCounter;
				ipcc.value1 = HealDoctorCounter+1;
				ipcc.OnApplyChange+=setHealDoctorCounter;
				GameController.Instance.PerformCommand(ipcc);
		}
	}

		int victoryCounter{		get { return GetRegisteredEvent("16"); }
		set{ ReplaceRegisteredEvent("16",value);}
		}
		int challengeVictoryCounter{		get { return GetRegisteredEvent("17"); }
		set{ ReplaceRegisteredEvent("17",value);}
		}
		int thirdTeamEliminationCounter{		get { return GetRegisteredEvent("36"); }
		set{ ReplaceRegisteredEvent("36",value);}
		}
		int thirdTeamRetreatCounter{		get { return GetRegisteredEvent("37"); }
		set{ ReplaceRegisteredEvent("37",value);}
		}
		int stealVictoryCounter{		get { return GetRegisteredEvent("18"); }
		set{ ReplaceRegisteredEvent("18",value);}
		}
		int cleanVictoryCounter{		get { return GetRegisteredEvent("19"); }
		set{ ReplaceRegisteredEvent("19",value);}
		}
		int noKillVictoryCounter{		get { return GetRegisteredEvent("20"); }
		set{ ReplaceRegisteredEvent("20",value);}
		}
		int onlyArcherVictoryCounter{		get { return GetRegisteredEvent("21"); }
		set{ ReplaceRegisteredEvent("21",value);}
		}
		int noCommonEnemyCounter{		get { return GetRegisteredEvent("22"); }
		set{ ReplaceRegisteredEvent("22",value);}
		}
		int noCommonEnemyKillCounter{		get { return GetRegisteredEvent("23"); }
		set{ ReplaceRegisteredEvent("23",value);}
		}
		int allVictoryVictoryCounter{		get { return GetRegisteredEvent("24"); }
		set{ ReplaceRegisteredEvent("24",value);}
		}
		int aloneVictoryCounter{		get { return GetRegisteredEvent("25"); }
		set{ ReplaceRegisteredEvent("25",value);}
		}

	/// <summary>
	/// This method does not check nonvalidTiming. Every command sets value1 to 1 instead of adding,
	/// so these keys act as flags that stay at 1 however many victories occur. Inside each case,
	/// the first command uses the object made above, and IPCC is an alias of ipcc that is pointed
	/// at each new object. Team numbers pick which extra flags are set, and an unknown victory type
	/// only logs an error.
	/// </summary>
	public void RegisterVictory(GameController.VictoryType victoryType,Team desolationTeam,Team retreatTeam)
	{
		IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
		ipcc.value1 = 1;IntPropertyChangeCommand IPCC=ipcc;
		switch (victoryType){
		case GameController.VictoryType.Elimination:
			IPCC.value2 = onlyArcherVictoryCounter;
			IPCC.OnApplyChange+=setonlyArcherVictoryCounter;
			GameController.Instance.PerformCommand(IPCC);

			if (TeamHelper.GetTeamNumber(desolationTeam)==1){
				ipcc = new IntPropertyChangeCommand();
				ipcc.value1 = 1;IPCC=ipcc;
				IPCC.value2 = challengeVictoryCounter;
				IPCC.OnApplyChange+=setChallengeVictoryCounter;
				GameController.Instance.PerformCommand(IPCC);
			}
			if (TeamHelper.GetTeamNumber(desolationTeam)==3){
				ipcc = new IntPropertyChangeCommand();
				ipcc.value1 = 1;IPCC=ipcc;
				IPCC.value2 = thirdTeamEliminationCounter;
				IPCC.OnApplyChange+=setThirdTeamEliminationCounter;
				GameController.Instance.PerformCommand(IPCC);
			}
			if (TeamHelper.GetTeamNumber(retreatTeam)==2){
				ipcc = new IntPropertyChangeCommand();
				ipcc.value1 = 1;IPCC=ipcc;
				IPCC.value2 = noKillVictoryCounter;
				IPCC.OnApplyChange+=setNoKillVictoryCounter;
				GameController.Instance.PerformCommand(IPCC);
			}
			// Both cases set their final flag only when stat "13" from StatsController is 0.
			if (StatsController.Instance.GetStat("13")==0){
				ipcc = new IntPropertyChangeCommand();
				ipcc.value1 = 1;IPCC=ipcc;
				IPCC.value2 = allVictoryVictoryCounter;
				IPCC.OnApplyChange+=setAllVictoryCounter;
				GameController.Instance.PerformCommand(IPCC);
			}
			break;
		case GameController.VictoryType.Desecration:
			IPCC.value2 = noCommonEnemyCounter;
			IPCC.OnApplyChange+=setnoCommonEnemyCounter;
			GameController.Instance.PerformCommand(IPCC);

			if (TeamHelper.GetTeamNumber(desolationTeam)==2){
				ipcc = new IntPropertyChangeCommand();
				ipcc.value1 = 1;IPCC=ipcc;
				IPCC.value2 = stealVictoryCounter;
				IPCC.OnApplyChange+=setStealVictoryCounter;
				GameController.Instance.PerformCommand(IPCC);
			}
			if (TeamHelper.GetTeamNumber(retreatTeam)==1){
				ipcc = new IntPropertyChangeCommand();
				ipcc.value1 = 1;IPCC=ipcc;
				IPCC.value2 = cleanVictoryCounter;
				IPCC.OnApplyChange+=setCleanVictoryCounter;
				GameController.Instance.PerformCommand(IPCC);
			}
			if (TeamHelper.GetTeamNumber(retreatTeam)==3){
				ipcc = new IntPropertyChangeCommand();
				ipcc.value1 = 1;IPCC=ipcc;
				IPCC.value2 = thirdTeamRetreatCounter;
				IPCC.OnApplyChange+=setThirdTeamRetreatCounter;
				GameController.Instance.PerformCommand(IPCC);
			}
			// Sets key "23" when HasUniqueVictoryUnit is true for the desolation team.
			if (VictoryUnit.HasUniqueVictoryUnit(desolationTeam))
			{
				ipcc = new IntPropertyChangeCommand();
				ipcc.value1 = 1;IPCC=ipcc;
				IPCC.value2 = noCommonEnemyKillCounter;
				IPCC.OnApplyChange+=setnoCommonEnemyKillCounter;
				GameController.Instance.PerformCommand(IPCC);
			}
			if (StatsController.Instance.GetStat("13")==0){
				ipcc = new IntPropertyChangeCommand();
				ipcc.value1 = 1;IPCC=ipcc;
				IPCC.value2 = aloneVictoryCounter;
				IPCC.OnApplyChange+=setAloneVictoryCounter;
				GameController.Instance.PerformCommand(IPCC);
			}
			break;
		default:
			DebugUtils.LogError("unknown victory reason");
			break;
		}


	}

	int IndianaCounter{		get { return GetRegisteredEvent("26"); }
		set{ ReplaceRegisteredEvent("26",value);}
		}
	int GusCounter{		get { return GetRegisteredEvent("27"); }
		set{ ReplaceRegisteredEvent("27",value);}
		}
	int CharacterCounter{		get { return GetRegisteredEvent("29"); }
		set{ ReplaceRegisteredEvent("29",value);}
		}

	/// <summary>
	/// Each uid is a separate if, but a card has one uid, so at most one counter rises per call:
	/// 1003 to key "26", 1004 to key "27", 1002 to key "29".
	/// </summary>
	public void RegisterEndMovementEvent(Card cardLastUsed)
	{
		if (nonvalidTiming) return;
		if (cardLastUsed.uid ==1003)
		{
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = IndianaCounter;
			ipcc.value1 = IndianaCounter+1;
			ipcc.OnApplyChange+=setIndianaCounter;
			GameController.Instance.PerformCommand(ipcc);
		}
		if (cardLastUsed.uid ==1004)
		{
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = GusCounter;
			ipcc.value1 = GusCounter+1;
			ipcc.OnApplyChange+=setGusCounter;
			GameController.Instance.PerformCommand(ipcc);
		}
		if (cardLastUsed.uid ==1002)
		{
			IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
			ipcc.value2 = CharacterCounter;
			ipcc.value1 = CharacterCounter+1;
			ipcc.OnApplyChange+=setCharacterCounter;
			GameController.Instance.PerformCommand(ipcc);
		}
	}
	/// <summary>
	/// These public counters are read and written directly, not through commands, and writing 0 or
	/// less removes the key.
	/// </summary>
	public int succesEasyChallenges{ 
		get 
		{  
			return (GetRegisteredEvent("30")); 
		} 
		set { ReplaceRegisteredEvent("30",value);}
		}
	public int succesMediumChallenges{ 
		get 
		{  
			return (GetRegisteredEvent("31")); 
		} 
		set { ReplaceRegisteredEvent("31",value);}
		}
	public int succesHardChallenges{ 
		get 
		{  
			return (GetRegisteredEvent("32")); 
		} 
		set { ReplaceRegisteredEvent("32",value);}
		}
	public int succesAllChallenges{ 
		get 
		{  
			return (GetRegisteredEvent("42")); 
		} 
		set { ReplaceRegisteredEvent("42",value);}
		}

	public int succesTutorials{ 
		get 
		{  
			return (GetRegisteredEvent("33")); 
		} 
		set { ReplaceRegisteredEvent("33",value);}
		}

	/// <summary>
	/// cannoneerCounter is a private running total. Key "40" exists only while it is at least 5;
	/// for example, amounts 3 then 2 give 5 and set the flag.
	/// </summary>
	void setCannoneerCounter (int value){
		cannoneerCounter = value;
		if (value>=5) registeredEvents["40"] = 1;else registeredEvents.Remove("40");
	}

	/// <summary>
	/// Adds the full amount in one step, so a single large amount can cross the 5 threshold at
	/// once.
	/// </summary>
	public void RegisterCannoneerEvent(BaseUnit srcUnit,int amount)
	{
		if (nonvalidTiming) return;
		if (srcUnit.identifier=="cannoneer")
		{
				IntPropertyChangeCommand ipcc = new IntPropertyChangeCommand();
				ipcc.value2 = cannoneerCounter;
				ipcc.value1 = cannoneerCounter+amount;
				ipcc.OnApplyChange+=setCannoneerCounter;
				GameController.Instance.PerformCommand(ipcc);
		}
	}
	
	/// <summary>
	/// The setters from here to the end are the OnApplyChange targets passed to the commands above.
	/// Each writes through a property into ReplaceRegisteredEvent, so a value of 0 or less removes
	/// the key instead of storing it.
	/// </summary>
	void setColonelKillCounter(int value){
		ColonelKilled = value;
	}
	
	void setDamageCounter6(int value){
		damage6Counter = value;;
	}

	void setHealDoctorCounter(int value){
		HealDoctorCounter = value;
	}
	void setPowderKegs(int value){
		PowderKegs = value;
	}

	void setDamageTotalCounter (int value){
		DamageTotalCounter = value;
	}
	void setHitCounter (int value){
		hitCounter = value;
	}
	void setHitCounter6(int value){
		hit6Counter = value;
	}
	void setKnockCounter (int value){
		knockCounter = value;
	}
	void setPowderFullKegs(int value){
		PowderFullKegs = value;
	}

	/// <summary>
	/// Victory setters receive 1 from RegisterVictory when the command sets value1, or the earlier
	/// value2 for whatever use the command makes of it.
	/// </summary>
	void setStealVictoryCounter (int value){
		stealVictoryCounter = value;
	}

	void setDogCounter (int value){
		dogCounter = value;
	}
	void setEnemyKillCounter (int value){
		EnemiesKilled = value;
	}
	void setTeleporterKillCounter (int value){
		TeleporterKilled = value;
	}
	void setDragonKillCounter (int value){
		DragonCounter = value;
	}
	void setChaosKillCounter (int value){
		ChaosKillCounter = value;
	}
	void setCaptainFlintHitCounter (int value){
		Hitcounter = value;
	}
	void setKillCounter (int value){
		KillCounter = value;
	}



	void setAllVictoryCounter (int value){
		allVictoryVictoryCounter = value;
	}
	void setCleanVictoryCounter (int value){
		cleanVictoryCounter = value;
	}
	void setonlyArcherVictoryCounter (int value){
		onlyArcherVictoryCounter = value;
	}
	void setAloneVictoryCounter (int value){
		aloneVictoryCounter = value;
	}
	void setnoCommonEnemyKillCounter (int value){
		noCommonEnemyKillCounter = value;
	}
	void setChallengeVictoryCounter (int value){
		challengeVictoryCounter = value;
	}
	
	void setThirdTeamEliminationCounter (int value){
		thirdTeamEliminationCounter = value;
	}
	
	void setThirdTeamRetreatCounter (int value){
		thirdTeamRetreatCounter = value;
	}
	
	void setNoKillVictoryCounter (int value){
		noKillVictoryCounter = value;
	}
	void setnoCommonEnemyCounter (int value){
		noCommonEnemyCounter = value;
	}
	/// <summary>
	/// Key "26" is also cleared through this property in CleanRegisteredAchievements.
	/// </summary>
	void setIndianaCounter (int value){
		IndianaCounter = value;
	}
	void setGusCounter (int value){
		GusCounter = value;
	}
	void setCharacterCounter (int value){
		CharacterCounter = value;
	}

	/// <summary>
	/// Receives the archer full-health kill count for key "7" from RegisterDeathEvent.
	/// </summary>
	void setToggleCounter (int value){
		toggleCounter = value;
	}
}
