using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game's start (the host example) on typed commands against the stand-in server;
// what it returns is the host's output, then the server's lines.
static class Host
{
	public static readonly string Address = StartServer();

	static string StartServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("ANNOUNCEMENT", "Welcome back");
		StandInServer.Start(port);
		return "http://127.0.0.1:" + port;
	}

	public static string Prefs(Dictionary<string, string> values = null)
	{
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		File.WriteAllText(file, JsonSerializer.Serialize(values ?? new Dictionary<string, string>()));
		return file;
	}

	public static Dictionary<string, string> Read(string prefs) { return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(prefs)); }

	// A new Weibo account on the server, saved as the game saves one.
	public static string SavedAccount()
	{
		var answer = new HttpClient().PostAsync(Address + "/oauth2/access_token", new FormUrlEncodedContent(new Dictionary<string, string> { { "code", "test" } })).Result;
		return Prefs(new Dictionary<string, string> { { "Social", "Weibo" }, { "Weibo", answer.Content.ReadAsStringAsync().Result } });
	}

	public static string Play(string scene, string commands, string prefs = null)
	{
		var start = new ProcessStartInfo("dotnet", "Example.dll \"" + scene + "\"")
		{
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		start.Environment["WWW_HOST"] = Address;
		start.Environment["PLAYERPREFS_FILE"] = prefs ?? Prefs();
		start.Environment["SEED"] = "1";
		var log = new StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		try
		{
			using (var process = Process.Start(start))
			{
				process.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
				process.StandardInput.Close();
				return process.StandardOutput.ReadToEnd() + log;
			}
		}
		finally
		{
			Console.SetOut(console);
		}
	}

	// What each screen command printed, up to its closing music line; then the rest.
	public static string[] Screens(string output) { return Regex.Split(output, "(?<=\nmusic: .*\n)"); }

	public static string LastScreen(string output) { var screens = Screens(output); return screens[screens.Length - 2]; }
}
