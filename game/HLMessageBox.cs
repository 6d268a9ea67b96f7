/*
 * Shows text, optionally with an OK button; OK hides the box, then runs the stored callback once,
 * cleared first so that callback can show the box again.
 */
using UnityEngine;

public class HLMessageBox : MonoBehaviour
{
	public UILabel label;

	public GameObject okButton;

	System.Action callback;

	public void ShowMessage(string text, bool showButton, System.Action callback = null)
	{
		label.text = text;
		okButton.SetActive(showButton);
		this.callback = callback;
		gameObject.SetActive(true);
	}

	void OK()
	{
		gameObject.SetActive(false);
		var call = callback;
		callback = null;
		if(call != null)
			call();
	}
}
