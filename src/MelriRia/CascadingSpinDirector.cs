/*
 * Adapts the spin director to cascade results, where each cascade step arrives as its own spin
 * result. It picks the display behaviour for each step, allows interruption only between steps and
 * ends the spin at once on any reel stop request. The casts in startSpin and
 * canStopAnimationInProgress expect a CascadingSpinResult and throw InvalidCastException for other
 * result types.
 */
using System.Collections;
using MelriRia;

namespace MelriRia
{
    public class CascadingSpinDirector : SpinDirector
    {
        public override void startSpin(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour)
        {
            DirectorDisplayBehaviour displayBehaviorToUse;

            // NORMAL and WAIT_FOR_LINE_DISPLAY both become NORMAL on the last step of a sequence
            // and AUTO_SPIN_DISPLAY on earlier steps. Other behaviours pass through unchanged, and
            // auto spin forces AUTO_SPIN_DISPLAY whatever was chosen.
            if(displayBehaviour == DirectorDisplayBehaviour.NORMAL)
            {
                if(((CascadingSpinResult)spinResult).isLastInSequence)
                {
                    displayBehaviorToUse = DirectorDisplayBehaviour.NORMAL;
                }
                else
                {
                    displayBehaviorToUse = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
                }
            }
            else if(displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY){
                if(((CascadingSpinResult)spinResult).isLastInSequence)
                {
                    displayBehaviorToUse = DirectorDisplayBehaviour.NORMAL;
                }
                else
                {
                    displayBehaviorToUse = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
                }
            }
            else
            {
                displayBehaviorToUse = displayBehaviour;
            }

            if(isAutoSpinOn)
            {
                displayBehaviorToUse = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
            }

            base.startSpin(spinResult, displayBehaviorToUse);
        }

        /// <summary>
        /// Returns true only when the animator is idle, more cascade steps follow and no special
        /// result is pending.
        /// </summary>
        public override bool canStopAnimationInProgress ()
        {
            if(spinAnimator.IsAnimatingSpin())
            {
                return false;
            }

            CascadingSpinResult cascadingSpinResult = (CascadingSpinResult)spinResult;
            if(cascadingSpinResult.isLastInSequence)
            {
                return false;
            }

            if(hasSpecialResultToDisplay())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any stop request ends the whole spin, whatever the reel index.
        /// </summary>
        public override void StopReelMovement (int reelIndex, int currentFirstVisibleSymbolOnReel)
        {
            EndSpin();
        }

        /// <summary>
        /// Cuts the line animation short, starts the given result's spin at once and then yields
        /// for one frame.
        /// </summary>
        protected override IEnumerator finishAnimatingLineNow (ISpinResult spinResult)
        {
            m_lineAnimator.finishLineAminationNow();
            beginSpin(spinResult);
            yield return null;
        }

        /// <summary>
        /// Returns false while the cascade animator is running and true once it is idle.
        /// </summary>
        public override bool IsCurrentReelMoving (int reelIndex)
        {
            if(spinAnimator.IsAnimatingSpin())
            {
                return false;
            }

            return true;
        }
    }
}
