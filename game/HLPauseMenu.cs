/*
 * Show activates the pause menu, and the Resume message hides it again.
 */
using UnityEngine;

public class HLPauseMenu : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	void Resume()
	{
		gameObject.SetActive(false);
	}
}
