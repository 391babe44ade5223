/*
 * Builds random reel grids column by column. Each cell is drawn from that column's weighted odds,
 * with at most one scatter, one bonus and one jackpot per column where limits apply. For
 * multi-cell symbols, the string generator pads the grid with getMaxSymbolHeight rows on top and
 * lets a drawn symbol fill its height × width block, possibly into later columns, then drops the
 * padding. With tall wilds it instead spreads symbols over their height afterwards through
 * expandSymbols. The numeric generate fills the -1 cells of an existing grid under the same
 * per-column limits, and getSymbolByOddsData is the weighted pick both use.
 */
using MelriRia;
using System.Collections.Generic;
using UnityEngine;

public class SymbolsGenerator
{
	/// <summary>
	/// oddsList needs one entry per column. Example: 3 rows and a max height of 2 give 5 working
	/// rows, with rows 0–1 as padding; the result keeps working rows 2–4 as rows 0–2.
	/// </summary>
	public string[][] generate(
		int columns,
		int rows,
		List<OddsData> oddsList,
		HeightConfiguration heightConfiguration)
	{
		// Note that actualRows will be larger for games with symbols that occupy more than one vertical slot.
		int actualRows = rows + heightConfiguration.getMaxSymbolHeight();

		string[][] actualSymbols = new string[columns][];
		for (int column = 0; column < columns; column++)
		{
			actualSymbols[column] = new string[actualRows];
			for (int row = 0; row < actualRows; row++)
			{
				actualSymbols[column][row] = null;
			}
		}
		for (int column = 0; column < columns; column++)
		{
			int bonusSymbolCount = 0;
			int scatterSymbolCount = 0;
			int jackpotSymbolCount = 0;

			// A wide symbol drawn in an earlier column may already fill visible cells of this one,
			// and its special counts here too.
			for (int row = heightConfiguration.getMaxSymbolHeight(); row < actualRows; row++)
			{
				// Only cells whose item id has a dimension entry are counted; empty cells and
				// cells without an entry are skipped.
				SymbolDimensions filled = actualSymbols[column][row] == null ? null : heightConfiguration.getSymbolDimensionByItemId(actualSymbols[column][row]);
				if (filled == null)
				{
					continue;
				}
				if (filled.symbolIdentifier == OddsData.SYMBOLS.SCATTER)
				{
					scatterSymbolCount++;
				}
				else if (filled.symbolIdentifier == OddsData.SYMBOLS.BONUS)
				{
					bonusSymbolCount++;
				}
				else if (filled.symbolIdentifier == OddsData.SYMBOLS.JACKPOT)
				{
					jackpotSymbolCount++;
				}
			}

			OddsData oddsData = oddsList[column];

			//generate rest of symbols
			for (int row = 0; row < actualRows; row++)
			{
				// Symbols are used in order from top to bottom.  Therefore, we skip if it's filled.
				if (actualSymbols[column][row] != null)
				{
					continue;
				}
				// Generate symbol for slot
				bool generateNewSymbol;

				SymbolDimensions symbolDimensions;
				SymbolOddsData symbolOdds = null;
				do
				{
					symbolOdds = getSymbolByOddsData(oddsData);
					symbolDimensions = heightConfiguration.getSymbolDimensionByItemId(symbolOdds.itemIdentifier);
					
					var symbol = symbolOdds.symbolType;
					// Rows above getMaxSymbolHeight are dropped later, so a special symbol drawn
					// there is limited only when it fills down into the visible rows.
					bool shouldLimitSpecial = row >= heightConfiguration.getMaxSymbolHeight() ||
						(!heightConfiguration.useTallWilds && symbolDimensions != null && row + symbolDimensions.height > heightConfiguration.getMaxSymbolHeight());
					if (shouldLimitSpecial)
					{
						if (symbol == OddsData.SYMBOLS.SCATTER)
						{
							// The first scatter in a column is kept, and any later one drawn where
							// limits apply is discarded and drawn again; bonus and jackpot work
							// the same way.
							if (scatterSymbolCount < 1)
							{
								scatterSymbolCount++;
								generateNewSymbol = false;
							}
							else
							{
								generateNewSymbol = true;
							}
						}
						else if (symbol == OddsData.SYMBOLS.BONUS)
						{
							if (bonusSymbolCount < 1)
							{
								bonusSymbolCount++;
								generateNewSymbol = false;
							}
							else
							{
								generateNewSymbol = true;
							}
						}
						else if (symbol == OddsData.SYMBOLS.JACKPOT)
						{
							if (jackpotSymbolCount < 1)
							{
								jackpotSymbolCount++;
								generateNewSymbol = false;
							}
							else
							{
								generateNewSymbol = true;
							}
						}
						else
						{
							generateNewSymbol = false;
						}
					}
					else
					{
						generateNewSymbol = false;
					}
						
					// Each draw overwrites the cell, so the accepted draw is what remains.
					actualSymbols[column][row] = symbolOdds.itemIdentifier;
				} while (generateNewSymbol);

				// Without tall wilds, a symbol with dimensions claims its whole block from this
				// cell down and to the right, filling only cells that are empty and inside the
				// grid. Cells it fills lower in this column are then skipped, and cells in later
				// columns are counted by those columns' pre-scan.
				if (!heightConfiguration.useTallWilds && symbolDimensions != null)
				{
					for(int generatedSymbolHeight = 0; generatedSymbolHeight < symbolDimensions.height; generatedSymbolHeight++)
					{
						for (int generatedSymbolWidth = 0; generatedSymbolWidth < symbolDimensions.width; generatedSymbolWidth++)
						{
							int updatedColumn = generatedSymbolWidth + column;
							int updatedRow = row + generatedSymbolHeight;

							if(
								updatedColumn < columns && updatedRow < actualRows &&
								actualSymbols[updatedColumn][updatedRow] == null )
							{
								actualSymbols[updatedColumn][updatedRow] = symbolOdds.itemIdentifier;
							}
						}
					}
				}
			}
		}

		// Note that actualSymbols might have more rows than originally requested.  As such, we need to take the
		// the symbols we need and clear out the rest.
		string[][] updated = new string[columns][];
		for(int column = 0; column < columns; column++)
		{
			updated[column] = new string[rows];
			for(int row = 0; row < rows; row++)
			{
				updated[column][row] = actualSymbols[column][row + heightConfiguration.getMaxSymbolHeight()];
			}
		}

		if (heightConfiguration.useTallWilds)
		{
			updated = expandSymbols(updated, heightConfiguration);
		}

		return updated;
	}

