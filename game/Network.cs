/*
 * Queues HTTP requests with their callbacks in a static list. The NetworkMonitor object created by
 * Initialize polls that list each frame and fires a callback once its request finishes. Initialize
 * must run before callbacks can fire, and calling it again does nothing while the monitor exists.
 * Callbacks receive the response text, or the error text with error set to true.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Network 
{
	/// <summary>
	/// error defaults to false, so success can be reported with the text alone.
	/// </summary>
	public delegate void RequestCallback(string result, bool error = false);

	static SortedDictionary<string, object> param;

	static WWWForm form;

	static GameObject monitor;

	static List<WWWRequest> requests = new List<WWWRequest>();

	public static void Initialize()
	{
		if(!monitor)
			monitor = new GameObject("Network Monitor", typeof(NetworkMonitor));
	}

	public enum RequestType : int
	{
		Register,
		Login,
		SaveLevel,
		SaveProp,
		UseInfo,
		SaveGold,
		UserAchievement,
		SaveCard,
		GetItems,
		GetAchievements,
		Rank,
		MyRank,
		SaveAppleOrder
	};

	/// <summary>
	/// Pairs a pending download with the callback to run when it finishes.
	/// </summary>
	public struct WWWRequest
	{
		public WWW www;

		public RequestCallback callback;

		public RequestType type;
	}

	public static List<WWWRequest> Requests
	{
		get
		{
			return requests;
		}
	}

	public static void BeginGetHttpContent(RequestType type, RequestCallback callback)
	{
		WWWRequest request = new WWWRequest();
		request.type = type;
		request.callback = callback;
		requests.Add(request);
	}	

	public static void BeginPostHttpContent(RequestType type, RequestCallback callback)
	{
		WWWRequest request = new WWWRequest();
		request.type = type;
		request.callback = callback;
		requests.Add(request);
	}

	public static void BeginGetHttpContent(string url, RequestCallback callback)
	{
		WWWRequest request = new WWWRequest();
		request.callback = callback;
		// Creating the WWW object starts the download at once, and the list only tracks it.
		request.www = new WWW(url);
		requests.Add(request);
	}	
	
	public static void BeginPostHttpContent(string url, WWWForm form, RequestCallback callback)
	{
		WWWRequest request = new WWWRequest();
		request.callback = callback;
		// Passing a form makes the request a POST.
		request.www = new WWW(url, form);
		requests.Add(request);
	}
}
