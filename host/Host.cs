// The player's side of the game window, as commands: advance time, steer, keys, taps, clicks on named buttons and
// toggles, typing into the console, the app to the background and back, scene loads, and a printout of the screen
// and of the race status. Program reads these commands from standard input; tests may call them directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using galveLix;
using branoren;

public static class Host
{
	/// <summary>The fixed frame step in seconds.</summary>
	public static float step = 0.02f;

	public const string Help =
		"commands:\n" +
		"  run <seconds>        advance time (frames of 0.02 s)\n" +
		"  frame [n]            advance n frames (1)\n" +
		"  axis <value>         steer: Input.GetAxis(\"Horizontal\") from now on (-1 left .. 1 right, 0 straight)\n" +
		"  axis <name> <value>  any other axis from now on (Mouse X, Mouse Y, Mouse ScrollWheel)\n" +
		"  key <KeyCode>        press a key for one frame (e.g. key Escape)\n" +
		"  tap <x> <y>          press and release the mouse at a screen point (two frames)\n" +
		"  hold <x> <y>         press the mouse at a screen point and keep it held (mouse steering); release lets go\n" +
		"  touch <x> <y>        a finger down at a screen point, held (touch steering on Android/IPhonePlayer); untouch lifts it\n" +
		"  fingers <x1> <y1> <x2> <y2> <dx> <dy>  two fingers for a frame: the first held, the second moved by dx dy (pinch, roll)\n" +
		"  platform <name>      Application.platform from now on (Android, IPhonePlayer, WindowsPlayer, ...)\n" +
		"  drag <x1> <y1> <x2> <y2>  press at the first point, move to the second, release (three frames)\n" +
		"  click <name>         click the active button of that name (or path end: SparePalette/DownButton)\n" +
		"  toggle <name>        click the active toggle of that name\n" +
		"  type <text>          type a line into the game's console (opens it first) and press Enter\n" +
		"  pause | resume       send the app to the background / bring it back\n" +
		"  load <scene>         load a scene (boot, main, teaser, Workshop, test)\n" +
		"  screen               active panels, texts of active UI Text components, active buttons and toggles\n" +
		"  status               scene, player state, distance, speed, environment, cups, vehicle, locale\n" +
		"  debug <0|1>          the game's own log (Console.DEBUG) off/on\n" +
		"  help                 this list";

