using UnityEngine;

public class DialogProfile : MonoBehaviour {
    public void Init(int player, EventDelegate.Callback onClosed) { }
}
