using UnityEngine;
using UnityEngine.UI;

namespace MISANOR.OneClickCarCreator
{
	/// <summary>
	/// An image that fades out; at no alpha it is hidden.
	/// </summary>
	public class CartoonImage2D : MonoBehaviour
	{
		public void DecreaseFading(float amount)
		{
			Image image = GetComponent<Image>();
			Color color = image.color;
			color.a -= amount;
			if (color.a <= 0)
			{
				color.a = 0;
				image.enabled = false;
			}
			image.color = color;
		}
	}
}
