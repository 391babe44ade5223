using System;

namespace MelriRia
{
	/// <summary>
	/// Shows a spin result on the reels and calls onAnimationEnd when it has been shown.
	/// </summary>
	public interface ISpinAnimator
	{
		Action onAnimationEnd { get; set; }
		void animateSpin(ISpinResult spinResult);
		void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel);
		bool CanStopReelAnimation(int reelIndex);
		bool IsAnimatingSpin();
	}
}
