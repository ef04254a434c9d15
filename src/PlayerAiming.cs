using UnityEngine;

public class PlayerAiming : MonoBehaviour {
    public void HandleTouchEvent() { }
    public void Init() { }
    public void Reset() { }
    public void ChangeBowIndex(int index) { }
    public void ChangeArrowIndex(int index) { }
    public void SetHasEquipNavigator(bool equip) { }
    public void SetHasEquipStabilizer(bool equip) { }
    public bool HasEquipNavigator() { return false; }
    public bool HasEquipStabilizer() { return false; }
    public bool IsTargetCenterShoot() { return false; }
    public bool IsDistanceNotEnough() { return false; }
    public void SetBalloonCount(int count) { }
    public int GetBalloonCount() { return 0; }
    public void SetVsTarget(bool first, Vector3 offset) { }
    public void DestroyAndDestoryArrows() { }
    public void CheckChat0() { }
    public void CheckChat1() { }
}