	/// <summary>Runs one command line; returns what it prints (also written to standard output by Program).</summary>
	public static string execute(string line)
	{
		string[] a = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return "";
		string rest = a.Length > 1 ? line.Trim().Substring(a[0].Length).Trim() : "";
		switch (a[0])
		{
			case "run": StandIn.Run(F(a, 1, 1f), step); return "";
			case "frame":
				for (int i = 0, n = a.Length > 1 ? int.Parse(a[1]) : 1; i < n; i++) StandIn.Frame(step);
				return "";
			case "axis":
				// axis <value> steers (Horizontal); axis <name> <value> sets any other ("Mouse X", "Mouse ScrollWheel")
				StandIn.SetAxis(a.Length > 2 ? string.Join(" ", a, 1, a.Length - 2) : "Horizontal", F(a, a.Length - 1, 0f));
				return "";
			case "key": key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); return "";
			case "tap": tap(F(a, 1, 0f), F(a, 2, 0f)); return "";
			case "hold": StandIn.SetMouse(new Vector3(F(a, 1, 0f), F(a, 2, 0f), 0f), true); StandIn.Frame(step); return "";
			case "release": StandIn.SetMouse(Input.mousePosition, false); StandIn.Frame(step); return "";
			case "touch": touch(F(a, 1, 0f), F(a, 2, 0f)); return "";
			case "untouch": untouch(); return "";
			case "fingers": fingers(F(a, 1, 0f), F(a, 2, 0f), F(a, 3, 0f), F(a, 4, 0f), F(a, 5, 0f), F(a, 6, 0f)); return "";
			case "platform": StandIn.SetPlatform((RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), a[1], true)); return "";
			case "drag": drag(F(a, 1, 0f), F(a, 2, 0f), F(a, 3, 0f), F(a, 4, 0f)); return "";
			case "click": return click(rest) ? "" : "no active, interactable button \"" + rest + "\"";
			case "toggle": return toggle(rest) ? "" : "no active, interactable toggle \"" + rest + "\"";
			case "type": type(rest); return "";
			case "pause": StandIn.SetApplicationPause(true); return "";
			case "resume": StandIn.SetApplicationPause(false); return "";
			case "load": StandIn.LoadScene(a[1]); return "";
			case "screen": return screen();
			case "status": return status();
			case "debug": global::Console.DEBUG = a.Length > 1 && a[1] != "0"; return "";
			case "help": return Help;
			default: return "unknown command \"" + a[0] + "\" (help lists them)";
		}
	}

	static float F(string[] a, int i, float d) { return a.Length > i ? float.Parse(a[i], CultureInfo.InvariantCulture) : d; }

	/// <summary>The key is down for one frame and up the next.</summary>
	public static void key(KeyCode k)
	{
		StandIn.SetKey(k, true);
		StandIn.Frame(step);
		StandIn.SetKey(k, false);
	}

	/// <summary>Mouse press at (x, y) for one frame, release on the next.</summary>
	public static void tap(float x, float y)
	{
		StandIn.SetMouse(new Vector3(x, y, 0f), true);
		StandIn.Frame(step);
		StandIn.SetMouse(new Vector3(x, y, 0f), false);
		StandIn.Frame(step);
	}

	/// <summary>One finger down at (x, y) this frame (Began), then held (Stationary) until untouch.</summary>
	public static void touch(float x, float y)
	{
		_touch = new Touch { fingerId = 0, position = new Vector2(x, y), rawPosition = new Vector2(x, y), tapCount = 1, phase = TouchPhase.Began };
		StandIn.SetTouches(new[] { _touch });
		StandIn.Frame(step);
		_touch.phase = TouchPhase.Stationary;
		StandIn.SetTouches(new[] { _touch });
	}

	/// <summary>The finger lifts this frame (Ended); no touch after.</summary>
	public static void untouch()
	{
		_touch.phase = TouchPhase.Ended;
		StandIn.SetTouches(new[] { _touch });
		StandIn.Frame(step);
		StandIn.SetTouches(new Touch[0]);
	}

	static Touch _touch;

	/// <summary>Two fingers for one frame: the first held at (x1, y1), the second moved by (dx, dy) to (x2, y2).</summary>
	public static void fingers(float x1, float y1, float x2, float y2, float dx, float dy)
	{
		StandIn.SetTouches(new[] {
			new Touch { fingerId = 0, position = new Vector2(x1, y1), phase = TouchPhase.Stationary },
			new Touch { fingerId = 1, position = new Vector2(x2, y2), deltaPosition = new Vector2(dx, dy), phase = TouchPhase.Moved } });
		StandIn.Frame(step);
		StandIn.SetTouches(new Touch[0]);
	}

	/// <summary>Mouse press at (x1, y1), moved to (x2, y2) on the next frame, released on the one after.</summary>
	public static void drag(float x1, float y1, float x2, float y2)
	{
		StandIn.SetMouse(new Vector3(x1, y1, 0f), true);
		StandIn.Frame(step);
		StandIn.SetMouse(new Vector3(x2, y2, 0f), true);
		StandIn.Frame(step);
		StandIn.SetMouse(new Vector3(x2, y2, 0f), false);
		StandIn.Frame(step);
	}

	/// <summary>Clicks the active, interactable Button named so (what the EventSystem does on a click).</summary>
	public static bool click(string name)
	{
		foreach (GameObject go in active())
		{
			Button b = go.GetComponent<Button>();
			if (named(go, name) && b != null && b.IsActive() && b.IsInteractable())
			{
				b.OnPointerClick(new PointerEventData(EventSystem.current));
				return true;
			}
		}
		return false;
	}

	/// <summary>Clicks the active, interactable Toggle named so (flips it).</summary>
	public static bool toggle(string name)
	{
		foreach (GameObject go in active())
		{
			Toggle t = go.GetComponent<Toggle>();
			if (named(go, name) && t != null && t.IsActive() && t.IsInteractable())
			{
				t.OnPointerClick(new PointerEventData(EventSystem.current));
				return true;
			}
		}
		return false;
	}

	/// <summary>Types the text into the game's console (the ` key opens it) and presses Enter, in one frame.</summary>
	public static void type(string text)
	{
		StandIn.SetInputString((global::Console.visible ? "" : "`") + text + "\n");
		StandIn.Frame(step);
	}

	// the name, or the end of its hierarchy path ("SparePalette/DownButton")
	static bool named(GameObject go, string name)
	{
		string p = go.name;
		for (Transform x = go.transform.parent; p.Length < name.Length && x != null; x = x.parent) p = x.name + "/" + p;
		return p == name;
	}

	// every active object of the scene, depth first in hierarchy order
	static List<GameObject> active()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject root in StandIn.Roots()) collect(root.transform, list);
		return list;
	}

	static void collect(Transform t, List<GameObject> list)
	{
		if (!t.gameObject.activeSelf) return;
		list.Add(t.gameObject);
		foreach (Transform c in t) collect(c, list);
	}

	static string path(Transform t)
	{
		string p = t.name;
		for (Transform x = t.parent; x != null && x.GetComponent<Canvas>() == null; x = x.parent) p = x.name + "/" + p;
		Transform canvas = t.parent;
		while (canvas != null && canvas.GetComponent<Canvas>() == null) canvas = canvas.parent;
		// a world-space label: named by its object
		if (canvas != null && canvas.name == "Canvas" && canvas.parent != null) p = canvas.parent.name + "/Canvas/" + p;
		return p;
	}

	/// <summary>The active panels and bars, the texts of the active UI Text components, and the active buttons/toggles.</summary>
	public static string screen()
	{
		StringBuilder sb = new StringBuilder();
		List<string> panels = new List<string>(), buttons = new List<string>(), toggles = new List<string>();
		foreach (GameObject go in active())
		{
			if (go.GetComponent<MenuPanel>() != null || go.GetComponent<galveLix.MenuBar>() != null || go.GetComponent<NotificationBar>() != null
				|| go.GetComponent<SharePreview>() != null || go.GetComponent<dralaVio.Panel>() != null || go.name == "PauseMenuPanel")
				panels.Add(go.name);
			Button b = go.GetComponent<Button>();
			if (b != null) buttons.Add(b.IsInteractable() ? go.name : go.name + "(off)");
			Toggle t = go.GetComponent<Toggle>();
			if (t != null) toggles.Add(go.name + (t.isOn ? "[x]" : "[ ]"));
		}
		sb.AppendLine("panels: " + string.Join(", ", panels));
		foreach (GameObject go in active())
		{
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && text.text != "") sb.AppendLine("  " + path(go.transform) + ": " + text.text.Replace("\n", "\\n"));
		}
		sb.AppendLine("buttons: " + string.Join(", ", buttons));
		if (toggles.Count > 0) sb.AppendLine("toggles: " + string.Join(", ", toggles));
		return sb.ToString().TrimEnd();
	}

	/// <summary>One line: scene, time, player state (autopilot, paused), distance, speed, environment, cups, vehicle, locale.</summary>
	public static string status()
	{
		string s = "scene=" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " time=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture);
		GalveLix g = null;
		try { g = GalveLix.instance; } catch (UnityException) { }
		if (g != null)
		{
			PlayerController p = g.player;
			s += " state=" + p.state + (p.isAutomatic ? " autopilot" : "") + (g.pauseGame ? " paused" : "")
				+ " distance=" + p.distance.ToString("0.0", CultureInfo.InvariantCulture)
				+ " speed=" + p.speedScore.ToString("0.0", CultureInfo.InvariantCulture);
			foreach (Transform e in g.environment.transform) if (e.gameObject.activeSelf) s += " environment=" + e.name;
		}
		SettingManager m = SettingManager.instance;
		s += " cups=" + m.cups + " vehicle=" + m.vehicle + " locale=" + LocaleManager.locale;
		return s;
	}
}
