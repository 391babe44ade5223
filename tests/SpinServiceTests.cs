/*
 * Calls CascadingSpinService and SpinService directly, with no machine and no frames. Each test
 * sets a player and, where it needs fixed boards, a ScriptedOdds, then spins and checks results,
 * balance, score and log. A cascade sequence is driven by calling spin again for as long as the
 * last result has hasCascade. Only the first call is charged, and only the last step carries the
 * chain's total win, tier, sack and level-up. Tier repeats the grading of a win by multiples of
 * the total stake, so the tests can check bigWinType.
 */
using System.Collections.Generic;
using MelriRia;
using Xunit;

public class SpinServiceTests
{
	const int BET = 10;
	const int LINES = 20;

	/// <summary>
	/// Grades against the total stake BET × LINES = 200. For example, a win of 3200 is ratio 16 and
	/// gives MEGA_WIN, while 1599 is ratio 7.995 and gives NONE.
	/// </summary>
	static BIG_WIN_TYPE Tier(long win)
	{
		float ratio = win / (float)(BET * LINES);
		return ratio >= 24 ? BIG_WIN_TYPE.ULTRA_WIN : ratio >= 16 ? BIG_WIN_TYPE.MEGA_WIN : ratio >= 8 ? BIG_WIN_TYPE.BIG_WIN : BIG_WIN_TYPE.NONE;
	}

	[Fact]
	public void ACascadeSequenceChargesOnceCollapsesUntilAStepHasNoWinAndReportsTheChain()
	{
		Support.NewScene(2);
		MachineSettings settings = new MachineSettings("TEST", MachineType.CASCADE, MachineTableType.TABLE_3X5);
		CascadingSpinService service = new CascadingSpinService(settings, new MachineData());
		Player player = new Player(10000);
		service.setPlayer(player);
		List<CascadingSpinResult> steps = new List<CascadingSpinResult>();

		string log = Support.CaptureLog(() =>
		{
			// Keeps spinning while the latest step still cascades, so the last entry is the first
			// step with no cascade.
			do
			{
				steps.Add((CascadingSpinResult)service.spin(BET, LINES));
			} while (steps[steps.Count - 1].hasCascade);
		});

		Assert.True(steps.Count > 2, "the seed gives a chain of cascades");
		long stepWins = 0;
		for (int i = 0; i < steps.Count - 1; i++)
		{
			// Every step before the last must have winning lines, no tier, and must not be marked
			// last in sequence.
			Assert.NotEmpty(steps[i].lineWinsList);
			Assert.Equal(BIG_WIN_TYPE.NONE, steps[i].bigWinType);
			Assert.False(steps[i].isLastInSequence);
			foreach (LineWinData lineWin in steps[i].lineWinsList)
			{
				foreach (UnityEngine.Vector2 cell in lineWin.winningSymbols)
				{
					// Each cell on a winning line is cleared to -1 in that step's actualSymbols,
					// indexed [reel x][row y].
					Assert.Equal(-1, steps[i].resultSet.actualSymbols[(int)cell.x][(int)cell.y]);
				}
			}
			stepWins += steps[i].winAmount;
		}
		CascadingSpinResult last = steps[steps.Count - 1];
		Assert.Empty(last.lineWinsList);
		// The last step counts as the end of the sequence only when no free spins are left.
		Assert.Equal(service.getCurrentFreeSpins() == 0, last.isLastInSequence);
		// The last step reports the total for the whole chain, so it is at least the sum that the
		// earlier steps reported.
		Assert.True(last.winAmount >= stepWins);
		// The stake is taken once for the whole chain, however many steps it had.
		Assert.Equal(10000 - BET * LINES + last.winAmount, player.getBalance());
		Assert.Equal(Tier(last.winAmount), last.bigWinType);
		Assert.Equal(BET * LINES, player.getScore());
		// Only one SPIN report is written for the whole sequence.
		Assert.Single(log.Split("SPIN ")[1..]);
		// The trailing space keeps the win from matching as the prefix of a longer number.
		Assert.Contains("bet=200 lines=20 win=" + last.winAmount + " ", log);
	}

