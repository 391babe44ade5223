/*
 * Checks SpinResultsCalcualtor and CascadingPayTable on hand-built 3x5 boards. Calculator joins a
 * calculator to the pay table for the classic settings. Line places a row on the first payline,
 * between filler rows. The tests cover payouts for scatter, bonus and jackpot symbols together
 * with the sack amount, the counting of specials, wild substitution along a line, grading a win by
 * multiples of the stake, and the pay table chosen for each layout.
 */
using MelriRia;
using Xunit;

public class WinCalculationTests
{
	/// <summary>
	/// Symbol type values as the boards use them. N8 is the filler that Line puts above and below
	/// the payline.
	/// </summary>
	const int N1 = 0, N2 = 1, N3 = 2, N4 = 3, N5 = 4, N8 = 7, SCATTER = 8, BONUS = 9, WILD = 10, JACKPOT = 11;

	static MachineSettings settings = new MachineSettings("TEST", MachineType.CLASSIC, MachineTableType.TABLE_3X5);

	static SpinResultsCalcualtor Calculator(BonusConfiguration bonus)
	{
		return new SpinResultsCalcualtor(new CascadingPayTable(settings), 1, bonus, settings.GetMachineTableDimensions(), MachineTableType.TABLE_3X5);
	}

	/// <summary>Row 1 is the first payline; rows 0 and 2 are filled with the given reels' symbols.</summary>
	static ResultSet Line(params int[] row)
	{
		int[][] reels = new int[5][];
		for (int reel = 0; reel < 5; reel++)
		{
			reels[reel] = new int[] { N8, row[reel], N8 };
		}
		return Support.Board(settings.HEIGHT_CONFIGURATION, reels);
	}

	[Fact]
	public void SpecialSymbolsPayFreeSpinsBonusAndAJackpotShareWithTheSack()
	{
		Support.NewScene(4);
		ResultSet board = Support.Board(settings.HEIGHT_CONFIGURATION,
			new int[] { SCATTER, N1, JACKPOT }, new int[] { SCATTER, N2, JACKPOT }, new int[] { SCATTER, N3, JACKPOT },
			new int[] { BONUS, N4, JACKPOT }, new int[] { BONUS, N5, BONUS });

		// The top row holds three scatters and two bonus symbols, and the bottom row holds four
		// jackpots. With bet 10, the asserts expect a sack amount of 5 to pay 50 and the argument
		// 1000 to give a jackpot win of 500.
		SpinResult result = Calculator(new BonusConfiguration()).calculate(board, 10, 1, 1000, 5);

		Assert.True(result.hasScatter && result.hasBonus && result.hasJackpot && result.hasSpecailSymbols);
		Assert.Equal(5, result.freeSpins);
		Assert.Equal(1, result.bonusResult.bonusMultiplier);
		Assert.InRange(result.bonusResult.bonusScore, 1, 10);
		// The bonus pays its drawn score times the bet of 10.
		Assert.Equal(result.bonusResult.bonusScore * 10, result.bonusResult.bonusWin);
		Assert.Equal(500, result.jackpotWin);
		Assert.Equal(50, result.flyingSackWinAmount);
		// No line pays, so the total is bonus + 500 + 50, and even the smallest total of 560 is
		// graded ULTRA_WIN.
		Assert.Equal(result.bonusResult.bonusWin + 500 + 50, result.winAmount);
		Assert.Equal(3, result.specialWins.Count);
		Assert.Empty(result.lineWinsList);
		Assert.Equal(BIG_WIN_TYPE.ULTRA_WIN, result.bigWinType);
		Assert.Equal(50, result.lowPayoutThreshold);

		BonusConfiguration fixedOptions = new BonusConfiguration();
		fixedOptions.fixedOptionBonus = true;
		fixedOptions.fixedOptionBonusType = FixedOptionBonusType.FIVE_TEN_TWENTY;
		// The draw is random, so repeating it twenty times checks that the fixed options give only
		// 5, 10 or 20.
		for (int i = 0; i < 20; i++)
		{
			Assert.Contains(Calculator(fixedOptions).calculate(board, 10, 1, 1000, 0).bonusResult.bonusScore, new int[] { 5, 10, 20 });
		}
	}

