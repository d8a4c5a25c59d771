// Stand-in for Unity's UnityEngine.SceneManagement: LoadScene(name) is carried out at the end of the current frame by the
// scene builder the host registered (StandIn.RegisterScene); GetActiveScene().name.
using System;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene(Engine.CurrentScene); }
	}

	public struct Scene
	{
		private readonly string _name;
		internal Scene(string name) { _name = name; }
		public string name { get { return _name ?? ""; } }
	}
}
