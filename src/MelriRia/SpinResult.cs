/*
 * Describes a spin's outcome as the machine and director read it. ISpinResult is read-only.
 * SpinResult starts as a NORMAL result wrapping its ResultSet, and every other property is set
 * from outside. SpinDirector shows lineWinsList after the animation, and SlotMachine reads
 * hasLevelUp and levelUpAmount to open the level-up screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public enum SPIN_RESULT_TYPE
	{
		NORMAL,
		CASCADE
	}

	/// <summary>
	/// SpinDirector counts any value other than NONE as a special result to display.
	/// </summary>
	public enum BIG_WIN_TYPE
	{
		NONE,
		BIG_WIN,
		MEGA_WIN,
		ULTRA_WIN
	}

	/// <summary>
	/// One paying line or special symbol group: the cells it covers, [reel, row].
	/// </summary>
	public class LineWinData
	{
		/// <summary>
		/// Zero-based; LineAnimator logs it as lineIndex + 1.
		/// </summary>
		public int lineIndex;
		public List<Vector2> winningSymbols;
		public long winAmount;
		public OddsData.SYMBOLS symbol;

		public LineWinData(int lineIndex, List<Vector2> winningSymbols, long winAmount, OddsData.SYMBOLS symbol)
		{
			this.lineIndex = lineIndex;
			this.winningSymbols = winningSymbols;
			this.winAmount = winAmount;
			this.symbol = symbol;
		}
	}

	public interface ISpinResult
	{
		SPIN_RESULT_TYPE spinResultType { get; }
		ResultSet resultSet { get; }
		long winAmount { get; }
		int bet { get; }
		long lineWinAmount { get; }
		long flyingSackWinAmount { get; }
		List<LineWinData> lineWinsList { get; }
		List<LineWinData> specialWins { get; }
		string odds_id { get; }
		bool hasSpecailSymbols { get; }
		/// <summary>
		/// These flags, with bigWinType, are what SpinDirector.hasSpecialResultToDisplay checks.
		/// </summary>
		bool hasScatter { get; }
		BIG_WIN_TYPE bigWinType { get; }
		int freeSpins { get; }
		bool hasLevelUp { get; }
		int levelUpAmount { get; }
		BonusResult bonusResult { get; }
		bool hasBonus { get; }
		bool hasJackpot { get; }
		int jackpotWin { get; }
		bool shouldDisplayFlyingSack { get; }
		int lowPayoutThreshold { get; }
		int highPayoutThreshold { get; }
	}

	/// <summary>
	/// The result of a plain spin, with empty win lists for SpinResultsCalcualtor to fill.
	/// </summary>
	public class SpinResult : ISpinResult
	{
		public SpinResult(ResultSet resultSet)
		{
			this.spinResultType = SPIN_RESULT_TYPE.NORMAL;
			this.resultSet = resultSet;
			// The lists are created here, so a fresh result can be added to and shown without a
			// null list.
			this.lineWinsList = new List<LineWinData>();
			this.specialWins = new List<LineWinData>();
		}

		/// <summary>
		/// The constructor fixes this as NORMAL; the setter is private, so it cannot change from
		/// outside.
		/// </summary>
		public SPIN_RESULT_TYPE spinResultType { get; private set; }
		public ResultSet resultSet { get; set; }
		public long winAmount { get; set; }
		public int bet { get; set; }
		public long lineWinAmount { get; set; }
		public long flyingSackWinAmount { get; set; }
		public List<LineWinData> lineWinsList { get; set; }
		public List<LineWinData> specialWins { get; set; }
		public string odds_id { get; set; }
		public bool hasSpecailSymbols { get; set; }
		public bool hasScatter { get; set; }
		public BIG_WIN_TYPE bigWinType { get; set; }
		public int freeSpins { get; set; }
		public bool hasLevelUp { get; set; }
		public int levelUpAmount { get; set; }
		public BonusResult bonusResult { get; set; }
		public bool hasBonus { get; set; }
		public bool hasJackpot { get; set; }
		public int jackpotWin { get; set; }
		public bool shouldDisplayFlyingSack { get; set; }
		public int lowPayoutThreshold { get; set; }
		public int highPayoutThreshold { get; set; }

		public void addLineWin(LineWinData lineWin)
		{
			lineWinsList.Add(lineWin);
		}

		public void addSpecialWin(LineWinData specialWin)
		{
			specialWins.Add(specialWin);
		}
	}
}
