using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The start of a machine, as the scene holds it: joins the spin service, the reels, the animator
	/// and the director of the machine's type, and plays a sequence of spins for each press of spin.
	/// </summary>
	public class SlotMachine : MonoBehaviour
	{
		public MachineSettings machineSettings;

		public IPlayer player;

		public IMachineData machineData;

		ISpinService _spinService;

		SpinDirector _spinDirector;

		ISpinResult _lastResult;

		int _bet;

		int _lines;

		/// <summary>
		/// True from a press of spin until its last follow-up spin has been shown.
		/// </summary>
		public bool isSpinning { get; private set; }

		/// <summary>
		/// A classic machine's animator is not supported: its spins are settled and reported without
		/// an animation.
		/// </summary>
		void Start()
		{
			if (machineSettings.MACHINE_TYPE == MachineType.CASCADE)
			{
				_spinService = new CascadingSpinService(machineSettings, machineData);
				ReelSystem reelSystem = gameObject.AddComponent<ReelSystem>();
				reelSystem.createReels(machineSettings);
				_spinDirector = gameObject.AddComponent<CascadingSpinDirector>();
				_spinDirector.spinAnimator = new CascadingSpinAnimator(reelSystem, machineSettings);
				_spinDirector.spinAnimator.onAnimationEnd = _spinDirector.EndSpin;
				_spinDirector.onSpinShown = _onSpinShown;
			}
			else
			{
				_spinService = new SpinService(machineSettings, machineData);
			}
			_spinService.setPlayer(player);
		}

		/// <summary>
		/// The spin button; ignored while a sequence runs.
		/// </summary>
		public void spin(int bet, int lines)
		{
			if (isSpinning)
			{
				return;
			}
			isSpinning = true;
			_bet = bet;
			_lines = lines;
			_spinNext();
		}

		void _spinNext()
		{
			_lastResult = _spinService.spin(_bet, _lines);
			if (_spinDirector != null)
			{
				_spinDirector.startSpin(_lastResult, DirectorDisplayBehaviour.NORMAL);
			}
			else
			{
				_onSpinShown();
			}
		}

		void _onSpinShown()
		{
			if (_lastResult.hasLevelUp)
			{
				int levelUpAmount = _lastResult.levelUpAmount;
				AbstarctLevelUpScreen.Create(player.getLevel(), levelUpAmount, machineSettings.MACHINE_TAG, () => player.addBalance(levelUpAmount));
			}
			if (_spinService.hasFollowUpSpin())
			{
				_spinNext();
			}
			else
			{
				isSpinning = false;
			}
		}
	}
}
