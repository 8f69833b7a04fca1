/*
 * Undoable change of a named value. Running reports key and newValue through onUpdated, and
 * reverting reports key and oldValue, so whoever set the callback does the storing. With no
 * callback, both directions only signal completion.
 */
using UnityEngine;
using Object = System.Object;

public class SetCustomVariable : GameCommand
{
    public string key;
    public Object oldValue;
    public Object newValue;

    public Callback<string, Object> onUpdated;

    public void SetOnUpdatedCallback(Callback<string, Object> callback)
    {
        onUpdated = callback;
    }

    protected override void ExecuteInternal(Callback callback)
    {
        if (onUpdated != null)
        {
            onUpdated(key, newValue);
        }
        callback();
    }

    protected override void RevertInternal(Callback callback)
    {
        if (onUpdated != null)
        {
            onUpdated(key, oldValue);
        }
        callback();
    }
}
