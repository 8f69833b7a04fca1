/*
 * Holds one data-driven trigger for a unit: a semicolon-separated list of event names, an optional
 * condition expression, and a list of actions, all loaded from JSON by FromJson.
 * RegisterEvent(BaseUnit) binds the handler to a source unit and subscribes each name to one of
 * three things: a fixed global message, a unit-to-unit message when the name starts with "_", or a
 * per-unit event. When a subscribed event fires, the handler checks the condition if an evaluator
 * exists and, only if it passes, runs every action in list order. Unit events also pass the units
 * involved to the actions and then refresh their applied effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExpressionEvaluation;

///
/// 오브젝트의 이벤트 핸들러
/// 이 이벤트가 발동되면 체크식을 평가한 뒤 actions에 들어있는 것들을 실행한다.
///
public class UnitEventHandler : JsonInterface
{
    public string eventName;
    /// <summary>
    /// When false, names that match no fixed message are listened for on the source unit itself;
    /// when true, they go on the static Messenger, so the same event from any unit triggers this
    /// handler.
    /// </summary>
    public bool fireOnAllInstances;
    public string expression;

    BaseUnit _sourceUnit;
    ExpressionEval _expressionEval;
    /// <summary>
    /// Names are trimmed at use; for example "OnCardSelected; _Hit" yields "OnCardSelected" and
    /// "_Hit", each subscribed separately.
    /// </summary>
    string[] _splitedEventName;

    public List<UnitEventAction> actions = new List<UnitEventAction>();

    ///
    /// 소스 유닛의 이벤트 목록에 이벤트 핸들러를 등록함
    ///
    public void RegisterEvent(BaseUnit sourceUnit)
    {
        // An empty name leaves the handler unsubscribed and only logs an error.
        if(string.IsNullOrEmpty(this.eventName))
        {
            DebugUtils.LogError("Action event name cannot be empty.");
            return;
        }

        _splitedEventName = eventName.Split(';');

        // Registering again with the same unit changes nothing beyond re-splitting the names,
        // which keeps listeners from being added twice. A different unit, including null, first
        // runs UnregisterEvent against the current one.
        if(this._sourceUnit != sourceUnit)
        {
            UnregisterEvent();
            this._sourceUnit = sourceUnit;

            if(this._sourceUnit != null)
            {
                RegisterEvent();

                // 체크식이 들어설 경우
                if(!string.IsNullOrEmpty(this.expression))
                {
                    // 만약 체크식이 들어있으면 들어있는 식을 로딩해 evaluation 시킨다.
                    _expressionEval = new ExpressionEval(this.expression);
                    // The evaluator is built once per new source unit. MESSAGE_ID starts at -1 so
                    // expressions that read it have a value until OnMessageClosed supplies a real
                    // message id.
                    ExpressionEvalUtils.SetExpressionEvalFunction(_expressionEval);
                    _expressionEval.SetDefinition("MESSAGE_ID", -1);
                    _expressionEval.Evaluate();
                }
            }
        }
    }

    ///
    /// 소스 유닛에서 이벤트를 등록 해제함
    ///
    void UnregisterEvent()
    {
        // Without a source unit nothing was subscribed, so there is nothing to remove.
        if (this._sourceUnit == null) return;

        // Each branch must use the same message signature and handler as the matching branch in
        // RegisterEvent for that name.
        for (int i = 0, count = _splitedEventName.Length; i < count; i++)
        {
            string eventName = _splitedEventName[i].Trim();

            if (eventName == "OnCardSelected") Messenger.RemoveListener<Card>("OnCardSelected", OnCardSelected);
            else if (eventName == "OnCardDeselected") Messenger.RemoveListener<Card>("OnCardDeselected", OnCardDeselected);
            else if (eventName == "OnWelcomeMessageClosed") Messenger.RemoveListener("OnWelcomeMessageClosed", OnWelcomeMessageClosed);
            else if (eventName == "OnCameraControlsPopupClosed") Messenger.RemoveListener("OnCameraControlsPopupClosed", OnCameraControlsPopupClosed);
            else if (eventName == "OnMessageClosed") Messenger.RemoveListener<int>( "OnMessageClosed", OnMessageClosed );
            else if (eventName == "OnActionExecuted") Messenger.RemoveListener<GameAction>("OnActionExecuted", OnActionExecuted);
			else if (eventName == "OnTurnSubmitInTutorial") Messenger.RemoveListener("OnTurnSubmitInTutorial", OnTurnSubmitInTutorial);
            else if (eventName == "OnUndoCommands" ) Messenger.RemoveListener("OnUndoCommands", OnUndoCommands);
            // 유닛 인스턴스에서 유닛의 이벤트가 발생할 경우 유닛의 액션을 실행한다.
            else if (eventName.StartsWith("_")) Messenger.RemoveListener<BaseUnit, BaseUnit>(eventName, OnInteractedUnitEvent);
            else
            {
                // Unmatched names are per-unit events, and they are removed from whichever
                // listener list fireOnAllInstances selects, as at registration.
                if (!fireOnAllInstances)
                    this._sourceUnit.RemoveListener<BaseUnit>(eventName, OnUnitEvent);
                else
                    Messenger.RemoveListener<BaseUnit>(eventName, OnUnitEvent);
            }
        }
    }

    ///
    /// 소스 유닛에서 이벤트를 등록
    ///
    // **ATTENTION**
    // EventName 은 이제 세미콜론으로 구분해 여러 이벤트를 등록할 수 있도록 바꾸었는데
    // 다중 이벤트로 등록된 이벤트가 이벤트 발생시 실행될 때 여러 번 실행되지 않도록 주의해야 한다
    void RegisterEvent()
    {
        // Fixed names are matched exactly after trimming. Any other name starting with "_" becomes
        // a two-unit message, and everything else becomes a one-unit event.
        for (int i = 0, count = _splitedEventName.Length; i < count; i++)
        {
            string eventName = _splitedEventName[i].Trim();

            if (eventName == "OnCardSelected") Messenger.AddListener<Card>( "OnCardSelected", OnCardSelected );
            else if (eventName == "OnCardDeselected") Messenger.AddListener<Card>("OnCardDeselected", OnCardDeselected);
            else if (eventName == "OnWelcomeMessageClosed") Messenger.AddListener("OnWelcomeMessageClosed", OnWelcomeMessageClosed);
            else if (eventName == "OnCameraControlsPopupClosed") Messenger.AddListener("OnCameraControlsPopupClosed", OnCameraControlsPopupClosed);
            else if (eventName == "OnMessageClosed") Messenger.AddListener<int>("OnMessageClosed", OnMessageClosed);
            else if (eventName == "OnActionExecuted") Messenger.AddListener<GameAction>("OnActionExecuted", OnActionExecuted);
            else if( eventName == "OnUndoCommands" ) Messenger.AddListener( "OnUndoCommands", OnUndoCommands );
            // 유닛 인스턴스에서 유닛의 이벤트가 발생할 경우 유닛의 액션을 실행한다.
            else if (eventName.StartsWith("_")) Messenger.AddListener<BaseUnit, BaseUnit>(eventName, OnInteractedUnitEvent);
			else if (eventName == "OnTurnSubmitInTutorial") Messenger.AddListener( "OnTurnSubmitInTutorial", OnTurnSubmitInTutorial );
            else
            {
                // This is reached only after RegisterEvent(BaseUnit) has set a non-null source
                // unit, so the per-unit branch can use it directly.
                if (!fireOnAllInstances)
                    this._sourceUnit.AddListener<BaseUnit>(eventName, OnUnitEvent);
                else
                    Messenger.AddListener<BaseUnit>(eventName, OnUnitEvent);
            }
        }
    }

    #region 이벤트 핸들러들... 아 코드 길어진다... 밖으로 뺄까...

    ///
    /// 체크식 존재하면 체크식 평가 후 액션 실행을 시도하고 없으면 바로 실행시도
    ///
    void TryActionEval()
    {
		// The condition is checked only when both an expression and its evaluator exist; otherwise
		// the actions run unconditionally.
		if (!string.IsNullOrEmpty(expression) && _expressionEval != null)
		{
            ExpressionEvalUtils.SetExpressionEvalFunction(_expressionEval);

            if (!_expressionEval.Eval())
                return;
		}

        // Global events carry no units, so every action receives null for both source and target.
        for (int i = 0; i < actions.Count; i++)
            actions[i].Execute(null, null);
    }

	void OnTurnSubmitInTutorial()
	{
		TryActionEval();
	}

    void OnActionExecuted(GameAction action)
    {
        // 체크식 존재하면 체크식 평가 후 액션 실행을 시도하고 없으면 바로 실행시도
        TryActionEval();
    }

    void OnUndoCommands()
    {
        TryActionEval();
    }

    void OnCardSelected(Card card)
    {
        TryActionEval();
    }

    void OnCardDeselected(Card card)
    {
        TryActionEval();
    }

    void OnWelcomeMessageClosed()
    {
        TryActionEval();
    }

    void OnCameraControlsPopupClosed()
    {
        TryActionEval();
    }

    void OnMessageClosed(int messageId)
    {
        // The id is written into MESSAGE_ID before evaluation, so a condition comparing MESSAGE_ID
        // with 3 passes only when message 3 closes.
        if (_expressionEval != null)
            _expressionEval.SetDefinition("MESSAGE_ID", messageId);
        TryActionEval();
    }

    void OnUnitEvent(BaseUnit src)
    {
        // 체크식 존재하면 체크식 평가 후 액션 실행을 시도하고 없으면 바로 실행시도
		if (!string.IsNullOrEmpty(expression) && _expressionEval != null)
		{
            ExpressionEvalUtils.SetExpressionEvalFunction(_expressionEval);

            // The firing unit's data and the owner feed the source definitions, and the firing
            // unit with the owner feeds the target definitions, so the condition can refer to
            // both.
            ExpressionEvalUtils.SetSourceUnitDefineFunction(_expressionEval, src.GetUnitData(), _sourceUnit, 0);
            ExpressionEvalUtils.SetTargetUnitDefineFunction(_expressionEval, src, _sourceUnit);

            if (!_expressionEval.Eval())
                return;
		}

        // Actions get the owning unit as source and the firing unit as target.
        for (int i = 0; i < actions.Count; i++)
            actions[i].Execute(_sourceUnit, src);

        // Effects on both units are refreshed only after all actions have run, and only when the
        // condition passed.
        UpdateEffectActions( _sourceUnit, src );
    }

    ///
    /// 유닛 인스턴스 끼리 발생하는 이벤트 핸들러.. 이벤트 이름앞에 _를 붙임
    ///
    void OnInteractedUnitEvent(BaseUnit src, BaseUnit target)
    {
        // 체크식 존재하면 체크식 평가 후 액션 실행을 시도하고 없으면 바로 실행시도
		if (!string.IsNullOrEmpty(expression) && _expressionEval != null)
		{
            ExpressionEvalUtils.SetExpressionEvalFunction(_expressionEval);

            // This is the same binding as in OnUnitEvent, but it is built from the message's own
            // two units, with the target's data supplying the source definitions.
            ExpressionEvalUtils.SetSourceUnitDefineFunction(_expressionEval, target.GetUnitData(), src, 0);
            ExpressionEvalUtils.SetTargetUnitDefineFunction(_expressionEval, target, src);

            if (!_expressionEval.Eval())
                return;
		}

        // Both units come from the message here, so the owning unit is not passed to the actions.
        for (int i = 0; i < actions.Count; i++)
            actions[i].Execute(src, target);

        UpdateEffectActions( src, target );
    }

    ///
    /// 유닛 이벤트 핸들러에 적용되는 이펙트를 탁탁 털어 새로고침해줌.
    ///
    private void UpdateEffectActions(BaseUnit src, BaseUnit target)
    {
        // Both unit handlers call this after their actions, so each unit's applied effects are
        // updated once the actions have changed it.
        BaseUnit.UpdateAppliedEffects( src );
        BaseUnit.UpdateAppliedEffects( target ); 
    }

    #endregion

    public override void FromJson(Hashtable json)
    {
        // Each key is optional and a missing one keeps the current value: "e" holds the event
        // names, "g" fireOnAllInstances, and "c" the expression.
        if (json.Contains("e")) this.eventName = (string)json["e"];
        if (json.Contains("g")) this.fireOnAllInstances = (bool)json["g"];
        if(json.Contains("c")) this.expression = (string)json["c"];

        if(json.Contains("a"))
        {
            // The list is cleared only when "a" is present, so loading a table without actions
            // keeps the existing ones.
            actions.Clear();

            ArrayList actionsArray = (ArrayList)json["a"];

            for (int i = 0; i < actionsArray.Count; i++)
            {
                Hashtable actionsJson = (Hashtable)actionsArray[i];
                // "jt" holds the concrete action type name, which is instantiated by reflection;
                // the new action then reads its own fields from the same table.
                Type actionType = Type.GetType((string)actionsJson["jt"]);

                UnitEventAction action = Activator.CreateInstance(actionType) as UnitEventAction;

                if (action != null) action.FromJson(actionsJson);

                actions.Add(action);
            }
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["e"] = eventName;
        json["g"] = fireOnAllInstances;
        json["c"] = expression;
        // Actions are stored as the list object itself, under the same short keys FromJson reads.
        json["a"] = actions;
    }

    public UnitEventHandler Clone()
    {
        // The copy shares the actions list, evaluator, split names and source unit with the
        // original, so changes to any of these are seen by both.
        return new UnitEventHandler { actions = actions, expression = expression, eventName = eventName, _splitedEventName = _splitedEventName, _expressionEval = _expressionEval, fireOnAllInstances = fireOnAllInstances, _sourceUnit = _sourceUnit };
    }
}
