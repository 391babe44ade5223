/*
 * Supplies per-reel symbol odds, flying-sack settings and an odds id to the game. The constructor
 * fills built-in tables chosen by table type, machine type and the tall-wild and sticky flags.
 * pollOdds asks the server for its constants, and _onPollOddsCompleted replaces the tables, the
 * sack data and the id with the reply. If handling the reply throws, it falls back to the built-in
 * tables. Callers read the current state through the getters, which return the stored objects
 * themselves.
 */
using System;
using System.Collections.Generic;
using MelriRia;

public class OddService : IOddsService
{
	
	/// <summary>
	/// Id reported while built-in tables are in use; a server reply carrying odds_id replaces it.
	/// </summary>
	private readonly String DEFAULT_ID = "DEFAULT";
	
	FlyingSackData _flyingSackData;
	
	SpinSettings _spinSettings;
	
	List<OddsData> _odds;
	
	string _oddsId;
	
	bool _withJackpot;
	
	MachineTableType _machineTableType;
	
	MachineType _machineType;
	
	HeightConfiguration _heightConfiguration;
	
	bool _isTallWilds;

	bool _isSticky;
	
	public OddService (bool hasJackpot, MachineTableType tableType, MachineType machineType, bool isTallWilds, bool  isSticky, HeightConfiguration heightConfiguration)
	{
		_withJackpot = hasJackpot;
		
		_machineTableType = tableType;
		
		_machineType = machineType;

		_isTallWilds = isTallWilds;

		_isSticky = isSticky;

		_heightConfiguration = heightConfiguration;

		loadDefaultOdds();
		
		_flyingSackData = new FlyingSackData();
		
	}
	
	/// <summary>
	/// Rebuilds _odds as a new list, so a list obtained earlier from getCurrentOdds keeps its old
	/// entries. Every builder called here adds exactly five reel entries, whatever the table shape.
	/// </summary>
	public void loadDefaultOdds()
	{
		_odds = new List<OddsData>();
		
		// The default label sits mid-switch, but C# matches cases by value, so any table type not
		// listed here uses the plain 3x5 tables.
		switch (this._machineTableType) {
			case MachineTableType.TABLE_3X5:{
				// On a 3x5 table the sticky flag, not the tall-wild flag, selects the tall tables.
				if (_isSticky) {
					_add3x5TallOdds(_odds);
				} else {
					_add3x5Odds(_odds);
				}
				break;
			}
			default:{
				_add3x5Odds(_odds);
				break;
			}
			case MachineTableType.TABLE_3X3: {
				_add3x3Odds(_odds);
				break;
			}
			case MachineTableType.TABLE_1X3: {
				if (this._machineType == MachineType.CLASSIC) {
					_add1x3Odds(_odds);
				} else {
					_add3x5Odds(_odds);
				}
				break;
			}
			// Cascade machines take precedence over tall wilds, so a cascade 4x5 table gets the
			// 4x5 tables even when _isTallWilds is set.
			case MachineTableType.TABLE_4X5: {
				if (this._machineType == MachineType.CASCADE) {
					_add4x5Odds(_odds);
				} else if (this._isTallWilds) {
					_add3x5TallOdds(_odds);
				} else {
					_add3x5Odds(_odds);
				}
				break;
			}
			
			// For this table shape, tall wilds select the tables that remove wilds from the last
			// two reels.
			case MachineTableType.TABLE_4X4X4X3X2: {
				if (this._isTallWilds) {
					_addLp3x5Odds(_odds);
				} else {
					_add3x5Odds(_odds);
				}
				break;
			}
			case MachineTableType.TABLE_3X4X4X4X3: {
				_add3x4x4x4x3Odds(_odds);
				break;
			}
		}
		
		// Any earlier server odds id is dropped along with the server tables.
		_oddsId = DEFAULT_ID;
	}
	
	private void _update3x3Constants()
	{
	}
	
