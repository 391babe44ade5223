/// <summary>
/// Holds tuning values for the flying sack: probability, minimum interval between sacks, and
/// minimum and maximum win. The default constructor fills them from private readonly fields (120,
/// 40) and the public static defaults (4, 8). The copy constructor copies all four values from
/// another instance.
/// </summary>
public class FlyingSackData
{
    private readonly int theoreticalPeriodInSpins = 120;
    private readonly int theoreticalIntervalBetweenSacks = 40;

    public static readonly int DEFAULT_FLYING_SACK_MIN_WIN = 4;
    public static readonly int DEFAULT_FLYING_SACK_MAX_WIN = 8;

    public int probability { get; set; }
    public int minIntervalBetweenSacks { get; set; }
    public int minWinAmount { get; set; }
    public int maxWinAmount { get; set; }

    public FlyingSackData()
    {
        this.probability = this.theoreticalPeriodInSpins;
        this.minIntervalBetweenSacks = this.theoreticalIntervalBetweenSacks;
        this.maxWinAmount = DEFAULT_FLYING_SACK_MAX_WIN;
        this.minWinAmount = DEFAULT_FLYING_SACK_MIN_WIN;
    }

    public FlyingSackData(FlyingSackData other)
    {
        this.probability = other.probability;
        this.minIntervalBetweenSacks = other.minIntervalBetweenSacks;
        this.minWinAmount = other.minWinAmount;
        this.maxWinAmount = other.maxWinAmount;
    }
}
