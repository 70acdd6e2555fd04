// Test helper: runs the host example as a player starts it, feeds it typed commands and returns what it printed.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class HostRun
{
	public static string NewDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "hosttest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run(string commands, params string[] args)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet") {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		foreach (string a in args) {
			psi.ArgumentList.Add(a);
		}
		using Process p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
		p.StandardInput.Close();
		Assert.True(p.WaitForExit(300000), "host did not end");
		return output.Result + err.Result;
	}

	/// <summary>A new data folder whose PlayerPrefs hold these strings (key, value, ...); the engine is left on it.</summary>
	public static string Prefs(params string[] keyValues)
	{
		EngineHost.Reset();
		EngineHost.DataPath = NewDir();
		for (int i = 0; i < keyValues.Length; i += 2) {
			PlayerPrefs.SetString(keyValues[i], keyValues[i + 1]);
		}
		return EngineHost.DataPath;
	}

	/// <summary>The player data saved in a data folder.</summary>
	public static PlayerData Saved(string dir)
	{
		return JsonConvert.DeserializeObject<PlayerData>((string)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")))["String"]["PLAYERDATA"]);
	}

	/// <summary>The text of each `look` in a run, in order.</summary>
	public static string[] Looks(string output)
	{
		return output.Split("> look").Skip(1).Select(l => l.Split("\n> ")[0]).ToArray();
	}

	/// <summary>The app in-process on a fresh engine, with the host's prefabs and new player data.</summary>
	public static AppController App()
	{
		Prefs();
		Scenes.Register();
		PlatformStandIns.Folder = Path.Combine(EngineHost.DataPath, "services");
		AppController app = AppController.appInstance;
		app.playerData = new PlayerData();
		return app;
	}

	/// <summary>The output of the last `look` in a run.</summary>
	public static string LastLook(string output)
	{
		int i = output.LastIndexOf("> look");
		return i < 0 ? "" : output.Substring(i);
	}
}
