using UnityEngine;

namespace MISANOR.OneClickCarCreator
{
	/// <summary>
	/// A car: its index among the cars, its speed, and whether the player stands by one of its doors.
	/// </summary>
	public class CarController : MonoBehaviour
	{
		public int index;
		// Set to 1 by a door detector each frame the player stands by a door.
		public float mainCharacterNearCounter;

		public float CurrentSpeed
		{
			get { return GetComponent<Rigidbody>().velocity.magnitude; }
		}

		void Update()
		{
			mainCharacterNearCounter -= Time.deltaTime;
		}

		// A bullet hits the car.
		public void Shoot()
		{
			GetComponent<AudioSource>().Play();
		}
	}
}