	/// <summary>
	/// One identical entry per reel for five reels; the jackpot symbol gets 5 only when the machine
	/// has a jackpot, otherwise 0.
	/// </summary>
	private void _add3x5Odds(List<OddsData> oddsList)
	{
		for (Int32 reel = 0; reel < 5; reel++) {
			OddsData odds = new OddsData();
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 30);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 30);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 80);
			(odds).setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
			(odds).setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
			(odds).setOddForSymbol(OddsData.SYMBOLS.WILD, 16);
			if (_withJackpot) {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			} else {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}
			
			oddsList.Add(odds);
		}
	}
	
	/// <summary>
	/// Five reel entries despite the 3x3 name, with heavier scatter, bonus and wild values than the
	/// 3x5 tables.
	/// </summary>
	private void _add3x3Odds(List<OddsData> oddsList)
	{
		for (int reel = 0; reel < 5; reel++) {
			OddsData odds = new OddsData();
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 10);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 15);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 20);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 43);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 80);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 80);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 120);
			(odds).setOddForSymbol(OddsData.SYMBOLS.SCATTER, 50);
			(odds).setOddForSymbol(OddsData.SYMBOLS.BONUS, 50);
			(odds).setOddForSymbol(OddsData.SYMBOLS.WILD, 30);
			if (_withJackpot) {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			} else {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}
			
			oddsList.Add(odds);
		}
	}
	
	private void _add4x5Odds(List<OddsData> oddsList)
	{
		for (Int32 reel = 0; reel < 5; reel++) {
			OddsData odds = new OddsData();
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
			(odds).setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
			(odds).setOddForSymbol(OddsData.SYMBOLS.SCATTER, 16);
			(odds).setOddForSymbol(OddsData.SYMBOLS.WILD, 15);
			if (_withJackpot) {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			} else {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}
			
			oddsList.Add(odds);
		}
	}
	
	/// <summary>
	/// Same as the 4x5 values except bonus and scatter 15 and wild 13.
	/// </summary>
	private void _add3x5TallOdds(List<OddsData> oddsList)
	{
		for (Int32 reel = 0; reel < 5; reel++) {
			OddsData odds = new OddsData();
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
			(odds).setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
			(odds).setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
			(odds).setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
			if (_withJackpot) {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			} else {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}
			
			oddsList.Add(odds);
		}
	}
	
	/// <summary>
	/// Wild is 8 on every reel, and after the loop it is set to 0 on list indexes 3 and 4. Those
	/// indexes are this method's entries only because loadDefaultOdds passes a fresh, empty list.
	/// </summary>
	private void _addLp3x5Odds(List<OddsData> oddsList)
	{
		for (Int32 reel = 0; reel < 5; reel++) {
			OddsData odds = new OddsData();
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
			(odds).setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
			(odds).setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
			(odds).setOddForSymbol(OddsData.SYMBOLS.WILD, 8);
			if (_withJackpot) {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			} else {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}
			
			oddsList.Add(odds);
		}
		oddsList[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
		oddsList[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
	}
	
	private void _add3x4x4x4x3Odds(List<OddsData> oddsList)
	{
		for (Int32 reel = 0; reel < 5; reel++) {
			OddsData odds = new OddsData();
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 10);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 30);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 80);
			(odds).setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
			(odds).setOddForSymbol(OddsData.SYMBOLS.SCATTER, 16);
			(odds).setOddForSymbol(OddsData.SYMBOLS.WILD, 15);
			if (_withJackpot) {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			} else {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}
			
			// Only reel index 1 gets an extra item-specific value, stored under NORMAL_1.
			if (reel == 1) {
				(odds).setOddsForSymbol(OddsData.SYMBOLS.NORMAL_1, "item_01_4X3", 9);
			}
			
			oddsList.Add(odds);
		}
	}
	
	/// <summary>
	/// Sets only NORMAL_1 to NORMAL_5, wild and jackpot, and the jackpot value is 1 rather than 5.
	/// </summary>
	private void _add1x3Odds(List<OddsData> oddsList)
	{
		for (Int32 reel = 0; reel < 5; reel++) {
			OddsData odds = new OddsData();
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 1);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 5);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 40);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 80);
			(odds).setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 120);
			(odds).setOddForSymbol(OddsData.SYMBOLS.WILD, 3);
			if (_withJackpot) {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 1);
			} else {
				(odds).setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}
			
			oddsList.Add(odds);
		}
	}
	
	/// <summary>
	/// Sends the player's standard report plus line count, machine type, table type and both wild
	/// flags. The flags are written with bool.ToString, as "True" or "False".
	/// </summary>
	public void pollOdds(IPlayer player, Int32 lines)
	{
		ServerRequest request = Reporter.getStandardServerRequest(player);
		request.addFields(Reporter.makeStandardReport(player));
		request.addField("lines", lines);
		request.addField("machineType", _machineType.ToString());
		request.addField("machineTableType", _machineTableType.ToString());
		request.addField("istallwilds", _isTallWilds.ToString());
		request.addField("isstickywilds", _isSticky.ToString());
		// The reply is handled asynchronously, and until it arrives the built-in tables stay in
		// effect.
		request.sendRequest("getgameconstants.php", _onPollOddsCompleted);
	}
	
	public string getOddsId()
	{
		return _oddsId;
	}
	
	/// <summary>
	/// Returns the live list; a server reply swaps in a new list rather than editing this one.
	/// </summary>
	public List<OddsData> getCurrentOdds()
	{
		return _odds;
	}
	
	/// <summary>
	/// Returns the current sack object, which a reply carrying sackprob replaces with a new
	/// instance.
	/// </summary>
	public FlyingSackData getSackOdds()
	{
		return _flyingSackData;
	}
	
	void _update4x5Contants()
	{
	}
	
	void _update4x5TallContstants()
	{
	}
	
	void _onPollOddsCompleted(UnityEngine.WWW www)
	{
		LogManager.sharedManager.Log("gameConstants:" + www.text);
		// Any exception from here on is caught below, which logs it and restores the built-in
		// tables and DEFAULT_ID.
		try {
			JSONObject holder = new JSONObject(www.text);
			JSONObject probabilities = holder.GetField("probabilities");
			// "addedsymbols" is indexed in parallel with "probabilities"; entry i adds weights for
			// extra item ids on reel i. A reel with no entry, or a reply without the field, adds none.
			JSONObject addedSymbols = holder.GetField("addedsymbols");
			JSONObject sackProbability = holder.GetField("sackprob");
			List<OddsData> newOdds = new List<OddsData>();
			// Without probabilities the tables and sack data keep their previous values, but
			// odds_id is still read below.
			if (probabilities) {
				for (Int32 i = 0; i < probabilities.Count; i++) {
					JSONObject row = probabilities[i];
					OddsData odds = new OddsData();
					// Each row is read by position: 0 to 7 are NORMAL_1 to NORMAL_8, 8 is scatter,
					// 9 bonus and 10 wild. The float is truncated, so 15.9 becomes 15.
					odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, (Int32)row[0].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, (Int32)row[1].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, (Int32)row[2].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, (Int32)row[3].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, (Int32)row[4].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, (Int32)row[5].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, (Int32)row[6].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, (Int32)row[7].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, (Int32)row[8].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, (Int32)row[9].f);
					odds.setOddForSymbol(OddsData.SYMBOLS.WILD, (Int32)row[10].f);
					// Row index 11 is read only for jackpot machines; other machines force the
					// jackpot value to 0.
					if (_withJackpot) {
						odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, (Int32)row[11].f);
					} else {
						odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
					}
					if (addedSymbols && i < addedSymbols.Count && addedSymbols[i] != null) {
						JSONObject symbolOdds = addedSymbols[i];
						if (symbolOdds.keys != null) {
							foreach (string itemId in symbolOdds.keys) {
								// Item ids the height configuration does not know are skipped
								// without a log.
								if (_heightConfiguration.hasItemID(itemId)) {
									SymbolDimensions dimension = _heightConfiguration.getSymbolDimensionByItemId(itemId);
									Int32 odd = (Int32)symbolOdds[itemId].f;
									odds.setOddsForSymbol(dimension.symbolIdentifier, itemId, odd);
								}
							}
						}
					}
					newOdds.Add(odds);
				}
				// A reply without sackprob leaves the previous sack settings in place.
				if (sackProbability) {
					_flyingSackData = new FlyingSackData();
					try {
						_flyingSackData.probability = (Int32)sackProbability.GetField("prob").f;
						_flyingSackData.minIntervalBetweenSacks = (Int32)sackProbability.GetField("interval").f;
						_flyingSackData.minWinAmount = (Int32)sackProbability.GetField("minwin").f;
						_flyingSackData.maxWinAmount = (Int32)sackProbability.GetField("maxwin").f;
					} catch (Exception) {
						UnityEngine.Debug.LogError("flying sack failed getting odds");
						// Fallback settings with probability 0 and the largest possible interval
						// between sacks.
						_flyingSackData.probability = 0;
						_flyingSackData.minIntervalBetweenSacks = Int32.MaxValue;
						_flyingSackData.minWinAmount = 0;
						_flyingSackData.maxWinAmount = 0;
					}
				}
				
				// The new list is assigned only after every row parsed, so a failure while reading
				// rows never leaves a partly built table.
				_odds = newOdds;
				// Mirrors the built-in tall tables for this shape by zeroing wild on reel indexes
				// 3 and 4. With fewer than five rows this indexing throws, and the catch below
				// reloads the defaults.
				if (_machineTableType == MachineTableType.TABLE_4X4X4X3X2) {
					_odds[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
					_odds[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
				}
			} else {
				LogManager.sharedManager.LogError("failed getting contants!");
			}
			
			// A reply without odds_id keeps the previous id, which may still be DEFAULT_ID.
			JSONObject oddsId = holder.GetField("odds_id");
			if (oddsId) {
				_oddsId = oddsId.str;
			}
		} catch {
			LogManager.sharedManager.LogError("failed getting contants!");
			loadDefaultOdds();
		}
	}
}
