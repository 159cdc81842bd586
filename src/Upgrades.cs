/// <summary>
/// Holds one lazily created instance of the five upgrade tracks and both boosters. Building it
/// reads the saved levels from UserProgress.Instance. getRewardPerSecond multiplies the pens,
/// speed, width and reward values by 10, and each value already includes its booster multiplier. At
/// every level 0 that gives 1 × 1 × 0.5 × 10 × 1 = 5.
/// </summary>
public class Upgrades
{  
    private Upgrades()
    {
    }

    private static Upgrades __instance = null;

    public static Upgrades Instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = new Upgrades();
            }
            return __instance;
        }
    }

    public bool Is2xSpeed = false;

    public PensUpgrade Pens = new PensUpgrade();
    public SpeedUpgrade Speed = new SpeedUpgrade();
    public WidthUpgrade Width = new WidthUpgrade();
    public RewardUpgrade Reward = new RewardUpgrade();
    public SellUpgrade Sell = new SellUpgrade();

    public MoneyBooster MoneyBoost = new MoneyBooster();
    public SpeedBooster SpeedBoost = new SpeedBooster();

    public float getRewardPerSecond()
    {
        return Pens.getCurrentValue() * Speed.getCurrentValue() * Width.getCurrentValue() * 10 * Reward.getCurrentValue();
    }
}
