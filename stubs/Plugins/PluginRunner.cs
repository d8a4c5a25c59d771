// Stand-in for the SDKs' native side, which answers on a later frame: a hidden object (kept across scene loads)
// that runs the calls the Everyplay and rewarded-video stand-ins queue, on a frame after the one they were queued in.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginRunner : MonoBehaviour
{
	private static PluginRunner _instance;
	// (frame queued in, call)
	private static readonly List<KeyValuePair<int, Action>> _queued = new List<KeyValuePair<int, Action>>();

	public static void later(Action action)
	{
		_queued.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		if (_instance == null)
		{
			GameObject go = new GameObject("PluginRunner");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<PluginRunner>();
		}
	}

	private void Update()
	{
		List<Action> due = new List<Action>();
		for (int i = 0; i < _queued.Count; )
		{
			if (_queued[i].Key < Time.frameCount)
			{
				due.Add(_queued[i].Value);
				_queued.RemoveAt(i);
			}
			else i++;
		}
		foreach (Action action in due) action();
	}

	// destroyed only when everything is torn down (StandIn.Reset): drop what was pending
	private void OnDestroy()
	{
		_queued.Clear();
	}
}
