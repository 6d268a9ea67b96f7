/*
 * Shows a number that glides to each new targetNumber at a speed set so the trip takes duration
 * seconds, truncated to an integer.
 */
using UnityEngine;

public class HLDynamicFigure : MonoBehaviour
{
	public UILabel label;

	public float duration = 0.8f;

	public float targetNumber;

	float current;

	float speed;

	float lastTarget;

	void Update()
	{
		if(targetNumber != lastTarget)
		{
			lastTarget = targetNumber;
			speed = Mathf.Abs(targetNumber - current) / duration;
		}
		current = Mathf.MoveTowards(current, targetNumber, speed * Time.deltaTime);
		label.text = ((int)current).ToString();
	}
}
