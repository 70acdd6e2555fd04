// Stand-in for the GoKit tween library: localScale tweens (linear), driven by the frame loop.
using System.Collections.Generic;
using UnityEngine;

public enum GoLoopType { PingPong }

public class GoTweenConfig
{
	internal float endScale = 1;
	internal int iterations = 1;

	public GoTweenConfig scale(float endValue)
	{
		endScale = endValue;
		return this;
	}

	// PingPong is the only loop type: odd iterations go back to the start.
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		return this;
	}
}

public static class Go
{
	public static void to(Transform target, float duration, GoTweenConfig config)
	{
		PlatformStandIns.Kept<GoDriver>().tweens.Add(new GoDriver.Tween { target = target, duration = duration, from = target.localScale, to = Vector3.one * config.endScale, iterations = config.iterations });
	}
}

// Kept object that steps every running tween each Update.
class GoDriver : MonoBehaviour
{
	internal class Tween { public Transform target; public float duration, elapsed; public Vector3 from, to; public int iterations; }

	internal readonly List<Tween> tweens = new List<Tween>();

	void Update()
	{
		foreach (Tween tw in tweens.ToArray()) {
			if (tw.target == null) {
				tweens.Remove(tw);
				continue;
			}
			tw.elapsed += Time.deltaTime;
			float total = tw.duration * tw.iterations;
			if (tw.elapsed >= total) tweens.Remove(tw);
			float t = Mathf.Min(tw.elapsed, total);
			int it = Mathf.Min((int)(t / tw.duration), tw.iterations - 1);
			float p = (t - it * tw.duration) / tw.duration;
			if (it % 2 == 1) p = 1 - p;
			tw.target.localScale = tw.from + (tw.to - tw.from) * p;
		}
	}
}
