/*
 * Shows a server announcement once per run and then hands over to other UI objects. The static
 * flag outlives scene loads, so only the first Awake fetches the text, wires the button and hides
 * the activations until a click. Later Awakes call Click at once.
 */
using UnityEngine;

public class HLAnnouncement : MonoBehaviour 
{
	public UILabel label;

	public GameObject[] activations;

	public UIEventListener button;

	static bool started;

	void Awake()
	{
		HLCurtain.Open();

		if(started)
		{
			Click(null);
		}
		else
		{
			started = true;

			Network.Initialize();
			string lang = Application.systemLanguage.ToString();
			// The system language name, such as "English", goes into the query. On error the label
			// keeps its existing text.
			Network.BeginGetHttpContent(string.Format("http://203.0.113.10/GetAnnounce?Language={0}", lang), delegate(string result, bool error) {
				if(error) return;

				SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(result);
				label.text = node["result"].Value;
			});

			if(button)
				button.onClick = Click;

			foreach(GameObject gameObject in activations)
				gameObject.SetActive(false);
		}
	}

	void Click(GameObject obj)
	{
		gameObject.SetActive(false);

		foreach(GameObject activation in activations)
			activation.SetActive(true);
	}
}
