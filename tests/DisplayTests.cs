using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;
using Xunit;

public class DisplayTests
{
	static MachineSettings settings = new MachineSettings("TEST", MachineType.CASCADE, MachineTableType.TABLE_3X3);

	static readonly int[][] FIRST = { new int[] { 0, 1, 2 }, new int[] { 3, 1, 5 }, new int[] { 6, 1, 0 } };
	static readonly int[][] NEXT = { new int[] { 4, 5, 0 }, new int[] { 7, 3, 5 }, new int[] { 2, 6, 0 } };

	/// <summary>The director's lines, which only it can see.</summary>
	class ProbeDirector : CascadingSpinDirector
	{
		public bool linesShown
		{
			// Lets the test see whether the director's win lines are still animating.
			get { return m_lineAnimator.isAnimating; }
		}
	}

	static ReelSystem NewReels()
	{
		// Each test starts from a fresh scene, and the ReelSystem sits on a scene GameObject so
		// the frame loop calls its Start and Update.
		Support.NewScene(1);
		ReelSystem reels = new GameObject("machine").AddComponent<ReelSystem>();
		reels.createReels(settings);
		return reels;
	}

	/// <summary>
	/// Wraps one board in a one-step cascade result: a step with a cascade is never last in its
	/// sequence, and a step without one always is.
	/// </summary>
	static CascadingSpinResult Step(int[][] board, bool hasCascade, params LineWinData[] wins)
	{
		SpinResult spin = new SpinResult(Support.Board(settings.HEIGHT_CONFIGURATION, board));
		foreach (LineWinData win in wins)
		{
			spin.addLineWin(win);
		}
		CascadingSpinResult result = new CascadingSpinResult(spin);
		result.hasCascade = hasCascade;
		result.isLastInSequence = !hasCascade;
		return result;
	}

	/// <summary>
	/// Arguments are read in pairs as reel and row, so Win(0, 1, 1, 1, 2, 1) covers row 1 of all
	/// three reels. Every win carries the same 0, 30 and NORMAL_2.
	/// </summary>
	static LineWinData Win(params int[] reelsAndRows)
	{
		List<Vector2> cells = new List<Vector2>();
		for (int i = 0; i < reelsAndRows.Length; i += 2)
		{
			cells.Add(new Vector2(reelsAndRows[i], reelsAndRows[i + 1]));
		}
		return new LineWinData(0, cells, 30, OddsData.SYMBOLS.NORMAL_2);
	}

	static int[][] Shown(ReelSystem reels)
	{
		// The symbol index shown in each cell, reel by reel, in the same shape as FIRST and NEXT.
		return reels.reelsList.Select(reel => reel.symbolList.Select(symbol => symbol.symbolIndex).ToArray()).ToArray();
	}

	static bool[] Active(ReelSystem reels, int reel)
	{
		return reels.reelsList[reel].symbolList.Select(symbol => symbol.gameObject.activeSelf).ToArray();
	}

	[Fact]
	public void AFreshBoardDropsInAndIsShownWhenTheAnimationEnds()
	{
		ReelSystem reels = NewReels();
		CascadingSpinAnimator animator = new CascadingSpinAnimator(reels, settings);
		bool ended = false;
		animator.onAnimationEnd = () => ended = true;

		string log = Support.CaptureLog(() =>
		{
			animator.animateSpin(Step(FIRST, false));
			// One frame in, the drop is under way: the animation has not ended and every cell of
			// reel 0 is hidden.
			EngineLoop.RunFrame();
			Assert.True(animator.IsAnimatingSpin() && !ended);
			Assert.Equal(new bool[3], Active(reels, 0));
			Support.RunFramesUntil(() => ended);
		});

		Assert.False(animator.IsAnimatingSpin());
		Assert.Equal(FIRST, Shown(reels));
		Assert.Equal(new bool[] { true, true, true }, Active(reels, 2));
		// Once shown, reel 2 row 0 is expected at (200, 200, 0).
		Assert.Equal(new Vector3(200, 200, 0), reels.getSymbol(2, 0).transform.position);
		Assert.Contains("sound: cascade_hit", log);
	}

