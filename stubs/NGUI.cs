// Stand-in for NGUI: widgets keep their state (nothing is drawn), tweens really tween,
// UIEventListener answers its OnClick message, Localization reads the English language file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public int width;
	public float fillAmount = 1f;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}
}

public class UICamera : MonoBehaviour
{
	public static Camera mainCamera { get { return FindObjectsOfType<UICamera>().Select(c => c.GetComponent<Camera>()).FirstOrDefault(); } }
}

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float tweenFactor;
	int direction;

	public void ResetToBeginning()
	{
		tweenFactor = 0f;
		Sample(tweenFactor);
	}

	public void PlayForward() { direction = 1; }
	public void PlayReverse() { direction = -1; }

	void Update()
	{
		if (direction == 0)
			return;
		// The factor moves linearly with time over duration, without the animation curve, play
		// style or delay that NGUI's UITweener has.
		tweenFactor = Mathf.Clamp(tweenFactor + direction * Time.deltaTime / duration, 0f, 1f);
		Sample(tweenFactor);
		if (tweenFactor == (direction > 0 ? 1f : 0f))
			direction = 0;
	}

	protected virtual void Sample(float factor) { }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Sample(float factor) { transform.localScale = from + (to - from) * factor; }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class Localization
{
	static Localization current;
	Dictionary<string, string> values = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (current == null)
			{
				current = new Localization();
				foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization", "English.txt")))
					if (line.Contains('='))
						current.values[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).TrimStart();
			}
			return current;
		}
	}

	public string Get(string key)
	{
		string value;
		return values.TryGetValue(key, out value) ? value : key;
	}
}
