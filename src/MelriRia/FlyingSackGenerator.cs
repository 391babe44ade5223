using UnityEngine;

namespace MelriRia
{
	public class FlyingSackGenerator
	{
		/// <summary>
		/// Nothing until minIntervalBetweenSacks spins have passed; then one chance in probability
		/// of a win from minWinAmount to maxWinAmount, both included.
		/// </summary>
		public int GenerateSackWin(FlyingSackData sackData, int spinsSinceSack)
		{
			if (spinsSinceSack < sackData.minIntervalBetweenSacks || sackData.probability <= 0)
			{
				return 0;
			}
			if (Random.Range(0, sackData.probability) != 0)
			{
				return 0;
			}
			return Random.Range(sackData.minWinAmount, sackData.maxWinAmount + 1);
		}
	}
}
