// Stand-in for the Weibo plug-in's Java side (com.Upstream.WeiboPlugin.Weibo): no Weibo SDK,
// the user approves at once and a fresh authorisation code goes back by message.
using System;
using UnityEngine;

namespace com.Upstream.WeiboPlugin
{
	public class Weibo
	{
		public static void startAuth(string url, string objectName, string method)
		{
			GameObject.Find(objectName).SendMessage(method, Guid.NewGuid().ToString("N"));
		}

		public static void askReview(string text, string caption, string url)
		{
			UnityEngine.Object.print("review dialog: " + caption + " | " + text + " | " + url);
		}
	}
}
