using UnityEngine;

// A player's card in the game (0 me, 1 the opponent): name, level and head; its close button closes it.
public class DialogProfile : MonoBehaviour, OnButtonClickListener {
    void Awake() {
        GameHelper.InitButtonClickListener(transform.Find("btClose"), 0, this);
    }

    // onClosed: nothing in the game passes one.
    public void Init(int player, EventDelegate.Callback onClosed) {
        ItemManager items = ItemManager.Instance();
        transform.Find("name").GetComponent<UILabel>().text = items.GetName(player);
        transform.Find("level").GetComponent<UILabel>().text = "Lv." + items.GetLevel(player);
        transform.Find("head").GetComponent<UISprite>().spriteName = "head" + items.GetIconIndex(player);
    }

    public void OnButtonClick(int buttonId) {
        GameHelper.DismissDialog(gameObject);
    }
}
