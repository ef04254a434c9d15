/*
 * Controls the main menu as a singleton. Awake prepares global game data and routes each button to
 * an id that OnButtonClick handles. Start decides which sale, gift, notification and snow elements
 * show. Update polls the sale timers, the feature-view fallback, the automatic daily bonus and the
 * back key each frame. Popup panels are created from Resources on demand and held in fields; a
 * non-null field means that panel is open. A field is cleared by ShowPanel(..., false) or by the
 * panel's "hide" callback to PanelCallBack. Scene changes either load scene 2 directly or go
 * through loading scene 0 with GameHelper.NEXTSCENE set.
 */
using System;
using UnityEngine;

public class MenuScene : Singleton<MenuScene>, OnButtonClickListener {
    /// <summary>
    /// Button ids passed to InitButtonClickListener and dispatched in OnButtonClick.
    /// BUTTON_VS_ONLINE is attached to no button here; only Update raises it, to retry an online
    /// match.
    /// </summary>
    const int BUTTON_PLAY = 0;
    const int BUTTON_VS = 1;
    const int BUTTON_MOREGAMES = 2;
    const int BUTTON_VS_ONLINE = 3;
    const int BUTTON_RATE = 5;
    const int BUTTON_HELP = 6;
    const int BUTTON_MUSIC = 7;
    const int BUTTON_SOUND = 8;
    const int BUTTON_DAILYBONUS = 9;
    const int BUTTON_ONSALE = 10;
    const int BUTTON_SHOP = 11;
    const int BUTTON_DIALOG_CANCEL = 12;
    const int BUTTON_ONSALE_NEW = 13;

    public const int PANEL_DAILY_BONUS = 0;//used for panel index
    public const int PANEL_ONSALE = 1;
    public const int PANEL_PURCHASE = 2;
    public const int DIALOG_WARNING = 3;

    public UIButton buttonRate;
    public GameObject buttonPlay, buttonVS, buttonMoreGames, buttonHelp, buttonMusic, buttonSound;
    public GameObject buttonDailyBonus, buttonOnSale;
    public GameObject buttonOnSaleNew, buttonShop;
    public GameObject moreGameNotifaction;
    public UILabel textOnSaleTime;
    public UILabel textGiftOnSaleTime;
    public GameObject dialogWarning;
    public GameObject snowEffect;
    public UITexture nguiWidthTexture;

    public ArrowTypeChanger arrowTypeChanger;

    UILabel warnText, warnTextTips;
    /// <summary>
    /// Picks the warning text: 101 is the connecting message set by ShowDialog, and 103 is the
    /// no-network message set by OnButtonClick. Update auto-closes any warning that is not 103.
    /// </summary>
    int warnType;

    [HideInInspector]
    public DialogExitController panelExit;
    [HideInInspector]
    public PurchaseManager panelPurchase;
    [HideInInspector]
    public DailyBonusManager panelDailyBonus;
    [HideInInspector]
    public DialogPromote dialogPromote;

    public OnSaleManager onSaleManager;

    /// <summary>
    /// While true, Update leaves an open connecting warning alone. Once false, Update closes the
    /// warning and retries the online match.
    /// </summary>
    public bool is_showing_connecting;

    /// <summary>
    /// Static, so it survives menu reloads. It is private and never reset in this class, so the
    /// automatic daily bonus is scheduled at most once per process.
    /// </summary>
    private static bool isShowingDailyBonus = false;

