// Start example: does the engine's part for the game's first scene (the loading screen) on the
// engine stand-in, and prints what the screen shows and which scene the game asks for.
// Usage: dotnet run --project examples/Start [scene chosen by the previous screen, e.g. Level3]
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length > 0) {
			GameData.load_level = args[0];
		}

		// The first scene, as the engine would load it.
		new GameObject("GAv3").AddComponent<GoogleAnalyticsV3>();
		new GameObject("AndroidMarket").AddComponent<AndroidBuy>();
		GameObject screen = new GameObject("Loading");
		Loading loading = screen.AddComponent<Loading>();
		loading.texto = NewLabel("texto", screen);
		loading.tip = NewLabel("tip", screen);

		// The engine's frame loop, until the next scene is activated.
		for (int frame = 0; frame < 500 && EngineHost.ActiveScene == null; frame++) {
			EngineHost.Step(0.02f);
		}

		Console.WriteLine("Title: " + loading.texto.text);
		Console.WriteLine("Tip: " + loading.tip.text);
		Console.WriteLine("Scene asked for: " + EngineHost.RequestedScene);
		Console.WriteLine("Scene activated: " + EngineHost.ActiveScene);
		return EngineHost.ActiveScene == null ? 1 : 0;
	}

	private static UILabel NewLabel(string name, GameObject parent)
	{
		GameObject label = new GameObject(name);
		label.transform.parent = parent.transform;
		return label.AddComponent<UILabel>();
	}
}
