/*
 * Produces each spin. It draws a symbol grid from the current odds, optionally adds a flying sack
 * win and sticky wilds, and has the calculator price the result with a cascading pay table. It
 * then settles the player's balance and score, tracks free spins and level-ups, and reports the
 * spin to analytics. setPlayer must run before the first spin, because spins charge and credit
 * that player and setPlayer triggers the first odds poll.
 */
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class SpinService : ISpinService
{
	protected SymbolsGenerator symbolsGenerator;

	protected IOddsService oddService;

	protected SpinResultsCalcualtor spinResultsCalculator;

	protected FlyingSackGenerator sackGenerator;

	private IPlayer player;

	/// <summary>
	/// Multiplier applied to bet × lines when adding score; defaults to 1.
	/// </summary>
	private int _lineNumberScoreFactor = 1; 

	private static int ODDS_POOL_DELAY = 8;

	/// <summary>
	/// Counts actual spins; odds are polled again whenever this count reaches a multiple of
	/// ODDS_POOL_DELAY.
	/// </summary>
	private int spinUntillNextOddsPool;

	/// <summary>
	/// Spins since the flying sack was last shown; passed to the sack generator and reset when a
	/// result displays the sack.
	/// </summary>
	private int accumulatedFlyingSackSpin;

	/// <summary>
	/// Free spins awarded by scatters and not yet played.
	/// </summary>
	private int remainingFreeSpins;

	protected bool processingScatter;

	/// <summary>
	/// Set by each spin before its grid is drawn; it is true on a free spin, so that wilds from the
	/// previous grid stay in place.
	/// </summary>
	public bool stickWilds;

	protected ResultSet lastResult;

	protected MachineSettings machineSettings;

	protected IMachineData machineData;

	public SpinService(MachineSettings machineSettings, IMachineData machineData)
	{
		this.machineSettings = machineSettings;
		this.machineData = machineData;
		oddService = new OddService(machineSettings.JACKPOT_CONFIGURATION.hasJackpot, machineSettings.MACHINE_TABLE_TYPE,
			machineSettings.MACHINE_TYPE, machineSettings.IsTallWilds(), machineSettings.ENABLE_STICKY_WILDS, machineSettings.HEIGHT_CONFIGURATION);
		symbolsGenerator = new SymbolsGenerator();
		spinResultsCalculator = new SpinResultsCalcualtor(new CascadingPayTable(machineSettings), machineSettings.LOWEST_BONUS_DENOMINATION,
			machineSettings.BONUS_CONFIGURATION, machineSettings.GetMachineTableDimensions(), machineSettings.MACHINE_TABLE_TYPE);
		sackGenerator = new FlyingSackGenerator();
	}

	public int lineNumberScoreFactor {
		get {
			return _lineNumberScoreFactor;
		}
		set {
			_lineNumberScoreFactor = value;
		}
	}

	public void setOddsService(IOddsService oddsService)
	{
		oddService = oddsService;
	}

	public void setPlayer(IPlayer player)
	{
		this.player = player;
		oddService.pollOdds(player, (int)machineSettings.NUMBER_OF_LINES);
	}

	public ResultSet getLastResultSet()
	{
		return lastResult;
	}

	/// <summary>
	/// Stores the new grid as lastResult, which the next call reads for sticky wilds and
	/// getLastResultSet returns.
	/// </summary>
	public virtual ResultSet getResultSet(
		int columns,
		int rows)
	{
		List<OddsData> currentOdds = oddService.getCurrentOdds();
		ResultSet set = new ResultSet(machineSettings.HEIGHT_CONFIGURATION);
		set.setActualAndVisibleSymbols(symbolsGenerator.generate(columns, rows, currentOdds, machineSettings.HEIGHT_CONFIGURATION));

		if (machineSettings.ENABLE_FLYING_SACK) {
			
			set.flyingSackWinAmountBeforeMult = sackGenerator.GenerateSackWin(oddService.getSackOdds(), accumulatedFlyingSackSpin);
		}
		else {
			set.flyingSackWinAmountBeforeMult = 0;
		}

		// Each wild cell of the previous grid is copied into the same cell, both the numeric
		// symbol and its item id. This happens only when the machine enables sticky wilds, the
		// current spin is free and a previous grid exists.
		if(machineSettings.ENABLE_STICKY_WILDS)
		{
			if(stickWilds && lastResult != null)
			{
				for(int y = 0; y < lastResult.actualSymbols.GetLength(0); y++)
				{
					for(int x = 0; x < lastResult.actualSymbols[y].Length; x++)
					{
						if(lastResult.actualSymbols[y][x] == (int)OddsData.SYMBOLS.WILD)
						{
							set.actualSymbols[y][x] = (int)OddsData.SYMBOLS.WILD;
							set.actualSymbolsItemIds[y][x] = OddsData.SYMBOLS.WILD.ToString();
						}
					}
				}
			}
		}

		lastResult = set.Clone();
		return set;
	}

	public int getCurrentFreeSpins()
	{
		return remainingFreeSpins;
	}

	public ISpinResult spin(int bet, int lines)
	{
		return generateSpinResult(bet, lines, true);
	}

	public bool hasFollowUpSpin()
	{
		if(remainingFreeSpins > 0)
		{
			return true;
		}
		return false;
	}

	private ISpinResult generateSpinResult(int bet, int lines, bool isActualSpin)
	{
		// Example: a bet of 5 on 20 lines gives 100. On a free spin the reported amount becomes 0
		// and no balance is taken, yet score still grows by bet × lines × lineNumberScoreFactor.
		int betAmount = bet * lines;
		if(isActualSpin)
		{
			spinUntillNextOddsPool++;
			accumulatedFlyingSackSpin++;
			// With ODDS_POOL_DELAY at 8, odds are polled on the 8th, 16th and 24th actual spin,
			// and so on.
			if(spinUntillNextOddsPool % ODDS_POOL_DELAY == 0)
			{
				oddService.pollOdds(player, lines);
			}
		}

		// A free spin is used up before the grid is drawn, so stickWilds is already set when
		// getResultSet runs.
		if(remainingFreeSpins > 0)
		{
			betAmount = 0;
			remainingFreeSpins--;
			stickWilds = true;
		}
		else
		{
			player.addBalance(-bet * lines);
			stickWilds = false;
		}

		MachineTableDimensions dimensions = machineSettings.GetMachineTableDimensions();
		ResultSet resultSet = getResultSet(dimensions.numOfColumns, dimensions.numOfRows); 

		SpinResult result = spinResultsCalculator.calculate(resultSet, bet, lines, machineData.Jackpot,
			resultSet.flyingSackWinAmountBeforeMult);
		result.odds_id = oddService.getOddsId();

		// Free spins won during free spins are added to those remaining.
		if(result.hasScatter)
		{
			remainingFreeSpins += result.freeSpins;
		}

		if (result.shouldDisplayFlyingSack) {
			accumulatedFlyingSackSpin = 0;
		}

		// Winnings are credited even on free spins; level-up is checked after the score update, so
		// this spin's score counts toward it.
		player.addBalance(result.winAmount);
		player.addScore(bet * lines * lineNumberScoreFactor);

		if(LevelComponent.shouldLevelUp(player))
		{
			result.hasLevelUp = true;
			result.levelUpAmount = LevelComponent.getLevelUpBonus(player.getLevel());
		}

		AnalyticsManager.sharedManager().reportEvent(
			"SPIN",
			Reporter.makeSpinReport(
				player,
				result, lines,
				betAmount, result.odds_id));

		return result;
	}

	public bool isFollowUpSpinScatter()
	{
		return true;
	}
}
