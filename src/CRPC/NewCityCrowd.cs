using UnityEngine;

namespace CRPC
{
	/// <summary>
	/// A member of the city crowd that dies from one shot and falls as a ragdoll.
	/// </summary>
	public class NewCityCrowd : GenericCharacter
	{
		private bool weAreDead;

		public void Die(Vector3 lastHit, float hitStrength, bool showMessages, string killedBy)
		{
			if (!weAreDead)
			{
				weAreDead = true;
				CharacterManager.CHARACTER_MANAGER.NewKill();
				CharacterManager.CHARACTER_MANAGER.NewAgonySound();
				CrowdGenerator.CROWD_GENERATOR.ShowNewBlood(transform.position, false);
				BasicFunctions.ActivateChildsRigidBody(transform);
			}
		}
	}
}
