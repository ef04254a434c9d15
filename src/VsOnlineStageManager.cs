using UnityEngine;

public class VsOnlineStageManager : MonoBehaviour, OnButtonClickListener {
    public void OnButtonClick(int buttonId) {
    }
}