	[Fact]
	public void AScriptedChainEndsWithItsTotalTierSackAndLevelUpOnTheLastStep()
	{
		Support.NewScene(1);
		MachineSettings settings = new MachineSettings("TEST", MachineType.CASCADE, MachineTableType.TABLE_3X5);
		settings.ENABLE_FLYING_SACK = true;
		CascadingSpinService service = new CascadingSpinService(settings, new MachineData());
		// The first board draws NORMAL_1 on all five reels, so every one of the 20 lines pays. The
		// losing odds then repeat for every refill, so the collapsed board pays nothing.
		ScriptedOdds odds = new ScriptedOdds(Support.SameOdds(Support.Odds(OddsData.SYMBOLS.NORMAL_1, 1)), Support.LosingOdds());
		// A probability of 1, no interval and a fixed amount of 5 make the sack pay 5 × LINES ×
		// BET = 1000 on the step where it is shown.
		odds.sack.probability = 1;
		odds.sack.minIntervalBetweenSacks = 0;
		odds.sack.minWinAmount = 5;
		odds.sack.maxWinAmount = 5;
		service.setOddsService(odds);
		Player player = new Player(10000);
		player.addScore(800);
		service.setPlayer(player);

		CascadingSpinResult first = (CascadingSpinResult)service.spin(BET, LINES);
		Assert.True(first.hasCascade && service.hasFollowUpSpin() && !service.isFollowUpSpinScatter());
		// 20 lines × 800 × bet 10 = 160000, which is 800 times the stake, yet the first step gets
		// no tier, level-up or sack; these wait for the last step.
		Assert.Equal(20 * 800 * BET, first.winAmount);
		Assert.Equal(BIG_WIN_TYPE.NONE, first.bigWinType);
		Assert.False(first.hasLevelUp || first.shouldDisplayFlyingSack);

		CascadingSpinResult last = (CascadingSpinResult)service.spin(BET, LINES);
		Assert.False(last.hasCascade || service.hasFollowUpSpin());
		Assert.True(last.isLastInSequence);
		// bet holds the per-line bet of 10, not the 200 total.
		Assert.Equal(BET, last.bet);
		Assert.True(last.shouldDisplayFlyingSack);
		Assert.Equal(5 * LINES * BET, last.flyingSackWinAmount);
		// 160000 + 1000 = 161000, which is 805 times the 200 stake, hence ULTRA_WIN.
		Assert.Equal(first.winAmount + last.flyingSackWinAmount, last.winAmount);
		Assert.Equal(BIG_WIN_TYPE.ULTRA_WIN, last.bigWinType);
		Assert.True(last.hasLevelUp);
		Assert.Equal(LevelComponent.getLevelUpBonus(2), last.levelUpAmount);
		Assert.Equal(10000 - BET * LINES + last.winAmount, player.getBalance());
	}

	[Fact]
	public void CollapsingClearsACellOnTwoWinningLinesOnce()
	{
		CascadingSpinService service = new CascadingSpinService(new MachineSettings("TEST", MachineType.CASCADE, MachineTableType.TABLE_3X5), new MachineData());
		List<UnityEngine.Vector2> first = new List<UnityEngine.Vector2> { new UnityEngine.Vector2(0, 1), new UnityEngine.Vector2(1, 1) };
		List<UnityEngine.Vector2> second = new List<UnityEngine.Vector2> { new UnityEngine.Vector2(0, 1), new UnityEngine.Vector2(0, 2) };
		List<LineWinData> wins = new List<LineWinData>
		{
			new LineWinData(0, first, 10, OddsData.SYMBOLS.NORMAL_1),
			new LineWinData(1, second, 10, OddsData.SYMBOLS.NORMAL_1)
		};

		// Cell (0,1) lies on both lines. Reel 0 loses rows 1 and 2, its surviving 1 drops to the
		// last row, and -1 gaps open above it. Reel 1 loses row 1, so 4 drops onto 6.
		int[][] collapsed = service.collapseResultSet(new int[][] { new int[] { 1, 2, 3 }, new int[] { 4, 5, 6 } }, wins);

		Assert.Equal(new int[] { -1, -1, 1 }, collapsed[0]);
		Assert.Equal(new int[] { -1, 4, 6 }, collapsed[1]);
	}

