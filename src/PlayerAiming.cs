using System.Collections.Generic;
using UnityEngine;

// The archer. A touch draws the bow, a drag aims (the sight sits where the touch is) and lifting it looses the arrow.
// The flight is computed, not simulated: the arrow lands where the sight was, moved by the aim's sway and the wind
// (Landing); the bow sight puts it on the centre; with a bow that doesn't reach the target it falls short.
// The shot runs through the controller's states: Idle, StartTouching, Touching, Flying, Dead; after Dead the
// controller moves the camera back and the archer makes ready again (Prepare, whose clip's end gives Idle).
public class PlayerAiming : MonoBehaviour {
    /// <summary>
    /// 100 pixels right of the screen's centre put the sight 0.2 target units right.
    /// </summary>
    const float PIXEL_UNITS = 0.002f;       // target units (metres on the target) a screen pixel moves the sight
    const float RING_WIDTH = 0.06f;
    const float BULLS_EYE = 0.03f;          // the inner half of the 10 ring
    const float SWAY = 0.12f;               // how far the aim sways, target units
    const float STABILISER_SWAY = 0.04f;
    const float WIND_DRIFT = 0.05f;         // target units a unit of wind moves the arrow
    const int BALLOON_SCORE = 5;            // coins a balloon gives (times the reward scale)
    const float FLIGHT_TIME = 0.6f;
    const float AIM_TIME = 0.5f;                // the computer's aim
    const float MOVE_BACK_TIME = 1f;            // the camera's way back, see MoveBack
    const float CHAT_TIME = 3f;

    public TargetSetPosition target;

    GameSceneDelegate scene;
    GameState state;
    int changeFrame;                            // a state asked for is the controller's from the next frame
    float stateTime, aimStart, backTime;
    Vector3 aim;                                // the sight, a screen point
    Vector2 landing;                            // target units from the target's resting centre
    float radius = 1;                           // the last arrow's distance from the target's centre
    int bowIndex, arrowIndex, balloonCount;
    bool navigator, stabilizer;
    bool vsShot;                                // the computer's or the opponent's arrow, to the centre + vsOffset
    Vector2 vsOffset;
    readonly List<GameObject> arrows = new List<GameObject>();
    readonly float[] chatTime = new float[2];

    // The score of a shot r target units from the centre.
    static int Rings(float r) {
        // Each RING_WIDTH out costs a point: r 0.07 scores 9, below 0.06 scores 10, from 0.6 out
        // 0.
        return r < 10 * RING_WIDTH ? 10 - Mathf.FloorToInt(r / RING_WIDTH) : 0;
    }

    // Where an arrow loosed from the screen point sight after aiming t seconds lands, from the target's resting centre.
    static Vector2 Landing(Vector3 sight, float t, bool stabilizer, float airSpeed, int arrowIndex) {
        float sway = stabilizer ? STABILISER_SWAY : SWAY;
        // An arrow stability of 1 cancels the wind; the wind moves the arrow sideways only.
        float wind = airSpeed * WIND_DRIFT * (1 - Var.arrowStability[arrowIndex]);
        // Two sine waves of different speed make the sway wander; it is zero at t 0, so a quick
        // loose has none.
        return new Vector2((sight.x - Screen.width / 2f) * PIXEL_UNITS + sway * Mathf.Sin(2.1f * t) + wind,
            (sight.y - Screen.height / 2f) * PIXEL_UNITS + sway * Mathf.Sin(1.3f * t));
    }

    public void Init() {
        scene = (GameSceneDelegate)FindObjectOfType(typeof(GameSceneDelegate));
        DestroyArrows();
        // Prepare lasts until its clip ends and the controller calls Reset.
        state = GameState.Prepare;
        vsShot = false;
        arrowIndex = GameVar.GetArrowIndex();
        GetComponent<PlayerAnimation>().PlayAnimation(PlayerAnimation.animation_prepare);
    }

    // The controller is Idle: the sight goes back to the centre, and a waiting computer's shot starts.
    public void Reset() {
        state = GameState.Idle;
        // -2 lets Settled hold at once: no state change is waiting.
        changeFrame = -2;
        aim = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        if (vsShot) {
            // A shot queued by SetVsTarget starts as soon as the archer is Idle.
            To(GameState.StartTouching);
        }
    }

    void To(GameState next) {
        state = next;
        stateTime = backTime = 0;
        // Settled stays false this frame and the next, so the controller takes the state before
        // the archer moves on.
        changeFrame = Time.frameCount;
        scene.ChangeState(next);
    }

    bool Settled() {
        return Time.frameCount > changeFrame + 1;
    }

    public void HandleTouchEvent() {
        // No touch counts during a computer or opponent shot.
        if (vsShot || !Settled()) {
            return;
        }
        if (state == GameState.Dead) {
            MoveBack();
            return;
        }
        bool aiming = state == GameState.StartTouching || state == GameState.Touching;
        // Lifting the touch looses with the sight of the last held frame and the time spent
        // aiming.
        if (!Input.GetMouseButton(0)) {
            if (aiming) {
                Loose(Landing(aim, Time.time - aimStart, stabilizer, GameVar.airSpeed, arrowIndex));
            }
            return;
        }
        if (state == GameState.Idle) {
            aimStart = Time.time;
            To(GameState.StartTouching);
        } else if (!aiming) {
            return;
        } else if (state == GameState.StartTouching) {
            To(GameState.Touching);
        }
        // The sight follows the touch only while aiming.
        aim = Input.mousePosition;
    }

