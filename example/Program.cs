using System;
using UnityEngine;

// The start: `dotnet run --project example [progress file]`, then typed commands (see Commands).
public static class Program {
	public static void Main (string[] args) {
		Engine.Reset(Environment.TickCount);
		PlayerPrefs.Open(args.Length > 0 ? args[0] : "progress.prefs");
		Scenes.Register();
		Engine.LoadLevel(Scenes.Menu);
		string line;
		while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
	}
}
