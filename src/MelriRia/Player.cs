/*
 * Holds the player's balance, score and level, the jackpot pot, and the level rule. Player starts
 * at level 1 with no score. LevelComponent.shouldLevelUp compares the score with the current
 * level's threshold and, once it is met, raises the level by one per call.
 */
namespace MelriRia
{
	public interface IPlayer
	{
		void addBalance(long amount);
		void addScore(long amount);
		long getBalance();
		long getScore();
		int getLevel();
		void setLevel(int level);
	}

	public class Player : IPlayer
	{
		long _balance;
		long _score;
		int _level = 1;

		public Player(long balance)
		{
			_balance = balance;
		}

		public void addBalance(long amount)
		{
			_balance += amount;
		}

		public void addScore(long amount)
		{
			_score += amount;
		}

		public long getBalance()
		{
			return _balance;
		}

		public long getScore()
		{
			return _score;
		}

		public int getLevel()
		{
			return _level;
		}

		public void setLevel(int level)
		{
			_level = level;
		}
	}

	public interface IMachineData
	{
		/// <summary>
		/// The jackpot pot.
		/// </summary>
		long Jackpot { get; }
	}

	public class MachineData : IMachineData
	{
		public long Jackpot { get; set; }
	}

	public static class LevelComponent
	{
		/// <summary>
		/// Leaving level n takes a score of 1000 * n * n; the player then goes up one level.
		/// </summary>
		public static bool shouldLevelUp(IPlayer player)
		{
			// Level 3 needs 9000. The 1000L keeps the product in long. A score far past the next
			// threshold still gains only one level per call.
			if (player.getScore() < 1000L * player.getLevel() * player.getLevel())
			{
				return false;
			}
			player.setLevel(player.getLevel() + 1);
			return true;
		}

		public static int getLevelUpBonus(int level)
		{
			return 100 * level;
		}
	}
}
