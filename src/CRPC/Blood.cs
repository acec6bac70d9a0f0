using UnityEngine;

namespace CRPC
{
	/// <summary>
	/// A pooled blood effect.
	/// </summary>
	public class Blood : MonoBehaviour
	{
		public void Show()
		{
			gameObject.SetActive(true);
		}
	}
}
