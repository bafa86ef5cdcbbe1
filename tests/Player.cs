using System;
using System.Diagnostics;
using System.IO;

// Runs the example as a player does: typed commands on standard input, the screen read off standard output.
public class Player
{
	/// <summary>
	/// Each Player has its own data directory, so copies never share a config.
	/// </summary>
	public string m_data = Path.Combine(Path.GetTempPath(), "tetrispure-test-" + Guid.NewGuid().ToString("N"));
	// the locale the copy runs under, or the machine's
	public string m_locale;

	public string Config { get { return File.ReadAllText(Path.Combine(m_data, "gameconfig.json")); } }

	public string Play(string commands, params string[] args)
	{
		var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		foreach (var a in args) info.ArgumentList.Add(a);
		info.Environment["TETRISPURE_DATA"] = m_data;
		// LC_ALL is set only when a locale is given. Otherwise the machine's locale applies.
		if (m_locale != null) info.Environment["LC_ALL"] = m_locale;
		using (var p = Process.Start(info))
		{
			// Standard error is read while standard output is read, so neither pipe can fill up
			// and block the example.
			var err = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(commands.Replace(";", "\n") + "\n");
			// Closing the input marks the end of the commands.
			p.StandardInput.Close();
			var output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			// Error output is appended after standard output.
			return output + err.Result;
		}
	}
}