    void Update() {
        stateTime += Time.deltaTime;
        if (GameVar.gameMode == GameMode.VsOnline) {
            CheckChat0();
            CheckChat1();
        }
        if (vsShot && Settled()) {
            if (state == GameState.StartTouching) {
                To(GameState.Touching);
            } else if (state == GameState.Touching && stateTime >= AIM_TIME) {
                Loose(vsOffset);
            }
        }
        if (state == GameState.Flying && stateTime >= FLIGHT_TIME) {
            Land();
        } else if (state == GameState.Dead && vsShot) {
            MoveBack();
        }
    }

    // Done with a shot, the controller hands the touch again (or asks for the computer's next arrow) and, 2.2 s after
    // the landing, moves the camera back (CameraMoveBack): once it is back the archer makes ready (Prepare).
    // A panel, or the game's end, holds it.
    void MoveBack() {
        // Counts only the frames MoveBack is called on; To zeroed it when Dead began.
        backTime += Time.deltaTime;
        if (backTime >= MOVE_BACK_TIME) {
            To(GameState.Prepare);
        }
    }

    void Loose(Vector2 point) {
        landing = point;
        if (!vsShot) {
            // Only the player's own arrows take one from the arrow count.
            scene.AddArrow(-1);
        }
        To(GameState.Flying);
    }

    void Land() {
        // A computer arrow lands exactly on its offset; the bow sight puts any other arrow on the
        // centre; else the landing counts from where the target now is.
        Vector2 hit = vsShot ? vsOffset : navigator ? Vector2.zero : landing - target.Offset();
        radius = hit.magnitude;
        int score;
        // Computer arrows never fall short; a short one scores -1, with radius 1 so it is no
        // bull's eye.
        if (!vsShot && IsDistanceNotEnough()) {
            score = -1;
            radius = 1;
        } else if (GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift) {
            score = target.HitBalloon(hit) ? BALLOON_SCORE * scene.GetRewardCoinScale() : 0;
            // A balloon that pays takes one off the count.
            balloonCount -= score > 0 ? 1 : 0;
        } else {
            score = Rings(radius);
        }
        GameObject arrow = new GameObject("arrow");
        arrow.transform.SetParent(target.transform);
        arrow.transform.localPosition = new Vector3(hit.x, hit.y, 0);
        arrows.Add(arrow);
        Debug.Log("[arrow] " + (score < 0 ? "falls short" : "lands " + Mathf.RoundToInt(radius * 1000) + " mm from the centre") + ", score " + score);
        // Cleared before Dead, so the player's touch counts in the next turn.
        vsShot = false;
        To(GameState.Dead);
        scene.AddScore(score);
        if (GameVar.gameMode == GameMode.VsOnline) {
            NetManager.Instance().ReportScore(score);
        }
    }

    public void ChangeBowIndex(int index) { bowIndex = index; }
    public void ChangeArrowIndex(int index) { arrowIndex = index; }
    public void SetHasEquipNavigator(bool equip) { navigator = equip; }
    public void SetHasEquipStabilizer(bool equip) { stabilizer = equip; }
    public bool HasEquipNavigator() { return navigator; }
    public bool HasEquipStabilizer() { return stabilizer; }
    public bool IsTargetCenterShoot() { return radius < BULLS_EYE; }
    public void SetBalloonCount(int count) { balloonCount = count; }
    public int GetBalloonCount() { return balloonCount; }

    public bool IsDistanceNotEnough() {
        // A bow reaches one unit past its listed distance: 30 hits a target at z 31, not at 31.5.
        return Var.bowDistance[bowIndex] + 1 < target.transform.position.z;
    }

    // The computer's (or opponent's) arrow: it lands at the target's centre + offset, when the archer is next Idle.
    public void SetVsTarget(bool first, Vector3 offset) {
        vsShot = true;
        vsOffset = offset;
        if (first) {
            // first starts the shot now; otherwise it waits for the controller's Reset.
            Reset();
        }
    }

    // Clears the arrows in the target; the controller starts the next turn Idle.
    public void DestroyArrows() {
        foreach (GameObject arrow in arrows) {
            Destroy(arrow);
        }
        arrows.Clear();
        // Set directly: the controller is not told.
        state = GameState.Idle;
    }

    // A VS online player's chat message shows in that player's bubble (chat0 mine, chat1 the opponent's) for a while.
    public void CheckChat0() { CheckChat(0); }
    public void CheckChat1() { CheckChat(1); }

    void CheckChat(int player) {
        string text = ItemManager.Instance().TakeChat(player);
        UILabel bubble = transform.Find("chat" + player).GetComponent<UILabel>();
        // TakeChat gives null when nothing is new; the bubble then counts down and hides at zero.
        if (text != null) {
            bubble.text = text;
            chatTime[player] = CHAT_TIME;
        }
        chatTime[player] -= Time.deltaTime;
        bubble.gameObject.SetActiveRecursively(chatTime[player] > 0);
    }
}
