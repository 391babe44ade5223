using UnityEngine;

namespace MelriRia
{
	public class BonusResult
	{
		public int bonusScore;
		public long bonusWin;
		public int bonusMultiplier;
	}

	/// <summary>
	/// A bonus score of one to ten denominations.
	/// </summary>
	public class BonusScoreGenerator
	{
		int _lowestBonusDenomination;

		public BonusScoreGenerator(int lowestBonusDenomination)
		{
			_lowestBonusDenomination = lowestBonusDenomination;
		}

		public int GenerateBonusScore()
		{
			return Random.Range(1, 11) * _lowestBonusDenomination;
		}
	}

	public enum FixedOptionBonusType
	{
		TWO_THREE_FIVE,
		FIVE_TEN_TWENTY
	}

	/// <summary>
	/// A bonus score picked from the fixed options of its type.
	/// </summary>
	public class FixedOptionBonusScoreGenerator
	{
		int[] _options;

		public FixedOptionBonusScoreGenerator(FixedOptionBonusType fixedOptionBonusType)
		{
			if (fixedOptionBonusType == FixedOptionBonusType.FIVE_TEN_TWENTY)
			{
				_options = new int[] { 5, 10, 20 };
			}
			else
			{
				_options = new int[] { 2, 3, 5 };
			}
		}

		public int GenerateBonusScore()
		{
			return _options[Random.Range(0, _options.Length)];
		}
	}
}
