/*
 * Signs the player in through Weibo and a game server, then opens the main menu. A Weibo
 * authorization code is traded for a token response, which Update checks, saves and passes to
 * LoginBySocialAccount; at Start, a saved response is replayed the same way. That step sends a
 * server login and a Weibo profile request side by side. Each sets its own flag and calls
 * EnterGame, which moves on only once both flags are set.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Text;
using System.Collections.Generic;
using SimpleJSON;

public class HLLoginManager : MonoBehaviour
{
	public string js;
	
	public static string versionCode = "1.3";

	private bool loginFinished;
	private string loginResult;
	
	public GameObject[] panels;
	public HLMessageBox messageBox;
	
	string username;
	
	/// <summary>
	/// Set by the server login and the Weibo profile request; both must be true before EnterGame
	/// continues.
	/// </summary>
	bool serverOK, socialOK;
	
	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = 45;
		
		Network.Initialize();
		PlayerData.Load();
		
		// "Social" holds the login type, and the key named by that type holds the saved token
		// response.
		if (PlayerPrefs.HasKey("Social"))
		{
			var loginType = PlayerPrefs.GetString("Social");
			var loginResult = PlayerPrefs.GetString(loginType);
			LoginBySocialAccount(loginType, loginResult);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The token request's callback only stores the response and sets loginFinished; the
		// response is parsed here.
		if (loginFinished)
		{
			loginFinished = false;
			
			var json = JSON.Parse(loginResult);
			var error = json["error"].Value;
			if (string.IsNullOrEmpty(error))
			{
				PlayerPrefs.SetString("Social", "Weibo");
				PlayerPrefs.SetString("Weibo", loginResult);
				PlayerPrefs.Save();
				
				// LoginBySocialAccount upper-cases the type, so "weibo" matches its "WEIBO" case.
				LoginBySocialAccount("weibo", loginResult);
			}
			else
			{
				messageBox.ShowMessage(error, true, null);
			}
		}
	}
	
	private void LoginBySocialAccount(string type, string json)
	{
		var jsonNode = JSONNode.Parse(json);
		switch (type.ToUpper())
		{
		case "WEIBO":
			string token = jsonNode["access_token"].Value;
			// long.Parse throws if the response has no numeric uid.
			long uid = long.Parse(jsonNode["uid"].Value);
			username = "weibo|" + uid;
			TryLogin(username);
			GetSocialInfo("Weibo", uid, token);
			break;
		}
	}
	
	private void TryLogin(string username)
	{
		foreach (var p in panels)
		{
			p.SetActive(false);
		}
		// The username is sent as both user and password.
		WWWForm form = CreateLoginForm(username, username);
		messageBox.ShowMessage("Please wait...", false, null);
		Network.BeginPostHttpContent("https://game-server.example/SocialAccountLogin", form, LoginResult);
	}
	
	/// <summary>
	/// The password is signed alone under an empty key, then the username and that signed password
	/// are signed together. SortedDictionary keeps the keys ordered for Sign.MakeSign.
	/// </summary>
	public static WWWForm CreateLoginForm(string username, string password)
	{
		WWWForm form = new WWWForm();

		var pwdFields = new SortedDictionary<string, object>();
		pwdFields[string.Empty] = password;
		var pwdSign = Sign.MakeSign(pwdFields, "YOUR_SIGN_KEY");
		
		var fields = new SortedDictionary<string, object>();
		fields["username"] = username;
		fields["password"] = pwdSign;
		var sign = Sign.MakeSign(fields, "YOUR_SIGN_KEY");
	
		form.AddField("User", username);
		form.AddField("Password", pwdSign);
		form.AddField("Sign", sign);
		form.AddField("Version", versionCode);
		
		return form;
	}
	
	private void GetSocialInfo(string type, long uid, string token)
	{
		switch (type.ToUpper())
		{
		case "WEIBO":
			string url = string.Format("https://api.weibo.com/2/users/show.json?uid={0}&access_token={1}",
				uid, token);
			Network.BeginGetHttpContent(url, delegate(string result, bool error) {
				var jsonNode = JSONNode.Parse(result);
				// A failed profile request drops the saved login and player data, and reloads the
				// scene once the message is dismissed.
				if (error || !string.IsNullOrEmpty(jsonNode["error"].Value))
				{
					PlayerPrefs.DeleteKey("Social");
					PlayerPrefs.DeleteKey("Data");
					messageBox.ShowMessage("please login again", true, delegate()
					{ Application.LoadLevel(Application.loadedLevel); });
					return;
				}
				PlayerData.Instance.Username = jsonNode["name"].Value;
				PlayerData.Instance.SocialUID = uid;
				PlayerData.Instance.SocialToken = token;
				
				var call = new WWW(jsonNode["profile_image_url"].Value);
				HLSocialUserDatabase.AddUser(PlayerData.Instance.Username, PlayerData.Instance.SocialUID, call);
				
				// The friends list, up to 200 entries, loads in the background; socialOK is set
				// without waiting for it.
				url = string.Format("https://api.weibo.com/2/friendships/friends/bilateral.json?uid={0}&access_token={1}&count={2}",
					uid, token, 200);
				Network.BeginGetHttpContent(url, delegate(string friendsResult, bool friendsError)
				{
					var retNode = JSONNode.Parse(friendsResult);
					foreach (JSONClass usrJ in retNode["users"].AsArray)
					{
						HLSocialUserDatabase.AddUser(usrJ["name"].Value, long.Parse(usrJ["id"].Value), null);
					}
				});
				
				socialOK = true;
				EnterGame();
			});
			break;
		}
	}
	
	private void EnterGame()
	{
		if (socialOK && serverOK)
		{
			WWWForm form = new WWWForm();
			form.AddField("UID", PlayerData.Instance.UID);
			form.AddField("Nickname", PlayerData.Instance.Username);
			// The nickname update's reply is ignored.
			Network.BeginPostHttpContent("http://203.0.113.10/SetNickname", form,
				delegate(string result, bool error) {
				});
			HLCurtain.Close("Main Menu");
		}
	}
	
	private void LoginResult(string result, bool error)
	{
		print(result);
		var jsonNode = JSON.Parse(result);
		var resultCode = jsonNode["result"].AsInt;
		// Result code 0 is a failure: the message is shown, and the panels hidden by TryLogin come
		// back when it is dismissed. Any other code stores the returned UID and saves it.
		if (resultCode == 0)
		{
			messageBox.ShowMessage(error ? result : jsonNode["message"].Value, true, () =>
			{
				foreach (var p in panels)
				{
					p.SetActive(true);
				}
			});
		}
		else
		{
			serverOK = true;
			
			PlayerData.Instance.UID = jsonNode["UID"].AsInt;
			PlayerData.Save();
			
			EnterGame();
		}
	}
	
	private void LoginByWeibo()
	{
		UnityWeibo.WeiboManager.Auth(weiboURL, AuthCallback);
	}
	
	private void AuthCallback(string code, bool error)
	{
		LoginCallback(code);
	}
	
	/// <summary>
	/// Trades the authorization code for an access token; the reply is handled in Update.
	/// </summary>
	private void LoginCallback(string code)
	{
		WWWForm form = new WWWForm();
		form.AddField("client_id", key);
		form.AddField("client_secret", secret);
		form.AddField("grant_type", "authorization_code");
		form.AddField("code", code);
		form.AddField("redirect_uri", "https://api.weibo.com/oauth2/default.html");
		
		Network.BeginPostHttpContent("https://api.weibo.com/oauth2/access_token", form, delegate(string result, bool e) {
			loginFinished = true;
			loginResult = result;
		});
	}
	
	private AndroidJavaObject webView;
	public string key;
	public string secret;
	public string weiboURL;
}
