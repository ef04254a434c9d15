/*
 * Runs one archery match scene in Unity. It loads the level chosen in GameVar, tracks arrows,
 * scores and star goals for single, reward, gift and online versus play, and drives every in-game
 * panel and dialog. Input arrives through HandleTouchEvent and HandleKeyUpEvent, and reaches
 * PlayerAiming only when touchable is set and no panel blocks. PlayerAiming and other components
 * report back through AddScore, AddArrow, ChangeState and CheckGameEnd, while the shot cycle lives
 * in arrowState and is applied one frame late by CHANGESTATE. ShowPanel opens and closes every
 * panel, and each close re-evaluates pause through HasPanelActive. Unity runs Awake before
 * OnEnable, so the level tables, references and button wiring set up in Awake are in place when
 * OnEnable calls LoadLevel.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class GameController : MonoBehaviour, InputDelegate, OnButtonClickListener, GameSceneDelegate
{
    /// <summary>
    /// Star goal identifiers pushed onto pendingArray. Each value also indexes starStrings, so 0
    /// shows the 9-ring text and 4 the missed-arrows text; the constants and the string table must
    /// keep the same order.
    /// </summary>
    private const int STAR_TYPE_9_RING = 0;
    private const int STAR_TYPE_10_RING = 1;
    private const int STAR_TYPE_HIT_BULLEYE = 2;
    private const int STAR_TYPE_SCORE = 3;
    private const int STAR_TYPE_MISS = 4;

    /// <summary>
    /// Handed to both the male and female equipment components in Awake, which pick bow and
    /// magnifier objects from these arrays.
    /// </summary>
    public GameObject[]		bowMaterials;
    public GameObject[]     magnifyPrefabs;
    public Transform	 	targetTransform;
    public Transform     playerTransform;
    /// <summary>
    /// Current phase of the shot cycle. LoadLevel, StartVsOnlineRound and the PANEL_VS_ONLINE case
    /// write it directly; otherwise it changes only inside CHANGESTATE after ChangeState queues a
    /// target.
    /// </summary>
    public GameState 		arrowState;
    public TargetSetPosition		targetSetPositionTarget;
    public PlayerAnimation       playerAnimation;
    //normal
    public UIWidget				uiUpperNormal;

    //vs online
    public UIWidget             uiUpperVSOnline;
    public UISprite             spriteAirSpeedVs;
    public UISprite             spriteAirSpeedBackgroundVs;
    public UILabel              textAirSpeedVs;

    public UISprite				spriteAirSpeed;
    public UISprite				spriteAirSpeedBackground;
    public UILabel 				textAirSpeed;
    public UILabel				textArrowCount;
    public UILabel				textScoreCurrent;
    public UILabel				textScoreTotal;
    public GameObject			textScoreSingleContainer;
    public UILabel				textScoreVSContainer;
    /// <summary>
    /// Seconds left in an online turn. StartVsOnlineRound sets 25 and Update counts down only in
    /// Idle, StartTouching or Touching, clamping at zero.
    /// </summary>
    private float				timeCountingDown;
    public UILabel				textEffectArrowCountTwo;
    public UILabel[]			textGameBeginTip;
    public UILabel[]			textGameBeginCount;
    /// <summary>
    /// 0 while the local player shoots, 1 while the opponent shoots; score, arrow, touch and HUD
    /// logic all branch on it.
    /// </summary>
    private int					playerCurrent;
    /// <summary>
    /// Arrows left for each side. Player 0's count also receives purchased arrows, arrows paid back
    /// by AddArrow and GetPartsStatus(0), added in LoadLevel after the mode setup.
    /// </summary>
    private int					arrowCountPlayer0;
    private int					arrowCountPlayer1;
    /// <summary>
    /// Displayed score that Update counts up toward the real total at 20 points per second, so a
    /// 30-point jump takes 1.5 seconds to show in full.
    /// </summary>
    private float				scoreCurrent;
    private int					scoreTotalPlayer0;
    private int					scoreTotalPlayer1;
    public UIWidget				panelGameBegin;
    public UIWidget				panelGameOver;
    public UIWidget				panelGamePaused;
    public UIWidget				panelBuyCoins;
    public UIWidget				panelPurchase;
    //vs online
    public Transform 			panelVSTurnOnline;
    public Transform			panelVSOnlineGameOver;
    public Transform			panelVSOnlineRematch;
    private UILabel				textVSOnlineGameOverCoin;

    public MagnifyGlass          magnifyGlass;
    /// <summary>
    /// Static, so it is shared by every controller instance; while it is non-null the rate dialog
    /// counts as a blocking panel in HasPanelActive.
    /// </summary>
    public static DialogRate			dialogRate;
    public DialogProfile		dialogProfile;
    //warning
    public UIWidget				dialogWarning;
    public UILabel				warnText;
    public UILabel				warnTextTips;
    public UILabel				textTips;
    public UISprite				arrowMaxSprite;
    public UILabel				arrowMaxText;
    public UILabel				tutorialText;
    public UISprite				tutorialHand;
    public UITexture			tutorialHandBg;
    private float				tutorialHandAngle;
    private float				tutorialHandTimer;

    public GameObject			buttonPause;
    public float				speed = 1.0f;
    /// <summary>
    /// Selects the text of the shared warning dialog and what its OK and cancel buttons do: 0
    /// navigator purchase, 1 stabiliser purchase, 2 tutorial over, 3 bow range too short, 5 to 13
    /// purchase of arrow 1 to 9, 100 leaving an online match.
    /// </summary>
    private int					warnType = -1;

    private int					sceneCurrentIndex;
    public InputManager			inputManager;
    private PlayerAiming		playerAiming;
    /// <summary>
    /// Gates touch in HandleTouchEvent and key handling. AddScore clears it after each shot;
    /// CheckGameEnd, ShowPanel and the online turn clock set it again.
    /// </summary>
    private bool				touchable = true;
    public bool					paused = false;
    private float				timer;
    /// <summary>
    /// Time scale saved when Pause(true) starts and restored when pause ends; closing the begin and
    /// game-over panels sets it to 1 first, so play resumes at normal speed.
    /// </summary>
    private float				pausedTimeScale = 1;
    /// <summary>
    /// Unscaled seconds the Dead state is held before Update moves the camera back on its own.
    /// </summary>
    private float   			timeDeadShow = 2.2f;
    public PlayerChangeEquiptment playerChangeEquipmentMale;
    public PlayerChangeEquiptment playerChangeEquipmentFemale;
    /// <summary>
    /// When false, as LoadLevel leaves it in online play, Update never leaves the Dead state by
    /// itself.
    /// </summary>
    public bool					autoMoveBack = true;
    private EffectCloud			sceneEffectCloud;
    public SoundManager			soundManager;
    public ParticleManager		particleManager;
    //suggest arrow for vs online
    public GameObject           panelSuggestArrow;
    public UILabel              suggestArrowText;
    public GameObject           suggestArrowButton;
    /// <summary>
    /// Cleared once Platform.HideFakeLoading has run after frame 100 in Update.
    /// </summary>
    private bool				isFakeLoadingShowing = true;
    public GameObject           panelScoreBoard;
    public GameObject           buttonScoreBoard;
    public GameObject           buttonPlayerMine;
    public GameObject           buttonPlayerOppo;
    public GameObject           buttonChat;
    public GameObject           buttonPlayerOppoGameOver;
    /// <summary>
    /// Either 1 or 10. LoadLevel picks 10 for reward and gift levels when the current day number is
    /// past GameVar.GetRewardLevelTime for that level key; other code reads it through
    /// GetRewardCoinScale.
    /// </summary>
    private int                 rewardCoinScale = 1;

    //vs buy extra bullets and tools
    public GameObject           panelRight;
    public GameObject           buttonNavigator;
    public GameObject           buttonStabiliser;
    public GameObject[]         buttonBuyArrows;
    public GameObject           panelBuyArrow;

    /// <summary>
    /// ChangeBow returns early when its argument equals this value, which starts at -1.
    /// </summary>
    private int                 bowIndex = -1;

    public UILabel              textInfo;
    public UILabel              effectWindText;
    public GameObject           effectWind;
    public GameObject           effectStability;
    public GameObject           effectNavigator;
    public GameObject           effectShadow;


    /// <summary>
    /// Goal texts indexed by the STAR_TYPE constants; the pause and begin panels also read them by
    /// fixed index.
    /// </summary>
    private static string[] starStrings = {
            "More Than 9 Rings",
            "More Than 10 Rings",
            "Hit The Bull's Eye",
        	"Require Score",
        	"Missed arrows less than"
        	};


    public GameObject           panelShowStarEffect;
    public GameObject			panelTutorial;

    /// <summary>
    /// Per-level hit tallies reset in LoadLevel. A 10-point shot raises both the 9-ring and the
    /// 10-ring tally, because AddScore tests score &gt;= 9 and score &gt;= 10 separately.
    /// </summary>
    private int					count9Ring;
    private int					count10Ring;
    private int					countHitBullEye;
    private int					countMiss;
    /// <summary>
    /// In single mode, the shots the level still allows, loaded from arrowCountMax. AddArrow with a
    /// negative count lowers it, and IsLastArrow and CheckGameEnd end the level when it reaches
    /// zero.
    /// </summary>
    private int					countTotalShoot;

    /// <summary>
    /// Set by AddScore; once true, ShowEffectStatus greys out the arrow switch button unless the
    /// standard arrow (index 0) is equipped.
    /// </summary>
    private bool				isShooted;

    private Vector3				tutorialHandPos;

    private TweenPosition 		arrowMaxSpriteAction;
    public GameObject           seagullEffect;

    public static bool timeStop = false;
    private static GameController _instance;


    int userCoins;
    /// <summary>
    /// Makes CheckGameEnd offer the buy-arrows panel at most once per level.
    /// </summary>
    bool isPanelBuyShowed;
    /// <summary>
    /// Limits the equipment tutorial check in CHANGESTATE to the first Idle after a level load.
    /// </summary>
    bool isBuyTutorialShow;
    /// <summary>
    /// Passed to PlayerAiming.SetVsTarget and cleared after use in PanelVSDismissOnFinish.
    /// </summary>
    bool isOpponentFirstShoot;

    public Texture2D[] turnTexture;
    public Texture2D[] resultTexture;

    private UIButton buttonFreeVideo;
    public DialogPromote dialogPromote;

    private bool isDialogDistanceWarnShow;

    /// <summary>
    /// Keeps the score-target star from being queued more than once per level.
    /// </summary>
    private bool starScoreShowed;
    bool isGameWin;
    bool isGameOver;
    /// <summary>
    /// State queued by ChangeState and committed by CHANGESTATE on the next frame; equal to
    /// arrowState once committed.
    /// </summary>
    GameState arrowChangeToState;

    /// <summary>
    /// Arrow index suggested for each online contest type, looked up with contestType - 1 in
    /// GetSuggestArrowIndex.
    /// </summary>
    private int[] suggestArrow = new int[]{2, 4, 6, 8, 9};
    private int suggestArrowIndex = 1;
    /// <summary>
    /// Raw score of the last AddScore call, before negatives are clamped to 0; starts at -1 and is
    /// read by CheckGameEnd for the range warning.
    /// </summary>
    private int lastShotScore = -1;

    /// <summary>
    /// Number of queued star notices in pendingArray, used as a stack: AddScore and CheckGameEnd
    /// push, ShowNextStar pops the newest. Every push checks pendingTop &lt; 10, so at most 10
    /// wait.
    /// </summary>
    int pendingTop;
    private int[] pendingArray = new int[10];
    /// <summary>
    /// Only records the pause flag and the time scale; the actual slow-down happens in Update,
    /// which writes a tiny scale every frame while paused. A repeated call with the same value
    /// returns early, so the saved scale is never overwritten by the paused one.
    /// </summary>
    private void Pause(bool pause)
    {
        if (paused == pause)
        {
            return;
        }
        paused = pause;

        if (pause)
        {
            pausedTimeScale = Time.timeScale;
        }
        else
        {
            Time.timeScale = pausedTimeScale;
        }
    }

    public void HideTips()
    {
        textTips.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Shared by ShowNoticeTips for the wind, moving-target, range and hurry-up notices;
    /// CHANGESTATE hides the label once aiming starts.
    /// </summary>
    public void ShowTips(string text, Color color)
    {
        textTips.gameObject.SetActiveRecursively(true);
        textTips.color = color;
        textTips.text = text;
    }

// 海鸥漂的效果
    public void ShowSeagullOrNot(int scene_index){
        // Indices outside 0 to SCENE_COUNT - 1 leave the seagull effect as it is; otherwise the
        // per-scene flag in Var decides.
        if (scene_index < 0 || scene_index >= SceneManager.SCENE_COUNT) {
            return;
        }
        if (Var.is_seagul_show[scene_index]) {
            seagullEffect.SetActiveRecursively (true);
        } else {
            seagullEffect.SetActiveRecursively (false);
        }
    }

    /// <summary>
    /// Returns the controller registered in Awake, or null before any Awake has run.
    /// </summary>
    public static GameController Instance()
    {
        return _instance;
    }

    /// <summary>
    /// Registers this controller as the scene singleton and as the scene input delegate, caches
    /// components, loads level data and global tables, and binds all button ids through
    /// InitButtonIds. Both equipment components receive the same bow and magnifier arrays, and the
    /// sound manager comes from the persistent singleton.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        inputManager.AddGameSceneInputDelegate(this);
        playerAiming = playerTransform.GetComponent<PlayerAiming>();
        arrowMaxSpriteAction = arrowMaxSprite.GetComponent<TweenPosition>();
        textVSOnlineGameOverCoin = panelVSOnlineGameOver.Find("btCoin/Label").GetComponent<UILabel>();
        LevelLoader.LoadLevels();
        GlobalDefine.init();
        GameVar.init();
        GameHelper.getInstance().SetGameController(this);
        InitButtonIds();
        tutorialHandPos = tutorialHand.transform.localPosition;

        Platform.HideFeatureView();

        playerChangeEquipmentMale.bows = bowMaterials;
        playerChangeEquipmentMale.magnifies = magnifyPrefabs;
        playerChangeEquipmentFemale.bows = bowMaterials;
        playerChangeEquipmentFemale.magnifies = magnifyPrefabs;
        soundManager =SingletonDontDestroy<SoundManager>.Instance;
    }

    /// <summary>
    /// Switches the top HUD between the normal and online layouts, tints the particle effect by the
    /// equipped particle id (-1 white, 3 red, 4 blue, 5 green; any other id keeps the current
    /// colours), then starts the level with fresh data from LevelLoader.
    /// </summary>
    private void OnEnable()
    {
        soundManager = SingletonDontDestroy<SoundManager>.Instance;
        if (GameVar.gameMode == GameMode.VsOnline)
        {
            uiUpperNormal.gameObject.SetActiveRecursively(false);
            uiUpperVSOnline.gameObject.SetActiveRecursively(true);
            buttonScoreBoard.SetActiveRecursively(true);
            panelScoreBoard.SetActiveRecursively(false);
            panelSuggestArrow.SetActiveRecursively(false);
            autoMoveBack = false;
            playerAiming.CheckChat0();
            playerAiming.CheckChat1();
        }
        else
        {
            uiUpperNormal.gameObject.SetActiveRecursively(true);
            uiUpperVSOnline.gameObject.SetActiveRecursively(false);
            buttonScoreBoard.SetActiveRecursively(false);
            panelScoreBoard.SetActiveRecursively(false);
            panelSuggestArrow.SetActiveRecursively(false);
            tutorialText.gameObject.SetActiveRecursively(false);
            textTips.gameObject.SetActiveRecursively(false);
        }

        tutorialText.gameObject.SetActiveRecursively(false);
        tutorialHand.gameObject.SetActiveRecursively(false);
        tutorialHandBg.gameObject.SetActiveRecursively(false);
        touchable = true;
        // The tint is skipped when no particle manager is assigned or its object is inactive.
        if (particleManager != null && particleManager.gameObject.active)
        {
            int eqp = GameVar.GetParticleEquip();
            if (eqp == -1)
            {
                particleManager.SetColor(Color.white, Color.white, Color.white);
            }
            if (eqp == 3)
            {
                particleManager.SetColor(Color.red, Color.red, Color.red);
            }
            if (eqp == 4)
            {
                particleManager.SetColor(Color.blue, Color.blue, Color.blue);
            }
            if (eqp == 5)
            {
                particleManager.SetColor(Color.green, Color.green, Color.green);
            }
        }

        LoadLevel(true);
    }

    /// <summary>
    /// Per-frame driver: keeps the paused time scale applied, refreshes coin labels on the
    /// game-over panel, animates the tutorial hand, runs the online turn clock, counts the
    /// displayed score up, and, when autoMoveBack is set, advances Dead to CameraMoveBack after
    /// timeDeadShow.
    /// </summary>
    void Update()
    {
        if (paused)
        {
            // Reapplied each frame while paused. A tiny non-zero scale, rather than zero, keeps
            // the deltaTime / Time.timeScale divisions below finite, so those timers still follow
            // real elapsed time.
            Time.timeScale = 1e-05f;
        }

        // Debug key: releasing X plays the stabiliser text effect.
        if (Input.GetKeyUp(KeyCode.X))
        {
            ShowTextEffect();
        }

        // The platform's fake loading screen is hidden once, after the first 100 frames.
        if (isFakeLoadingShowing && Time.frameCount > 100)
        {
            Platform.HideFakeLoading();
            isFakeLoadingShowing = false;
        }

        // The three coin labels are rewritten only when the stored coin count differs from the
        // last value seen, for example after a purchase made from the game-over panel.
        if (panelGameOver.gameObject.active && userCoins != GameVar.GetUserCoins())
        {
            userCoins = GameVar.GetUserCoins();
            panelGameOver.transform.Find("panel/win/panelBuy/btcoin/Label").GetComponent<UILabel>().text = string.Empty + userCoins;
            panelGameOver.transform.Find("panel/lose/panelBuy/btcoin/Label").GetComponent<UILabel>().text = string.Empty + userCoins;
            panelGameOver.transform.Find("panel/reward/panelBuy/btcoin/Label").GetComponent<UILabel>().text = string.Empty + userCoins;
        }

        if (tutorialHand.gameObject.active)
        {
            // While the arrow is idle the hand sprite blinks, toggling every 0.2 seconds of
            // unscaled time.
            if (arrowState==GameState.Idle)
            {
                tutorialHandTimer += Time.deltaTime / Time.timeScale;
                if (tutorialHandTimer >= 0.2f)
                {
                    tutorialHandTimer = 0;
                    GameObject spriteHand = tutorialHand.transform.Find("Sprite").gameObject;
                    spriteHand.SetActiveRecursively(!spriteHand.active);
                }
                tutorialHandBg.gameObject.SetActiveRecursively(false);
            }
            else
            {
                // While aiming, the hand travels a circle of radius 30 whose centre lies 30 units
                // below its resting point, advancing 3 degrees per frame, so one loop takes 120
                // frames; at angle 0 it sits exactly at the resting point.
                tutorialHandAngle += 3f;
                tutorialHand.transform.localPosition = new Vector3(tutorialHandPos.x + 30f * Mathf.Sin(tutorialHandAngle * Mathf.PI / 180), tutorialHandPos.y - 30f + 30f * Mathf.Cos(tutorialHandAngle * Mathf.PI / 180), tutorialHandPos.z);

                tutorialHandBg.gameObject.SetActiveRecursively(true);
            }
        }

        if (GameVar.gameMode == GameMode.VsOnline)
        {
            // The turn clock runs only while the arrow waits or is being aimed. At zero touch is
            // locked; before that, touch is allowed only on the local player's turn.
            switch(arrowState) {
            case GameState.Idle:
            case GameState.StartTouching:
            case GameState.Touching:
                timeCountingDown -= Time.deltaTime;
                if (timeCountingDown < 0)
                {
                    timeCountingDown = 0;

                    touchable = false;
                }
                else
                {
                    touchable = playerCurrent == 0 ? true : false;
                }

                //配合进入倒计时10秒的时候提示hurry up;
                ShowNoticeTips();

                break;
            default:
                break;
            }

            // Keeps the coin label of the online game-over panel equal to the stored coins every
            // frame while it is shown.
            if(textVSOnlineGameOverCoin.gameObject.active) {
                textVSOnlineGameOverCoin.text = "" + GameVar.GetUserCoins();
            }
        }

        // Single mode, or the local player's turn, animates player 0's score; otherwise the
        // opponent's score is animated into the versus label.
        if (GameVar.gameMode == GameMode.Single || playerCurrent == 0)
        {
            if (scoreCurrent < scoreTotalPlayer0)
            {
                scoreCurrent += 20f * Time.deltaTime;
            }
            else
            {
                scoreCurrent = scoreTotalPlayer0;
            }

            // Reward and gift levels show the score in the versus label with a trailing * marker;
            // single mode uses its own score label.
            if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift)
            {
                textScoreVSContainer.text = "" + (int)scoreCurrent + "*";
            }
            else
            {
                textScoreCurrent.text = "" + (int)scoreCurrent;
            }

            // The Dead timer counts unscaled time and only while no blocking panel is open, so an
            // open panel holds the camera on the hit.
            if (!isGameOver && arrowState == GameState.Dead && autoMoveBack && !HasPanelActive())
            {
                timer += Time.deltaTime / Time.timeScale;
                if (timer > timeDeadShow)
                {
                    ChangeState(GameState.CameraMoveBack);
                }
            }
        }
        else
        {
            //vs online
            if (scoreCurrent < scoreTotalPlayer1)
            {
                scoreCurrent += 20f * Time.deltaTime;
            }
            else
            {
                scoreCurrent = scoreTotalPlayer1;
            }
            textScoreVSContainer.text = "" + (int)scoreCurrent;
        }
    }

    /// <summary>
    /// Always reports the event as handled. The touch reaches PlayerAiming only when aiming exists,
    /// touch is allowed and HasPanelActive finds no blocking panel.
    /// </summary>
    public bool HandleTouchEvent()
    {

        if (playerAiming == null || !touchable || HasPanelActive())
        {
            return true;
        }

        playerAiming.HandleTouchEvent();
        return true;
    }

    /// <summary>
    /// Key-down and held-key events are consumed without action; only key-up is acted on.
    /// </summary>
    public bool HandleKeyDownEvent(KeyCode keyCode)
    {
        return true;
    }

    public bool HandleKeyEvent(KeyCode keyCode)
    {
        return true;
    }

    /// <summary>
    /// The key code is not inspected, so every key-up acts as a back action that closes the topmost
    /// open element in a fixed priority order. Online, the game-over panel leaves to the menu, an
    /// open profile closes, and otherwise the leave-match warning (type 100) opens and returns; the
    /// first two cases fall through to the general checks. With nothing open and the arrow not
    /// flying, dead or moving back, the pause panel opens; false means the key was unused.
    /// </summary>
    public bool HandleKeyUpEvent(KeyCode keyCode)
    {
        if (GameVar.gameMode == GameMode.VsOnline)
        {
            if (panelVSOnlineGameOver.gameObject.active)
            {
                OnButtonClick((int)ButtonIds.BUTTON_VSONLINE_BACK);
            }
            else if (dialogProfile.gameObject.active)
            {
                ShowPanel(Panels.PANEL_DIALOG_PROFILE, false);
            }
            else if (!dialogWarning.gameObject.active)
            {
                warnType = 100;
                ShowPanel(Panels.PANEL_WARNING, true);
                return true;
            }
        }

        if (!touchable)
        {
            return false;
        }

        if (arrowState == GameState.Flying)
        {
            return false;
        }

        if (panelTutorial.active)
        {
            return true;
        }

        // The rate dialog is dismissed and consumes the key; the promote dialog is dismissed but
        // does not, so the same key press continues to the checks below.
        if (dialogRate != null)
        {
            GameHelper.DismissDialog(dialogRate.gameObject, true);
            dialogRate = null;
            return true;
        }

        if (dialogPromote != null)
        {
            GameHelper.DismissDialog(dialogPromote.gameObject, true);
            dialogPromote = null;
        }

        if (panelBuyCoins.gameObject.active)
        {
            OnButtonClick((int)ButtonIds.BUTTON_BUYCOINS_CANCEL);
            return true;
        }
        if (panelGamePaused.gameObject.active)
        {
            ShowPanel(Panels.PANEL_GAME_PAUSED, false);
            return true;
        }
        if (panelGameBegin.gameObject.active)
        {
            ShowPanel(Panels.PANEL_GAME_BEGIN, false);
            return true;
        }
        if (dialogProfile.gameObject.active)
        {
            ShowPanel(Panels.PANEL_DIALOG_PROFILE, false);
            return true;
        }
        if (panelGameOver.gameObject.active)
        {
            return true;
        }
        if (panelPurchase.gameObject.active)
        {
            ShowPanel(Panels.PANEL_PURCHASE, false);
            return true;
        }
        if (dialogWarning.gameObject.active)
        {
            return true;
        }

        // Same guard as the pause button: the game cannot be paused while the arrow flies, has
        // just hit, or the camera is moving back.
        if (!paused && !panelGamePaused.gameObject.active && arrowState != GameState.Flying && arrowState != GameState.Dead
            && arrowState != GameState.CameraMoveBack)
        {
            ShowPanel(Panels.PANEL_GAME_PAUSED, true);
            return true;
        }

        return false;
    }

    public bool IsActive()
    {
        return this.gameObject.active;
    }

    public int GetRewardCoinScale()
    {
        return rewardCoinScale;
    }

    /// <summary>
    /// Puts the bow on both the male and female models with the current magnifier, turns off the
    /// female model's glass and centres the magnifier view on the male model's glass.
    /// </summary>
    private void ChangeBow(int bowIndex)
    {
        if (bowIndex == this.bowIndex)
        {
            return;
        }

        int magnifyIndex = GameVar.GetMagnifyIndex();
        playerChangeEquipmentFemale.ChangeBow(bowIndex, magnifyIndex);
        playerChangeEquipmentMale.ChangeBow(bowIndex, magnifyIndex);
        playerChangeEquipmentFemale.DisableGlass();
        magnifyGlass.SetMagnifierCenter(playerChangeEquipmentMale.magnifyGlass);
    }

    /// <summary>
    /// Resets every per-level counter and flag, then sets arrows, scores, target positions and the
    /// first state for the current mode. loadLevelData true reads the level from LevelLoader;
    /// false, used by retry, reuses GameVar.dataLevel. After the mode branch come shared steps for
    /// every mode: shot counter, wind, GetPartsStatus(0) added to player 0's arrows, scene
    /// selection, navigator and stabiliser removed, cloud speed and magnifier distance.
    /// </summary>
    public void LoadLevel(bool loadLevelData)
    {
        panelVSOnlineGameOver.gameObject.SetActiveRecursively(false);
        panelVSOnlineRematch.gameObject.SetActiveRecursively(false);
        magnifyGlass.SetCameraVisible(false);
        int index = -1;
        isGameWin = false;
        isShooted = false;
        isBuyTutorialShow = false;
        isPanelBuyShowed = false;
        isDialogDistanceWarnShow = false;

        tutorialText.gameObject.SetActiveRecursively(false);
        tutorialHand.gameObject.SetActiveRecursively(false);
        tutorialHandAngle = 0;

        count10Ring = 0;
        count9Ring = 0;
        countMiss = 0;
        countHitBullEye = 0;
        countTotalShoot = 0;

        pendingTop = 0;
        starScoreShowed = false;

        panelShowStarEffect.SetActiveRecursively(false);
        panelTutorial.SetActiveRecursively(false);

        isGameOver = false;
        ChangeBow(GameVar.GetBowEquipIndex());
        playerAiming.ChangeBowIndex(GameVar.GetBowEquipIndex());
        // Online play keeps the layout and autoMoveBack chosen in OnEnable; other modes show
        // either the single-mode score and shot counter or the versus score label.
        if (GameVar.gameMode != GameMode.VsOnline) {
            if (GameVar.gameMode == GameMode.Single)
            {
                arrowMaxSprite.gameObject.SetActiveRecursively(true);
                textScoreSingleContainer.SetActiveRecursively(true);
                textScoreVSContainer.gameObject.SetActiveRecursively(false);
            }
            else
            {
                arrowMaxSprite.gameObject.SetActiveRecursively(false);
                textScoreSingleContainer.SetActiveRecursively(false);
                textScoreVSContainer.gameObject.SetActiveRecursively(true);
            }

            autoMoveBack = true;
        }
        if (GameVar.gameMode == GameMode.Single)
        {
            // The level is written back to GameVar.dataLevel because the HUD, star goals, panels
            // and CheckGameEnd all read it from there.
            DataLevel dataLevel = loadLevelData ? LevelLoader.getLevel(GameVar.levelBig, GameVar.levelSmall) : GameVar.dataLevel;
            GameVar.dataLevel = dataLevel;

            LogUtils.w("load level big: " + GameVar.levelBig
                + " small:" + GameVar.levelSmall + "  " + dataLevel.arrowCount
                + "  " + dataLevel.arrowCountMax);

            // The quiver starts at arrowCount while countTotalShoot caps all shots at
            // arrowCountMax; the level ends when either runs out, so with 5 arrows and a cap of 10
            // the extra shots must be earned by hits that pay arrows back.
            arrowCountPlayer0 = dataLevel.arrowCount;
            arrowCountPlayer1 = dataLevel.arrowCount;
            countTotalShoot = dataLevel.arrowCountMax;
            scoreCurrent = 0;
            scoreTotalPlayer0 = 0;
            targetSetPositionTarget.InitPositions();
            arrowState = GameState.Prepare;
            arrowChangeToState = GameState.Prepare;
            playerAiming.Init();

            // The first level, or a help-button tutorial not yet finished, starts with the
            // tutorial text instead of the level-begin panel; the && binds before ||.
            if (GameHelper.isTutorialFromHelpButton && !GameHelper.isTutorialShowed
                || (GameVar.levelBig == 0 && GameVar.levelSmall == 0))
            {
                tutorialText.gameObject.SetActiveRecursively(true);
                tutorialText.text = Var.tutorialText[0];
				tutorialText.MakePixelPerfect();	
            }
            else
            {
                ShowPanel(Panels.PANEL_GAME_BEGIN, true);
            }

            index = GameVar.levelBig;
        }
        else if (GameVar.gameMode == GameMode.Gift)
        {
            LogUtils.w("load level big: " + GameVar.levelBig
                    + " small:" + GameVar.levelSmall);
            DataLevel dataLevel = loadLevelData ? LevelLoader.getLevel(GameVar.levelBig, GameVar.levelSmall) : GameVar.dataLevel;
            GameVar.dataLevel = dataLevel;

            arrowCountPlayer0 = dataLevel.arrowCount;
            arrowCountPlayer1 = dataLevel.arrowCount;
            scoreCurrent = 0;
            scoreTotalPlayer0 = 0;
            // InitPositions returns the balloon count for reward and gift stages; CheckGameEnd
            // reads it back through GetBalloonCount and ends the stage at zero.
            playerAiming.SetBalloonCount(targetSetPositionTarget.InitPositions());
            arrowState = GameState.Prepare;
            arrowChangeToState = GameState.Prepare;
            playerAiming.Init();
            index = GameVar.levelBig;

            // Whole days since DateTime's zero point: ticks are 100 ns, so dividing by 10,000,000
            // gives seconds, then by 3600 and 24 gives days. The level key is levelBig * 30 +
            // levelSmall, e.g. big 1 small 4 gives 34, and a day past the stored reward time gives
            // the tenfold coin scale.
            int day = (int)(System.DateTime.Now.Ticks / (1000 * 10000L) / 3600 / 24);
            if (day > GameVar.GetRewardLevelTime(GameVar.levelBig * 30 + GameVar.levelSmall))
            {
                rewardCoinScale = 10;
            }
            else
            {
                rewardCoinScale = 1;
            }
            ShowNoticeTips();
        }
        else if (GameVar.gameMode == GameMode.Reward)
        {
            LogUtils.w("load level big: " + GameVar.levelBig
                    + " small:" + GameVar.levelSmall);
            DataLevel dataLevel = loadLevelData ? LevelLoader.getLevel(GameVar.levelBig, GameVar.levelSmall) : GameVar.dataLevel;
            GameVar.dataLevel = dataLevel;

            arrowCountPlayer0 = dataLevel.arrowCount;
            arrowCountPlayer1 = dataLevel.arrowCount;
            scoreCurrent = 0;
            scoreTotalPlayer0 = 0;
            playerAiming.SetBalloonCount(targetSetPositionTarget.InitPositions());
            arrowState = GameState.Prepare;
            arrowChangeToState = GameState.Prepare;
            playerAiming.Init();
            index = GameVar.levelBig;

            int day = (int)(System.DateTime.Now.Ticks / (1000 * 10000L) / 3600 / 24);
            if (day > GameVar.GetRewardLevelTime(GameVar.levelBig * 30 + GameVar.levelSmall))
            {
                rewardCoinScale = 10;
            }
            else
            {
                rewardCoinScale = 1;
            }
            ShowNoticeTips();
        }
        else if (GameVar.gameMode == GameMode.VsOnline)
        {
            // Online matches give each side five arrows; contest type 1 selects scene 0, and
            // StartVsOnlineRound does the per-turn setup.
            arrowCountPlayer0 = 5;
            arrowCountPlayer1 = 5;
            scoreCurrent = 0;
            scoreTotalPlayer0 = 0;
            scoreTotalPlayer1 = 0;
            index = GameVar.contestType - 1;

            StartVsOnlineRound();
        }

        UpdateArrowMaxCount(false);
        ResetAirSpeed();

        // Runs after every mode branch, online play included.
        arrowCountPlayer0 += GameVar.GetPartsStatus(0);

        UpdateGameText();
        
        // The index is read back from SceneManager rather than reused, and that value drives the
        // seagull effect and the play count saved when a match ends.
        SingletonDontDestroy<SceneManager>.Instance.SetScene(index);
        sceneCurrentIndex = SingletonDontDestroy<SceneManager>.Instance.GetSceneIndex();
        ShowSeagullOrNot (sceneCurrentIndex);

        // Navigator and stabiliser last one attempt: each load removes them and ShowEffectStatus
        // refreshes their buttons.
        playerAiming.SetHasEquipStabilizer(false);
        playerAiming.SetHasEquipNavigator(false);
        ShowEffectStatus();

        sceneEffectCloud = SingletonDontDestroy<SceneManager>.Instance.GetEffectCloud();
        sceneEffectCloud.speed = GameVar.airSpeed;

        // Magnifier distance depends on how far InitPositions placed the target and on the
        // equipped magnifier; UpdateAdjustMagnify prints both values.
        magnifyGlass.magDis = Var.GetMagnifyScale(targetSetPositionTarget.targetPositionZ, GameVar.GetMagnifyIndex());
        UpdateAdjustMagnify(); 
	}

	public bool IsMyTurn()
	{
		return playerCurrent == 0;
	}

	/// <summary>
	/// Prepares one online turn from GameVar.isMyTurn: picks the shooter, resets the target and the
	/// 25-second clock, equips that side's bow (plus the local arrow on the local turn), rerolls
	/// wind and shows the turn banner through PANEL_VS_ONLINE. From the second round on it also
	/// opens the score board and may suggest a better arrow.
	/// </summary>
	public void StartVsOnlineRound()
	{
		playerCurrent = GameVar.isMyTurn ? 0 : 1;
		touchable = GameVar.isMyTurn ? true : false;
		
		targetSetPositionTarget.InitPositions();
		arrowState = GameState.Idle;
		arrowChangeToState = GameState.Idle;
		
		timeCountingDown = 25;
		playerAiming.Init();
		HideTips();

		if (playerCurrent == 0)
		{
			ChangeBow(ItemManager.Instance().GetBowIndex(0));
			playerAiming.ChangeArrowIndex(GameVar.GetArrowIndex());
		}
		else
		{
			ChangeBow(ItemManager.Instance().GetBowIndex(1));
		}
		
		ResetAirSpeed();
		ShowEffectStatus();
		targetSetPositionTarget.InitPositions();
		
		magnifyGlass.magDis = Var.GetMagnifyScale(targetSetPositionTarget.targetPositionZ, GameVar.GetMagnifyIndex());
		
		ShowPanel(Panels.PANEL_VS_ONLINE, true);

		//拉出boadscore;
		if (GameVar.roundIndex != 0)
		{
			ShowScoreBoard(true);
			// A suggestion appears only during the opponent's turn before round 9, when the local
			// player has no bull's eye and uses a lower arrow index than suggested; the button is
			// rebound to that arrow, e.g. suggestion 6 uses BUTTON_BUYARROW0 + 6.
			if(playerCurrent == 1) {
				suggestArrowIndex = GetSuggestArrowIndex();
				if(countHitBullEye == 0 && GameVar.GetArrowIndex() < suggestArrowIndex && GameVar.roundIndex < 9) {
					suggestArrowButton.GetComponent<UISprite>().spriteName = "youxineij" + suggestArrowIndex;
                    suggestArrowButton.GetComponent<UIButton>().normalSprite = "youxineij" + suggestArrowIndex;
                    GameHelper.InitButtonClickListener(suggestArrowButton, ButtonIds.BUTTON_BUYARROW0 + suggestArrowIndex,this);
                    suggestArrowText.text = "Try better arrows.\n Win higher records.";
                    panelSuggestArrow.SetActiveRecursively(true);
				} else {
					panelSuggestArrow.SetActiveRecursively(false);
				}
			} else {
				panelSuggestArrow.SetActiveRecursively(false);
			}
		} else {
			panelSuggestArrow.SetActiveRecursively(false);
		}

        // The magnifier camera stays hidden during the opponent's online turn.
        if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn)
        {

        }
        else
        {
            magnifyGlass.SetCameraVisible(true);
        }
	}

    /// <summary>
    /// Maps contest types 1 to 5 to arrows 2, 4, 6, 8 and 9; e.g. contest type 3 gives slot 2 and
    /// arrow 6. Any type outside that range returns 0.
    /// </summary>
    private int GetSuggestArrowIndex()
    {
		int index = GameVar.contestType - 1;
        if(index < 0 || index >= suggestArrow.Length) {
            return 0;
        }
        return suggestArrow[index];
    }
	
	/// <summary>
	/// Refreshes the wind badge and the right-hand equipment panel for the current state. While
	/// preparing or idle it shows the arrow, navigator and stabiliser buttons as buyable, owned or
	/// equipped, and hides the panel on the opponent's online turn and in reward and gift modes;
	/// while aiming only the badges for equipped parts remain.
	/// </summary>
	private void ShowEffectStatus()
	{
		int arrowTypeIndex = GameVar.GetArrowIndex();
		// The standard arrow (index 0) shows no wind badge; any other arrow shows
		// Var.arrowStability for its index.
		if (arrowTypeIndex == 0)
		{
			effectWind.SetActiveRecursively(false);
		}
		else
		{
            effectWind.SetActiveRecursively(true);
            effectWindText.text = "" + Var.arrowStability[arrowTypeIndex];
		}

		switch (arrowState)
		{
		case GameState.Prepare:
		case GameState.Idle:
			if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn)
			{
				effectNavigator.SetActiveRecursively(false);
				effectStability.SetActiveRecursively(false);
				panelBuyArrow.SetActiveRecursively(false);
				panelRight.SetActiveRecursively(false);
			}
			else
			{
				effectNavigator.SetActiveRecursively(false);
				effectStability.SetActiveRecursively(false);
				panelBuyArrow.SetActiveRecursively(false);
				panelRight.SetActiveRecursively(true);
				// Before the first shot, or with the standard arrow, the arrow button stays
				// usable; after shooting with a special arrow it is greyed and disabled, so that
				// arrow cannot be swapped mid-level.
				if (!isShooted || arrowTypeIndex == 0)
				{
					buttonBuyArrows[0].SetActiveRecursively(true);
					buttonBuyArrows[0].GetComponent<UISprite>().color = Color.white;
					buttonBuyArrows[0].GetComponent<UIButton>().enabled = true;
					buttonBuyArrows[0].transform.Find("add").GetComponent<UISprite>().color = Color.white;
				}
				else
				{
					buttonBuyArrows[0].SetActiveRecursively(true);
					buttonBuyArrows[0].GetComponent<UIButton>().enabled = false;
					buttonBuyArrows[0].GetComponent<UISprite>().color = Color.gray;
					buttonBuyArrows[0].transform.Find("add").GetComponent<UISprite>().color = Color.gray;
				}

				// Index 0 reuses arrow 1's sprite suffix for the button.
				int index = arrowTypeIndex == 0 ? 1 : arrowTypeIndex;
				buttonBuyArrows[0].GetComponent<UISprite>().spriteName = "youxineij" + index;
				buttonBuyArrows[0].GetComponent<UIButton>().normalSprite = "youxineij" + index;
				// 如果瞄准仪未购买
				if (!playerAiming.HasEquipNavigator())
				{
					int partsStatus1 = GameVar.GetPartsStatus(1);
					// A count of at least 1 means a navigator is owned: the light replaces the
					// plus sign, and pressing the button equips it instead of opening the purchase
					// warning.
					if (partsStatus1 >= 1)
					{
						buttonNavigator.transform.Find("add").gameObject.SetActiveRecursively(false);
						buttonNavigator.transform.Find("light").gameObject.SetActiveRecursively(true);
					}
					else
					{
						buttonNavigator.transform.Find("add").gameObject.SetActiveRecursively(true);
						buttonNavigator.transform.Find("light").gameObject.SetActiveRecursively(false);
					}
					buttonNavigator.GetComponent<UIButton>().enabled = true;
					buttonNavigator.GetComponent<UISprite>().color = Color.white;
					buttonNavigator.transform.Find("add").GetComponent<UISprite>().color = Color.white;
				}
				else
				{
					// Once equipped, the badge shows and the button is greyed with its light
					// turned off.
					effectNavigator.SetActiveRecursively(true);
					buttonNavigator.GetComponent<UISprite>().color = Color.gray;
					buttonNavigator.transform.Find("add").GetComponent<UISprite>().color = Color.gray;
					buttonNavigator.transform.Find("light").gameObject.active = false;
				}
				
				//如果扰流板未购买
				if (!playerAiming.HasEquipStabilizer())
				{
					int partsStatus2 = GameVar.GetPartsStatus(2);
					if (partsStatus2 >= 1)
					{
						buttonStabiliser.transform.Find("add").gameObject.SetActiveRecursively(false);
						buttonStabiliser.transform.Find("light").gameObject.SetActiveRecursively(true);
					}
					else
					{
						buttonStabiliser.transform.Find("add").gameObject.SetActiveRecursively(true);
						buttonStabiliser.transform.Find("light").gameObject.SetActiveRecursively(false);
					}
					buttonStabiliser.GetComponent<UIButton>().enabled = true;
					buttonStabiliser.GetComponent<UISprite>().color = Color.white;
					buttonStabiliser.transform.Find("add").GetComponent<UISprite>().color = Color.white;
				}
				else
				{
					effectStability.SetActiveRecursively(true);
					buttonStabiliser.GetComponent<UIButton>().enabled = false;
					buttonStabiliser.GetComponent<UISprite>().color = Color.gray;
					buttonStabiliser.transform.Find("add").GetComponent<UISprite>().color = Color.gray;
					buttonStabiliser.transform.Find("light").gameObject.active = false;
				}

				if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift)
				{
					panelRight.SetActiveRecursively(false);
				}
				else if (GameVar.gameMode == GameMode.VsOnline)
				{
					LogUtils.w("shit:: " + GameVar.bulleye_enabled);
					// Online contests can switch the navigator off: GameVar.bulleye_enabled sets
					// both isEnabled and the button's visual state.
					var nav = buttonNavigator.GetComponent<UIButton>();
					nav.isEnabled = GameVar.bulleye_enabled;
					nav.state = (GameVar.bulleye_enabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled);
					buttonNavigator.transform.Find("add").GetComponent<UISprite>().color = Color.gray;
				}
			}
			break;
		// While aiming, only the effect badges for equipped parts stay on, and both buy panels
		// close.
		case GameState.StartTouching:
		case GameState.Touching:
			//如果瞄准仪未购买
			if (playerAiming.HasEquipNavigator())
			{
				effectNavigator.SetActiveRecursively(true);
			}
			else
			{
				effectNavigator.SetActiveRecursively(false);
			}

			//如果扰流板未购买
			if (playerAiming.HasEquipStabilizer())
			{
				effectStability.SetActiveRecursively(true);
			}
			else
			{
				effectStability.SetActiveRecursively(false);
			}
			panelRight.SetActiveRecursively(false);
			panelBuyArrow.SetActiveRecursively(false);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Second half of the shot-counter animation: after the forward tween has moved the sprite, the
	/// new count is written and the tween plays back.
	/// </summary>
	private void UpdateArrowMaxCountX()
	{
		arrowMaxText.text = "" + countTotalShoot;
        arrowMaxSpriteAction.enabled = true;
        arrowMaxSpriteAction.PlayReverse();
        arrowMaxSpriteAction.ResetToBeginning();
        arrowMaxSpriteAction.PlayReverse();
	}

	/// <summary>
	/// With showAction the counter tweens forward, and UpdateArrowMaxCountX, invoked after the
	/// tween's duration, writes the number and plays it back; without it the number updates at once
	/// and the sprite snaps to (137, -1).
	/// </summary>
	private void UpdateArrowMaxCount(bool showAction)
	{
		if (showAction)
		{
            arrowMaxSpriteAction.enabled = true;
			arrowMaxSpriteAction.PlayForward();
			arrowMaxSpriteAction.ResetToBeginning();
			arrowMaxSpriteAction.PlayForward();
            Invoke("UpdateArrowMaxCountX", arrowMaxSpriteAction.duration);
		}
		else
		{
			arrowMaxSpriteAction.enabled = false;
			arrowMaxText.text = "" + countTotalShoot;
			arrowMaxSprite.transform.localPosition = new Vector3(137, -1, 0);
		}
	}

	/// <summary>
	/// Writes the wind arrow, wind background and wind text, mirrors them into the online HUD, and
	/// shows player 0's arrows, plus the score target in single mode. The arrow flips when airSpeed
	/// is zero or negative, and the background has four bands by absolute speed (below 1, 2, 3,
	/// else), so -2.4 shows landi2 flipped.
	/// </summary>
	private void UpdateGameText()
	{
		if (GameVar.airSpeed > 0)
		{
			spriteAirSpeed.flip = UISprite.Flip.Nothing;
		}
		else
		{
			spriteAirSpeed.flip = UISprite.Flip.Horizontally;
		}
		
		float fabsWindSpeed = Mathf.Abs(GameVar.airSpeed);
		if (fabsWindSpeed < 1.0f)
		{
			spriteAirSpeedBackground.spriteName = "landi0";
		}
		else if (fabsWindSpeed < 2.0f)
		{
			spriteAirSpeedBackground.spriteName = "landi1";
		}
		else if (fabsWindSpeed < 3.0f)
		{
			spriteAirSpeedBackground.spriteName = "landi2";
		}
		else
		{
			spriteAirSpeedBackground.spriteName = "landi3";
		}
		textAirSpeed.text = Utils.GetFloatString(GameVar.airSpeed);

		spriteAirSpeedVs.flip = spriteAirSpeed.flip;
		spriteAirSpeedBackgroundVs.spriteName = spriteAirSpeedBackground.spriteName;
		textAirSpeedVs.text = textAirSpeed.text;

		if (GameVar.gameMode == GameMode.Single)
		{
			textArrowCount.text = "" + arrowCountPlayer0;
			textScoreTotal.text = "" + GameVar.dataLevel.scoreTarget;
		}
		else
		{
			textArrowCount.text = "" + arrowCountPlayer0;
		}
	}

    /// <summary>
    /// Runs when the turn banner from PANEL_VS_ONLINE dismisses itself. Online it only locks touch
    /// on the opponent's turn and hides the score board. In other modes, on player 1's turn, it
    /// plays a computer shot: one arrow is used, wind rerolled and an aim offset drawn from
    /// difficulty tables.
    /// </summary>
    public void PanelVSDismissOnFinish()
	{
		if (GameVar.gameMode == GameMode.VsOnline)
		{
			if (playerCurrent == 1)
			{
				touchable = false;
			}
			ShowScoreBoard(false);
			return ;
		}
		
		if (playerCurrent == 0)
		{
			return;
		} 
		
		touchable = false;
		// With no arrows left for player 1, only the HUD is refreshed.
		if (arrowCountPlayer1 > 0)
		{
			arrowCountPlayer1--;
			ResetAirSpeed();
			
			int difficulty = GameVar.DifficultyGet();
			
			// Tables are indexed by difficulty and by shot number 4 - arrowCountPlayer1 after the
			// decrement, so with five arrows the first shot uses column 0 and the fifth column 4.
			// A larger dis shrinks the offset radius 0.06 * (10 - dis): dis 9 gives 0.06, dis 7
			// gives 0.18.
			float dis = UnityEngine.Random.Range(LevelLoader.VsMin[difficulty, 4 - arrowCountPlayer1], LevelLoader.VsMax[difficulty, 4 - arrowCountPlayer1]);
			float radiusMax = 0.06f * (10 - dis);
			float a = UnityEngine.Random.value * 360;
			
			playerAiming.SetVsTarget(isOpponentFirstShoot, new Vector3(radiusMax * Mathf.Cos(a), radiusMax * Mathf.Sin(a), 0));
		}
		
		UpdateGameText();
		if (isOpponentFirstShoot)
		{
			isOpponentFirstShoot = false;
		}
	}

	/// <summary>
	/// True when the target stands more than one unit beyond the equipped bow's Var.bowDistance; a
	/// range of 30 allows targets up to z = 31.
	/// </summary>
	private bool IsDistanceNotEnough()
	{
		if (Var.bowDistance[GameVar.GetBowEquipIndex()] + 1 < targetTransform.position.z)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Shows at most one notice, first match wins: the first-time wind notice, the first-time
	/// moving-target notice in single mode, the bow-range warning, then on the local online turn a
	/// hurry-up warning under 10 seconds (hidden otherwise). GameVar remembers the first two so
	/// each shows once; the range warning repeats on every call, and Update calls this every frame
	/// during online aiming.
	/// </summary>
	private void ShowNoticeTips()
	{
		bool tipShown = false;
		if (GameVar.airSpeed != 0.0f && !GameVar.IsNoticeWindShow())
		{
			ShowTips("This stage has joined the effect of the wind", Color.green);
			GameVar.SetNoticeWindShow();
			tipShown = true;
		}
		
		if (!tipShown && !GameVar.IsNoticeTargetMoveShow() && GameVar.gameMode == GameMode.Single && GameVar.dataLevel.targetType == 1)
		{
			ShowTips("The target will move  this stage", Color.green);
			GameVar.SetNoticeTargetMoveShow();
			tipShown = true;
		}

		if (!tipShown && IsDistanceNotEnough())
		{
			ShowTips("The bow range is not enough", Color.red);
			tipShown = true;
		}
		
		if (!tipShown && GameVar.gameMode == GameMode.VsOnline && playerCurrent == 0)
		{
			if (timeCountingDown < 10)
			{
				ShowTips("Hurry Up!!!", Color.red);
			}
			else
			{
				HideTips();
			}
		}
	}

	/// <summary>
	/// Only id 1 opens the warning dialog, with warnType 102, which ShowPanel's warning case
	/// handles in its final else branch; other ids do nothing.
	/// </summary>
	public void ShowDialog(int dialog_id)
	{
		if (dialog_id == 1)
		{
			warnType = 102;
			ShowPanel(Panels.PANEL_WARNING, true);
		}
	}

	/// <summary>
	/// Closes the warning dialog whatever id is passed.
	/// </summary>
	public void DismissDialog(int dialog_id)
	{
		ShowPanel(Panels.PANEL_WARNING, false);
	}
	
	/// <summary>
	/// Opening (active true) re-enables touch first, then shows the panel and may pause through
	/// Pause(true). Closing dismisses the panel through GameHelper.DismissDialog and then pauses or
	/// resumes per HasPanelActive, so closing one of two open blocking panels keeps the game
	/// paused.
	/// </summary>
	public void ShowPanel(Panels panelType, bool active)
	{
		if (active)
		{
			touchable = true;
			switch (panelType)
			{
			case Panels.PANEL_DIALOG_PROFILE:
				dialogProfile.gameObject.SetActiveRecursively(true);
				break;
			case Panels.PANEL_GAME_PAUSED:
				panelGamePaused.gameObject.SetActiveRecursively(true);
				GameObject panelNormal = panelGamePaused.transform.Find("panelNormal").gameObject;
				GameObject panelVS = panelGamePaused.transform.Find("panelVS").gameObject;
				
				// The single-mode pause panel lists up to three goals: the score target in slot 0,
				// then the 9-ring and 10-ring goals when the level has them, then missed arrows
				// and bull's eyes only while slots remain. A level with 9-ring and bull's-eye
				// goals and no 10-ring or miss goal fills slots 1 and 2 with those.
				if (GameVar.gameMode == GameMode.Single)
				{
					panelVS.SetActiveRecursively(false);
					panelNormal.SetActiveRecursively(true);

					int updateIndex = 1;
					DataLevel dataLevel = GameVar.dataLevel;
					UILabel[] labelTasks = new UILabel[3];
					UILabel[] labelCounts = new UILabel[3];
					UISprite[] spriteChecks = new UISprite[3];
					
					labelTasks[0] = panelNormal.transform.Find("tasks/task0").GetComponent<UILabel>();
					labelTasks[1] = panelNormal.transform.Find("tasks/task1").GetComponent<UILabel>();
					labelTasks[2] = panelNormal.transform.Find("tasks/task2").GetComponent<UILabel>();
					
					labelCounts[0] = panelNormal.transform.Find("tasks/task0/Label").GetComponent<UILabel>();
					labelCounts[1] = panelNormal.transform.Find("tasks/task1/Label").GetComponent<UILabel>();
					labelCounts[2] = panelNormal.transform.Find("tasks/task2/Label").GetComponent<UILabel>();
					
					spriteChecks[0] = panelNormal.transform.Find("tasks/task0/check").GetComponent<UISprite>();
					spriteChecks[1] = panelNormal.transform.Find("tasks/task1/check").GetComponent<UISprite>();
					spriteChecks[2] = panelNormal.transform.Find("tasks/task2/check").GetComponent<UISprite>();
					
					labelTasks[0].text = starStrings[3];
					labelCounts[0].text = "" + GameVar.dataLevel.scoreTarget;
					spriteChecks[0].enabled = (scoreTotalPlayer0 >= GameVar.dataLevel.scoreTarget) ? true : false;
					spriteChecks[1].enabled = false;
					spriteChecks[2].enabled = false;
					
					if (dataLevel.target9Count > 0)
					{
						labelTasks[updateIndex].text = starStrings[0];
						labelCounts[updateIndex].text = "" + GameVar.dataLevel.target9Count;	
						if (count9Ring >= dataLevel.target9Count)
						{
							spriteChecks[updateIndex].enabled = true;
						}
						updateIndex++;
					}
					
					if (dataLevel.target10Count > 0)
					{
						labelTasks[updateIndex].text = starStrings[1];
						labelCounts[updateIndex].text = "" + GameVar.dataLevel.target10Count;
						if (count10Ring >= dataLevel.target10Count)
						{
							spriteChecks[updateIndex].enabled = true;
						}
						updateIndex++;
					}
					
					if ((updateIndex < 3) && (dataLevel.missCount > 0))
					{
						// The missed-arrows line never gets a tick here; that goal is judged only
						// in the game-over panel.
						labelTasks[updateIndex].text = starStrings[4];
						labelCounts[updateIndex].text = "" + GameVar.dataLevel.missCount;
						updateIndex++;
					}
					
					if ((updateIndex < 3) && (dataLevel.bullEyeCount > 0))
					{
						labelTasks[updateIndex].text = starStrings[2];
						labelCounts[updateIndex].text = "" + GameVar.dataLevel.bullEyeCount;
						if (countHitBullEye >= dataLevel.bullEyeCount)
						{
							spriteChecks[updateIndex].enabled = true;
						}
						updateIndex++;
					}
				}
				else
				{
					panelNormal.SetActiveRecursively(false);
					panelVS.SetActiveRecursively(true);
				}
				
				// Pausing also shows the platform feature view, which closing the pause panel
				// hides again.
				Platform.ShowFeatureView();
				Pause(true);
				
				// SetMusicButtonStatus receives the sound flag and SetSoundButtonStatus the music
				// flag, the same pairing the BUTTON_SOUND and BUTTON_MUSIC handlers use, so the
				// sprites match what those buttons toggle.
				SetMusicButtonStatus(GameVar.GetSoundOn());
				SetSoundButtonStatus(GameVar.GetMusicOn());
				break;

			// The turn banner forces Idle without going through ChangeState and registers
			// PanelVSDismissOnFinish to run when the banner dismisses itself.
			case Panels.PANEL_VS_ONLINE:
				arrowState = GameState.Idle;
				arrowChangeToState = GameState.Idle;
				panelVSTurnOnline.gameObject.SetActiveRecursively(true);
				panelVSTurnOnline.GetComponent<SelfDismiss>().SetOnFinished(new EventDelegate(this, "PanelVSDismissOnFinish"));

				UILabel labelTurn = panelVSTurnOnline.Find("Label").GetComponent<UILabel>();
				UITexture textureTurn = panelVSTurnOnline.Find("turn").GetComponent<UITexture>();
				// Two round indices make one turn, one per player: roundIndex 0 and 1 show turn 1,
				// 8 and 9 show turn 5. The local player's fifth turn uses the third banner
				// texture.
				int turnIndex = GameVar.roundIndex / 2;
				labelTurn.text = "" + (1 + turnIndex);
				textureTurn.mainTexture = turnTexture[playerCurrent];
				if(playerCurrent == 0 && turnIndex == 4) {
					textureTurn.mainTexture = turnTexture[2];
				}
				labelTurn.MakePixelPerfect();
				textureTurn.MakePixelPerfect();
				break;

			case Panels.PANEL_VS_ONLINE_REMATCH:
				if (dialogProfile.gameObject.active)
				{
					ShowPanel(Panels.PANEL_DIALOG_PROFILE, false);
				}
				panelVSOnlineRematch.gameObject.SetActiveRecursively(true);
				panelVSOnlineRematch.Find("panel/bar/TextScore").GetComponent<UILabel>().text = ItemManager.Instance().GetName(1) + " asks for a rematch. Will you accept it?";
				break;

			// Online game over: records the scene play, shows the result and the local profile,
			// plays the win or lose sound, offers a free video after a loss if today's is not yet
			// collected, animates coin and XP rewards and hides the buttons. HideScoreBoard
			// follows after 1.8 s and VsOnlineGameOver reveals the rest after 2.4 s.
			case Panels.PANEL_VS_ONLINE_GAMEOVER:
				GameVar.SetScenePlayCount(sceneCurrentIndex);
				ShowScoreBoard(true);
				isGameOver = true;
				panelVSOnlineGameOver.gameObject.SetActiveRecursively(true);
				UITexture textureResult = panelVSOnlineGameOver.Find("result").GetComponent<UITexture>();
				// gameResult 1 is a win, 2 a loss, anything else a draw; it selects resultTexture
				// entry gameResult - 1.
				textureResult.mainTexture = resultTexture[GameVar.gameResult - 1];
				textureResult.MakePixelPerfect();
				panelVSOnlineGameOver.Find("level").GetComponent<UILabel>().text = "Lv."+ItemManager.Instance().GetLevel(0);
				panelVSOnlineGameOver.Find("name").GetComponent<UILabel>().text = ItemManager.Instance().GetName(0);
				panelVSOnlineGameOver.Find("head").GetComponent<UISprite>().spriteName = "head"+ItemManager.Instance().GetIconIndex(0);
				GameObject panelWin = panelVSOnlineGameOver.Find("win").gameObject;
				GameObject panelLose = panelVSOnlineGameOver.Find("lose").gameObject;
				GameObject panelDraw = panelVSOnlineGameOver.Find("draw").gameObject;
				Transform freeVideo = panelVSOnlineGameOver.Find("btFreeVideo");
				panelWin.SetActiveRecursively(false);
				panelLose.SetActiveRecursively(false);
				panelDraw.SetActiveRecursively(false);
				freeVideo.gameObject.SetActiveRecursively(false);
				if (GameVar.gameResult == 1)
				{
					isGameWin = true;
					panelWin.SetActiveRecursively(true);
					if (soundManager != null)
					{
						soundManager.PlaySound(SoundIds.SOUND_WIN);
					}
				}
				else if (GameVar.gameResult == 2)
				{
					isGameWin = false;
					panelLose.SetActiveRecursively(true);
					if (soundManager != null)
					{
						soundManager.PlaySound(SoundIds.SOUND_LOSE);
					}

					if (!GameVar.IsTodayFreeVideoCollected())
					{
						freeVideo.gameObject.SetActiveRecursively(true);
						buttonFreeVideo = freeVideo.GetComponent<UIButton>();
						buttonFreeVideo.defaultColor = Color.white;
						buttonFreeVideo.disabledColor = Color.white;
						// While an ad is ready the free-video button pulses with an endless
						// DOTween yoyo scale; otherwise it is disabled and any running tween on it
						// is killed.
						if (Platform.IsUnityAdsReady())
						{
							buttonFreeVideo.isEnabled = true;
							buttonFreeVideo.disabledSprite = "freevideo20";
							buttonFreeVideo.pressedSprite = "freevideo20";
							buttonFreeVideo.normalSprite = "freevideo20";
							buttonFreeVideo.hoverSprite = "freevideo20";
							buttonFreeVideo.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.5f).SetLoops(-1, LoopType.Yoyo);
						}
						else
						{
							buttonFreeVideo.isEnabled = false;
							buttonFreeVideo.disabledSprite = "freevideo21";
							buttonFreeVideo.pressedSprite = "freevideo21";
							buttonFreeVideo.normalSprite = "freevideo21";
							buttonFreeVideo.hoverSprite = "freevideo21";
							buttonFreeVideo.transform.DOKill();
						}
					}

					// After a loss with no bull's eye, a better arrow is suggested when the
					// contest's suggestion is above the arrow used.
					if(GetSuggestArrowIndex() > GameVar.GetArrowIndex() && countHitBullEye == 0) {
						suggestArrowText.text = "Do not lose heart!\n Use better arrows to win gold back!";
						panelSuggestArrow.SetActiveRecursively(true);
					}
				}
				else
				{
					isGameWin = false;
					panelDraw.SetActiveRecursively(true);
				}
				
				// Coin and XP rewards come from ItemManager; a positive amount restarts the
				// floating label tweens from the start, zero or less hides the label.
				int reward = ItemManager.Instance().GetRewardCoin();
				if (reward > 0)
				{
					//显示反馈
					Transform effectCoin = panelVSOnlineGameOver.Find("effectCoin");
					
					effectCoin.GetComponent<UILabel>().text = "+" + reward + "*";
					TweenPosition tweenPosition = effectCoin.GetComponent<TweenPosition>();
					TweenAlpha tweenAlpha = effectCoin.GetComponent<TweenAlpha>();
					TweenScale tweenScale = effectCoin.GetComponent<TweenScale>();
					tweenPosition.ResetToBeginning();
					tweenAlpha.ResetToBeginning();
					tweenScale.ResetToBeginning();
					tweenPosition.PlayForward();
					tweenAlpha.PlayForward();
					tweenScale.PlayForward();
				}
				else
				{
					panelVSOnlineGameOver.Find("effectCoin").gameObject.SetActiveRecursively(false);
				}

				int expr = ItemManager.Instance().GetRewardExpr();
				if (expr > 0)
				{
					//显示反馈
					Transform effectExpr = panelVSOnlineGameOver.Find("effectExpr");
					
					effectExpr.GetComponent<UILabel>().text = "+" + expr + "XP";
					TweenPosition tweenPosition2 = effectExpr.GetComponent<TweenPosition>();
					TweenAlpha tweenAlpha2 = effectExpr.GetComponent<TweenAlpha>();
					TweenScale tweenScale2 = effectExpr.GetComponent<TweenScale>();
					tweenPosition2.ResetToBeginning();
					tweenAlpha2.ResetToBeginning();
					tweenScale2.ResetToBeginning();
					tweenPosition2.PlayForward();
					tweenAlpha2.PlayForward();
					tweenScale2.PlayForward();
				}
				else
				{
					panelVSOnlineGameOver.Find("effectExpr").gameObject.SetActiveRecursively(false);
				}

				panelVSOnlineGameOver.Find("oppo").gameObject.SetActiveRecursively(false);
				panelVSOnlineGameOver.Find("rewardBg").gameObject.SetActiveRecursively(false);
				panelVSOnlineGameOver.Find("btRematch").gameObject.SetActiveRecursively(false);
				panelVSOnlineGameOver.Find("btBack").gameObject.SetActiveRecursively(false);
				panelVSOnlineGameOver.Find("btCoin").gameObject.SetActiveRecursively(false);
				panelVSOnlineGameOver.Find("btShop").gameObject.SetActiveRecursively(false);
				panelVSOnlineGameOver.Find("bgTitle").gameObject.SetActiveRecursively(false);
				panelVSOnlineGameOver.GetComponent<UIButton>().enabled = true;

				// The special arrow is spent when the match ends.
				UnEquipArrow();
				Invoke("HideScoreBoard", 1.8f);
				Invoke("VsOnlineGameOver", 2.4f);
				break;

			// Level-begin panel: shows the level number (levelSmall + 1), the level's maximum
			// score and the player's best, and fills up to three goal lines in the same order as
			// the pause panel. The game stays paused until BtOK closes it.
			case Panels.PANEL_GAME_BEGIN:
				panelGameBegin.gameObject.SetActiveRecursively(true);
				panelGameOver.gameObject.SetActiveRecursively(false);
				panelGamePaused.gameObject.SetActiveRecursively(false);
				
				panelGameBegin.transform.Find("panel/TextLevel").GetComponent<UILabel>().text = "" + (GameVar.levelSmall + 1);
				panelGameBegin.transform.Find("panel/SpriteLeft/Score").GetComponent<UILabel>().text = "" + GameVar.dataLevel.scoreTargetMax;
				panelGameBegin.transform.Find("panel/SpriteRight/Score").GetComponent<UILabel>().text = "" + GameVar.GetLevelHighestScore(GameVar.levelBig, GameVar.levelSmall);

				int beginIndex = 1;
				
				textGameBeginTip[0].text = starStrings[3];
				textGameBeginCount[0].text = "" + GameVar.dataLevel.scoreTarget;
				
				if (GameVar.dataLevel.target9Count > 0)
				{
					textGameBeginTip[beginIndex].text = starStrings[0];
					textGameBeginCount[beginIndex].text = "" + GameVar.dataLevel.target9Count;
					beginIndex++;
				}
				
				if ((beginIndex < 3) && GameVar.dataLevel.target10Count > 0)
				{
					textGameBeginTip[beginIndex].text = starStrings[1];
					textGameBeginCount[beginIndex].text = "" + GameVar.dataLevel.target10Count;
					beginIndex++;
				}
				
				if ((beginIndex < 3) && GameVar.dataLevel.missCount > 0)
				{
					textGameBeginTip[beginIndex].text = starStrings[4];
					textGameBeginCount[beginIndex].text = "" + GameVar.dataLevel.missCount;
					beginIndex++;
				}
				
				if ((beginIndex < 3) && GameVar.dataLevel.bullEyeCount > 0)
				{
					textGameBeginTip[beginIndex].text = starStrings[2];
					textGameBeginCount[beginIndex].text = "" + GameVar.dataLevel.bullEyeCount;
					beginIndex++;
				}
				
				Pause(true);
				break;

			// Game over for single, reward and gift play. A single level below its score target is
			// a loss; anything else is a win that records the unlock count, computes the coin
			// reward, saves coins and may open the rate dialog. Either way the score is saved as a
			// possible record, the special arrow is spent and every second game shows a
			// full-screen ad unless ads are off; otherwise a loss opens the promote dialog.
			case Panels.PANEL_GAME_OVER:
				isGameOver = true;
				panelGameOver.gameObject.SetActiveRecursively(true);
				panelBuyCoins.gameObject.SetActiveRecursively(false);
				Platform.ShowFeatureView();
				UISprite spriteLose = panelGameOver.transform.Find("panel/lose").GetComponent<UISprite>();
				UISprite spriteReward = panelGameOver.transform.Find("panel/reward").GetComponent<UISprite>();
				UISprite spriteWin = panelGameOver.transform.Find("panel/win").GetComponent<UISprite>();

				if (GameVar.gameMode == GameMode.Single && scoreTotalPlayer0 < GameVar.dataLevel.scoreTarget)
				{
					if (soundManager != null)
					{
						soundManager.PlaySound(SoundIds.SOUND_LOSE);
					}

					isGameWin = false;
					spriteReward.gameObject.SetActiveRecursively(false);
					spriteLose.gameObject.SetActiveRecursively(true);
					spriteWin.gameObject.SetActiveRecursively(false);
				}
				else
				{
					if (soundManager != null)
					{
						soundManager.PlaySound(SoundIds.SOUND_WIN);
					}

					isGameWin = true;					
					GameVar.SetLevelSmallUnlockCount(GameVar.levelBig, GameVar.levelSmall);
					int rewardCoin = GameVar.dataLevel.coinReward;
					
					if (GameVar.gameMode == GameMode.Single)
					{
						// Stars start at 1 for the score target and add one per extra goal met
						// among the at most two shown, so the maximum is 3. Two stars add 20% of
						// coinReward and three add 50%: with coinReward 100, two stars pay 120 and
						// three pay 150, the cast dropping fractions.
						int starCount = 1;
						int updateIndex = 1;
						DataLevel dataLevel = GameVar.dataLevel;
						UILabel[] labelTasks = new UILabel[3];
						UILabel[] labelCounts = new UILabel[3];
						UISprite[] spriteChecks = new UISprite[3];
						labelTasks[0] = panelGameOver.transform.Find("panel/win/tasks/task0").GetComponent<UILabel>();
						labelTasks[1] = panelGameOver.transform.Find("panel/win/tasks/task1").GetComponent<UILabel>();
						labelTasks[2] = panelGameOver.transform.Find("panel/win/tasks/task2").GetComponent<UILabel>();
						labelCounts[0] = panelGameOver.transform.Find("panel/win/tasks/task0/Label").GetComponent<UILabel>();
						labelCounts[1] = panelGameOver.transform.Find("panel/win/tasks/task1/Label").GetComponent<UILabel>();
						labelCounts[2] = panelGameOver.transform.Find("panel/win/tasks/task2/Label").GetComponent<UILabel>();
						spriteChecks[0] = panelGameOver.transform.Find("panel/win/tasks/task0/check").GetComponent<UISprite>();
						spriteChecks[1] = panelGameOver.transform.Find("panel/win/tasks/task1/check").GetComponent<UISprite>();
						spriteChecks[2] = panelGameOver.transform.Find("panel/win/tasks/task2/check").GetComponent<UISprite>();
						
						UISprite spriteStar0 = panelGameOver.transform.Find("panel/win/bar/star2").GetComponent<UISprite>();
						UISprite spriteStar1 = panelGameOver.transform.Find("panel/win/bar/star3").GetComponent<UISprite>();
						
						labelTasks[0].text = "Require Score";
						labelCounts[0].text = "" + GameVar.dataLevel.scoreTarget;
						spriteChecks[0].enabled = true;
						spriteChecks[1].enabled = false;
						spriteChecks[2].enabled = false;
						
						if (dataLevel.target9Count > 0)
						{
							labelTasks[updateIndex].text = "More Than 9 Rings";
							labelCounts[updateIndex].text = "" + GameVar.dataLevel.target9Count;
							
							if (count9Ring >= dataLevel.target9Count)
							{
								starCount++;
								spriteChecks[updateIndex].enabled = true;
							}
							updateIndex++;
						}
						
						if (dataLevel.target10Count > 0)
						{
							labelTasks[updateIndex].text = "More Than 10 Rings";
							labelCounts[updateIndex].text = "" + GameVar.dataLevel.target10Count;
							if (count10Ring >= dataLevel.target10Count)
							{
								starCount++;
								spriteChecks[updateIndex].enabled = true;
							}
							updateIndex++;
						}
						
						if ((updateIndex < 3) && (dataLevel.missCount > 0))
						{
							labelTasks[updateIndex].text = "Missed arrows less than";
							labelCounts[updateIndex].text = "" + GameVar.dataLevel.missCount;
							// The missed-arrows goal is met when misses do not exceed the limit,
							// so a limit of 2 allows 0, 1 or 2 misses.
							if (countMiss <= dataLevel.missCount)
							{
								starCount++;
								spriteChecks[updateIndex].enabled = true;
							}
							updateIndex++;
						}
						
						if ((updateIndex < 3) && (dataLevel.bullEyeCount > 0))
						{
							labelTasks[updateIndex].text = "Hit The Bull's Eye";
							labelCounts[updateIndex].text = "" + GameVar.dataLevel.bullEyeCount;
							if (countHitBullEye >= dataLevel.bullEyeCount)
							{
								starCount++;
								spriteChecks[updateIndex].enabled = true;
							}
							updateIndex++;
						}

						// Analytics event ids add a base to the level key levelBig * 30 +
						// levelSmall: 300 for a clear, 500, 700 or 900 for one to three stars,
						// 1100 for a new record.
						Platform.FlurryLogEvent(300 + GameVar.levelBig * 30 + GameVar.levelSmall);
						if (starCount == 1)
						{
							Platform.FlurryLogEvent(500 + GameVar.levelBig * 30 + GameVar.levelSmall);
							spriteStar0.spriteName = "starb";
							spriteStar1.spriteName = "starb";
						}
						if (starCount == 2)
						{
							Platform.FlurryLogEvent(700 + GameVar.levelBig * 30 + GameVar.levelSmall);
							spriteStar0.spriteName = "stara";
							spriteStar1.spriteName = "starb";
							rewardCoin += (int) (GameVar.dataLevel.coinReward * 0.2f);
						}
						if (starCount == 3)
						{
							Platform.FlurryLogEvent(900 + GameVar.levelBig * 30 + GameVar.levelSmall);
							spriteStar0.spriteName = "stara";
							spriteStar1.spriteName = "stara";
							rewardCoin += (int) (GameVar.dataLevel.coinReward * 0.5f);
						}
						GameVar.SetLevelSmallStarCount(GameVar.levelBig, GameVar.levelSmall, starCount);
						spriteReward.gameObject.SetActiveRecursively(false);
						spriteWin.gameObject.SetActiveRecursively(true);
						spriteLose.gameObject.SetActiveRecursively(false);
						
						// Compared before SetLevelHighestScore runs below, so the stored record is
						// still the old one here.
						if (scoreTotalPlayer0 > GameVar.GetLevelHighestScore(GameVar.levelBig, GameVar.levelSmall))
						{
							spriteWin.transform.Find("spriteLeft/newRecord").gameObject.SetActiveRecursively(true);
							Platform.FlurryLogEvent(1100 + GameVar.levelBig * 30 + GameVar.levelSmall);
						}
						else
						{
							spriteWin.transform.Find("spriteLeft/newRecord").gameObject.SetActiveRecursively(false);
						}
						
						spriteWin.transform.Find("spriteLeft/score").GetComponent<UILabel>().text = "" + scoreTotalPlayer0;
						spriteWin.transform.Find("spriteRight/TextScore").GetComponent<UILabel>().text = "" + rewardCoin;
						// From levelSmall 29 on the Next button is hidden, matching the
						// 30-per-group level key.
						if (GameVar.levelSmall >= 29)
						{
							spriteWin.transform.Find("BtNext").gameObject.SetActiveRecursively(false);
						}
					}
					else
					{
						// Reward and gift stages pay coinReward plus the score plus 10 coins per
						// unused arrow, e.g. 50 + 80 + 2 * 10 = 150. The reward time saved here
						// feeds the day check in LoadLevel.
						rewardCoin += scoreTotalPlayer0;
						if (arrowCountPlayer0 > 0)
						{
							rewardCoin += (arrowCountPlayer0 * 10);
						}
						
						GameVar.SetRewardLevelTime(GameVar.levelBig * 30 + GameVar.levelSmall);
						
						spriteReward.gameObject.SetActiveRecursively(true);
						spriteWin.gameObject.SetActiveRecursively(false);
						spriteLose.gameObject.SetActiveRecursively(false);
						spriteReward.transform.Find("TextScore").GetComponent<UILabel>().text = "" + rewardCoin;
						if (GameVar.levelSmall >= 29)
						{
							spriteReward.transform.Find("BtNext").gameObject.SetActiveRecursively(false);
						}
					}
					
					// Clearing levelSmall 9 or above in any group sets versus status 0 once.
					if ((GameVar.levelSmall >= 9) && !GameVar.GetVSStatus(0))
					{
						GameVar.SetVSStatus(0);
					}

					if (GameVar.levelBig == 0 && GameVar.levelSmall == 2 && !GameVar.IsRateShow())
					{
						GameVar.SetRateShow();
						ShowPanel(Panels.PANEL_RATE, true);
					}
					scoreCurrent = scoreTotalPlayer0;
					GameVar.SaveCoins(rewardCoin);
				}
				
				GameVar.SetLevelHighestScore(GameVar.levelBig, GameVar.levelSmall, scoreTotalPlayer0);
				UnEquipArrow();

                GameHelper.gameTimes++;

                // GameHelper.gameTimes is static; reducing it modulo 2 when the ad shows makes the
                // ad appear on every second finished game.
                if (GameHelper.gameTimes >= 2 && !Platform.IsAdsFree())
                {
                    GameHelper.gameTimes %= 2;
                    Platform.ShowFullScreenSmall();
                }
                else
                {
				    if (!isGameWin)
				    {
				    	ShowPromoteGiftPanel(true);
				    }
                }

				Pause(true);
				break;
				
			// Warning text chosen by warnType, with prices from Var.partsPrices and
			// Var.arrowPrices. Types 5 to 13 map to arrows 1 to 9, so type 7 asks about arrow 3.
			case Panels.PANEL_WARNING:
				if (warnType == 0)
				{
					warnText.text = "Do you want to buy 1 Bow sight with " + Var.partsPrices[1] + "*?";
					warnTextTips.text = "[00ff00]Function: 100% hit the Bull's Eye[-]";
				}
				else if (warnType == 1)
				{
					warnText.text = "Do you want to buy 1 Stabilisers with " + Var.partsPrices[2] + "*?";
					warnTextTips.text = "[00ff00]Function: Bow stability[-][ffbb00] +1[-]";
				}
				else if (warnType == 2)
				{
					warnText.text = ("Tutorial is Over!");
					warnTextTips.text = "";
				}
				else if (warnType == 3)
				{
					warnText.text = ("The range of the bow is not enough, please buy a better one!");
					warnTextTips.text = "";
				}
				else if (warnType >= 5 && warnType <= 13)
				{
					int arrowIndex = warnType - 5 + 1;
					warnText.text = "Do you want to buy arrows with " + Var.arrowPrices[arrowIndex] + "* for this round?";
					warnTextTips.text = Var.arrowWarnTips[arrowIndex];
				}
				else if (warnType == 100)
				{
					warnText.text = ("Do you want to leave this game?");
					warnTextTips.text = ("[ff0000]Opponent will Win[-]");					
				}
				else
				{
					warnTextTips.text = "";
				}
				dialogWarning.gameObject.SetActiveRecursively(true);
				break;
				
			// Offers Var.BUY_ARROW_COUNT extra arrows for Var.BUY_COIN_COST coins and pauses;
			// isPanelBuyShowed stops CheckGameEnd from offering it again.
			case Panels.PANEL_BUY:
				isPanelBuyShowed = true;
				panelBuyCoins.gameObject.SetActiveRecursively(true);
				UILabel tip = panelBuyCoins.transform.Find("panel/bar/Label").GetComponent<UILabel>();
				tip.text = "Do you want to buy " + Var.BUY_ARROW_COUNT + " more arrows with " + Var.BUY_COIN_COST + "* to get higher scores?";
				Pause(true);
				break;
				
			case Panels.PANEL_PURCHASE:
				panelPurchase.gameObject.SetActiveRecursively(true);
				break;
				
			// The rate dialog is created from Resources once and kept in the static dialogRate,
			// which HasPanelActive treats as blocking until HandleKeyUpEvent clears it.
			case Panels.PANEL_RATE:
				if (dialogRate == null)
				{
					GameObject rateObj = Instantiate(Resources.Load("ui/DialogRate")) as GameObject;
					dialogRate = rateObj.GetComponent<DialogRate>();
				}
				break;
				
			default:
				break;
			}
		}
		else
		{
			switch (panelType)
			{
			// Closing the level-begin panel starts the tutorial text if it was never shown,
			// otherwise the one-time notices; pausedTimeScale 1 lets the Pause(false) below resume
			// at normal speed.
			case Panels.PANEL_GAME_BEGIN:
				GameHelper.DismissDialog(panelGameBegin);
				pausedTimeScale = 1;
				
				if (!GameHelper.isTutorialShowed)
				{
					tutorialText.gameObject.SetActiveRecursively(true);
					tutorialText.text = Var.tutorialText[0];
					tutorialText.MakePixelPerfect();					
				}
				else
				{
					ShowNoticeTips();
				}
				break;
				
			case Panels.PANEL_GAME_OVER:
				GameHelper.DismissDialog(panelGameOver);
				Platform.HideFeatureView();
				pausedTimeScale = 1;
				break;
				
			case Panels.PANEL_GAME_PAUSED:
				Platform.HideFeatureView();
				GameHelper.DismissDialog(panelGamePaused);
				break;
				
			case Panels.PANEL_DIALOG_PROFILE:
				GameHelper.DismissDialog(dialogProfile);
				break;
				
			case Panels.PANEL_BUY:
				GameHelper.DismissDialog(panelBuyCoins);
				break;
				
			case Panels.PANEL_PURCHASE:
				GameHelper.DismissDialog(panelPurchase);
				break;
				
			case Panels.PANEL_WARNING:
				GameHelper.DismissDialog(dialogWarning);
				break;
				
			default:
				break;
			}

			// Re-evaluated after every close, so the game stays paused while another blocking
			// panel is still open.
			Pause(HasPanelActive());
		}
	}

	/// <summary>
	/// Creates the promote dialog once from Resources and hands it this controller as its game
	/// scene.
	/// </summary>
	private void ShowPromoteGiftPanel(bool visible)
	{
		if (dialogPromote == null)
		{
			GameObject promoteObj = Instantiate(Resources.Load("ui/DialogPromote")) as GameObject;
			dialogPromote = promoteObj.GetComponent<DialogPromote>();
			dialogPromote.gameScene = this;
		}
	}

	/// <summary>
	/// Marks the equipped special arrow as used in GameVar and switches aiming back to arrow 0;
	/// with the standard arrow nothing happens.
	/// </summary>
	private void UnEquipArrow()
	{
		int arrowIndex = GameVar.GetArrowIndex();
		if (arrowIndex != 0)
		{
			GameVar.SetArrowUsed(arrowIndex);
			playerAiming.ChangeArrowIndex(0);
		}
	}

	/// <summary>
	/// Blocking panels are the begin, buy, game-over, pause and warning panels while active and not
	/// in their dismiss animation, plus the rate dialog while it exists. Profile, purchase,
	/// tutorial and promote dialogs are not checked.
	/// </summary>
	private bool HasPanelActive()
	{
		if (panelGameBegin.gameObject.active && !panelGameBegin.GetComponent<DialogDismissListener>().IsDismissing())
		{
			return true;
		}
		if (panelBuyCoins.gameObject.active && !panelBuyCoins.GetComponent<DialogDismissListener>().IsDismissing())
		{
			return true;
		}
		if (panelGameOver.gameObject.active && !panelGameOver.GetComponent<DialogDismissListener>().IsDismissing())
		{
			return true;
		}
		if (panelGamePaused.gameObject.active && !panelGamePaused.GetComponent<DialogDismissListener>().IsDismissing())
		{
			return true;
		}
		if (dialogWarning.gameObject.active && !dialogWarning.GetComponent<DialogDismissListener>().IsDismissing())
		{
			return true;
		}
		if (dialogRate != null)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shows the ADD label text set by AddArrow and starts its alpha tween; AddArrow schedules this
	/// one second after the hit.
	/// </summary>
	private void ShowAddArrowEffect()
	{
		textEffectArrowCountTwo.gameObject.SetActiveRecursively(true);
		TweenAlpha t = textEffectArrowCountTwo.GetComponent<TweenAlpha>();
		t.PlayForward();
		t.ResetToBeginning();
	}
	
	/// <summary>
	/// Single mode only: the shot is the last when no shots remain, or when it scored under 9, the
	/// threshold at which AddScore can pay an arrow back, and the quiver is empty. Other modes
	/// always return false.
	/// </summary>
	public bool IsLastArrow(int score)
	{
		if (GameVar.gameMode == GameMode.Single)
		{
			if (countTotalShoot <= 0)
			{
				return true;
			}
			
			if ((score < 9) && (arrowCountPlayer0 <= 0))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A positive count goes to the shooting side's quiver and schedules the ADD label one second
	/// later. A negative count marks a shot fired: countTotalShoot drops by one, floored at 0, and
	/// the shot counter animates, so AddArrow(-1) with 3 shots left leaves 2.
	/// </summary>
	public void AddArrow(int count)
	{
		if ((GameVar.gameMode == GameMode.Single) || (playerCurrent == 0))
		{
			arrowCountPlayer0 += count;
			textArrowCount.text = "" + arrowCountPlayer0;
		}
		else
		{
			arrowCountPlayer1 += count;
			textArrowCount.text = "" + arrowCountPlayer1;
		}

		if (count < 0)
		{
			textEffectArrowCountTwo.gameObject.SetActiveRecursively(false);
			countTotalShoot--;
			if (countTotalShoot<0){
				countTotalShoot=0;
			}
			
			UpdateArrowMaxCount(true);
		}
		else
		{
			textEffectArrowCountTwo.gameObject.SetActiveRecursively(false);
			textEffectArrowCountTwo.text = "ADD " + count + (count == 1 ? " ARROW" : " ARROWS");
			Invoke("ShowAddArrowEffect", 1f);
		}
	}

	/// <summary>
	/// Records one shot: adds the score (negatives count as 0) to the right side and, in single
	/// mode, updates the miss, 9-ring, 10-ring and bull's-eye tallies, queues star notices and pays
	/// arrows back. Touch is then locked and CheckGameEnd runs after 1.5 s, or 2 s when arrows were
	/// added, after the ADD label that appears at 1 s.
	/// </summary>
	public void AddScore(int score)
	{
        lastShotScore = score;
		isShooted = true;

		if (score < 0)
		{
			score = 0;
		}
		if ((GameVar.gameMode == GameMode.Single) 
		    || (GameVar.gameMode == GameMode.Reward)
		    || (GameVar.gameMode == GameMode.Gift)
		    || (playerCurrent == 0))
		{
			scoreTotalPlayer0 += score;
		}
		else
		{
			scoreTotalPlayer1 += score;
		}
		
		bool scored = false;
		if (GameVar.gameMode == GameMode.Single)
		{
			//miss
			if (score <= 0)
			{
				countMiss++;
			}
		
			// Tally goals below use == so each star is queued once, on the shot that reaches it;
			// the score goal uses >= with starScoreShowed instead, because the total can jump past
			// the target.
			if (!starScoreShowed && scoreTotalPlayer0 >= GameVar.dataLevel.scoreTarget && pendingTop < 10)
			{
				pendingArray[pendingTop++] = STAR_TYPE_SCORE;
				starScoreShowed = true;
				
				if (!panelShowStarEffect.active)
				{
					ShowNextStar();
				}
			}
			if (score >= 9)
			{
				count9Ring++;
				
				if (GameVar.dataLevel.target9Count > 0 && GameVar.dataLevel.target9Count == count9Ring && pendingTop < 10)
				{
					pendingArray[pendingTop++] = STAR_TYPE_9_RING;
					
					if (!panelShowStarEffect.active)
					{
						ShowNextStar();
					}
				}
			}
			
			if (score >= 10)
			{
				count10Ring++;
				if (GameVar.dataLevel.target10Count > 0 && GameVar.dataLevel.target10Count == count10Ring && pendingTop < 10)
				{
					pendingArray[pendingTop++] = STAR_TYPE_10_RING;
					if (!panelShowStarEffect.active)
					{
						ShowNextStar();
					}
				}
				if (playerAiming.IsTargetCenterShoot())
				{
					countHitBullEye++;
					if (GameVar.dataLevel.bullEyeCount > 0 && GameVar.dataLevel.bullEyeCount == countHitBullEye && pendingTop < 10)
					{
						pendingArray[pendingTop++] = STAR_TYPE_HIT_BULLEYE;
						if (!panelShowStarEffect.active)
						{
							ShowNextStar();
						}
					}
				}
			}
			// Arrows are paid back only without the navigator: a 10 in the exact centre returns 2,
			// any other 9 or 10 returns 1.
			if (!playerAiming.HasEquipNavigator())
			{
				if ((score == 10) && playerAiming.IsTargetCenterShoot())
				{
					AddArrow(2);
					scored = true;
				}
				else if (score >= 9)
				{
					AddArrow(1);
					scored = true;
				}
			}
		}

		touchable = false;
		if (!scored)
		{
			Invoke("CheckGameEnd", 1.5f);
		}
		else
		{
			Invoke("CheckGameEnd", 2f);
		}
	}

	/// <summary>
	/// Turns each remaining arrow into 10 points, one every 0.2 s with the shadow effect on, then
	/// opens the game-over panel; 3 arrows left add 30 points over about 0.6 s.
	/// </summary>
	private void AddExtraScore()
	{
		if (arrowCountPlayer0 > 0)
		{
			scoreTotalPlayer0 += 10;
			arrowCountPlayer0--;
			UpdateGameText();
			effectShadow.SetActiveRecursively(true);
			Invoke("AddExtraScore", 0.2f);
		}
		else
		{
			effectShadow.SetActiveRecursively(false);
			ShowPanel(Panels.PANEL_GAME_OVER, true);
		}
	}

	public bool IsGameOver()
	{
		return isGameOver;
    }

	/// <summary>
	/// Runs after each shot through Invoke. In order: a help-button tutorial ends with warning 2; a
	/// range warning may show once; online only opens the game-over panel once a result exists;
	/// single mode ends when no shots remain; an empty quiver ends reward and gift stages or offers
	/// the buy panel once; reward and gift stages also end when no balloons remain.
	/// </summary>
	public void CheckGameEnd()
	{
		if (GameHelper.isTutorialFromHelpButton)
		{
			warnType = 2;
			ShowPanel(Panels.PANEL_WARNING, true);
			GameHelper.isTutorialFromHelpButton = false;
			GameHelper.isTutorialShowed = true;
			return;
		}

		// Shows at most once per level, only when the last raw score was -1 and PlayerAiming
		// reports the range too short.
		if (lastShotScore == -1 && !isDialogDistanceWarnShow && playerAiming.IsDistanceNotEnough())
		{
			warnType = 3;
			ShowPanel(Panels.PANEL_WARNING, true);
			isDialogDistanceWarnShow = true;
		}
		
		if (GameVar.gameMode == GameMode.VsOnline)
		{
			if (GameVar.gameResult != -1 && !panelVSOnlineGameOver.gameObject.active)
			{
				// Invoke follows Time.timeScale, so normal speed is restored before the game-over
				// panel schedules its delayed steps.
				Time.timeScale = 1f;
				if (dialogProfile.gameObject.active)
				{
					GameHelper.DismissDialog(dialogProfile);
				}
				ShowPanel(Panels.PANEL_VS_ONLINE_GAMEOVER, true);
			}
			return;
		}

		touchable = true;
		//last arrow
		if (GameVar.gameMode == GameMode.Single && countTotalShoot <= 0)
		{
			// With the target missed the level is lost; otherwise the missed-arrows star may be
			// queued, touch stays locked and leftover arrows become extra points before game over.
			if (scoreTotalPlayer0 < GameVar.dataLevel.scoreTarget)
			{
				ShowPanel(Panels.PANEL_GAME_OVER, true);
			}
			else
			{
				if (GameVar.dataLevel.missCount > 0 && countMiss <= GameVar.dataLevel.missCount && pendingTop < 10)
				{
					pendingArray[pendingTop++] = STAR_TYPE_MISS;
					if (!panelShowStarEffect.active)
					{
						ShowNextStar();
					}
				}
				
				touchable = false;
				isGameOver = true;
				AddExtraScore();
			}
			return ;
		}
		
		//没有更多箭
		if (arrowCountPlayer0 <= 0)
		{
			// Quiver empty with shots left: reward and gift stages end; a single level ends if the
			// target is met or the offer was already used, else the arrow offer opens.
			if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift)
			{
				ShowPanel(Panels.PANEL_GAME_OVER, true);
			}
			else if (isPanelBuyShowed || scoreTotalPlayer0 >= GameVar.dataLevel.scoreTarget)
			{
				ShowPanel(Panels.PANEL_GAME_OVER, true);
			}
			else
			{
				ShowPanel(Panels.PANEL_BUY, true);
			}
			return ;
		}
		// Reward and gift stages also end once every balloon is down, even with arrows left.
		if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift)
		{
			if (playerAiming.GetBalloonCount() <= 0)
			{
				ShowPanel(Panels.PANEL_GAME_OVER, true);
			}
		}
	}
	
	/// <summary>
	/// Queues a state and commits it on the next frame through CHANGESTATE. Returns false without
	/// queuing when the state is already current or already queued, so repeated requests start only
	/// one coroutine.
	/// </summary>
	public bool ChangeState(GameState state)
	{
		if (arrowState == state)
		{
			return false;
		}
		
		if (arrowChangeToState == state)
		{
			return false;
		}

		LogUtils.w("game controller change game state: " + state);

		arrowChangeToState = state;
		StartCoroutine(CHANGESTATE());
		return true;
	}

	/// <summary>
	/// A queued state counts as reached, so callers see the change as soon as ChangeState accepts
	/// it.
	/// </summary>
	public bool IsInState(GameState state)
	{
		if (state == arrowState || state == arrowChangeToState)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Waits one frame, commits the queued state and runs its entry steps: magnifier camera
	/// visibility (off on the opponent's online turn, in flight and after the hit), tutorial text
	/// steps, the equipment tutorial on the first Idle of group 0 levels, and ShowEffectStatus for
	/// every state.
	/// </summary>
	IEnumerator  CHANGESTATE() {
		yield return null;
		arrowState = arrowChangeToState;
		switch (arrowState)
		{
		case GameState.Prepare:
			if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn)
			{
				
			}
			else
			{
				magnifyGlass.SetCameraVisible(true);
			}
			playerAnimation.PlayAnimation(PlayerAnimation.animation_prepare);
			effectShadow.SetActiveRecursively(false);
			break;
			
		case GameState.Idle:
			if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn)
			{
				
			}
			else
			{
				magnifyGlass.SetCameraVisible(true);
			}

			// 弓箭仪等选择
			if (tutorialText.gameObject.active)
			{
				tutorialText.text = Var.tutorialText[1];
				tutorialText.MakePixelPerfect();	
				tutorialHand.gameObject.SetActiveRecursively(true);
			}
			else if (GameVar.gameMode == GameMode.Single && GameVar.levelBig == 0 && !isBuyTutorialShow)
			{
				isBuyTutorialShow = true;
				
				// Equipment tutorials in group 0: navigator from level 13, stabiliser from 15,
				// arrow 9 from 17, one per level load. The shown flag is saved even when the item
				// is already owned, so that tutorial is then skipped for good.
				int level = GameVar.levelBig * 30 + GameVar.levelSmall;
				if (level >= 13 && !GameVar.IsTutorialBuyShowed(0))
				{
					GameVar.SetTutorialBuyShowed(0);
					if (GameVar.GetPartsStatus(1) == 0)
					{
						panelTutorial.SetActiveRecursively(true);
						panelTutorial.transform.Find("panel/btArrow").gameObject.SetActiveRecursively(false);
						panelTutorial.transform.Find("panel/btStabiliser").gameObject.SetActiveRecursively(false);
						string text = Var.partDesp[1];
						// Descriptions store line breaks as the two characters backslash and n;
						// they become real newlines here.
						panelTutorial.transform.Find("Sprite/Label").GetComponent<UILabel>().text = text.Replace("\\n", "\n");
						Transform hand = panelTutorial.transform.Find("panel/Hand").transform;
						// The pointing hand moves to the height of the highlighted button.
						hand.localPosition = new Vector3(hand.localPosition.x, panelTutorial.transform.Find("panel/btNavigator").gameObject.transform.localPosition.y, hand.localPosition.z);
					}
				}
				else if (level >= 15 && !GameVar.IsTutorialBuyShowed(1))
				{
					GameVar.SetTutorialBuyShowed(1);
					if (GameVar.GetPartsStatus(2) == 0)
					{
						panelTutorial.SetActiveRecursively(true);
						panelTutorial.transform.Find("panel/btArrow").gameObject.SetActiveRecursively(false);
						panelTutorial.transform.Find("panel/btNavigator").gameObject.SetActiveRecursively(false);
						string text = Var.partDesp[2];
						panelTutorial.transform.Find("Sprite/Label").GetComponent<UILabel>().text = text.Replace("\\n", "\n");
						Transform hand = panelTutorial.transform.Find("panel/Hand").transform;
						hand.localPosition = new Vector3(hand.localPosition.x, panelTutorial.transform.Find("panel/btStabiliser").gameObject.transform.localPosition.y, hand.localPosition.z);
					}
				}
				else if (level >= 17 && !GameVar.IsTutorialBuyShowed(2))
				{
					GameVar.SetTutorialBuyShowed(2);
					if (GameVar.GetArrowStatus(9) == 0)
					{
						panelTutorial.SetActiveRecursively(true);
						panelTutorial.transform.Find("panel/btStabiliser").gameObject.SetActiveRecursively(false);
						panelTutorial.transform.Find("panel/btNavigator").gameObject.SetActiveRecursively(false);
						string text = Var.arrowDesp[9];
						panelTutorial.transform.Find("Sprite/Label").GetComponent<UILabel>().text = text.Replace("\\n", "\n");
						Transform hand = panelTutorial.transform.Find("panel/Hand").transform;
						hand.localPosition = new Vector3(hand.localPosition.x, panelTutorial.transform.Find("panel/btArrow").gameObject.transform.localPosition.y, hand.localPosition.z);
					}
				}
			}
			effectShadow.SetActiveRecursively(false);
			playerAiming.Reset();
			break;
			
		case GameState.StartTouching:
		case GameState.Touching:
			if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn)
			{
				
			}
			else
			{
				magnifyGlass.SetCameraVisible(true);
			}

			// 弓箭仪等显示
			if (tutorialText.gameObject.active)
			{
				tutorialText.text = Var.tutorialText[2];
				tutorialText.MakePixelPerfect();
                tutorialHand.gameObject.SetActiveRecursively(true);
            }
			if (textTips.gameObject.active)
			{
				textTips.gameObject.SetActiveRecursively(false);
			}
			effectShadow.SetActiveRecursively(false);
			break;
			
		// Firing ends the basic tutorial: text, hand and glow hide and GameVar records it as
		// shown.
		case GameState.Flying:
            magnifyGlass.SetCameraVisible(false);
			
			if (tutorialText.gameObject.active)
			{
				tutorialText.gameObject.SetActiveRecursively(false);
				tutorialHand.gameObject.SetActiveRecursively(false);
                tutorialHandBg.gameObject.SetActiveRecursively(false);
                GameVar.SetTutorialShowed();
			}
			effectShadow.SetActiveRecursively(false);
			break;
			
			// 冲击画面
		case GameState.Dead:
            // Resets the timer that Update uses to leave Dead after timeDeadShow.
            magnifyGlass.SetCameraVisible(false);
			timer = 0.0f;
			break;
			// 逗留等送入画面
		case GameState.CameraMoveBack:
			if (GameVar.gameMode == GameMode.VsOnline && !GameVar.isMyTurn)
			{
				//nothing to do
			}
			else
			{
				magnifyGlass.SetCameraVisible(true);
			}
			break;
		default:
			break;
		}
		
		ShowEffectStatus();
	}

	/// <summary>
	/// Pops the newest queued star notice and slides the panel from halfWidth + 154 to halfWidth -
	/// 154 of the parent widget, fading it 2.5 s after the slide ends; with nothing queued it hides
	/// the panel. When several goals are queued, the most recent shows first.
	/// </summary>
	public void ShowNextStar()
	{
		if (pendingTop == 0)
		{
			panelShowStarEffect.SetActiveRecursively(false);
			return ;
		}

		float realWidth = NGUITools.FindInParents<UIWidget>(panelShowStarEffect).width;
		float halfWidth = realWidth / 2;
		
		panelShowStarEffect.SetActiveRecursively(true);
		Vector3 v = panelShowStarEffect.transform.localPosition;
		panelShowStarEffect.transform.localPosition = new Vector3(halfWidth + 154, v.y, v.z);

		TweenPosition tp = panelShowStarEffect.GetComponent<TweenPosition>();
		TweenAlpha ta = panelShowStarEffect.GetComponent<TweenAlpha>();
		tp.ResetToBeginning();
		ta.ResetToBeginning();
		tp.from = new Vector3(halfWidth + 154, v.y, v.z);
		tp.to = new Vector3(halfWidth - 154, v.y, v.z);
		tp.PlayForward();
		ta.delay = tp.duration + 2.5f;
		ta.PlayForward();

		UILabel labelStarContent = panelShowStarEffect.transform.Find("xx").GetComponent<UILabel>();
		UILabel labelStarCount = panelShowStarEffect.transform.Find("yy").GetComponent<UILabel>();
		
		// The goal text comes from starStrings by type and the number from the matching level-data
		// field.
		int starType = pendingArray[pendingTop - 1];
        
		labelStarContent.text = starStrings[starType];
		if (starType == STAR_TYPE_9_RING)
		{
			labelStarCount.text = "" + GameVar.dataLevel.target9Count;
		}
		else if (starType == STAR_TYPE_10_RING)
		{
			labelStarCount.text = "" + GameVar.dataLevel.target10Count;
		}
		else if (starType == STAR_TYPE_SCORE)
		{
			labelStarCount.text = "" + GameVar.dataLevel.scoreTarget;
		}
		else if (starType == STAR_TYPE_MISS)
		{
			labelStarCount.text = "" + GameVar.dataLevel.missCount;
		}
		else if (starType == STAR_TYPE_HIT_BULLEYE)
		{
			labelStarCount.text =  "" + GameVar.dataLevel.bullEyeCount;
		}
		pendingTop--;
	}
	
	/// <summary>
	/// Outside online play, rolls a wind speed between the level's min and max, truncated to one
	/// decimal, with a random sign: 2.37 becomes 23, then 2.3, then 2.3 or -2.3. Online the value
	/// already in GameVar is kept; either way the clouds and HUD follow it.
	/// </summary>
	public void ResetAirSpeed()
	{
		if (GameVar.gameMode != GameMode.VsOnline)
		{
			GameVar.airSpeed = ((int)(MathUtil.RandomRange(GameVar.dataLevel.airSpeedMin, GameVar.dataLevel.airSpeedMax) * 10)) * 1.0f / 10 * (UnityEngine.Random.value < 0.5f ? -1 : 1);
		}
		if (sceneEffectCloud != null)
		{
			sceneEffectCloud.speed = GameVar.airSpeed;
		}

		UpdateGameText();
    }

	/// <summary>
	/// Greys out the rematch button after declining: every state uses btrematch1, the button is
	/// disabled and its alpha pulse stops.
	/// </summary>
	public void RejectRematch()
	{
		UIButton buttonRematch = panelVSOnlineGameOver.Find("btRematch").GetComponent<UIButton>();
		buttonRematch.disabledSprite = "btrematch1";
		buttonRematch.normalSprite = "btrematch1";
		buttonRematch.pressedSprite = "btrematch1";
		buttonRematch.state = UIButtonColor.State.Disabled;
		buttonRematch.isEnabled = false;

		buttonRematch.GetComponent<TweenAlpha>().enabled = false;
	}

	/// <summary>
	/// Second stage of the online result screen, invoked 2.4 s after it opens. Counts losses so the
	/// promote dialog shows after every two when no ad plays, then reveals the reward backdrop,
	/// navigation buttons, the rematch button (disabled if the opponent left) and the opponent's
	/// profile, and starts the coin animation.
	/// </summary>
	public void VsOnlineGameOver()
	{
        if(!isGameWin) {
            GameHelper.vsloseTimes++;
        }
        Debug.Log("==== " + isGameWin + "  " + GameHelper.vsloseTimes + "  " + Platform.IsAdsFree() + "  " + GameHelper.gameTimes); 
		if (GameHelper.gameTimes >= 2 && !Platform.IsAdsFree())
		{
			GameHelper.gameTimes %= 2;
			Platform.ShowFullScreenSmall();
		}
		else 
		{
			if (!isGameWin && GameHelper.vsloseTimes >= 2)
			{
				GameHelper.vsloseTimes -= 2;
				ShowPromoteGiftPanel(true);
			}
		}
		panelVSOnlineGameOver.GetComponent<UIButton>().enabled = true;
		panelVSOnlineGameOver.Find("result").gameObject.SetActiveRecursively(false);
		panelVSOnlineGameOver.Find("rewardBg").gameObject.SetActiveRecursively(true);
		panelVSOnlineGameOver.Find("btBack").gameObject.SetActiveRecursively(true);
		panelVSOnlineGameOver.Find("btCoin").gameObject.SetActiveRecursively(true);
		panelVSOnlineGameOver.Find("btShop").gameObject.SetActiveRecursively(true);
		panelVSOnlineGameOver.Find("bgTitle").gameObject.SetActiveRecursively(true);
		
		Transform btRematch = panelVSOnlineGameOver.Find("btRematch");
		btRematch.gameObject.SetActiveRecursively(true);
		btRematch.localScale = Vector3.zero;
		UIButton btnRematch = btRematch.GetComponent<UIButton>();
		btnRematch.enabled = true;
		btnRematch.isEnabled = ItemManager.is_oppo_left ? false : true;
		btnRematch.state = ItemManager.is_oppo_left ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal;
		if (ItemManager.is_oppo_left)
		{
			btRematch.GetComponent<UISprite>().spriteName= "btrematch1";
			btnRematch.disabledSprite="btrematch1";
			btnRematch.normalSprite="btrematch1";
			btnRematch.pressedSprite="btrematch1";
		}
		else
		{
			btRematch.GetComponent<UISprite>().spriteName= "btrematch";
			btnRematch.disabledSprite="btrematch";
			btnRematch.normalSprite="btrematch";
			btnRematch.pressedSprite="btrematch";
		}
		TweenScale tweenScale = btRematch.GetComponent<TweenScale>();
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();

		Debug.Log("------- " + ItemManager.is_oppo_left);
		btRematch.GetComponent<TweenAlpha>().enabled = ItemManager.is_oppo_left ? false : true;
		
		Transform exprBar = panelVSOnlineGameOver.Find("lose");
		Transform oppo = panelVSOnlineGameOver.Find("oppo");
		oppo.gameObject.SetActiveRecursively(true);
		oppo.Find("level").GetComponent<UILabel>().text = "Lv." + ItemManager.Instance().GetLevel(1);
		oppo.Find("name").GetComponent<UILabel>().text = ItemManager.Instance().GetName(1);
		oppo.Find("player/head").GetComponent<UISprite>().spriteName = "head" + ItemManager.Instance().GetIconIndex(1);
		
		GameObject rewardBg = panelVSOnlineGameOver.Find("rewardBg").gameObject;
		CoinEffect coinEffect = rewardBg.GetComponent<CoinEffect>();
		// Coin animation depends on the result: a win sends RewardCoin toward the local bar, a
		// loss toward the opponent, and a draw sends twice the entry fee toward both.
		if (GameVar.gameResult == 1)
		{
			coinEffect.Init(true, GameVar.RewardCoin, 2.5f, false, exprBar, null, true, false);
		}
		else if (GameVar.gameResult == 2)
		{
			coinEffect.Init(true, GameVar.RewardCoin, 2.5f, false, null, oppo, false, true);
		}
		else
		{
			coinEffect.Init(true, GameVar.EntryFee * 2, 2.5f, false, exprBar, oppo, true, true);

		}

		TweenScale tweenScaleRewardBg = rewardBg.GetComponent<TweenScale>();
		tweenScaleRewardBg.ResetToBeginning();
		tweenScaleRewardBg.PlayForward();
	}
	
	public void HideScoreBoard()
	{
		ShowScoreBoard(false);
	}
	
	/// <summary>
	/// Showing sets the board's alpha to 0 and hides its toggle button; hiding dismisses the board
	/// and brings the button back.
	/// </summary>
	public void ShowScoreBoard(bool visible)
	{
		Debug.Log("show scoreboard: " + visible);
		if (visible)
		{
			buttonScoreBoard.SetActiveRecursively(false);
			panelScoreBoard.SetActiveRecursively(true);
			panelScoreBoard.GetComponent<UIWidget>().alpha = 0;
			panelScoreBoard.transform.Find("hide").GetComponent<UISprite>().spriteName = "shit";
			
		}
		else
		{
			GameHelper.DismissDialog(panelScoreBoard);
			buttonScoreBoard.SetActiveRecursively(true);
		}
	}

    public  UILabel		textMagnifyDistance;
    public  UILabel		textMagnifyDesp;

    /// <summary>
    /// Prints the magnifier distance to two decimals and the target z with its zoom: magnify index
    /// -1, 0, 1, 2, 3, 4 print 0, 1, 2, 4, 8, 16x; any other index is printed unchanged.
    /// </summary>
    public void UpdateAdjustMagnify()
    {
        textMagnifyDistance.text = string.Format("{0:N2}", magnifyGlass.magDis);
        int type = GameVar.GetMagnifyIndex();
        if(type == -1) {
            type = 0;
        } else if(type == 0) {
            type = 1;
        } else if(type == 1) {
            type = 2;
        } else if(type == 2) {
            type = 4;
        } else if(type == 3) {
            type = 8;
        } else if(type == 4) {
            type = 16;
        }
        textMagnifyDesp.text = string.Format("target: {0:N2}  magnify:{1:D}x", targetTransform.transform.position.z, type);
    }

	public GameObject			buttonAdjustPause;
	public GameObject			buttonAdjustPre;
	public GameObject			buttonAdjustNext;


	/// <summary>
	/// Fades the stabiliser text in over 0.2 s at y 200, then after a 0.4 s delay moves it to y 270
	/// over 0.3 s; ShowTextEffect2 starts the fade-out at 0.7 s.
	/// </summary>
	private void ShowTextEffect()
	{
		textInfo.text = "Stabiliser is equiped.";
		textInfo.gameObject.SetActiveRecursively(true);
		textInfo.alpha = 0;
		textInfo.transform.localPosition = new Vector3(0, 200, 0);
		TweenAlpha tweenAlpha = textInfo.GetComponent<TweenAlpha>();
		UITweener t1 = TweenAlpha.Begin(textInfo.gameObject, 0.2f, 1f);
		t1.AddOnFinished(new EventDelegate.Callback(() => {
			textInfo.transform.localPosition = new Vector3(0, 200, 0);
			UITweener t2 = TweenPosition.Begin(textInfo.gameObject, 0.3f, new Vector3(0, 270, 0));
			t2.delay = 0.4f;
		}
		));
		Invoke("ShowTextEffect2", 0.7f);
	}
	/// <summary>
	/// TweenAlpha.Begin reuses the object's TweenAlpha component, so clearing its finish callbacks
	/// keeps the move step added in ShowTextEffect from running again when this fade ends.
	/// </summary>
	private void ShowTextEffect2()
	{
		UITweener t3 = TweenAlpha.Begin(textInfo.gameObject, 0.2f, 0f);
		t3.onFinished.Clear();
	}

	/// <summary>
	/// Single dispatcher for every button bound in InitButtonIds; each click first plays the button
	/// sound.
	/// </summary>
	public void OnButtonClick(int buttonId)
	{
		ButtonIds buttonType = (ButtonIds)buttonId;
		if (soundManager != null)
		{
			soundManager.PlaySound(SoundIds.SOUND_BUTTON);
		}
		switch (buttonType)
		{
			
		// The adjust buttons change the magnifier distance in steps of 0.1, and the pause one
		// toggles the static timeStop flag.
		case ButtonIds.BUTTON_ADJUST_PRE:
            magnifyGlass.magDis -= 0.1f;
            UpdateAdjustMagnify();
			break;
		case ButtonIds.BUTTON_ADJUST_NEXT:
            magnifyGlass.magDis += 0.1f;
            UpdateAdjustMagnify();
			break;
		case ButtonIds.BUTTON_ADJUST_PAUSE:
			timeStop = !timeStop;
			break;
		case ButtonIds.BUTTON_SCORE_BOARD:
			ShowScoreBoard(true);
			break;
		case ButtonIds.BUTTON_HEAD_MINE:
			dialogProfile.Init(0, null);
			dialogProfile.gameObject.SetActiveRecursively(true);
			break;
		case ButtonIds.BUTTON_HEAD_OPPO:
			dialogProfile.Init(1, null);
			dialogProfile.gameObject.SetActiveRecursively(true);
			break;
		// Chat opens a native dialog on Android and sends a fixed text on other platforms.
		case ButtonIds.BUTTON_VSONLINE_CHAT:
			if (Application.platform == RuntimePlatform.Android)
			{
				Platform.ShowOriginalDialog(501);
			}
			else
			{
				Platform.Instance().TextMessage("hello~");
			}
			break;
		case ButtonIds.BUTTON_GAMEPAUSE:
			if (!paused && !panelGamePaused.gameObject.active && arrowState != GameState.Flying && arrowState != GameState.Dead
				&& arrowState != GameState.CameraMoveBack)
			{
				ShowPanel(Panels.PANEL_GAME_PAUSED, true);
			}
			break;
		case ButtonIds.BUTTON_GAMESTART_OK:
			ShowPanel(Panels.PANEL_GAME_BEGIN, false);
			break;
		// Buying arrows needs Var.BUY_COIN_COST coins; with too few, the purchase panel opens and
		// the buy panel stays up.
		case ButtonIds.BUTTON_BUYCOINS_OK:
			if (GameVar.GetUserCoins() >= Var.BUY_COIN_COST)
			{
				ShowPanel(Panels.PANEL_BUY, false);
				arrowCountPlayer0 += Var.BUY_ARROW_COUNT;
				textArrowCount.text = "" + arrowCountPlayer0;
				GameVar.SaveCoins(-Var.BUY_COIN_COST);
				if ((GameVar.gameMode == GameMode.Single))
				{
					Platform.FlurryLogEvent(5000 + GameVar.levelBig * 30 + GameVar.levelSmall);
				}
			}
			else
			{
				ShowPanel(Panels.PANEL_PURCHASE, true);
			}
			break;
			
		// Declining the arrow offer ends the level.
		case ButtonIds.BUTTON_BUYCOINS_CANCEL:
			ShowPanel(Panels.PANEL_BUY, false);
			ShowPanel(Panels.PANEL_GAME_OVER, true);
			break;
			
		// The next level's map type decides the mode (2 gift, 1 reward, otherwise single) before
		// scene 0 is loaded with GameHelper.NEXTSCENE set.
		case ButtonIds.BUTTON_GAMEOVER_NEXT:
			ShowPanel(Panels.PANEL_GAME_OVER, false);
			int big = GameVar.levelBig;
			int small = GameVar.levelSmall + 1;
			DataLevel dl = LevelLoader.getLevel(big, small);
			// 切换到下个关卡
			if (dl.mapType == 2)
			{
				GameVar.gameMode = GameMode.Gift;
			}
			else if (dl.mapType == 1)
			{
				GameVar.gameMode = GameMode.Reward;
			}
			else
			{
				GameVar.gameMode = GameMode.Single;
			}
			
			GameVar.levelSmall = small;
			
			GameHelper.NEXTSCENE = 3;
			Application.LoadLevel(0);
			break;
			
		// Retry reuses GameVar.dataLevel instead of reloading it from LevelLoader.
		case ButtonIds.BUTTON_GAMEOVER_RETRY:
			ShowPanel(Panels.PANEL_GAME_OVER, false);
			LoadLevel(false);
			break;
			
		case ButtonIds.BUTTON_GAMEPAUSED_RESUME:
			ShowPanel(Panels.PANEL_GAME_PAUSED, false);
			break;
			
		case ButtonIds.BUTTON_GAMEPAUSED_RETRY:
			ShowPanel(Panels.PANEL_GAME_PAUSED, false);
			LoadLevel(false);
			break;
			
		case ButtonIds.BUTTON_GAMEOVER_MENU:
			ShowPanel(Panels.PANEL_GAME_OVER, false);
			GameHelper.NEXTSCENE = 2;
			Application.LoadLevel(0);
			break;
		case ButtonIds.BUTTON_GAMEPAUSED_MENU:
			ShowPanel(Panels.PANEL_GAME_PAUSED, false);
			GameHelper.isTutorialFromHelpButton = false;
			GameHelper.menuButtonClickId = LevelScene.PART_LEVEL;
			GameHelper.NEXTSCENE = 2;
			Application.LoadLevel(0);
			break;
			
		// Opens the arrow picker and marks arrows 1 to 9 as owned (light) or buyable (plus);
		// missing button children are skipped.
		case ButtonIds.BUTTON_BUYARROW0:
            panelBuyArrow.SetActiveRecursively(true);
			for (int i = 1; i < 10; i++)
			{
				Transform transform2 = panelBuyArrow.transform.Find("btArrow" + i);
				if (transform2 == null)
				{
					continue;
				}
                int status2 = GameVar.GetArrowStatus(i);
                if (status2 >= 1)
                {
                    transform2.Find("add").gameObject.SetActiveRecursively(false);
                    transform2.Find("light").gameObject.SetActiveRecursively(true);
                }
                else
                {
                    transform2.Find("add").gameObject.SetActiveRecursively(true);
                    transform2.Find("light").gameObject.SetActiveRecursively(false);
                }
			}
			break;
		case ButtonIds.BUTTON_BUYARROW1:
		case ButtonIds.BUTTON_BUYARROW2:
		case ButtonIds.BUTTON_BUYARROW3:
		case ButtonIds.BUTTON_BUYARROW4:
		case ButtonIds.BUTTON_BUYARROW5:
		case ButtonIds.BUTTON_BUYARROW6:
		case ButtonIds.BUTTON_BUYARROW7:
		case ButtonIds.BUTTON_BUYARROW8:
		case ButtonIds.BUTTON_BUYARROW9:
			// Relies on the BUTTON_BUYARROW ids being consecutive: BUTTON_BUYARROW4 gives index 4.
			// Owned arrows are equipped at once; others open the purchase warning with type 5 +
			// (index - 1), so index 4 gives 8.
			int index = buttonType - ButtonIds.BUTTON_BUYARROW0;
			if (GameVar.GetArrowStatus(index) >= 1)
			{
                GameVar.SetEquipStatus(1, index, 2);
				playerAiming.ChangeArrowIndex(index);
                panelBuyArrow.SetActiveRecursively(false);
                ShowEffectStatus();
                if(panelSuggestArrow != null) {
                    panelSuggestArrow.SetActiveRecursively(false);
                }
			}
			else
			{
				warnType = 5 + (buttonType - ButtonIds.BUTTON_BUYARROW1);
				ShowPanel(Panels.PANEL_WARNING, true);
			}
			break;
		case ButtonIds.BUTTON_BUYARROWPANEL:
            panelBuyArrow.gameObject.SetActiveRecursively(false);
			break;
		case ButtonIds.BUTTON_SCORE_BOARD_PANEL:
			ShowScoreBoard(false);
			break;
		// Tutorial buttons equip the highlighted item directly; arrow 9 is also saved as equipped.
		case ButtonIds.BUTTON_TUTORIAL_BUY_0:
			panelTutorial.SetActiveRecursively(false);
			playerAiming.SetHasEquipNavigator(true);
			ShowEffectStatus();
			break;
		case ButtonIds.BUTTON_TUTORIAL_BUY_1:
			panelTutorial.SetActiveRecursively(false);
			playerAiming.SetHasEquipStabilizer(true);
			ShowEffectStatus();
			break;
		case ButtonIds.BUTTON_TUTORIAL_BUY_2:
            GameVar.SetEquipStatus(1, 9, 2);
			panelTutorial.SetActiveRecursively(false);
			playerAiming.ChangeArrowIndex(9);
            panelBuyArrow.SetActiveRecursively(false);
			ShowEffectStatus();
			break;
		// Navigator and stabiliser are equipped when owned; otherwise their purchase warnings,
		// types 0 and 1, open.
		case ButtonIds.BUTTON_NAVIGATOR:
			if (GameVar.GetPartsStatus(1) >= 1)
			{
				playerAiming.SetHasEquipNavigator(true);
				ShowEffectStatus();
			}
			else
			{
				warnType = 0;
				ShowPanel(Panels.PANEL_WARNING, true);
			}
			break;
		case ButtonIds.BUTTON_STABILISER:
			if (GameVar.GetPartsStatus(2) >= 1)
			{
				playerAiming.SetHasEquipStabilizer(true);
				ShowEffectStatus();
			}
			else
			{
				warnType = 1;
				ShowPanel(Panels.PANEL_WARNING, true);
			}
			break;
		// Cancelling the tutorial-over warning (type 2) leaves the scene just as confirming it
		// does.
		case ButtonIds.BUTTON_DIALOG_WARN_CANCEL:
			ShowPanel(Panels.PANEL_WARNING, false);
			panelBuyArrow.SetActiveRecursively(false);
			if (warnType == 2)
			{
				GameHelper.NEXTSCENE = 1;
				Application.LoadLevel(0);
			}
			break;
			
		case ButtonIds.BUTTON_GAMEOVER_COIN:
			ShowPanel(Panels.PANEL_PURCHASE, true);
			break;
			
		// BUTTON_SOUND toggles music and BUTTON_MUSIC toggles sound; each updates the button
		// sprite through the setter that shows that flag.
		case ButtonIds.BUTTON_SOUND:
			bool musicOn = !GameVar.GetMusicOn();
			GameVar.SetMusicOn(musicOn);
			SetSoundButtonStatus(musicOn);
			MusicManager.GetInstance().SetMusicOn(musicOn);
			break;
			
		case ButtonIds.BUTTON_MUSIC:
			bool soundOn = !GameVar.GetSoundOn();
			GameVar.SetSoundOn(soundOn);
			SetMusicButtonStatus(soundOn);
			break;
			
		// Shop shortcut: after a loss the shop opens on arrows, after a win on bows.
		case ButtonIds.BUTTON_GAMEOVER_SHOP:
			//去商城
			GameHelper.shopFrom = 3;
			GameHelper.NEXTSCENE = 2;
			GameHelper.menuButtonClickId = LevelScene.PART_SHOP;
            if (!isGameWin)
			{
				GameHelper.shopArrowIndex = 1;
				GameHelper.shopButtonId = 1;
			}
			else
			{
				GameHelper.shopBowIndex = 1;
				GameHelper.shopButtonId = 0;
			}
			Application.LoadLevel(0);
			break;
			
		case ButtonIds.BUTTON_VSONLINE_BACK:
			NetManager.Instance().Leave(2);
			GameHelper.menuButtonClickId = LevelScene.PART_VS_ONLINE;
			GameHelper.NEXTSCENE = 2;
			Application.LoadLevel(0);
			break;
			
		// Rematch needs the entry fee; the button disables after sending so the request goes out
		// once.
		case ButtonIds.BUTTON_VSONLINE_REMATCH:
			if (GameVar.GetUserCoins() >= GameVar.EntryFee)
			{
				NetManager.Instance().Rematch();
				panelVSOnlineGameOver.Find("btRematch").GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				ShowPanel(Panels.PANEL_PURCHASE, true);
			}
			break;
			
		case ButtonIds.BUTTON_VSONLINE_COIN:
			ShowPanel(Panels.PANEL_PURCHASE, true);
			break;
			
		case ButtonIds.BUTTON_VSONLINE_SHOP:
			GameHelper.menuButtonClickId = LevelScene.PART_SHOP;
			GameHelper.shopButtonId = 0;
			GameHelper.shopBowIndex = 1;
			GameHelper.NEXTSCENE = 2;
			Application.LoadLevel(0);
			break;
			
		case ButtonIds.BUTTON_VSONLINE_ACCEPT:
			NetManager.Instance().Accept(true);
			GameHelper.DismissDialog(panelVSOnlineRematch.gameObject);
			break;
			
		case ButtonIds.BUTTON_VSONLINE_REJECT:
			NetManager.Instance().Accept(false);
			RejectRematch();
			GameHelper.DismissDialog(panelVSOnlineRematch.gameObject);
			break;
			
		// The free-video button hides after one press, and the ad type is set to the entry fee
		// before the ad shows.
		case ButtonIds.BUTTON_VSONLINE_FREEVIDEO:
			if (buttonFreeVideo != null)
			{
				buttonFreeVideo.gameObject.SetActiveRecursively(false);
			}
			Platform.UnityAdsType = GameVar.EntryFee;
			Platform.ShowUnityAds();
			break;
			
		// Confirms the action chosen by warnType. Purchases check coins first and open the
		// purchase panel when short; otherwise coins are deducted, the item is saved as equipped
		// and applied to aiming, and an analytics event is logged.
		case ButtonIds.BUTTON_DIALOG_WANR_OK:
			ShowPanel(Panels.PANEL_WARNING, false);
			if (warnType == 0)
			{
				if (GameVar.GetUserCoins() >= Var.partsPrices[1])
				{
					GameVar.SaveCoins(-Var.partsPrices[1]);
                    GameVar.SetEquipStatus(2, 1, 2);
					playerAiming.SetHasEquipNavigator(true);
					ShowEffectStatus();
					Platform.FlurryLogEvent(4000);
				}
				else
				{
					ShowPanel(Panels.PANEL_PURCHASE, true);
				}
			}
			else if (warnType == 1)
			{
				if (GameVar.GetUserCoins() >= Var.partsPrices[2])
				{
					GameVar.SaveCoins(-Var.partsPrices[2]);
                    GameVar.SetEquipStatus(2, 2, 2);
					playerAiming.SetHasEquipStabilizer(true);
					ShowEffectStatus();
					Platform.FlurryLogEvent(4001);
					
					ShowTextEffect();
				}
				else
				{
					ShowPanel(Panels.PANEL_PURCHASE, true);
				}	
			}			
			else if (warnType >= 5 && warnType <= 13)
			{
				int arrowIndex = warnType - 5 + 1;
				if (GameVar.GetUserCoins() >= Var.arrowPrices[arrowIndex])
				{
					GameVar.SaveCoins(-Var.arrowPrices[arrowIndex]);
                    GameVar.SetEquipStatus(1, arrowIndex, 2);
					playerAiming.ChangeArrowIndex(arrowIndex);
                    panelBuyArrow.SetActiveRecursively(false);
                    ShowEffectStatus();
                    if(panelSuggestArrow != null) {
                        panelSuggestArrow.SetActiveRecursively(false);
                    }
					Platform.FlurryLogEvent(3020 + arrowIndex);
				}
				else
				{
					ShowPanel(Panels.PANEL_PURCHASE, true);
				}
			}
			else if (warnType == 2)
			{
				GameHelper.NEXTSCENE = 1;
                Application.LoadLevel(0);
			}
			else if (warnType == 3)
			{
				// The shop opens on the first bow from 1 to 6 whose range plus 0.1 reaches the
				// target, or on bow 1 if none does.
				GameHelper.shopFrom = 3;
				GameHelper.menuButtonClickId = LevelScene.PART_SHOP;
				int shopBowIndex = 1;
				for(int i=1; i<7; i++) 
				{
					if(Var.bowDistance[i] + 0.1f >= targetTransform.position.z)
					{
						shopBowIndex = i;
						break;
					}
				}
                GameHelper.shopButtonId = 0;
				GameHelper.shopBowIndex = shopBowIndex;
				GameHelper.NEXTSCENE = 2;
				Application.LoadLevel(0);
			}

			else if (warnType == 100)
			{
				// The leave code depends on whether the match already has a result; gameResult -1
				// means none yet.
				if (GameVar.gameResult == -1)
				{
                    //退出者输
					NetManager.Instance().Leave(1);
				}
				else
				{
                    //退出者赢
					NetManager.Instance().Leave(2);
				}
				GameVar.SetScenePlayCount(sceneCurrentIndex);
				GameHelper.menuButtonClickId = LevelScene.PART_VS_ONLINE;
				GameHelper.NEXTSCENE = 2;
				Application.LoadLevel(0);
			}
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Picks the music button of the single or versus pause layout and shows it as on or crossed
	/// out.
	/// </summary>
	private void SetMusicButtonStatus(bool musicOn)
	{
		UISprite spriteButtonMusic = null;
		if (GameVar.gameMode == GameMode.Single)
		{
			spriteButtonMusic = panelGamePaused.transform.Find("panelNormal/btMusic").GetComponent<UISprite>();
		}
		else
		{
			spriteButtonMusic = panelGamePaused.transform.Find("panelVS/btMusic").GetComponent<UISprite>();
		}

		if (musicOn)
		{
			spriteButtonMusic.GetComponent<UISprite>().spriteName = "btmusic";
            spriteButtonMusic.GetComponent<UIButton>().normalSprite = "btmusic";
		}
		else
		{
			spriteButtonMusic.GetComponent<UISprite>().spriteName = "btmusicx";
            spriteButtonMusic.GetComponent<UIButton>().normalSprite = "btmusicx";
		}
	}

	private void SetSoundButtonStatus(bool soundOn)
	{
		UISprite spriteButtonSound = null;
		if (GameVar.gameMode == GameMode.Single)
		{
			spriteButtonSound = panelGamePaused.transform.Find("panelNormal/btSound").GetComponent<UISprite>();
		}
		else
		{
			spriteButtonSound = panelGamePaused.transform.Find("panelVS/btSound").GetComponent<UISprite>();
		}
		if (soundOn)
		{
			spriteButtonSound.GetComponent<UISprite>().spriteName = "btsound";
            spriteButtonSound.GetComponent<UIButton>().normalSprite = "btsound";
		}
		else
		{
			spriteButtonSound.GetComponent<UISprite>().spriteName = "btsoundx";
            spriteButtonSound.GetComponent<UIButton>().normalSprite = "btsoundx";
		}
    }
    /// <summary>
    /// Binds child buttons of every panel to ButtonIds so their clicks reach OnButtonClick. One id
    /// can be bound on several panel variants, such as menu on the win, lose and reward panels.
    /// Called from Awake, before any panel is shown.
    /// </summary>
    private void InitButtonIds()
    {
        GameHelper.InitButtonClickListener(panelGameBegin.transform.Find("panel/BtOK"), ButtonIds.BUTTON_GAMESTART_OK,this);
        GameHelper.InitButtonClickListener(panelBuyCoins.transform.Find("panel/BtOK"), ButtonIds.BUTTON_BUYCOINS_OK, this);
        GameHelper.InitButtonClickListener(panelBuyCoins.transform.Find("panel/BtClose"), ButtonIds.BUTTON_BUYCOINS_CANCEL, this);

        GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/BtMenu"), ButtonIds.BUTTON_GAMEOVER_MENU, this);
        GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/lose/BtMenu"), ButtonIds.BUTTON_GAMEOVER_MENU, this);
        GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/BtMenu"), ButtonIds.BUTTON_GAMEOVER_MENU, this);
        GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/BtNext"), ButtonIds.BUTTON_GAMEOVER_NEXT, this);
        GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/BtNext"), ButtonIds.BUTTON_GAMEOVER_NEXT,this);
        GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/lose/BtRetry"), ButtonIds.BUTTON_GAMEOVER_RETRY, this);
        GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/BtRetry"), ButtonIds.BUTTON_GAMEOVER_RETRY, this);
        GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/BtRetry"), ButtonIds.BUTTON_GAMEOVER_RETRY, this);

        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelVS/BtResume"), ButtonIds.BUTTON_GAMEPAUSED_RESUME, this);
        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelVS/BtRetry"), ButtonIds.BUTTON_GAMEPAUSED_RETRY, this);
        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelVS/BtMenu"),ButtonIds.BUTTON_GAMEPAUSED_MENU, this);
        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelVS/btMusic"), ButtonIds.BUTTON_MUSIC, this);
        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelVS/btSound"), ButtonIds.BUTTON_SOUND, this);
        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelNormal/BtResume"), ButtonIds.BUTTON_GAMEPAUSED_RESUME, this);
        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelNormal/BtRetry"), ButtonIds.BUTTON_GAMEPAUSED_RETRY, this);
        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelNormal/BtMenu"), ButtonIds.BUTTON_GAMEPAUSED_MENU, this);
        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelNormal/btMusic"), ButtonIds.BUTTON_MUSIC, this);
        GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panelNormal/btSound"), ButtonIds.BUTTON_SOUND, this);
        GameHelper.InitButtonClickListener(buttonPause, ButtonIds.BUTTON_GAMEPAUSE, this);

        GameHelper.InitButtonClickListener(buttonNavigator, ButtonIds.BUTTON_NAVIGATOR, this);
		GameHelper.InitButtonClickListener(buttonStabiliser, ButtonIds.BUTTON_STABILISER, this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/panelBuy/btcoin"), ButtonIds.BUTTON_GAMEOVER_COIN, this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/panelBuy/btshop"), ButtonIds.BUTTON_GAMEOVER_SHOP, this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/lose/panelBuy/btcoin"), ButtonIds.BUTTON_GAMEOVER_COIN, this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/lose/panelBuy/btshop"), ButtonIds.BUTTON_GAMEOVER_SHOP, this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/panelBuy/btcoin"), ButtonIds.BUTTON_GAMEOVER_COIN, this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/panelBuy/btshop"), ButtonIds.BUTTON_GAMEOVER_SHOP, this);
		GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtOK"), ButtonIds.BUTTON_DIALOG_WANR_OK, this);
		GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtClose"), ButtonIds.BUTTON_DIALOG_WARN_CANCEL, this);

		GameHelper.InitButtonClickListener(panelTutorial.transform.Find("panel/btNavigator"), ButtonIds.BUTTON_TUTORIAL_BUY_0, this);
		GameHelper.InitButtonClickListener(panelTutorial.transform.Find("panel/btStabiliser"), ButtonIds.BUTTON_TUTORIAL_BUY_1, this);
		GameHelper.InitButtonClickListener(panelTutorial.transform.Find("panel/btArrow"), ButtonIds.BUTTON_TUTORIAL_BUY_2, this);

		GameHelper.InitButtonClickListener(panelBuyArrow, ButtonIds.BUTTON_BUYARROWPANEL, this);
		GameHelper.InitButtonClickListener(buttonScoreBoard, ButtonIds.BUTTON_SCORE_BOARD, this);
		GameHelper.InitButtonClickListener(panelScoreBoard.transform.Find("hide"), ButtonIds.BUTTON_SCORE_BOARD_PANEL, this);

		GameHelper.InitButtonClickListener(panelVSOnlineGameOver, ButtonIds.BUTTON_VSONLINE_BACK, this);
		GameHelper.InitButtonClickListener(panelVSOnlineGameOver.Find("btBack"), ButtonIds.BUTTON_VSONLINE_BACK, this);
		GameHelper.InitButtonClickListener(panelVSOnlineGameOver.Find("btRematch"), ButtonIds.BUTTON_VSONLINE_REMATCH, this);
		GameHelper.InitButtonClickListener(panelVSOnlineGameOver.Find("btShop"), ButtonIds.BUTTON_VSONLINE_SHOP, this);
		GameHelper.InitButtonClickListener(panelVSOnlineGameOver.Find("btCoin"), ButtonIds.BUTTON_VSONLINE_COIN, this);
		GameHelper.InitButtonClickListener(panelVSOnlineGameOver.Find("btFreeVideo"), ButtonIds.BUTTON_VSONLINE_FREEVIDEO, this);

		GameHelper.InitButtonClickListener(panelVSOnlineRematch.Find("panel/BtOK"), ButtonIds.BUTTON_VSONLINE_ACCEPT, this);
		GameHelper.InitButtonClickListener(panelVSOnlineRematch.Find("panel/BtClose"), ButtonIds.BUTTON_VSONLINE_REJECT, this);

		GameHelper.InitButtonClickListener(buttonPlayerMine, ButtonIds.BUTTON_HEAD_MINE, this);
		GameHelper.InitButtonClickListener(buttonPlayerOppo, ButtonIds.BUTTON_HEAD_OPPO, this);
		GameHelper.InitButtonClickListener(buttonChat, ButtonIds.BUTTON_VSONLINE_CHAT, this);
		GameHelper.InitButtonClickListener(buttonPlayerOppoGameOver, ButtonIds.BUTTON_HEAD_OPPO, this);

		// buttonBuyArrows[i] gets BUTTON_BUYARROW0 + i, so element 0 opens the arrow picker and
		// later elements buy or equip their arrow directly.
		for (int i = 0; i < buttonBuyArrows.Length; i++)
        {
			GameHelper.InitButtonClickListener(buttonBuyArrows[i], ButtonIds.BUTTON_BUYARROW0 + i,this);
		}
		GameHelper.InitButtonClickListener(buttonAdjustPause, ButtonIds.BUTTON_ADJUST_PAUSE, this);
		GameHelper.InitButtonClickListener(buttonAdjustPre, ButtonIds.BUTTON_ADJUST_PRE, this);
        GameHelper.InitButtonClickListener(buttonAdjustNext, ButtonIds.BUTTON_ADJUST_NEXT, this); 
	}
}
