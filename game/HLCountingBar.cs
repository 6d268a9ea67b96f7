/*
 * Shows a value as truncated integer text and as a bar of width size * current / max. For example,
 * size 200, max 10 and current 2.5 give width 50.
 */
using UnityEngine;

public class HLCountingBar : MonoBehaviour 
{
	public float size;
	
	public UISprite barSprite;

	public UILabel label;

	public void RefreshState(float max, float current)
	{
		label.text = ((int)current).ToString();

		barSprite.width = (int)(size * (current/max));
	}
}
