/*
 * Runs the exit-confirmation dialog. Awake wires three buttons to ids 0 to 2 and sizes the panel.
 * OnButtonClick quits the app, hides the dialog or opens more games. Hide tears the dialog down
 * and tells MenuScene, so MenuScene can drop its reference.
 */
using System;
using UnityEngine;

public class DialogExitController : MonoBehaviour, OnButtonClickListener {

    public const String dialogName = "dialogExit";

    public UnityEngine.GameObject buttonYes, buttonNo, buttonMoreGames;
    public UIWidget panelBg;
    public UnityEngine.GameObject panelBgX;

    void Awake() {
        GameHelper.InitButtonClickListener(buttonYes, 0, this);
        GameHelper.InitButtonClickListener(buttonNo, 1, this);
        GameHelper.InitButtonClickListener(buttonMoreGames, 2, this);
        Init();
    }

    public void OnButtonClick(int buttonId) {
        switch (buttonId) {
            case 0:
                Application.Quit();
                break;
            case 1:
                Hide();
                break;
            case 2:
                Platform.ShowMoreGames();
                break;
        }
    }

    /// <summary>
    /// When the small full-screen view is ready, the panel is set to 720 high and the X panel is
    /// hidden. Otherwise the X panel shows and the panel is 200 high. The feature view is hidden in
    /// both cases, and Hide restores it.
    /// </summary>
    public void Init() {
        Boolean ready = Platform.IsFullScreenSmallReady();
        LogUtils.w("is full screen ready? " + ready);
        Platform.HideFeatureView();
        if (ready) {
            panelBg.height = 720;
            panelBgX.SetActiveRecursively(false);
            Platform.ShowFullScreenExitSmall();
        }
        else {
            panelBgX.SetActiveRecursively(true);
            panelBg.height = 200;
        }
    }
    public void Hide() {
        GameHelper.DismissDialog(gameObject, true);
        Platform.HideFullScreenSmall();
        Platform.ShowFeatureView();
        // MenuScene sets panelExit to null on this callback, so the next back-key press creates a
        // fresh dialog.
        Singleton<MenuScene>.Instance.PanelCallBack(dialogName, "hide");
    }
}
