using System.Collections.Generic;
using MelriRia;

/// <summary>
/// One reel's symbol weights, one entry per item id; a symbol's default item id is its own name.
/// </summary>
public class OddsData
{
	public enum SYMBOLS
	{
		NORMAL_1,
		NORMAL_2,
		NORMAL_3,
		NORMAL_4,
		NORMAL_5,
		NORMAL_6,
		NORMAL_7,
		NORMAL_8,
		SCATTER,
		BONUS,
		WILD,
		JACKPOT
	}

	public const int SYMBOLS_NUM = 12;

	public List<SymbolOddsData> odds = new List<SymbolOddsData>();

	public void setOddForSymbol(SYMBOLS symbol, int probability)
	{
		setOddsForSymbol(symbol, symbol.ToString(), probability);
	}

	/// <summary>
	/// Sets the weight of an item id, replacing the one it had.
	/// </summary>
	public void setOddsForSymbol(SYMBOLS symbol, string itemIdentifier, int probability)
	{
		foreach (SymbolOddsData symbolOdds in odds)
		{
			if (symbolOdds.itemIdentifier == itemIdentifier)
			{
				symbolOdds.symbolType = symbol;
				symbolOdds.probability = probability;
				return;
			}
		}
		odds.Add(new SymbolOddsData(symbol, itemIdentifier, probability));
	}
}
