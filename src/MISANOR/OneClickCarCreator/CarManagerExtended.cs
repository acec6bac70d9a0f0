using System.Collections.Generic;
using UnityEngine;
using CRPC;

namespace MISANOR.OneClickCarCreator
{
	/// <summary>
	/// The cars of the level and the player's kill counts.
	/// </summary>
	public class CarManagerExtended : MonoBehaviour
	{
		public static CarManagerExtended CAR_MANAGER_EXTENDED = null;
		public List<CarController> carList = new List<CarController>();
		public int actualKillerLevel;
		public int actualKilledPeople;
		public int localKilledPeopleForKillerLevel;

		void Awake()
		{
			CAR_MANAGER_EXTENDED = this;
		}

		/// <summary>
		/// The car that the player drives; null on foot.
		/// </summary>
		public CarController GetActualCarController()
		{
			for (int i = 0; i < carList.Count; i++)
			{
				if (carList[i].index == CharacterManager.CHARACTER_MANAGER.GetActualDrivedCarIndex())
				{
					return carList[i];
				}
			}
			return null;
		}
	}
}
