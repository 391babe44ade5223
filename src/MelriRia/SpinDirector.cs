using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public enum DirectorDisplayBehaviour
	{
		/// <summary>
		/// The winning lines stay shown until the next spin.
		/// </summary>
		NORMAL,
		/// <summary>
		/// The winning lines are finished as soon as the spin is shown.
		/// </summary>
		AUTO_SPIN_DISPLAY,
		WAIT_FOR_LINE_DISPLAY
	}

	/// <summary>
	/// Shows each winning line in the log and keeps them shown until finished.
	/// </summary>
	public class LineAnimator
	{
		public bool isAnimating { get; private set; }

		public void animateLines(List<LineWinData> lineWins)
		{
			foreach (LineWinData lineWin in lineWins)
			{
				LogManager.sharedManager.Log("line " + (lineWin.lineIndex + 1) + ": " + lineWin.winningSymbols.Count + " x " + lineWin.symbol + " wins " + lineWin.winAmount);
			}
			isAnimating = lineWins.Count > 0;
		}

		public void finishLineAminationNow()
		{
			isAnimating = false;
		}
	}

	/// <summary>
	/// Hands spin results to the animator and shows their lines when the animation ends, then tells
	/// the machine through onSpinShown.
	/// </summary>
	public class SpinDirector : MonoBehaviour
	{
		public ISpinAnimator spinAnimator;

		public bool isAutoSpinOn;

		public Action onSpinShown;

		protected ISpinResult spinResult;

		protected LineAnimator m_lineAnimator = new LineAnimator();

		DirectorDisplayBehaviour _displayBehaviour;

		/// <summary>
		/// Lines still shown from the last spin are finished first.
		/// </summary>
		public virtual void startSpin(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour)
		{
			_displayBehaviour = displayBehaviour;
			if (m_lineAnimator.isAnimating)
			{
				StartCoroutine(finishAnimatingLineNow(spinResult));
			}
			else
			{
				beginSpin(spinResult);
			}
		}

		protected void beginSpin(ISpinResult spinResult)
		{
			this.spinResult = spinResult;
			spinAnimator.animateSpin(spinResult);
		}

		public void EndSpin()
		{
			m_lineAnimator.animateLines(spinResult.lineWinsList);
			if (_displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY)
			{
				m_lineAnimator.finishLineAminationNow();
			}
			if (onSpinShown != null)
			{
				onSpinShown();
			}
		}

		public virtual bool canStopAnimationInProgress()
		{
			return spinAnimator.IsAnimatingSpin();
		}

		public virtual void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel)
		{
			spinAnimator.StopReelAnimation(reelIndex, currentFirstVisibleSymbolOnReel);
		}

		public virtual bool IsCurrentReelMoving(int reelIndex)
		{
			return spinAnimator.IsAnimatingSpin();
		}

		protected virtual IEnumerator finishAnimatingLineNow(ISpinResult spinResult)
		{
			m_lineAnimator.finishLineAminationNow();
			yield return null;
			beginSpin(spinResult);
		}

		protected bool hasSpecialResultToDisplay()
		{
			return spinResult.hasScatter || spinResult.hasBonus || spinResult.hasJackpot || spinResult.hasLevelUp
				|| spinResult.shouldDisplayFlyingSack || spinResult.bigWinType != BIG_WIN_TYPE.NONE;
		}
	}
}
