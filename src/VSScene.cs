/*
 * Runs a VS-mode difficulty picker. The previous and next buttons step the stored difficulty,
 * slide the old opponent portrait out and the new one in, and lock or unlock the play button from
 * the stored VS status for that level. Awake syncs the DifficultyManager and registers the
 * buttons, and OnEnable sizes the two sliding items to the parent widget and places them without
 * animation. Play switches to VS mode and loads scene 0.
 */
using UnityEngine;

public class VSScene: MonoBehaviour, OnButtonClickListener {

	public DifficultyManager difficultyManager;
	
	public GameObject buttonNext;
	public GameObject buttonPre;
	public GameObject buttonPlay;
	
	public GameObject spriteLock;
	
	private int width;
	
	/// <summary>
	/// Starts at 0, so the player texture is loaded only when the character index differs from the
	/// last one seen, and never on a first enable with index 0.
	/// </summary>
	private int currentIndex;
	
	public GameObject item0;
	public GameObject item1;
	
	public UITexture playerMySelf;
	
	public UILabel textUnLock;
	
	public SoundManager soundManager;
	
	/// <summary>
	/// Indexed by the current difficulty when play is locked, so the level must be 0 to 4 then.
	/// </summary>
	string[] unlockReasons = {
		"Complete Scene1-stage10 to unlock it",
		"Complete \"Very Easy\" to unlock it",
		"Complete \"Easy\" to unlock it",
		"Complete \"Medium\" to unlock it",
		"Complete \"Hard\" to unlock it"
	};

	void Awake()
	{
		difficultyManager.SetDifficultyLevel(GameVar.DifficultyGet());
		// These ids are the cases handled in OnButtonClick.
		GameHelper.InitButtonClickListener(buttonPlay, 0, this);
		GameHelper.InitButtonClickListener(buttonPre, 1, this);
		GameHelper.InitButtonClickListener(buttonNext, 2, this);
	}

	void OnEnable()
	{

		// The slide distance: with width 720, item0 tweens out to x = -720 and item1 tweens in
		// from x = -720.
		width = NGUITools.FindInParents<UIWidget>(gameObject).width;
		Debug.Log("vs scene start: " + width);

		int index = GameVar.GetCharacterIndex();
		if (currentIndex != index)
		{
			currentIndex = index;
			if (index == 0){
				playerMySelf.mainTexture = (Texture2D)Resources.Load("playerx", typeof(Texture2D));
			} else {
				playerMySelf.mainTexture = (Texture2D)Resources.Load("playery", typeof(Texture2D));
			}
			
			Resources.UnloadUnusedAssets();
		}

		item0.GetComponent<UIWidget>().width = width;
		item1.GetComponent<UIWidget>().width = width;

		item0.GetComponent<TweenPosition>().to = new Vector3(-width, 57, 0);
		item1.GetComponent<TweenPosition>().from = new Vector3(-width, 57, 0);

		Vector3 posPlayer2 = item1.transform.localPosition;
		item1.transform.localPosition = new Vector3(-width, posPlayer2.y, posPlayer2.z);

		// Passing false takes the no-animation branch, which puts the current level's portrait on
		// item0 at x 0, parks item1 off-screen and disables both tweens. The -1 is not read there.
		ShowActions(GameVar.DifficultyGet(), -1, false);

		SetButtonPlayStatus(GameVar.GetVSStatus(GameVar.DifficultyGet()));

	}

