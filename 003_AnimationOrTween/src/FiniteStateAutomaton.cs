/// <summary>
/// State Base class
/// State results: <see cref="StateResult"/>
/// </summary>
public abstract class StateBase
{    
    public abstract string GetName();
    public abstract StateResult Run(FiniteStateAutomaton sender);

    /// <summary>
    /// Called when the state must end at once (a skipped replay); the state applies its outcome
    /// without animation.
    /// </summary>
    public virtual void OnInterrupted(FiniteStateAutomaton sender)
    {

    }

    /// <summary>
    /// Called on every update of the automaton, before Run.
    /// </summary>
    public virtual void FixedUpdate(FiniteStateAutomaton sender)
    {

    }

    protected StateBase()
    {

    }

    public virtual void OnRunNewState(object data)
    {

    }

    public virtual void Enter(FiniteStateAutomaton sender)
    {
       
    }

    public virtual void Leave(FiniteStateAutomaton sender)
    {
      
    }

    /// <summary>
    /// Called once the state has become the current one, after Enter.
    /// </summary>
    public virtual void OnStart(FiniteStateAutomaton sender)
    {
    
    }

    public virtual void OnResume(FiniteStateAutomaton sender)
    {

    }

    /// <summary>
    /// The callback runs at most once per assignment and is cleared after it runs.
    /// </summary>
    public virtual void OnPreLeave(FiniteStateAutomaton sender)
    {
        if (OnPreLeaveCallback != null)
        {
            OnPreLeaveCallback();
            OnPreLeaveCallback = null;
        }
    }

    public virtual void OnPostLeave(FiniteStateAutomaton sender)
    {
        if (OnPostLeaveCallback != null)
        {
            OnPostLeaveCallback();
            OnPostLeaveCallback = null;
        }
    }

    public Callback OnPreLeaveCallback;

    public Callback OnPostLeaveCallback;
}

/// <summary>
/// State result structure
/// </summary>
public struct StateResult
{
    /// <summary>
    /// Behavior codes
    /// <para>See state machine behavior configuration</para>
    /// </summary>
    public enum Code
    {
        /// <summary>
        /// Zero is default(StateResult), so a state that returns an unset result ends the machine
        /// with an error log.
        /// </summary>
        InternalError = 0,      // Заглушка, значение по умолчанию. Наступает, когда ничего не было установлено
        /// <summary>
        /// This code, like KeepCurrentState, leaves the current state unchanged.
        /// </summary>
        InvalidStateId = -1,
        KeepCurrentState = 1,   // Текущее поведение не меняется, осущетвляется вызов следующего обновления
        Terminate = 2,          // Прерывание, новый вызов Exec приводит к тому что будет начато новое поведение.
        RunNewState = 3         // Запускаем новое поведение, старого более нет
    }

    static public readonly StateResult Terminate = new StateResult(StateResult.Code.Terminate);

    static public readonly StateResult KeepCurrentState = new StateResult(StateResult.Code.KeepCurrentState);

    // The states' names for "keep running" and "finished".
    static public readonly StateResult success = KeepCurrentState;
    static public readonly StateResult RUNNING = KeepCurrentState;
    static public readonly StateResult Empty = KeepCurrentState;
    static public readonly StateResult None = KeepCurrentState;
    static public readonly StateResult InProgress = KeepCurrentState;
    static public readonly StateResult Finished = Terminate;

    public StateResult.Code Result;

    public StateBase RunState;

    public object Data;

    public StateResult(StateResult result)
    {
        // MemberwiseClone boxes and copies all three fields.
        this = (StateResult)result.MemberwiseClone();
    }

    public StateResult(Code result)
    {
        Result = result;
        RunState = null;
        Data = null;
    }

    public StateResult(Code result, StateBase runState)
    {
        Result = result;
        RunState = runState;
        Data = null;
    }

    public StateResult(Code result, StateBase runState, object data)
    {
        Result = result;
        RunState = runState;
        Data = data;
    }
}

/// <summary>
/// Класс создания конечного состояного автомата (КСА).
/// Конечный состоятый автомат абстрагированная логическая машина, порюждающая последовательность состояаний
/// в зависимости от входных параметров. КСА имеет входные и выходные характеристики, а именно множество входных
/// состаняий A = {A1, A2, ..., AN}, где N - номер состояния, определенного пользователем, множество параметров
/// P = {P1, P2, ..., PM}, где M - количество управляемых параметров автомата, устанавливаемых пользователем.
/// Выходами автомата является целочисленная величина, которая является определителем состояния обработки.
/// </summary>
public class FiniteStateAutomaton
{
    /// <summary>
    /// Текущее состояние
    /// </summary>
    StateBase m_currentState;

    /// <summary>
    /// Определяет было ли запуска данного КСА
    /// </summary>
    bool m_was_run;

    System.Collections.Generic.Queue<StateBase> m_queuedStates = new System.Collections.Generic.Queue<StateBase>();

    object m_owner;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="owner">Главный объект</param>
    public FiniteStateAutomaton(object owner)
    {
        // This is set here, so IsIdle is true before any state is given.
        IsWasRun = true;
        m_currentState = null;
        Owner = owner;
    }

