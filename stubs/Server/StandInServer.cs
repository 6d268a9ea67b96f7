// Stand-in for the game server and Weibo's API, on one port of 127.0.0.1, in memory.
// Prints one line per request. A Weibo account's token and name follow from its uid, so a
// saved account still signs in after a restart; the friends are the accounts seen since start.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public static class StandInServer
{
	static List<long> accounts = new List<long>();
	static Dictionary<string, string> nicknames = new Dictionary<string, string>(), scores = new Dictionary<string, string>();
	static List<string> statuses = new List<string>();

	static void Main(string[] args)
	{
		Start(int.Parse(args[0]));
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(int port)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				var context = listener.GetContext();
				var request = context.Request;
				var form = HttpUtility.ParseQueryString(request.HasEntityBody ? new StreamReader(request.InputStream).ReadToEnd() : "");
				Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " " + Fields(request.QueryString) + Fields(form));
				object answer;
				lock (accounts)
					answer = Answer(request.Url.AbsolutePath, request.QueryString, form);
				context.Response.StatusCode = answer == null ? 404 : 200;
				var body = Encoding.UTF8.GetBytes(answer == null ? "" : JsonSerializer.Serialize(answer));
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static string Fields(NameValueCollection fields) { return string.Concat(fields.AllKeys.Select(k => k + "=" + fields[k] + " ")); }

	static string Hash(string text) { return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes("stand-in " + text))); }

	static string Token(long uid) { return Hash(uid.ToString()).Substring(0, 32); }

	static object Answer(string path, NameValueCollection query, NameValueCollection form)
	{
		long uid;
		long.TryParse(query["uid"], out uid);
		bool owner = query["access_token"] == Token(uid);
		switch (path)
		{
		case "/SocialAccountLogin":
			if (string.IsNullOrEmpty(form["User"]))
				return new Dictionary<string, object> { { "result", 0 }, { "message", "no such user" } };
			return new Dictionary<string, object> { { "result", 1 }, { "UID", Convert.ToInt32(Hash(form["User"]).Substring(0, 6), 16) + 1 } };
		case "/SetNickname":
			nicknames[form["UID"]] = form["Nickname"];
			return new { result = 1 };
		case "/SetMyScore":
			scores[form["UID"]] = form["Score"];
			return new { result = 1 };
		case "/GetAnnounce":
			return new { result = Environment.GetEnvironmentVariable("ANNOUNCEMENT") ?? "" };
		case "/oauth2/access_token":
			if (string.IsNullOrEmpty(form["code"]))
				return new { error = "invalid_request" };
			// Every code gets a new random uid, so each Weibo sign-in here is a new account, where
			// Weibo returns the uid of the user who approved.
			uid = 1000000000 + Random.Shared.Next(1000000000);
			accounts.Add(uid);
			return new { access_token = Token(uid), uid = uid.ToString() };
		case "/2/users/show.json":
			if (!owner)
				return new { error = "invalid_access_token" };
			if (!accounts.Contains(uid))
				accounts.Add(uid);
			return new { id = uid, name = "user" + uid % 10000, profile_image_url = "http://tp.example/" + uid + ".jpg" };
		case "/2/friendships/friends/bilateral.json":
			if (!owner)
				return new { error = "invalid_access_token" };
			return new { users = accounts.Where(a => a != uid).Take(int.Parse(query["count"])).Select(a => new { id = a, name = "user" + a % 10000 }) };
		case "/2/statuses/update.json":
			// Posts without checking access_token, which Weibo's API requires for this call.
			statuses.Add(form["status"]);
			return new { id = statuses.Count, text = form["status"] };
		}
		return null;
	}
}
