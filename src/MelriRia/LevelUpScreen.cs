using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A screen shown over the machine.
	/// </summary>
	public class Screen
	{
	}

	/// <summary>
	/// The component of the "LevelUpScreen" prefab: shows the new level and its bonus until closed.
	/// </summary>
	public class LevelUpScreen : AbstarctLevelUpScreen
	{
		public override void Construct(int newLevel, long bonusAmount, OnClose onClose)
		{
			this.newLevel = newLevel;
			this.bonusAmount = bonusAmount;
			onCloseCallback = onClose;
			LogManager.sharedManager.Log("LEVEL UP: level " + newLevel + ", bonus " + bonusAmount);
		}

		/// <summary>
		/// The screen's close button.
		/// </summary>
		public void close()
		{
			onCloseCallback();
			Destroy(gameObject);
		}
	}
}