    /// <summary>
    /// Обработка результата обновления состояния КСА
    /// </summary>
    /// <param name="result">Результат обновления этого состояния</param>
    void ProcessUpdateResult(StateResult result)
    {
        if (ProcessInternlaStateError(m_currentState, result))
        {
            ChangeState(null);
            return;
        }


        // Any code other than Terminate, RunNewState or InternalError keeps the current state.
        if (result.Result == StateResult.Code.Terminate)
        {
            ChangeState(null);
        }
        else if (result.Result == StateResult.Code.RunNewState)
        {            
            // Можем поменять состояние в нескольких случаях
            StateBase new_state = result.RunState;

            // Если указаны данные которые надо передать новому состоянию
            if (result.Data != null)
            {
                // The data is delivered before the old state leaves and before OnEnter. A null
                // RunState with data throws here; without data, it stops the machine.
                new_state.OnRunNewState(result.Data);
            }
            ChangeState(new_state);
        }
    }

    /// <summary>
    /// Обработка случая ошибки обработки состояния автомата
    /// </summary>
    /// <param name="currentState">Текущее состояние автомата</param>
    /// <param name="result">Резульатат обвновления состояния</param>
    /// <returns></returns>
    bool ProcessInternlaStateError(StateBase currentState, StateResult result)
    {
        if (result.Result != StateResult.Code.InternalError)
        {
            return false;
        }

        DebugUtils.LogError("State internal error");
        if (currentState != null)
        {
            DebugUtils.LogError(string.Format("State '{0}' internal error", currentState.GetName()));
        }

        return true;
    }
#region Public 
    /// <summary>
    /// Имя текущего состояния
    /// </summary>
    /// <returns>Текущее имя состояния</returns>
    public string GetCurrentStateName()
    {
        if (m_currentState != null)
        {
            return m_currentState.GetName();
        }

        return null;
    }

    /// <summary>
    /// Устанавливает состояние
    /// </summary>
    /// <param name="newState">Новое состояние</param>
    public void ChangeState(StateBase newState)
    {
        // Passing null stops the machine and makes IsIdle true.
        IsWasRun = true;

        if (m_currentState != null)
        {
            // Order: old OnPreLeave and Leave, new Enter, swap, old OnPostLeave, new OnStart, then
            // optional OnInterrupted. During OnEnter, State still returns the old state.
            m_currentState.OnPreLeave(this);
            m_currentState.Leave(this);
        }

        if (newState != null)
        {
            newState.Enter(this);
        }

        StateBase prevState = m_currentState;
        m_currentState = newState;

        // Если есть предыдущее состояние - то вызываем метод выхода
        if (prevState != null)
        {
            prevState.OnPostLeave(this);
            prevState = null;
        }

        if (m_currentState != null)
        {
            m_currentState.OnStart(this);
        }

        // When replay skipping is on, every state except IdleState is paused at once after
        // entering.
        if (m_currentState != null
            && GameController.Instance.SkipReplay
            && !(m_currentState is IdleState))
        {
            m_currentState.OnInterrupted(this);
        }
    }

    /// <summary>
    /// Выполнить один цикл автомата.
    /// Обновление выполняется последовательно, и прерывается, если обвновление одного состояния автомата занимает
    /// более одного цикла обновления.
    /// </summary>
    public void Update()
    {
        // A queued state replaces the current one first. Each call then runs one Run of the
        // current state and applies at most one transition.
        if (m_queuedStates.Count > 0)
        {
            ChangeState(m_queuedStates.Dequeue());
        }
        if (m_currentState != null)
        {
            m_currentState.FixedUpdate(this);
            StateResult result = m_currentState.Run(this);
            ProcessUpdateResult(result);
        }
    }

    /// <summary>
    /// Queues a state; the queued states replace the current one in turn, one at each Update (a unit
    /// spawned before its Start plays the spawn before the idle state that Start queues).
    /// </summary>
    public void QueueState(StateBase state)
    {
        m_queuedStates.Enqueue(state);
    }

    /// <summary>
    /// True while a queued state waits for the next Update, or while no state runs.
    /// </summary>
    public bool isStateChanged
    {
        get { return m_queuedStates.Count > 0 || m_currentState == null; }
    }

    /// <summary>
    /// Текущее состояние автомата
    /// </summary>
    public StateBase State
    {
        get
        {
            return m_currentState;
        }
    }

    /// <summary>
    /// Автомат не работает
    /// </summary>
    public bool IsIdle
    {
        get
        {
            return IsWasRun && (null == m_currentState);
        }
    }

    /// <summary>
    /// Определяет была ли вызвана команда запуска автомата
    /// </summary>
    public bool IsWasRun
    {
        get
        {
            return m_was_run;
        }

        private set
        {
            m_was_run = value;
        }

    }


    /// <summary>
    /// Получить объект владельца
    /// </summary>
    /// <value></value>
    /// <returns>Объект, форм. данный КСА</returns>
    public object Owner
    {
        get
        {
            return m_owner;
        }

        private set
        {
            m_owner = value;
        }
    }
#endregion
}
