// Stand-in for the GUI kit the scripts use: UIManager, panels, SpriteText, UIButton, fonts and the
// scale animation. Nothing is drawn: panel transitions complete at once, and text set on a
// SpriteText is written to standard output.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public static UIManager instance;
	public object FocusObject;

	void Awake() { instance = this; }
}

public class EZTransition { }

public class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);
	List<TransitionCompleteDelegate> tempDelegates = new List<TransitionCompleteDelegate>();

	public bool IsShowing { get; private set; }

	public void Reveal() { IsShowing = true; TransitionCompleted(); }
	public void Dismiss() { IsShowing = false; TransitionCompleted(); }

	// Called once, when the next transition completes.
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del) { tempDelegates.Add(del); }

	void TransitionCompleted()
	{
		List<TransitionCompleteDelegate> due = tempDelegates;
		tempDelegates = new List<TransitionCompleteDelegate>();
		foreach(TransitionCompleteDelegate del in due) del(this, null);
	}
}

public class UIBistateInteractivePanel : UIPanelBase
{
	// There is no panel on screen to click inside, so any left click is outside it.
	public bool dismissOnOutsideClick = true;

	void Update()
	{
		if(dismissOnOutsideClick && IsShowing && Input.GetMouseButtonDown(0)) Dismiss();
	}
}

public class SpriteText : MonoBehaviour
{
	public TextAsset font;
	string text = "";

	public string Text
	{
		get { return text; }
		set { text = value; Console.WriteLine(value); }
	}
}

public class UIButton : MonoBehaviour
{
	public Color color;
}

public class SpriteFont
{
	// Every character is 10 wide.
	public float GetWidth(string str) { return 10 * str.Length; }
}

public static class FontStore
{
	public static SpriteFont GetFont(TextAsset fontDef) { return new SpriteFont(); }
}

public class EZAnimation
{
	public enum ANIM_MODE { FromTo }
	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	// Overshoots and settles, like a spring let go.
	public static float elasticOut(float time, float start, float delta, float duration)
	{
		float t = time / duration, period = 0.3f;
		if(t <= 0 || t >= 1) return start + (t <= 0 ? 0 : delta);
		return start + delta + delta * MathF.Pow(2, -10 * t) * MathF.Sin((t - period / 4) * 2 * MathF.PI / period);
	}
}

public static class AnimateScale
{
	public static void Do(GameObject sub, EZAnimation.ANIM_MODE mode, Vector3 start, Vector3 dest, EZAnimation.Interpolator interp, float dur, float delay, EZAnimation.CompletionDelegate startDel, EZAnimation.CompletionDelegate del)
	{
		Transform t = sub.transform;
		Tween.Run(sub, dur, delay, f => t.localScale = start + (dest - start) * interp(f * dur, 0, 1, dur));
	}
}
