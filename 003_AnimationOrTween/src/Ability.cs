/*
 * Defines a game ability that is read from a JSON hashtable, attached to a unit, and then run in
 * response to game events. Setting unitOwner subscribes the ability to the events its execution
 * frequency selects, and clearing it unsubscribes them. When one of those events fires, the
 * ability checks the target tile against its turn window, range, line of sight and a condition. It
 * then runs its effects one after another and finally calls a completion callback. The condition
 * is either a parsed ExpressionEval string or a static method on a type named AECache, found by
 * reflection. Init must run before any target check, because it builds these evaluators and
 * initializes the effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ExpressionEvaluation;

public class Ability : JsonInterface {
	/// <summary>
	/// Default-constructed instance that ToJsonObject compares against, so only fields that differ
	/// from a fresh Ability are written.
	/// </summary>
	public static readonly Ability DEFAULT = new Ability();
	
	public int UID;
	public string name = string.Empty;
	public AbilityType abilityType = AbilityType.Other;
	public int rangeMin;
	public int rangeMax;
	public string expression = string.Empty;
	/// <summary>
	/// Name of a static method on AECache; when Init finds it, that method replaces the parsed
	/// expression in every condition check.
	/// </summary>
	private string expressionClassName;
	public AbilityDuration duration;
	/// <summary>
	/// Init resets durationValue to durationMax, and each finished application of a Temporal
	/// ability lowers durationValue by one.
	/// </summary>
	public int durationMax = 1;
	public int durationValue = 1;
	public ExecutionFrequency execution;
	public GridTriggerEvent gridTriggerEvent = GridTriggerEvent.Enter;
	/// <summary>
	/// Component added to the unit owner's game object only while a PerTrigger ability is active.
	/// </summary>
	private HexTrigger hexTrigger;
	public string customEvent;
	public int view = 50;
	public bool directView = true;
	public string directViewExpressionString = string.Empty;
	private string directViewExpressionClassName;
	public bool removeOnOwnerDie;
	/// <summary>
	/// The ability still runs while its owner is dead (e.g. an effect on death).
	/// </summary>
	public bool autoExecuteOnDie;
	/// <summary>
	/// Effect: the ability is applied by the unit's own action (ApplyUnitAbilitiesAction); Event: it
	/// only fires on its events.
	/// </summary>
	public FieldAbilityCheckType effectType = FieldAbilityCheckType.Effect;
	/// <summary>
	/// The effect text a card gives its ability (challenge and tutorial decks); VerifyParameter
	/// makes it the ability's condition expression.
	/// </summary>
	public string parameter = string.Empty;
	/// <summary>
	/// Further abilities a card carries beside its main one.
	/// </summary>
	public List<Ability> extraAbilities = new List<Ability>();
	private bool hasClassMethod;
	private MethodInfo expressionMethodInfo;
	private ExpressionEval expressionEval;
	/// <summary>
	/// The unit that last fired the hex trigger; for PerTrigger abilities it is passed to the
	/// condition as the parent.
	/// </summary>
	[NonSerialized][HideInInspector]
	public BaseUnit trigger;
	/// <summary>
	/// Cleared in InvokeCallback at the end of every application.
	/// </summary>
	public RefVal refValue;
	private bool hasDirectViewExpressionClassMethod;
	private MethodInfo directViewExpressionMethodInfo;
	private ExpressionEval directViewExpressionEval;
	public List<AbilityEffect> effects = new List<AbilityEffect> ();
	public List<ExcludeAbility> excludeAbilities = new List<ExcludeAbility> ();
	public bool limitTargers;
	public ApplicationTarget applyTarget;
	public bool skipPath;
	/// <summary>
	/// ID of ownerUnit; the ownerUnit setter keeps it in sync, and a value above zero lets
	/// OnUnitAssociated look up the unit or wait for it to appear.
	/// </summary>
	public int unitUID = -1;
	/// <summary>
	/// Window checked with Utils.InRange against currentGame.ct, but only while GameController
	/// reports a game is playing.
	/// </summary>
	public int turnMin = -1;
	public int turnMax = int.MaxValue;
	/// <summary>
	/// True while the ability listens to the global OnUnitUIDChanged and OnUnitCreated messages for
	/// the unit with unitUID.
	/// </summary>
	bool waitingForUnitCreation = false;
	/// <summary>
	/// State of the application in progress; a new ApplyAbility call overwrites all three.
	/// </summary>
	private Tile currentTargetTile;
	private int currentEffect;
	private Callback appDoneCallback;
	private BaseUnit _ownerUnit;
	/// <summary>
	/// The unit identified by unitUID, kept separate from unitOwner, which is the unit whose events
	/// the ability listens to.
	/// </summary>
	public BaseUnit ownerUnit {
		get {
			return _ownerUnit;
		}
		set {
			if(_ownerUnit != value) {
				_ownerUnit = value;
				unitUID = _ownerUnit.ID;
			}
		}
	}
	private int range;
	/// <summary>
	/// Set by IsValidTarget to the measured distance to the tile, or to int.MaxValue when no
	/// distance is measured, and then handed to the condition.
	/// </summary>
	public int Range {
		get {
			return range;
		}
		protected set {
			range = value;
		}
	}
	
	bool isActive = true;
	/// <summary>
	/// On activation the flag is set before the trigger is built; on deactivation the trigger is
	/// removed before the flag is cleared. An inactive ability rejects every target and ends any
	/// application at once.
	/// </summary>
	public bool IsActive {
		get {
			return isActive;
		}
		set {
			if(isActive != value) {
				if(value) {
					isActive = value;
					ActivateTrigger();
				}
				else {
					DeactivateTrigger();
					isActive = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Five-slot argument buffer shared by all instances and refilled before each reflected call,
	/// in the order tile, first unit, second unit, parent, range.
	/// </summary>
	private static object[] objArray = new object[5];
	/// <summary>
	/// Abilities whose application has started and not yet finished: ApplyAbility adds them and
	/// InvokeCallback removes them.
	/// </summary>
	public static List<Ability> abilityInstances = new List<Ability> ();
	
	public ExpressionEval directViewExpression {
		get {
			return directViewExpressionEval;
		}
		protected set {
			directViewExpressionEval = value;
		}
	}
	
	private BaseUnit _unitOwner;
    public Ability()
    {
    }
    public Ability(Hashtable jsonObject)
      : base(jsonObject)
    {
    }

	/// <summary>
	/// On a change, the old owner is detached before the new one is attached, so listeners never
	/// stay on two units; assigning null only detaches.
	/// </summary>
	public BaseUnit unitOwner {
		get {
			return _unitOwner;
		}
		set {
			if(_unitOwner != value) {
				if(_unitOwner != null) {
					OnUnitDeAssociated(_unitOwner);
				}
				_unitOwner = value;
				if(value != null) {
					OnUnitAssociated(_unitOwner);
				}
			}
		}
	}

	/// <summary>
	/// First resolves ownerUnit from unitUID, or starts waiting for that unit if it does not exist
	/// yet. It then subscribes according to the execution frequency, and frequencies not listed
	/// subscribe to nothing.
	/// </summary>
	protected virtual void OnUnitAssociated (BaseUnit owner)
	{
		if(ownerUnit == null && unitUID > 0) {
			BaseUnit tempUnit = BaseUnit.GetBaseUnitByID(unitUID);
			if(tempUnit != null) {
				ownerUnit = tempUnit;
			}
			else {
				waitingForUnitCreation = true;
				Messenger.AddListener<BaseUnit>("OnUnitUIDChanged", OnUnitUIDChanged);
				Messenger.AddListener<BaseUnit>("OnUnitCreated", OnUnitCreatedWithUID);
			}
		}
		if(removeOnOwnerDie && ownerUnit != null)
			ownerUnit.AddListener<BaseUnit>("OnDie", OnUnitDie);
		switch(execution) {
		case ExecutionFrequency.PerAnyAction:
			Messenger.AddListener<GameAction>("OnActionExecuted", OnAction);
			break;
		case ExecutionFrequency.PerTrigger:
			if(isActive) {
				ActivateTrigger ();
			}
			break;
		case ExecutionFrequency.PerAttack:
			owner.AddListener<Tile,Tile>("OnUnitsAttacked", OnAttack);
			break;
		case ExecutionFrequency.PreAttack:
			owner.AddListener<Tile,Tile>("OnUnitsAttacking", OnAttack);
			break;
		case ExecutionFrequency.CustomEvent:
			if(!string.IsNullOrEmpty(customEvent)) {
				owner.AddListener<BaseUnit>(customEvent, CustomEventArgChange);
			}
			else {
				DebugUtils.LogError("Custom event name can not be empty");
			}
			break;
		}
		
		// Effects share the owner; IsValidTarget rejects every tile when effects[0].unitOwner
		// differs from unitOwner.
		for (int i = 0; i < effects.Count; i++) {
			effects[i].unitOwner = owner;
		}
	}

	/// <summary>
	/// Mirrors OnUnitAssociated; the global unit-creation listeners are removed only while the
	/// ability is still waiting.
	/// </summary>
	protected virtual void OnUnitDeAssociated (BaseUnit owner)
	{
		if(removeOnOwnerDie && ownerUnit != null)
			ownerUnit.RemoveListener<BaseUnit>("OnDie", OnUnitDie);
		if(ownerUnit == null && unitUID > 0 && waitingForUnitCreation) {
            waitingForUnitCreation = false;
            Messenger.RemoveListener<BaseUnit>("OnUnitUIDChanged", OnUnitUIDChanged);
            Messenger.RemoveListener<BaseUnit>("OnUnitCreated", OnUnitCreatedWithUID);
        }
		switch(execution) {
		case ExecutionFrequency.PerAnyAction:
			Messenger.RemoveListener<GameAction>("OnActionExecuted", OnAction);
			break;
		case ExecutionFrequency.PerTrigger:
			DeactivateTrigger();
			break;
		case ExecutionFrequency.PerAttack:
			owner.RemoveListener<Tile,Tile>("OnUnitsAttacked", OnAttack);
			break;
		case ExecutionFrequency.PreAttack:
			owner.RemoveListener<Tile,Tile>("OnUnitsAttacking", OnAttack);
			break;
		case ExecutionFrequency.CustomEvent:
			if(!string.IsNullOrEmpty(customEvent)) {
				owner.RemoveListener<BaseUnit>(customEvent, CustomEventArgChange);
			}
			break;
		}
		
		for (int i = 0; i < effects.Count; i++) {
			effects[i].unitOwner = null;
		}
	}

    /// <summary>
    /// For example, an Instant ability with durationMax 5 becomes Temporal with durationMax 1 and
    /// durationValue 1, so it removes itself after one full application.
    /// </summary>
    public void Init()
    {
		if(duration == AbilityDuration.Instant) {
			duration = AbilityDuration.Temporal;
			durationMax = 1;
		}
		durationValue = durationMax;
		excludeAbilities.RemoveAll(exclude => exclude == null);
		// If the AECache type or a named method is missing, the matching flag stays false and the
		// string expressions are parsed instead.
		Type AECacheType = Type.GetType ("AECache");
		hasClassMethod = !string.IsNullOrEmpty(expressionClassName) && AECacheType != null && AECacheType.GetMethod(expressionClassName) != null;
		expressionMethodInfo = hasClassMethod ? AECacheType.GetMethod(expressionClassName) : null;
		hasDirectViewExpressionClassMethod = !string.IsNullOrEmpty(directViewExpressionClassName) && AECacheType != null && AECacheType.GetMethod(directViewExpressionClassName) != null;
		directViewExpressionMethodInfo = hasDirectViewExpressionClassMethod ? AECacheType.GetMethod(directViewExpressionClassName) : null;
		SetExpression();
		if(!hasDirectViewExpressionClassMethod) {
			// A blank direct-view expression becomes "true", so the evaluator always has a
			// parseable condition.
			if(string.IsNullOrEmpty(directViewExpressionString.Trim()))
				directViewExpressionString = "true";
			directViewExpression = new ExpressionEval(directViewExpressionString);
			ExpressionEvalUtils.SetAbstractClassInstance(directViewExpression);
			directViewExpression.Parse();
		}

		for (int i = 0; i < effects.Count; i++) {
			effects[i].Init(this);
		}
    }
	
	/// <summary>
	/// A non-empty parameter replaces expression and is re-parsed; SetExpression skips this when a
	/// reflected method is the condition.
	/// </summary>
	public void VerifyParameter () {
		if(string.IsNullOrEmpty(parameter))
			return;
		expression = parameter;
		SetExpression();
	}

	/// <summary>
	/// Parses expression into a fresh evaluator unless a reflected method serves as the condition.
	/// </summary>
	public void SetExpression () {
		if(hasClassMethod) return;
		expressionEval = new ExpressionEval(expression);
		ExpressionEvalUtils.SetAbstractClassInstance(expressionEval);
		expressionEval.Parse();
	}
	
	void ActivateTrigger () {
		if(execution == ExecutionFrequency.PerTrigger)
			InitializeHelperTrigger();
	}

	void DeactivateTrigger () {
		if(execution == ExecutionFrequency.PerTrigger)
			RemoveHelperTrigger();
	}
	
	/// <summary>
	/// Does nothing if a trigger already exists. Otherwise it builds one with radius rangeMax on
	/// unitOwner, so unitOwner must be set. The event bits are tested separately, so Enter and Exit
	/// can both be subscribed.
	/// </summary>
	void InitializeHelperTrigger () {
		if(hexTrigger != null)
			return;
		else {
			HexTrigger hexTriggerInstance = unitOwner.gameObject.AddComponent<HexTrigger>();
			hexTriggerInstance.Owner = unitOwner;
			hexTriggerInstance.radius = rangeMax;
			if((gridTriggerEvent & GridTriggerEvent.Enter) == GridTriggerEvent.Enter) {
				hexTriggerInstance.AddListener<HexTrigger,BaseUnit>("OnHexTriggerEnter", OnHexTriggerEnter);
			}
			if((gridTriggerEvent & GridTriggerEvent.Exit) == GridTriggerEvent.Exit) {
				hexTriggerInstance.AddListener<HexTrigger,BaseUnit>("OnHexTriggerExit", OnHexTriggerExit);
			}
			hexTrigger = hexTriggerInstance;
			hexTrigger.Init ();
		}
		
	}
	
	void RemoveHelperTrigger () {
		if(hexTrigger == null)
			return;
		// Owner is cleared before Destroy, since Unity destroys the component only later in the
		// frame.
		hexTrigger.Owner = null;
		UnityEngine.Object.Destroy (hexTrigger);
		hexTrigger = null;
	}

	/// <summary>
	/// Decides whether a unit qualifies. Exclude rules are checked first: an entry with on set
	/// looks for the excluded ability tied to unitOwner, and an entry without it looks for the
	/// ability at all. A null unit never qualifies.
	/// </summary>
	bool IsValidTrigger (BaseUnit unit) {
		if(unit == null)
			return false;
		for (int i = 0; i < excludeAbilities.Count; i++) {
			if(excludeAbilities[i].on) {
				if(unitOwner != null && unit.GetAbilityByUIDFromBaseUnitData(excludeAbilities[i].id, unitOwner) != null) {
					return false;
				}
			}
			else if(unit.GetAbilityByUIDFromBaseUnitData(excludeAbilities[i].id) != null) {
				return false;
			}
		}
		if(hasClassMethod) {
			// Range here is whatever the last IsValidTarget call left in it.
			objArray[0] = unit.GetTile();
			objArray[1] = unitOwner;
			objArray[2] = unit;
			objArray[3] = execution == ExecutionFrequency.PerTrigger ? trigger : null;
			objArray[4] = Range;
			return (bool)expressionMethodInfo.Invoke (null, objArray);
		}
		
		ExpressionEvalUtils.SetVariable(expressionEval, unit, unitOwner);
		if(execution == ExecutionFrequency.PerTrigger) {
			ExpressionEvalUtils.SetParent(expressionEval, unit, trigger);
		}
		return expressionEval.Eval();
	}
	public virtual bool IsValidTarget (Tile tile) {
		return IsValidTarget(tile, false);
	}
	/// <summary>
	/// Checks run in this order: active, has effects, effects' owner matches, turn window, range,
	/// line of sight, condition. Example: with rangeMin 1 and rangeMax 3, a tile with move cost 4
	/// fails the range check. When calculatingApplication is true, both range and line of sight are
	/// skipped.
	/// </summary>
	public virtual bool IsValidTarget (Tile tile, bool calculatingApplication) {
		if(!isActive)
			return false;
		if(effects.Count == 0)
			return false;
		if(unitOwner != effects[0].unitOwner)
			return false;
		if(!GameController.IsPlaying() || Utils.InRange (NetworkController.Instance.currentGame.ct, turnMin, turnMax)) {
			Range = int.MaxValue;
			if(unitOwner != null && !calculatingApplication) {
				if(!calculatingApplication && execution != ExecutionFrequency.PerTrigger) {
					// Movement abilities with a Move effect measure path distance, passing
					// !directView to PathFinder; all others use the tile move cost.
					if(abilityType == AbilityType.Movement && HasMoveEffect()) {
						Range = PathFinder.Distance(unitOwner.GetTile(), tile, true, !directView);
					}
					else {
						Range = unitOwner.GetTile().GetMoveCost(tile);
					}
					if(!Utils.InRange (Range, rangeMin, rangeMax))
						return false;
				}
				if(hasDirectViewExpressionClassMethod) {
					if(directView && !unitOwner.GetTile().TrySelectSpacialReachableTilesAlongLine(tile, unitOwner, HelperIsValidTrigger))
						return false;
				}
				else if(directView && !unitOwner.GetTile().TrySelectSpacialReachableTilesAlongLine(tile, unitOwner, directViewExpression))
					return false;
			}
			// Tile variables and Range are set before the units are tested, so every per-unit
			// evaluation sees them.
			if(!hasClassMethod) {
				ExpressionEvalUtils.SetAbstractClassInstance(expressionEval);
				ExpressionEvalUtils.SetTileVariable(expressionEval, tile, unitOwner, Range);
			}
			// A tile with units passes if any unit passes IsValidTrigger; otherwise it falls
			// through to false. An empty tile evaluates the condition once with the unit slots
			// left null.
			if(tile.GetAllUnits().Count > 0) {
				if(tile.ContainsUnit(IsValidTrigger)) {
					return true;
				}
			}
			else {
				if(hasClassMethod) {
					objArray[0] = tile;
					objArray[1] = unitOwner;
					objArray[2] = null;
					objArray[3] = null;
					objArray[4] = Range;
					return (bool)expressionMethodInfo.Invoke (null, objArray);
				}
				return expressionEval.Eval();
			}
		}
		return false;
	}
	
	/// <summary>
	/// Adapter that lets the reflected direct-view method serve as the per-tile callback for
	/// TrySelectSpacialReachableTilesAlongLine.
	/// </summary>
	bool HelperIsValidTrigger (Tile tile, BaseUnit trigger, BaseUnit excluded, BaseUnit parent, int range) {
		objArray[0] = tile;
		objArray[1] = trigger;
		objArray[2] = excluded;
		objArray[3] = parent;
		objArray[4] = range;
		return (bool)directViewExpressionMethodInfo.Invoke (null, objArray);
	}
	
	void OnAction (GameAction action) {
		if(execution == ExecutionFrequency.PerAnyAction && unitOwner != null) {
			ApplyAbility(action.tile, action.tile2);
		}
	}
	
	/// <summary>
	/// Ignores events from any other trigger component; actor is stored first so that
	/// IsValidTrigger passes it as the parent.
	/// </summary>
	void OnHexTriggerEnter (HexTrigger trigger, BaseUnit actor) {
		if(execution != ExecutionFrequency.PerTrigger || trigger != hexTrigger || (gridTriggerEvent & GridTriggerEvent.Enter) != GridTriggerEvent.Enter)
			return;
		
		this.trigger = actor;
		ApplyAbility(unitOwner.GetTile(), actor.GetTile());
	}
	
	/// <summary>
	/// Unlike enter, exit also requires the actor to pass IsValidTrigger before the ability is
	/// applied.
	/// </summary>
	void OnHexTriggerExit (HexTrigger trigger, BaseUnit actor) {
		if(execution != ExecutionFrequency.PerTrigger || trigger != hexTrigger || (gridTriggerEvent & GridTriggerEvent.Exit) != GridTriggerEvent.Exit || !IsValidTrigger(actor))
			return;
		
		this.trigger = actor;
		ApplyAbility(unitOwner.GetTile(), actor.GetTile());
	}
	
	void OnAttack (Tile owner, Tile targetTile) {
		ApplyAbility(owner, targetTile);
	}
	
	void ApplyAbility (Tile owner, Tile targetTile) {
		ApplyAbility(owner, targetTile, null);
	}
	
	void ApplyAbility (BaseUnit owner, BaseUnit target) {
		ApplyAbility(owner, target, null);
	}
	
	/// <summary>
	/// When the passed owner qualifies and applyTarget is Owner, the ability applies from that
	/// unit's tile; otherwise from unitOwner's tile. target must not be null.
	/// </summary>
	public void ApplyAbility (BaseUnit owner, BaseUnit target, Callback callback) {
		if(IsValidTrigger(owner) && applyTarget == ApplicationTarget.Owner) {
			ApplyAbility(owner.GetTile(), target.GetTile(), callback);
		}
		else {
			ApplyAbility(unitOwner.GetTile(), target.GetTile(), callback);
		}
	}
	
	/// <summary>
	/// The ability is registered before anything else, so every path ends in InvokeCallback, which
	/// unregisters it. The tile checked is the owner tile for Owner, unitOwner's tile for Self, and
	/// targetTile otherwise.
	/// </summary>
	public void ApplyAbility (Tile owner, Tile targetTile, Callback callback) {
		AddAbilityToActive();
		appDoneCallback = callback;
		if(!isActive) {
			InvokeCallback();
			return;
		}
		Tile checkTarget = targetTile;
		if(applyTarget == ApplicationTarget.Owner && owner != null) {
			checkTarget = owner;
		}
		else if(applyTarget == ApplicationTarget.Self && unitOwner != null) {
			checkTarget = unitOwner.GetTile();
		}
		currentEffect = 0;
		appDoneCallback = callback;
		if(checkTarget != null && IsValidTarget (checkTarget)) {
			currentTargetTile = checkTarget;
			ApplyEffect();
		}
		else {
			InvokeCallback();
		}
	}

	void AddAbilityToActive () {
		abilityInstances.Add(this);
	}

	void InvokeCallback () {
		refValue = null;
		abilityInstances.Remove(this);
		if(appDoneCallback != null)
			appDoneCallback();
	}

	/// <summary>
	/// Handed to each effect as its done-callback, so the next effect starts only when the previous
	/// one reports completion.
	/// </summary>
	void ApplyNextEffect () {
		ApplyEffect ();
	}

	/// <summary>
	/// Example with two effects: currentEffect goes 0→1 and effects[0] runs; its callback moves it
	/// to 2 and effects[1] runs; then 2 equals Count and the callback fires. The duration is
	/// decremented after the caller's callback, so a Temporal ability with durationValue 1 is
	/// removed afterwards.
	/// </summary>
	void ApplyEffect () {
		if(currentEffect < effects.Count) {
			currentEffect ++;
			effects[currentEffect-1].ApplyAbility(currentTargetTile, ApplyNextEffect);
		}
		else {
			InvokeCallback();
			currentTargetTile = null;
			if(duration == AbilityDuration.Temporal) {
				durationValue --;
				if(durationValue <= 0) {
					RemoveAbility();
				}
			}
		}
	}

	/// <summary>
	/// Removal is handed to the attached unit; an unattached ability does nothing.
	/// </summary>
	public void RemoveAbility () {
		if(unitOwner != null) {
			unitOwner.RemoveAbilityHandler(this);
		}
	}

	/// <summary>
	/// Reacts only to the death of ownerUnit, not of other units sending OnDie.
	/// </summary>
	void OnUnitDie (BaseUnit unit) {
		if(removeOnOwnerDie && ownerUnit != null && ownerUnit == unit) {
			RemoveAbility();
		}
	}

	/// <summary>
	/// Applies from the owner's tile to the tile of the unit carried by the custom event.
	/// </summary>
	void CustomEventArgChange (BaseUnit unit) {
		if(execution != ExecutionFrequency.CustomEvent)
			return;
		ApplyAbility (unitOwner.GetTile(), unit.GetTile());
	}

	public List<AbilityEffect> GetEffects (AbilityEffectType effectType) {
		List<AbilityEffect> list = new List<AbilityEffect>();
		for (int i = 0; i < effects.Count; i++) {
			if(effects[i].effectType == effectType)
				list.Add(effects[i]);
		}
		return list;
	}

	/// <summary>
	/// Non-zero only while an application is in progress, since currentTargetTile is set only from
	/// the valid-target check until the last effect finishes.
	/// </summary>
	public int DistanceBetweenOwnerAndTarget () {
		if(unitOwner != null && currentTargetTile != null)
			return unitOwner.GetTile().GetMoveCost(currentTargetTile);
		return 0;
	}

	void OnUnitUIDChanged (BaseUnit unit) {
		OnUnitCreated(unit);
	}

	void OnUnitCreatedWithUID (BaseUnit unit) {
		OnUnitCreated(unit);
	}

	/// <summary>
	/// Acts only when the ability is waiting and the IDs match. It then also adds the OnDie
	/// listener that OnUnitAssociated could not add without ownerUnit.
	/// </summary>
	void OnUnitCreated (BaseUnit unit) {
		if(!waitingForUnitCreation || ownerUnit != null || unitUID <= 0 || unitUID != unit.ID) {
			return;
		}
		waitingForUnitCreation = false;
		ownerUnit = unit;
		Messenger.RemoveListener<BaseUnit>("OnUnitUIDChanged", OnUnitUIDChanged);
		Messenger.RemoveListener<BaseUnit>("OnUnitCreated", OnUnitCreatedWithUID);
		if(removeOnOwnerDie && ownerUnit != null)
			ownerUnit.AddListener<BaseUnit>("OnDie", OnUnitDie);
	}

	bool HasMoveEffect () {
		foreach (var item in effects) {
			if(item.effectType == AbilityEffectType.Move) {
				return true;
			}
		}
		return false;
	}

	public List<Ability> QueryCreatedAbilities () {
		List<Ability> list = new List<Ability>();
		AddAbilities(ref list, ref effects);
		return list;
	}

	/// <summary>
	/// Walks the effect tree depth first, collecting abilityToAdd from every AddAbility effect,
	/// nested ones included.
	/// </summary>
	void AddAbilities (ref List<Ability> list, ref List<AbilityEffect> effectList) {
		foreach (var item in effectList) {
			if(item.effectType == AbilityEffectType.AddAbility) {
				list.Add(item.abilityToAdd);
			}
			AddAbilities(ref list, ref item.effects);
		}
	}

	/// <summary>
	/// Copies the configuration fields and clones each exclude rule and effect. parameter,
	/// extraAbilities, owners, evaluators, reflected methods and the trigger are not carried over,
	/// so the clone needs Init and a unitOwner.
	/// </summary>
	public Ability Clone () {
		Ability ability = new Ability();
		ability.UID = UID;
		ability.name = name;
		ability.abilityType = abilityType;
		ability.rangeMin = rangeMin;
		ability.rangeMax = rangeMax;
		ability.expression = expression;
		ability.autoExecuteOnDie = autoExecuteOnDie;
		ability.effectType = effectType;
		ability.expressionClassName = expressionClassName;
		ability.duration = duration;
		ability.durationMax = durationMax;
		ability.durationValue = durationValue;
		ability.execution = execution;
		ability.gridTriggerEvent = gridTriggerEvent;
		ability.customEvent = customEvent;
		ability.view = view;
		ability.directView = directView;
		ability.directViewExpressionString = directViewExpressionString;
		ability.directViewExpressionClassName = directViewExpressionClassName;
		ability.removeOnOwnerDie = removeOnOwnerDie;
		ability.unitUID = unitUID;
		ability.limitTargers = limitTargers;
		ability.applyTarget = applyTarget;
		ability.skipPath = skipPath;
		ability.turnMin = turnMin;
		ability.turnMax = turnMax;
		foreach (var item in this.excludeAbilities) {
			ability.excludeAbilities.Add(item.Clone());
		}
		foreach (var item in this.effects) {
			ability.effects.Add(item.Clone());
		}
		return ability;
	}
	
	/// <summary>
	/// Packs the remaining durationValue into lvl and unitUID into mode; GetFromAbilityData
	/// reverses this on a clone of the cached template.
	/// </summary>
	public AbilityData CloneAbilityData () {
		AbilityData data = new AbilityData();
		data.UID = this.UID;
		data.lvl = durationValue;
		data.mode = unitUID;
		return data;
	}
	
	public static Ability GetFromAbilityData (AbilityData data) {
		// Returns null for a UID the cache does not know.
		Ability ab = AbilityCacheManager.Instance.GetAbility(data.UID);
		if(ab == null) {
			return null;
		}
		ab = ab.Clone();
		ab.durationValue = data.lvl;
		ab.unitUID = data.mode;
		return ab;
	}
		
	public static void ClearAbilityInstances(){
		abilityInstances.Clear();
	}
	
	/// <summary>
	/// True as soon as one effect accepts the tile, independent of the ability's own range, turn
	/// and condition checks.
	/// </summary>
	public bool HasSomeEffect(Tile tile){
    	for(int i = 0, n = effects.Count; i < n; ++i){
    		if(effects[i].IsValidTarget(tile))
    			return true;
    	}
    	return false;
	}

	/// <summary>
	/// Only keys that are present overwrite fields; enums are read as ints, and each value must
	/// already be boxed as the type it is cast to.
	/// </summary>
	public override void FromJson (Hashtable json) {
		if(json.Contains("autoExecuteOnDie"))
			autoExecuteOnDie = (bool)json["autoExecuteOnDie"];
		if(json.Contains("effectType"))
			effectType = (FieldAbilityCheckType)(int)json["effectType"];
		if(json.Contains("UID"))
			UID = (int)json["UID"];
		if(json.Contains("a"))
			name = (string)json["a"];
		if(json.Contains("b"))
			abilityType = (AbilityType)(int)json["b"];
		if(json.Contains("c"))
			rangeMin = (int)json["c"];
		if(json.Contains("d"))
			rangeMax = (int)json["d"];
		if(json.Contains("e"))
			expression = (string)json["e"];
		if(json.Contains("cem"))
			expressionClassName = (string)json["cem"];
		if(json.Contains("f"))
			duration = (AbilityDuration)(int)json["f"];
		if(json.Contains("g"))
			durationMax = (int)json["g"];
		if(json.Contains("h"))
			durationValue = (int)json["h"];
		if(json.Contains("i"))
			execution = (ExecutionFrequency)(int)json["i"];
		if(json.Contains("j"))
			gridTriggerEvent = (GridTriggerEvent)(int)json["j"];
		if(json.Contains("k"))
			customEvent = (string)json["k"];
		if(json.Contains("l"))
			view = (int)json["l"];
		if(json.Contains("m"))
			directView = (bool)json["m"];
		if(json.Contains("n"))
			directViewExpressionString = (string)json["n"];
		if(json.Contains("cdvm"))
			directViewExpressionClassName = (string)json["cdvm"];
		if(json.Contains("o"))
			removeOnOwnerDie = (bool)json["o"];
		if(json.Contains("p"))
			effects = MiniJsonExtensions.toList<AbilityEffect>((ArrayList)json["p"]);
		if(json.Contains("q"))
			excludeAbilities = MiniJsonExtensions.toList<ExcludeAbility>((ArrayList)json["q"]);
		if(json.Contains("r"))
			limitTargers = (bool)json["r"];
		if(json.Contains("s"))
			applyTarget = (ApplicationTarget)(int)json["s"];
		if(json.Contains("t"))
			skipPath = (bool)json["t"];
		if(json.Contains("u"))
			unitUID = (int)json["u"];
		if(json.Contains("v"))
			turnMin = (int)json["v"];
		if(json.Contains("w"))
			turnMax = (int)json["w"];
	}

	/// <summary>
	/// Writes only values that differ from DEFAULT. effects and excludeAbilities are compared by
	/// reference, so they are written for every instance other than DEFAULT.
	/// </summary>
	public override void ToJsonObject (Hashtable json) {
		if(autoExecuteOnDie != DEFAULT.autoExecuteOnDie)
			json["autoExecuteOnDie"] = autoExecuteOnDie;
		if(effectType != DEFAULT.effectType)
			json["effectType"] = (int)effectType;
		if(UID != DEFAULT.UID)
			json["UID"] = UID;
		if(name != DEFAULT.name)
			json["a"] = name;
		if(abilityType != DEFAULT.abilityType)
			json["b"] = abilityType;
		if(rangeMin != DEFAULT.rangeMin)
			json["c"] = rangeMin;
		if(rangeMax != DEFAULT.rangeMax)
			json["d"] = rangeMax;
		if(expression != DEFAULT.expression)
			json["e"] = expression;
		if(expressionClassName != DEFAULT.expressionClassName)
			json["cem"] = expressionClassName;
		if(duration != DEFAULT.duration)
			json["f"] = duration;
		if(durationMax != DEFAULT.durationMax)
			json["g"] = durationMax;
		if(durationValue != DEFAULT.durationValue)
			json["h"] = durationValue;
		if(execution != DEFAULT.execution)
			json["i"] = execution;
		if(gridTriggerEvent != DEFAULT.gridTriggerEvent)
			json["j"] = gridTriggerEvent;
		if(customEvent != DEFAULT.customEvent)
			json["k"] = customEvent;
		if(view != DEFAULT.view)
			json["l"] = view;
		if(directView != DEFAULT.directView)
			json["m"] = directView;
		if(directViewExpressionString != DEFAULT.directViewExpressionString)
			json["n"] = directViewExpressionString;
		if(directViewExpressionClassName != DEFAULT.directViewExpressionClassName)
			json["cdvm"] = directViewExpressionClassName;
		if(removeOnOwnerDie != DEFAULT.removeOnOwnerDie)
			json["o"] = removeOnOwnerDie;
		if(effects != DEFAULT.effects)
			json["p"] = effects;
		if(excludeAbilities != DEFAULT.excludeAbilities)
			json["q"] = excludeAbilities;
		if(limitTargers != DEFAULT.limitTargers)
			json["r"] = limitTargers;
		if(applyTarget != DEFAULT.applyTarget)
			json["s"] = applyTarget;
		if(skipPath != DEFAULT.skipPath)
			json["t"] = skipPath;
		if(unitUID != DEFAULT.unitUID)
			json["u"] = unitUID;
		if(turnMin != DEFAULT.turnMin)
			json["v"] = turnMin;
		if(turnMax != DEFAULT.turnMax)
			json["w"] = turnMax;
	}
}
