// The start's prefabs of the units and traps that a level instantiates.
using UnityEngine;

namespace Host {
	public static class Prefabs {
		static GameObject warrior;

		/// <summary>The hero: the warrior.</summary>
		public static GameObject Warrior () {
			if (warrior == null) warrior = Build.Prefab(() => Build.Obj("Warrior", null, "Player", "Units"));
			return warrior;
		}

		/// <summary>An enemy by its monsters.xml id: 1 goblin, 2 cyclops, 3 kamikaze.</summary>
		public static GameObject Enemy (int monsterId) {
			return Build.Prefab(() => Build.Obj("Enemy" + monsterId, null, "Enemy", "Units"));
		}

		/// <summary>A trap by its traps.xml id (1..12).</summary>
		public static GameObject Trap (int trapId) {
			return Build.Prefab(() => Build.Obj("Trap" + trapId, null, null, "Traps"));
		}
	}
}
