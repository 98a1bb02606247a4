// The start: builds the game's scenes on the engine stand-in and plays the player's commands,
// read from the file named on the command line or from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace Host {
	/// <summary>
	/// Reads the player's commands and plays each one on the engine, stepping simulated frames of
	/// frameTime seconds between input commands.
	/// </summary>
	public static class Program {
		/// <summary>
		/// One engine step is 0.02 s, so "wait 1" runs 50 steps.
		/// </summary>
		public const float frameTime = 0.02f;
		/// <summary>
		/// Keeps a second call to Start from adding the same scenes again.
		/// </summary>
		static bool registered;

		public static int Main (string[] args) {
			TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
			List<string> lines = new List<string>();
			for (string line = input.ReadLine(); line != null; line = input.ReadLine()) {
				// Everything after '#' is a comment: "wait 1 # idle" becomes "wait 1", and lines
				// left empty are dropped.
				line = line.Split('#')[0].Trim();
				if (line.Length > 0) lines.Add(line);
			}
			// A script that opens with "load" picks its own first scene; any other script starts
			// at MenuSplash.
			Start(lines.Count > 0 && lines[0].StartsWith("load ") ? null : "MenuSplash");
			foreach (string line in lines) {
				if (Engine.quit) break;
				Console.WriteLine("> " + line);
				// An ArgumentException from a command, which includes an unknown key name from
				// Enum.Parse, is printed and the script goes on; a bad number or a missing
				// argument throws a different exception and ends the run.
				try { Run(line); }
				catch (ArgumentException e) { Console.WriteLine("Error: " + e.Message); }
			}
			return 0;
		}

		/// <summary>Registers the scenes in their build order and loads the first one (null: none).</summary>
		public static void Start (string scene) {
			if (!registered) {
				registered = true;
				Engine.AddScene("MenuSplash", MenuScenes.MenuSplash);
				Engine.AddScene("MapMenu", MenuScenes.MapMenu);
				for (int i = 1; i <= 3; i++) {
					// Each lambda gets its own copy of the loop counter; capturing i itself would
					// leave all three scenes loading Level4 once the loop has ended.
					int level = i;
					Engine.AddScene("Level" + i, () => LevelScenes.Level(level));
				}
			}
			if (scene != null) Engine.LoadScene(scene);
		}

		/// <summary>Lets the game run for that long, frame by frame.</summary>
		public static void Wait (float seconds) {
			// The step count is worked out again on each pass; the loop stops early once the
			// engine quits.
			for (int i = 0; i < Mathf.RoundToInt(seconds / frameTime) && !Engine.quit; i++) Engine.Step(frameTime);
		}

		/// <summary>Plays one command of the player (README: the commands).</summary>
		public static void Run (string line) {
			// Splits on any whitespace and drops empty parts, so repeated spaces between arguments
			// are harmless.
			string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (a[0]) {
			// load, wait and show return at once; the input commands break out of the switch and
			// step one frame so that the game sees the input.
			case "load": Engine.LoadScene(a[1]); return;
			case "wait": Wait(Number(a[1])); return;
			case "button": Input.SetButton(a[1]); break;
			case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
			case "axis":
				foreach (string axis in new[] { "Horizontal", "Vertical" }) {
					float v = Number(a[axis == "Horizontal" ? 1 : 2]);
					Input.SetAxis(axis, v);
					// Both input layers get the same axis value, so code that reads either one
					// agrees.
					CrossPlatformInputManager.SetAxis(axis, v);
				}
				break;
			case "press": Input.SetMouse(0, true, new Vector3(Number(a[1]), Number(a[2]), 0)); break;
			case "move": Input.SetMouse(0, true, new Vector3(Number(a[1]), Number(a[2]), 0)); break;
			// Releasing keeps the last mouse position.
			case "release": Input.SetMouse(0, false, Input.mousePosition); break;
			case "click":
				if (a.Length > 2) throw new ArgumentException("click takes one button: " + line);
				UICamera.Click(Button(a[1]));
				break;
			case "uipress": UICamera.Press(Button(a[1])); break;
			// With two names the second is released, so the release can land on a different widget
			// than the press.
			case "uirelease": UICamera.Release(Find(a.Length > 2 ? a[2] : a[1])); break;
			case "uidrag": UICamera.Drag(new Vector2(Number(a[2]), Number(a[3]))); break;
			case "show": Show(a.Length > 1 ? Find(a[1]) : null); return;
			default: throw new ArgumentException("unknown command: " + line);
			}
			Engine.Step(frameTime);
		}

		static float Number (string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		public static string PathOf (GameObject go) {
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		/// <summary>The active object whose path is NAME or ends with /NAME; a last part N is the N-th active child.</summary>
		public static GameObject Find (string name) {
			foreach (GameObject go in Engine.Live()) {
				if (!go.activeInHierarchy) continue;
				string path = PathOf(go);
				// The first active match in Engine.Live order wins, so a short name shared by
				// several objects finds only one of them.
				if (path == name || path.EndsWith("/" + name)) return go;
			}
			int slash = name.LastIndexOf('/'), n;
			// As a fallback, "Grid/2" is the second active child of whatever "Grid" finds; that
			// inner Find throws if "Grid" is absent. A leading slash (slash 0) is not split.
			if (slash > 0 && int.TryParse(name.Substring(slash + 1), out n)) {
				int i = 0;
				foreach (Transform child in Find(name.Substring(0, slash)).transform) if (child.gameObject.activeSelf && ++i == n) return child.gameObject;
			}
			throw new ArgumentException("no active object " + name);
		}

		static bool Under (GameObject go, GameObject under) {
			for (Transform t = go.transform; t != null; t = t.parent) if (t.gameObject == under) return true;
			return false;
		}

		/// <summary>The active, shown button NAME: an enabled collider, a visible widget, and a script that takes its taps.</summary>
		static GameObject Button (string name) {
			GameObject go = Find(name);
			Collider c = go.GetComponent<Collider>();
			UIWidget w = go.GetComponent<UIWidget>();
			// A widget must be enabled with alpha above 0; an object with only a collider passes
			// this check.
			if (c == null || !c.enabled || (w != null && (!w.enabled || w.alpha <= 0))) throw new ArgumentException(name + " is not a button that shows");
			if (!Array.Exists(go.GetComponents<MonoBehaviour>(), b => Takes(b.GetType(), "OnClick") || Takes(b.GetType(), "OnPress")))
				throw new ArgumentException("a tap on " + name + " reaches nothing");
			return go;
		}

		static bool Takes (Type t, string message) {
			// Each type is searched with DeclaredOnly while walking up to MonoBehaviour, so
			// private handlers on base classes still count.
			for (; t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) return true;
			return false;
		}

		/// <summary>Prints what the screen shows: the active labels' text and the sprites' names and fill.</summary>
		public static void Show (GameObject under) {
			foreach (string line in ScreenLines(under)) Console.WriteLine("  " + line);
		}

		public static List<string> ScreenLines (GameObject under) {
			List<string> lines = new List<string>();
			foreach (GameObject go in Engine.Live()) {
				// The under object itself is included, as well as everything below it.
				if (!go.activeInHierarchy || (under != null && !Under(go, under))) continue;
				foreach (UIWidget w in go.GetComponents<UIWidget>()) {
					if (!w.enabled) continue;
					// Alpha is printed only below 1, to two places: 0.5 shows " alpha 0.50".
					string alpha = w.alpha < 1 ? string.Format(CultureInfo.InvariantCulture, " alpha {0:0.00}", w.alpha) : "";
					if (w is UILabel) lines.Add(PathOf(go) + ": \"" + ((UILabel)w).text + "\"" + alpha);
					else if (w is UISprite) lines.Add(PathOf(go) + ": [" + ((UISprite)w).spriteName + "]" + Fill(((UISprite)w).fillAmount) + alpha);
					else if (w is UITexture) lines.Add(PathOf(go) + ": texture" + Fill(((UITexture)w).fillAmount) + alpha);
				}
			}
			return lines;
		}

		static string Fill (float f) { return f < 1 ? string.Format(CultureInfo.InvariantCulture, " fill {0:0.00}", f) : ""; }
	}
}
