/*
 * Declares the contracts the machine spins through. SlotMachine calls setPlayer once after
 * building a service, then spin for each step of a sequence, and uses hasFollowUpSpin to decide
 * whether to spin again.
 */
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// What both spin services offer to the machine.
	/// </summary>
	public interface ISpinService
	{
		ISpinResult spin(int bet, int lines);
		bool hasFollowUpSpin();
		bool isFollowUpSpinScatter();
		int getCurrentFreeSpins();
		void setPlayer(IPlayer player);
		void setOddsService(IOddsService oddsService);
		int lineNumberScoreFactor { get; set; }
		ResultSet getResultSet(int columns, int rows);
	}

	public interface IOddsService
	{
		void pollOdds(IPlayer player, int lines);
		string getOddsId();
		List<OddsData> getCurrentOdds();
		FlyingSackData getSackOdds();
	}
}
