// The base of every test: a fresh save folder, the host's scenes, and the player's commands (Host.execute).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	// the game's static fields as a new process starts with them (singletons unset, flags at their defaults)
	static readonly List<KeyValuePair<FieldInfo, object>> statics = new List<KeyValuePair<FieldInfo, object>>();
	static readonly RuntimePlatform platform = Application.platform;

	static Play()
	{
		foreach (Type t in typeof(galveLix.GalveLix).Assembly.GetTypes())
			if (!t.ContainsGenericParameters)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsLiteral) statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
	}

	protected readonly string saves;
	// what the run logs: an exception the engine caught in a script fails the test
	readonly TextWriter _out = System.Console.Out;
	readonly StringWriter _log = new StringWriter();

	protected Play()
	{
		saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saves);
		Scenes.registerAll();
		restart();
		System.Console.SetOut(_log);
	}

	/// <summary>Quits and starts the program again: no objects, the game's statics as at a start; the saves stay.</summary>
	protected void restart()
	{
		StandIn.Reset();
		StandIn.SetPlatform(platform);
		foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, s.Value);
	}

	/// <summary>Runs a player's command (see Host.Help) and returns what it prints.</summary>
	protected static string cmd(string line) { return Host.execute(line); }

	public void Dispose()
	{
		StandIn.Reset();
		System.Console.SetOut(_out);
		try { Directory.Delete(saves, true); } catch (IOException) { }
		Assert.DoesNotContain("[Exception]", _log.ToString());
	}
}
