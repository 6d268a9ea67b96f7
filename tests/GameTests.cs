using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Keeps only the lines containing " | ", which are the board rows, so boards from two screens
	/// can be compared while the score, timer and other UI lines differ.
	/// </summary>
	static string Board(string screen) { return string.Join("\n", screen.Split('\n').Where(l => l.Contains(" | "))); }

	[Fact]
	public void SignsTheLoginFormsFields()
	{
		// The password is signed on its own first, and that digest becomes the password field of
		// the second signing; SortedDictionary fixes the key order that goes into each sign.
		var pwdFields = new SortedDictionary<string, object> { { string.Empty, "weibo|12345" } };
		Assert.Equal("1cfae05f3718ed7edd1692e19f1b8ae7", Sign.MakeSign(pwdFields, "YOUR_SIGN_KEY"));
		var fields = new SortedDictionary<string, object> { { "username", "weibo|12345" }, { "password", "1cfae05f3718ed7edd1692e19f1b8ae7" } };
		Assert.Equal("653554a1edf7703e24e1b89f927c4bf4", Sign.MakeSign(fields, "YOUR_SIGN_KEY"));
	}

	[Fact]
	public void PlayerDataSavedIsLoadedBack()
	{
		// Points the in-process PlayerData at a fresh prefs file, so the Load call reads back only
		// what Save just wrote.
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Host.Prefs());
		PlayerData.Instance.Username = "user1";
		PlayerData.Instance.Money = 120;
		PlayerData.Instance.ScoreRecord = 48;
		PlayerData.Save();
		// Money is cleared before Load, so the 120 in the assertion can only come from the saved
		// file.
		PlayerData.Instance.Money = 0;
		Assert.True(PlayerData.Load());
		Assert.Equal(new object[] { "user1", 120, 48 }, new object[] { PlayerData.Instance.Username, PlayerData.Instance.Money, PlayerData.Instance.ScoreRecord });
	}

	[Fact]
	public void RoundRemovesOnlyChainsOfThreeOfOneKind()
	{
		// The script waits 6 s for the countdown, then drags three tiles that must leave the board
		// unchanged, then a two-tile chain that is too short, then a three-tile chain at 4,5 5,5
		// 5,4 that removes tiles. It waits 1 s so the board refills before the last screen.
		string output = Host.Play("Scene", "wait 6; screen; drag 0,0 0,1 0,2; screen; drag 0,0 0,1; screen; drag 4,5 5,5 5,4; wait 1; screen");
		// Screens splits after each "music:" line, so screens[i] is what the i-th screen command
		// printed.
		var screens = Host.Screens(output);
		Assert.Contains("UI/Countdown: START", screens[0]);
		Assert.Equal(Board(screens[0]), Board(screens[1]));
		Assert.Equal(Board(screens[0]), Board(screens[2]));
		Assert.Contains("UI/Score: 0", screens[2]);
		Assert.NotEqual(Board(screens[0]), Board(screens[3]));
		Assert.DoesNotContain("-", Board(screens[3]));
		// 3 tiles at combo 1: 3 * 1.4^0 * (1 + 1/5) + 1 * 1 * 0.7 = 4.3
		Assert.Contains("UI/Score: 4", screens[3]);
	}

	[Fact]
	public void EscapePausesTheClockUntilResume()
	{
		// Escape comes right after the countdown, so the timer is frozen at 59 through the 3 s
		// pause and falls only after Resume: 59 - 3 = 56.
		string output = Host.Play("Scene", "wait 6; key Escape; wait 3; screen; send PauseMenu Resume; wait 3; screen");
		var screens = Host.Screens(output);
		Assert.Contains("UI/Timer: 59", screens[0]);
		Assert.Contains("UI/PauseMenu/Text: Paused", screens[0]);
		Assert.Contains("UI/Timer: 56", screens[1]);
	}

	[Fact]
	public void TimeUpShowsTheResultOnce()
	{
		// Waiting 66 s covers the 6 s countdown plus the full clock, and the screen after OK must
		// show no second result box.
		string output = Host.Play("Scene", "wait 66; screen; send ResultBox OK; wait 1; screen");
		Assert.Contains("UI/Timer: 0", output);
		Assert.Contains("ResultBox", Host.Screens(output)[0]);
		Assert.DoesNotContain("ResultBox", Host.LastScreen(output));
	}

	[Fact]
	public void SavedWeiboAccountSignsInToMainMenu()
	{
		string prefs = Host.SavedAccount();
		string uid = SimpleJSON.JSON.Parse(Host.Read(prefs)["Weibo"])["uid"].Value;
		string output = Host.Play("Login", "wait 3; screen", prefs);
		Assert.Contains("POST /SocialAccountLogin User=weibo|" + uid, output);
		Assert.Contains("GET /2/friendships/friends/bilateral.json uid=" + uid, output);
		// The server's reply to the social login is the first output line starting {"result":1,
		// and its UID is what the game must reuse for SetNickname and store in the saved Data XML.
		string serverUid = SimpleJSON.JSON.Parse(output.Split('\n').First(l => l.StartsWith("{\"result\":1")))["UID"].Value;
		// The nickname is "user" plus the Weibo uid modulo 10000, so a uid of 1234567 gives
		// user4567.
		Assert.Contains("POST /SetNickname UID=" + serverUid + " Nickname=user" + long.Parse(uid) % 10000, output);
		Assert.Contains("<UID>" + serverUid + "</UID>", Host.Read(prefs)["Data"]);
		Assert.Contains("UI/Announcement/Text: Welcome back", Host.LastScreen(output));
	}

	[Fact]
	public void RejectedSignInShowsTheLoginPanelAgain()
	{
		// A saved token the server rejects must clear the Social key and reopen the login panel
		// after the message is dismissed.
		string prefs = Host.Prefs(new Dictionary<string, string> { { "Social", "Weibo" }, { "Weibo", "{\"access_token\":\"old\",\"uid\":\"123\"}" } });
		string output = Host.Play("Login", "wait 1; screen; send MessageBox OK; wait 1; screen", prefs);
		Assert.Contains("UI/MessageBox/Text: please login again", output);
		Assert.False(Host.Read(prefs).ContainsKey("Social"));
		Assert.Contains("open: LoginPanel\n", Host.LastScreen(output));

		// The same return to the login panel is driven without prefs, by sending Login a result of
		// 0 directly.
		output = Host.Play("Login", "send Login TryLogin weibo|1; send Login LoginResult {\"result\":0,\"message\":\"Rejected\"} false; send MessageBox OK; wait 1; screen");
		Assert.Contains("open: LoginPanel\n", Host.LastScreen(output));
	}

	[Fact]
	public void AnnouncementThenMenu()
	{
		string output = Host.Play("Main Menu", "wait 1; screen; send AnnouncementOK OnClick; wait 1; screen");
		// The "Welcome back" text comes from the ANNOUNCEMENT variable that Host sets before
		// starting the server.
		Assert.Contains("GET /GetAnnounce Language=", output);
		Assert.Contains("UI/Announcement/Text: Welcome back", output);
		Assert.Contains("open: Menu\n", Host.LastScreen(output));
	}

	[Fact]
	public void FirstWeiboSignInSavesTheToken()
	{
		string prefs = Host.Prefs();
		string output = Host.Play("Login", "send Login LoginByWeibo; wait 3; screen", prefs);
		Assert.Contains("POST /oauth2/access_token client_id=YOUR_WEIBO_APP_KEY", output);
		Assert.Equal("Weibo", Host.Read(prefs)["Social"]);
		Assert.Contains("access_token", Host.Read(prefs)["Weibo"]);
		Assert.Contains("open: Announcement\n", Host.LastScreen(output));
	}

	[Fact]
	public void MenuShowsTheBannerAndStartHidesIt()
	{
		string output = Host.Play("Main Menu", "send AnnouncementOK OnClick; wait 1; send Menu StartGame");
		Assert.Contains("ad banner shown\nad banner hidden\n", output);
	}

	[Fact]
	public void PluginsAnswerThroughTheManagers()
	{
		// The ad and Weibo managers print to Console.Out in this process, so output is captured
		// here and restored before the assertion.
		var log = new StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		UnityAd.AdManager.InitializeAd();
		UnityAd.AdManager.ShowAd();
		UnityAd.AdManager.HideAd();
		UnityWeibo.WeiboManager.AskReview("Nice game", "Review", "https://example.org/review");
		Console.SetOut(console);
		Assert.Equal("ad banner shown\nad banner hidden\nreview dialog: Review | Nice game | https://example.org/review\n", log.ToString());
	}

	[Fact]
	public void SkillsArePaidAndTheGameStartsWithMusic()
	{
		string prefs = Host.Prefs();
		// Choosing time and blade and then turning blade off leaves a cost of 100, which starting
		// the game takes from a balance of 0 and saves as -100.
		string output = Host.Play("Main Menu", "send AnnouncementOK OnClick; send Menu UseSkill time true; send Menu UseSkill blade true; send Menu UseSkill blade false; wait 1; screen; send Menu StartGame; wait 3; screen", prefs);
		Assert.Contains("UI/Menu/Cost: 100\nUI/Menu/Record: 0\nopen: Menu\nmusic: title", output);
		Assert.Contains("UI/Menu/Money: -100", output);
		Assert.Contains("<Money>-100</Money>", Host.Read(prefs)["Data"]);
		Assert.Contains("music: game", Host.LastScreen(output));
		Assert.Contains("5 | ", Host.LastScreen(output));
	}

	[Fact]
	public void NormalResultKeepsTheRecordOrGoesBack()
	{
		string prefs = Host.Prefs();
		// A score of 4 beats the empty record, so it is posted and saved, and OK opens the
		// highscore panel.
		string output = Host.Play("Scene", "wait 6; drag 4,5 5,5 5,4; wait 61; screen; send ResultBox OK; wait 1; screen", prefs);
		Assert.Contains("POST /SetMyScore UID=1 Score=4 Version=1.3", output);
		Assert.Contains("UI/ResultBox/Score: 4\nUI/ResultBox/MaxChain: 3\nUI/ResultBox/MaxCombo: 1", output);
		Assert.Contains("<ScoreRecord>4</ScoreRecord>", Host.Read(prefs)["Data"]);
		Assert.Contains("open: Score, Timer, Countdown, Combo, Chain, HighscorePanel\n", Host.LastScreen(output));

		var values = Host.Read(Host.SavedAccount());
		// With a saved record of 100, the same score of 4 posts nothing and goes back to a menu
		// that still shows 100.
		values["Data"] = "<PlayerData><ScoreRecord>100</ScoreRecord><Money>60</Money></PlayerData>";
		prefs = Host.Prefs(values);
		output = Host.Play("Login", "wait 3; send AnnouncementOK OnClick; send Menu StartGame; wait 8; drag 5,5 5,4 5,3; wait 61; send ResultBox OK; wait 3; screen", prefs);
		Assert.DoesNotContain("/SetMyScore", output);
		Assert.Contains("UI/Menu/Record: 100", Host.LastScreen(output));
	}

	[Fact]
	public void ShareHighScoreOnWeibo()
	{
		string output = Host.Play("Login", "wait 3; send AnnouncementOK OnClick; send Menu StartGame; wait 8; drag 5,5 5,4 5,3; wait 61; send ResultBox OK; wait 1; send HighscorePanel ShareToWeibo; wait 1; screen; send MessageBox OK; wait 3; screen", Host.SavedAccount());
		Assert.Contains("POST /2/statuses/update.json access_token=", output);
		Assert.Contains("status=I scored 4 points!", output);
		Assert.Contains("UI/MessageBox/Text: Shared!", output);
		Assert.Contains("UI/Menu/Record: 4", Host.LastScreen(output));
	}

	[Fact]
	public void RushLevels()
	{
		// The first level needs 20 points, so 25 clears it and leads to a bonus level that needs
		// combo 3. Failing that bonus still goes on to a score level, where 25 carries over. A
		// later 30 with 6 ends the run with a final score of 30.
		string output = Host.Play("Main Menu", "send AnnouncementOK OnClick; send Menu SetMode Rush; send Menu StartGame; wait 3; screen; send MessageBox OK; "
			+ "send RushMode ProcessResult 25 0 0; screen; send MessageBox OK; send RushMode ProcessResult 0 0 0; wait 1; screen; send MessageBox OK; "
			+ "send RushMode ProcessResult 30 0 0; send MessageBox OK; send RushMode ProcessResult 30 6 0; screen");
		var screens = Host.Screens(output);
		Assert.Contains("UI/MessageBox/Text: First level / Target score:20", screens[0]);
		Assert.Contains("UI/LevelIndicator/Target: Target score: / 20", screens[0]);
		Assert.Contains("UI/MessageBox/Text: Level clear! / Next level / Bonus level / Target combo: / 3", screens[1]);
		Assert.Contains("UI/MessageBox/Text: Level failed / Next level / Target score: / 20", screens[2]);
		Assert.Contains("UI/LevelIndicator/Clear: CLEAR", screens[2]);
		Assert.Contains("UI/Score: 25", screens[2]);
		Assert.Contains("UI/MessageBox/Text: Game over! / Final score:30", screens[3]);

		// Failing the first level (5 < 20) ends the run at once and returns to the menu.
		output = Host.Play("Main Menu", "send AnnouncementOK OnClick; send Menu SetMode Rush; send Menu StartGame; wait 3; send MessageBox OK; send RushMode ProcessResult 5 0 0; screen; send MessageBox OK; wait 3; screen");
		Assert.Contains("UI/MessageBox/Text: Level failed / Final score:5", output);
		Assert.Contains("open: Menu\n", Host.LastScreen(output));

		// Here the last result fails a level after several passes, so the run ends with that
		// level's 30 as the final score.
		output = Host.Play("Main Menu", "send AnnouncementOK OnClick; send Menu SetMode Rush; send Menu StartGame; wait 3; send MessageBox OK; send RushMode ProcessResult 25 0 0; send MessageBox OK; "
			+ "send RushMode ProcessResult 25 0 0; send MessageBox OK; send RushMode ProcessResult 30 0 0; send MessageBox OK; send RushMode ProcessResult 30 0 0; screen");
		Assert.Contains("UI/MessageBox/Text: Level failed / Final score:30", Host.LastScreen(output));
	}

	[Fact]
	public void NetworkTestPostsAScore()
	{
		// The NetworkTest scene needs only one second to post its fixed score and print the
		// server's success reply.
		string output = Host.Play("NetworkTest", "wait 1");
		Assert.Contains("POST /SetMyScore UID=1052 Score=3953", output);
		Assert.Contains("{\"result\":1}", output);
	}
}
