/*
 * Runs a cascading slot machine for one player, paying each step through SpinResultsCalcualtor.
 * Each call to spin either deals a fresh board or, when the previous board won, clears the winning
 * cells and refills them. State kept between calls decides which path runs and whether
 * hasFollowUpSpin reports another step: the last board, its line wins, the pending-cascade flag,
 * free spins left and the running sequence win. Only the step that ends a sequence gets the sack
 * win, big-win grade, analytics report, score and level-up check. setPlayer must come before spin,
 * because spin charges and credits that player.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using Vectrosity;
using UnityEngine;

public class CascadingSpinService : ISpinService
{
    protected SymbolsGenerator symbolsGenerator;
    protected IOddsService oddService;
    protected SpinResultsCalcualtor spinResultsCalculator;
    protected FlyingSackGenerator sackGenerator;

    protected MachineSettings machineSettings;
    protected IMachineData machineData;

    private IPlayer _player;
    /// <summary>
    /// Counts fresh main spins; every eighth one (8, 16, ...) repolls odds.
    /// </summary>
    private int spins = 0;
    /// <summary>
    /// Fresh spins since a sack was shown; passed to the sack generator and reset to 0 when a
    /// result displays the sack.
    /// </summary>
    private int spinsSinceSack = 0;
    private int freeSpinsLeft = 0;
    /// <summary>
    /// Sum of wins credited across the current sequence; reset on each fresh spin and written into
    /// the final step's winAmount.
    /// </summary>
    private long currentCascadingWin = 0;
    /// <summary>
    /// The board and line wins of the previous step; a cascade step collapses these, so both must
    /// come from the same step.
    /// </summary>
    private ResultSet lastResultsSet;
    private bool lastSpinHadCascade = false;
    private List<LineWinData> lastLineWins;
    private static int oddServiceCallInterval = 8;

    /// <summary>
    /// Holds the stake actually charged for analytics, bet * lines, or 0 during a free spin.
    /// </summary>
    private int betAmount;

    /// <summary>
    /// Builds the odds service, the symbol generator, a calculator around a CascadingPayTable for
    /// this table type, and the sack generator, all from the settings; this service first polls
    /// odds in setPlayer.
    /// </summary>
    public CascadingSpinService(MachineSettings machineSettings, IMachineData machineData)
    {
        lineNumberScoreFactor = 1;

        this.machineData = machineData;
        this.machineSettings = machineSettings;

        oddService = new OddService(machineSettings.JACKPOT_CONFIGURATION.hasJackpot, machineSettings.MACHINE_TABLE_TYPE, machineSettings.MACHINE_TYPE, machineSettings.IsTallWilds(), machineSettings.ENABLE_STICKY_WILDS, machineSettings.HEIGHT_CONFIGURATION);
        symbolsGenerator = new SymbolsGenerator();
        spinResultsCalculator =
            new SpinResultsCalcualtor(
                new CascadingPayTable(machineSettings),
                machineSettings.LOWEST_BONUS_DENOMINATION,
                machineSettings.BONUS_CONFIGURATION,
                machineSettings.GetMachineTableDimensions(),
                machineSettings.MACHINE_TABLE_TYPE);
        sackGenerator = new FlyingSackGenerator();
    }

    public int lineNumberScoreFactor { get; set; }

    /// <summary>
    /// Replaces the odds service built by the constructor; call it before setPlayer so the initial
    /// poll goes to the new service.
    /// </summary>
    public void setOddsService(IOddsService oddsService)
    {
        oddService = oddsService;
    }

    /// <summary>
    /// Polls once with the machine's full line count; later polls use the lines passed to spin.
    /// </summary>
    public void setPlayer(IPlayer player)
    {
        _player = player;
        oddService.pollOdds(player, (int)machineSettings.NUMBER_OF_LINES);
    }

    /// <summary>
    /// The sack win is rolled on every fresh board when the feature is enabled. A cascade refill
    /// carries the amount of the set it was collapsed from.
    /// </summary>
    public virtual ResultSet getResultSet(int columns, int rows)
    {
        List<OddsData> currentOdds = oddService.getCurrentOdds();
        ResultSet resultSet = new ResultSet(machineSettings.HEIGHT_CONFIGURATION);
        resultSet.setActualAndVisibleSymbols(symbolsGenerator.generate(columns, rows, currentOdds, machineSettings.HEIGHT_CONFIGURATION));
        
        // With the feature off the amount is forced to 0, so the final pass of a sequence is
        // handed 0.
        if (machineSettings.ENABLE_FLYING_SACK)
        {
            resultSet.flyingSackWinAmountBeforeMult = sackGenerator.GenerateSackWin(oddService.getSackOdds(), spinsSinceSack);
        }
        else
        {
            resultSet.flyingSackWinAmountBeforeMult = 0;
        }

        return resultSet;
    }

    /// <summary>
    /// Clears winning cells and drops the survivors to the end of each reel, returning a new board
    /// with -1 in the cleared front slots. Example: reel [3,5,3,7] with wins at rows 1 and 3
    /// becomes [-1,-1,3,3]. The input array is also overwritten, with -1 at every winning cell.
    /// </summary>
    public int[][] collapseResultSet(int[][] resultSet, List<LineWinData> lineWins)
    {
        List<Vector2> winningCoordinates = new List<Vector2>();

        foreach (LineWinData winData in lineWins)
        {
            foreach (Vector2 coordinate in winData.winningSymbols)
            {
                // A cell on several winning lines is marked more than once but, through the
                // Contains check, counted once, so each reel's -1 count equals its cleared cells.
                resultSet[(int)coordinate.x][(int)coordinate.y] = -1;
                if (!winningCoordinates.Contains(coordinate))
                {
                    winningCoordinates.Add(coordinate);
                }
            }
        }

        int[] numberOfWinsInReel = new int[resultSet.Length];
        foreach (Vector2 coordinate in winningCoordinates)
        {
            numberOfWinsInReel[(int)coordinate.x] += 1;
        }

        //To collapse we need to move the values that are '-1' to the front of the array.
        int[][] collapsed_resultSet = new int[resultSet.Length][];

        for (int i = 0; i < collapsed_resultSet.Length; i++)
        {
            collapsed_resultSet[i] = new int[resultSet[i].Length];
        }


        for (int i = 0; i < resultSet.Length; i++)
        {
            // Slots 0 to count-1 get -1, and the survivors follow in their original order starting
            // at index count.
            int insertSteps = numberOfWinsInReel[i];
            //place '-1' in the beginning of the row
            for (int j = 0; j < numberOfWinsInReel[i]; j++)
            {
                collapsed_resultSet[i][j] = -1;
            }

            List<int> item = new List<int>();
            //add everything that isn't destroyed to the list
            for (int j = 0; j < resultSet[i].Length; j++)
            {
                if (resultSet[i][j] != -1)
                {
                    item.Add(resultSet[i][j]);
                }
            }

            int pointer = insertSteps;
            for (int j = 0; j < item.Count; j++)
            {
                collapsed_resultSet[i][pointer] = item[j];
                pointer += 1;
            }

        }
        return collapsed_resultSet;
    }

    /// <summary>
    /// Every public call passes mainSpin true; lastSpinHadCascade, checked inside, decides whether
    /// this deals or cascades.
    /// </summary>
    public ISpinResult spin(int bet, int lines)
    {
        return getCascadingSpinResult(bet, lines, true);
    }

    /// <summary>
    /// True while a cascade step is pending or free spins remain; both spin paths use it to set
    /// isLastInSequence.
    /// </summary>
    public bool hasFollowUpSpin()
    {
        if (freeSpinsLeft > 0 || lastSpinHadCascade)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A pending cascade takes precedence: the next step counts as a scatter free spin only when no
    /// cascade is pending and free spins remain.
    /// </summary>
    public bool isFollowUpSpinScatter()
    {
        if (lastSpinHadCascade)
        {
            return false;
        }
        else if (freeSpinsLeft > 0)
        {
            return true;
        }
        
        return false;
    }

    public int getCurrentFreeSpins()
    {
        return freeSpinsLeft;
    }
    /// <summary>
    /// Handles both paths: a cascade step when the previous step won, otherwise a fresh board. In
    /// either path a step with no line wins ends the sequence, while a step with wins is credited
    /// and flagged so the next call cascades.
    /// </summary>
    private CascadingSpinResult getCascadingSpinResult(int bet, int lines, bool mainSpin)
    {
        //called after cascade
        if (lastSpinHadCascade)
        {
            // Collapses the previous board using its own wins; this also overwrites
            // lastResultsSet.actualSymbols in place.
            int[][] newResultSet = collapseResultSet(lastResultsSet.actualSymbols, lastLineWins);
            int[][] generatedResultSet = symbolsGenerator.generate(newResultSet, oddService.getCurrentOdds()); 

            ResultSet newResult = new ResultSet(machineSettings.HEIGHT_CONFIGURATION);
            newResult.setActualAndVisualBySymbolTypes(generatedResultSet);
            newResult.flyingSackWinAmountBeforeMult = lastResultsSet.flyingSackWinAmountBeforeMult;
            // This first pass is given a sack amount of 0 and only decides whether the refilled
            // board has line wins.
            ISpinResult result = spinResultsCalculator.calculate(newResult, bet, lines, machineData.Jackpot, 0, false);
            CascadingSpinResult cascadingSpinResult = new CascadingSpinResult(result);


            
            if (cascadingSpinResult.lineWinsList.Count == 0)
            {
                lastSpinHadCascade = false;
                // newResult carries the sack amount rolled on the sequence's first board, so the
                // chain's last step pays it.
                result = spinResultsCalculator.calculate(newResult, bet, lines, machineData.Jackpot, newResult.flyingSackWinAmountBeforeMult);
                cascadingSpinResult = new CascadingSpinResult(result);
                _player.addBalance(cascadingSpinResult.winAmount);
                currentCascadingWin += cascadingSpinResult.winAmount;
                // The step's own win is already credited; winAmount is replaced by the sequence
                // total, cast to int.
                cascadingSpinResult.winAmount = (int)currentCascadingWin;

                float betConstant = bet * lines;
                float value = cascadingSpinResult.winAmount / betConstant;
                if (24f <= value)
                {
                    cascadingSpinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
                }
                else if (16f <= value)
                {
                    cascadingSpinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
                }
                else if (8f <= value)
                {
                    cascadingSpinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
                }
                // betAmount is still the value set by the fresh spin that began the sequence, so a
                // sequence started on a free spin reports 0 stake.
                AnalyticsManager.sharedManager().reportEvent("SPIN", Reporter.makeSpinReport(_player, cascadingSpinResult, lines, betAmount, oddService.getOddsId()));
                // Score grows by bet * lines on every finished sequence, free or paid.
                _player.addScore(bet * lines);

                if (LevelComponent.shouldLevelUp(_player))
                {
                    cascadingSpinResult.hasLevelUp = true;
                    cascadingSpinResult.levelUpAmount = LevelComponent.getLevelUpBonus(_player.getLevel());
                }
            } else 
            {
                lastSpinHadCascade = true;
                cascadingSpinResult.hasCascade = true;
                // Intermediate steps carry no big-win grade; it is computed only on the last step.
                cascadingSpinResult.bigWinType = BIG_WIN_TYPE.NONE;
                _player.addBalance(cascadingSpinResult.winAmount);
                currentCascadingWin += cascadingSpinResult.winAmount;
            }

            // Saved for the next call, which collapses exactly these wins.
            lastLineWins = cascadingSpinResult.lineWinsList;

            if (cascadingSpinResult.hasScatter)
            {
                // Free spins from a scatter add to any that remain.
                freeSpinsLeft += cascadingSpinResult.freeSpins;
            }

            if (cascadingSpinResult.shouldDisplayFlyingSack)
            {
                spinsSinceSack = 0;
            }

            if (!hasFollowUpSpin())
            {
                cascadingSpinResult.isLastInSequence = true;
            }
            else
            {
                cascadingSpinResult.isLastInSequence = false;
            }
            cascadingSpinResult.odds_id = oddService.getOddsId();
            // Keeps the refilled board so that a further cascade collapses it.
            lastResultsSet = cascadingSpinResult.resultSet;
            return cascadingSpinResult;
        }

        {
        // Fresh board: the sequence total starts over here, before anything is credited.
        currentCascadingWin = 0;
        if (mainSpin)
        {   
            spins++;
            spinsSinceSack++;

            // Cascade steps return before this counter, so repolling follows fresh main spins
            // only.
            if (spins % oddServiceCallInterval == 0)
            {
                oddService.pollOdds(_player, lines);
            }
        }

        betAmount = bet * lines;

        // A free spin charges nothing and uses up one free spin; otherwise the stake is debited
        // before the board is dealt.
        if (freeSpinsLeft > 0)
        {
            betAmount = 0;
            freeSpinsLeft -= 1;
        }
        else
        {
            _player.addBalance(-bet * lines);
        }

        MachineTableDimensions machineDimensions = machineSettings.GetMachineTableDimensions();

        ResultSet resultSet = getResultSet(machineDimensions.numOfColumns, machineDimensions.numOfRows);
        // As in the cascade path, a first pass with sack 0 decides whether this board ends the
        // sequence.
        ISpinResult spinResult = spinResultsCalculator.calculate(resultSet, bet, lines, machineData.Jackpot, 0, false);

        CascadingSpinResult cascadingSpinResult = new CascadingSpinResult(spinResult);
        if (cascadingSpinResult.lineWinsList.Count == 0)
        {
            lastSpinHadCascade = false;
            // The second pass adds the sack win on the step that ends the sequence.
            spinResult = spinResultsCalculator.calculate(resultSet, bet, lines, machineData.Jackpot, resultSet.flyingSackWinAmountBeforeMult);
            cascadingSpinResult = new CascadingSpinResult(spinResult);
            _player.addBalance(cascadingSpinResult.winAmount);

            currentCascadingWin += cascadingSpinResult.winAmount;            
            cascadingSpinResult.winAmount = (int)currentCascadingWin;
            
            float betConstant = bet * lines;
            float value = cascadingSpinResult.winAmount / betConstant;
            if (24f <= value)
            {
                cascadingSpinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
            } 

            else if (16f <= value)
            {
                cascadingSpinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
            }
            else if (8f <= value)
            {
                cascadingSpinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
            }

            AnalyticsManager.sharedManager().reportEvent("SPIN", Reporter.makeSpinReport(_player, cascadingSpinResult, lines, betAmount, oddService.getOddsId()));
            _player.addScore(bet * lines);
            if (LevelComponent.shouldLevelUp(_player))
            {
                cascadingSpinResult.hasLevelUp = true;
                cascadingSpinResult.levelUpAmount = LevelComponent.getLevelUpBonus(_player.getLevel());
            }
        }
        else
        {
            // A winning fresh board starts a cascade; lastResultsSet is taken from this result,
            // and its flyingSackWinAmountBeforeMult is copied into each refilled board.
            lastSpinHadCascade = true;
            cascadingSpinResult.hasCascade = true;
            cascadingSpinResult.bigWinType = BIG_WIN_TYPE.NONE;
            _player.addBalance(cascadingSpinResult.winAmount);
            currentCascadingWin += cascadingSpinResult.winAmount;
        }

        lastLineWins = cascadingSpinResult.lineWinsList;

        if (cascadingSpinResult.hasScatter)
        {
            freeSpinsLeft += cascadingSpinResult.freeSpins;
        }

        if (cascadingSpinResult.shouldDisplayFlyingSack)
        {
            spinsSinceSack = 0;
        }

        // Checked after scatter free spins are added, so a final step that awards free spins is
        // not marked last.
        if (!hasFollowUpSpin())
        {
            cascadingSpinResult.isLastInSequence = true;
        } else
        {
            cascadingSpinResult.isLastInSequence = false;
        }

        cascadingSpinResult.odds_id = oddService.getOddsId();

        lastResultsSet = cascadingSpinResult.resultSet;

        return cascadingSpinResult;
        }
    }
}
