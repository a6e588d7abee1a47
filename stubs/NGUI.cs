// Stand-in for NGUI, the UI kit of the scripts: labels, sprites, textures, panels, buttons that the
// host clicks (OnClick, as NGUI sends it), tweens that play from their start and then stop, and sounds
// (printed).
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UISprite : MonoBehaviour {
	public string spriteName = "";
}

public class UITexture : MonoBehaviour {
	public Texture mainTexture;
	public int depth;
}

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
}

public class UIButton : MonoBehaviour {
}

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick () {
		if (enabled)
			(target ?? gameObject).SendMessage(functionName, gameObject);
	}
}

public class UIButtonActivate : MonoBehaviour {
	public GameObject target;

	void OnClick () {
		if (enabled && target != null)
			target.SetActive(true);
	}
}

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public float tweenFactor;

	public void ResetToBeginning () {
		tweenFactor = 0f;
		Sample(0f);
	}

	void Update () {
		tweenFactor = Mathf.Lerp(0f, 1f, tweenFactor + Time.deltaTime / duration);
		Sample(tweenFactor);
		if (tweenFactor >= 1f)
			enabled = false;
	}

	protected abstract void Sample (float factor);
}

public class TweenPosition : UITweener {
	public Vector3 from, to;
	protected override void Sample (float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Sample (float factor) { transform.localScale = from + (to - from) * factor; }
}

public static class NGUITools {
	public static void PlaySound (AudioClip clip, float volume = 1f) {
		Debug.Log("Sound " + clip.name);
	}
}
