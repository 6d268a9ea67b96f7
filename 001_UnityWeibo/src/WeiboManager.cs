namespace UnityWeibo {
	/// <summary>
	/// All members are static, so callers never create an instance.
	/// </summary>
	public class WeiboManager
	{

		/// <summary>
		/// Results go to the callback as an authorization code plus an error flag.
		/// </summary>
		public static void Auth(string url, AuthCallback callback)
        {

        }

		// 点评
		public static void AskReview(string text, string caption, string reviewUrl)
        {

        }

		// 获取url授权的回调
		public delegate void AuthCallback(string code, bool error);
		private static AuthCallback CurrentCallback { get; set; }


	}

}
