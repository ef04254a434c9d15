using UnityEngine;

// The target at the stage's distance (z, in metres), swaying side to side on a moving stage; on reward and gift
// stages its board gives way to balloons, in rows of five.
public class TargetSetPosition : MonoBehaviour {
    public const float BALLOON_RADIUS = 0.15f;
    const float MOVE_RANGE = 0.3f, MOVE_SPEED = 1.5f;

    public float targetPositionZ;

    bool moving;
    int balloonCount;

    // Places the target, or the balloons; returns the balloons' count.
    public int InitPositions() {
        DataLevel level = GameVar.dataLevel;
        if (level == null) {
            return 0;
        }
        targetPositionZ = level.distance;
        transform.position = new Vector3(0, 0, targetPositionZ);
        bool balloons = GameVar.gameMode == GameMode.Reward || GameVar.gameMode == GameMode.Gift;
        balloonCount = balloons ? level.balloonCount : 0;
        moving = !balloons && level.targetType == 1;
        GameObject board = transform.Find("board").gameObject;
        board.SetActiveRecursively(!balloons);
        board.GetComponent<UISprite>().spriteName = "target";
        for (int i = 0; i < balloonCount; i++) {
            Transform balloon = transform.Find("balloon" + i);
            balloon.localPosition = new Vector3((i % 5 - 2) * 0.4f, i < 5 ? 0.2f : -0.2f, 0);
            balloon.gameObject.SetActiveRecursively(true);
            balloon.GetComponent<UISprite>().spriteName = "balloon";
        }
        return balloonCount;
    }

    void Update() {
        if (moving) {
            transform.position = new Vector3(MOVE_RANGE * Mathf.Sin(MOVE_SPEED * Time.time), 0, targetPositionZ);
        }
    }

    // How far the target has moved from its resting place, target units.
    public Vector2 Offset() {
        return new Vector2(transform.position.x, transform.position.y);
    }

    // Pops the balloon at a point (target units from the resting centre), if one is there.
    public bool HitBalloon(Vector2 point) {
        for (int i = 0; i < balloonCount; i++) {
            Transform balloon = transform.Find("balloon" + i);
            if (balloon.gameObject.active && Vector3.Distance(balloon.localPosition, point) < BALLOON_RADIUS) {
                balloon.gameObject.SetActiveRecursively(false);
                return true;
            }
        }
        return false;
    }
}
