/*
 * Handles the end of a normal game by recording and uploading a new best score, paying money and
 * showing the result box.
 */
using UnityEngine;

public class HLNormalMode : HLGameResultHandler 
{
	public HLResultBox messageBox;

	public HLHighscorePanel highscorePanel;

	public override void ProcessResult (int score, int maxChain, int maxCombo)
	{
		if(score > PlayerData.Instance.ScoreRecord)
		{
			PlayerData.Instance.ScoreRecord = score;
			WWWForm post = new WWWForm();
			post.AddField("UID", PlayerData.Instance.UID);
			post.AddField("Score", score);
            post.AddField("Version", HLLoginManager.versionCode);
			// The reply is ignored, because the record is already stored locally.
			Network.BeginPostHttpContent("http://203.0.113.10/SetMyScore", post, delegate(string result, bool error) {

			});
		}

		// Money earned is score / 30 with integer division, so 95 gives 3.
		PlayerData.Instance.Money += score / 30;
		PlayerData.Save();

		messageBox.score.targetNumber = score;
		messageBox.maxChain.targetNumber = maxChain;
		messageBox.maxCombo.targetNumber = maxCombo;

		messageBox.ShowMessage(score.ToString(), true, delegate {
			// ScoreRecord is already raised above, so a new record always shows the panel.
			// Otherwise the score must beat 90% of the record: with a record of 1000, it needs
			// more than 900.
			if(score > PlayerData.Instance.ScoreRecord * 0.9f)
			{
				highscorePanel.score = score;
				highscorePanel.figureLabel.text = score.ToString();
				highscorePanel.gameObject.SetActive(true);
			}
			else
			{
				HLSoundManager.Instance.volume = 0;
				HLCurtain.Close("Main Menu");
			}
		});
	}
}
