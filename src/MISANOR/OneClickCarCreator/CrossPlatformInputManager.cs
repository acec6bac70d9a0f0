using UnityEngine;

namespace MISANOR.OneClickCarCreator
{
	/// <summary>
	/// One input for every platform; here the engine's own.
	/// </summary>
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name)
		{
			return Input.GetAxis(name);
		}

		public static bool GetButton(string name)
		{
			return Input.GetButton(name);
		}

		public static bool GetButtonDown(string name)
		{
			return Input.GetButtonDown(name);
		}
	}
}
