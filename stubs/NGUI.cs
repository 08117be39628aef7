// Stand-ins for the NGUI widgets and tweens that the GUI scripts call (global namespace, as in NGUI):
// plain widget state, buttons and sliders that the host works, and tweens that move their value over
// their duration in unscaled time.
using UnityEngine;

public class UISprite : MonoBehaviour {
	public Color color = new Color(1, 1, 1);
}

public class UILabel : MonoBehaviour {
	public string text;
}

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
	public System.Action onClick;

	/// <summary>A click from the host: it fires only while the button is enabled and active.</summary>
	public void Click() {
		if (isEnabled && gameObject.activeInHierarchy)
			onClick();
	}
}

public class UISlider : MonoBehaviour {
	public System.Action onChange;
	float current;

	public float value {
		get => current;
		set {
			current = value;
			onChange?.Invoke();
		}
	}
}

public abstract class UITweener : MonoBehaviour {
	public float duration;
	float elapsed;
	bool running;

	protected void Play(float seconds) {
		duration = seconds;
		elapsed = 0;
		running = true;
		if (seconds <= 0)
			TweenUpdate();
	}

	/// <summary>Sent by the engine each frame after LateUpdate.</summary>
	protected void TweenUpdate() {
		if (!running)
			return;
		elapsed += Engine.step;
		float factor = duration > 0 ? System.Math.Min(1, elapsed / duration) : 1;
		Sample(factor);
		running = factor < 1;
	}

	protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener {
	public float from, to;

	/// <summary>Fades the alpha of the UISprite on go.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tween.from = go.GetComponent<UISprite>().color.a;
		tween.to = alpha;
		tween.Play(duration);
		return tween;
	}

	protected override void Sample(float factor) {
		UISprite sprite = GetComponent<UISprite>();
		Color c = sprite.color;
		c.a = from + (to - from) * factor;
		sprite.color = c;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	/// <summary>Moves go's localPosition.</summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.Play(duration);
		return tween;
	}

	protected override void Sample(float factor) => transform.localPosition = from + (to - from) * factor;
}
