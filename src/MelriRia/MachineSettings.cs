using System.Collections.Generic;

namespace MelriRia
{
	public class JackpotConfiguration
	{
		public bool hasJackpot;
	}

	public class BonusConfiguration
	{
		public bool fixedOptionBonus;
		public FixedOptionBonusType fixedOptionBonusType;
	}

	/// <summary>
	/// The art is not here: each symbol has one sprite, named after it.
	/// </summary>
	public class SymbolSpritesDefinitions
	{
		public List<string> GetSymbolSpriteNames(OddsData.SYMBOLS symbol)
		{
			return new List<string> { symbol.ToString() };
		}
	}

	/// <summary>
	/// One machine's settings. A new one plays every line of its table with the table's items, and
	/// its features off.
	/// </summary>
	public class MachineSettings
	{
		public string MACHINE_TAG;
		public MachineType MACHINE_TYPE;
		public MachineTableType MACHINE_TABLE_TYPE;
		public int NUMBER_OF_LINES;
		public HeightConfiguration HEIGHT_CONFIGURATION;
		public JackpotConfiguration JACKPOT_CONFIGURATION = new JackpotConfiguration();
		public BonusConfiguration BONUS_CONFIGURATION = new BonusConfiguration();
		public int LOWEST_BONUS_DENOMINATION = 1;
		public bool ENABLE_STICKY_WILDS;
		public bool ENABLE_FLYING_SACK;
		public SymbolSpritesDefinitions SYMBOL_SPRITES_DEFINITIONS = new SymbolSpritesDefinitions();

		public MachineSettings(string machineTag, MachineType machineType, MachineTableType tableType)
		{
			MACHINE_TAG = machineTag;
			MACHINE_TYPE = machineType;
			MACHINE_TABLE_TYPE = tableType;
			HEIGHT_CONFIGURATION = new HeightConfiguration(tableType);
			NUMBER_OF_LINES = new LineDefinitions(tableType).lines.Count;
		}

		public MachineTableDimensions GetMachineTableDimensions()
		{
			return new MachineTableDimensions(MACHINE_TABLE_TYPE);
		}

		public bool IsTallWilds()
		{
			return HEIGHT_CONFIGURATION.useTallWilds;
		}
	}
}
