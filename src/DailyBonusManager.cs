using UnityEngine;

public class DailyBonusManager : MonoBehaviour, OnButtonClickListener {
    public void OnButtonClick(int buttonId) {
    }
}
