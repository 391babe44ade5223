// The host's part, which the Unity engine plays in the game: makes the machine's GameObject from the
// arguments, presses spin, runs frames until the sequence has ended and closes a level-up screen as a
// player would. Everything else it prints is the project's own log.
//   dotnet run --project example -- CASCADE TABLE_3X5 --spins 5 --bet 10 --lines 20 --seed 7
//   flags: --sticky --sack --jackpot POT --tall-wilds --fixed-bonus --no-server
using System;
using System.IO;
using MelriRia;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		MachineType machineType = (MachineType)Enum.Parse(typeof(MachineType), args[0]);
		MachineTableType tableType = (MachineTableType)Enum.Parse(typeof(MachineTableType), args[1]);
		MachineSettings settings = new MachineSettings("EXAMPLE", machineType, tableType);
		MachineData machineData = new MachineData();
		int spins = 5;
		int bet = 10;
		int lines = settings.NUMBER_OF_LINES;
		ServerRequest.serverAddress = new Uri(Path.GetFullPath("stubs/server") + "/").AbsoluteUri;
		for (int i = 2; i < args.Length; i++)
		{
			switch (args[i])
			{
			case "--spins":	spins = int.Parse(args[++i]);	break;
			case "--bet":	bet = int.Parse(args[++i]);	break;
			case "--lines":	lines = int.Parse(args[++i]);	break;
			case "--seed":	UnityEngine.Random.InitState(int.Parse(args[++i]));	break;
			case "--sticky":	settings.ENABLE_STICKY_WILDS = true;	break;
			case "--sack":	settings.ENABLE_FLYING_SACK = true;	break;
			case "--tall-wilds":	settings.HEIGHT_CONFIGURATION.useTallWilds = true;	break;
			case "--fixed-bonus":	settings.BONUS_CONFIGURATION.fixedOptionBonus = true;	break;
			case "--no-server":	ServerRequest.serverAddress = "http://localhost/";	break;
			case "--jackpot":
				settings.JACKPOT_CONFIGURATION.hasJackpot = true;
				machineData.Jackpot = long.Parse(args[++i]);
				break;
			default:
				Console.Error.WriteLine("unknown argument: " + args[i]);
				return 2;
			}
		}

		GameObject machineObject = new GameObject("SlotMachine");
		SlotMachine machine = machineObject.AddComponent<SlotMachine>();
		machine.machineSettings = settings;
		machine.player = new Player(10000);
		machine.machineData = machineData;
		EngineLoop.RunFrame();
		EngineLoop.RunFrame();

		for (int spin = 1; spin <= spins; spin++)
		{
			machine.spin(bet, lines);
			while (machine.isSpinning)
			{
				EngineLoop.RunFrame();
			}
			LevelUpScreen levelUpScreen = UnityEngine.Object.FindObjectOfType<LevelUpScreen>();
			if (levelUpScreen != null)
			{
				levelUpScreen.close();
			}
			Console.WriteLine("== spin " + spin + ": balance " + machine.player.getBalance() + ", level " + machine.player.getLevel());
			ReelSystem reelSystem = machineObject.GetComponent<ReelSystem>();
			if (reelSystem != null)
			{
				printReels(reelSystem);
			}
		}
		return 0;
	}

	static void printReels(ReelSystem reelSystem)
	{
		for (int row = 0; ; row++)
		{
			string text = string.Empty;
			foreach (Reel reel in reelSystem.reelsList)
			{
				text += (row < reel.symbolList.Count ? reel.symbolList[row].gameObject.name : string.Empty).PadRight(10);
			}
			if (text.Trim().Length == 0)
			{
				return;
			}
			Console.WriteLine("   " + text);
		}
	}
}
