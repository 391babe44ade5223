using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class SymbolDimensions
	{
		public OddsData.SYMBOLS symbolIdentifier;
		public int height;
		public int width;

		public SymbolDimensions(OddsData.SYMBOLS symbolIdentifier, int height, int width)
		{
			this.symbolIdentifier = symbolIdentifier;
			this.height = height;
			this.width = width;
		}
	}

	/// <summary>
	/// The item ids a machine knows and the cells each covers. Every symbol type is known under its
	/// own name as 1 x 1; with tall wilds the wild is as tall as the reels.
	/// </summary>
	public class HeightConfiguration
	{
		public bool useTallWilds;

		Dictionary<string, SymbolDimensions> _dimensions = new Dictionary<string, SymbolDimensions>();

		int _reelHeight;

		public HeightConfiguration(MachineTableType tableType)
		{
			foreach (OddsData.SYMBOLS symbol in Enum.GetValues(typeof(OddsData.SYMBOLS)))
			{
				_dimensions[getDefaultIdentifierForType(symbol)] = new SymbolDimensions(symbol, 1, 1);
			}
			if (tableType == MachineTableType.TABLE_3X4X4X4X3)
			{
				_dimensions["item_01_4X3"] = new SymbolDimensions(OddsData.SYMBOLS.NORMAL_1, 4, 3);
			}
			_reelHeight = new MachineTableDimensions(tableType).numOfRows;
		}

		/// <summary>
		/// Null for an unknown id.
		/// </summary>
		public SymbolDimensions getSymbolDimensionByItemId(string itemId)
		{
			SymbolDimensions dimensions;
			if (!_dimensions.TryGetValue(itemId, out dimensions))
			{
				return null;
			}
			if (useTallWilds && dimensions.symbolIdentifier == OddsData.SYMBOLS.WILD)
			{
				return new SymbolDimensions(OddsData.SYMBOLS.WILD, _reelHeight, 1);
			}
			return dimensions;
		}

		public bool hasItemID(string itemId)
		{
			return _dimensions.ContainsKey(itemId);
		}

		public string getDefaultIdentifierForType(OddsData.SYMBOLS symbol)
		{
			return symbol.ToString();
		}

		public int getMaxSymbolHeight()
		{
			int maxHeight = 0;
			foreach (string itemId in _dimensions.Keys)
			{
				maxHeight = Math.Max(maxHeight, getSymbolDimensionByItemId(itemId).height);
			}
			return maxHeight;
		}
	}
}
