namespace MelriRia
{
	/// <summary>
	/// The weight of one item id; the item stands for a symbol type.
	/// </summary>
	public class SymbolOddsData
	{
		public OddsData.SYMBOLS symbolType;
		public string itemIdentifier;
		public int probability;

		public SymbolOddsData(OddsData.SYMBOLS symbolType, string itemIdentifier, int probability)
		{
			this.symbolType = symbolType;
			this.itemIdentifier = itemIdentifier;
			this.probability = probability;
		}
	}
}
