/*
 * Picks the game's result handler from the static Type chosen before the scene loaded. Rush also
 * cancels the game's pending invokes and shows the first level's briefing.
 */
using UnityEngine;

public class HLModeManager : MonoBehaviour 
{
	public enum GameType
	{
		Normal,
		Rush
	}

	public HLNormalMode normal;

	public HLRushMode rush;

	public HLGame game;

	/// <summary>
	/// Static so the choice survives the scene load. It defaults to Normal.
	/// </summary>
	public static GameType Type
	{
		get;
		set;
	}

	void Start()
	{
		switch(Type)
		{
			case GameType.Normal:
			{
				game.resultHandler = normal;
				break;
			}
			case GameType.Rush:
			{
				game.CancelInvoke();
				rush.BeginFirstLevel();
				game.resultHandler = rush;
				break;
			}
		}
	}
}
