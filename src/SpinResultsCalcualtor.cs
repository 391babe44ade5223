/*
 * Turns a ResultSet's actual symbol grid into a SpinResult. First, scatter, bonus and jackpot
 * symbols are counted anywhere on the board and paid from the pay table by count. Next, each
 * active payline is walked left to right, with wild substitution, and paid by match length. Then
 * the flying-sack win is added, and the total win is compared with the total bet to choose a
 * big-win tier. Pay-table rows are indexed by symbol value and columns by count minus one.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class SpinResultsCalcualtor
{
	IPayTable _payTable;
	
	BonusScoreGenerator _bonusScoreGenerator;
	
	FixedOptionBonusScoreGenerator _fixedOptionbonusScoreGenerator;
	
	LineDefinitions _lineDefinitions;
	
	/// <summary>
	/// Scatter, bonus and jackpot, processed in this order. Any of them also ends a payline run and
	/// is never paid as a line symbol.
	/// </summary>
	List<OddsData.SYMBOLS> _specialSymbols;
	
	MachineTableDimensions _machineTableDimentions;

	BonusConfiguration _bonusConfiguration;
	
	public SpinResultsCalcualtor (IPayTable paytable, Int32 lowestBonusDenomination, BonusConfiguration bonusConfig, MachineTableDimensions machineDimensions, MachineTableType machineTableType)
	{
		this._payTable = paytable;

		this._bonusConfiguration = bonusConfig;
		
		this._lineDefinitions = new LineDefinitions(machineTableType);
		
		this._specialSymbols = new List<OddsData.SYMBOLS>();
		
		this._specialSymbols.Add(OddsData.SYMBOLS.SCATTER);
		
		this._specialSymbols.Add(OddsData.SYMBOLS.BONUS);
		
		this._specialSymbols.Add(OddsData.SYMBOLS.JACKPOT);
		
		this._bonusScoreGenerator = new BonusScoreGenerator(lowestBonusDenomination);
		
		// The fixed-option generator exists only when this flag is set, and calculate checks the
		// same flag before using it.
		if (bonusConfig.fixedOptionBonus) {
			this._fixedOptionbonusScoreGenerator = new FixedOptionBonusScoreGenerator(bonusConfig.fixedOptionBonusType);
		}
		
		this._machineTableDimentions = machineDimensions;
	}
	
	public SpinResult calculate(ResultSet resultSet, Int32 bet, Int32 numberOfLines, Int64 jackpot, Int32 sackWinAmountBeforeMult)
	{
		return calculate(resultSet, bet, numberOfLines, jackpot, sackWinAmountBeforeMult, true);
	}
	
	/// <summary>
	/// Only actual symbols count toward wins. Visual symbols play no part here.
	/// </summary>
	public SpinResult calculate(ResultSet resultSet, Int32 bet, Int32 numberOfLines, Int64 jackpot, Int32 sackWinAmountBeforeMult, Boolean useSpecialWins)
	{
		SpinResult spinResult = new SpinResult(resultSet);
		spinResult.bet = bet;
		if (useSpecialWins) {
			foreach (OddsData.SYMBOLS symbol in this._specialSymbols) {
				Int32 count = 0;
				List<Vector2> positions = new List<Vector2>();
				for (Int32 i = 0; i < resultSet.actualSymbols.Length; i++) {
					// Only the first reelLengths[i] rows of column i are scanned, so each column
					// must have at least that many entries.
					for (Int32 j = 0; j < this._machineTableDimentions.reelLengths[i]; j++) {
						if (resultSet.actualSymbols[i][j] == (Int32)symbol) {
							count++;
							positions.Add(new Vector2(i, j));
						}
					}
				}
				// The count is capped at the column count, so 7 scatters on 5 columns pay from
				// column index 4, while all 7 positions are still recorded.
				if (this._machineTableDimentions.numOfColumns < count) {
					count = this._machineTableDimentions.numOfColumns;
				}
				if (0 >= count) {
					continue;
				}
				Int32 countIndex = count - 1;
				long payout = this._payTable.tableData[(Int32)symbol][countIndex];
				if (0L >= payout) {
					continue;
				}
				LineWinData lineWinData = new LineWinData(0, positions, payout, symbol);
				spinResult.addSpecialWin(lineWinData);
				spinResult.hasSpecailSymbols = true;
				if (symbol == OddsData.SYMBOLS.SCATTER) {
					spinResult.hasScatter = true;
					// The scatter payout is used as a number of free spins and is not added to
					// winAmount.
					spinResult.freeSpins = (Int32)payout;
				} else if (symbol == OddsData.SYMBOLS.BONUS) {
					BonusResult bonusResult = new BonusResult();
					if (!this._bonusConfiguration.fixedOptionBonus) {
						bonusResult.bonusScore = this._bonusScoreGenerator.GenerateBonusScore();
					} else {
						bonusResult.bonusScore = this._fixedOptionbonusScoreGenerator.GenerateBonusScore();
					}
					// For example, a score of 3, a payout of 2 and a bet of 10 give a bonus win of
					// 60, which is added to the total.
					long bonusWin = bonusResult.bonusScore * payout * bet;
					bonusResult.bonusWin = bonusWin;
					bonusResult.bonusMultiplier = (Int32)payout;
					spinResult.hasBonus = true;
					spinResult.bonusResult = bonusResult;
					spinResult.winAmount += bonusResult.bonusWin;
				} else if (symbol == OddsData.SYMBOLS.JACKPOT) {
					spinResult.hasJackpot = true;
					// Pays half the jackpot per payout unit, truncated, so a jackpot of 1000 with
					// payout 1 gives 500.
					Int32 jackpotWin = (Int32)(jackpot * (payout / 2f));
					spinResult.jackpotWin = jackpotWin;
					spinResult.winAmount += jackpotWin;
				}
			}
		}
		// Assumes numberOfLines does not exceed the number of defined lines; each line lists its
		// (reel, row) positions.
		for (Int32 k = 0; k < numberOfLines; k++) {
			Vector2[] line = this._lineDefinitions.lines[k];
			Int32 lineSymbol = resultSet.actualSymbols[(Int32)line[0].x][(Int32)line[0].y];
			Boolean startsWithWild = (lineSymbol == (Int32)OddsData.SYMBOLS.WILD);
			// Counts matches after the first position, so three in a row gives 2, which is also
			// the pay-table column used.
			Int32 matchCount = 0;
			for (Int32 l = 1; l < this._machineTableDimentions.numOfColumns; l++) {
				Int32 current = resultSet.actualSymbols[(Int32)line[l].x][(Int32)line[l].y];
				Boolean isSame = (current == lineSymbol);
				Boolean isWild = (current == (Int32)OddsData.SYMBOLS.WILD);
				Boolean isSpecial = this._specialSymbols.Contains((OddsData.SYMBOLS)current);
				// A leading wild accepts the first non-wild symbol and adopts it. After that only
				// that symbol or a wild continues the run. For example, W A A W B adopts A at the
				// second position, stops at B and pays A with matchCount 3.
				if (!isWild && !isSame && !startsWithWild || isSpecial) {
					break;
				}
				matchCount++;
				if (!startsWithWild || isWild) {
					continue;
				}
				lineSymbol = current;
				startsWithWild = false;
			}
			// A line made only of wilds keeps lineSymbol at WILD and pays from the wild row.
			if (this._specialSymbols.Contains((OddsData.SYMBOLS)lineSymbol)) {
				continue;
			}
			Int64 lineWin = this._payTable.tableData[lineSymbol][matchCount] * bet;
			if (lineWin == 0L) {
				continue;
			}
			List<Vector2> winPositions = new List<Vector2>();
			// The winning positions are the first position plus matchCount more.
			for (Int32 l = 0; l <= matchCount; l++) {
				winPositions.Add(line[l]);
			}
			LineWinData lineWinData = new LineWinData(k, winPositions, lineWin, (OddsData.SYMBOLS)lineSymbol);
			spinResult.addLineWin(lineWinData);
			spinResult.winAmount += lineWin;
			spinResult.lineWinAmount += lineWin;
		}
		if (sackWinAmountBeforeMult > 0) {
			// The sack amount is scaled by lines and bet in long arithmetic, so 5 with 20 lines
			// and bet 10 gives 1000.
			spinResult.flyingSackWinAmount = (long)sackWinAmountBeforeMult * numberOfLines * bet;
			spinResult.shouldDisplayFlyingSack = true;
		} else {
			spinResult.flyingSackWinAmount = 0L;
			spinResult.shouldDisplayFlyingSack = false;
		}
		spinResult.winAmount += spinResult.flyingSackWinAmount;
		Single totalBet = bet * numberOfLines;
		// With bet 10 and 20 lines the total bet is 200, so a win of 3400 gives ratio 17 and a
		// mega win. Below 8 the tier stays as SpinResult sets it.
		Single winRatio = spinResult.winAmount / totalBet;
		if (24f <= winRatio) {
			spinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
		} else if (16f <= winRatio) {
			spinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
		} else if (8f <= winRatio) {
			spinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
		}
		spinResult.lowPayoutThreshold = this._payTable.lowPayoutThreshold;
		spinResult.highPayoutThreshold = this._payTable.highPayoutThreshold;
		return spinResult;
	}
	
	void _updateConstants()
	{
	}
	
	void _updateTallConstants()
	{
	}
}
