using System;
using System.IO;

/// <summary>
/// The tests' way to type commands: through Host, as the example's stdin does, with what they print captured.
/// </summary>
static class Commands {
	/// <summary>Starts the scene with memory-only prefs, runs the lines and returns all that was printed; the scene stays for more commands.</summary>
	public static string Play(string scene, params string[] lines) {
		string started = Run(() => Host.Start(scene));
		return started + Run(lines);
	}

	/// <summary>Runs more lines on the scene that is loaded and returns what they printed.</summary>
	public static string Run(params string[] lines) {
		return Run(() => { foreach (string line in lines) if (!Host.Execute(line)) break; });
	}

	static string Run(Action action) {
		TextWriter stdout = Console.Out;
		StringWriter captured = new StringWriter();
		Console.SetOut(captured);
		try {
			action();
		} finally {
			Console.SetOut(stdout);
		}
		return captured.ToString();
	}
}