	public void OnButtonClick(int buttonId)
	{
		switch (buttonId){
		case 0:
			if (soundManager != null)
			{
				soundManager.PlaySound(SoundIds.SOUND_BUTTON);
			}
			
			GameVar.gameMode = GameMode.Vs;
			// Set before LoadLevel so the value is already in place when scene 0 loads.
			GameHelper.NEXTSCENE = 3;
			Application.LoadLevel(0);
			break;
		case 1:
			if (soundManager != null)
			{
				soundManager.PlaySound(SoundIds.SOUND_CHANGE);
			}
			
			// Read before DifficultyLevelChange, which returns the new level, because the outgoing
			// portrait needs the old one.
			int difficultyLast = GameVar.DifficultyGet();
			int difficultyCurrent = GameVar.DifficultyLevelChange(-1);
			
			difficultyManager.SetDifficultyLevel(difficultyCurrent);
			
			ShowActions(difficultyLast, difficultyCurrent, true);
			
			SetButtonPlayStatus(GameVar.GetVSStatus(difficultyCurrent));
			break;
			
		case 2:
			if (soundManager != null)
			{
				soundManager.PlaySound(SoundIds.SOUND_CHANGE);
			}
			
			int difficultyLast2 = GameVar.DifficultyGet();
			int difficultyCurrent2 = GameVar.DifficultyLevelChange(1);
			difficultyManager.SetDifficultyLevel(difficultyCurrent2);
			
			ShowActions(difficultyLast2, difficultyCurrent2, true);
			
			SetButtonPlayStatus(GameVar.GetVSStatus(difficultyCurrent2));
			break;
		}

	}
	
	private void SetButtonPlayStatus(bool enable){
		if (!enable){
			textUnLock.gameObject.SetActiveRecursively(true);
			// After a click this is already the new level, so the text matches the level on
			// screen.
			textUnLock.text = unlockReasons[GameVar.DifficultyGet()];
			
			spriteLock.SetActiveRecursively(true);
			
			// The sprite and the button's normal sprite are both set so the locked image shows now
			// and in the button's normal state.
			buttonPlay.GetComponent<UISprite>().spriteName = "btplayx";
			buttonPlay.GetComponent<UIButton>().normalSprite = "btplayx";
			
			buttonPlay.GetComponent<UIButton>().isEnabled = false;
		} else {
			textUnLock.gameObject.SetActiveRecursively(false);
			spriteLock.SetActiveRecursively(false);
			
			buttonPlay.GetComponent<UISprite>().spriteName = "btplay";
			buttonPlay.GetComponent<UIButton>().normalSprite = "btplay";
			
			buttonPlay.GetComponent<UIButton>().isEnabled = true;
		}
	}


	private void ShowActions(int difficultyLast, int difficultyCurrent, bool show){
		if (!show){
			Vector3 pos1 = item0.transform.localPosition;
			pos1.Set(0, 57, item0.transform.position.z);
			item0.transform.localPosition = pos1;
			
			Vector3 pos2 = item1.transform.localPosition;
			pos2.Set(-width, 57, item1.transform.position.z);
			item1.transform.localPosition = pos2;
			
			TweenPosition tweenItem0 = item0.GetComponent<TweenPosition>();
			TweenPosition tweenItem1 = item1.GetComponent<TweenPosition>();
			tweenItem0.enabled = false;
			tweenItem1.enabled = false;

			item0.transform.Find("Player").GetComponent<UITexture>().mainTexture = (Texture)Resources.Load("player" + difficultyLast, typeof(Texture2D));

			return;
		}
		
		Vector3 posPlayer1 = item0.transform.localPosition;
		posPlayer1.Set(0, 57, item0.transform.position.z);
		
		TweenPosition tween = item0.GetComponent<TweenPosition>();
		// ResetToBeginning after PlayForward restarts each slide from its start position, so
		// repeated clicks restart the animation instead of continuing it.
		tween.PlayForward();
		tween.ResetToBeginning();
		tween.enabled = true;
		
		item0.transform.Find("Player").GetComponent<UITexture>().mainTexture = (Texture)Resources.Load("player" + difficultyLast, typeof(Texture2D));
		
		Vector3 posPlayer2 = item1.transform.localPosition;
		posPlayer2.Set(-width, 57, item1.transform.position.z);
		
		TweenPosition tween2 = item1.GetComponent<TweenPosition>();
		tween2.PlayForward();
		tween2.ResetToBeginning();
		tween2.enabled = true;
		
		// The incoming portrait for level 2 is loaded from the resource "player2".
		Texture2D t = (Texture2D)Resources.Load("player" + difficultyCurrent, typeof(Texture2D));
		item1.transform.Find("Player").GetComponent<UITexture>().mainTexture = t;
		
		// Frees the textures left unreferenced after the portrait swap.
		Resources.UnloadUnusedAssets();
	}
	
	
}
