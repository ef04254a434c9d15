/*
 * Both buttons report to OnButtonClick with their ButtonIds, and only Rate calls Platform.Rating.
 * Either button destroys the dialog and clears GameController.dialogRate.
 */
using UnityEngine;

// Asks for a rating (prefab ui/DialogRate): Rate opens the store's rating page, Later closes.
public class DialogRate : MonoBehaviour, OnButtonClickListener {
    /// <summary>
    /// Public so the scene table can give the rate panel the same text.
    /// </summary>
    public const string TEXT = "Do you enjoy the game? Please rate it!";

    void Awake() {
        transform.Find("bg/Label").GetComponent<UILabel>().text = TEXT;
        GameHelper.InitButtonClickListener(transform.Find("bg/btRate"), ButtonIds.BUTTON_DIALOG_RATE_OK, this);
        GameHelper.InitButtonClickListener(transform.Find("bg/btLater"), ButtonIds.BUTTON_DIALOG_RATE_LATER, this);
    }

    public void OnButtonClick(int buttonId) {
        if (buttonId == (int)ButtonIds.BUTTON_DIALOG_RATE_OK) {
            Platform.Rating();
        }
        GameHelper.DismissDialog(gameObject, true);
        GameController.dialogRate = null;
    }
}