	[Fact]
	public void ACascadeStepClearsTheWinnersDropsTheSurvivorsAndShowsTheNextResult()
	{
		ReelSystem reels = NewReels();
		CascadingSpinAnimator animator = new CascadingSpinAnimator(reels, settings);
		bool ended = false;
		animator.onAnimationEnd = () => ended = true;
		// The wins cover row 1 of every reel plus reel 0 rows 1 and 2, so this step clears four
		// cells.
		animator.animateSpin(Step(FIRST, true, Win(0, 1, 1, 1, 2, 1), Win(0, 1, 0, 2)));
		Support.RunFramesUntil(() => ended);
		ended = false;

		string log = Support.CaptureLog(() =>
		{
			animator.animateSpin(Step(NEXT, false));
			// One frame into the next step, every cell of reel 0 and rows 0 and 1 of reel 1 are
			// inactive, while reel 1 row 2 stays shown.
			EngineLoop.RunFrame();
			Assert.Equal(new bool[] { false, false, false }, Active(reels, 0));
			Assert.Equal(new bool[] { false, false, true }, Active(reels, 1));
			Support.RunFramesUntil(() => ended);
		});

		Assert.Equal(NEXT, Shown(reels));
		Assert.Equal(new bool[] { true, true, true }, Active(reels, 1));
		Assert.Contains("sound: collapse_sound", log);
		Assert.Contains("sound: cascade_hit", log);
	}

	[Fact]
	public void TheDirectorFinishesTheLinesOfEveryStepButTheLastAndStopsOnlyBetweenSteps()
	{
		ReelSystem reels = NewReels();
		ProbeDirector director = reels.gameObject.AddComponent<ProbeDirector>();
		director.spinAnimator = new CascadingSpinAnimator(reels, settings);
		// The animator's end goes to the director's EndSpin, and the test waits on onSpinShown
		// counts rather than on the animator.
		director.spinAnimator.onAnimationEnd = director.EndSpin;
		int shown = 0;
		director.onSpinShown = () => shown++;
		CascadingSpinResult first = Step(FIRST, true, Win(0, 1, 1, 1, 2, 1));

		director.startSpin(first, DirectorDisplayBehaviour.NORMAL);
		// Right after startSpin, the step cannot be stopped and reel 0 does not count as moving.
		Assert.False(director.canStopAnimationInProgress());
		Assert.False(director.IsCurrentReelMoving(0));
		Support.RunFramesUntil(() => shown == 1);
		// Once the first step, which has a cascade, is shown, its lines are no longer animating
		// and the step may be stopped; marking it as having a scatter withdraws that.
		Assert.False(director.linesShown);
		Assert.True(director.canStopAnimationInProgress());
		first.hasScatter = true;
		Assert.False(director.canStopAnimationInProgress());

		director.startSpin(Step(NEXT, false, Win(0, 2, 1, 2)), DirectorDisplayBehaviour.NORMAL);
		Support.RunFramesUntil(() => shown == 2);
		// The last step of a sequence keeps its lines animating and cannot be stopped.
		Assert.True(director.linesShown);
		Assert.False(director.canStopAnimationInProgress());

		director.isAutoSpinOn = true;
		director.startSpin(Step(FIRST, false, Win(0, 1, 1, 1)), DirectorDisplayBehaviour.NORMAL);
		Support.RunFramesUntil(() => shown == 3);
		// With auto spin on, even a last step leaves no lines animating.
		Assert.False(director.linesShown);

		director.StopReelMovement(0, 0);
		// StopReelMovement is expected to finish the spin at once, with no frame run, calling
		// onSpinShown a fourth time.
		Assert.Equal(4, shown);
	}

	[Fact]
	public void TheLevelUpScreenShowsTheLevelAndBonusAndClosesThroughItsCallback()
	{
		Support.NewScene(1);
		bool closed = false;

		// Create is expected to log the level and bonus and put a LevelUpScreen in the scene;
		// close must call the callback and remove the screen.
		string log = Support.CaptureLog(() => AbstarctLevelUpScreen.Create(3, 300, "TEST", () => closed = true));
		LevelUpScreen screen = Object.FindObjectOfType<LevelUpScreen>();
		screen.close();

		Assert.Contains("LEVEL UP: level 3, bonus 300", log);
		Assert.True(closed);
		Assert.Null(Object.FindObjectOfType<LevelUpScreen>());
	}
}
