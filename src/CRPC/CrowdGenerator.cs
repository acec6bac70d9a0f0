/*
 * Runs the zombie waves, switches AI characters on or off by their distance to the main character,
 * and reuses two small pools of blood and loot objects. Start builds nine hidden objects for each
 * pool and stores this instance in a static field. Once a CharacterManager exists, each Update
 * checks one slice of the shared AI character list and then runs the wave logic. The wave logic
 * waits until no zombie is alive before reviving and arming a larger group. The first Update
 * instead checks every character at once and hides all zombies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CRPC;

namespace CRPC
{
    public class CrowdGenerator : MonoBehaviour 
    {
        /// <summary>
        /// Static handle set in Start so other code can reach this instance; it stays null until
        /// then.
        /// </summary>
        public static CrowdGenerator CROWD_GENERATOR = null;
        /// <summary>
        /// Shared by every instance and emptied in OnDestroy; Update walks it in batches of
        /// jumpBetweenPedestrianChecks entries.
        /// </summary>
        public static List<GenericCharacter> AICharacterList = new List<GenericCharacter>();
        /// <summary>
        /// Batch size for the staggered activation checks: 20 characters every 0.1 seconds.
        /// </summary>
        private int jumpBetweenPedestrianChecks = 20;
        private int actualPedestrianCheck;
        private float timeBetweenPedestrianChecks;
        private bool firstTime = true;

        public GameObject BloodPrefab;
        public GameObject LootPrefab;
        /// <summary>
        /// Both pools hold nine objects built in Start and are handed out in a ring by bloodIndex
        /// and lootIndex.
        /// </summary>
        private List<GameObject> bloodList = new List<GameObject>();
        private List<GameObject> lootList = new List<GameObject>();

        private int bloodIndex = 0;
        private int lootIndex = 0;
        
        private AudioSource actualAudio;
        public AudioSource NewLevelSound;
        private int roundIndex = 0;
        private float roundTime = 0;

        
        public List<ZombieController> zombieList = new List<ZombieController>();
        public List<AudioClip> zombieAttackSoundList = new List<AudioClip>();
        public List<AudioClip> zombieMoanSoundList = new List<AudioClip>();
        public List<AudioClip> zombieHurtSoundList = new List<AudioClip>();

        /// <summary>
        /// Wait before the first wave; each later wave redraws it as a whole number from 60 to 129
        /// seconds.
        /// </summary>
        private float nextRoundTime = 10f;
        public List<AudioClip> stupidVoicesSoundList = new List<AudioClip>();

        void Start()
        {
            CROWD_GENERATOR = this;
            actualAudio = gameObject.GetComponent<AudioSource>();

            //BLOOD!
            GameObject meatsContainer = BasicFunctions.CreateContainerIfNotExists("_MEAT_AND_BLOOD");
            // Pool objects start hidden half a unit below this object and are parented to a
            // container so they stay grouped.
            for (int i = 0; i < 9; i++)
            {
                GameObject newBlood = GameObject.Instantiate<GameObject>(BloodPrefab);
                newBlood.transform.position = this.transform.position - 0.5f * Vector3.up;
                newBlood.transform.parent = meatsContainer.transform;
                newBlood.SetActive(false);
                bloodList.Add(newBlood);
            }

            //LOOT
            GameObject lootContainer = BasicFunctions.CreateContainerIfNotExists("_LOOT");
            for (int i = 0; i < 9; i++)
            {
                GameObject newLoot = GameObject.Instantiate<GameObject>(LootPrefab);
                newLoot.transform.position = this.transform.position - 0.5f * Vector3.up;
                newLoot.transform.parent = lootContainer.transform;
                newLoot.SetActive(false);
                lootList.Add(newLoot);
            }

            NewLevelSound = BasicFunctions.GetTransformInChildsByName(this.transform, "NewLevelSound").GetComponent<AudioSource>();
        }

        public void DisableAllZombies()
        {
            for (int i = 0; i < zombieList.Count; i++)
            {
                zombieList[i].gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            AICharacterList.Clear();
        }

        /// <summary>
        /// Shows the next blood splat at position. When throwNewLoot is set, it also places the
        /// next loot object 1.5 units up and 2 units along world forward. Each index wraps to 0
        /// past the pool end, so the tenth call reuses the first object.
        /// </summary>
        public void ShowNewBlood(Vector3 position, bool throwNewLoot)
        {
            if (throwNewLoot)
            {
                lootList[lootIndex].transform.position = position + 1.5f * Vector3.up + 2 * Vector3.forward;
                lootList[lootIndex].SetActive(true);
                lootIndex++;
                if (lootIndex >= lootList.Count)
                    lootIndex = 0;
            }

            bloodList[bloodIndex].transform.position = position;
            bloodList[bloodIndex].GetComponent<Blood>().Show();
            bloodIndex++;
            if (bloodIndex >= bloodList.Count)
                bloodIndex = 0;
        }

        /// <summary>
        /// Counts zombies that are active and not dead; only while that count is zero does
        /// roundTime grow, and once it passes nextRoundTime a wave starts. Waves 1 and 2 revive
        /// zombies 0 to 3, waves 3 to 9 revive 0 to 7, waves 10 to 14 revive 0 to 8 with 6, 7 and 8
        /// in crazy mode, and from wave 15 all nine are crazy. zombieList therefore needs at least
        /// four, eight and then nine entries.
        /// </summary>
        private void UpdateZombies()
        {
            if (CharacterManager.CHARACTER_MANAGER)
            {
                // Chase mode is set on the character manager every frame, not just when a wave
                // begins.
                CharacterManager.CHARACTER_MANAGER.ChaseMode = true;
                // Zombies that are active and still alive.
                int numberOfZombiesAlive = 0;
                for (int i = 0; i < zombieList.Count; i++)
                {
                    if (zombieList[i].gameObject.activeSelf && !zombieList[i].GetWeAreDead())
                    {
                        numberOfZombiesAlive++;
                    }
                }
                if (numberOfZombiesAlive == 0)
                {
                    roundTime += Time.deltaTime;
                    if (roundTime > nextRoundTime)
                    {
                        nextRoundTime = UnityEngine.Random.Range(60, 130);
                        roundTime = 0;
                        // roundIndex is raised before the branch, so the first wave shown is Wave
                        // 1.
                        roundIndex++;
                        actualAudio.Stop();
                        actualAudio.Play();                        
                        InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.ShowNewRaceInformation("Wave " + roundIndex + "!", 2f);
                        if (roundIndex < 3)
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                zombieList[i].gameObject.SetActive(true);
                                zombieList[i].Resurrect(false, Vector3.zero);
                                zombieList[i].attackMode = true;
                            }
                        }
                        else if (roundIndex < 10)
                        {
                            for (int i = 0; i < 8; i++)
                            {
                                zombieList[i].gameObject.SetActive(true);
                                zombieList[i].Resurrect(false, Vector3.zero);
                                zombieList[i].attackMode = true;
                            }
                        }
                        else if (roundIndex < 15)
                        {
                            for (int i = 0; i < 9; i++)
                            {
                                zombieList[i].gameObject.SetActive(true);
                                zombieList[i].Resurrect(false, Vector3.zero);
                                zombieList[i].attackMode = true;
                                if (i > 5)
                                    zombieList[i].crazyAttackMode = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < 9; i++)
                            {
                                zombieList[i].gameObject.SetActive(true);
                                zombieList[i].Resurrect(false, Vector3.zero);
                                zombieList[i].attackMode = true;
                                zombieList[i].crazyAttackMode = true;
                            }
                        }
                    }                
                }
            }            
        }        

        /// <summary>
        /// Needs a CharacterManager; until one exists, neither activation checks nor waves run.
        /// </summary>
        void Update()
        {
            if (CharacterManager.CHARACTER_MANAGER)
            {
                Transform mainCharTransform = CharacterManager.CHARACTER_MANAGER.GetActualMainCharacterTransform();
                if (firstTime)
                {
                    firstTime = false;
                    for (int i = 0; i < AICharacterList.Count; i++)
                    {            
                        AICharacterList[i].CheckActivation(mainCharTransform);
                    }
                    // Zombies start hidden, so the first wave follows after nextRoundTime (10
                    // seconds) with none alive.
                    DisableAllZombies();
                }
                else
                {
                    if (timeBetweenPedestrianChecks <= 0f)
                    {
                        timeBetweenPedestrianChecks = 0.1f;
                        // Runs one batch of up to 20 indices and skips those past the list end.
                        // With 45 characters the batches cover 0 to 19, 20 to 39 and 40 to 44.
                        // After the third batch, 3*20=60 exceeds 45 and the counter wraps to 0.
                        for (int i = actualPedestrianCheck * jumpBetweenPedestrianChecks; i < (actualPedestrianCheck + 1) * jumpBetweenPedestrianChecks; i++)
                        {
                            if (i < AICharacterList.Count)
                                AICharacterList[i].CheckActivation(mainCharTransform);
                        }
                        actualPedestrianCheck++;
                        if ((actualPedestrianCheck * jumpBetweenPedestrianChecks) > AICharacterList.Count)
                        {
                            actualPedestrianCheck = 0;
                        }
                    }
                    // The countdown runs on every frame after the first, so a long frame can push
                    // it below zero and the next batch runs at once.
                    timeBetweenPedestrianChecks -= Time.deltaTime;
                }
                UpdateZombies();
            }
        }
    }
}
