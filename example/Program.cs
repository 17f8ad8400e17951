// The start: builds the boot scene, steps frames until BootSequence has loaded the first scene, and
// prints the log.
using System;
using UnityEngine;

static class Program
{
	static int Main()
	{
		Host.LevelLoaded = level => Debug.Log("Level loaded: " + level);
		BootScene.Build();
		bool loaded = Host.StepUntil(() => Application.loadedLevelName == "Stable", 10f);
		Host.StepSeconds(2f);
		Console.WriteLine(loaded ? "Booted: \"Stable\" is loaded." : "Boot did not reach \"Stable\".");
		return loaded && Host.Errors.Count == 0 ? 0 : 1;
	}
}
