using System;

/// <summary>
/// The console host: `dotnet run --project example -- SCENE [--prefs FILE]`, then commands on stdin, one a line.
/// </summary>
public static class Program {
	public static int Main(string[] args) {
		string scene = "Niveles";
		string prefs = "example.prefs";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else scene = args[i];
		}
		Host.Start(scene, prefs);
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!Host.Execute(line)) return 0;
		}
		Host.Execute("quit");
		return 0;
	}
}
