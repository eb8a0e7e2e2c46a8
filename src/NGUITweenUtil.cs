/*
 * Restarts a tween component already attached to a GameObject with new endpoints, plays it forward
 * from the start, and returns it so callers can read its duration.
 */
using UnityEngine;

public class NGUITweenUtil
{
	public static TweenPosition Position(GameObject _obj, Vector3 _from, Vector3 _to)
	{
		TweenPosition tween = _obj.GetComponent<TweenPosition>();
		tween.enabled = true;
		tween.from = _from;
		tween.to = _to;
		tween.ResetToBeginning();
		tween.PlayForward();
		return tween;
	}

	public static TweenAlpha Alpha(GameObject _obj, float _from, float _to)
	{
		TweenAlpha tween = _obj.GetComponent<TweenAlpha>();
		tween.enabled = true;
		tween.from = _from;
		tween.to = _to;
		tween.ResetToBeginning();
		tween.PlayForward();
		return tween;
	}
}
