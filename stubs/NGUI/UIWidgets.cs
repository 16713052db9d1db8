// Stand-in for the NGUI 2.x UI library's widgets and panels (no engine or NGUI on this machine).
using UnityEngine;

/// <summary>
/// Base of every drawn UI element. Only the tint is kept; nothing is rendered.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>
	/// The alpha channel of color.
	/// </summary>
	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	/// <summary>
	/// There is no atlas or font to measure, so the widget keeps its current size and position as
	/// its pixel-perfect one.
	/// </summary>
	public virtual void MakePixelPerfect () { }
}

public class UILabel : UIWidget
{
	string mText = "";

	/// <summary>
	/// The shown text; null is kept as an empty string.
	/// </summary>
	public string text
	{
		get { return mText; }
		set { mText = (value != null) ? value : ""; }
	}
}

public class UISprite : UIWidget
{
	string mSpriteName;
	float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	/// <summary>
	/// How much of the sprite is drawn, 0 to 1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;

	/// <summary>
	/// Alpha applied to every widget under the panel, 0 to 1.
	/// </summary>
	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange (UIScrollBar sb);

	/// <summary>
	/// Called with this scroll bar whenever scrollValue changes.
	/// </summary>
	public OnScrollBarChange onChange;

	float mScroll = 0f;

	/// <summary>
	/// Position of the thumb, 0 to 1. Setting a different value notifies onChange.
	/// </summary>
	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float val = Mathf.Clamp01(value);

			if (mScroll != val)
			{
				mScroll = val;
				if (onChange != null) onChange(this);
			}
		}
	}
}

/// <summary>
/// A panel the player can drag; the game only switches it on and off.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
}
