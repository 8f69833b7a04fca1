/*
 * Shows or hides a single pointer on one unit. AddPointer starts a highlight effect on the unit
 * and creates a HUD pointer that follows it, and RemovePointer stops that effect and destroys the
 * pointer.
 */
using UnityEngine;

///
/// 인게임 유닛들의 포인터를 활성화/비활성화 붙이는 기능을 담당
///
public class UnitPointerMeneger
{
    public GameObject ParentObject;

    bool _created = false;

    GameObject _pointerObject;

    Camera _blackCamera;

    ///
    /// 포인터 붙임
    ///
    public void AddPointer(BaseUnit unit)
    {
        // While a pointer exists, further calls are ignored, even for another unit.
        if( _created == true )
        {
            return;
        }
        else
        {
            {
                EffectData effectData = new EffectData();
                effectData.name = "Pointer";
                effectData.prefabPath = "Effects/UnitHighlight";
                effectData.isLocal = true;

                unit.EffectManager.StartEffect(effectData);
            }
            // The pointer is created under the HUD container and follows the unit's BalloonTarget
            // with zoom.
            _pointerObject = NGUITools.AddChild(HUDRoot.pointersOnUnitsContainer, ResourcesHelper.Load("HUD/PointerOnUnitPrefab") as GameObject);
            _pointerObject.GetComponent<UIFollow2>().target = unit.BalloonTarget;
            _pointerObject.GetComponent<UIFollow2>().NeedZoom = true;

            _created = true;
        }
    }


    ///
    /// 포인터 없앰
    ///
    public void RemovePointer(BaseUnit unit)
    {
        // Stops the effect by the "Pointer" name given in AddPointer, then clears the flag so a
        // new pointer can be added.
        unit.EffectManager.StopEffect("Pointer");
        UnityEngine.Object.Destroy(_pointerObject);

        _created = false;
    }
}
