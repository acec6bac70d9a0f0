/*
 * Spawns zombies from a randomly picked prefab at this object's position when it wakes, groups
 * them under one shared container, then destroys itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CRPC;

namespace CRPC
{
	public class CrowdRespawner : MonoBehaviour
	{
		public List<ZombieController> possibleCrowdList = new List<ZombieController>();

		static GameObject CROWD_CONTAINER;
		int numberOfZombies = 1;

        /// <summary>
        /// Static counter shared by all spawners and used to number spawned zombie names; OnDestroy
        /// sets it back to 0.
        /// </summary>
        public static int crowdIndex = 0;
        void OnDestroy()
        {
            crowdIndex = 0;
        }

		void Awake()
		{

			if (!CROWD_CONTAINER)
				CROWD_CONTAINER = BasicFunctions.CreateContainerIfNotExists("_CROWD_CONTAINER");

			if (possibleCrowdList.Count > 0)
			{
				for (int i = 0; i < numberOfZombies; i++)
				{					
					int newCharIndex = UnityEngine.Random.Range(0, possibleCrowdList.Count);

					
					if (newCharIndex >= possibleCrowdList.Count)
						newCharIndex = 0;

					crowdIndex++;

					ZombieController newZombie = GameObject.Instantiate<ZombieController>(possibleCrowdList[newCharIndex]);
                    newZombie.gameObject.name = "ZombieCrowd_" + crowdIndex;
                    newZombie.LoadSpecial();
					NavMeshAgent newCharNavMeshAgent = newZombie.GetComponent<NavMeshAgent>();
					// The agent is left disabled while the spawn position is written. Each further
					// zombie in the loop is placed 2 units farther along world left and keeps that
					// spot as its basePosition.
					newCharNavMeshAgent.enabled = false;

					newCharNavMeshAgent.updatePosition = false;
					Vector3 newForcedPos = this.transform.position + 2 * i * Vector3.left;
					newZombie.transform.position = newForcedPos;
					newZombie.basePosition = newForcedPos;
					newCharNavMeshAgent.updatePosition = true;
					newZombie.transform.parent = CROWD_CONTAINER.transform;
				}
			}
			else
				Debug.Log("NOTE: You need to define city crowd in CrowdRespawner");

			// The spawner removes itself on both branches, whether or not anything was spawned.
			GameObject.Destroy(this.gameObject);
		}

	}


}
