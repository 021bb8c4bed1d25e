/*
 * Reads commands line by line and drives the engine with them. Run registers the scene builders,
 * loads the start scene and steps one frame, then hands each non-blank line to Command until quit
 * or end of input, printing what it returns. Command splits a line at its first space into a verb
 * and the rest, and an empty result means the command worked.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the first scene, runs the frame loop and reads typed commands, one a line,
/// in place of the touch screen and the renderer.
/// </summary>
public static class Program
{
	public const string FirstScene = "Loader";

	public static int Main(string[] args)
	{
		Run(args.Length > 0 ? args[0] : FirstScene, Console.In, Console.Out);
		return 0;
	}

	public static void Run(string scene, TextReader input, TextWriter output)
	{
		Scenes.Register();
		EngineLoop.LoadScene(scene);
		EngineLoop.Frame();

		string line;
		// Either way out, the line quit or end of input, reaches EngineLoop.Quit once.
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			if (line == "quit")
				break;
			output.Write(Command(line));
		}
		EngineLoop.Quit();
	}

	/// <summary>
	/// Runs one typed command and returns what it prints.
	/// </summary>
	public static string Command(string line)
	{
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch (verb)
		{
		case "tap":
			return EngineLoop.Tap(rest) ? string.Empty : "nothing named " + rest + " on screen\n";
		case "hold":
			// The seconds follow the last space, so a name may contain spaces: "hold gas pedal
			// 1.5" holds "gas pedal" for 1.5 seconds.
			int last = rest.LastIndexOf(' ');
			float seconds;
			if (last < 0 || !float.TryParse(rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				return "usage: hold NAME SECONDS\n";
			string name = rest.Substring(0, last);
			return EngineLoop.Hold(name, seconds) ? string.Empty : "nothing named " + name + " on screen\n";
		case "drag":
			string[] args = rest.Split(' ');
			float dx, length;
			if (args.Length < 3 || !float.TryParse(args[args.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
				|| !float.TryParse(args[args.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out length))
				return "usage: drag NAME DX SECONDS\n";
			// The last two words are DX and SECONDS, and the words before them, rejoined with
			// single spaces, are the name: "drag big knob -20 0.5" drags "big knob" by -20 over
			// 0.5 seconds.
			string dragged = string.Join(" ", args, 0, args.Length - 2);
			return EngineLoop.Drag(dragged, dx, length) ? string.Empty : "nothing named " + dragged + " on screen\n";
		case "wait":
			float time;
			if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out time))
				return "usage: wait SECONDS\n";
			EngineLoop.Run(time);
			return string.Empty;
		case "back":
			EngineLoop.PressKey(KeyCode.Escape);
			EngineLoop.Frame();
			return string.Empty;
		case "type":
			return EngineLoop.TypeText(rest) ? string.Empty : "no keyboard open\n";
		case "screen":
			// Trailing newlines are trimmed and one is added back, so the printed text ends with
			// exactly one newline.
			string shown = EngineLoop.Describe().TrimEnd('\n');
			return shown.Length == 0 ? "(nothing on screen)\n" : shown + "\n";
		default:
			return "commands: tap NAME, hold NAME SECONDS, drag NAME DX SECONDS, wait SECONDS, back, type TEXT, screen, quit\n";
		}
	}
}
