/*
 * Holds one spin's board in two forms, actual and visual, each stored as a SymbolsArray. A
 * SymbolsArray keeps the item-id grid and a symbol-type grid derived from it through the shared
 * HeightConfiguration. The setters build a new SymbolsArray from identifiers, or first turn symbol
 * types into default identifiers. The grid properties then read either form. A symbol strip and a
 * flying-sack amount travel with the board.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class ResultSet
	{
		
		HeightConfiguration _symbolsConfiguration;

		SymbolsArray _actualSymbolsArray;
		
		SymbolsArray _visualSymbolsArray;
		
		string[][] _symbolStrip;
		
		/// <summary>
		/// Sack win before it is multiplied by lines and bet; it starts at 0 and Clone copies it.
		/// </summary>
		int _flyingSackWinAmountBeforeMult;
		
		public SymbolsArray actualSymbolsArray
		{
			get { return this._actualSymbolsArray; } 
			private set { this._actualSymbolsArray = value; }
		}
		
		/// <summary>
		/// Reading this or any other grid property before the matching setter has run dereferences
		/// a null array, so a setter must be called first.
		/// </summary>
		public int[][] actualSymbols
		{
			get { return actualSymbolsArray.symbolTypes; }
		}
		
		public string[][] actualSymbolsItemIds
		{
			get { return actualSymbolsArray.identifiers; }
		}
		
		public SymbolsArray visualSymbolsArray
		{ 
			get { return this._visualSymbolsArray; } 
			private set { this._visualSymbolsArray = value; }
		}
		
		public int[][] visualSymbols 
		{
			get { return visualSymbolsArray.symbolTypes; }
		}
		
		public string[][] visualSymbolsItemIds 
		{
			get { return visualSymbolsArray.identifiers; }
		}
		
		public string[][] symbolStrip
		{ 
			get { return this._symbolStrip; } 
			private set { this._symbolStrip = value; } 
		}	
		
		public int flyingSackWinAmountBeforeMult 
		{
			get { return this._flyingSackWinAmountBeforeMult; }
			set { this._flyingSackWinAmountBeforeMult = value; }
		}
		
		public ResultSet (HeightConfiguration symbolsConfiguration)
		{
			_symbolsConfiguration = symbolsConfiguration;
			
			flyingSackWinAmountBeforeMult = 0;
		}
		
		public void setSymbolStrip(string[][] symbolStrip)
		{
			this.symbolStrip = symbolStrip;
		}
		
		public void setActualSymbols(string[][] symbols)
		{
			actualSymbolsArray = new SymbolsArray(symbols, _symbolsConfiguration);
		}
		
		public void setVisualSymbols(string[][] symbols)
		{
			visualSymbolsArray = new SymbolsArray(symbols, _symbolsConfiguration);
		}
		
		/// <summary>
		/// Builds two separate SymbolsArray objects that hold the same identifier rows, so their
		/// type grids match.
		/// </summary>
		public void setActualAndVisibleSymbols(string[][] symbols)
		{
			setActualSymbols(symbols);
			setVisualSymbols(symbols);
		}
		
		/// <summary>
		/// Maps each type to the configuration's default identifier and builds both arrays from
		/// that one grid. SymbolsArray then looks each id up again, so a row [t, t] becomes two
		/// equal default ids whose types are read back through their dimension.
		/// </summary>
		public void setActualAndVisualBySymbolTypes(int[][] symbols)
		{
			string[][] array = new string[symbols.Length][];
			for (int i = 0; i < symbols.Length; i++) {
				array[i] = new string[symbols[i].Length];
				for (int j = 0; j < symbols[i].Length; j++) {
					array[i][j] = _symbolsConfiguration.getDefaultIdentifierForType((OddsData.SYMBOLS)symbols[i][j]);
				}
			}
			setActualSymbols(array);
			setVisualSymbols(array);
		}
		
		int[][] _makeUniqueArray(int[][] array)
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			for (int i = 0; i < array.Length; i++) {
				System.Collections.ArrayList uniqueSet = new System.Collections.ArrayList();
				for (int j = 0; j < array[i].Length; j++) {
					uniqueSet.Add(array[i][j]);
				}
				arrayList.Add(uniqueSet.ToArray(typeof(int)));
			}
			return (int[][])arrayList.ToArray(typeof(int[]));
		}
		
		/// <summary>
		/// Copies the sack amount and rebuilds both arrays from this instance's identifier grids.
		/// Those grids are shared rather than copied, and the symbol strip is not carried over.
		/// </summary>
		public ResultSet Clone()
		{
			ResultSet resultSet = new ResultSet(_symbolsConfiguration);
			resultSet.flyingSackWinAmountBeforeMult = this.flyingSackWinAmountBeforeMult;
			resultSet.setActualSymbols(this.actualSymbolsItemIds);
			resultSet.setVisualSymbols(this.visualSymbolsItemIds);
			return resultSet;
		}
		
		/// <summary>
		/// Writes only the actual identifiers, each preceded by a comma, with a newline after each
		/// reel row, so a row of ids a and b gives ",a,b" plus a newline.
		/// </summary>
		public override string ToString()
		{
			String str = string.Empty;
			for (int i = 0; i < actualSymbolsItemIds.Length; i++) {
				for (int j = 0; j < actualSymbolsItemIds[i].Length; j++) {
					str = str + "," + actualSymbolsItemIds[i][j];
				}
				str += "\n";
			}
			return str;
		}
	}
	
	
	public class SymbolsArray 
	{
		string[][] _identifiers;
		
		int[][] _symbolTypes;
		
		public string[][] identifiers {
			get {
				return this._identifiers;
			}
			private set {
				this._identifiers = value;
			}
		}
		
		public int[][] symbolTypes {
			get {
				return this._symbolTypes;
			}
			private set {
				this._symbolTypes = value;
			}
		}
		
		/// <summary>
		/// Keeps the identifier grid by reference and builds a type grid of the same shape by
		/// looking up each id's dimension and taking its symbolIdentifier.
		/// </summary>
		public SymbolsArray(string[][] identifiers, HeightConfiguration symbolConfiguration)
		{
			this.identifiers = identifiers;
			
			this.symbolTypes = new int[identifiers.Length][];
			
			for (int i = 0; i < identifiers.Length; i++) {
				this.symbolTypes[i] = new int[identifiers[i].Length];
				for (int j = 0; j < identifiers[i].Length; j++) {
					
					var dimension = symbolConfiguration.getSymbolDimensionByItemId(identifiers[i][j]);
					
					if (dimension == null) {
						
						// An id the configuration does not know is logged together with its value.
						LogManager.sharedManager.LogError("could not find dimension for:"+identifiers[i][j]);
					}
					
					this.symbolTypes[i][j] = (int)dimension.symbolIdentifier;
				}
			}
		}
	}
}
