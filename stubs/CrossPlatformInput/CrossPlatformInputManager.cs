// Stand-in for the Standard Assets' CrossPlatformInput: the virtual axes of the on-screen controls,
// which the host sets as the player's touch joystick would (SetAxis).
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput {
	/// <summary>
	/// Virtual input axes by name: the on-screen control sets a value, the game reads it.
	/// </summary>
	public static class CrossPlatformInputManager {
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>
		/// The axis's value; 0 while nothing has set it.
		/// </summary>
		public static float GetAxis (string name) {
			float value;
			return axes.TryGetValue(name, out value) ? value : 0f;
		}

		public static void SetAxis (string name, float value) {
			axes[name] = value;
		}
	}
}
