/*
 * Undoable show or hide of one submesh, keeping the same shadow flag in both directions. A null
 * submesh makes both directions do nothing but signal completion.
 */
using UnityEngine;

public class SubmeshChangeCommand : GameCommand
{
    public enum SubmeshOperation
    {
        SHOW,
        HIDE
    }

    public SubMesh submesh;
    public bool enableShadow;
    public SubmeshOperation op;

    protected override void ExecuteInternal(Callback callback)
    {
        if (submesh != null)
        {
            if (op == SubmeshOperation.SHOW)
            {
                submesh.SetEnabled(true, enableShadow);
            }
            else if (op == SubmeshOperation.HIDE)
            {
                submesh.SetEnabled(false, enableShadow);
            }
        }
        callback();
    }

    protected override void RevertInternal(Callback callback)
    {
        if (submesh != null)
        {
            // Revert applies the opposite operation rather than a saved state, so undoing a HIDE
            // always shows the submesh and undoing a SHOW always hides it.
            if (op == SubmeshOperation.HIDE)
            {
                submesh.SetEnabled(true, enableShadow);
            }
            else if (op == SubmeshOperation.SHOW)
            {
                submesh.SetEnabled(false, enableShadow);
            }
        }
        callback();
    }
}
