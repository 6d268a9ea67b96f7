using UnityEngine;

public class HLHighscoreInspector : MonoBehaviour 
{
	public UILabel highscore;
	// Update is called once per frame
	void Update () 
	{
		// Polled every frame so record changes show up without any notification.
		highscore.text = PlayerData.Instance.ScoreRecord.ToString();
	}
}
