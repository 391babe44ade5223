/*
 * Xunit checks of board generation: whole boards, single weighted picks, multi-cell items, tall
 * wilds, refills of cleared cells and ResultSet conversions. Each test builds its own
 * SymbolsGenerator and HeightConfiguration from a table type, and each test that draws random
 * symbols first calls Support.NewScene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using Xunit;

public class BoardTests
{
	/// <summary>
	/// Symbol indices are positions in OddsData.SYMBOLS: NORMAL_1 is 0, NORMAL_4 is 3, SCATTER is 8
	/// and WILD is 10. The int boards below use these numbers.
	/// </summary>
	const int N1 = 0, N4 = 3, SCATTER = 8, WILD = 10;

	[Fact]
	public void BoardsDrawKnownItemsWithAtMostOneOfEachSpecialAColumn()
	{
		Support.NewScene(6);
		HeightConfiguration heightConfiguration = new HeightConfiguration(MachineTableType.TABLE_3X5);
		// The weights favour SCATTER, BONUS and JACKPOT 5 to 1 over NORMAL_1, so without the
		// generator's per-column limit a column would often hold two of one special.
		List<OddsData> odds = Support.SameOdds(Support.Odds(OddsData.SYMBOLS.SCATTER, 5, OddsData.SYMBOLS.BONUS, 5, OddsData.SYMBOLS.JACKPOT, 5, OddsData.SYMBOLS.NORMAL_1, 1));
		SymbolsGenerator generator = new SymbolsGenerator();

		// Fifty boards give the one-of-each-special rule many chances to be broken.
		for (int i = 0; i < 50; i++)
		{
			string[][] board = generator.generate(5, 3, odds, heightConfiguration);
			Assert.Equal(5, board.Length);
			foreach (string[] column in board)
			{
				Assert.Equal(3, column.Length);
				// Every drawn id must be one that the height configuration knows.
				Assert.All(column, itemId => Assert.True(heightConfiguration.hasItemID(itemId)));
				Assert.True(column.Count(itemId => itemId == "SCATTER") <= 1);
				Assert.True(column.Count(itemId => itemId == "BONUS") <= 1);
				Assert.True(column.Count(itemId => itemId == "JACKPOT") <= 1);
			}
		}
	}

	[Fact]
	public void APickFollowsTheWeightsAndFallsBackToTheFirstEntry()
	{
		Support.NewScene(1);
		SymbolsGenerator generator = new SymbolsGenerator();
		// Only NORMAL_2 has a nonzero weight, so every pick must land on it.
		OddsData onlySecond = Support.Odds(OddsData.SYMBOLS.NORMAL_1, 0, OddsData.SYMBOLS.NORMAL_2, 5, OddsData.SYMBOLS.NORMAL_3, 0);

		for (int i = 0; i < 50; i++)
		{
			Assert.Equal(OddsData.SYMBOLS.NORMAL_2, generator.getSymbolByOddsData(onlySecond).symbolType);
		}
		// With every weight at zero, the pick is expected to fall back to the first entry,
		// NORMAL_1.
		Assert.Equal(OddsData.SYMBOLS.NORMAL_1, generator.getSymbolByOddsData(Support.Odds(OddsData.SYMBOLS.NORMAL_1, 0, OddsData.SYMBOLS.NORMAL_2, 0)).symbolType);
	}

	[Fact]
	public void AMultiCellItemCoversItsWidthAndHeight()
	{
		Support.NewScene(1);
		HeightConfiguration heightConfiguration = new HeightConfiguration(MachineTableType.TABLE_3X4X4X4X3);
		OddsData bigItem = new OddsData();
		bigItem.setOddsForSymbol(OddsData.SYMBOLS.NORMAL_1, "item_01_4X3", 1);
		List<OddsData> odds = Support.LosingOdds();
		// item_01_4X3 becomes the only entry in reel 0's weights; the other reels keep
		// Support.LosingOdds.
		odds[0] = bigItem;

		// The 4X3 item drawn on reel 0 is expected to fill all four rows of reels 0 to 2, while
		// reel 3 holds only NORMAL_4 from the losing weights.
		string[][] board = new SymbolsGenerator().generate(5, 4, odds, heightConfiguration);

		for (int reel = 0; reel < 3; reel++)
		{
			Assert.All(board[reel], itemId => Assert.Equal("item_01_4X3", itemId));
		}
		Assert.All(board[3], itemId => Assert.Equal("NORMAL_4", itemId));
		Assert.Equal(4, heightConfiguration.getMaxSymbolHeight());
	}

	[Fact]
	public void ATallWildStretchesUpTheReel()
	{
		HeightConfiguration heightConfiguration = new HeightConfiguration(MachineTableType.TABLE_3X5);
		heightConfiguration.useTallWilds = true;

		// With useTallWilds set, the WILD in row 1 is expected to spread into row 0, giving WILD,
		// WILD, NORMAL_2, and the configuration then reports a tallest symbol of 3.
		string[][] board = new SymbolsGenerator().expandSymbols(new string[][] { new string[] { "NORMAL_1", "WILD", "NORMAL_2" } }, heightConfiguration);

		Assert.Equal(new string[] { "WILD", "WILD", "NORMAL_2" }, board[0]);
		Assert.Equal(3, heightConfiguration.getMaxSymbolHeight());
	}

	[Fact]
	public void ARefillFillsOnlyTheClearedCellsAndKeepsOneScatterAColumn()
	{
		Support.NewScene(1);
		List<OddsData> odds = Support.SameOdds(Support.Odds(OddsData.SYMBOLS.SCATTER, 1000, OddsData.SYMBOLS.NORMAL_4, 1));

		// A -1 marks a cleared cell, and the kept SCATTER and N1 must stay in place. Column 0
		// already has a SCATTER, so despite its weight of 1000 both gaps get N4; column 1 may take
		// exactly one SCATTER.
		int[][] board = new SymbolsGenerator().generate(new int[][] { new int[] { SCATTER, -1, -1 }, new int[] { -1, N1, -1 } }, odds);

		Assert.Equal(new int[] { SCATTER, N4, N4 }, board[0]);
		Assert.Equal(N1, board[1][1]);
		Assert.Equal(1, board[1].Count(symbol => symbol == SCATTER));
	}

	[Fact]
	public void AResultSetKnowsItsTypesClonesAndPrintsItsReels()
	{
		ResultSet resultSet = new ResultSet(new HeightConfiguration(MachineTableType.TABLE_3X4X4X4X3));
		resultSet.setActualAndVisibleSymbols(new string[][] { new string[] { "item_01_4X3", "WILD" }, new string[] { "SCATTER", "NORMAL_8" } });
		resultSet.flyingSackWinAmountBeforeMult = 6;

		ResultSet clone = resultSet.Clone();

		// item_01_4X3 is expected to map to symbol 0 and NORMAL_8 to symbol 7, and the clone keeps
		// the sack amount.
		Assert.Equal(new int[][] { new int[] { N1, WILD }, new int[] { SCATTER, 7 } }, clone.actualSymbols);
		Assert.Equal(clone.actualSymbols, clone.visualSymbols);
		Assert.Equal(6, clone.flyingSackWinAmountBeforeMult);
		// ToString prints each reel on its own line, with a comma before each id.
		Assert.Equal(",item_01_4X3,WILD\n,SCATTER,NORMAL_8\n", clone.ToString());

		clone.setActualAndVisualBySymbolTypes(new int[][] { new int[] { N1, WILD } });
		Assert.Equal(new string[] { "NORMAL_1", "WILD" }, clone.visualSymbolsItemIds[0]);

		ResultSet withoutItems = new ResultSet(new HeightConfiguration(MachineTableType.TABLE_3X5));
		// Under TABLE_3X5 the multi-cell id is unknown, and setting it is expected to throw
		// NullReferenceException.
		Assert.Throws<NullReferenceException>(() => withoutItems.setActualSymbols(new string[][] { new string[] { "item_01_4X3" } }));
	}
}
