/*
 * Runs one archery match: it loads the chosen level into per-round counters, turns touch and key
 * input into aiming or dialog actions, scores each shot and decides what follows it. OnEnable
 * calls LoadLevel, which sets arrows, scores, wind, targets and the background scene. Each shot
 * reports back through AddArrow and AddScore, which block input and schedule CheckGameEnd; that
 * method resumes play, hands the turn to the opponent in Vs mode, offers extra arrows, or ends the
 * round. ShowPanel opens and closes every dialog and drives Pause. HasPanelActive gates touch
 * input and the automatic camera return, and every step shares the arrow counts, score totals,
 * playerCurrent, touchable and paused fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements the input, button-click and scene delegate interfaces, so InputManager and the button
/// listeners registered in InitButtonIds call back into this component.
/// </summary>
public class GameConroller:MonoBehaviour,InputDelegate,OnButtonClickListener,GameSceneDelegate{

	public float speed=1;//调试数据
	public Transform targetTransform;
	public Transform playerTransform;
	/// <summary>
	/// Current arrow state, assigned only one frame after a ChangeState request (see CHANGESTATE).
	/// Update, HandleKeyUpEvent and ShowEffectStatus read it.
	/// </summary>
	public GameState arrowState;

	public TargetSetPosition targetSetPositionTarget;
	public PlayerAnimation playerAnimation;

	//以下对话框UI
	public UISprite spriteAirSpeed;
	public UISprite spriteAirSpeedBackground;
	public UILabel textAirSpeed;
	
	public UILabel textArrowCount;
	public UILabel textScoreCurrent;
	public UILabel textScoreTotal;
	public GameObject textScoreSingleContainer;
	public UILabel textScoreVSContainer;
	public UILabel textEffectArrowCountTwo;
	/// <summary>
	/// Parallel arrays for the begin dialog's goal rows: index 0 always holds the required score,
	/// and indexes 1 and 2 hold at most two extra goals, so each array needs at least three
	/// entries.
	/// </summary>
	public UILabel[] textGameBeginTip,textGameBeginCount;
	
	/// <summary>
	/// 0 selects the human player's counters and 1 the Vs opponent's; only the Vs code paths set it
	/// to 1.
	/// </summary>
	int playerCurrent=0;
	int arrowCountPlayer0,arrowCountPlayer1;
	/// <summary>
	/// Displayed score, which Update counts up toward the active player's total rather than jumping
	/// to it.
	/// </summary>
	float scoreCurrent;
	int scoreTotalPlayer0,scoreTotalPlayer1;

	public UIWidget panelGameBegin,panelGameOver,panelGameOverVS;
	public UIWidget panelGamePaused,panelBuyCoins,panelVSTurn,panelPurchase,dialogUnlockVS;
	public GameObject panelRate;

	public  UIWidget dialogWarning;
	public  UILabel warnText;
	
	
	public UILabel textTips;
	public UISprite arrowMaxSprite;
	public UILabel arrowMaxText;
	TweenPosition arrowMaxSpriteAction;
	

	public UILabel tutorialText;
	public UISprite tutorialHand;
	//回退速度
	public bool autoMoveBack=true;

	/// <summary>
	/// Set to 10 or 1 by LoadLevel in Reward mode and exposed through GetRewardCoinScale.
	/// </summary>
	int rewardCoinScale=1;
	
	public UITexture tutorialHandBg;
	float tutorialHandAngle;

	float tutorialHandTimer;

	public GameObject buttonPause;
	
	//以下游戏场景
	int sceneCurrentIndex=-1;
	public GameObject sceneCurrent;
	public GameObject[] scenePrefab; 
	
	public InputManager inputManager;
	
	PlayerAiming playerAiming;
	
	public bool paused=false;
	float timer;

	public PlayerChangeEquiptment playerChangeEquipmentMale;
	public PlayerChangeEquiptment playerChangeEquipmentFemale;

	private int bowIndex=-1;
	
	private EffectCloud sceneEffectCloud;
	private int lastShotScore=-1;
	
	public SoundManager soundManager;
	
	public ParticleManager particleManager;

	public UIWidget panelRight;

	public GameObject buttonNavigator,buttonStabiliser;
	
	
	public UILabel effectWindText;
	public GameObject effectWind,effectStability,effectNavigator;
	public GameObject effectShadow;
	/// <summary>
	/// Per-round goal counters. LoadLevel resets them, AddScore increments them, and the game-over
	/// star calculation reads them.
	/// </summary>
	private int count9Ring;
	private int count10Ring;
	private int countHitBullEye;
	private int countMiss;
	/// <summary>
	/// In Single mode, the remaining shot limit, taken from arrowCountMax and reduced by one for
	/// each arrow spawned; LoadLevel leaves it at 0 in the other modes.
	/// </summary>
	private int countTotalShoot;

	Vector3 tutorialHandPos;

	/// <summary>
	/// Selects the warning dialog's text and what its OK and Cancel buttons do: 0 offers a
	/// navigator, 1 a stabiliser, 2 ends the tutorial and 3 warns about bow range.
	/// </summary>
	private int warnType=-1;
	/// <summary>
	/// False while a shot is being resolved or the opponent is shooting; blocks both touches and
	/// key-up handling.
	/// </summary>
	private bool touchable=true;
	private float pausedTimeScale=1;
	/// <summary>
	/// Seconds of unscaled time after the Dead state before Update moves the camera back.
	/// </summary>
	private float timeDeadShow=2.2f;

	/// <summary>
	/// Saves the time scale when pausing and restores it when resuming. The time scale itself is
	/// forced near zero each frame in Update, not here. The early return keeps a second Pause(true)
	/// from overwriting the saved scale with that near-zero value.
	/// </summary>
	void Pause(bool pause){
		if(paused==pause)return;
		Debug.Log("pause game = "+pause);
		paused=pause;
		if(pause){
			pausedTimeScale=Time.timeScale;
		}else{
			Time.timeScale=pausedTimeScale;
		}
	}
	
	
	public void HideTips(){
		textTips.gameObject.SetActiveRecursively(false);
	}
	
	public void ShowTips(string text,Color color){
		textTips.gameObject.SetActiveRecursively(true);
		textTips.color=color;
		textTips.text=text;
	}
	
	/// <summary>
	/// Awake runs before OnEnable, so level tables and global variables are loaded before
	/// OnEnable's LoadLevel reads them.
	/// </summary>
	void Awake(){
		inputManager.AddGameSceneInputDelegate(this);
		playerAiming=playerTransform.GetComponent<PlayerAiming>();
		arrowMaxSpriteAction=arrowMaxSprite.GetComponent<TweenPosition>();
		//加载关卡数据（等级数据）
		LevelLoader.LoadLevels();
		GlobalDefine.init();
		GameVar.init();

		
		//初始化按钮点击事件
		InitButtonIds();
		// Cached as the reference point for the circle the tutorial hand traces in Update.
		tutorialHandPos=tutorialHand.transform.localPosition;
		Platform.HideFeatureView();
	}
	
	/// <summary>
	/// Resets tutorial visuals and touch, tints the arrow particles by the equipped particle index,
	/// then loads fresh level data. Particle indexes other than -1, 3, 4 and 5 leave the particle
	/// colours unchanged.
	/// </summary>
	void OnEnable(){
		tutorialText.gameObject.SetActiveRecursively(false);
		tutorialHand.gameObject.SetActiveRecursively(false);
		tutorialHandBg.gameObject.SetActiveRecursively(false);
		touchable=true;
		
		//设置箭头颜色
		if(particleManager!=null){
			int particleIndex=GameVar.GetParticleEquip();
			if(particleIndex==-1){
				particleManager.SetColor(new Color(1,1,1),new Color(1,1,1),new Color(1,1,1));
			}
			if(particleIndex==3){
				particleManager.SetColor(new Color(1,0,0),new Color(1,0,0),new Color(1,0,0));
			}
			if(particleIndex==4){
				particleManager.SetColor(new Color(0,0,1),new Color(0,0,1),new Color(0,0,1));
			}
			if(particleIndex==5){
				particleManager.SetColor(new Color(0,1,0),new Color(0,1,0),new Color(0,1,0));
			}
		}
		
		// True means the level is read again from LevelLoader rather than reused from
		// GameVar.dataLevel.
		LoadLevel(true);
	}
	
	int userCoins;
	bool isPanelBuyShowed;
	bool isOpponentFirstShoot;
	bool isDialogDistanceWarnShow;
	bool isGameOver;
	GameState arrowChangeToState;
	void Update(){
		// Reapplied every frame while paused, so any other code that restores the time scale is
		// overridden until Pause(false). A tiny value is used rather than zero.
		if(paused)Time.timeScale=0.00001f;
		
		//更新金币数量
		if(panelGameOver.gameObject.active){
			// The game-over panels rebuild their coin labels only when the stored coin count
			// differs from the last one shown.
			if(userCoins!=GameVar.GetUserCoins()){//获取的金币数量有变化时才更新面版
				userCoins=GameVar.GetUserCoins();
				panelGameOver.transform.Find("panel/win/panelBuy/btcoin/Label").GetComponent<UILabel>().text=""+userCoins;
				panelGameOver.transform.Find("panel/lose/panelBuy/btcoin/Label").GetComponent<UILabel>().text=""+userCoins;
				panelGameOver.transform.Find("panel/reward/panelBuy/btcoin/Label").GetComponent<UILabel>().text=""+userCoins;
			}
		}else if(panelGameOverVS.gameObject.active){
			if(userCoins!=GameVar.GetUserCoins()){//获取的金币数量有变化时才更新面版
				userCoins=GameVar.GetUserCoins();
				panelGameOverVS.transform.Find("panel/panelBuy/btcoin/Label").GetComponent<UILabel>().text=""+userCoins;
			}
		}
		
		if(tutorialHand.gameObject.active){
			if(arrowState==GameState.Idle){
				// Dividing by timeScale gives roughly unscaled seconds, so the idle hand blinks
				// every 0.2 s even while time is slowed.
				tutorialHandTimer+=Time.deltaTime/Time.timeScale;
				if(tutorialHandTimer>=0.2f){
					tutorialHandTimer=0;
					GameObject handSprite=tutorialHand.transform.Find("Sprite").gameObject;
					handSprite.SetActiveRecursively(!handSprite.active);
				}
				tutorialHandBg.gameObject.SetActiveRecursively(false);
			}else{
				// Moves the hand 3 degrees per frame around a circle of radius 30 whose top point
				// is tutorialHandPos. At 0° the offset is (0,0), at 90° it is (30,-30), and at
				// 180° it is (0,-60); one loop takes 120 frames.
				tutorialHandAngle+=3;
				tutorialHand.transform.localPosition=new Vector3(tutorialHandPos.x+30*Mathf.Sin(tutorialHandAngle*Mathf.Deg2Rad),
				                                                 tutorialHandPos.y-30+30*Mathf.Cos(tutorialHandAngle*Mathf.Deg2Rad),tutorialHandPos.z);
				tutorialHandBg.gameObject.SetActiveRecursively(true);
			}
		}
		
		
		
		
		//处理分数数字
		if(GameVar.gameMode==GameMode.Single||playerCurrent==0){//统计玩家分数
			if(scoreCurrent<scoreTotalPlayer0){
				scoreCurrent+=20*Time.deltaTime;
			}else{
				scoreCurrent=scoreTotalPlayer0;
			}
			// Reward mode appends "*" on the shared Vs label; Single mode writes to its own label.
			if(GameVar.gameMode==GameMode.Reward){
				textScoreVSContainer.text=""+(int)scoreCurrent+"*";
				
			}else if(GameVar.gameMode==GameMode.Vs){
				textScoreVSContainer.text=""+(int)scoreCurrent;
			}
			else
				textScoreCurrent.text=""+(int)scoreCurrent;
			
			//处理结算后自动退回相机的
			if(!isGameOver&&arrowState==GameState.Dead&&autoMoveBack&&!HasPanelActive()){//不能在有对话框时触发此行为
				timer+=Time.deltaTime/Time.timeScale;
				if(timer>timeDeadShow){
					ChangeState(GameState.CameraMoveBack);
				}
			}
				
		}else{
			if(scoreCurrent<scoreTotalPlayer1){
				scoreCurrent+=20*Time.deltaTime;
			}else{
				scoreCurrent=scoreTotalPlayer1;
			}	
			textScoreVSContainer.text=""+(int)scoreCurrent;
		}
		
		
	}
	

	/// <summary>
	/// Always returns true, consuming the touch. It is forwarded to aiming only when touching is
	/// allowed and no blocking dialog is up.
	/// </summary>
	public bool HandleTouchEvent(){
		if(playerAiming==null||!touchable){
			return true;//不接收其它应用的触发
		}
		
		if(HasPanelActive()){
			return true;
		}
		
		playerAiming.HandleTouchEvent();
		return true;
	}

	 /// <summary>
	 /// Key-down and key-held events are consumed without any action.
	 /// </summary>
	 public bool HandleKeyDownEvent(KeyCode keyCode){
		return true;
	}
	
	 public bool HandleKeyEvent(KeyCode keyCode){
		return true;
	}
	
	
	/// <summary>
	/// Handles any key-up, whatever the code, as a back action. It closes the first open dialog in
	/// this fixed order. The game-over and warning dialogs swallow it, and otherwise it opens the
	/// pause dialog. It returns false while input is blocked or an arrow is flying.
	/// </summary>
	public bool HandleKeyUpEvent(KeyCode keyCode){
		if(!touchable)return false;
		if(arrowState==GameState.Flying)return false;
		
		if(panelRate.gameObject.active){
			OnButtonClick((int)ButtonIds.BUTTON_DIALOG_RATE_LATER);
			return true;
		}
		if(panelBuyCoins.gameObject.active){
			OnButtonClick((int)ButtonIds.BUTTON_BUYCOINS_CANCEL);
			return true;
		}
		if(panelGamePaused.gameObject.active){
			ShowPanel(Panels.PANEL_GAME_PAUSED,false);
			
			return true;
		}
		if(panelGameBegin.gameObject.active){
			ShowPanel(Panels.PANEL_GAME_BEGIN,false);
			return true;
		}
		if(panelGameOverVS.gameObject.active){//vs模式结束，禁用返回键
			return true;
		}
		if(panelGameOver.gameObject.active){
			return true;
		}
		if(panelPurchase.gameObject.active){
			ShowPanel(Panels.PANEL_PURCHASE,false);
			return true;
		}
		if(dialogUnlockVS.gameObject.active){
			ShowPanel(Panels.PANEL_UNLOCK_VS,false);
			return true;
		}
		if(dialogWarning.gameObject.active){
			return true;
		}
			
		
		if(!paused&&!panelGamePaused.gameObject.active){
			ShowPanel(Panels.PANEL_GAME_PAUSED,true);
			return true;
		}
		return false;
	}
	
	

	public bool IsActive(){
		return this.gameObject.active;
	}
	
	
	
	public int GetRewardCoinScale(){
		return rewardCoinScale;
	}

	/// <summary>
	/// Skips when the index equals the bowIndex field; otherwise applies the bow to both the male
	/// and the female equipment models.
	/// </summary>
	private void ChangeBow(int bowIndex){
		if(bowIndex==this.bowIndex)return;
		playerChangeEquipmentFemale.ChangeBow(bowIndex);
		playerChangeEquipmentMale.ChangeBow(bowIndex);
	}

	/// <summary>
	/// Rebuilds a round. loadLevelData true reads the level from LevelLoader; false, used by the
	/// retry buttons, reuses GameVar.dataLevel. It resets counters and sets arrows and state per
	/// mode, opens the opening dialog, rerolls wind, and swaps the background scene when its index
	/// changes.
	/// </summary>
	private void LoadLevel(bool loadLevelData){
		int _sceneIndex=-1;
		
		isPanelBuyShowed=false;
		isDialogDistanceWarnShow=false;
		
		tutorialText.gameObject.SetActiveRecursively(false);
		tutorialHand.gameObject.SetActiveRecursively(false);
		
		tutorialHandAngle=0;
		
		count10Ring=0;
		count9Ring=0;
		countMiss=0;
		countHitBullEye=0;
		countTotalShoot=0;
		isGameOver=false;
		
		ChangeBow(GameVar.GetBowEquipIndex());
		playerAiming.ChangeBowIndex(GameVar.GetBowEquipIndex());
		
		// Single mode shows the shot-limit sprite and its own score labels; the other modes use
		// the shared Vs score label.
		if(GameVar.gameMode==GameMode.Single){
			arrowMaxSprite.gameObject.SetActiveRecursively(true);
			textScoreSingleContainer.SetActiveRecursively(true);
			textScoreVSContainer.gameObject.SetActiveRecursively(false);
		}else{
			arrowMaxSprite.gameObject.SetActiveRecursively(false);
			textScoreSingleContainer.SetActiveRecursively(false);
			textScoreVSContainer.gameObject.SetActiveRecursively(true);
		}
		if(GameVar.gameMode==GameMode.Single){	//单人模式
			DataLevel level=loadLevelData?LevelLoader.getLevel(GameVar.levelBig,GameVar.levelSmall):GameVar.dataLevel;
			GameVar.dataLevel=level;
			
			arrowCountPlayer0=level.arrowCount;
			arrowCountPlayer1=level.arrowCount;
			countTotalShoot=level.arrowCountMax;
			
			scoreCurrent=0;
			scoreTotalPlayer0=0;
			
			
			//随机初始化靶子位置
			targetSetPositionTarget.InitPositions();
		
		
			//初始化玩家状态
			arrowState=GameState.Prepare;
			arrowChangeToState=GameState.Prepare;
			playerAiming.Init();
			
			
			// A tutorial started from the help button shows the first tutorial line instead of the
			// begin dialog. The begin dialog pauses the game until it is closed.
			if(GameHelper.isTutorialFromHelpButton&&!GameHelper.isTutorialShowed){
				tutorialText.gameObject.SetActiveRecursively(true);
				tutorialText.text=Var.tutorialText[0];
				tutorialText.MakePixelPerfect();
			}else{
				ShowPanel(Panels.PANEL_GAME_BEGIN,true);
			}
			_sceneIndex=GameVar.levelBig;
			
			
			
		}else if(GameVar.gameMode==GameMode.Reward){	//奖励模式
			DataLevel level=loadLevelData?LevelLoader.getLevel(GameVar.levelBig,GameVar.levelSmall):GameVar.dataLevel;
			
			GameVar.dataLevel=level;
			
			arrowCountPlayer0=level.arrowCount;
			arrowCountPlayer1=level.arrowCount;
			
			scoreCurrent=0;
			scoreTotalPlayer0=0;
			
			
			
			//随机初始化靶子位置
			targetSetPositionTarget.InitPositions();
			
			
			//初始化玩家状态
			arrowState=GameState.Prepare;
			arrowChangeToState=GameState.Prepare;
			playerAiming.Init();

			
			_sceneIndex=GameVar.levelBig;//场景背景
			
			// DateTime ticks are 100 ns, so 24*3600*1000*10000 ticks make one day, and currentDay
			// counts whole days. The level key is levelBig*30+levelSmall; for example 1 and 4 give
			// 34. A day later than the stored value gives the x10 coin scale.
			int currentDay=(int)(System.DateTime.Now.Ticks/(24L*3600*1000*10000));
			if(currentDay>GameVar.GetRewardLevelTime(GameVar.levelBig*30+GameVar.levelSmall)){
				rewardCoinScale=10;
			}else{
				rewardCoinScale=1;
			}
			
			ShowNoticeTips();
		}else if(GameVar.gameMode==GameMode.Vs){
			// Vs mode uses a challenge level chosen by difficulty. The human shoots first with
			// both totals zeroed, and the background index is fixed at 1.
			DataLevel level=loadLevelData?LevelLoader.GetChallengeLevel(GameVar.DifficultyGet()):GameVar.dataLevel;
			GameVar.dataLevel=level;
			
			arrowCountPlayer0=level.arrowCount;
			arrowCountPlayer1=level.arrowCount;
			playerCurrent=0;
			
			scoreCurrent=0;
			scoreTotalPlayer0=0;
			scoreTotalPlayer1=0;
			

			
			
			//随机初始化靶子位置
			targetSetPositionTarget.InitPositions();
			
			
			//初始化玩家状态
			arrowState=GameState.Idle;
			arrowChangeToState=GameState.Idle;
			playerAiming.Init();
			
		
		
			// Shows the turn banner. Its finish callback, PanelVSDismissOnFinish, does nothing
			// while playerCurrent is 0.
			ShowPanel(Panels.PANEL_VS,true);
			_sceneIndex=1;//场景背景
			
			ShowNoticeTips();
		}
		
		// Stops the shot-limit tween and snaps the sprite to its rest position with the fresh
		// count.
		UpdateArrowMaxCount(false);
		// Must come after GameVar.dataLevel is set, because the wind range is read from it; it
		// also refreshes the HUD text.
		ResetAirSpeed();
		
		// Outside Vs mode, the value from GetPartsStatus(0) is added to player 0's arrows for this
		// round.
		if(GameVar.gameMode!=GameMode.Vs){
			int status=GameVar.GetPartsStatus(0);
			arrowCountPlayer0+=status;
		}
		
		
		UpdateGameText();
		
		// A retry, or a next level with the same background index, keeps the existing scene;
		// otherwise the old one is destroyed and the prefab at that index is instantiated.
		if(sceneCurrentIndex!=_sceneIndex){
			Destroy(sceneCurrent);
			for(int i=0;i<scenePrefab.Length;i++){
				if(i==_sceneIndex){
					sceneCurrent=Instantiate(scenePrefab[i])as GameObject;
					break;
				}
			}
			sceneCurrentIndex=_sceneIndex;
		}
		
		// Both aiming aids are cleared each round, before ShowEffectStatus, so the side buttons
		// show as unequipped.
		playerAiming.SetHasEquipStabilizer(false);
		playerAiming.SetHasEquipNavigator(false);
		
		ShowEffectStatus();
		// ResetAirSpeed ran before the scene swap, so the cloud speed is set again here from the
		// sky child of the current scene.
		sceneEffectCloud=sceneCurrent.transform.FindChild("sky").GetComponent<EffectCloud>();
		sceneEffectCloud.speed=GameVar.airSpeed;
		
		
		
	}
	
	/**
	 *箭概率,稳定设备,导航设备情况显示 
	 */
	void ShowEffectStatus(){
		int arrowIndex=GameVar.GetArrowIndex();
		if(arrowIndex==0){	
			effectWind.gameObject.SetActiveRecursively(false);
		}else{
			effectWind.gameObject.SetActiveRecursively(true);
			effectWindText.text=""+Var.arrowStability[arrowIndex];
		}
			
		switch(arrowState){
		case GameState.Prepare:	//瞄准前
		case GameState.Idle:	//射箭前
			
			effectNavigator.SetActiveRecursively(false);
			effectStability.SetActiveRecursively(false);
			panelRight.gameObject.SetActiveRecursively(true);
			// An unequipped aid shows its "light" child when at least one is owned and its "add"
			// child otherwise. An equipped aid hides its button and shows its effect icon.
			if(!playerAiming.HasEquipNavigator()){
				if(GameVar.GetPartsStatus(1)>=1){
					buttonNavigator.transform.Find("add").gameObject.SetActiveRecursively(false);
					buttonNavigator.transform.Find("light").gameObject.SetActiveRecursively(true);
				}else{
					buttonNavigator.transform.Find("add").gameObject.SetActiveRecursively(true);
					buttonNavigator.transform.Find("light").gameObject.SetActiveRecursively(false);
				}
			}else{
				effectNavigator.SetActiveRecursively(true);
				buttonNavigator.SetActiveRecursively(false);
			}
			
			if(!playerAiming.HasEquipStabilizer()){
				if(GameVar.GetPartsStatus(2)>=1){
					buttonStabiliser.transform.Find("add").gameObject.SetActiveRecursively(false);
					buttonStabiliser.transform.Find("light").gameObject.SetActiveRecursively(true);
				}else{
					buttonStabiliser.transform.Find("add").gameObject.SetActiveRecursively(true);
					buttonStabiliser.transform.Find("light").gameObject.SetActiveRecursively(false);
				}
			}else{
				effectStability.SetActiveRecursively(true);
				buttonStabiliser.SetActiveRecursively(false);
				// The side panel is hidden when both aids are equipped, and always in Reward mode.
				if(playerAiming.HasEquipNavigator()){
					panelRight.gameObject.SetActiveRecursively(false);
				}
			}
			if(GameVar.gameMode==GameMode.Reward){
				panelRight.gameObject.SetActiveRecursively(false);
			}
			
			break;
		case GameState.StartTouching:	//开始瞄准
		case GameState.Touching: //瞄准中
			
			if(playerAiming.HasEquipNavigator()){
				effectNavigator.SetActiveRecursively(true);
			}else{
				effectNavigator.SetActiveRecursively(false);
			}
			
			if(playerAiming.HasEquipStabilizer()){
				effectStability.SetActiveRecursively(true);
			}else{
				effectStability.SetActiveRecursively(false);
			}
			
			// While aiming, the side panel is hidden and only the icons of equipped aids stay
			// visible.
			panelRight.gameObject.SetActiveRecursively(false);
			break;
		}
	}

	/// <summary>
	/// Invoked when the forward tween finishes. It writes the new shot count and plays the tween
	/// back, so the number changes at the turning point of the animation.
	/// </summary>
	void UpdateArrowMaxCountX(){
		arrowMaxText.text=""+countTotalShoot;
		arrowMaxSpriteAction.enabled=true;
		arrowMaxSpriteAction.PlayReverse();
		
		arrowMaxSpriteAction.ResetToBeginning();
		arrowMaxSpriteAction.PlayReverse();
	}
	/// <summary>
	/// With showAction, the sprite tweens forward and UpdateArrowMaxCountX is scheduled after the
	/// tween's duration to update the text and play it back. Without it, the tween is stopped and
	/// the count and position are set at once.
	/// </summary>
	void UpdateArrowMaxCount(bool showAction){
		
		if(showAction){
			arrowMaxSpriteAction.enabled=true;
			arrowMaxSpriteAction.PlayForward();
			
			arrowMaxSpriteAction.ResetToBeginning();
			arrowMaxSpriteAction.PlayForward();
			
			Invoke("UpdateArrowMaxCountX",arrowMaxSpriteAction.duration);
			
		}else{
			arrowMaxSpriteAction.enabled=false;
			arrowMaxText.text=""+countTotalShoot;
			arrowMaxSprite.transform.localPosition=new Vector3(137,-1,0);
		}
		
		
	}
	
	/// <summary>
	/// A wind of zero or less flips the arrow sprite. The background follows the absolute wind in
	/// whole-unit bands: 0.5 gives landi0, -2.5 gives landi2, and 3 or more gives landi3.
	/// </summary>
	private void UpdateGameText(){
		
		if(GameVar.airSpeed>0){
			spriteAirSpeed.flip=UISprite.Flip.Nothing;
		}else{
			spriteAirSpeed.flip=UISprite.Flip.Horizontally;
		}
		
		
		float absAirSpeed=Mathf.Abs(GameVar.airSpeed);
		if(absAirSpeed<1){
			spriteAirSpeedBackground.spriteName="landi0";
		}else if(absAirSpeed<2){
			spriteAirSpeedBackground.spriteName="landi1";
		}else if(absAirSpeed<3){
			spriteAirSpeedBackground.spriteName="landi2";
		}else {
			spriteAirSpeedBackground.spriteName="landi3";
		}
		
		textAirSpeed.text=Utils.GetFloatString(GameVar.airSpeed);
		
		// In Vs mode the arrow count follows the active player, textScoreCurrent shows the human
		// total and textScoreTotal the opponent's. Single mode shows the target score in the total
		// label instead.
		if(GameVar.gameMode==GameMode.Vs){
			textArrowCount.text=""+(playerCurrent==0?arrowCountPlayer0:arrowCountPlayer1);
			textScoreCurrent.text=""+scoreTotalPlayer0;
			textScoreTotal.text=""+scoreTotalPlayer1;
			
		}else if(GameVar.gameMode==GameMode.Single){
			textArrowCount.text=""+arrowCountPlayer0;
			textScoreTotal.text=""+GameVar.dataLevel.scoreTarget;
		}else{
			textArrowCount.text=""+arrowCountPlayer0;
		}
	}
	
	
	/// <summary>
	/// Runs when the turn banner finishes, or directly from CheckGameEnd between opponent shots.
	/// For the opponent it spends one arrow, rerolls wind and picks a random score between the
	/// VsMin and VsMax entries for the difficulty row. That score becomes a target offset for
	/// playerAiming, and with no arrows left the Vs result is shown.
	/// </summary>
	public void PanelVSDismissOnFinish(){
		if(playerCurrent==0){//player
			return;
		}
		
		//ai开始瞄准
		touchable=false;
		
		if(arrowCountPlayer1>0){
			
			
			
			arrowCountPlayer1--;
			
			ResetAirSpeed();
			//设置目标目标，要打一个概率，概率根据难度不同设定不同，难度高的概率高。
			int oppoIndex=GameVar.DifficultyGet();
			string _min="",_max="";
			for(int i=0;i<5;i++){
				_min=_min+LevelLoader.VsMin[oppoIndex,i]+"  ";
			}
			Debug.Log("min: "+_min);
			for(int i=0;i<5;i++){
				_max=_max+LevelLoader.VsMax[oppoIndex,i]+"  ";
			}
			Debug.Log("max: "+_max);
			
			
			// The column is 4 minus the arrows left after the decrement. With 5 arrows the first
			// shot reads column 0 and the last reads column 4.
			float randScore=Random.Range(LevelLoader.VsMin[oppoIndex,4-arrowCountPlayer1],LevelLoader.VsMax[oppoIndex,4-arrowCountPlayer1]);
			
			
			// A higher score lands closer to the centre. Score 10 gives radius 0, 8.5 gives 0.09,
			// and 0 gives 0.6.
			float r=0.06f*(10-randScore);
			
			Debug.Log("oppoinex: "+oppoIndex+" arrowX:"+(4-arrowCountPlayer1)+"  "+randScore+"  "+r);
			
			float randAngle=Random.value*360;
			playerAiming.SetVsTarget(isOpponentFirstShoot,new Vector3(r*Mathf.Cos(randAngle),r*Mathf.Sin(randAngle),0));
		}else{
			ShowPanel(Panels.PANEL_GAME_OVER_VS,true);
		}
		
		UpdateGameText();
		// The first-shot flag is passed to SetVsTarget once and then cleared.
		if(isOpponentFirstShoot){
			isOpponentFirstShoot=false;
		}
	}
	
	
	/// <summary>
	/// Never true during the opponent's Vs turn. Otherwise true when the target's z lies more than
	/// 1 beyond the equipped bow's range: with range 30, z 31.5 is true and z 31 is false.
	/// </summary>
	bool IsDistanceNotEnough(){//距离不够
		if(GameVar.gameMode==GameMode.Vs&&playerCurrent==1)return false;
		if(Var.bowDistance[GameVar.GetBowEquipIndex()]+1<targetTransform.position.z){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Shows at most one tip, checked in order. The wind notice and the moving-target notice
	/// (Single mode, targetType 1) appear only until their stored flags are set. The bow-range
	/// warning appears every time it applies.
	/// </summary>
	void ShowNoticeTips(){
		
		bool showed=false;
		if(GameVar.airSpeed!=0&&!GameVar.IsNoticeWindShow()){
			ShowTips("This stage has joined the effect of the wind",Color.green);
			GameVar.SetNoticeWindShow();
			showed=true;
			return;
		}
		
		if(!showed&&!GameVar.IsNoticeTargetMoveShow()&&GameVar.gameMode==GameMode.Single&&GameVar.dataLevel.targetType==1){
			ShowTips("The target will move  this stage",Color.green);
			GameVar.SetNoticeTargetMoveShow();
			showed=true;
			return;
		}
		
		if(!showed&&IsDistanceNotEnough()){
			ShowTips("The bow range is not enough",Color.red);
			return;
		}
	}

	/**
	 * 显示希望要的对话框，并关闭其它正在显示的对话框
	 */
	void  ShowPanel(Panels panelType,bool active){
		
		if(active){
			
			touchable=true;
			switch(panelType){
			case Panels.PANEL_GAME_PAUSED:
				panelGamePaused.gameObject.SetActiveRecursively(true);
				Platform.ShowFeatureView();
				Pause(true);
				SetMusicButtonStatus(GameVar.GetSoundOn());
				SetSoundButtonStatus(GameVar.GetMusicOn());
				break;
			case Panels.PANEL_VS:
				// Every Vs banner resets the state to Idle and registers the finish callback
				// again.
				arrowState=GameState.Idle;
				arrowChangeToState=GameState.Idle;
				
				panelVSTurn.gameObject.SetActiveRecursively(true);
				panelVSTurn.GetComponent<SelfDismiss>().SetOnFinished(new EventDelegate(this,"PanelVSDismissOnFinish"));
				
				UILabel turnLabel=panelVSTurn.transform.Find("Label").GetComponent<UILabel>();
				if(playerCurrent==0){
					turnLabel.text="YOUR TURN!";
					
				}else{
					turnLabel.text=Var.vsOppoNames[GameVar.DifficultyGet()]+"'S TURN!";
				}
				turnLabel.MakePixelPerfect();
				
				break;
			case Panels.PANEL_GAME_BEGIN:
				panelGameBegin.gameObject.SetActiveRecursively(true);
				panelGameOver.gameObject.SetActiveRecursively(false);
				panelGameOverVS.gameObject.SetActiveRecursively(false);
				panelGamePaused.gameObject.SetActiveRecursively(false);
				// Level numbers are shown 1-based, so levelSmall 0 appears as "1".
				panelGameBegin.transform.Find("panel/TextLevel").GetComponent<UILabel>().text=""+(GameVar.levelSmall+1);
				panelGameBegin.transform.Find("panel/SpriteLeft/Score").GetComponent<UILabel>().text=""+GameVar.dataLevel.scoreTargetMax;
				panelGameBegin.transform.Find("panel/SpriteRight/Score").GetComponent<UILabel>().text=""+GameVar.GetLevelHighestScore(GameVar.levelBig,GameVar.levelSmall);
				
				// Fills at most two extra goal rows in the order 9 rings, 10 rings, misses, bull's
				// eye. For example, with a 9-ring goal, a miss goal and a bull's-eye goal, the
				// bull's-eye goal is not listed.
				int tipIndex=1;
				textGameBeginTip[0].text="Require Score";
				textGameBeginCount[0].text=""+GameVar.dataLevel.scoreTarget;
				if(GameVar.dataLevel.target9Count>0){
					textGameBeginTip[tipIndex].text="More Than 9 Rings";
					textGameBeginCount[tipIndex].text=""+GameVar.dataLevel.target9Count;
					tipIndex++;
				}
				if(tipIndex<3&&GameVar.dataLevel.target10Count>0){
					textGameBeginTip[tipIndex].text="More Than 10 Rings";
					textGameBeginCount[tipIndex].text=""+GameVar.dataLevel.target10Count;
					tipIndex++;
				}
				if(tipIndex<3&&GameVar.dataLevel.missCount>0){
					textGameBeginTip[tipIndex].text="Missed arrows less than";
					textGameBeginCount[tipIndex].text=""+GameVar.dataLevel.missCount;
					tipIndex++;
				}
				if(tipIndex<3&&GameVar.dataLevel.bullEyeCount>0){
					textGameBeginTip[tipIndex].text="Hit The Bull's Eye";
					textGameBeginCount[tipIndex].text=""+GameVar.dataLevel.bullEyeCount;
					tipIndex++;
				}
				
				Pause(true);
				break;
			case Panels.PANEL_GAME_OVER:
				panelGameOver.gameObject.SetActiveRecursively(true);
				panelBuyCoins.gameObject.SetActiveRecursively(false);
				
				Platform.ShowFeatureView();
				
				UISprite loseSprite=panelGameOver.transform.Find("panel/lose").GetComponent<UISprite>();
				UISprite rewardSprite=panelGameOver.transform.Find("panel/reward").GetComponent<UISprite>();
				UISprite winSprite=panelGameOver.transform.Find("panel/win").GetComponent<UISprite>();
				// Only Single mode can lose here. Reward mode always takes the reward part of the
				// other branch.
				if(GameVar.gameMode==GameMode.Single&&scoreTotalPlayer0<GameVar.dataLevel.scoreTarget){
					if(soundManager!=null)
						soundManager.PlaySound(SoundIds.SOUND_LOSE);
					rewardSprite.gameObject.SetActiveRecursively(false);
					loseSprite.gameObject.SetActiveRecursively(true);
					winSprite.gameObject.SetActiveRecursively(false);
					
					
				}else{
					if(soundManager!=null)
						soundManager.PlaySound(SoundIds.SOUND_WIN);
					GameVar.SetLevelSmallUnlockCount(GameVar.levelBig,GameVar.levelSmall);
					int coinCount=GameVar.dataLevel.coinReward;
					
					if(GameVar.gameMode==GameMode.Single){
						// One star for reaching the required score, plus one for each listed extra
						// goal met; misses count as met when at or below the limit. With
						// coinReward 100, two stars pay 120 and three pay 150.
						int starCount=1;
						int starIndex=1;
						DataLevel level=GameVar.dataLevel;
						
						
						UILabel[] aimTipTexts=new UILabel[3];
						UILabel[] aimScoreTexts=new UILabel[3];
						UISprite[] aimFlags=new UISprite[3];
						aimTipTexts[0]=winSprite.transform.Find("tasks/task0").GetComponent<UILabel>();
						aimTipTexts[1]=winSprite.transform.Find("tasks/task1").GetComponent<UILabel>();
						aimTipTexts[2]=winSprite.transform.Find("tasks/task2").GetComponent<UILabel>();
						aimScoreTexts[0]=winSprite.transform.Find("tasks/task0/Label").GetComponent<UILabel>();
						aimScoreTexts[1]=winSprite.transform.Find("tasks/task1/Label").GetComponent<UILabel>();
						aimScoreTexts[2]=winSprite.transform.Find("tasks/task2/Label").GetComponent<UILabel>();
						aimFlags[0]=winSprite.transform.Find("tasks/task0/check").GetComponent<UISprite>();
						aimFlags[1]=winSprite.transform.Find("tasks/task1/check").GetComponent<UISprite>();
						aimFlags[2]=winSprite.transform.Find("tasks/task2/check").GetComponent<UISprite>();
						
						UISprite spriteStar2=winSprite.transform.Find("bar/star2").GetComponent<UISprite>();
						UISprite spriteStar3=winSprite.transform.Find("bar/star3").GetComponent<UISprite>();
						
						aimTipTexts[0].text="Require Score";
						aimScoreTexts[0].text=""+GameVar.dataLevel.scoreTarget;
						aimFlags[0].enabled=true;
						aimFlags[1].enabled=false;
						aimFlags[2].enabled=false;
						if(level.target9Count>0){
							aimTipTexts[starIndex].text="More Than 9 Rings";
							aimScoreTexts[starIndex].text=""+GameVar.dataLevel.target9Count;
							if(count9Ring>=level.target9Count){
								starCount++;
								aimFlags[starIndex].enabled=true;
							}
							starIndex++;
						}
						
						
						if(level.target10Count>0){
							aimTipTexts[starIndex].text="More Than 10 Rings";
							aimScoreTexts[starIndex].text=""+GameVar.dataLevel.target10Count;
							if(count10Ring>=level.target10Count){
								starCount++;
								aimFlags[starIndex].enabled=true;
							}
							starIndex++;
						}
						if(starIndex<3&&level.missCount>0){
							aimTipTexts[starIndex].text="Missed arrows less than";
							aimScoreTexts[starIndex].text=""+GameVar.dataLevel.missCount;
							if(countMiss<=level.missCount){
								starCount++;
								aimFlags[starIndex].enabled=true;
							}
							starIndex++;
						}
						if(starIndex<3&&level.bullEyeCount>0){
							aimTipTexts[starIndex].text="Hit The Bull's Eye";
							aimScoreTexts[starIndex].text=""+GameVar.dataLevel.bullEyeCount;
							if(countHitBullEye>=level.bullEyeCount){
								starCount++;
								aimFlags[starIndex].enabled=true;
							}
							starIndex++;
						}
						// Analytics event ids are a per-outcome base plus the level key
						// levelBig*30+levelSmall.
						Platform.FlurryLogEvent(300+GameVar.levelBig*30+GameVar.levelSmall);
						if(starCount==1){
							Platform.FlurryLogEvent(500+GameVar.levelBig*30+GameVar.levelSmall);
							spriteStar2.spriteName="starb";
							spriteStar3.spriteName="starb";
						}
						
						if(starCount==2){
							Platform.FlurryLogEvent(700+GameVar.levelBig*30+GameVar.levelSmall);
							spriteStar2.spriteName="stara";
							spriteStar3.spriteName="starb";
							coinCount+=(int)(GameVar.dataLevel.coinReward*0.2f);
						}
						if(starCount==3){
							Platform.FlurryLogEvent(900+GameVar.levelBig*30+GameVar.levelSmall);
							spriteStar2.spriteName="stara";
							spriteStar3.spriteName="stara";
							coinCount+=(int)(GameVar.dataLevel.coinReward*0.5f);
						}
						GameVar.SetLevelSmallStarCount(GameVar.levelBig,GameVar.levelSmall,starCount);
						
						rewardSprite.gameObject.SetActiveRecursively(false);
						winSprite.gameObject.SetActiveRecursively(true);
						loseSprite.gameObject.SetActiveRecursively(false);
						
						
						// The best score is compared before SetLevelHighestScore below updates it;
						// reversing that order would hide new records.
						if(scoreTotalPlayer0>GameVar.GetLevelHighestScore(GameVar.levelBig,GameVar.levelSmall)){
							winSprite.transform.Find("spriteLeft/newRecord").gameObject.SetActiveRecursively(true);
							Platform.FlurryLogEvent(1100+GameVar.levelBig*30+GameVar.levelSmall);
						}else{
							winSprite.transform.Find("spriteLeft/newRecord").gameObject.SetActiveRecursively(false);
						}
						winSprite.transform.Find("spriteLeft/score").GetComponent<UILabel>().text=""+scoreTotalPlayer0;
						
						winSprite.transform.Find("spriteRight/TextScore").GetComponent<UILabel>().text=""+coinCount;
					
						// Small level 29 or above hides Next, matching the 30-per-group level key.
						if(GameVar.levelSmall>=29){
							winSprite.transform.Find("BtNext").gameObject.SetActiveRecursively(false);
						}
						
					}else{//奖励模式
						// Reward mode pays the level's coin reward plus the round's score and
						// stores the reward time that LoadLevel's daily check compares against.
						coinCount+=scoreTotalPlayer0;
						
						GameVar.SetRewardLevelTime(GameVar.levelBig*30+GameVar.levelSmall);
						
						rewardSprite.gameObject.SetActiveRecursively(true);
						loseSprite.gameObject.SetActiveRecursively(false);
						winSprite.gameObject.SetActiveRecursively(false);
						
						rewardSprite.transform.Find("TextScore").GetComponent<UILabel>().text=""+coinCount;
						
						if(GameVar.levelSmall>=29){
							rewardSprite.transform.Find("BtNext").gameObject.SetActiveRecursively(false);
						}
					}

					
					// Clearing small level index 9 or higher unlocks Vs once and opens the unlock
					// dialog over the result.
					if(GameVar.levelSmall>=9&&!GameVar.GetVSStatus(0)){//解锁挑战模式
						GameVar.SetVSStatus(0);
						ShowPanel(Panels.PANEL_UNLOCK_VS,true);
					}
					
					if(GameVar.levelBig==0&&GameVar.levelSmall==4&&!GameVar.IsRateShow()){
						GameVar.SetRateShow();
						ShowPanel(Panels.PANEL_RATE,true);
					}
					
					// The displayed score snaps to the final total, and the positive coin amount
					// is credited.
					scoreCurrent=scoreTotalPlayer0;
					GameVar.SaveCoins(coinCount);
				}
				
				// Called after wins and losses alike.
				GameVar.SetLevelHighestScore(GameVar.levelBig,GameVar.levelSmall,scoreTotalPlayer0);
				
				UnEquipArrow();
				
				// The shared game counter shows a full-screen view after every third finished
				// round, in either result panel.
				GameHelper.gameTimes++;
				if(GameHelper.gameTimes%3==0){
					Platform.ShowFullScreenSmall();
				}
				Pause(true);
				break;
			case Panels.PANEL_GAME_OVER_VS:
				panelGameOverVS.gameObject.SetActiveRecursively(true);
				panelBuyCoins.gameObject.SetActiveRecursively(false);
				
				Platform.ShowFeatureView();
				
				UISprite loseSpriteVS=panelGameOverVS.transform.Find("panel/TitleLose").GetComponent<UISprite>();
				UISprite winSpriteVS=panelGameOverVS.transform.Find("panel/TitleWin").GetComponent<UISprite>();
				UITexture resultBackground=panelGameOverVS.transform.Find("panel/resultbg").GetComponent<UITexture>();
				UILabel labelScore=panelGameOverVS.transform.Find("panel/TextScore").GetComponent<UILabel>();
				UILabel labelScore0=panelGameOverVS.transform.Find("panel/bar/Score0Text").GetComponent<UILabel>();
				UILabel labelScore1=panelGameOverVS.transform.Find("panel/bar/Score1Text").GetComponent<UILabel>();
				UILabel labelScoreTip=panelGameOverVS.transform.Find("panel/bar/Label1").GetComponent<UILabel>();
				labelScoreTip.text=""+Var.vsOppoNamesX[GameVar.DifficultyGet()]+"'s Score";
				labelScoreTip.MakePixelPerfect();

				int coinCountVS=0;

				// A tie counts as a win. A loss pays a tenth of coinReward in integer division: 55
				// gives 5.
				if(scoreTotalPlayer0<scoreTotalPlayer1){
					if(soundManager!=null)
						soundManager.PlaySound(SoundIds.SOUND_LOSE);
					winSpriteVS.gameObject.active=false;
					loseSpriteVS.gameObject.active=true;
					resultBackground.gameObject.active=false;
					
					coinCountVS=GameVar.dataLevel.coinReward/10;
					
				}else{
					if(soundManager!=null)
						soundManager.PlaySound(SoundIds.SOUND_WIN);
					winSpriteVS.gameObject.active=true;
					loseSpriteVS.gameObject.active=false;
					resultBackground.gameObject.active=true;
					
					// Winning unlocks the next difficulty.
					GameVar.SetVSStatus(GameVar.DifficultyGet()+1);
					
					
					coinCountVS=GameVar.dataLevel.coinReward;
					// The bonus steps by each full 10 points of margin. With coinReward 100, a
					// margin of 37 pays 130, a margin of 60 or more pays 150, and a margin of 9
					// pays 100.
					int scoreScale=(scoreTotalPlayer0-scoreTotalPlayer1)/10;
					if(scoreScale>5){
						coinCountVS+=(int)(coinCountVS*0.5f);
					}else if(scoreScale>=1){
						coinCountVS+=(int)(coinCountVS*0.1f*scoreScale);
					}
					
					Platform.FlurryLogEvent(2010+GameVar.DifficultyGet());
				}
				
				UnEquipArrow();
				GameHelper.gameTimes++;
				if(GameHelper.gameTimes%3==0){
					Platform.ShowFullScreenSmall();
				}
				
				labelScore.text=""+coinCountVS;
				
				labelScore0.text=""+scoreTotalPlayer0;
				labelScore1.text=""+scoreTotalPlayer1;
				
				GameVar.SaveCoins(coinCountVS);
				
				Pause(true);
				break;
			case Panels.PANEL_WARNING:
					//warning
				if(warnType==0){
					warnText.text="Do you want to buy 1 Bow sight with "+Var.partsPrices[1]+"*?";
				}else if(warnType==1){
					warnText.text="Do you want to buy 1 Stabilisers with "+Var.partsPrices[2]+"*?";
				}else if(warnType==2){
					warnText.text="Tutorial is Over!";
				}else if(warnType==3){
					warnText.text="The range of the bow is not enough, please buy a better one!";
				}
				
				dialogWarning.gameObject.SetActiveRecursively(true);

				break;
			case Panels.PANEL_BUY:
				// Marks the extra-arrow offer as used for this round; LoadLevel clears the mark.
				isPanelBuyShowed=true;
				panelBuyCoins.gameObject.SetActiveRecursively(true);
				UILabel puchaseLabel=panelBuyCoins.transform.Find("panel/bar/Label").GetComponent<UILabel>();
				puchaseLabel.text="Do you want to buy "+Var.BUY_ARROW_COUNT+" more arrows with "+Var.BUY_COIN_COST+"* to get higher scores?";
				
				Pause(true);
				break;
			case Panels.PANEL_PURCHASE:
				panelPurchase.gameObject.SetActiveRecursively(true);

				break;
			case Panels.PANEL_UNLOCK_VS:
				dialogUnlockVS.gameObject.SetActiveRecursively(true);
				break;
			case Panels.PANEL_RATE:
				
				panelRate.gameObject.SetActiveRecursively(true);
				break;
			}
			
			
			
		}else{
			
			switch(panelType){
			case Panels.PANEL_GAME_BEGIN:
				GameHelper.DismissDialog(panelGameBegin);
				// Resetting the saved scale makes the Pause(false) at the end resume at normal
				// speed.
				pausedTimeScale=1;
				// The first game shows the tutorial line; later games show notice tips instead.
				if(!GameHelper.isTutorialShowed){//显示新手教程
					
					tutorialText.gameObject.SetActiveRecursively(true);
					tutorialText.text=Var.tutorialText[0];
					tutorialText.MakePixelPerfect();
				}else{
					ShowNoticeTips();
				}
				break;
			case Panels.PANEL_GAME_OVER:
				GameHelper.DismissDialog(panelGameOver);
				Platform.HideFeatureView();
				pausedTimeScale=1;
				break;
			case Panels.PANEL_GAME_OVER_VS:
				GameHelper.DismissDialog(panelGameOverVS);
				Platform.HideFeatureView();
				pausedTimeScale=1;
				break;
			case Panels.PANEL_GAME_PAUSED:
				Platform.HideFeatureView();
				GameHelper.DismissDialog(panelGamePaused);
				break;
			case Panels.PANEL_BUY:
				GameHelper.DismissDialog(panelBuyCoins);
				break;
			case Panels.PANEL_PURCHASE:
				GameHelper.DismissDialog(panelPurchase);
				break;
			case Panels.PANEL_UNLOCK_VS:
				GameHelper.DismissDialog(dialogUnlockVS);
				break;
			case Panels.PANEL_WARNING:
				GameHelper.DismissDialog(dialogWarning);
				break;
			case Panels.PANEL_RATE:
				GameHelper.DismissDialog(panelRate);
				break;
			}
			Pause(HasPanelActive());
			
		}
	}
	
	/**
	 * 游戏结束时，自动卸下已经装备的箭
	 */
	private void UnEquipArrow(){
		int arrowIndex=GameVar.GetArrowIndex();
		if(arrowIndex!=0){
			GameVar.SetArrowUsed(arrowIndex);//装备过的箭使用掉
			playerAiming.ChangeArrowIndex(0);
		}
		arrowIndex=0;
	}
	
	/**
	 * 当有对话框显示时不能继续射箭
	 */
	private bool HasPanelActive(){
		if(panelGameBegin.gameObject.active&&!panelGameBegin.GetComponent<DialogDismissListener>().IsDismissing())
			return true;
		if(panelBuyCoins.gameObject.active&&!panelBuyCoins.GetComponent<DialogDismissListener>().IsDismissing())
			return true;
		if(panelGameOver.gameObject.active&&!panelGameOver.GetComponent<DialogDismissListener>().IsDismissing())
			return true;
		if(panelGamePaused.gameObject.active&&!panelGamePaused.GetComponent<DialogDismissListener>().IsDismissing())
			return true;
		if(panelGameOverVS.gameObject.active&&!panelGameOverVS.GetComponent<DialogDismissListener>().IsDismissing())
			return true;
		if(dialogUnlockVS.gameObject.active&&!dialogUnlockVS.GetComponent<DialogDismissListener>().IsDismissing())
			return true;
		if(dialogWarning.gameObject.active&&!dialogWarning.GetComponent<DialogDismissListener>().IsDismissing())
			return true;
		if(panelRate.active&&!panelRate.GetComponent<DialogDismissListener>().IsDismissing())
			return true;
		return false;
	}

	
	
	/// <summary>
	/// Fades in the "ADD n ARROW(S)" label; AddArrow schedules it one second after a reward.
	/// </summary>
	void ShowAddArrowEffect(){
		(textEffectArrowCountTwo).gameObject.SetActiveRecursively(true);
		TweenAlpha tweenAlpha=textEffectArrowCountTwo.GetComponent<TweenAlpha>();
		tweenAlpha.PlayForward();
		tweenAlpha.ResetToBeginning();
	}
	
	/// <summary>
	/// Single mode only. It is the last arrow when the shot limit is used up, or when no arrows
	/// remain and the score is below 9, since 9 or more can return arrows through AddScore.
	/// </summary>
	public bool IsLastArrow(int score){
		if(GameVar.gameMode==GameMode.Single){
			if(countTotalShoot<=0)return true;
			if(score<9&&arrowCountPlayer0<=0)return true;
			
		}
		return false;
	}
	
	/**
	 * 增加限制射箭数量,游戏结束时根据剩余可射箭数量再补分数
	 */
	public void AddArrow(int count){
	
		if(GameVar.gameMode==GameMode.Single||playerCurrent==0){
			arrowCountPlayer0+=count;
			textArrowCount.text=""+arrowCountPlayer0;
		}else{
			arrowCountPlayer1+=count;
			textArrowCount.text=""+arrowCountPlayer1;
		}
		
		
		
		if(count<0){//生成箭时调用此方法
			(textEffectArrowCountTwo).gameObject.SetActiveRecursively(false);
			
			countTotalShoot--;
			if(countTotalShoot<0){
				countTotalShoot=0;
			}
			UpdateArrowMaxCount(true);
		}else{//射中装备减箭箭数量
			
			(textEffectArrowCountTwo).gameObject.SetActiveRecursively(false);
			
			textEffectArrowCountTwo.text="ADD "+count+(count==1?" ARROW":" ARROWS");
			Invoke("ShowAddArrowEffect",1);
		}
		
	}
	
	/**
	 * 增加分数,根据不同分数变化不同效果表现(音效，特效，等)还有飞机的动画，
	 * 完成一轮射击的计时器
	 */
	public void AddScore(int score){
		// The raw score is kept, including negatives; CheckGameEnd treats -1 as the cue for its
		// bow-range warning.
		lastShotScore=score;
		
		if(score<0){
			score=0;
		}
			
		// In Single and Reward modes the score always goes to player 0; in Vs mode it goes to
		// whoever is shooting.
		if(GameVar.gameMode==GameMode.Single||GameVar.gameMode==GameMode.Reward||playerCurrent==0){
			scoreTotalPlayer0+=score;
		}else{
			scoreTotalPlayer1+=score;
		}
		
		bool centerShoot=false;//是否射中了中圈
		if(GameVar.gameMode==GameMode.Single){
			if(score<=0){
				countMiss++;
			}
			if(score>=9){
				count9Ring++;
				if(GameVar.dataLevel.target9Count>0&&GameVar.dataLevel.target9Count<=count9Ring){
					
				}
			}
			if(score>=10){
				count10Ring++;
				if(GameVar.dataLevel.target10Count>0&&GameVar.dataLevel.target10Count<=count10Ring){
					
				}
				if(playerAiming.IsTargetCenterShoot()){
					countHitBullEye++;
					if(GameVar.dataLevel.bullEyeCount>0&&GameVar.dataLevel.bullEyeCount<=countHitBullEye){

					}
				}
			}
			
			//射中箭靶时增加箭的数量, 如果没有装备Navigator
			if(!playerAiming.HasEquipNavigator()){
				if(score==10&&playerAiming.IsTargetCenterShoot()){
					AddArrow(2);
					centerShoot=true;
				}else if(score>=9){
					AddArrow(1);
					centerShoot=true;
				}
			}
		}
		
		// Input stays blocked until CheckGameEnd runs. The longer 2 s delay gives the bonus label,
		// shown after 1 s, time to appear.
		touchable=false;
		if(!centerShoot){
			Invoke("CheckGameEnd",1.5f);
		}else
			Invoke("CheckGameEnd",2f);
	}
	
	/// <summary>
	/// Turns each leftover arrow into 10 points every 0.2 s, then shows game over. For example, 3
	/// arrows add 30 over about 0.6 s.
	/// </summary>
	void AddExtraScore(){
		if(arrowCountPlayer0>0){
			scoreTotalPlayer0+=10;
			arrowCountPlayer0-=1;
			UpdateGameText();
			effectShadow.SetActiveRecursively(true);
			Invoke("AddExtraScore",0.2f);
			
		}else{
			effectShadow.SetActiveRecursively(false);
			ShowPanel(Panels.PANEL_GAME_OVER,true);
		}
	}
	
	/**
	 * 检查游戏是否结束
	 */
	public void CheckGameEnd(){
		if(GameHelper.isTutorialFromHelpButton){
			warnType=2;
			ShowPanel(Panels.PANEL_WARNING,true);
			GameHelper.isTutorialFromHelpButton=false;
			GameHelper.isTutorialShowed=true;
			return;
		}
		
		// The bow-range warning shows at most once per round and does not stop the checks below.
		if(lastShotScore==-1&&!isDialogDistanceWarnShow&&playerAiming.IsDistanceNotEnough()){
			warnType=3;
			ShowPanel(Panels.PANEL_WARNING,true);
			isDialogDistanceWarnShow=true;
			
		}
		
		if(GameVar.gameMode==GameMode.Vs){
			if(playerCurrent==0){
				touchable=true;
				if(arrowCountPlayer0<=0){//player 回合完
					// Once the arrow offer has been shown, the turn passes to the opponent: the
					// bow follows the difficulty index, the display score resets and the player's
					// arrows are cleared.
					if(isPanelBuyShowed){
						ChangeBow(GameVar.DifficultyGet());
						playerCurrent=1;
						scoreCurrent=0;
						
						isOpponentFirstShoot=true;
						
						playerAiming.DestroyArrows();
						ShowPanel(Panels.PANEL_VS,true);
					}else{
						ShowPanel(Panels.PANEL_BUY,true);
					}
				}
			}else{//opponent
				//回合完
				if(arrowCountPlayer1<=0){
					ShowPanel(Panels.PANEL_GAME_OVER_VS,true);
					
				}else{
					// Between opponent shots the next shot starts directly, without the banner.
					PanelVSDismissOnFinish();
				}
			}
			return;
		}
		
		touchable=true;
		
		if(GameVar.gameMode==GameMode.Single&&countTotalShoot<=0){//射击次数达到最大限制，结束游戏
			
			
			if(scoreTotalPlayer0<GameVar.dataLevel.scoreTarget){//没有到达目标分数，游戏结束
				ShowPanel(Panels.PANEL_GAME_OVER,true);
			}else{
				// Having reached the target, the round converts leftover arrows into points.
				// isGameOver stops Update's automatic camera return during that.
				touchable=false;
				isGameOver=true;
				AddExtraScore();
			}
			return;
		}
		
		//箭数用完，结束游戏
		if(arrowCountPlayer0<=0){
			
			if(GameVar.gameMode==GameMode.Reward){//如果是奖励模式，ai玩，实际游戏时间结束，不处理箭没射完的情况
				ShowPanel(Panels.PANEL_GAME_OVER,true);
			}else if(isPanelBuyShowed||scoreTotalPlayer0>=GameVar.dataLevel.scoreTarget){
				
				ShowPanel(Panels.PANEL_GAME_OVER,true);
			}else{
				
				ShowPanel(Panels.PANEL_BUY,true);
			}
			return;
		}
		
		if(GameVar.gameMode==GameMode.Reward&&playerAiming.GetBalloonCount()<=0){
			ShowPanel(Panels.PANEL_GAME_OVER,true);
		}
	}
	
	/// <summary>
	/// Returns false when the state is already current or pending. Otherwise it stores the request
	/// and applies it on the next frame; two different requests in one frame both resolve to the
	/// one stored last.
	/// </summary>
	public bool ChangeState(GameState state){
		if(arrowState==state||arrowChangeToState==state){
			return false;
		}
		arrowChangeToState=state;
		StartCoroutine(CHANGESTATE());
		return true;
	}
	
	/// <summary>
	/// Waits one frame, then applies the pending state. Idle and touching advance the tutorial
	/// text, Flying finishes the tutorial and stores that it was seen, and Dead restarts the
	/// camera-return timer. Each state ends by refreshing the aid display.
	/// </summary>
	IEnumerator CHANGESTATE(){
		yield return null;
		arrowState=arrowChangeToState;
		switch(arrowState){
		case GameState.Prepare:
			playerAnimation.PlayAnimation(PlayerAnimation.animation_prepare);
			effectShadow.SetActiveRecursively(false);
			break;
		case GameState.Idle:
			if(tutorialText.gameObject.active){
				tutorialText.text=Var.tutorialText[1];
				tutorialText.MakePixelPerfect();
				tutorialHand.gameObject.SetActiveRecursively(true);
			}
			effectShadow.SetActiveRecursively(false);
			playerAiming.Reset();
			break;
		case GameState.StartTouching:
		case GameState.Touching:
			if(tutorialText.gameObject.active){
				tutorialText.text=Var.tutorialText[2];
				tutorialText.MakePixelPerfect();
				tutorialHand.gameObject.SetActiveRecursively(true);
			}
			if(textTips.gameObject.active){
				textTips.gameObject.SetActiveRecursively(false);
			}
			effectShadow.SetActiveRecursively(false);
			break;
		case GameState.Flying:
			if(tutorialText.gameObject.active){
				tutorialText.gameObject.SetActiveRecursively(false);
				tutorialHand.gameObject.SetActiveRecursively(false);
				tutorialHandBg.gameObject.SetActiveRecursively(false);
				GameVar.SetTutorialShowed();
			}
			effectShadow.SetActiveRecursively(false);
			break;
		case GameState.Dead:
			timer=0;
			break;
		case GameState.CameraMoveBack:
			break;
		}
		ShowEffectStatus();
	}
	
	/// <summary>
	/// Picks a value in the level's wind range, truncates it toward zero to one decimal and gives
	/// it a random sign: 2.37 gives 2.3 or -2.3. GameVar.dataLevel must already be set.
	/// </summary>
	public void ResetAirSpeed(){
		GameVar.airSpeed=(int)(MathUtil.RandomRange(GameVar.dataLevel.airSpeedMin,GameVar.dataLevel.airSpeedMax)*10)*1f/10*(Random.value<0.5f?-1:1);
		if(sceneEffectCloud!=null){
			sceneEffectCloud.speed=GameVar.airSpeed;
		}
		Debug.Log("reset air speed: "+GameVar.airSpeed);
		UpdateGameText();
	}
	
	
	
	
	
	public void OnButtonClick(int buttonId){
		ButtonIds buttonIds=(ButtonIds)buttonId;
		if(soundManager!=null)
			soundManager.PlaySound(SoundIds.SOUND_BUTTON);
		
		switch(buttonIds){
		
		case ButtonIds.BUTTON_GAMEPAUSE:
			if(!paused&&!panelGamePaused.gameObject.active)
				ShowPanel(Panels.PANEL_GAME_PAUSED,true);
			break;
		case ButtonIds.BUTTON_GAMESTART_OK:
			ShowPanel(Panels.PANEL_GAME_BEGIN,false);
			break;
		case ButtonIds.BUTTON_BUYCOINS_OK:
			// With enough coins, the offer closes, player 0 gains the arrows and the cost is
			// deducted. Without enough, the purchase panel opens over the still-open offer.
			if(GameVar.GetUserCoins()>=Var.BUY_COIN_COST){
				ShowPanel(Panels.PANEL_BUY,false);
				arrowCountPlayer0+=Var.BUY_ARROW_COUNT;
				textArrowCount.text=""+arrowCountPlayer0;
				GameVar.SaveCoins(-Var.BUY_COIN_COST);
				if(GameVar.gameMode==GameMode.Vs){
					Platform.FlurryLogEvent(2010);
				}else if(GameVar.gameMode==GameMode.Single){
					Platform.FlurryLogEvent(5000+GameVar.levelBig*30+GameVar.levelSmall);
				}
			}else{
				ShowPanel(Panels.PANEL_PURCHASE,true);
			}
			break;
		// Declining in Vs mode hands the turn to the opponent with the same steps as CheckGameEnd;
		// in other modes it ends the round.
		case ButtonIds.BUTTON_BUYCOINS_CANCEL:
			ShowPanel(Panels.PANEL_BUY,false);
			
			if(GameVar.gameMode==GameMode.Vs){
				ChangeBow(GameVar.DifficultyGet());
				playerCurrent=1;
				scoreCurrent=0;
				
				isOpponentFirstShoot=true;
				
				playerAiming.DestroyArrows();
				ShowPanel(Panels.PANEL_VS,true);
			}else
				ShowPanel(Panels.PANEL_GAME_OVER,true);
			break;
		case ButtonIds.BUTTON_GAMEOVER_NEXT:
			
			ShowPanel(Panels.PANEL_GAME_OVER,false);
			// The next level's data is read only to choose the mode: mapType 1 means Reward. The
			// level itself is loaded again after the scene reload.
			int nextLevelSmall=GameVar.levelSmall+1;
			DataLevel level=LevelLoader.getLevel(GameVar.levelBig,nextLevelSmall);
			if(level.mapType==1){
				GameVar.gameMode=GameMode.Reward;
			}else{
				GameVar.gameMode=GameMode.Single;
			}
			GameVar.levelSmall=nextLevelSmall;
			
			GameHelper.NEXTSCENE=3;
			Application.LoadLevel(0);
			break;
		case ButtonIds.BUTTON_GAMEOVERVS_NEXT:
			ShowPanel(Panels.PANEL_GAME_OVER_VS,false);
			
			
			GameHelper.menuButtonClickId=LevelScene.PART_VS;
			GameHelper.NEXTSCENE=2;
			Application.LoadLevel(0);
			break;
		case ButtonIds.BUTTON_GAMEOVER_RETRY:
			ShowPanel(Panels.PANEL_GAME_OVER,false);
			//重玩此关
			LoadLevel(false);
			break;
		case ButtonIds.BUTTON_GAMEOVERVS_RETRY:
			ShowPanel(Panels.PANEL_GAME_OVER_VS,false);
			LoadLevel(false);
			break;
		case ButtonIds.BUTTON_GAMEPAUSED_RESUME:
			ShowPanel(Panels.PANEL_GAME_PAUSED,false);
			break;
		case ButtonIds.BUTTON_GAMEPAUSED_RETRY:
			ShowPanel(Panels.PANEL_GAME_PAUSED,false);
			LoadLevel(false);
			break;
		case ButtonIds.BUTTON_GAMEOVER_MENU:
			
			ShowPanel(Panels.PANEL_GAME_OVER,false);
			GameHelper.NEXTSCENE=2;
			Application.LoadLevel(0);
			break;
		case ButtonIds.BUTTON_GAMEOVERVS_MENU:
			ShowPanel(Panels.PANEL_GAME_OVER_VS,false);
			GameHelper.NEXTSCENE=2;
			GameHelper.menuButtonClickId=LevelScene.PART_VS;
			Application.LoadLevel(0);
			break;
		case ButtonIds.BUTTON_GAMEPAUSED_MENU:
			ShowPanel(Panels.PANEL_GAME_PAUSED,false);
			if(GameVar.gameMode==GameMode.Vs){
				GameHelper.menuButtonClickId=LevelScene.PART_VS;
			}else{
				GameHelper.menuButtonClickId=LevelScene.PART_LEVEL;
			}
			GameHelper.NEXTSCENE=2;
			Application.LoadLevel(0);
			break;
		// Equips the aid if at least one is owned; otherwise opens the purchase warning for it.
		case ButtonIds.BUTTON_NAVIGATOR://导航
			if(GameVar.GetPartsStatus(1)>=1){
				playerAiming.SetHasEquipNavigator(true);
				ShowEffectStatus();
			}else{
				warnType=0;
				ShowPanel(Panels.PANEL_WARNING,true);
			}
			break;
		case ButtonIds.BUTTON_STABILISER://稳定
			if(GameVar.GetPartsStatus(2)>=1){
				playerAiming.SetHasEquipStabilizer(true);
				ShowEffectStatus();
			}else{
				warnType=1;
				ShowPanel(Panels.PANEL_WARNING,true);
			}
			break;
		case ButtonIds.BUTTON_DIALOG_VSUNLOCK_CLOSE:
			ShowPanel(Panels.PANEL_UNLOCK_VS,false);
			break;
		case ButtonIds.BUTTON_DIALOG_VSUNLOCK_OK:
			//直接进入vs
			ShowPanel(Panels.PANEL_UNLOCK_VS,false);
			GameHelper.NEXTSCENE=2;
			GameHelper.menuButtonClickId=LevelScene.PART_VS;
			Application.LoadLevel(0);
			break;
		case ButtonIds.BUTTON_DIALOG_WARN_CANCEL:
			ShowPanel(Panels.PANEL_WARNING,false);
			if(warnType==2){
				GameHelper.NEXTSCENE=1;
				Application.LoadLevel(0);
			}
			break;
		case ButtonIds.BUTTON_GAMEOVER_COIN:
			ShowPanel(Panels.PANEL_PURCHASE,true);
			break;
		case ButtonIds.BUTTON_DIALOG_RATE_OK:
			ShowPanel(Panels.PANEL_RATE,false);
			Platform.Rating();
			break;
		case ButtonIds.BUTTON_DIALOG_RATE_LATER:
			ShowPanel(Panels.PANEL_RATE,false);
			break;
		case ButtonIds.BUTTON_SOUND:
			// This id toggles the stored music flag and the music player; BUTTON_MUSIC below
			// toggles the sound flag.
			bool musicOn=!GameVar.GetMusicOn();
			GameVar.SetMusicOn(musicOn);
			SetSoundButtonStatus(musicOn);
			MusicManager.GetInstance().SetMusicOn(musicOn);
			break;
		case ButtonIds.BUTTON_MUSIC:
			bool soundOn=!GameVar.GetSoundOn();
			GameVar.SetSoundOn(soundOn);
			SetMusicButtonStatus(soundOn);
			break;
		case ButtonIds.BUTTON_GAMEOVER_SHOP:
			GameHelper.shopFrom=3;
			GameHelper.NEXTSCENE=2;
			GameHelper.menuButtonClickId=LevelScene.PART_SHOP;
			Application.LoadLevel(0);
			break;
		case ButtonIds.BUTTON_DIALOG_WANR_OK:
			// The warning closes first. Types 0 and 1 buy and equip one aid if coins suffice,
			// otherwise they open the purchase panel. Type 2 leaves the scene, and type 3 opens
			// the shop.
			ShowPanel(Panels.PANEL_WARNING,false);
			if(warnType==0){
				if(GameVar.GetUserCoins()>=Var.partsPrices[1]){
					GameVar.SaveCoins(-Var.partsPrices[1]);
					GameVar.SetEquipStatus(2,1,2);
					playerAiming.SetHasEquipNavigator(true);
					ShowEffectStatus();
					Platform.FlurryLogEvent(4000);
				}else{
					ShowPanel(Panels.PANEL_PURCHASE,true);
				}
				
			}else if(warnType==1){
				if(GameVar.GetUserCoins()>=Var.partsPrices[2]){
					GameVar.SaveCoins(-Var.partsPrices[2]);
					GameVar.SetEquipStatus(2,2,2);
					playerAiming.SetHasEquipStabilizer(true);
					ShowEffectStatus();
					Platform.FlurryLogEvent(4001);
				}else{
					ShowPanel(Panels.PANEL_PURCHASE,true);
				}
				
			}else if(warnType==2){
				GameHelper.NEXTSCENE=1;
				Application.LoadLevel(0);
			}else if(warnType==3){
				GameHelper.shopFrom=3;
				GameHelper.menuButtonClickId=LevelScene.PART_SHOP;//同vs模式跳转到挑战，增加equiptment
				GameHelper.shopButtonId=0;
				GameHelper.NEXTSCENE=2;
				Application.LoadLevel(0);
			}
			break;
		}
	}
	
	/**
	 * 设置音乐按钮状态
	 */
	private void SetMusicButtonStatus(bool musicOn){
		UISprite musicButton=panelGamePaused.transform.Find("panel/btMusic").GetComponent<UISprite>();
		if(musicOn){
			(musicButton).GetComponent<UISprite>().spriteName="btmusic";
			(musicButton).GetComponent<UIButton>().normalSprite="btmusic";
		}else{
			(musicButton).GetComponent<UISprite>().spriteName="btmusicx";
			(musicButton).GetComponent<UIButton>().normalSprite="btmusicx";
		}
	}
	/**
	 * 设置音效按钮状态
	 */
	private void SetSoundButtonStatus(bool soundOn){
		UISprite soundButton=panelGamePaused.transform.Find("panel/btSound").GetComponent<UISprite>();
		if(soundOn){
			(soundButton).GetComponent<UISprite>().spriteName="btsound";
			(soundButton).GetComponent<UIButton>().normalSprite="btsound";
		}else{
			(soundButton).GetComponent<UISprite>().spriteName="btsoundx";
			(soundButton).GetComponent<UIButton>().normalSprite="btsoundx";
		}
	}
	
	
	
	/**
	 * 初始化按钮时演
	 */
	private void InitButtonIds(){
		GameHelper.InitButtonClickListener(panelGameBegin.transform.Find("panel/BtOK").gameObject,ButtonIds.BUTTON_GAMESTART_OK,this);
		GameHelper.InitButtonClickListener(panelBuyCoins.transform.Find("panel/BtOK").gameObject,ButtonIds.BUTTON_BUYCOINS_OK,this);
		GameHelper.InitButtonClickListener(panelBuyCoins.transform.Find("panel/BtClose").gameObject,ButtonIds.BUTTON_BUYCOINS_CANCEL,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/BtMenu").gameObject,ButtonIds.BUTTON_GAMEOVER_MENU,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/lose/BtMenu").gameObject,ButtonIds.BUTTON_GAMEOVER_MENU,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/BtMenu").gameObject,ButtonIds.BUTTON_GAMEOVER_MENU,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/BtNext").gameObject,ButtonIds.BUTTON_GAMEOVER_NEXT,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/BtNext").gameObject,ButtonIds.BUTTON_GAMEOVER_NEXT,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/lose/BtRetry").gameObject,ButtonIds.BUTTON_GAMEOVER_RETRY,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/BtRetry").gameObject,ButtonIds.BUTTON_GAMEOVER_RETRY,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/BtRetry").gameObject,ButtonIds.BUTTON_GAMEOVER_RETRY,this);
		GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panel/BtResume").gameObject,ButtonIds.BUTTON_GAMEPAUSED_RESUME,this);
		GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panel/BtRetry").gameObject,ButtonIds.BUTTON_GAMEPAUSED_RETRY,this);
		GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panel/BtMenu").gameObject,ButtonIds.BUTTON_GAMEPAUSED_MENU,this);
		GameHelper.InitButtonClickListener(panelGameOverVS.transform.Find("panel/BtMenu").gameObject,ButtonIds.BUTTON_GAMEOVERVS_MENU,this);
		GameHelper.InitButtonClickListener(panelGameOverVS.transform.Find("panel/BtNext").gameObject,ButtonIds.BUTTON_GAMEOVERVS_NEXT,this);
		GameHelper.InitButtonClickListener(panelGameOverVS.transform.Find("panel/BtRetry").gameObject,ButtonIds.BUTTON_GAMEOVERVS_RETRY,this);
		
		GameHelper.InitButtonClickListener(buttonPause.gameObject,ButtonIds.BUTTON_GAMEPAUSE,this);
		GameHelper.InitButtonClickListener(buttonNavigator.gameObject,ButtonIds.BUTTON_NAVIGATOR,this);
		GameHelper.InitButtonClickListener(buttonStabiliser.gameObject,ButtonIds.BUTTON_STABILISER,this);
		
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/panelBuy/btcoin").gameObject,ButtonIds.BUTTON_GAMEOVER_COIN,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/win/panelBuy/btshop").gameObject,ButtonIds.BUTTON_GAMEOVER_SHOP,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/lose/panelBuy/btcoin").gameObject,ButtonIds.BUTTON_GAMEOVER_COIN,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/lose/panelBuy/btshop").gameObject,ButtonIds.BUTTON_GAMEOVER_SHOP,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/panelBuy/btcoin").gameObject,ButtonIds.BUTTON_GAMEOVER_COIN,this);
		GameHelper.InitButtonClickListener(panelGameOver.transform.Find("panel/reward/panelBuy/btshop").gameObject,ButtonIds.BUTTON_GAMEOVER_SHOP,this);
		
		GameHelper.InitButtonClickListener(panelGameOverVS.transform.Find("panel/panelBuy/btcoin").gameObject,ButtonIds.BUTTON_GAMEOVER_COIN,this);
		GameHelper.InitButtonClickListener(panelGameOverVS.transform.Find("panel/panelBuy/btshop").gameObject,ButtonIds.BUTTON_GAMEOVER_SHOP,this);
		
		GameHelper.InitButtonClickListener(dialogUnlockVS.transform.Find("panel/BtOK").gameObject,ButtonIds.BUTTON_DIALOG_VSUNLOCK_OK,this);
		GameHelper.InitButtonClickListener(dialogUnlockVS.transform.Find("panel/BtClose").gameObject,ButtonIds.BUTTON_DIALOG_VSUNLOCK_CLOSE,this);
		
		
		GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtOK").gameObject,ButtonIds.BUTTON_DIALOG_WANR_OK,this);
		GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtClose").gameObject,ButtonIds.BUTTON_DIALOG_WARN_CANCEL,this);
		
		
		GameHelper.InitButtonClickListener(panelRate.transform.Find("bg/btRate").gameObject,ButtonIds.BUTTON_DIALOG_RATE_OK,this);
		GameHelper.InitButtonClickListener(panelRate.transform.Find("bg/btLater").gameObject,ButtonIds.BUTTON_DIALOG_RATE_LATER,this);
		GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panel/btMusic").gameObject,ButtonIds.BUTTON_MUSIC,this);
		GameHelper.InitButtonClickListener(panelGamePaused.transform.Find("panel/btSound").gameObject,ButtonIds.BUTTON_SOUND,this);
	}
	
	
}
