// The example does the engine's part: it builds the scenes, runs frames about 60 a second and takes a player's
// typed commands from standard input, one a line. See README.md for the commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine: it loads the scene, runs frames and plays the typed commands against
/// the game.
/// </summary>
static class Program
{
	static Stopwatch s_clock = Stopwatch.StartNew();
	static double s_last;

	static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		string scene = "Menu";
		for (int i = 0; i != args.Length; ++i)
		{
			switch (args[i])
			{
				case "--handheld": SystemInfo.deviceType = DeviceType.Handheld; break;
				case "--portrait": Screen.width = 720; Screen.height = 1280; break;
				case "--scene": scene = args[++i]; break;
				default: Console.Error.WriteLine("usage: [--handheld] [--portrait] [--scene Menu|Game]"); return 2;
			}
		}
		// Standard input is read on its own thread so frames keep running while no line has been
		// typed.
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			// Once input ends, the main loop drains what is left and then stops.
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Engine.SceneBuilder = Scenes.Build;
		Engine.Load(() => Scenes.Build(scene));
		// Two frames before the first command, so the first scene is already on screen.
		Frame();
		Frame();
		while (!Engine.Quitting)
		{
			string line;
			// A timeout of 0 never blocks: with no line waiting, one frame runs instead.
			if (!lines.TryTake(out line, 0))
			{
				// IsCompleted is true only after input has ended and every line has been taken,
				// not merely because the queue is empty for now.
				if (lines.IsCompleted) break;
				Frame();
				continue;
			}
			int loaded = Engine.LevelsLoaded;
			// A failing command prints its message, and the loop goes on with the next line.
			try { Command(line.Trim()); }
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
			Frame();
			// a new scene shows itself before the player can act on it
			if (loaded != Engine.LevelsLoaded) { Frame(); Frame(); }
		}
		return 0;
	}

	static void Frame()
	{
		// Keeps frames at least 16 ms apart, about 60 a second; a late frame sleeps 0. Example:
		// the last frame was at 100 ms and it is now 110 ms, so it sleeps 6 ms.
		Thread.Sleep(Math.Max(0, (int)(s_last + 16 - s_clock.Elapsed.TotalMilliseconds)));
		double now = s_clock.Elapsed.TotalMilliseconds;
		// The step is measured after the sleep, in seconds: 16 ms gives 0.016.
		Engine.Frame((float)((now - s_last) / 1000));
		s_last = now;
	}

	static void Wait(double seconds)
	{
		double end = s_clock.Elapsed.TotalMilliseconds + seconds * 1000;
		while (s_clock.Elapsed.TotalMilliseconds < end && !Engine.Quitting) Frame();
	}

	// lets the game run until the screen shows the pattern, then shows it
	static void Until(string pattern, double seconds)
	{
		double end = s_clock.Elapsed.TotalMilliseconds + seconds * 1000;
		while (s_clock.Elapsed.TotalMilliseconds < end && !Engine.Quitting)
		{
			Frame();
			// The screen is printed into a string so that it can be matched without writing every
			// frame to the console.
			var screen = new System.IO.StringWriter();
			var stdout = Console.Out;
			Console.SetOut(screen);
			Show.Print();
			Console.SetOut(stdout);
			// Multiline lets ^ and $ match at each line of the screen.
			if (System.Text.RegularExpressions.Regex.IsMatch(screen.ToString(), pattern, System.Text.RegularExpressions.RegexOptions.Multiline))
			{
				Console.Write(screen);
				return;
			}
		}
		Console.WriteLine("not seen: " + pattern);
	}

	static void Command(string line)
	{
		// Only " #" with a space before it starts a trailing comment, so a # inside a word is
		// kept.
		int comment = line.IndexOf(" #");
		if (comment >= 0) line = line.Substring(0, comment).Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		Console.WriteLine("> " + line);
		// Splits into at most two parts, so the argument keeps its inner spaces, as typed text
		// needs.
		var parts = line.Split(' ', 2);
		var arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "click":
				// The argument is tried as a field path first, then as the label a button shows.
				var button = Find(arg) as Button ?? Label(arg);
				if (button == null) Console.WriteLine("no button " + arg);
				else if (!button.Click()) Console.WriteLine("refused: " + arg + " is not usable now");
				break;
			case "type":
				var words = arg.Split(' ', 2);
				var field = Find(words[0]) as InputField;
				if (field == null) Console.WriteLine("no input field " + words[0]);
				else field.Type(words.Length > 1 ? words[1] : "");
				break;
			case "press":
				var press = arg.Split(' ');
				Trigger(press[0]).OnPointerDown(new BaseEventData());
				// The hold time is in seconds, 0.1 by default; the invariant culture makes '.' the
				// decimal point.
				Wait(press.Length > 1 ? double.Parse(press[1], System.Globalization.CultureInfo.InvariantCulture) : 0.1);
				Trigger(press[0]).OnPointerUp(new BaseEventData());
				break;
			case "down": Trigger(arg).OnPointerDown(new BaseEventData()); break;
			case "up": Trigger(arg).OnPointerUp(new BaseEventData()); break;
			case "drag":
				var drag = arg.Split(' ');
				Input.mousePosition = new Vector3(float.Parse(drag[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(drag[2], System.Globalization.CultureInfo.InvariantCulture), 0);
				Trigger(drag[0]).OnDrag(new BaseEventData());
				break;
			case "key":
				Input.Press(Key(arg), true);
				// One frame passes between the press and the release, so the game sees the key
				// held for that frame.
				Frame();
				Input.Press(Key(arg), false);
				break;
			case "keydown": Input.Press(Key(arg), true); break;
			case "keyup": Input.Press(Key(arg), false); break;
			case "wait": Wait(double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "show": Frame(); Frame(); Show.Print(); break;
			case "until":
				var until = arg.Split(' ');
				double seconds = 0;
				// The last word is taken as the timeout only when there are two or more words and
				// it parses as a number. "until Score 5" waits 5 s for "Score"; "until Score"
				// waits 10 s.
				bool timed = until.Length > 1 && double.TryParse(until[until.Length - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds);
				Until(timed ? arg.Substring(0, arg.LastIndexOf(' ')) : arg, timed ? seconds : 10);
				break;
			case "quit": Engine.Quitting = true; break;
			default: Console.WriteLine("commands: click, type, press, down, up, drag, key, keydown, keyup, wait, until, show, quit"); break;
		}
	}

	static KeyCode Key(string name)
	{
		// Key names are matched ignoring case; an unknown name throws, and Main prints the error.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	static EventTrigger Trigger(string path)
	{
		var target = Find(path);
		var go = target as GameObject ?? (target as Component)?.gameObject;
		var trigger = go == null ? null : go.GetComponent<EventTrigger>();
		// Throws rather than returning null, so press, down, up and drag report through the catch
		// in Main.
		if (trigger == null) throw new ArgumentException("no trigger " + path);
		return trigger;
	}

	// the components the player sees first: the panel on top, then everything running
	public static List<object> Visible()
	{
		var list = new List<object>();
		var top = Show.TopPanel();
		if (top != null) list.AddRange(top.GetComponents<MonoBehaviour>());
		// Components from the UI library's own assembly are skipped, so only game scripts serve as
		// roots.
		foreach (var b in Engine.Running()) if (b.GetType().Assembly != typeof(Button).Assembly) list.Add(b);
		return list;
	}

	// a field path such as m_start, m_buttons[2] or m_apm.m_plus
	public static object Find(string path)
	{
		// The first root on which the whole path resolves wins.
		foreach (var start in Visible())
		{
			object o = start;
			foreach (var part in path.Split('.'))
			{
				if (o == null) break;
				var name = part;
				int index = -1;
				int open = part.IndexOf('[');
				if (open >= 0)
				{
					name = part.Substring(0, open);
					// The number between the brackets: "m_buttons[2]" gives 2.
					index = int.Parse(part.Substring(open + 1, part.Length - open - 2));
				}
				// Private fields are reached as well.
				var f = o.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				o = f == null ? null : f.GetValue(o);
				if (o != null && index >= 0) o = ((Array)o).GetValue(index);
			}
			if (o != null) return o;
		}
		return null;
	}

	// a button by the label it shows, such as a language or theme bar
	static Button Label(string label)
	{
		foreach (var b in Engine.Running())
		{
			var button = b as Button;
			if (button == null) continue;
			var text = button.GetComponentInChildren<Text>();
			if (text != null && string.Equals(text.text, label, StringComparison.OrdinalIgnoreCase)) return button;
		}
		return null;
	}
}
