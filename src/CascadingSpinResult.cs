/*
 * Carries one step of a cascading spin: every field a calculator's ISpinResult reports, with the
 * type fixed to CASCADE and two flags, hasCascade and isLastInSequence, that the spin service sets
 * after construction. CascadingSpinService wraps each calculator result through the copy
 * constructor, then adjusts the win total and flags on the wrapper.
 */
using MelriRia;
using System.Collections.Generic;

public class CascadingSpinResult : ISpinResult
{
    /// <summary>
    /// Sets only the type and the board, so lineWinsList and specialWins stay null and addLineWin
    /// or addSpecialWin throws until those lists are assigned.
    /// </summary>
    public CascadingSpinResult(ResultSet resultSet)
    {
        this.spinResultType = SPIN_RESULT_TYPE.CASCADE;
        this.resultSet = resultSet;
    }

    public CascadingSpinResult(ISpinResult spinResult)
    {
        this.spinResultType = SPIN_RESULT_TYPE.CASCADE;
        this.resultSet = spinResult.resultSet;
        this.winAmount = spinResult.winAmount;
        this.bet = spinResult.bet;
        this.lineWinAmount = spinResult.lineWinAmount;
        this.flyingSackWinAmount = spinResult.flyingSackWinAmount;
        // Both lists are assigned by reference, so addLineWin or addSpecialWin on this object also
        // changes the source result's lists.
        this.lineWinsList = spinResult.lineWinsList;
        this.specialWins = spinResult.specialWins;
        this.odds_id = spinResult.odds_id;
        this.hasSpecailSymbols = spinResult.hasSpecailSymbols;
        this.hasScatter = spinResult.hasScatter;
        this.bigWinType = spinResult.bigWinType;
        this.freeSpins = spinResult.freeSpins;
        this.hasLevelUp = spinResult.hasLevelUp;
        this.levelUpAmount = spinResult.levelUpAmount;
        this.bonusResult = spinResult.bonusResult;
        this.hasBonus = spinResult.hasBonus;
        this.hasJackpot = spinResult.hasJackpot;
        this.jackpotWin = spinResult.jackpotWin;
        this.shouldDisplayFlyingSack = spinResult.shouldDisplayFlyingSack;
    
        // Both sequence flags start false whatever the source held; the service sets them from its
        // own cascade and free-spin state.
        this.hasCascade = false;
        this.isLastInSequence = false;
        this.lowPayoutThreshold = spinResult.lowPayoutThreshold;
        this.highPayoutThreshold = spinResult.highPayoutThreshold;
    }
    
    public SPIN_RESULT_TYPE spinResultType { get; private set; }
    public ResultSet resultSet { get; set; }
    public long winAmount { get; set; }
    public int bet { get; set; }
    public long lineWinAmount { get; set; }
    public long flyingSackWinAmount { get; set; }

    public List<LineWinData> lineWinsList { get; set; }
    public List<LineWinData> specialWins { get; set; }
    public string odds_id { get; set; }
    public bool hasSpecailSymbols { get; set; }
    public bool hasScatter { get; set; }
    public BIG_WIN_TYPE bigWinType { get; set; }
    public int freeSpins { get; set; }
    public bool hasLevelUp { get; set; }
    public int levelUpAmount { get; set; }
    public BonusResult bonusResult { get; set; }
    public bool hasBonus { get; set; }
    public bool hasCascade { get; set; }
    public bool isLastInSequence { get; set; }
    public bool hasJackpot { get; set; }
    public int jackpotWin { get; set; }
    public bool shouldDisplayFlyingSack { get; set; }
    public int lowPayoutThreshold { get; set; }
    public int highPayoutThreshold { get; set; }

    public void addLineWin(LineWinData lineWin)
    {
        lineWinsList.Add(lineWin);
    }

    public void addSpecialWin(LineWinData specialWin)
    {
        specialWins.Add(specialWin);
    }
}
