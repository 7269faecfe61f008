/*
 * Parses the command line, builds and loads the asked scene through Scenes.Start, then runs one
 * Host.Step so its first frame runs before any input. After that it reads standard input one line
 * at a time and turns each line into a Host call. A failing command only prints its exception's
 * type and message, so the loop goes on. At end of input or once Host.Quit is set,
 * OnApplicationQuit goes to every object.
 */
using System;
using System.Globalization;
using StandIn;
using UnityEngine;

/// <summary>
/// The start: loads the asked scene and plays it with commands read from standard input, one a line.
/// Command line: [scene] [--advanced] [--name NAME]
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string scene = "Main", name = "Player";
		bool advanced = false;
		// Any argument that is not a flag becomes the scene, so the last such argument wins; a
		// trailing "--name" with no value falls to the else branch and becomes the scene name.
		for (int i = 0; i < args.Length; i++)
			if (args[i] == "--advanced") advanced = true;
			else if (args[i] == "--name" && i + 1 < args.Length) name = args[++i];
			else scene = args[i];
		Scenes.Start(scene, advanced, name);
		Host.Step();
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			// Splits into the command and everything after its first space; RemoveEmptyEntries
			// turns a blank line into zero words, which is skipped.
			var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string rest = words.Length > 1 ? words[1] : "";
			try
			{
				switch (words[0])
				{
					// Returns at once, so the OnApplicationQuit after the loop is not sent a
					// second time.
					case "quit": Host.SendToAll("OnApplicationQuit"); return;
					case "wait": Host.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
					case "key": Host.Press(Host.Key(rest)); break;
					case "down": Host.Down(Host.Key(rest)); Host.Step(); break;
					case "up": Host.Up(Host.Key(rest)); Host.Step(); break;
					case "mouse":
						var xy = rest.Split(' ');
						// Takes "x y"; a missing y throws IndexOutOfRangeException, which the
						// catch below prints.
						Host.Mouse(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
						Host.Step();
						break;
					case "scroll": Host.Scroll(float.Parse(rest, CultureInfo.InvariantCulture)); Host.Step(); break;
					case "click": if (!Host.Click(rest)) Console.WriteLine("nothing to click: " + rest); break;
					case "type":
						var field = rest.Split(' ', 2);
						// "type 2 hello" passes 2 and "hello"; "type 2" passes an empty string.
						Host.Type(int.Parse(field[0]), field.Length > 1 ? field[1] : "");
						break;
					case "send":
						var message = rest.Split(' ', 2);
						// Without an argument the message is sent with a null value.
						Host.SendToAll(message[0], message.Length > 1 ? message[1] : null);
						Host.Step();
						break;
					case "screen": Console.WriteLine(Host.Screen()); break;
					case "show": Console.Write(Host.Show(rest)); break;
					default: Console.WriteLine("unknown command: " + words[0]); break;
				}
			}
			catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
			// Flushed after every command, so a program reading through a pipe sees each answer
			// before it sends the next line.
			Console.Out.Flush();
		}
		Host.SendToAll("OnApplicationQuit");
	}
}
