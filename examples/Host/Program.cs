// The start: does the engine's part on the engine stand-in. It builds the scenes in code, starts at
// the title and runs one frame for each line of standard input: the keys held (d, a, space, up, q,
// e, shift, ctrl, escape), mouse=X,Y in screen pixels, click for the left button, and
// button=LABEL last for a GUI button pressed that frame. The end of input ends the run.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	static readonly Dictionary<string, KeyCode> aliases = new Dictionary<string, KeyCode>
	{
		{ "click", KeyCode.Mouse0 }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow },
		{ "right", KeyCode.RightArrow }, { "shift", KeyCode.LeftShift }, { "ctrl", KeyCode.LeftControl },
	};

	public static void Main()
	{
		Engine.buildScene = Scenes.Build;
		Engine.Load("title");
		Vector3 mouse = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		string hud = "", line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			int at = line.IndexOf("button=");
			GUI.clicked = at >= 0 ? line.Substring(at + 7).Trim() : null;
			var keys = new List<KeyCode>();
			foreach (string word in (at >= 0 ? line.Substring(0, at) : line).Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				if (word.StartsWith("mouse="))
				{
					string[] xy = word.Substring(6).Split(',');
					mouse = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
				}
				else if (aliases.TryGetValue(word.ToLower(), out KeyCode alias)) keys.Add(alias);
				else if (Enum.TryParse(word, true, out KeyCode key)) keys.Add(key);
				else Console.WriteLine("unknown key: " + word);
			}
			Input.SetFrame(keys, mouse);
			Engine.Step();
			string drawn = string.Join(" ", GUI.drawn);
			if (drawn != hud) Console.WriteLine("hud: " + (hud = drawn));
			if (Engine.frameCount % 25 == 0) Console.WriteLine(Scenes.Status());
		}
	}
}
