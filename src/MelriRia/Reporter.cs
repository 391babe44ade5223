using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The fields that reports and server requests carry.
	/// </summary>
	public static class Reporter
	{
		public static Dictionary<string, object> makeStandardReport(IPlayer player)
		{
			Dictionary<string, object> report = new Dictionary<string, object>();
			report["balance"] = player.getBalance();
			report["level"] = player.getLevel();
			return report;
		}

		/// <summary>
		/// The reels are given as the result set's text.
		/// </summary>
		public static Dictionary<string, object> makeSpinReport(IPlayer player, ISpinResult result, int lines, int bet, string oddsId)
		{
			Dictionary<string, object> report = makeStandardReport(player);
			report["bet"] = bet;
			report["lines"] = lines;
			report["win"] = result.winAmount;
			report["odds_id"] = oddsId;
			report["reels"] = result.resultSet.ToString();
			return report;
		}

		public static ServerRequest getStandardServerRequest(IPlayer player)
		{
			return new GameObject("ServerRequest").AddComponent<ServerRequest>();
		}
	}

	/// <summary>
	/// There is no analytics service here: events are written to the log.
	/// </summary>
	public class AnalyticsManager
	{
		static AnalyticsManager _sharedManager = new AnalyticsManager();

		public static AnalyticsManager sharedManager()
		{
			return _sharedManager;
		}

		public void reportEvent(string eventName, Dictionary<string, object> fields)
		{
			string text = eventName;
			foreach (KeyValuePair<string, object> field in fields)
			{
				text += " " + field.Key + "=" + field.Value;
			}
			Debug.Log(text);
		}
	}
}
