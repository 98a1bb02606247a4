// The start's builders of the title menu (MenuSplash) and the level map (MapMenu).
using UnityEngine;

namespace Host {
	public static class MenuScenes {
		public static void MenuSplash () { }
		public static void MapMenu () { }
	}
}
