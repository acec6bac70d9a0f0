/*
 * Hides its own renderer. While a collider named MainCharacter stays inside its trigger, it sets
 * the parent car's nearness counter to 1.
 */
using UnityEngine;

namespace MISANOR.OneClickCarCreator
{
	public class DoorDetector : MonoBehaviour 
	{
		CarController carController;

		void Start () 
		{
			GetComponent<Renderer>().enabled = false;
			carController = BasicFunctions.GetParentCarController(transform);
		}

		void OnTriggerStay(Collider col)
		{
			if (col.name == "MainCharacter" && carController)
				carController.mainCharacterNearCounter = 1f;
		}
	}

}
