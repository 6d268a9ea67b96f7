/*
 * Runs a sequence of levels, each needing a score, combo or chain target. ProcessResult checks the
 * finished round against the current level. It then ends the run, briefs the next level, or skips
 * past a failed bonus level with the score from before it. StartNextLevel advances currentIndex,
 * and Update keeps the indicator's clear flag in step with the live game values.
 */
using UnityEngine;

public class HLRushMode : HLGameResultHandler 
{
	/// <summary>
	/// Holds one level's goal: target is compared with score, max combo or max chain depending on
	/// type. A bonus level can be failed without ending the run.
	/// </summary>
	[System.Serializable]
	public class Level
	{
		public enum Type : int
		{
			Score,
			Combo,
			Chain
		}
		public bool bonus;
		public Type type;
		public int target;
	}

	int currentIndex;

	/// <summary>
	/// Holds the score carried between levels. A failed bonus level resets the game score to this
	/// value.
	/// </summary>
	int scoreUntilNow;

	public Level[] levels;

	public HLMessageBox messageBox;

	public HLLevelIndicator indicator;

	public HLGame game;

	Level currentLevel
	{
		get
		{
			return levels[currentIndex];
		}
	}

	Level nextLevel
	{
		get
		{
			// Callers use this only while currentIndex is below the last index, so currentIndex +
			// 1 stays in range.
			return levels[currentIndex + 1];
		}
	}

	public override void ProcessResult (int score, int maxChain, int maxCombo)
	{
		bool pass = false;
		switch(currentLevel.type)
		{
			case Level.Type.Score:
			{
				pass = score >= currentLevel.target;
				break;
			}
			case Level.Type.Combo:
			{
				pass = maxCombo >= currentLevel.target;
				break;
			}
			case Level.Type.Chain: 
			{
				pass = maxChain >= currentLevel.target;
				break;
			}
		}

		if(pass)
		{
			scoreUntilNow = score;
			// Passing the last level wins the run.
			if(currentIndex == levels.Length - 1)
			{
				//win

				messageBox.ShowMessage(Localization.instance.Get("GameOver") + "\n" + Localization.instance.Get("FinalScore") + scoreUntilNow,true, delegate 
				{
					HLSoundManager.Instance.volume = 0;
					HLCurtain.Close("Main Menu");
				});
			}
			else
				StartNextLevel(true);
		}
		else
		if(currentLevel.bonus && currentIndex < levels.Length - 1)
		{
			// A failed bonus level keeps the run going but discards its points. For example, 800
			// carried in and 1200 at the end resets to 800.
			game.Score = scoreUntilNow;
			StartNextLevel(false);
		}
		else
		{
			scoreUntilNow = score;
			messageBox.ShowMessage(Localization.instance.Get("LevelFailed") + "\n" + Localization.instance.Get("FinalScore") + scoreUntilNow,true, delegate 
			{
				HLSoundManager.Instance.volume = 0;
				HLCurtain.Close("Main Menu");
			});
		}

		// Every branch points the scoreboard at the carried score.
		game.scoreBoard.targetScore = scoreUntilNow;
	}

	public void BeginFirstLevel()
	{
		indicator.gameObject.SetActive(true);
		// Localization keys are built from the type name, for example "TargetCombo".
		indicator.content.text = Localization.instance.Get("Target" + currentLevel.type) + "\n" + currentLevel.target;

		// game.StartGame runs only when the briefing is dismissed.
		messageBox.ShowMessage(Localization.instance.Get("FirstLevel") + "\n" + Localization.instance.Get("Target" + currentLevel.type) + currentLevel.target, true, game.StartGame);
	}

	public void StartNextLevel(bool win)
	{
		indicator.gameObject.SetActive(true);
		indicator.content.text = Localization.instance.Get("Target" + nextLevel.type) + "\n" + nextLevel.target;

		string bonus = nextLevel.bonus ? (Localization.instance.Get("BonusLevel") + "\n") : string.Empty;

		messageBox.ShowMessage((win ? Localization.instance.Get("LevelClear") : Localization.instance.Get("LevelFailed")) + "\n" + Localization.instance.Get("NextLevel") + "\n" + bonus + Localization.instance.Get("Target" + nextLevel.type) + "\n" + nextLevel.target, true, StartNewGame);
		// The index advances after the message is built, so nextLevel above meant the upcoming
		// level. By the time StartNewGame runs, currentLevel is that level.
		currentIndex ++;
	}
	
	void StartNewGame()
	{
		game.RestartGame();
	}

	void Update()
	{
		switch(currentLevel.type)
		{
			case Level.Type.Score:
			{
				indicator.clear = game.Score >= currentLevel.target;
				break;
			}
			case Level.Type.Combo:
			{
				indicator.clear = game.MaxCombo >= currentLevel.target;
				break;
			}
			case Level.Type.Chain:
			{
				indicator.clear = game.MaxChain >= currentLevel.target;
				break;
			}
		}
	}
}
