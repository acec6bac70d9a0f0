using System.Collections.Generic;
using UnityEngine;

namespace CRPC
{
	/// <summary>
	/// Which weapons the player may not use yet, by the weapon's index (0 is the hands).
	/// </summary>
	public class WeaponManager : MonoBehaviour
	{
		public static WeaponManager WEAPON_MANAGER = null;
		public List<bool> actualWeaponLocked = new List<bool>();

		void Awake()
		{
			WEAPON_MANAGER = this;
		}

		public bool GetActualWeaponLockedByIndex(int index)
		{
			return actualWeaponLocked[index];
		}
	}
}
