/*
 * Base class that turns a character on or off by its distance to the main character and offers
 * empty hooks for loading and reviving.
 */
using UnityEngine;

namespace CRPC
{
	public class GenericCharacter : MonoBehaviour
	{	
		public bool automaticActivation = true;
		protected bool agentDefaultState = true;
		protected float pedestriansDistance = 40f;
		protected float agentDistance = 20f;

		/// <summary>
		/// Within 40 units the object is active, and within 20 agentDefaultState is true. On a
		/// switch from active to inactive it calls Resurrect(false, Vector3.zero).
		/// </summary>
		public void CheckActivation(Transform mainCharTransform)
		{
			if (automaticActivation)
			{
				bool previousState = gameObject.activeSelf;
				
				float distance = Vector3.Distance(this.transform.position, mainCharTransform.position);
				gameObject.SetActive(distance < pedestriansDistance);
				agentDefaultState = distance < agentDistance;

				if (!gameObject.activeSelf && previousState != gameObject.activeSelf)
					Resurrect(false, Vector3.zero);
			}
		}

		public virtual void LoadSpecial()
		{
		}

		public virtual void Resurrect(bool forcePosition, Vector3 forcedPosition)
		{
		}


	}
}