	[Fact]
	public void ALosingBoardPaysTheFlyingSackAndTheIntervalStartsAgain()
	{
		Support.NewScene(1);
		MachineSettings settings = new MachineSettings("TEST", MachineType.CASCADE, MachineTableType.TABLE_3X5);
		settings.ENABLE_FLYING_SACK = true;
		CascadingSpinService service = new CascadingSpinService(settings, new MachineData());
		ScriptedOdds odds = new ScriptedOdds(Support.LosingOdds());
		odds.sack.probability = 1;
		// With minIntervalBetweenSacks 2, the asserts expect no sack on the first spin, the sack
		// on the second, and none again on the third.
		odds.sack.minIntervalBetweenSacks = 2;
		odds.sack.minWinAmount = 5;
		odds.sack.maxWinAmount = 5;
		service.setOddsService(odds);
		Player player = new Player(10000);
		service.setPlayer(player);

		ISpinResult early = service.spin(BET, LINES);
		ISpinResult sack = service.spin(BET, LINES);
		ISpinResult next = service.spin(BET, LINES);

		Assert.False(early.shouldDisplayFlyingSack);
		Assert.True(sack.shouldDisplayFlyingSack);
		Assert.Equal(5 * LINES * BET, sack.flyingSackWinAmount);
		Assert.False(next.shouldDisplayFlyingSack);
		// Three stakes of 200 are charged and one sack of 1000 is paid: 10000 − 600 + 1000 =
		// 10400.
		Assert.Equal(10000 - 3 * BET * LINES + 5 * LINES * BET, player.getBalance());
	}

	[Fact]
	public void AClassicSpinChargesTheStakeAndCreditsItsWin()
	{
		Support.NewScene(5);
		SpinService service = new SpinService(new MachineSettings("TEST", MachineType.CLASSIC, MachineTableType.TABLE_3X5), new MachineData());
		Player player = new Player(10000);
		service.setPlayer(player);
		ISpinResult result = null;

		string log = Support.CaptureLog(() => result = service.spin(BET, LINES));

		Assert.Equal(10000 - BET * LINES + result.winAmount, player.getBalance());
		Assert.Equal(BET * LINES, player.getScore());
		// With no odds service set, the result carries the odds id "DEFAULT".
		Assert.Equal("DEFAULT", result.odds_id);
		// The log line shows the balance after the spin has been settled, together with the
		// player's level and the total stake.
		Assert.Contains("SPIN balance=" + player.getBalance() + " level=1 bet=200 lines=20 win=" + result.winAmount, log);
	}

	[Fact]
	public void AFreeSpinChargesNothingAndKeepsTheWildsWhereTheyStood()
	{
		Support.NewScene(1);
		MachineSettings settings = new MachineSettings("TEST", MachineType.CLASSIC, MachineTableType.TABLE_3X5);
		settings.ENABLE_STICKY_WILDS = true;
		SpinService service = new SpinService(settings, new MachineData());
		// Reel 0 draws only WILD. Reels 1 to 4 draw SCATTER with weight 1000 against weight 1 for
		// the symbol numbered like the reel, so the paid board is built around wilds and scatters.
		// After that, the losing odds repeat.
		List<OddsData> wildsAndScatters = new List<OddsData> { Support.Odds(OddsData.SYMBOLS.WILD, 1) };
		for (int reel = 1; reel < 5; reel++)
		{
			wildsAndScatters.Add(Support.Odds(OddsData.SYMBOLS.SCATTER, 1000, (OddsData.SYMBOLS)reel, 1));
		}
		service.setOddsService(new ScriptedOdds(wildsAndScatters, Support.LosingOdds()));
		Player player = new Player(10000);
		service.setPlayer(player);

		ISpinResult paid = service.spin(BET, LINES);
		Assert.True(paid.hasScatter);
		Assert.Equal(10, paid.freeSpins);
		Assert.Equal(10, service.getCurrentFreeSpins());
		long balance = player.getBalance();

		ISpinResult free = service.spin(BET, LINES);

		// The free spin charges nothing; the balance changes only by its own win.
		Assert.Equal(balance + free.winAmount, player.getBalance());
		Assert.Equal(9, service.getCurrentFreeSpins());
		Assert.True(service.hasFollowUpSpin());
		// Sticky wilds keep reel 0 as WILD (10) in every row, while reel 1 shows NORMAL_2, which
		// the losing odds draw there.
		Assert.Equal(new int[] { 10, 10, 10 }, free.resultSet.actualSymbols[0]);
		Assert.Equal((int)OddsData.SYMBOLS.NORMAL_2, free.resultSet.actualSymbols[1][0]);
	}
}
