/*
 * Posts a fixed score to the score endpoint and prints the reply to the console.
 */
using UnityEngine;

public class NetworkTest : MonoBehaviour 
{
	void Start()
	{
		Network.Initialize();

		WWWForm post = new WWWForm();
		post.AddField("UID", 1052);
		post.AddField("Score", 3953);
		Network.BeginPostHttpContent("http://203.0.113.10/SetMyScore", post, delegate(string result, bool error) {
			print (result);
		});
	}

	void Update()
	{
	}
}