    /// <summary>
    /// base.Awake runs first, and the init calls come before every GameVar and GameHelper read
    /// below.
    /// </summary>
    protected override void Awake() {
        Debug.Log("menu awake");
        base.Awake();
        GlobalDefine.init();
        GameVar.init();
        GameHelper.init();
        LevelLoader.LoadLevels();
        warnText = dialogWarning.transform.Find("panel/bar/TextScore").GetComponent<UILabel>();
        warnTextTips = dialogWarning.transform.Find("panel/bar/Label").GetComponent<UILabel>();

        GameHelper.InitButtonClickListener(buttonPlay, BUTTON_PLAY, this);
        GameHelper.InitButtonClickListener(buttonVS, BUTTON_VS, this);
        GameHelper.InitButtonClickListener(buttonMoreGames, BUTTON_MOREGAMES, this);
        GameHelper.InitButtonClickListener(buttonHelp, BUTTON_HELP, this);
        GameHelper.InitButtonClickListener(buttonRate, BUTTON_RATE, this);
        GameHelper.InitButtonClickListener(buttonSound, BUTTON_SOUND, this);
        GameHelper.InitButtonClickListener(buttonMusic, BUTTON_MUSIC, this);
        GameHelper.InitButtonClickListener(buttonDailyBonus, BUTTON_DAILYBONUS, this);
        GameHelper.InitButtonClickListener(buttonOnSale, BUTTON_ONSALE, this);
        GameHelper.InitButtonClickListener(buttonOnSaleNew, BUTTON_ONSALE_NEW, this);
        GameHelper.InitButtonClickListener(buttonShop, BUTTON_SHOP, this);
        // The close and OK buttons of the warning dialog share the cancel id, so either one just
        // closes it.
        GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtClose"), BUTTON_DIALOG_CANCEL, this);
        GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtOK"), BUTTON_DIALOG_CANCEL, this);

        // The music button's sprite follows the sound flag and the sound button's sprite follows
        // the music flag. OnButtonClick uses the same pairing when toggling them.
        SetMusicButtonStatus(GameVar.GetSoundOn());
        SetSoundButtonStatus(GameVar.GetMusicOn());

        // Counts menu entries for the daily-bonus rule in Update, where a first-open session waits
        // until the second entry.
        GameHelper.EnterMainSceneCount++;

        GameHelper.getInstance().SetMenuScene(this);

        // On an SDK level at or below the limit, or a phone failing IsGoodPhone, snow is switched
        // off. The rate button, which toggles snow in OnButtonClick, is hidden.
        if (Platform.GetSDKLevel() <= Var.DISABLE_ANDROID_SDK_LEVEL || !GlobalDefine.IsGoodPhone()) {
            GameVar.SetIsSnowOn(false);
            buttonRate.gameObject.SetActiveRecursively(false);
            snowEffect.SetActiveRecursively(false);
        }
        else {
            buttonRate.gameObject.SetActiveRecursively(true);
        }
    }

    void SetMusicButtonStatus(Boolean musicOn) {
        if (musicOn) {
            buttonMusic.GetComponent<UISprite>().spriteName = "btmusic";
            buttonMusic.GetComponent<UIButton>().normalSprite = "btmusic";
        }
        else {
            buttonMusic.GetComponent<UISprite>().spriteName = "btmusicx";
            buttonMusic.GetComponent<UIButton>().normalSprite = "btmusicx";
        }
    }

    void SetSoundButtonStatus(Boolean soundOn) {
        if (soundOn) {
            buttonSound.GetComponent<UISprite>().spriteName = "btsound";
            buttonSound.GetComponent<UIButton>().normalSprite = "btsound";
        }
        else {
            buttonSound.GetComponent<UISprite>().spriteName = "btsoundx";
            buttonSound.GetComponent<UIButton>().normalSprite = "btsoundx";
        }
    }

    void Start() {
        // Shows the current character with its loop animations set, then applies the saved music
        // setting.
        GameObject character = arrowTypeChanger.ChangeArrow(GameVar.GetCharacterIndex(), true);
        character.GetComponent<LoopAnimation>().SetAnimationNames("shejianposs", "huxi");
        MusicManager.GetInstance().SetMusicOn(GameVar.GetMusicOn());

        // attentation: whether to show or hide buttons on sale
        if (GameVar.GetOnSaleBuyCount() >= 1 || GameVar.GetTimeOnSaleLeft() < 0 || GameVar.GetBowsBuyStatus(GameVar.GetOnSaleBowIndex())) {
            ShowButtonOnSale(false);
        }
        // Hides the gift button when there is no gift to show. Otherwise, if the on-sale button is
        // hidden, offsets the gift button's anchors by 280, giving bottom 280 and top 378.
        if (buttonOnSaleNew.active && GameVar.GetGiftToShow() == 0) {
            ShowButtonGift(false);
        }
        else if (!buttonOnSale.active) {
            UISprite giftButtonSprite = buttonOnSaleNew.GetComponent<UISprite>();
            giftButtonSprite.bottomAnchor.absolute = 0 + 280;
            giftButtonSprite.topAnchor.absolute = 98 + 280;
        }
        // attentation: whether to show or hide buttons on sale

        if (Platform.IsNetworkAccess()) {
            // The more-games badge needs network access, a non-first open and the badge not yet
            // dismissed. The BUTTON_MOREGAMES handler sets that dismissed flag.
            moreGameNotifaction.SetActiveRecursively(!GameVar.isFirstOpen && !GameVar.IsMoreGameNotification());
        }

        // Greys out and disables the rate button when snow is off. The BUTTON_RATE handler later
        // changes only its colour.
        if (!GameVar.IsSnowOn()) {
            buttonRate.state = UIButtonColor.State.Disabled;
            buttonRate.defaultColor = new Color(0.5f, 0.5f, 0.5f);
            snowEffect.SetActiveRecursively(false);
        }
        else {
            buttonRate.state = UIButtonColor.State.Normal;
            buttonRate.defaultColor = new Color(1, 1, 1);
            snowEffect.SetActiveRecursively(true);
        }

        SingletonDontDestroy<SceneManager>.Instance.SetSceneBackground();
    }

