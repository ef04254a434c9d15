using UnityEngine;

public class DialogPromote : MonoBehaviour, OnButtonClickListener {
    public GameController gameScene;

    public void OnButtonClick(int buttonId) {
    }
}
