/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace CRPC
{
	public class Loot : MonoBehaviour {		
	}
}
