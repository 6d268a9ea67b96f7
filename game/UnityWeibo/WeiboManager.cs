/*
 * Starts an Android plugin's auth flow and returns its reply to a C# callback through a hidden
 * persistent GameObject, which the plugin messages by object name and AuthResult method.
 */
using UnityEngine;

namespace UnityWeibo {
	public class WeiboManager
	{

		public static void Auth(string url, AuthCallback callback)
        {
			// Each call replaces the stored callback, so only the latest caller receives the
			// result.
			CurrentCallback = callback;
			if (!receiver)
			{
				receiver = new GameObject("WeiboManager", typeof(Receiver));
				Object.DontDestroyOnLoad(receiver);
			}
			Plugin.CallStatic("startAuth", url, receiver.name, "AuthResult");
        }

		// 点评
		public static void AskReview(string text, string caption, string reviewUrl)
        {
			Plugin.CallStatic("askReview", text, caption, reviewUrl);
        }

		// 获取url授权的回调
		public delegate void AuthCallback(string code, bool error);
		private static AuthCallback CurrentCallback { get; set; }

		static AndroidJavaClass Plugin { get { return new AndroidJavaClass("com.Upstream.WeiboPlugin.Weibo"); } }

		// 插件以消息回复到这个对象
		static GameObject receiver;

		class Receiver : MonoBehaviour
		{
			void AuthResult(string code)
			{
				// A null or empty code is reported as an error.
				CurrentCallback(code, string.IsNullOrEmpty(code));
			}
		}


	}

}
