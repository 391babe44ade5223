/*
 * Classic reel animator that keeps the reel system and one tween-chain slot per column, while each
 * of its ISpinAnimator methods throws NotSupportedException.
 */
using System;
using UnityEngine;
using MelriRia;

public class ClassicSpinAnimator : MonoBehaviour, ISpinAnimator
{
	private ReelSystem reelSystem;
	private Vector3[] reelStartPositions;
	private GoTweenChain[] reelTweens;
	private AudioSource spinSound;

	private Action _onAnimationEnd;
	private bool _isAnimatingSpin;

	public ClassicSpinAnimator(ReelSystem reelSystem, MachineTableDimensions tableDimensions)
	{
		int numberOfColumns = tableDimensions.numOfColumns;
		reelTweens = new GoTweenChain[numberOfColumns];
		this.reelSystem = reelSystem;
		isAnimatingSpin = false;
	}

	public Action onAnimationEnd {
		get { return _onAnimationEnd; }
		set { _onAnimationEnd = value; }
	}

	public bool isAnimatingSpin {
		get { return _isAnimatingSpin; }
		private set { _isAnimatingSpin = value; }
	}

	/// <summary>
	/// Clears the flag, puts the reels back in their start positions and then invokes
	/// onAnimationEnd, which must already be set.
	/// </summary>
	private void animationEnd()
	{
		isAnimatingSpin = false;
		reelSystem.ResetReelsPosition();
		onAnimationEnd();
	}

	public void animateSpin(ISpinResult spinResult)
	{
		throw new NotSupportedException();
	}

	public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
	{
		throw new NotSupportedException();
	}

	public bool CanStopReelAnimation(int reelIndex)
	{
		throw new NotSupportedException();
	}

	public bool IsAnimatingSpin()
	{
		throw new NotSupportedException();
	}
}
