using UnityEngine;
using UnityEngine.UI;

namespace MISANOR.OneClickCarCreator
{
	/// <summary>
	/// The label over a head: shows nameToShow in the Text on this object or below it.
	/// </summary>
	public class ObjectNamer : MonoBehaviour
	{
		public string nameToShow;
		private Text label;

		void Start()
		{
			label = GetComponentInChildren<Text>();
		}

		void LateUpdate()
		{
			label.text = nameToShow;
		}
	}
}