	[Fact]
	public void SpecialsAreCountedUpToTheNumberOfReels()
	{
		// Seven scatters sit on the first three reels. The asserts expect 15 free spins, all seven
		// cells listed in the first special win, and nothing paid.
		ResultSet board = Support.Board(settings.HEIGHT_CONFIGURATION,
			new int[] { SCATTER, SCATTER, SCATTER }, new int[] { SCATTER, SCATTER, N1 }, new int[] { SCATTER, SCATTER, N2 },
			new int[] { N3, N4, N5 }, new int[] { N3, N4, N5 });

		SpinResult result = Calculator(new BonusConfiguration()).calculate(board, 10, 1, 0, 0);

		Assert.Equal(15, result.freeSpins);
		Assert.Equal(7, result.specialWins[0].winningSymbols.Count);
		Assert.Equal(0, result.winAmount);
	}

	[Fact]
	public void WildsTakeTheFirstSymbolTheyMeetAndALoneWildLinePaysAsWilds()
	{
		SpinResultsCalcualtor calculator = Calculator(new BonusConfiguration());

		// Five wilds pay as WILD, 10000. Two leading wilds take N3 and make four of a kind for
		// 1000. In N2, WILD, SCATTER the scatter ends the run after two cells, paying 20.
		SpinResult wilds = calculator.calculate(Line(WILD, WILD, WILD, WILD, WILD), 10, 1, 0, 0);
		SpinResult leading = calculator.calculate(Line(WILD, WILD, N3, N3, N8), 10, 1, 0, 0);
		SpinResult broken = calculator.calculate(Line(N2, WILD, SCATTER, N2, N2), 10, 1, 0, 0);

		Assert.Equal(10000, wilds.winAmount);
		Assert.Equal(OddsData.SYMBOLS.WILD, wilds.lineWinsList[0].symbol);
		Assert.Equal(5, wilds.lineWinsList[0].winningSymbols.Count);
		Assert.Equal(1000, leading.lineWinAmount);
		Assert.Equal(OddsData.SYMBOLS.NORMAL_3, leading.lineWinsList[0].symbol);
		Assert.Equal(4, leading.lineWinsList[0].winningSymbols.Count);
		Assert.Equal(20, broken.winAmount);
		Assert.Equal(2, broken.lineWinsList[0].winningSymbols.Count);
	}

	[Theory]
	[InlineData(7, BIG_WIN_TYPE.NONE)]
	[InlineData(8, BIG_WIN_TYPE.BIG_WIN)]
	[InlineData(16, BIG_WIN_TYPE.MEGA_WIN)]
	[InlineData(24, BIG_WIN_TYPE.ULTRA_WIN)]
	public void TheWinIsGradedByMultiplesOfTheStake(int sack, BIG_WIN_TYPE grade)
	{
		// The row N1..N5 has no line win, so the only win is the sack, sack × 10. A sack of 8
		// gives 80, eight times the bet, which is the first value graded BIG_WIN; 7 gives 70 and
		// stays NONE.
		SpinResult result = Calculator(new BonusConfiguration()).calculate(Line(N1, N2, N3, N4, N5), 10, 1, 0, sack);

		Assert.Equal(sack * 10, result.winAmount);
		Assert.Equal(grade, result.bigWinType);
	}

	[Fact]
	public void PayTablesFollowTheLayout()
	{
		CascadingPayTable threeByThree = new CascadingPayTable(new MachineSettings("TEST", MachineType.CLASSIC, MachineTableType.TABLE_3X3));
		CascadingPayTable fourByFive = new CascadingPayTable(new MachineSettings("TEST", MachineType.CASCADE, MachineTableType.TABLE_4X5));
		CascadingPayTable other = new CascadingPayTable(new MachineSettings("TEST", MachineType.CASCADE, MachineTableType.TABLE_3X4X4X4X3));

		// The 3x3 table has three entries per symbol, and a wild pays only for all three. The 4x5
		// and 3-4-4-4-3 tables differ in how N1 pays and in their payout thresholds.
		Assert.Equal(new int[] { 0, 0, 150 }, threeByThree.tableData[WILD]);
		Assert.Equal(new int[] { 5, 20 }, new int[] { threeByThree.lowPayoutThreshold, threeByThree.highPayoutThreshold });
		Assert.Equal(new int[] { 0, 3, 25, 200, 600 }, fourByFive.tableData[N1]);
		Assert.Equal(new int[] { 0, 3, 30, 200, 800 }, other.tableData[N1]);
		Assert.Equal(new int[] { 50, 100 }, new int[] { other.lowPayoutThreshold, other.highPayoutThreshold });
		Assert.All(other.tableData, row => Assert.Equal(5, row.Length));
	}
}
