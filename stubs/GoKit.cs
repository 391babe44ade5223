// Stand-in for the GoKit tween library: not GoKit, only the members this project calls, written from its
// callers. Tweens are driven by time: the Go behaviour advances each playing flow by Time.deltaTime on
// every frame of the engine stand-in's loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType
{
	ExpoIn,
	SineIn
}

public class PositionTweenProperty
{
	public PositionTweenProperty(Vector3 endValue, bool isRelative, bool useLocalPosition)
	{
		this.endValue = endValue;
	}

	/// <summary>The offset from where the transform stood when the tween started.</summary>
	public Vector3 endValue { get; private set; }
}

public class GoTweenConfig
{
	internal GoEaseType easeType;
	internal readonly List<PositionTweenProperty> properties = new List<PositionTweenProperty>();

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig addTweenProperty(PositionTweenProperty property)
	{
		properties.Add(property);
		return this;
	}
}

public abstract class AbstractGoTween
{
	/// <summary>Sets the tween to this much time after its start; true once it has ended.</summary>
	internal abstract bool goTo(float elapsed);
}

public class GoTween : AbstractGoTween
{
	Transform target;
	float duration;
	GoTweenConfig config;
	Action<AbstractGoTween> onComplete;
	Vector3 start;
	bool started;
	bool completed;

	public GoTween(Transform target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		this.onComplete = onComplete;
	}

	internal override bool goTo(float elapsed)
	{
		if (completed)
		{
			return true;
		}
		if (!started)
		{
			started = true;
			start = target.position;
		}
		float t = duration <= 0f || elapsed >= duration ? 1f : elapsed / duration;
		float eased = config.easeType == GoEaseType.ExpoIn
			? (t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1)))
			: 1f - (float)Math.Cos(t * Math.PI / 2);
		if (t == 1f)
		{
			eased = 1f;
		}
		Vector3 position = start;
		foreach (PositionTweenProperty property in config.properties)
		{
			position = position + new Vector3(property.endValue.x * eased, property.endValue.y * eased, property.endValue.z * eased);
		}
		target.position = position;
		if (t == 1f)
		{
			completed = true;
			if (onComplete != null)
			{
				onComplete(this);
			}
		}
		return completed;
	}
}

/// <summary>Starts each inserted tween at its time and calls its handler after the last one ends.</summary>
public class GoTweenFlow : AbstractGoTween
{
	readonly List<KeyValuePair<float, AbstractGoTween>> items = new List<KeyValuePair<float, AbstractGoTween>>();
	Action<AbstractGoTween> onComplete;
	float elapsed;

	public bool autoRemoveOnComplete { get; set; }

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		items.Add(new KeyValuePair<float, AbstractGoTween>(startTime, tween));
		return this;
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		this.onComplete = onComplete;
	}

	public void play()
	{
		Go.addTween(this);
	}

	internal override bool goTo(float elapsed)
	{
		this.elapsed = elapsed;
		bool ended = true;
		foreach (KeyValuePair<float, AbstractGoTween> item in items)
		{
			ended &= elapsed >= item.Key && item.Value.goTo(elapsed - item.Key);
		}
		if (ended && onComplete != null)
		{
			onComplete(this);
		}
		return ended;
	}

	internal bool advance(float deltaTime)
	{
		return goTo(elapsed + deltaTime);
	}
}

/// <summary>Only the type is used.</summary>
public class GoTweenChain : AbstractGoTween
{
	internal override bool goTo(float elapsed)
	{
		return true;
	}
}

/// <summary>The behaviour that advances the playing tweens, made on the first tween played.</summary>
public class Go : MonoBehaviour
{
	readonly List<GoTweenFlow> playing = new List<GoTweenFlow>();

	internal static void addTween(GoTweenFlow flow)
	{
		Go go = FindObjectOfType<Go>() ?? new GameObject("GoKit").AddComponent<Go>();
		go.playing.Add(flow);
	}

	void Update()
	{
		foreach (GoTweenFlow flow in playing.ToArray())
		{
			if (flow.advance(Time.deltaTime))
			{
				playing.Remove(flow);
			}
		}
	}
}
