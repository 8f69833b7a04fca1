/**
 * Этот тип комманд исполняется в момент когда комманда создается,
 * и имеет механизм вызова revert() для того чтоб отменить действие комманды.
 * Примером такой комманды может служить создание и уничтожения юнита.
 */
using System;

/// <summary>
/// value1 is applied on Execute and value2 on Revert. With no callback set, both only complete.
/// </summary>
public class PropertyChangeCommand<T>:GameCommand
{
  public T value2;
  public T value1;
  public Delegate callback;

  public void SetValues(Callback<T> pCallback)
  {
    callback = pCallback;
  }

  // Names the statistics and achievements counters use for the same values and handler: the
  // old value (applied on undo), the new value (applied on execute) and the handler.
  public T from { get { return value2; } set { value2 = value; } }
  public T to { get { return value1; } set { value1 = value; } }
  public event Callback<T> OnApplyChange { add { SetValues(value); } remove { callback = null; } }

  public T oldPropertyValue { get { return value2; } set { value2 = value; } }
  public T newPropertyValue { get { return value1; } set { value1 = value; } }

  public void NetworkCallbackDeffered(Callback<T> pCallback)
  {
    SetValues(pCallback);
  }

  protected override void ExecuteInternal(Callback pOnComplete)
  {
    if (callback != null)
    {
      ((Callback<T>)(callback)).Invoke(value1);
    }
    pOnComplete();
  }

  protected override void RevertInternal(Callback pOnComplete)
  {
    if (callback != null)
    {
      ((Callback<T>)(callback)).Invoke(value2);
    }
    pOnComplete();
  }
}

public class FloatPropertyChangeCommand:PropertyChangeCommand<float>
{
}

public class IntPropertyChangeCommand:PropertyChangeCommand<int>
{
}
