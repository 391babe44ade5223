/*
 * Animates cascade spin results by tweening temporary copies of symbols while the real reel
 * symbols are hidden, then swapping the real symbols back in. animateSpin picks one of two paths.
 * When the previous result had a cascade, collapseSymbols removes that result's winning symbols,
 * drops the survivors and drops new symbols in from above. Otherwise the whole new grid is loaded
 * and every symbol falls in through cascadeColapseSymbols. Both paths gather their tweens in one
 * GoTweenFlow, whose completion handler destroys the copies, restores the reels and calls
 * animationEnd, so onAnimationEnd must be set before a spin is animated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class CascadingSpinAnimator : ISpinAnimator
{
	/// <summary>
	/// Seconds of stagger per slot in the fall-in animation; in a collapse every tween starts after
	/// one such delay.
	/// </summary>
	private const float COLAPSE_ANIMATION_DELAY = 0.2f;
	/// <summary>
	/// Minimum seconds between two cascade-hit sounds; see playCascadeSFX.
	/// </summary>
	private const float DUPLICATE_SOUND_DELAY_THRESHOLD = 0.1f;
	/// <summary>
	/// Minimum seconds between two collapse sounds; see playCollapseSFX.
	/// </summary>
	private const float COLLAPSE_SOUND_DELAY_THRESHOLD = 0.1f;

	private ReelSystem reelSystem;
	/// <summary>
	/// Result animated last; its hasCascade decides whether the next call collapses or drops in a
	/// full grid, and its win lines tell collapseSymbols which symbols to remove.
	/// </summary>
	private CascadingSpinResult lastCascadingResult;
	/// <summary>
	/// Time.time stamps of the last cascade-hit sound and, in the next field, of the last collapse
	/// sound; both start at zero.
	/// </summary>
	private float lastCascadeAnimationTime;
	private float lastCollapseAnimationTime;

	/// <summary>
	/// Set when a cascade result starts animating and cleared only in animationEnd; read through
	/// IsAnimatingSpin.
	/// </summary>
	private bool isAnimatingSpin;
	private string machineTag = string.Empty;
	private MachineSettings machineSettings;

	public CascadingSpinAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
	{
		this.reelSystem = reelSystem;
		this.machineTag = machineSettings.MACHINE_TAG;
		this.machineSettings = machineSettings;
	}
	#region ISpinAnimator implementation

	private Action _onAnimationEnd;
	public Action onAnimationEnd {
		get { return _onAnimationEnd; }
		set { _onAnimationEnd = value; }
	}

	/// <summary>
	/// Non-cascade results are only logged: no animation starts and onAnimationEnd is not called.
	/// lastCascadingResult is replaced only after the chosen animation has been set up, so
	/// collapseSymbols still sees the previous result's win lines.
	/// </summary>
	public void animateSpin (ISpinResult spinResult)
	{
		if (spinResult.spinResultType == SPIN_RESULT_TYPE.CASCADE)
		{
			isAnimatingSpin = true;
			CascadingSpinResult cascadingResult = (CascadingSpinResult)spinResult;

			if (lastCascadingResult != null && lastCascadingResult.hasCascade)
			{
				collapseSymbols(lastCascadingResult, spinResult);
			}
			else
			{
				// The fall-in path loads the new grid first, so the copies made from the reel
				// symbols already show the new result.
				reelSystem.loadSymbols(spinResult.resultSet.actualSymbolsArray);

				populateReels();
				cascadeColapseSymbols();
			}
			lastCascadingResult = cascadingResult;
		}
		else
		{
			LogManager.sharedManager.LogError("Cannot use Spin Result to display Cascading Spin");
		}
	}

	private void animationEnd()
	{
		isAnimatingSpin = false;
		onAnimationEnd();        
	}

	/// <summary>
	/// Every symbol of every reel gets a copy that starts above its final spot and falls the reel's
	/// full height; the real symbols stay hidden until the whole flow ends.
	/// </summary>
	private void cascadeColapseSymbols()
	{
		GoTweenFlow sequence;
		int symbolsCount;
		int numberOfReels;
		List<Symbol> animationSymbols;

		hideReels();
		sequence = new GoTweenFlow();
		animationSymbols = new List<Symbol>();
		numberOfReels = reelSystem.reelsList.Count;

		for (var reelIndex = 0; reelIndex < numberOfReels; reelIndex++)
		{
			Reel currentReel = reelSystem.reelsList[reelIndex];

			symbolsCount = currentReel.symbolList.Count;

			for (var symbolIndex = 0; symbolIndex < symbolsCount; symbolIndex++)
			{
				Symbol managedSymbol = currentReel.symbolList[symbolIndex];
				Symbol instaniatedSymbol = reelSystem.InstantiateSymbol(machineTag);
				List<string> symbolSprities = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)managedSymbol.symbolIndex);
				instaniatedSymbol.setSymbol(managedSymbol.symbolIndex,
					symbolSprities, machineSettings.HEIGHT_CONFIGURATION);

				// slotPosition counts from the bottom: with 3 symbols, index 0 gets 3 and index 2
				// gets 1. Each copy starts (slotPosition + 2) spacings above positionToAdd and
				// falls 3 spacings, so index 0 ends 2 spacings up and index 2 ends at
				// positionToAdd. The lowest slot also starts first, at 0.2 s, while index 0 starts
				// at 0.6 s.
				var slotPosition = symbolsCount - symbolIndex;
				instaniatedSymbol.transform.position = currentReel.positionToAdd + new Vector3(0, currentReel.yDistanceBetweenSymbols * (slotPosition + (symbolsCount -1)), 0);

				var target = -1 * currentReel.yDistanceBetweenSymbols * symbolsCount;
				sequence.insert(slotPosition * COLAPSE_ANIMATION_DELAY, createSymbolMovementTween(
					instaniatedSymbol,
					target,
					() => 
					{
						// Each landing asks for the hit sound; the throttle in playCascadeSFX
						// keeps near-simultaneous landings to one sound.
						playCascadeSFX();
					}
				));
				animationSymbols.Add(instaniatedSymbol);
			}
		}

		sequence.setOnCompleteHandler((tween) => 
			{
				foreach (Symbol symbol in animationSymbols)
				{
					reelSystem.DestroySymbol(symbol.gameObject);
				}
				showReels();
				animationEnd();
			});
		sequence.play();
		sequence.autoRemoveOnComplete = true;
	}

	/// <summary>
	/// Works on the grid still shown from lastResult. Its winning cells are removed, each surviving
	/// symbol above them falls by the number removed below it in the same reel, and the emptied top
	/// slots are refilled from nextSpinResult.
	/// </summary>
	private void collapseSymbols(ISpinResult lastResult, ISpinResult nextSpinResult)
	{
		List<Symbol> symbolsInWinningLines;
		GoTweenFlow sequence;
		int[] emptySlotsCount;
		int actualColumnIndex;
		int reelCount;

		List<Symbol> animationSymbols;

		symbolsInWinningLines = new List<Symbol>();

		// A cell in several winning lines is collected once, so it adds only one empty slot to its
		// reel.
		foreach(LineWinData lineWonData in lastResult.lineWinsList)
		{
			foreach(Vector2 winningSymbolCoords in lineWonData.winningSymbols)
			{
				var symbol = reelSystem.getSymbol((int)winningSymbolCoords.x, (int)winningSymbolCoords.y);
				if(!symbolsInWinningLines.Contains(symbol))
				{
					symbolsInWinningLines.Add(symbol);
				}
			}
		}

		sequence = new GoTweenFlow();
		animationSymbols = new List<Symbol>();

		emptySlotsCount = new int[reelSystem.reelsList.Count];

		reelCount = reelSystem.reelsList.Count;
		for (var reelIndex = 0; reelIndex < reelCount; reelIndex++)
		{
			Reel currentReel = reelSystem.reelsList[reelIndex];

			for(var symbolIndex = 0; symbolIndex < currentReel.symbolList.Count;symbolIndex++)
			{
				Symbol managedSymbol = currentReel.symbolList[symbolIndex];

				if(!symbolsInWinningLines.Contains(managedSymbol))
				{
					// Higher indices are lower on the reel, so this counts the winning symbols
					// below the current one. Example: in a reel of 4 where indices 1 and 3 win,
					// index 0 falls 2 spacings and index 2 falls 1.
					var symbolToCreateCount = 0;
					for(var i = symbolIndex; i < currentReel.symbolList.Count; i++)
					{
						Symbol aux = currentReel.symbolList[i];
						if(symbolsInWinningLines.Contains(aux))
						{
							symbolToCreateCount++;
						}
					}

					if(0 < symbolToCreateCount)
					{
						var animationCycle = 1;
						Symbol instantiatedSymbol = reelSystem.InstantiateSymbol(machineTag);
						List<string> symbolSprities = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)managedSymbol.symbolIndex);
						instantiatedSymbol.setSymbol(managedSymbol.symbolIndex, symbolSprities, machineSettings.HEIGHT_CONFIGURATION);
						instantiatedSymbol.transform.position = managedSymbol.transform.position;
						animationSymbols.Add(instantiatedSymbol);

						var target = -1 * symbolToCreateCount * currentReel.yDistanceBetweenSymbols;
						sequence.insert(animationCycle * COLAPSE_ANIMATION_DELAY, createSymbolMovementTween(
							instantiatedSymbol,
							target,
							() => 
							{
								playCascadeSFX();
							}));

						// The original is hidden so that only the falling copy is seen.
						managedSymbol.gameObject.SetActive(false);
					}
				}
				else
				{
					// Each removed symbol plays the throttled collapse sound, spawns a smoke puff
					// at its spot and leaves one empty slot at the top of its reel.
					playCollapseSFX();
					var smokePuff = ResourceManager.sharedManager.LoadPrefab("smokePuff", machineTag);
					var smokeInstance = UnityEngine.Object.Instantiate(smokePuff);
					smokeInstance.transform.position = managedSymbol.transform.position;
					emptySlotsCount[reelIndex]++;
				}
			}
		}
		// Actual Symbols

		actualColumnIndex = 0;
		reelCount = reelSystem.reelsList.Count;
		for(var reelIndex = 0; reelIndex < reelCount; reelIndex++)
		{
			Reel currentReel = reelSystem.reelsList[reelIndex];

			int emptySlotCount = emptySlotsCount[reelIndex];

			if(0 < emptySlotCount)
			{
				for(var currentEmptySlot = 0; currentEmptySlot < emptySlotCount; currentEmptySlot++)
				{
					// actualColumnIndex advances once per reel and so equals reelIndex; slot 0
					// takes the first symbol of the next result's column.
					var symbolIndex = nextSpinResult.resultSet.actualSymbols[actualColumnIndex][currentEmptySlot];

					var animationCycle = 1;
					Symbol managedSymbol = reelSystem.InstantiateSymbol(machineTag);
					List<string> symbolSprities = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIndex);
					managedSymbol.setSymbol(symbolIndex, symbolSprities, machineSettings.HEIGHT_CONFIGURATION);

					var firstSymbolPosition = currentReel.symbolList[0].transform.position; 

					// New symbols stack above the reel's first symbol and all fall emptySlotCount
					// spacings. With 2 empty slots, slot 0 starts 2 spacings above and lands on
					// the first symbol's spot, while slot 1 starts 1 above and lands one spacing
					// below it.
					managedSymbol.transform.position = firstSymbolPosition + new Vector3(0, currentReel.yDistanceBetweenSymbols * (emptySlotCount - currentEmptySlot), 0);
					animationSymbols.Add(managedSymbol);

					var target = -1 * emptySlotCount * currentReel.yDistanceBetweenSymbols;
					sequence.insert(animationCycle * COLAPSE_ANIMATION_DELAY,
						createSymbolMovementTween(managedSymbol, target,
							() => 
							{
								playCascadeSFX();
							}));
				}
			}
			actualColumnIndex += 1;

		}

		foreach(var symbol in symbolsInWinningLines)
		{
			symbol.gameObject.SetActive(false);
		}

		// The real reels are reloaded with the next result before they are shown, so they match
		// where the copies came to rest; the copies are destroyed afterwards.
		sequence.setOnCompleteHandler((tween) => 
			{
				reelSystem.loadSymbols(nextSpinResult.resultSet.actualSymbolsArray);
				populateReels();
				showReels();
				foreach(var symbol in animationSymbols)
				{
					reelSystem.DestroySymbol(symbol.gameObject);
				}
				animationSymbols.Clear();
				animationEnd();
			});
		sequence.play();
		sequence.autoRemoveOnComplete = true;
	}

	private void playCollapseSFX()
	{
		// Plays only when more than COLLAPSE_SOUND_DELAY_THRESHOLD seconds of Time.time have
		// passed since the last collapse sound, so several symbols removed in the same frame give
		// one sound.
		if (COLLAPSE_SOUND_DELAY_THRESHOLD < Time.time - lastCollapseAnimationTime)
		{
			lastCollapseAnimationTime = Time.time;
			SoundManager.sharedManager().playEffectAndDestroy(
				ResourceManager.sharedManager.LoadSound(
					"collapse_sound",
					machineTag));
		}
	}

	private void playCascadeSFX()
	{
		// Same throttle as playCollapseSFX but with its own timestamp, so hit sounds and collapse
		// sounds do not suppress each other.
		if (DUPLICATE_SOUND_DELAY_THRESHOLD < Time.time - lastCascadeAnimationTime)
		{ 
			lastCascadeAnimationTime = Time.time;
			SoundManager.sharedManager().playEffectAndDestroy(
				ResourceManager.sharedManager.LoadSound(
					"cascade_hit",
					machineTag));
		}
	}

	private void hideReels()
	{
		foreach (Reel reel in reelSystem.reelsList)
		{
			foreach (Symbol symbol in reel.symbolList)
			{
				symbol.gameObject.SetActive(false);
			}
		}
	}

	private void showReels()
	{
		foreach (Reel reel in reelSystem.reelsList)
		{
			foreach (Symbol symbol in reel.symbolList)
			{
				symbol.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Fills every reel's strip from position 0 after the reel system has been given new symbols.
	/// </summary>
	private void populateReels()
	{
		int reelCount;

		reelCount =  reelSystem.reelsList.Count;
		for (var reelIndex = 0; reelIndex < reelCount; reelIndex++)
		{
			reelSystem.populateStrip(reelIndex, 0);
		}
	}

	/// <summary>
	/// Cascades are not stopped per reel: the stop request is ignored and CanStopReelAnimation
	/// always reports false.
	/// </summary>
	public void StopReelAnimation (int reelIndex, int currentFirstVisibleSymbolOnReel)
	{
	}

	public bool CanStopReelAnimation (int reelIndex)
	{
		return false;
	}

	public bool IsAnimatingSpin ()
	{
		return isAnimatingSpin;
	}
	#endregion

	/// <summary>
	/// Builds a tween without starting it; callers insert it into a flow, which plays it. The tween
	/// moves the symbol vertically by yDistanceToMove at a fixed 1000 units per second, so 300
	/// units take 0.3 s, and onCompletion runs when it finishes.
	/// </summary>
	private GoTween createSymbolMovementTween(
		Symbol managedSymbol,
		float yDistanceToMove,
		Action onCompletion)
	{
		var config = new GoTweenConfig();
		config.setEaseType(GoEaseType.ExpoIn);
		config.addTweenProperty(new PositionTweenProperty(new Vector3(0, yDistanceToMove, 0), true, true));
		config.setEaseType(GoEaseType.SineIn);

		float speed = 1000f;
		float time = Mathf.Abs(yDistanceToMove)/speed;
		var tween = new GoTween(
			managedSymbol.gameObject.transform,
			time,
			config, 
			(completedTween) =>
			{
				onCompletion();
			});

		return tween;
	}
}
