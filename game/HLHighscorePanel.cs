/*
 * Offers to share a score to a social account after a game. The share button is enabled only when
 * a social token is stored. Sharing posts promotionText filled with the score and shows a waiting
 * message. The reply shows the result, and dismissing it returns to the main menu.
 */
using UnityEngine;

public class HLHighscorePanel : MonoBehaviour 
{
	public HLMessageBox messageBox;

	public Texture2D tex;

	public string promotionText;

	public GameObject panel;

	public UILabel figureLabel;

	public int score;

	public UIButton shareButton;

	void Start()
	{
		shareButton.isEnabled = !string.IsNullOrEmpty(PlayerData.Instance.SocialToken);
	}

	void ShareToWeibo()
	{
		AutoShareToWeibo();
		panel.SetActive(false);

	}

	void Quit()
	{
		HLCurtain.Close("Main Menu");
	}

	void AutoShareToWeibo()
	{
		WWWForm post = new WWWForm();
		post.AddField("access_token", PlayerData.Instance.SocialToken);
		// promotionText is a format string whose {0} receives the score.
		post.AddField("status", string.Format(promotionText, score));

		Network.BeginPostHttpContent("https://upload.api.weibo.com/2/statuses/update.json", post, delegate(string result, bool error) {
			print ("aa");
			gameObject.SetActive(false);
			messageBox.ShowMessage(error ? result : "Shared!", true, delegate {
				Quit();
			});
		});

		// This runs right after the request is queued. The callback replaces the message later,
		// since callbacks fire from the network monitor's Update.
		messageBox.ShowMessage("Wait...", false);
	}
}
