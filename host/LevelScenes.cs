// The start's builder of a level scene (Level1, Level2, Level3).
using UnityEngine;

namespace Host {
	public static class LevelScenes {
		public static void Level (int id) { }
	}
}
