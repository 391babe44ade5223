using System;
using System.Collections.Generic;
using System.IO;
using MelriRia;
using UnityEngine;
using Xunit;

// The engine stand-in keeps the scene, the clock and the random generator in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Support
{
	/// <summary>A fresh scene and random generator; the game server is not reachable.</summary>
	public static void NewScene(int seed)
	{
		EngineLoop.Reset();
		UnityEngine.Random.InitState(seed);
		ServerRequest.serverAddress = "http://localhost/";
	}

	/// <summary>The game server stand-in in stubs/server/, as a file:// URL.</summary>
	public static string ServerFolderUrl()
	{
		DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", "server")))
		{
			folder = folder.Parent;
		}
		return new Uri(Path.Combine(folder.FullName, "stubs", "server") + "/").AbsoluteUri;
	}

	/// <summary>What the project writes to the log while the action runs.</summary>
	public static string CaptureLog(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	public static void RunFramesUntil(Func<bool> done)
	{
		for (int frame = 0; !done(); frame++)
		{
			Assert.True(frame < 10000, "still running after 10000 frames");
			EngineLoop.RunFrame();
		}
	}

	public static OddsData Odds(params object[] symbolsAndWeights)
	{
		OddsData odds = new OddsData();
		for (int i = 0; i < symbolsAndWeights.Length; i += 2)
		{
			odds.setOddForSymbol((OddsData.SYMBOLS)symbolsAndWeights[i], (int)symbolsAndWeights[i + 1]);
		}
		return odds;
	}

	/// <summary>Reel i draws only NORMAL_(i+1), so no two reels match and no line pays.</summary>
	public static List<OddsData> LosingOdds()
	{
		List<OddsData> odds = new List<OddsData>();
		for (int reel = 0; reel < 5; reel++)
		{
			odds.Add(Odds((OddsData.SYMBOLS)reel, 1));
		}
		return odds;
	}

	public static List<OddsData> SameOdds(OddsData reelOdds)
	{
		return new List<OddsData> { reelOdds, reelOdds, reelOdds, reelOdds, reelOdds };
	}

	/// <summary>A result set from symbol types, [reel][row].</summary>
	public static ResultSet Board(HeightConfiguration heightConfiguration, params int[][] reels)
	{
		ResultSet resultSet = new ResultSet(heightConfiguration);
		resultSet.setActualAndVisualBySymbolTypes(reels);
		return resultSet;
	}
}

/// <summary>Odds that a test scripts: each board drawn takes the next list, the last one repeats.</summary>
class ScriptedOdds : IOddsService
{
	readonly Queue<List<OddsData>> _odds;
	List<OddsData> _current;

	public ScriptedOdds(params List<OddsData>[] odds)
	{
		_odds = new Queue<List<OddsData>>(odds);
	}

	public FlyingSackData sack = new FlyingSackData();

	public void pollOdds(IPlayer player, int lines)
	{
	}

	public string getOddsId()
	{
		return "SCRIPTED";
	}

	public List<OddsData> getCurrentOdds()
	{
		if (_odds.Count > 0)
		{
			_current = _odds.Dequeue();
		}
		return _current;
	}

	public FlyingSackData getSackOdds()
	{
		return sack;
	}
}
