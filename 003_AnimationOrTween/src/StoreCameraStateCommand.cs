/*
 * Command whose three fields hold a camera state: running hands the command to the in-game camera
 * to store its state, and reverting hands it back to restore that state.
 */
using UnityEngine;

public class StoreCameraStateCommand : GameCommand
{
    public Vector3 prevPosition;
    public Quaternion prevRotation;
    public Vector3 prevOrbitPoint;
    protected override void ExecuteInternal(Callback callback)
    {
        InGameCamera.Instance.StoreCameraState(this);
        callback();
    }

    protected override void RevertInternal(Callback callback)
    {
        InGameCamera.Instance.RestoreCameraState(this);
        callback();
    }

}
