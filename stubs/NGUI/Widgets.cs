// Stand-in for the NGUI widget library: the widgets (colour, alpha, text, sprite, fill). Nothing is
// drawn headless; a widget keeps the values the game sets, for the host to print.
using UnityEngine;

/// <summary>
/// Base of the UI elements that are drawn: colour with its alpha, height, and the draw call that
/// renders it.
/// </summary>
public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int depth;
	public int height = 100;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Without panels each widget is its own draw call, queued after the transparent queue (3000)
	/// by its depth, in the order a panel gives its draw calls.
	/// </summary>
	public UIDrawCall drawCall {
		get { return new UIDrawCall { renderQueue = 3000 + depth }; }
	}
}

/// <summary>
/// A batch of widgets sent to the renderer; renderQueue orders it among the scene's materials.
/// </summary>
public class UIDrawCall {
	public int renderQueue;
}

/// <summary>
/// A line of text.
/// </summary>
public class UILabel : UIWidget {
	public string text = "";
}

/// <summary>
/// A sprite of the atlas by name, filled to fillAmount (0..1).
/// </summary>
public class UISprite : UIWidget {
	public string spriteName = "";
	float mFillAmount = 1f;

	public float fillAmount {
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// A texture, filled to fillAmount (0..1).
/// </summary>
public class UITexture : UIWidget {
	float mFillAmount = 1f;

	public float fillAmount {
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
