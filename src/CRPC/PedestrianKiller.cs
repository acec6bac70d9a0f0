using UnityEngine;

namespace CRPC
{
	/// <summary>
	/// Marks a trigger that hurts the crowd it touches.
	/// </summary>
	public class PedestrianKiller : MonoBehaviour
	{
		// Set on the player's kick and punch detectors: they only hurt during a body attack.
		public bool needsToLookCharacterState;
	}
}
