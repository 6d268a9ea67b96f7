/*
 * Starts each cloud tween at a random point so the clouds don't move in step.
 */
using UnityEngine;

public class HLCloudSet : MonoBehaviour 
{
	public TweenPosition[] tweens;
	
	void Start()
	{
		foreach(TweenPosition tween in tweens)
			tween.tweenFactor = Random.value;
	}
}
