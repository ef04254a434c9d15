using UnityEngine;

public class PurchaseManager : MonoBehaviour, OnButtonClickListener {
    public void OnButtonClick(int buttonId) {
    }
}
