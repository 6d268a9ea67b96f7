/*
 * Sets the sibling UISprite's name from frames by game time, advancing framesPerSecond frames each
 * second.
 */
using UnityEngine;

public class HLSpriteAnimation : MonoBehaviour
{
	public string[] frames;

	public float framesPerSecond = 4f;

	UISprite sprite;

	void Awake()
	{
		sprite = GetComponent<UISprite>();
	}

	void Update()
	{
		sprite.spriteName = frames[(int)(Time.time * framesPerSecond) % frames.Length];
	}
}