    void Update() {
        if (!is_showing_connecting) {
            // Once the connecting flag is false, an open warning of any type but 103 is closed and
            // an online match is retried. That retry can still be dropped by the early returns in
            // OnButtonClick. The no-network warning stays until the player closes it.
            if (dialogWarning.active && warnType != 103) {
                ShowPanel(DIALOG_WARNING, false);
                OnButtonClick(BUTTON_VS_ONLINE);
            }
        }

        // Countdown labels refresh each frame. A negative time left hides the button for the rest
        // of this menu visit.
        if (buttonOnSale.active) {
            long time_left = GameVar.GetTimeOnSaleLeft();
            if (time_left < 0) {
                ShowButtonOnSale(false);
            }
            else {
                textOnSaleTime.text = Utils.FormatTimeLong(time_left);
            }
        }
        if (buttonOnSaleNew.active) {
            long time_left = GameVar.GetGiftOnSaleTimeLeft();
            if (time_left < 0) {
                ShowButtonGift(false);
            }
            else {
                textGiftOnSaleTime.text = Utils.FormatTimeLong(time_left);
            }
        }

        // if no callback to open FeatureView, open it after a certain time
        if (!GameHelper.isFeatureViewShowed && Platform.GetTimeLeft() <= 0) {
            // Setting the flag stops this fallback from firing again. It also unlocks button
            // clicks, which OnButtonClick ignores until the feature view has been shown.
            GameHelper.isFeatureViewShowed = true;
            Platform.HideFakeLoading();
            Platform.ShowFeatureView();
        }

        // Schedules the bonus one second later, only while no bonus has been shown. In a
        // first-open session it waits until EnterMainSceneCount is above 1, that is, from the
        // second menu entry.
        if (GameHelper.isDailyBonusShow == false && !isShowingDailyBonus) {
            if (GameVar.isFirstOpen) {
                if (GameHelper.EnterMainSceneCount > 1) {
                    // isShowingDailyBonus = true is used to prevent to multiple daily bonus to show when goto main scene too quickly
                    isShowingDailyBonus = true;
                    Invoke("ShowDailyBonus", 1);
                }
            }
            else {
                isShowingDailyBonus = true;
                Invoke("ShowDailyBonus", 1);
            }
        }
        // Back closes the topmost open panel in this order: purchase, promote, on-sale, daily
        // bonus, warning. With none open, it creates the exit dialog, or hides it if one is
        // already showing.
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace)) { //cuz mac has no Esc key but Backspace
            if (panelPurchase!=null) {
                panelPurchase.OnButtonClick(PurchaseManager.BUTTON_CLOSE);
            } else if (dialogPromote!=null) {
                dialogPromote.OnButtonClick(DialogPromote.BUTTON_CLOSE);
            } else if (onSaleManager.gameObject.active) {
                ShowPanel(PANEL_ONSALE, false);// close
            } else if (panelDailyBonus != null) {
                ShowPanel(PANEL_DAILY_BONUS, false);//close
            } else if (dialogWarning.active) {
                ShowPanel(DIALOG_WARNING, false);
            } else if (panelExit == null) {
                GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load("ui/PanelExitGame"));
                panelExit = panel.GetComponent<DialogExitController>();
            } else {
                panelExit.Hide();
            }
        }
    }
    /// <summary>
    /// Only "hide" events are handled. Setting the field to null lets the next open or back press
    /// create a fresh panel. The daily bonus panel is not listed because ShowPanel clears that
    /// field itself.
    /// </summary>
    public void PanelCallBack(String dialogName, String eventName) {
        if (eventName.Equals("hide")) {
            switch (dialogName) {
                case DialogExitController.dialogName:
                    panelExit = null;
                    break;
                case PurchaseManager.dialogName:
                    panelPurchase = null;
                    break;
                case DialogPromote.dialogName:
                    dialogPromote = null;
                    break;
            }
        }
    }
    private void ShowDailyBonus() {
        Debug.Log("show daily bonus!!!!");
        ShowPanel(PANEL_DAILY_BONUS, true);
    }

    public void ShowButtonOnSale(bool visible) {
        buttonOnSale.SetActiveRecursively(visible);
    }
    public void ShowButtonGift(bool visible) {
        buttonOnSaleNew.SetActiveRecursively(visible);
    }

    public void ShowPanel(int panelId, bool visible) {
        switch (panelId) {
            case DIALOG_WARNING: {
                    if (visible) {
                        // Only warn types 101 and 103 set text; any other type keeps whatever text
                        // the labels already hold.
                        if (warnType == 101) {
                            warnText.text = "connecting to the server, please wait...";
                            warnTextTips.text = "";
                        }
                        else if (warnType == 103) {
                            warnText.text = "No network access, please check it.";
                            warnTextTips.text = "";
                        }
                        dialogWarning.SetActiveRecursively(true);
                    }
                    else {
                        GameHelper.DismissDialog(dialogWarning);
                    }
                    break;
                }
            case PANEL_DAILY_BONUS: {
                    if (visible) {
                        // On the first request of the session the flag is set, and the panel is
                        // created only if GetBonusCount is 0 or more. Any open exit dialog is
                        // hidden in that case.
                        if (!GameHelper.isDailyBonusShow) {
                            GameHelper.isDailyBonusShow = true;
                            int bonusCount = GameVar.GetBonusCount();
                            if (bonusCount >= 0) {
                                if (panelDailyBonus == null) {
                                    GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load("ui/PanelDailyBonus"));
                                    panelDailyBonus = panel.GetComponent<DailyBonusManager>();
                                }
                                if (panelExit != null) {
                                    panelExit.Hide();
                                }
                            }
                        }
                        else {
                            // Later requests, such as from the daily-bonus button, open the panel
                            // whatever the bonus count.
                            GameHelper.isDailyBonusShow = true;
                            if (panelDailyBonus == null) {
                                GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load("ui/PanelDailyBonus"));
                                panelDailyBonus = panel.GetComponent<DailyBonusManager>();
                            }
                        }
                    }
                    else {
                        if (panelDailyBonus != null) {
                            panelDailyBonus.OnButtonClick(DailyBonusManager.BUTTON_HIDE);//don't need callback, just close
                            panelDailyBonus = null;
                        }
                    }
                    break;
                }
            case PANEL_PURCHASE: {
                    if (visible) {
                        // Created lazily; a repeated request while the panel is open does nothing.
                        if (panelPurchase == null) {
                            GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load("ui/PanelPurchase"));
                            panelPurchase = panel.GetComponent<PurchaseManager>();
                        }
                    }
                    else {
                        if (panelPurchase != null) {
                            GameHelper.DismissDialog(panelPurchase.gameObject, true);
                            panelPurchase = null;
                        }
                    }
                    break;
                }
            case PANEL_ONSALE: {
                    onSaleManager.Show(visible);
                    break;
                }
        }
    }
    /// <summary>
    /// Only id 1 is handled, which shows the connecting warning; other ids are ignored.
    /// </summary>
    public void ShowDialog(int dialog_id) {
            if (dialog_id == 1) {
                warnType = 101;
                ShowPanel(DIALOG_WARNING, true);
            }
    }

    public void OnButtonClick(int buttonId) {
        Debug.Log("menu scene  on button click " + GameHelper.isFeatureViewShowed);

        // Clicks are ignored until the feature view has been shown, and while the daily bonus or
        // exit dialog is open.
        if (!GameHelper.isFeatureViewShowed) {
            return;
        }

        if (panelDailyBonus != null || panelExit != null) {
            return;
        }
        // The NGUI reference size is read from the texture once and stored in GameHelper.
        if (!GameHelper.isNGUIWidthGet) {
            GameHelper.setNguiWidth(nguiWidthTexture.width, nguiWidthTexture.height);
        }

        switch (buttonId) {
            case BUTTON_PLAY:
                GameHelper.menuButtonClickId = LevelScene.PART_LEVEL;
                GameVar.levelBig = -1;//if start from main menu, no need to use levelSelction screen
                GameVar.levelSmall = -1;
                // menuButtonClickId carries the chosen LevelScene part to scene 2.
                Application.LoadLevel(2);
                break;
            case BUTTON_DIALOG_CANCEL:
                ShowPanel(DIALOG_WARNING, false);
                break;
            case BUTTON_VS:
            case BUTTON_VS_ONLINE:
                string uniqueid = ItemManager.Instance().GetUniqueId();
                // The online path needs a live NetConnect status and a unique id. If either is
                // missing, it shows the no-network warning or starts a connection. Only when both
                // are present does it load scene 2 in the VS-online part.
                if (!NetConnect.Instance().GetStatus() || Utils.isNull(uniqueid))
                {
                    if (!Platform.IsNetworkAccess()) { // attention: if network is accessiable
                        warnType = 103;
                        ShowPanel(DIALOG_WARNING, true);
                    } else {
                        NetManager.Instance().Connect(true); //connect and start VsOnlineStageManager(StartGameOnline())
                    }
                } else {
                    GameHelper.menuButtonClickId = LevelScene.PART_VS_ONLINE;
                    Application.LoadLevel(2);
                }
                break;
            case BUTTON_MOREGAMES:
                GameVar.SetMoreGameNotification();
                // Marks the badge dismissed, so Start keeps it hidden on later visits.
                moreGameNotifaction.SetActiveRecursively(false);
                Platform.FlurryLogEvent(52);
                Platform.ShowMoreGames();
                break;
            case BUTTON_SOUND: {
                    // This button flips the music flag and the music manager, while BUTTON_MUSIC
                    // flips the sound flag.
                    Boolean status = !GameVar.GetMusicOn();
                    GameVar.SetMusicOn(status);
                    SetSoundButtonStatus(status);
                    MusicManager.GetInstance().SetMusicOn(status);
                    break;
                }
            case BUTTON_MUSIC: {
                    Boolean status = !GameVar.GetSoundOn();
                    GameVar.SetSoundOn(status);
                    SetMusicButtonStatus(status);
                    break;
                }
            case BUTTON_DAILYBONUS:
                ShowPanel(MenuScene.PANEL_DAILY_BONUS, true);
                break;
            case BUTTON_ONSALE:
                ShowPanel(MenuScene.PANEL_ONSALE, true);
                break;
            case BUTTON_ONSALE_NEW://create dialogPromote
                if (dialogPromote == null) {
                    GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load("ui/DialogPromote"));
                    dialogPromote = panel.GetComponent<DialogPromote>();
                }
                break;
            case BUTTON_RATE:
                GameVar.SetIsSnowButtonClicked();
                // The rate button toggles snow: the flag, the effect and the button colour (white
                // when on, grey when off).
                GameVar.SetIsSnowOn(!GameVar.IsSnowOn());
                snowEffect.SetActiveRecursively(GameVar.IsSnowOn());
                if (GameVar.IsSnowOn()) {
                    buttonRate.defaultColor = new Color(1, 1, 1);
                }
                else {
                    buttonRate.defaultColor = new Color(0.5f, 0.5f, 0.5f);
                }
                break;
            case BUTTON_SHOP:
                GameHelper.shopFrom = 1;
                GameHelper.menuButtonClickId = LevelScene.PART_SHOP;
                GameHelper.shopButtonId = 0;
                // Goes through loading scene 0, which then loads scene 2 and marks it as a random
                // scene.
                GameHelper.NEXTSCENE = 2;
                Application.LoadLevel(0);
                break;
            case BUTTON_HELP:
                Platform.FlurryLogEvent(51);
                Platform.HideFeatureView();
                GameVar.gameMode = GameMode.Single;
                GameVar.levelBig = 0;
                GameVar.levelSmall = 0;
                GameHelper.isTutorialShowed = false;
                GameHelper.isTutorialFromHelpButton = true;
                // Starts the tutorial at level 0-0 in single mode, also through loading scene 0,
                // this time with NEXTSCENE 3.
                GameHelper.NEXTSCENE = 3;
                Application.LoadLevel(0);
                break;
            default:
                break;
        }
    }
}
