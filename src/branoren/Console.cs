using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's log and developer console (global namespace: it must win over System.Console in
/// files that import System).
/// trace, warning and error write to the engine's log (Debug.Log, LogWarning, LogError), the
/// arguments joined by spaces as AS3's trace does, and only while DEBUG is true; the console
/// keeps the last lines for its panel.
/// The console object itself is made on demand and lives across scene loads. The "`" key
/// (BackQuote) shows and hides it; while it is visible it reads the typed text
/// (Input.inputString) and on Enter hands the line, split on spaces, to the callback set with
/// setExecuteCommandCallback.
/// handleLogMessages is kept as the game sets it: the engine stand-in has no log callback whose
/// messages it could mirror.
/// </summary>
public class Console : MonoBehaviour
{
	public static bool DEBUG = true;
	public static bool handleLogMessages = false;

	private const int MAX_LINES = 100;
	private const char TOGGLE_KEY = '`';

	private static Console _instance;
	private static bool _visible = false;
	private static Action<string[]> _executeCommandCallback;

	private List<string> _lines = new List<string>();
	private string _input = string.Empty;

	public static Console instance {
		get {
			if (_instance == null) {
				create();
			}
			return _instance;
		}
	}

	private static void create()
	{
		GameObject go = new GameObject("Console");
		DontDestroyOnLoad(go);
		_instance = go.AddComponent<Console>();
	}

	public static bool visible {
		get { return _visible; }
		set {
			_visible = value;
			if (_visible) {
				instance._input = string.Empty;
			}
		}
	}

	public static void setExecuteCommandCallback(Action<string[]> callback)
	{
		_executeCommandCallback = callback;
		// made here, so that the console listens for its key from the start
		if (_instance == null) {
			create();
		}
	}

	public static void trace(params object[] args)
	{
		log(args, Debug.Log);
	}

	public static void warning(params object[] args)
	{
		log(args, Debug.LogWarning);
	}

	public static void error(params object[] args)
	{
		log(args, Debug.LogError);
	}

	/// <summary>Empties the console's panel.</summary>
	public void clear()
	{
		_lines.Clear();
	}

	private static void log(object[] args, Action<object> write)
	{
		if (!DEBUG) {
			return;
		}
		string message = join(args);
		addLine(message);
		write(message);
	}

	private static string join(object[] args)
	{
		if (args == null) {
			return "null";
		}
		string[] parts = new string[args.Length];
		for (int i = 0; i < args.Length; i++) {
			parts[i] = args[i] == null ? "null" : args[i].ToString();
		}
		return string.Join(" ", parts);
	}

	private static void addLine(string line)
	{
		if (_instance == null) {
			return;
		}
		_instance._lines.Add(line);
		if (_instance._lines.Count > MAX_LINES) {
			_instance._lines.RemoveAt(0);
		}
	}

	private void Update()
	{
		string typed = Input.inputString;

		for (int i = 0; i < typed.Length; i++) {
			char c = typed[i];

			if (c == TOGGLE_KEY) {
				visible = !_visible;
			} else if (!_visible) {
				continue;
			} else if (c == '\b') {
				if (_input.Length > 0) {
					_input = _input.Substring(0, _input.Length - 1);
				}
			} else if (c == '\n' || c == '\r') {
				execute(_input);
				_input = string.Empty;
			} else {
				_input += c;
			}
		}
	}

	private void execute(string line)
	{
		string[] commandArgs = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (commandArgs.Length == 0) {
			return;
		}

		trace("> " + line.Trim());

		if (_executeCommandCallback != null) {
			_executeCommandCallback(commandArgs);
		}
	}

	private void OnDestroy()
	{
		if (_instance == this) {
			_instance = null;
		}
	}
}
