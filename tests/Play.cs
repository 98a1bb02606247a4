// Plays the game as the start does: fresh scenes from host/'s builders, the player's commands,
// and what the screen shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Host;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play {
	/// <summary>The progress MenuSplash writes on the first play.</summary>
	public const string FirstPlay = "SelectedHero=1 CharLevel_1=1 Skill1Status_1=1 SceneryLevelProfile=1 SelectedTrapSlot_0=1 SelectedTrapSlot_1=10 SelectedTrapSlot_2=8 TrapStatus_1=2 TrapStatus_10=2 TrapStatus_8=2 ItemAmount_1=3 ItemAmount_2=3 FirstPlay=1";

	/// <summary>Empties the world, writes the saved progress (key=value words; null keeps the file) and loads the scene.</summary>
	public static void Fresh (string scene, string prefs) {
		string file = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
		if (prefs != null) File.WriteAllText(file, prefs.Replace(' ', '\n'));
		PlayerPrefs.Reload();
		// The settings a new run of the program starts with
		GeneralConfig.allowAudio = GeneralConfig.allowMusic = true;
		GeneralConfig.unlockedTrap = false;
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		Program.Start(scene);
	}

	public static void Do (params string[] commands) {
		foreach (string c in commands) Program.Run(c);
	}

	public static string Text (string name) { return Program.Find(name).GetComponent<UILabel>().text; }

	public static string Sprite (string name) { return Program.Find(name).GetComponent<UISprite>().spriteName; }

	public static bool Shown (string name) {
		return Engine.Live().Any(go => go.activeInHierarchy && (Program.PathOf(go) == name || Program.PathOf(go).EndsWith("/" + name)));
	}

	public static int Pref (string key) { return PlayerPrefs.GetInt(key); }

	public static float Fill (string name) { return Program.Find(name).GetComponent<UISprite>().fillAmount; }

	/// <summary>Places the trap of a slot (1..4) on the node at world (x, z), as the player drags it there.</summary>
	public static void Place (int slot, float x, float z) {
		Do("uipress BtnTrap" + slot, "press " + x + " " + z, "move " + x + " " + z, "wait 0.1", "release", "uirelease BtnTrap" + slot);
	}
}
