using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;

public class OddsTests
{
	static int Weight(OddsData odds, string itemId)
	{
		SymbolOddsData found = odds.odds.Find(symbolOdds => symbolOdds.itemIdentifier == itemId);
		// A -1 means the item id is absent from that reel's weights, which keeps it apart from an
		// entry whose weight is 0.
		return found == null ? -1 : found.probability;
	}

	static OddService NewOddService(MachineTableType table, MachineType type, bool jackpot = true, bool tallWilds = false, bool sticky = false)
	{
		// The same table type feeds both OddService and its HeightConfiguration; jackpot defaults
		// to on.
		return new OddService(jackpot, table, type, tallWilds, sticky, new HeightConfiguration(table));
	}

	/// <summary>Polls the server at this address and runs the frame that brings its reply.</summary>
	static void Poll(OddService oddService, string serverAddress)
	{
		// The address is static, so it carries over to later requests in the same process.
		ServerRequest.serverAddress = serverAddress;
		oddService.pollOdds(new Player(1000), 20);
		EngineLoop.RunFrame();
	}

	/// <summary>
	/// Each row gives a reel and an item id with its expected default weight; -1 means the layout
	/// gives that reel no such entry, as with SCATTER on a 1X3 classic machine. Tall wilds on
	/// 4X4X4X3X2 drop reel 4's WILD from 16 to 0 while reel 0 keeps 8.
	/// </summary>
	[Theory]
	[InlineData(MachineTableType.TABLE_3X5, MachineType.CASCADE, false, false, false, 0, "WILD", 16)]
	[InlineData(MachineTableType.TABLE_3X5, MachineType.CASCADE, false, true, true, 0, "WILD", 13)]
	[InlineData(MachineTableType.TABLE_3X5, MachineType.CASCADE, false, false, true, 2, "JACKPOT", 5)]
	[InlineData(MachineTableType.TABLE_3X3, MachineType.CLASSIC, false, false, false, 4, "SCATTER", 50)]
	[InlineData(MachineTableType.TABLE_1X3, MachineType.CLASSIC, false, false, true, 0, "JACKPOT", 1)]
	[InlineData(MachineTableType.TABLE_1X3, MachineType.CLASSIC, false, false, false, 0, "SCATTER", -1)]
	[InlineData(MachineTableType.TABLE_1X3, MachineType.CASCADE, false, false, false, 0, "SCATTER", 15)]
	[InlineData(MachineTableType.TABLE_4X5, MachineType.CASCADE, false, false, false, 0, "NORMAL_8", 85)]
	[InlineData(MachineTableType.TABLE_4X5, MachineType.CLASSIC, true, false, false, 0, "WILD", 13)]
	[InlineData(MachineTableType.TABLE_4X5, MachineType.CLASSIC, false, false, false, 0, "WILD", 16)]
	[InlineData(MachineTableType.TABLE_4X4X4X3X2, MachineType.CLASSIC, true, false, false, 0, "WILD", 8)]
	[InlineData(MachineTableType.TABLE_4X4X4X3X2, MachineType.CLASSIC, true, false, false, 4, "WILD", 0)]
	[InlineData(MachineTableType.TABLE_4X4X4X3X2, MachineType.CLASSIC, false, false, false, 4, "WILD", 16)]
	[InlineData(MachineTableType.TABLE_3X4X4X4X3, MachineType.CASCADE, false, false, false, 1, "item_01_4X3", 9)]
	[InlineData(MachineTableType.TABLE_3X4X4X4X3, MachineType.CASCADE, false, false, false, 0, "item_01_4X3", -1)]
	public void DefaultOddsFollowTheTableLayout(MachineTableType table, MachineType type, bool tallWilds, bool sticky, bool jackpot, int reel, string itemId, int weight)
	{
		OddService oddService = NewOddService(table, type, jackpot, tallWilds, sticky);

		// Every row of this theory expects five reels of weights, and before any reply the odds id
		// is DEFAULT.
		Assert.Equal(5, oddService.getCurrentOdds().Count);
		Assert.Equal(weight, Weight(oddService.getCurrentOdds()[reel], itemId));
		Assert.Equal("DEFAULT", oddService.getOddsId());
	}

