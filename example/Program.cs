// The start: builds the scene, runs it, and takes one input a line (see README), printing the screen after each.
using System;
using System.IO;
using UnityEngine;
using AlleTro;

public static class Program
{
	public static void Main(string[] args)
	{
		// Save data defaults to .horse-runner in the user profile. Any argument other than --phone
		// and --screen replaces it, and the last such argument wins.
		string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".horse-runner");
		RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		int width = 1024, height = 768;
		// --screen takes the next argument as WIDTHxHEIGHT, so --screen 1136x640 gives width 1136
		// and height 640.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--phone") platform = RuntimePlatform.Android;
			else if (args[i] == "--screen") { string[] size = args[++i].Split('x'); width = int.Parse(size[0]); height = int.Parse(size[1]); }
			else folder = args[i];
		}
		GameScene scene = new GameScene(folder, platform, width, height);
		Console.Write(scene.Screen());
		string line;
		// Runs until Host.quit is set or input ends. Blank lines and lines starting with # are
		// skipped without being echoed.
		while (!Host.quit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			switch (words[0])
			{
			case "escape": Host.KeyUp(KeyCode.Escape); Host.Frame(); break;
			// drag left moves -100 pixels; drag followed by any other word, or none, moves +100.
			case "drag": scene.Drag(words.Length > 1 && words[1] == "left" ? -100 : 100); break;
			case "pause": Host.Send("OnApplicationPause", true); Host.Frame(); break;
			case "resume": Host.Send("OnApplicationPause", false); Host.Frame(); break;
			// yes, no and ok act only on an open dialog or message, but a frame runs either way.
			case "yes": case "no": if (Dialog.current != null) Dialog.current.Answer(words[0] == "yes"); Host.Frame(); break;
			case "ok": if (Message.current != null) Message.current.Close(); Host.Frame(); break;
			case "wait": Host.Run(words.Length > 1 ? float.Parse(words[1]) : 1f); break;
			case "quit": Application.Quit(); break;
			default:
				// Any other word is treated as a button name for GameScene.Click.
				if (!scene.Click(words[0])) Console.WriteLine("(no such button here: " + words[0] + ")");
				break;
			}
			Console.Write(scene.Screen());
		}
	}
}
