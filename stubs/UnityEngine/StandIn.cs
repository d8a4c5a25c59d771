// Stand-in for what the Unity editor and player do outside the scripts: members only the host and tests call.
// Register scene builders and Resources assets, load a scene, step frames, set input / platform / language / screen,
// pause the application, list the current scene's root objects, see the URLs Application.OpenURL was given.
//   RegisterScene(name, build)     SceneManager.LoadScene(name) runs build() at the end of the frame, after destroying all scene
//                                  objects (not DontDestroyOnLoad ones); Awake/OnEnable run once the whole scene is built.
//   RegisterResource(path, asset)  Resources.Load(path) / Load<T> / LoadAll<T>(folder) find it. A GameObject template is taken
//                                  out of its parent, kept inactive and never part of a scene (it survives scene loads);
//                                  Instantiate clones it with the active state it had when registered. Build templates inactive
//                                  (or under an inactive parent) so that their scripts get no Awake.
//   ResourcesFolder                folder of file-backed TextAssets (Resources.Load<TextAsset>("a/b") reads a/b.txt|.json|.bytes)
//   LoadScene(name)                immediate: destroy the current scene, build the named one, Awake/OnEnable; Start waits for Frame
//   Frame(dt)                      one frame of dt seconds: time, Start, FixedUpdate steps + physics/triggers, Start, Update,
//                                  Invokes, coroutines, LateUpdate, end-of-frame coroutines, destroys, pending scene load;
//                                  then the input edges (GetKeyDown/Up, GetMouseButtonDown/Up) and inputString are cleared
//   Run(seconds, dt)               Frame(dt) until the seconds have passed
//   Reset()                        destroy every object, time 0, timeScale 1, input cleared (scenes/resources stay registered)
//   SetAxis / SetKey / SetMouse / SetTouches / SetInputString / SetPlatform / SetSystemLanguage / SetScreen
//   SetApplicationPause(paused)    OnApplicationPause(paused) to every script on an active object
//   Roots()                        root objects of the current scene (and DontDestroyOnLoad ones), creation order
//   OpenedUrls                     every Application.OpenURL argument
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class StandIn
	{
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static List<string> OpenedUrls = new List<string>();

		public static void RegisterScene(string name, Action build) { Engine._scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { Engine.RegisterResource(path, asset); }

		public static void LoadScene(string name)
		{
			if (!Engine.HasScene(name)) throw new ArgumentException("No scene registered under the name '" + name + "'");
			Engine.LoadSceneNow(name);
		}

		public static void Frame(float dt) { Engine.Frame(dt); }
		public static void Run(float seconds, float dt = 0.02f)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / dt));
			for (int i = 0; i < frames; i++) Engine.Frame(dt);
		}
		public static void Reset()
		{
			Engine.Reset();
			OpenedUrls.Clear();
			EventSystems.EventSystem.pointerOverUI = false;
		}

		public static void SetAxis(string name, float value) { Input._axes[name] = value; }
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetMouse(Vector3 position, bool buttonDown) { Input.SetMouse(position, buttonDown); }
		public static void SetTouches(Touch[] touches) { Input._touches = touches ?? new Touch[0]; }
		public static void SetInputString(string s) { Input._inputString = s ?? ""; }
		public static void SetPlatform(RuntimePlatform p) { Application._platform = p; }
		public static void SetSystemLanguage(SystemLanguage l) { Application._systemLanguage = l; }
		public static void SetScreen(int width, int height) { Screen.Set(width, height); }

		public static void SetApplicationPause(bool paused) { Engine.ApplicationPause(paused); }
		public static List<GameObject> Roots() { return Engine.Roots(); }
	}
}
