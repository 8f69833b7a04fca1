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

  public event Callback<T> OnApplyChange { add { SetValues(value); } remove { callback = null; } }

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
