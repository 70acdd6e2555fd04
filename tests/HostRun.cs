// Test helper: runs the host example as a player starts it, feeds it typed commands and returns what it printed.
using System;
using System.Diagnostics;
using System.IO;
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

	/// <summary>The output of the last `look` in a run.</summary>
	public static string LastLook(string output)
	{
		int i = output.LastIndexOf("> look");
		return i < 0 ? "" : output.Substring(i);
	}
}
