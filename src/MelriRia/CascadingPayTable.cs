/*
 * Holds the payout table used by the cascading calculator: one row of amounts per symbol, indexed
 * by the symbol's enum value, plus low and high payout thresholds. The constructor picks a fill
 * method from the machine table type, with unmatched types falling back to the 3x5 table, then
 * logs the table via ToString. Every value is fixed at construction, because all setters are
 * private.
 */
namespace MelriRia
{
	public class CascadingPayTable : IPayTable
	{
		/// <summary>
		/// Jagged array: each row's length comes from the array passed for that symbol.
		/// </summary>
		private int[][] table_data;
		private int low_payout_threshold;
		private int high_payout_threshold;

		public CascadingPayTable(MachineSettings machineSettings)
		{
			// Allocated before the switch because each fill method writes rows into it by symbol
			// index.
			this.tableData = new int[OddsData.SYMBOLS_NUM][];
			MachineTableType machineTableType = machineSettings.MACHINE_TABLE_TYPE;
			switch (machineTableType)
			{
			case MachineTableType.TABLE_3X5:	fill3x5PayTable();	break;
			case MachineTableType.TABLE_4X5:	fill4x5PayTable();	break;
			case MachineTableType.TABLE_3X3:	fill3x3PayTable();	break;
			default:	fill3x5PayTable();	break;
			}
			LogManager.sharedManager.Log("PayTable Created: \n" + this.ToString());
		}

		public int[][] tableData
		{
			get {return this.table_data;}
			private set {this.table_data = value;}
		}

		public int lowPayoutThreshold
		{
			get {return this.low_payout_threshold;}
			private set {this.low_payout_threshold = value;}
		}

		public int highPayoutThreshold
		{
			get {return this.high_payout_threshold;}
			private set {this.high_payout_threshold = value;}
		}
        
		/// <summary>
		/// Rows here have three entries, against five in the 3x5 and 4x5 tables, and the thresholds
		/// are 5 and 20, against 50 and 100 there.
		/// </summary>
		private void fill3x3PayTable() 
		{
            setSymbolAmounts(OddsData.SYMBOLS.NORMAL_1, new int[] { 0,  6, 60 });
            setSymbolAmounts(OddsData.SYMBOLS.NORMAL_2, new int[] { 0,  5, 40 });
            setSymbolAmounts(OddsData.SYMBOLS.NORMAL_3, new int[] { 0,  4, 30 });
            setSymbolAmounts(OddsData.SYMBOLS.NORMAL_4, new int[] { 0,  3, 15 });
            setSymbolAmounts(OddsData.SYMBOLS.NORMAL_5, new int[] { 0,  3, 8 });
            setSymbolAmounts(OddsData.SYMBOLS.NORMAL_6, new int[] { 0,  2, 5 });
            setSymbolAmounts(OddsData.SYMBOLS.NORMAL_7, new int[] { 0,  0, 2 });
            setSymbolAmounts(OddsData.SYMBOLS.NORMAL_8, new int[] { 0,  0, 1 });
            setSymbolAmounts(OddsData.SYMBOLS.SCATTER,  new int[] { 0,  0, 5 });
            setSymbolAmounts(OddsData.SYMBOLS.BONUS,    new int[] { 0,  0, 1 });
            setSymbolAmounts(OddsData.SYMBOLS.WILD,     new int[] { 0,  0, 150 });
            setSymbolAmounts(OddsData.SYMBOLS.JACKPOT,  new int[] { 0,  0, 0 });

            this.lowPayoutThreshold = 5;
            this.highPayoutThreshold = 20;
        }

        /// <summary>
        /// The 4x5 table shares its scatter, bonus, wild and jackpot rows and its thresholds with
        /// this one; only the normal-symbol rows differ.
        /// </summary>
        private void fill3x5PayTable() 
		{
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_1, new int[]{0, 3, 30, 200, 800});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_2, new int[]{0, 2, 20, 150, 600});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_3, new int[]{0, 2, 20, 100, 400});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_4, new int[]{0, 0, 10, 70, 200});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_5, new int[]{0, 0, 10, 50, 150});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_6, new int[]{0, 0, 7, 30, 100});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_7, new int[]{0, 0, 5, 20, 60});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_8, new int[]{0, 0, 3, 10, 40});
			setSymbolAmounts(OddsData.SYMBOLS.SCATTER, new int[]{0, 0, 5, 10, 15});
			setSymbolAmounts(OddsData.SYMBOLS.BONUS, new int[]{0, 0, 1, 2, 3});
			setSymbolAmounts(OddsData.SYMBOLS.WILD, new int[]{0, 10, 50, 200, 1000});
			setSymbolAmounts(OddsData.SYMBOLS.JACKPOT, new int[]{0, 0, 0, 1, 2});
			this.lowPayoutThreshold = 50;
			this.highPayoutThreshold = 100;
		}
        
		private void fill4x5PayTable() 
		{
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_1, new int[]{0, 3, 25, 200, 600});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_2, new int[]{0, 2, 20, 150, 400});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_3, new int[]{0, 2, 15, 100, 200});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_4, new int[]{0, 0, 10, 40, 150});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_5, new int[]{0, 0, 7, 25, 120});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_6, new int[]{0, 0, 5, 15, 80});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_7, new int[]{0, 0, 3, 10, 50});
			setSymbolAmounts(OddsData.SYMBOLS.NORMAL_8, new int[]{0, 0, 3, 7, 30});
			setSymbolAmounts(OddsData.SYMBOLS.SCATTER, new int[]{0, 0, 5, 10, 15});
			setSymbolAmounts(OddsData.SYMBOLS.BONUS, new int[]{0, 0, 1, 2, 3});
			setSymbolAmounts(OddsData.SYMBOLS.WILD, new int[]{0, 10, 50, 200, 1000});
			setSymbolAmounts(OddsData.SYMBOLS.JACKPOT, new int[]{0, 0, 0, 1, 2});
			this.lowPayoutThreshold = 50;
			this.highPayoutThreshold = 100;
		}

		/// <summary>
		/// Writes one line per row: the symbol name, a space, then each amount followed by a comma,
		/// for example "NORMAL_1 0,3,30,200,800," for the 3x5 table.
		/// </summary>
		public override string ToString()
		{
			string info = string.Empty;
			for (int i = 0; i < tableData.Length; ++i)
			{
				OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)i;
				info += symbol.ToString() + " ";
				for (int j = 0; j < tableData[i].Length; ++j)
				{
					info += tableData[i][j] + ",";
				}
				info += "\n";
			}
			return info;
		}
        /// <summary>
        /// Copies the values into a new array, so later changes to the passed array do not reach
        /// the table; setting a symbol again replaces its row.
        /// </summary>
        private void setSymbolAmounts(OddsData.SYMBOLS symbol, int[] values)
		{
            int symbol_index = (int)symbol;
            this.tableData[symbol_index] = new int[values.Length];
            for(int i = 0; i < values.Length; ++i) 
			{
                this.tableData[symbol_index][i] = values[i];
            }
        }
    }
}
