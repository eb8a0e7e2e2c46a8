// Stand-in for the NGUI interface library: the widgets (UIWidget, UILabel, UISprite, UIButton,
// UIScrollView, UIGrid, UIPanel) and the tweens that the game drives. Not NGUI: nothing is drawn;
// widgets keep their state, and tweens move their values in unscaled time while enabled.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float aspectRatio { get { return (float)width / height; } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int maxLineCount;
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
}

public class UIScrollView : MonoBehaviour { }

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
}

/// <summary>Runs from 0 to 1 over duration (forward) or back (reverse), then disables itself.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float mFactor;
	int mDirection = 1;

	public void ResetToBeginning()
	{
		mFactor = mDirection > 0 ? 0f : 1f;
		OnUpdate(mFactor);
	}

	public void PlayForward()
	{
		mDirection = 1;
		enabled = true;
	}

	public void PlayReverse()
	{
		mDirection = -1;
		enabled = true;
	}

	void Update()
	{
		mFactor = Mathf.Clamp01(mFactor + mDirection * Time.unscaledDeltaTime / duration);
		OnUpdate(mFactor);
		if (mFactor == (mDirection > 0 ? 1f : 0f)) enabled = false;
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	public float value = 1f;
	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}
