// Stand-in for the NGUI interface library: widgets keep their values (text, colour, slider value,
// toggle and popup state), a popup list runs its change handlers, grids lay their children out,
// tweens run on real frame time so menus fade while the game is paused. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget { }

public class UITexture : UIWidget {
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour {
	public void Refresh () { }
}

public class UISlider : MonoBehaviour {
	public float value;
	public Transform foreground;
	public void ForceUpdate () {
		if (foreground != null) foreground.localScale = new Vector3(Mathf.Clamp01(value), 1f, 1f);
	}
}

public class UIScrollBar : MonoBehaviour {
	public float value;
}

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f);
	public void UpdateColor (bool shouldBeEnabled, bool immediate) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = shouldBeEnabled ? Color.white : disabledColor;
	}
}

public class UIToggle : MonoBehaviour {
	public bool value;
	public bool isChecked { get { return value; } set { this.value = value; } }
}

// Runs its handlers each time its value changes.
public class UIPopupList : MonoBehaviour {
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string selected;

	public string value {
		get { return selected; }
		set {
			if (selected == value) return;
			selected = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class EventDelegate {
	public delegate void Callback ();
	Callback call;

	public EventDelegate (Callback call) { this.call = call; }

	public static void Execute (List<EventDelegate> list) {
		foreach (EventDelegate d in list.ToArray()) d.call();
	}
}

// Lays its children out in a column on its next update when asked.
public class UIGrid : MonoBehaviour {
	public float cellHeight = 50f;
	public bool repositionNow;

	void Update () {
		if (!repositionNow) return;
		repositionNow = false;
		int i = 0;
		foreach (Transform child in transform) child.localPosition = new Vector3(0f, -cellHeight * i++, 0f);
	}
}

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, PingPong }
	public Style style;
	public float duration = 1f;
	public float factor;
	float direction = 1f;

	void Update () {
		factor += direction * Engine.FrameTime / System.Math.Max(duration, 0.0001f);
		if (style == Style.PingPong && (factor >= 1f || factor <= 0f)) direction = -direction;
		factor = Mathf.Clamp01(factor);
		Sample(factor);
		if (style == Style.Once && factor >= 1f) enabled = false;
	}

	// Back to the start.
	public void Reset () {
		factor = 0f;
		direction = 1f;
		Sample(0f);
	}

	// Runs it to its end.
	public void Play () { enabled = true; }

	protected abstract void Sample (float f);
}

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;
	public float value = 1f;

	protected override void Sample (float f) { value = Mathf.Lerp(from, to, f); }
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample (float f) { transform.localScale = from + (to - from) * f; }
}

public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample (float f) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, f);
	}
}

public static class NGUITools {
	public static void SetActive (GameObject go, bool state) { go.SetActive(state); }
}
