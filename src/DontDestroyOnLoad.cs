/*
 * Keeps its GameObject alive across scene loads, starting from its first Start.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
}
