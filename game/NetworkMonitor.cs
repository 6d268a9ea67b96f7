/*
 * Polls the request list each frame and survives scene loads. It fires each finished request's
 * callback and removes that request from the list.
 */
using UnityEngine;

public class NetworkMonitor : MonoBehaviour 
{
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		for(int i = 0;i < Network.Requests.Count;i ++)
		{
			Network.WWWRequest request = Network.Requests[i];
			if(request.www.isDone)
			{
				//Invoke callback;
				if(string.IsNullOrEmpty(request.www.error))
				{
					request.callback(request.www.text);
				}
				else
				{
					request.callback(request.www.error, true);
				}
				Network.Requests.RemoveAt(i);
				// Stepping back after RemoveAt keeps the following request from being skipped.
				i--;
			}
		}
	}
}
