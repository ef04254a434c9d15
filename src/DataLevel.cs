public class DataLevel {
    public int mapType;         // 0 normal, 1 reward, 2 gift
    public float distance;      // target distance in metres
    public int targetType;      // 0 still, 1 moving
    public int arrowCount;
    public int arrowCountMax;
    public int scoreTarget;
    public int scoreTargetMax;
    public int target9Count;
    public int target10Count;
    public int missCount;
    public int bullEyeCount;
    public int coinReward;
    public float airSpeedMin;
    public float airSpeedMax;
    public int balloonCount;    // reward/gift stages
}
