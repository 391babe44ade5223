using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// One column of symbols, top first. Rows go up by yDistanceBetweenSymbols from the bottom slot at
	/// positionToAdd.
	/// </summary>
	public class Reel
	{
		public List<Symbol> symbolList = new List<Symbol>();
		public Vector3 positionToAdd;
		public float yDistanceBetweenSymbols;
	}

	/// <summary>
	/// The machine's reels, one a column with as many symbols as that reel's length, and the grid
	/// they show.
	/// </summary>
	public class ReelSystem : MonoBehaviour
	{
		const float SYMBOL_SIZE = 100f;

		public List<Reel> reelsList = new List<Reel>();

		MachineSettings _machineSettings;

		int[][] _symbols;

		public void createReels(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
			int[] reelLengths = machineSettings.GetMachineTableDimensions().reelLengths;
			for (int reelIndex = 0; reelIndex < reelLengths.Length; reelIndex++)
			{
				Reel reel = new Reel();
				reel.positionToAdd = new Vector3(reelIndex * SYMBOL_SIZE, 0, 0);
				reel.yDistanceBetweenSymbols = SYMBOL_SIZE;
				for (int row = 0; row < reelLengths[reelIndex]; row++)
				{
					reel.symbolList.Add(InstantiateSymbol(machineSettings.MACHINE_TAG));
				}
				reelsList.Add(reel);
			}
			ResetReelsPosition();
		}

		public void loadSymbols(SymbolsArray symbolsArray)
		{
			_symbols = symbolsArray.symbolTypes;
		}

		/// <summary>
		/// Shows the loaded grid's rows of this reel from firstSymbol on.
		/// </summary>
		public void populateStrip(int reelIndex, int firstSymbol)
		{
			List<Symbol> symbolList = reelsList[reelIndex].symbolList;
			for (int row = 0; row < symbolList.Count; row++)
			{
				int symbolIndex = _symbols[reelIndex][firstSymbol + row];
				symbolList[row].setSymbol(symbolIndex,
					_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIndex),
					_machineSettings.HEIGHT_CONFIGURATION);
			}
		}

		public Symbol getSymbol(int reelIndex, int row)
		{
			return reelsList[reelIndex].symbolList[row];
		}

		public Symbol InstantiateSymbol(string tag)
		{
			GameObject symbolObject = (GameObject)Instantiate(ResourceManager.sharedManager.LoadPrefab("Symbol", tag));
			return symbolObject.GetComponent<Symbol>();
		}

		public void DestroySymbol(GameObject symbolObject)
		{
			Destroy(symbolObject);
		}

		public void ResetReelsPosition()
		{
			foreach (Reel reel in reelsList)
			{
				for (int row = 0; row < reel.symbolList.Count; row++)
				{
					int slotsAbove = reel.symbolList.Count - 1 - row;
					reel.symbolList[row].transform.position = reel.positionToAdd + new Vector3(0, reel.yDistanceBetweenSymbols * slotsAbove, 0);
				}
			}
		}
	}
}