	[Fact]
	public void TheServersReplyReplacesTheOddsTheAddedItemsAndTheSack()
	{
		Support.NewScene(1);
		OddService oddService = NewOddService(MachineTableType.TABLE_3X4X4X4X3, MachineType.CASCADE);

		// The reply in the test server folder is expected to set id SERVER_ODDS_7, NORMAL_1 to 28
		// and JACKPOT to 5 on reel 0, keep item_01_4X3 off reel 0 and at 9 on reel 1, and set the
		// sack to probability 5, interval 5 and wins from 4 to 8.
		Poll(oddService, Support.ServerFolderUrl());

		Assert.Equal("SERVER_ODDS_7", oddService.getOddsId());
		List<OddsData> odds = oddService.getCurrentOdds();
		Assert.Equal(28, Weight(odds[0], "NORMAL_1"));
		Assert.Equal(5, Weight(odds[0], "JACKPOT"));
		Assert.Equal(-1, Weight(odds[0], "item_01_4X3"));
		Assert.Equal(9, Weight(odds[1], "item_01_4X3"));
		FlyingSackData sack = oddService.getSackOdds();
		Assert.Equal(new int[] { 5, 5, 4, 8 }, new int[] { sack.probability, sack.minIntervalBetweenSacks, sack.minWinAmount, sack.maxWinAmount });
	}

	[Fact]
	public void TheServersOddsKeepTheLayoutsRulesAndUnknownItemsAreSkipped()
	{
		Support.NewScene(1);
		OddService oddService = NewOddService(MachineTableType.TABLE_4X4X4X3X2, MachineType.CLASSIC, false);

		Poll(oddService, Support.ServerFolderUrl());

		List<OddsData> odds = oddService.getCurrentOdds();
		// On this layout, WILD is expected at 16 on reel 2 and at 0 on reels 3 and 4, JACKPOT
		// stays 0 with jackpot off, and the added item is skipped.
		Assert.Equal(16, Weight(odds[2], "WILD"));
		Assert.Equal(0, Weight(odds[3], "WILD"));
		Assert.Equal(0, Weight(odds[4], "WILD"));
		Assert.Equal(0, Weight(odds[0], "JACKPOT"));
		Assert.Equal(-1, Weight(odds[1], "item_01_4X3"));
	}

	[Fact]
	public void AReplyWithoutAddedItemsStillReplacesTheOdds()
	{
		Support.NewScene(1);
		OddService oddService = NewOddService(MachineTableType.TABLE_3X4X4X4X3, MachineType.CASCADE);
		string folder = Directory.CreateTempSubdirectory().FullName;
		string reply = File.ReadAllText(new System.Uri(Support.ServerFolderUrl() + "getgameconstants.php").LocalPath);
		// The copied reply has its addedsymbols key renamed, so the odds arrive without any added
		// items.
		File.WriteAllText(Path.Combine(folder, "getgameconstants.php"), reply.Replace("\"addedsymbols\"", "\"unused\""));

		Poll(oddService, new System.Uri(folder + "/").AbsoluteUri);

		Assert.Equal("SERVER_ODDS_7", oddService.getOddsId());
		Assert.Equal(28, Weight(oddService.getCurrentOdds()[0], "NORMAL_1"));
		Assert.Equal(-1, Weight(oddService.getCurrentOdds()[1], "item_01_4X3"));
	}

	[Fact]
	public void AFailedReplyBringsBackTheDefaults()
	{
		Support.NewScene(1);
		OddService oddService = NewOddService(MachineTableType.TABLE_3X4X4X4X3, MachineType.CASCADE);
		Poll(oddService, Support.ServerFolderUrl());
		Assert.Equal("SERVER_ODDS_7", oddService.getOddsId());

		Poll(oddService, Support.ServerFolderUrl() + "missing/");

		Assert.Equal("DEFAULT", oddService.getOddsId());
		Assert.Equal(10, Weight(oddService.getCurrentOdds()[0], "NORMAL_1"));
	}

	[Fact]
	public void TheSackWaitsForItsIntervalThenPaysWithinItsRange()
	{
		Support.NewScene(3);
		FlyingSackGenerator generator = new FlyingSackGenerator();
		FlyingSackData sure = new FlyingSackData();
		sure.probability = 1;
		sure.minIntervalBetweenSacks = 3;

		// Below the interval (2 against 3) nothing is paid. At 3, 200 draws are expected to reach
		// both ends of the default win range.
		Assert.Equal(0, generator.GenerateSackWin(sure, 2));
		List<int> wins = new List<int>();
		for (int i = 0; i < 200; i++)
		{
			wins.Add(generator.GenerateSackWin(sure, 3));
		}
		Assert.Equal(FlyingSackData.DEFAULT_FLYING_SACK_MIN_WIN, wins.Min());
		Assert.Equal(FlyingSackData.DEFAULT_FLYING_SACK_MAX_WIN, wins.Max());

		FlyingSackData rare = new FlyingSackData();
		int sacks = 0;
		for (int i = 0; i < 1200; i++)
		{
			sacks += generator.GenerateSackWin(rare, 40) > 0 ? 1 : 0;
		}
		// Default sack data pays rarely: 1200 calls at 40 are expected to pay between 3 and 25
		// times.
		Assert.InRange(sacks, 3, 25);
	}
}
