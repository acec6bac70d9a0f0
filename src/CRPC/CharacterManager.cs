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

		/// <summary>
		/// GetInCar by a car door opens it; a second after, the player sits in that car and rides
		/// with it. In a car, GetInCar puts the player beside it, closing the door for a second.
		/// </summary>
		void Update()
		{
			MainCharacter player = MainCharacter.MAIN_CHARACTER;
			if (player.weAreClosingTheDoor && player.counterAnimatingDoors > 1)
			{
				player.weAreClosingTheDoor = false;
			}
			CarController nearCar = GetNearCar();
			if (GetWeAreOutOfTheCar() && player.weAreOpeningTheDoor && player.counterAnimatingDoors > 1 && nearCar)
			{
				actualDrivedCarIndex = nearCar.index;
				player.transform.parent = nearCar.transform;
			}
			if (CrossPlatformInputManager.GetButtonDown("GetInCar"))
			{
				if (GetWeAreOutOfTheCar())
				{
					if (nearCar)
					{
						player.weAreOpeningTheDoor = true;
					}
				}
				else
				{
					Transform car = GetActualMainCharacterTransform();
					player.weAreOpeningTheDoor = false;
					player.weAreClosingTheDoor = true;
					player.counterAnimatingDoors = 0;
					player.transform.parent = null;
					player.transform.position = car.TransformPoint(-2, 0, 0);
					actualDrivedCarIndex = -1;
				}
			}
		}

		/// <summary>
		/// A car whose door the player stands by; null if none.
		/// </summary>
		private CarController GetNearCar()
		{
			foreach (CarController car in CarManagerExtended.CAR_MANAGER_EXTENDED.carList)
			{
				if (car.mainCharacterNearCounter > 0)
				{
					return car;
				}
			}
			return null;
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
