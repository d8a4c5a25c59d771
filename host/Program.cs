// The start of the game, in Unity's place: registers the scenes and Resources, loads the boot scene (or the scene
// named on the command line), then reads commands from standard input, one per line, until it ends.
//   dotnet run --project host [scene]
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.registerAll();
		StandIn.SetScreen(1280, 720);
		StandIn.LoadScene(args.Length > 0 ? args[0] : Scenes.Boot);
		bool echo = System.Console.IsInputRedirected;
		System.Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " loaded; type help for the commands");
		string line;
		while ((line = System.Console.ReadLine()) != null)
		{
			if (echo && line.Trim() != "") System.Console.WriteLine("> " + line.Trim());
			try
			{
				string output = Host.execute(line);
				if (output != "") System.Console.WriteLine(output);
			}
			catch (Exception e)
			{
				// as Unity logs an exception thrown in a UI handler and goes on
				Debug.LogException(e);
			}
		}
		// the end of input quits the app: the scene's objects are destroyed, as Unity does on quitting
		StandIn.Reset();
		return 0;
	}
}