	/// <summary>
	/// Works in place on each column, from the second-to-last row upward. Rows equal to the one
	/// below are skipped; from the first row that differs, every symbol up to the top is spread
	/// upward over its height, and the column is then done. Example: [A, B, C] with B two tall
	/// becomes [B, B, C]. The last row is never changed, every item met needs a dimension entry,
	/// and the grid needs at least one column.
	/// </summary>
	public string[][] expandSymbols(string[][] generatedSymbols, HeightConfiguration heightConfiguration) {
		int columnCount = generatedSymbols.Length;

		int actualRows = generatedSymbols[0].Length;

		for(int column = 0; column < columnCount; column++)
		{
			for(int row = actualRows - 2 ; row >= 0 ; row--)
			{
				if (generatedSymbols[column][row] == generatedSymbols[column][row + 1])
				{
					continue;
				}

				while(row >= 0)
				{
					string currSymbol = generatedSymbols[column][row];
					for(int symbolHeight = heightConfiguration.getSymbolDimensionByItemId(currSymbol).height;
						symbolHeight > 0 && row >= 0; row--, symbolHeight-- )
					{
						generatedSymbols[column][row] = currSymbol;
					}
				}
			}
		}

		return generatedSymbols;
	}

	/// <summary>
	/// Fills the cells marked -1 in place, keeping existing symbols and counting their scatters,
	/// bonuses and jackpots first, so a column that already has one gets no second.
	/// </summary>
	public int[][] generate(int[][] existingResult, List<OddsData> oddsList)
	{

		for (int i = 0; i < existingResult.Length; i++)
		{
			int bonusSymbolCount = 0;
			int scatterSymbolCount = 0;
			int jackpotSymbolCount = 0;

			OddsData oddsData = oddsList[i];
			for (int j = 0; j < existingResult[i].Length; j++)
			{
				OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)existingResult[i][j];
				if (symbol == OddsData.SYMBOLS.SCATTER)
				{
					scatterSymbolCount++;
				}
				else if (symbol == OddsData.SYMBOLS.BONUS)
				{
					bonusSymbolCount++;
				}
				else if (symbol == OddsData.SYMBOLS.JACKPOT)
				{
					jackpotSymbolCount++;
				}
			}

			for (int j = 0; j < existingResult[i].Length; j++)
			{
				int symbol = existingResult[i][j];
				bool generateNewSymbol;
				if (symbol != -1)
					continue;
				do
				{
					var symbolOdds = getSymbolByOddsData(oddsData);
					if (symbolOdds.symbolType == OddsData.SYMBOLS.SCATTER)
					{
						if (scatterSymbolCount < 1)
						{
							scatterSymbolCount++;
							generateNewSymbol = false;
						}
						else
						{
							generateNewSymbol = true;
						}
					}
					else if (symbolOdds.symbolType == OddsData.SYMBOLS.BONUS)
					{
						if (bonusSymbolCount < 1)
						{
							bonusSymbolCount++;
							generateNewSymbol = false;
						}
						else
						{
							generateNewSymbol = true;
						}
					}
					else if (symbolOdds.symbolType == OddsData.SYMBOLS.JACKPOT)
					{
						if (jackpotSymbolCount < 1)
						{
							jackpotSymbolCount++;
							generateNewSymbol = false;
						}
						else
						{
							generateNewSymbol = true;
						}
					}
					else
					{
						generateNewSymbol = false;
					}
					existingResult[i][j] = (int)symbolOdds.symbolType;
				} while (generateNewSymbol);
			}
		}

		return existingResult;
	}

	/// <summary>
	/// Weighted pick: with weights 5, 3 and 2 the total is 10 and Random.Range(0, 10) gives 0–9, so
	/// 0–4 pick the first entry, 5–7 the second and 8–9 the third. When no entry is reached, as
	/// when all weights are zero, the first entry is returned.
	/// </summary>
	public SymbolOddsData getSymbolByOddsData(OddsData oddsData)
	{
		int totalProbability = 0;
		for (int i = 0; i < oddsData.odds.Count; i++)
		{
			totalProbability += oddsData.odds[i].probability;
		}
		int randomInt = Random.Range(0, totalProbability);
		int tempProbability = 0;
		for (int i = 0; i < oddsData.odds.Count; i++)
		{
			tempProbability += oddsData.odds[i].probability;
			if (randomInt < tempProbability)
			{
				return oddsData.odds[i];
			}
		}
		return oddsData.odds[0];
	}
}
