// Stand-in for the LeanTween tweening library: rotateLocal and move, run over game time with the
// "ease" option (easeOutQuad, easeInOutQuad; linear otherwise).
using System;
using System.Collections;
using UnityEngine;

public enum LeanTweenType { easeOutQuad, easeInOutQuad }

public static class LeanTween
{
	public static void rotateLocal(GameObject gameObject, Vector3 to, float time, Hashtable optional)
	{
		Transform t = gameObject.transform;
		Quaternion from = t.localRotation, target = Quaternion.Euler(to);
		object ease = optional["ease"];
		Tween.Run(gameObject, time, 0, f => t.localRotation = Quaternion.Slerp(from, target, Ease(ease, f)));
	}

	public static void move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = t.position;
		Tween.Run(gameObject, time, 0, f => t.position = from + (to - from) * f);
	}

	static float Ease(object ease, float f)
	{
		if(ease is LeanTweenType.easeOutQuad) return f * (2 - f);
		if(ease is LeanTweenType.easeInOutQuad) return f < 0.5f ? 2 * f * f : 1 - 2 * (1 - f) * (1 - f);
		return f;
	}
}

// One tween on its object, shared by LeanTween and AnimateScale: after the delay it applies the
// fraction of its time that has passed each frame, then removes itself.
class Tween : MonoBehaviour
{
	float duration, delay, elapsed;
	Action<float> apply;

	internal static void Run(GameObject target, float duration, float delay, Action<float> apply)
	{
		Tween tween = target.AddComponent<Tween>();
		tween.duration = duration;
		tween.delay = delay;
		tween.apply = apply;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if(elapsed < delay) return;
		float f = duration > 0 ? Math.Min(1, (elapsed - delay) / duration) : 1;
		apply(f);
		if(f >= 1) Destroy(this);
	}
}
