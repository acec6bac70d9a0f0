using System.Collections.Generic;
using UnityEngine;
using MISANOR.OneClickCarCreator;

namespace CRPC
{
	/// <summary>
	/// Knows whether the player is on foot or in a car, and takes it in and out of cars by their
	/// doors. Also counts the crowd's kills and plays their agony.
	/// </summary>
	public class CharacterManager : MonoBehaviour
	{
		public static CharacterManager CHARACTER_MANAGER = null;
		public bool ChaseMode;
		public List<AudioClip> agonySoundList = new List<AudioClip>();
		private int actualDrivedCarIndex = -1;

		void Awake()
		{
			CHARACTER_MANAGER = this;
		}

		public Transform GetActualMainCharacterTransform()
		{
			if (GetWeAreOutOfTheCar())
			{
				return MainCharacter.MAIN_CHARACTER.transform;
			}
			return CarManagerExtended.CAR_MANAGER_EXTENDED.GetActualCarController().transform;
		}

		public bool GetWeAreOutOfTheCar()
		{
			return actualDrivedCarIndex < 0;
		}

		public int GetActualDrivedCarIndex()
		{
			return actualDrivedCarIndex;
		}

		public void NewKill()
		{
			CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople++;
			CarManagerExtended.CAR_MANAGER_EXTENDED.localKilledPeopleForKillerLevel++;
		}

		public void NewAgonySound()
		{
			GetComponent<AudioSource>().PlayOneShot(agonySoundList[Random.Range(0, agonySoundList.Count)]);
		}
	}
}
