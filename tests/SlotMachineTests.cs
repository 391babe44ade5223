/*
 * Drives a SlotMachine component through the engine loop and checks the player's balance and level
 * afterwards. NewMachine puts the component on a new GameObject, gives it settings, a player and
 * fresh data, and runs one frame before any spin. The cascade test adds up the stakes and wins
 * from the SPIN lines written to the console and checks the balance against them. The classic test
 * checks that a spin settles without running frames, and that closing the level-up screen pays the
 * bonus.
 */
using System.Text.RegularExpressions;
using MelriRia;
using UnityEngine;
using Xunit;

public class SlotMachineTests
{
	static SlotMachine NewMachine(MachineType type, Player player)
	{
		SlotMachine machine = new GameObject("SlotMachine").AddComponent<SlotMachine>();
		machine.machineSettings = new MachineSettings("TEST", type, MachineTableType.TABLE_3X5);
		machine.player = player;
		machine.machineData = new MachineData();
		// Runs one engine frame before the machine is returned, so every test spins a machine that
		// has already been through a frame.
		EngineLoop.RunFrame();
		return machine;
	}

	[Fact]
	public void ACascadeMachineStartsAndPlaysASequenceForOnePress()
	{
		Support.NewScene(2);
		Player player = new Player(10000);
		SlotMachine machine = NewMachine(MachineType.CASCADE, player);

		string log = Support.CaptureLog(() =>
		{
			machine.spin(10, 20);
			Assert.True(machine.isSpinning);
			// A second press while the sequence is still running must not charge again: below, the
			// charged total stays at one stake of 10 × 20 = 200.
			machine.spin(10, 20);
			Support.RunFramesUntil(() => !machine.isSpinning);
		});

		long charged = 0, won = 0;
		// Each SPIN report logs the total stake as bet=, for example 200 for bet 10 on 20 lines,
		// along with that report's win.
		foreach (Match report in Regex.Matches(log, @"SPIN .*bet=(\d+) lines=20 win=(\d+)"))
		{
			charged += long.Parse(report.Groups[1].Value);
			won += long.Parse(report.Groups[2].Value);
		}
		Assert.Equal(200, charged);
		Assert.True(won > 0, "the seed gives a winning cascade");
		Assert.Contains("line ", log);
		Assert.Equal(10000 - charged + won, player.getBalance());
	}

	[Fact]
	public void AClassicSpinIsSettledAtOnceAndClosingTheLevelUpScreenCreditsItsBonus()
	{
		Support.NewScene(5);
		Player player = new Player(10000);
		// A starting score of 800 means this single spin takes the player to level 2, as asserted
		// below.
		player.addScore(800);
		SlotMachine machine = NewMachine(MachineType.CLASSIC, player);

		machine.spin(10, 20);
		Assert.False(machine.isSpinning);
		long balance = player.getBalance();
		// The balance is read before the screen closes, so the bonus shows up only as the
		// difference made by close().
		Object.FindObjectOfType<LevelUpScreen>().close();

		Assert.Equal(2, player.getLevel());
		Assert.Equal(balance + LevelComponent.getLevelUpBonus(2), player.getBalance());
	}
}
