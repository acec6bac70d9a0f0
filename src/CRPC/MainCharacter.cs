/*
 * Runs one humanoid character that is either the player or a navmesh-driven AI pedestrian. Each
 * Update refreshes the life-bar text and toggles the animator, collider, agent and weapon visuals.
 * It then runs either the dead branch, which sets up the ragdoll, or the alive branch, which
 * handles input or AI, weapon switching, attacks and animation cross-fades. Player input and
 * UpdateAI both write the same action_* flags, so the alive branch treats them the same way. Start
 * must run first, because it caches named children and records every bone's world pose for Die's
 * ragdoll setup and for Resurrect. Damage arrives through Shoot; the static MAIN_CHARACTER is the
 * non-AI instance that AI characters chase and shoot.
 */
namespace CRPC
{
	using System.Collections.Generic;
	using UnityEngine;
	using MISANOR.OneClickCarCreator;
	
	public class MainCharacter : GenericCharacter
	{
		/// <summary>
		/// Hit points: start at 100, are clamped to 0 in Shoot, are reset to 100 by Resurrect, and
		/// are turned into dots by UpdateLifeBar.
		/// </summary>
		private float life = 100;
		/// <summary>
		/// World point of the killing hit; UpdateWeAreDied pushes the ragdoll bodies away from it.
		/// </summary>
		private Vector3 lastHitPosition = Vector3.zero;
		
		/// <summary>
		/// Name of the last state requested from the animator. Each frame's new request is compared
		/// against it so a running cross-fade is not restarted, and WeAreOnBodyAttack reads it. The
		/// initial value matches no state, so the first request always differs.
		/// </summary>
		private string lastAnimationName = "NO_ANIMATION";
		
		/// <summary>
		/// These are animator state names passed to CrossFade and IsName, so they must match states
		/// in the controller. The strafe-walk and strafe-run entries hold the same names, so
		/// walking and running strafes play the same clip.
		/// </summary>
		private string normal_idleAnimationName       = "vincent@idlelook_pose";
		private string normal_runAnimationName        = "Run";
		private string normal_strafeLeftRunningAnimationName   = "strafeLeft";
		private string normal_strafeRightRunningAnimationName  = "strafeRight";
		private string normal_walkAnimationName       = "walking";
		private string normal_backwardAnimationName   = "RunBackward";
		private string normal_strafeLeftWalkingAnimationName   = "strafeLeft";
		private string normal_strafeRightWalkingAnimationName  = "strafeRight";
		private string normal_kickAnimationName       = "vincent@kick";
		private string normal_punchAnimationName      = "vincent@a cross punch - loop";
		
		/// <summary>
		/// Played during a weapon switch; the switch completes only once the animator has left this
		/// state.
		/// </summary>
		private string changeWeaponAnimationName           = "EquipRifle";
		
		/// <summary>
		/// Armed locomotion states, shared by all three firearm slots.
		/// </summary>
		private string weapon_idleAnimationName     = "Rifle_Idle";
		private string weapon_walkAnimationName     = "Rifle_WalkFwdLoop";
		private string weapon_backwardAnimationName = "Rifle_WalkBwdLoop";
		private string weapon_strafeLeftWalkingAnimationName = "Rifle_StrafeLeftLoop";
		private string weapon_strafeRightWalkingAnimationName = "Rifle_StrafeRightLoop";
		private string weapon_runAnimationName      = "Rifle_SprintLoop";
		private string weapon_strafeLeftRunningAnimationName = "Rifle_StrafeLeftLoop";
		private string weapon_strafeRightRunningAnimationName = "Rifle_StrafeRightLoop";
		
		/// <summary>
		/// _1 is used for AI shots and shotgun shots; _2 is used for assault rifle and submachine
		/// gun shots.
		/// </summary>
		private string weapon_shootAnimationName_1   = "Rifle_ShootGrenade";
		private string weapon_shootAnimationName_2   = "Rifle_ShootLoop_Additive";
		private string weapon_kickAnimationName    = "Rifle_Melee_Kick";
		private string weapon_meleeAnimationName    = "Rifle_Melee_Hard";
		
		private string normal_enterTheCar    = "InLeftCar";
		private string normal_leaveTheCar    = "OutLeftCar";
		
		/// <summary>
		/// Flash scale captured in Start; each newly shown flash is scaled to between 70% and 100%
		/// of it.
		/// </summary>
		private Vector3 WeaponFlashBaseScale = Vector3.zero;
		
		/// <summary>
		/// Only AI characters with this flag are added to the crowd list in Start and counted as
		/// kills in Die.
		/// </summary>
		public bool pedestrianType = true;
		
		/// <summary>
		/// Spawn point captured in Start. An idle AI wanders to random points around it and returns
		/// to it when chase mode ends.
		/// </summary>
		private Vector3 basePosition = Vector3.zero;
		
		/// <summary>
		/// The order matters. A weapon switch increments the value and wraps it, and the integer
		/// value is handed to the weapon manager's lock check.
		/// </summary>
		enum cSelectedWeapon
		{
			hands,
			shootgun,
			assaultRifle,
			submachinegun,
		}
		
		private AudioSource baseAudio;
		
		public Animator animator;
		
		private CharacterController controller;
		
		private GameObject KickDetector;
		private GameObject PunchDetector;
		
		private Collider baseCollider;
		
		private cSelectedWeapon selectedWeapon = cSelectedWeapon.hands;
		
		/// <summary>
		/// True from the start of a switch until the change animation ends; it blocks a second
		/// switch and all attacks and locomotion picks in between.
		/// </summary>
		private bool changingWeapon;
		
		/// <summary>
		/// Set from outside this class. While either flag is true, the alive branch plays the door
		/// clip, hides every weapon and forces hands.
		/// </summary>
		public bool weAreOpeningTheDoor = false;
		public bool weAreClosingTheDoor = false;
		
		/// <summary>
		/// Seconds spent in the current door animation; set back to 0 on any alive frame where
		/// neither door flag is set.
		/// </summary>
		public float counterAnimatingDoors = 0;
		
		private GameObject CharacterCamera;
		
		private GameObject CameraFocus;
		
		private GameObject remmington;
		private GameObject SC_Assault_Rifle;
		private GameObject UMG_Submachinegun;
		private GameObject WeaponFlash;
		/// <summary>
		/// Seconds the muzzle flash stays visible; each shot sets it and EnableOrDisableBasics
		/// counts it down.
		/// </summary>
		private float flashEnabledCounter = 0;
		
		/// <summary>
		/// Cooldown before the next shot may fire; it decreases every alive, non-door frame and may
		/// go below zero.
		/// </summary>
		private float timeBetweenShoots = 0.5f;
		/// <summary>
		/// While positive, no new attack or locomotion animation is chosen, so the current one
		/// keeps playing.
		/// </summary>
		private float attackingCounter = 0.0f;
		
		/// <summary>
		/// Quick-turn flag: while set, the body rotates at 360 degrees per second until it has
		/// turned 180 degrees.
		/// </summary>
		private bool megaRotating = false;
		/// <summary>
		/// Degrees already turned in the current quick turn, from 0 up to 180.
		/// </summary>
		private float actualRotationToDo = 0f;
		private AudioSource LootSound;
		
		//Player Inputs
		bool action_moveForward;
		bool action_moveBackward;
		bool action_moveRight;
		bool action_moveLeft;
		bool action_run;
		bool action_attack_1;
		bool action_attack_2;
		bool action_attack_3;
		bool action_changeWeapon;
		
		//AI
		public bool weAreAI = false;
		/// <summary>
		/// Seconds until an idle or walking AI may roll a new choice; when it runs out it is reset
		/// to an integer from 4 to 8.
		/// </summary>
		private float counterBetweenAIStates = 0;
		private NavMeshAgent agent;

		enum cAIState
		{
			idle,
			walking,
			chasing,
			attackingFar,
			attackingClose,
		}

		/// <summary>
		/// Defaults to idle, the first enum member.
		/// </summary>
		cAIState AIState;
		
		/// <summary>
		/// Set in Start by every non-AI instance, so the last one to start wins.
		/// </summary>
		public static MainCharacter MAIN_CHARACTER = null; 
		
		void Awake()
		{
		}
		
		private bool weAreDied = false;
		/// <summary>
		/// Ragdoll countdown: Die sets it to 1, the setup frame takes it to 0, and it stays at -1
		/// afterwards; Resurrect sets it back to 0.
		/// </summary>
		private int weHaveToDie = 0;
		
		/// <summary>
		/// Optional component; when it is absent, UpdateLifeBar does nothing.
		/// </summary>
		private ObjectNamer lifeBar = null;
		
		/// <summary>
		/// Damage of the killing hit; it scales the ragdoll impulse in UpdateWeAreDied.
		/// </summary>
		private float lastHitStrength;
		
		public float GetLife()
		{
			return life;
		}
		
		// Use this for initialization
		void Start ()
		{
			// Bone poses are captured before anything moves, so later LoadWorld loops put the body
			// back into its spawn pose. The list is filled root first, in hierarchy order.
			GetAllBoneTransforms(this.transform);
			basePosition = transform.position;
			if (!weAreAI)
			{
				MAIN_CHARACTER = this;
			}
			
			if (weAreAI && pedestrianType)
			{
				// Only AI pedestrians join the crowd generator's list.
				CrowdGenerator.AICharacterList.Add(this);
			}
			
			animator = GetComponent<Animator>();
			baseAudio = GetComponent<AudioSource>();
			agent = gameObject.GetComponent<NavMeshAgent>();
			// The NavMeshAgent runs only for AI; on the player it stays disabled.
			if (agent)
			{
				agent.enabled = weAreAI;
			}
			controller = GetComponent<CharacterController>();
			
			// The code reads .gameObject straight from each lookup, so these named children must
			// exist. The three weapons start hidden, so every character begins with hands.
			remmington = BasicFunctions.GetTransformInChildsByName(transform, "remmington").gameObject;
			remmington.SetActive(false);
			SC_Assault_Rifle = BasicFunctions.GetTransformInChildsByName(transform, "SC_Assault_Rifle").gameObject;
			SC_Assault_Rifle.SetActive(false);
			UMG_Submachinegun = BasicFunctions.GetTransformInChildsByName(transform, "UMG_Submachinegun").gameObject;
			UMG_Submachinegun.SetActive(false);
			WeaponFlash = BasicFunctions.GetTransformInChildsByName(transform, "WeaponFlash").gameObject;
			WeaponFlashBaseScale = WeaponFlash.transform.localScale;
			
			CameraFocus = BasicFunctions.GetTransformInChildsByName(transform, "CameraFocus").gameObject;
			// The focus object is only a camera target, so its renderer is hidden.
			CameraFocus.GetComponent<Renderer>().enabled = false;
			CharacterCamera = BasicFunctions.GetTransformInChildsByName(transform, "CharacterCamera").gameObject;
			// Only the player keeps its own camera active.
			CharacterCamera.SetActive(!weAreAI);
			
			KickDetector = BasicFunctions.GetTransformInChildsByName(transform, "KickDetector").gameObject;
			PunchDetector = BasicFunctions.GetTransformInChildsByName(transform, "PunchDetector").gameObject;
			// Both spotlights are optional and are null-checked wherever they are used.
			HandSpotlight = BasicFunctions.GetTransformInChildsByName(transform, "HandSpotlight");
			WeaponsSpotlight = BasicFunctions.GetTransformInChildsByName(transform, "WeaponsSpotlight");
			if (WeaponsSpotlight)
			{
				WeaponsSpotlight.gameObject.SetActive(false);
			}
			LootSound = BasicFunctions.GetTransformInChildsByName(transform, "LootSound").GetComponent<AudioSource>();
			
			// Child rigidbodies stay off until death turns the body into a ragdoll.
			BasicFunctions.DesactivateChildsRigidBody(transform);
			
			baseCollider = gameObject.GetComponent<Collider>();
			
			lifeBar = gameObject.GetComponent<ObjectNamer>();
		}
		
		/// <summary>
		/// Starts a quick 180-degree turn that UpdateWeAreAlive applies; calling it mid-turn resets
		/// the progress to zero.
		/// </summary>
		void EnableMegaRotating()
		{
			megaRotating = true;
			actualRotationToDo = 0;
		}
		
		public bool GetWeHaveAWeapon()
		{
			if (selectedWeapon == cSelectedWeapon.hands)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		
		/// <summary>
		/// Acts only when dead. Agent position updates are paused while the bones and root are
		/// restored, so the agent does not move the transform during the reset; afterwards the
		/// agent is re-enabled for AI.
		/// </summary>
		public override void Resurrect(bool forcePosition, Vector3 forcedPosition)
		{
			if (weAreDied)
			{
				if (agent && weAreAI)
				{
					agent.enabled = false;
				}
				if (agent)
				{
					agent.updatePosition = false;
				}
				
				// By default the body is revived where it fell.
				Vector3 originalPosition = transform.position;
				
				if (forcePosition)
				{
					originalPosition = forcedPosition;
				}
				
				animator.StopPlayback();
				
				BasicFunctions.DesactivateChildsRigidBody(transform);
				
				life = 100;
				weAreDied = false;
				weHaveToDie = 0;
				
				// Puts every bone back into its Start pose; the root is then moved to the chosen
				// position.
				for (int i = 0; i < boneTransforms.Count; i++)
				{
					boneTransforms[i].transform.LoadWorld(boneTransforms[i]);
				}
				
				transform.position = originalPosition;
				
				// No weapon object is re-shown here; the character comes back unarmed.
				selectedWeapon = cSelectedWeapon.hands;
				
				if (agent && weAreAI)
				{
					agent.enabled = true;
				}
				
				// Undoes the kinematic root set during ragdoll setup.
				GetComponent<Rigidbody>().isKinematic = false;
				animator.enabled = true;
				
				if (agent)
				{
					agent.updatePosition = true;
				}
			}
		}
		
		/// <summary>
		/// Applies damage. weWereDied is read first so that ShowNewBlood's flag is true only for
		/// the hit that kills an AI character. Example: life 30 and hitStrength 50 give -20, which
		/// is clamped to 0, and Die runs. Hits on a body that is already dead still draw blood, but
		/// Die ignores them.
		/// </summary>
		public void Shoot(Vector3 lastHit, float hitStrength, bool showMessages)
		{
			bool weWereDied = weAreDied;
			
			if (weAreAI)
			{
				// Any hit on an AI character turns on the shared chase mode, which drives every
				// AI's state choice.
				CharacterManager.CHARACTER_MANAGER.ChaseMode = true;
			}
			else
			{
				InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.NewHit();
			}
			
			life -= hitStrength;
			if (life <= 0)
			{
				life = 0;
				Die(lastHit, hitStrength, showMessages);
			}
			
			// Blood is spawned half a unit below the hit point.
			CrowdGenerator.CROWD_GENERATOR.ShowNewBlood(lastHit - 0.5f * Vector3.up, !weWereDied && weAreDied && weAreAI);
		}
		
		public bool GetDied()
		{
			return weAreDied;
		}
		
		/// <summary>
		/// The weAreDied guard means the kill count and agony sound fire only once per death.
		/// Setting weHaveToDie to 1 makes the next Update's dead branch run the ragdoll setup.
		/// </summary>
		private void Die(Vector3 lastHit, float hitStrength, bool showMessages)
		{
			if (!weAreDied)
			{
				if (weAreAI && pedestrianType)
				{
					CharacterManager.CHARACTER_MANAGER.NewKill();
				}
				
				animator.CrossFade(normal_walkAnimationName, 0);
				
				lastHitPosition = lastHit;
				lastHitStrength = hitStrength;
				weAreDied = true;
				weHaveToDie = 1;
				
				if (weAreAI)
				{
					CharacterManager.CHARACTER_MANAGER.NewAgonySound();
				}
			}
		}
		
		List<StoreTransform> boneTransforms = new List<StoreTransform>();
		
		/// <summary>
		/// Recursive depth-first walk that stores each transform's world pose, parent before
		/// children; the restore loops replay the list in this order.
		/// </summary>
		public void GetAllBoneTransforms(Transform src)
		{
			boneTransforms.Add(src.SaveWorld());
			
			foreach (Transform child in src)
			{
				GetAllBoneTransforms(child);
			}
		}
		
		/// <summary>
		/// Returns true when the last requested state is one of the four melee states. It returns
		/// false when the animator is missing or disabled, as it is after death.
		/// </summary>
		public bool WeAreOnBodyAttack()
		{
			if (animator && animator.enabled)
			{
				return (lastAnimationName == normal_kickAnimationName || 
						lastAnimationName == normal_punchAnimationName || 
						lastAnimationName == weapon_kickAnimationName || 
						lastAnimationName == weapon_meleeAnimationName);
			}
			return false;
		}
		
		void GetInCar()
		{
		}
		
		/// <summary>
		/// The Y key, or a touch that begins in the top-right quarter of the screen, starts a quick
		/// turn.
		/// </summary>
		void DetectScrollMovement()
		{
			if (Input.GetKeyDown(KeyCode.Y))
			{
				EnableMegaRotating();
			}
			
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					if (Input.GetTouch(0).position.x > Screen.width / 2)
					{
						if (Input.GetTouch(0).position.y > Screen.height / 2)
						{
							EnableMegaRotating();
						}
					}
				}
			}
		}
		
		void LateUpdate()
		{
			
		}

		/// <summary>
		/// Loot pickup. r is an integer from 0 to 99. Below 50 gives 100, below 80 gives 200, below
		/// 95 gives 300, and anything else gives 500; for example, r = 87 gives 300. Without the
		/// HUD the roll is ignored and the cash stays 100.
		/// </summary>
		void OnTriggerEnter(Collider col)
		{
			Loot loot = col.GetComponent<Loot>();
			if (loot)
			{
				float r = UnityEngine.Random.Range(0, 100);
				int money = 100;
				if (InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED)
				{
					if (r < 50)
					{
						money = 100;
						InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.ShowNewRaceInformation("You get 100$!", 2);
					}
					else if (r < 80)
					{
						money = 200;
						InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.ShowNewRaceInformation("You get 200$!", 2);
					}
					else if (r < 95)
					{
						money = 300;
						InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.ShowNewRaceInformation("You get 300$!", 2);
					}
					else
					{
						money = 500;
						InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.ShowNewRaceInformation("GUAUUUUU, you get 500$!", 2);
					}
				}
				ConfigSaver.CONFIG_SAVER.parameters.actualTotalCash += money;
				loot.gameObject.SetActive(false);
				// The sound is not restarted if it is still playing from an earlier pickup.
				if (!LootSound.isPlaying)
				{
					LootSound.Play();
				}
			}
			else
			{
				// Other triggers matter only to AI characters. A car with CurrentSpeed above 6
				// deals 100 damage, which always kills, and messages are shown only when it is the
				// player's current car.
				if (weAreAI)
				{
					CarController carController = col.transform.GetParentCarController();
					if (carController && carController.CurrentSpeed > 6)
					{
						bool isTheMainCharacter = carController == MISANOR.OneClickCarCreator.CarManagerExtended.CAR_MANAGER_EXTENDED.GetActualCarController();
						Shoot(carController.transform.position, 100, isTheMainCharacter);
					}
				}
			}
		}
		
		/// <summary>
		/// All flags are cleared first, so only the state chosen this frame drives the alive
		/// branch. In chase mode, distance decides the state every frame: under 15 gives a far
		/// attack, otherwise chasing, and attackingClose only when the distance is 0 or less.
		/// Outside chase mode, idle and walking alternate on the timer.
		/// </summary>
		void UpdateAI()
		{
			//Player Inputs
			action_moveForward = false;
			action_moveBackward = false;
			action_moveRight = false;
			action_moveLeft = false;
			action_run = false;
			action_attack_1 = false;
			action_attack_2 = false;
			action_attack_3 = false;
			action_changeWeapon = false;
			
			if (agent && CharacterManager.CHARACTER_MANAGER && MAIN_CHARACTER)
			{
				float actualSpeed = 0;
				
				float actualDistanceToMove = Vector3.Distance(MAIN_CHARACTER.transform.position, transform.position);

				if (CharacterManager.CHARACTER_MANAGER.ChaseMode)
				{
					if (actualDistanceToMove <= 0)
					{
						AIState = cAIState.attackingClose;
					}
					else if (actualDistanceToMove < 15)
					{
						AIState = cAIState.attackingFar;
					}
					else
					{
						AIState = cAIState.chasing;
					}
				}
				
				switch (AIState)
				{
					case cAIState.idle:
						{
							// Every state except attackingFar asks to holster. For AI, switching
							// wraps after the shotgun, so it toggles between hands and shotgun.
							if (!changingWeapon && selectedWeapon != cSelectedWeapon.hands)
							{
								action_changeWeapon = true;
							}
							actualSpeed = 0;
		
							if (counterBetweenAIStates <= 0)
							{
								// A new wait of 4 to 8 seconds, then a 50% chance to walk to a
								// random point offset by -40 to 39 units on X and Z from home.
								counterBetweenAIStates = UnityEngine.Random.Range(4, 9);
								
								if (UnityEngine.Random.Range(0,100) < 50)
								{
									Vector3 random = new Vector3(UnityEngine.Random.Range(-40, 40), 0, UnityEngine.Random.Range(-40, 40));
									agent.SetDestination(basePosition + random);
									AIState = cAIState.walking;
								}
							}
						}
						break;
						
					case cAIState.walking:
						{
							if (!changingWeapon && selectedWeapon != cSelectedWeapon.hands)
							{
								action_changeWeapon = true;
							}
							actualSpeed = 2;
							
							action_moveForward = true;
							
							if (counterBetweenAIStates <= 0)
							{
								counterBetweenAIStates = UnityEngine.Random.Range(4, 9);
								
								// A 50% chance to head back home and go idle.
								if (UnityEngine.Random.Range(0,100) < 50)
								{
									agent.SetDestination(basePosition);
									AIState = cAIState.idle;
								}
							}
						}
						break;
						
					case cAIState.chasing:
						{
							if (!changingWeapon && selectedWeapon != cSelectedWeapon.hands)
							{
								action_changeWeapon = true;
							}
							// Beyond 80 units the agent speeds up to 20 to close the gap;
							// otherwise it moves at 4.
							if (actualDistanceToMove > 80)
							{
								actualSpeed = 20;
							}
							else
							{
								actualSpeed = 4;
							}
							
							action_run = true;
							action_moveForward = true;
							
							agent.SetDestination(MAIN_CHARACTER.transform.position);
							
							// Chasing ends as soon as the shared ChaseMode flag clears; the agent
							// then returns home.
							if (!CharacterManager.CHARACTER_MANAGER.ChaseMode)
							{
								agent.SetDestination(basePosition);
								AIState = cAIState.idle;
							}
						}
						break;
						
					case cAIState.attackingFar:
						{
							if (!changingWeapon && selectedWeapon == cSelectedWeapon.hands)
							{
								action_changeWeapon = true;
							}
							actualSpeed = 0;

							action_attack_1 = true;
							
							agent.SetDestination(MAIN_CHARACTER.transform.position);
							// The agent sits on this same GameObject, so this turns the
							// character's body toward the player.
							agent.transform.LookAt(MAIN_CHARACTER.transform);
							
							if (!CharacterManager.CHARACTER_MANAGER.ChaseMode)
							{
								agent.SetDestination(basePosition);
								AIState = cAIState.idle;
							}
						}
						break;
						
					case cAIState.attackingClose:
						{
							if (!changingWeapon && selectedWeapon != cSelectedWeapon.hands)
							{
								action_changeWeapon = true;
							}
							actualSpeed = 0;
							
							action_attack_2 = true;
							
							agent.SetDestination(MAIN_CHARACTER.transform.position);
							agent.transform.LookAt(MAIN_CHARACTER.transform);
							
							if (!CharacterManager.CHARACTER_MANAGER.ChaseMode)
							{
								agent.SetDestination(basePosition);
								AIState = cAIState.idle;
							}
						}
						break;
				}
				
				// The speed chosen by the state is applied, and the timer counts down every AI
				// frame whatever the state.
				agent.speed = actualSpeed;
				
				counterBetweenAIStates -= Time.deltaTime;
			}
			else
			{
				Debug.Log("NOTE: You need to setup an agent");
			}
		}
		
		/// <summary>
		/// Four dots above 75, one fewer for each 25 below that, and empty at 0; for example, life
		/// 60 shows three dots.
		/// </summary>
		private void UpdateLifeBar()
		{
			if (lifeBar)
			{
				if (life > 75)
				{
					lifeBar.nameToShow = "....";
				}
				else if (life > 50)
				{
					lifeBar.nameToShow = "...";
				}
				else if (life > 25)
				{
					lifeBar.nameToShow = "..";
				}
				else if (life > 0)
				{
					lifeBar.nameToShow = ".";
				}
				else
				{
					lifeBar.nameToShow = string.Empty;
				}
			}
		}
		
		private void EnableOrDisableBasics()
		{
			// Runs every frame, dead or alive; the ragdoll needs the animator off so the physics
			// bodies drive the bones.
			animator.enabled = !weAreDied;
			
			bool weAreCollidingTheCar = true;
			if (weAreDied)
			{
				weAreCollidingTheCar = false;
			}
			
			// The player's collider is also turned off while the character manager reports the
			// player inside a car.
			if (!weAreAI && CharacterManager.CHARACTER_MANAGER && !CharacterManager.CHARACTER_MANAGER.GetWeAreOutOfTheCar())
			{
				weAreCollidingTheCar = false;
			}
			
			baseCollider.enabled = weAreCollidingTheCar;
			
			if (agent && weAreAI)
			{
				agent.enabled = !weAreDied;
			}
			
			if (weAreDied)
			{
				remmington.SetActive(false);
				SC_Assault_Rifle.SetActive(false);
				UMG_Submachinegun.SetActive(false);
				if (WeaponsSpotlight)
				{
					WeaponsSpotlight.gameObject.SetActive(false);
				}
			}
			// WEAPON FLASH
			{
				// The flash shows only while a firearm is visible and the timer is positive. The
				// timer is checked before it is decremented, so even a 0.005-second value shows
				// the flash for one frame.
				bool enableWeaponFlash = true;
				if (!remmington.activeSelf && !SC_Assault_Rifle.activeSelf  && !UMG_Submachinegun.activeSelf )
				{
					enableWeaponFlash = false;
				}
				if (flashEnabledCounter <= 0)
				{
					flashEnabledCounter = 0;
					enableWeaponFlash = false;
				}
				flashEnabledCounter -= Time.deltaTime;
				
				// A random scale is chosen only on the frame the flash turns on, so its size stays
				// fixed while it is shown.
				if (enableWeaponFlash && !WeaponFlash.activeSelf)
				{
					WeaponFlash.transform.localScale = UnityEngine.Random.Range(0.7f, 1.0f) * WeaponFlashBaseScale;    
				}
				
				WeaponFlash.SetActive(enableWeaponFlash);
			}
			if (HandSpotlight)
			{
				// The hand spotlight is on only while the character is unarmed and alive.
				HandSpotlight.gameObject.SetActive(selectedWeapon == cSelectedWeapon.hands && !weAreDied);
			}
		}
		
		private void UpdateWeAreDied()
		{
			// Detectors are turned off every dead frame so a corpse cannot land melee hits.
			KickDetector.gameObject.SetActive(false);
			PunchDetector.gameObject.SetActive(false);

			// On the frame after death the bones are put back to the pose saved in Start. The root
			// keeps its current position so the body does not jump back to where it spawned.
			// Ragdoll sequence: Die sets weHaveToDie to 1, so the first dead frame
			// decrements it to 0 and runs the one-time setup below. Setting it to -1 keeps
			// that setup from repeating on later frames.
			weHaveToDie--;
			if (weHaveToDie == 0)
			{
				Vector3 originalPosition = transform.position;
				
				for (int i = 0; i < boneTransforms.Count; i++)
				{
					boneTransforms[i].transform.LoadWorld(boneTransforms[i]);
				}
				
				transform.position = originalPosition;
			}
			
			if (weHaveToDie == 0)
			{
				weHaveToDie = -1;
				
				BasicFunctions.ActivateChildsRigidBody(transform);
				
				GetComponent<Rigidbody>().isKinematic = true;
				
				KickDetector.gameObject.SetActive(false);
				PunchDetector.gameObject.SetActive(false);
				
				remmington.SetActive(false);
				SC_Assault_Rifle.SetActive(false);
				UMG_Submachinegun.SetActive(false);
				if (WeaponsSpotlight)
				{
					WeaponsSpotlight.gameObject.SetActive(false);
				}
				
				Vector3 originalPosition = transform.position;
				for (int i = 0; i  < boneTransforms.Count; i++)
				{
					boneTransforms[i].transform.LoadWorld(boneTransforms[i]);
				}
				transform.position = originalPosition;
				
				// Every child rigidbody gets a push of 40 times the hit strength, directed away
				// from the hit point.
				Vector3 hitForce = (transform.position - lastHitPosition).normalized;
				foreach (Rigidbody rb in transform.GetComponentsInChildren<Rigidbody>())
				{
					rb.AddForce(40 * lastHitStrength * hitForce);
				}
			}
			
			// Pressing R revives every dead instance in place, AI included, because this branch
			// runs for each dead character.
			if (Input.GetKeyDown(KeyCode.R))
			{
				Resurrect(false, Vector3.zero);
			}	
		}
		
		private void UpdateWeAreAlive()
		{
			DetectScrollMovement();
			
			// SimpleMove ignores the vertical part of its argument and applies gravity itself, so
			// this call lets an airborne character fall.
			if (controller && !controller.isGrounded)
			{
				controller.SimpleMove(gameObject.transform.up * -9.8f * Time.deltaTime);
			}
			
			AnimatorStateInfo currentAnimatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
			
			// Starts from the last request so that frames which pick nothing new, such as during
			// an attack cooldown, keep the current clip.
			string CurrentAnimationWeNeed = lastAnimationName;
			
			float animationSpeedWeNeed = 1.5f;
			if (weAreOpeningTheDoor || weAreClosingTheDoor)
			{
				if (weAreOpeningTheDoor)
				{
					CurrentAnimationWeNeed = normal_enterTheCar;
				}
				else if (weAreClosingTheDoor)
				{
					CurrentAnimationWeNeed = normal_leaveTheCar;
				}
				animator.speed = animationSpeedWeNeed;
				
				// Cross-fades only when the state is not already current, and skips it while a
				// transition is running unless the target has changed, so a fade is not restarted
				// every frame.
				if (!animator.IsInTransition(0) || lastAnimationName != CurrentAnimationWeNeed)
				{
					if (!currentAnimatorStateInfo.IsName(CurrentAnimationWeNeed))
					{
						animator.CrossFade(CurrentAnimationWeNeed, 0.02f);
					}
				}
				
				lastAnimationName = CurrentAnimationWeNeed;
				
				counterAnimatingDoors += Time.deltaTime;
				
				remmington.SetActive(false);
				SC_Assault_Rifle.SetActive(false);
				UMG_Submachinegun.SetActive(false);
				
				if (WeaponsSpotlight)
				{
					WeaponsSpotlight.gameObject.SetActive(false);
				}
				selectedWeapon = cSelectedWeapon.hands;
			}
			else
			{
				counterAnimatingDoors = 0;
				
				if (weAreAI)
				{
					UpdateAI();
				}
				else
				{
					float axisMinimunValue = 0.5f;
					action_moveForward = (MISANOR.OneClickCarCreator.CrossPlatformInputManager.GetAxis("Vertical") > axisMinimunValue || Input.GetKey(KeyCode.W));
					action_moveBackward = (MISANOR.OneClickCarCreator.CrossPlatformInputManager.GetAxis("Vertical") < -axisMinimunValue || Input.GetKey(KeyCode.S));
					action_moveRight = MISANOR.OneClickCarCreator.CrossPlatformInputManager.GetAxis("Horizontal") > axisMinimunValue || Input.GetKey(KeyCode.D);
					action_moveLeft = MISANOR.OneClickCarCreator.CrossPlatformInputManager.GetAxis("Horizontal") < -axisMinimunValue || Input.GetKey(KeyCode.A);
					action_run = (MISANOR.OneClickCarCreator.CrossPlatformInputManager.GetAxis("Vertical") > 0.7f || Input.GetKey(KeyCode.LeftShift));
					action_attack_1 = MISANOR.OneClickCarCreator.CrossPlatformInputManager.GetButton("Action");
					action_attack_2 = MISANOR.OneClickCarCreator.CrossPlatformInputManager.GetButton("Jump");
					action_attack_3 = false;
					action_changeWeapon = MISANOR.OneClickCarCreator.CrossPlatformInputManager.GetButtonDown("ChangeWeapon");
				}
				
				// Cycles by incrementing the enum. The player wraps after the submachine gun and
				// skips any slot the weapon manager reports locked. Example: holding the assault
				// rifle with the submachine gun locked, the cycle moves to the submachine gun,
				// then wraps to hands.
				if (action_changeWeapon && !changingWeapon)
				{
					bool trying = true;
					while(trying)
					{
						trying = false;
						selectedWeapon = selectedWeapon + 1;
						
						if (weAreAI)
						{
							if (selectedWeapon > cSelectedWeapon.shootgun)
							{
								selectedWeapon = cSelectedWeapon.hands;
							}
						}
						else
						{
							if (selectedWeapon > cSelectedWeapon.submachinegun)
							{
								selectedWeapon = cSelectedWeapon.hands;
							}
							
							if (WeaponManager.WEAPON_MANAGER)
							{
								if (WeaponManager.WEAPON_MANAGER.GetActualWeaponLockedByIndex((int)selectedWeapon))
								{
									trying = true;
								}
							}
						}
					}
					changingWeapon = true;
					CurrentAnimationWeNeed = changeWeaponAnimationName;
					lastAnimationName = CurrentAnimationWeNeed;
					animator.CrossFade(CurrentAnimationWeNeed, 0.05f);
				}
				
				// The new weapon objects are shown only after the change state has ended and no
				// transition is running. Until then the else branch does not run, so there are no
				// attacks, turns or locomotion picks. The speed of 4 makes the change clip play
				// fast.
				if (changingWeapon)
				{
					animationSpeedWeNeed = 4.0f;
					
					if (!currentAnimatorStateInfo.IsName(CurrentAnimationWeNeed)
					    && !animator.IsInTransition(0))
					{
						changingWeapon = false;
						
						remmington.SetActive(selectedWeapon == cSelectedWeapon.shootgun);
						SC_Assault_Rifle.SetActive(selectedWeapon == cSelectedWeapon.assaultRifle);
						UMG_Submachinegun.SetActive(selectedWeapon == cSelectedWeapon.submachinegun);
						
						if (WeaponsSpotlight)
						{
							WeaponsSpotlight.gameObject.SetActive(selectedWeapon != cSelectedWeapon.hands);
						}
					}
				}
				else
				{
					if (megaRotating)
					{
						// Applies only this frame's share of the turn. At 60 fps that is 6 degrees
						// per frame, and the last step is trimmed so the total is exactly 180.
						float rotationDone = actualRotationToDo;
						actualRotationToDo += 360 * Time.deltaTime;
						if (actualRotationToDo >= 180)
						{
							actualRotationToDo = 180;
							megaRotating = false;
						}
						transform.rotation = transform.rotation * Quaternion.Euler(new Vector3(0, actualRotationToDo - rotationDone, 0));
					}
					else if (attackingCounter <= 0)
					{
						KickDetector.gameObject.SetActive(false);
						PunchDetector.gameObject.SetActive(false);
						
						switch(selectedWeapon)
						{
							case cSelectedWeapon.hands:
							{
								CurrentAnimationWeNeed = normal_idleAnimationName;
								
								if (action_attack_1)
								{
									// Hand attacks lock the character for 1 second and enable both
									// hit detectors for that time.
									attackingCounter = 1;
									CurrentAnimationWeNeed = normal_kickAnimationName;
									KickDetector.gameObject.SetActive(true);
									PunchDetector.gameObject.SetActive(true);
								}
								else if (action_attack_2)
								{
									attackingCounter = 1;
									CurrentAnimationWeNeed = normal_punchAnimationName;
									KickDetector.gameObject.SetActive(true);
									PunchDetector.gameObject.SetActive(true);
								}
								else if (action_moveBackward)
								{
									CurrentAnimationWeNeed = normal_backwardAnimationName;
								}
								else if (action_moveForward)
								{
									if (action_run)
									{
										CurrentAnimationWeNeed = normal_runAnimationName;
									}
									else
									{
										CurrentAnimationWeNeed = normal_walkAnimationName;
									}
								}
								else if (action_moveLeft)
								{
									if (action_run)
									{
										CurrentAnimationWeNeed = normal_strafeLeftRunningAnimationName;
									}
									else
									{
										CurrentAnimationWeNeed = normal_strafeLeftWalkingAnimationName;
									}
								}
								else if (action_moveRight)
								{
									
									
									if (action_run)
									{
										CurrentAnimationWeNeed = normal_strafeRightRunningAnimationName;
									}
									else
									{
										CurrentAnimationWeNeed = normal_strafeRightWalkingAnimationName;
									}
								}
							}
							break;
							
							case cSelectedWeapon.shootgun:
							case cSelectedWeapon.assaultRifle:
							case cSelectedWeapon.submachinegun:
							{
								CurrentAnimationWeNeed = weapon_idleAnimationName;
								if (action_attack_1)
								{
									bool shootCorrect = false;
									// Fire rate: AI waits a random 1 to 2 seconds, the shotgun and
									// rifle 0.2 seconds, and the submachine gun 0.1 seconds.
									if (timeBetweenShoots <= 0)
									{
										if (weAreAI)
										{
											timeBetweenShoots = Random.Range(1f, 2f);
										}
										else if (selectedWeapon == cSelectedWeapon.shootgun)
										{
											timeBetweenShoots = 0.2f;
										}
										else if (selectedWeapon == cSelectedWeapon.assaultRifle)
										{
											timeBetweenShoots = 0.2f;
										}
										else if (selectedWeapon == cSelectedWeapon.submachinegun)
										{
											timeBetweenShoots = 0.1f;
										}
										
										if (weAreAI)
										{
											// An AI shot lands only within 25 units and on a 50%
											// roll, dealing 1 to 9 damage at the player's own
											// position.
											if (Vector3.Distance(transform.position, MAIN_CHARACTER.transform.position) < 25 && Random.Range(0, 100) < 50)
											{
												MAIN_CHARACTER.Shoot(MAIN_CHARACTER.transform.position, Random.Range(1, 10), false);
												shootCorrect = true;
											}
										}
										else
										{
											if (InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED)
											{
												// The player aims through the centre of the main
												// camera. The first collider hit is tested in order
												// as a character, a car, a zombie, then a crowd
												// member.
												Ray ray = Camera.main.ScreenPointToRay (new Vector2(0.5f * Screen.width, 0.5f * Screen.height));
												RaycastHit hit;
												if (Physics.Raycast (ray, out hit))
												{
													MainCharacter enemy = hit.collider.GetComponent<MainCharacter>();
													if (enemy)
													{
														// Damage is an integer from 20 to 199, and messages
														// are shown because the shooter is the player.
														enemy.Shoot(hit.transform.position, Random.Range(20, 200), !weAreAI);
														shootCorrect = true;
													}
													else
													{
														CarController actualCarController = hit.collider.GetComponent<CarController>();
														if (!actualCarController)
														{
															actualCarController = hit.collider.transform.GetParentCarController();
														}
														
														if (actualCarController)
														{
															actualCarController.Shoot();
															shootCorrect = true;
														}
														else
														{
															ZombieController zombie = hit.collider.GetComponent<ZombieController>();
															if (zombie)
															{
																zombie.Shoot();
																shootCorrect = true;
															}
															else
															{
																NewCityCrowd crowd = hit.collider.GetComponent<NewCityCrowd>();
																if (!crowd)
																{
																	crowd = BasicFunctions.GetParentNewCityCrowd(hit.collider.transform);
																}
																
																if (crowd)
																{
																	crowd.Die(transform.position, 90, true, "cSelectedWeapon.shootgun");
																}
																// Any other hit counts as a shot for sound and
																// flash, whether or not a crowd member was found.
																shootCorrect = true;
															}
														}
													}
												}
											}
										}
									}
									
									if (shootCorrect)
									{
										if (selectedWeapon == cSelectedWeapon.shootgun)
										{
											remmington.GetComponent<AudioSource>().Play();
										}
										else if (selectedWeapon == cSelectedWeapon.assaultRifle)
										{
											SC_Assault_Rifle.GetComponent<AudioSource>().Play();
										}
										else if (selectedWeapon == cSelectedWeapon.submachinegun)
										{
											UMG_Submachinegun.GetComponent<AudioSource>().Play();
										}
										
										// After a shot, these set the attack lock, the flash time
										// and the shooting clip. The short rifle and submachine
										// gun locks allow continuous fire, limited by
										// timeBetweenShoots.
										if (weAreAI)
										{
											attackingCounter = 0.5f;
											flashEnabledCounter = 0.1f;
											CurrentAnimationWeNeed = weapon_shootAnimationName_1;
										}
										else if (selectedWeapon == cSelectedWeapon.shootgun)
										{
											attackingCounter = 0.5f;
											flashEnabledCounter = 0.1f;
											CurrentAnimationWeNeed = weapon_shootAnimationName_1;
										}
										else if (selectedWeapon == cSelectedWeapon.assaultRifle)
										{
											attackingCounter = 0.02f;
											flashEnabledCounter = 0.02f;
											CurrentAnimationWeNeed = weapon_shootAnimationName_2;
										}
										else if (selectedWeapon == cSelectedWeapon.submachinegun)
										{
											attackingCounter = 0.01f;
											flashEnabledCounter = 0.005f;
											CurrentAnimationWeNeed = weapon_shootAnimationName_2;
										}
									}
								}
								else
								{
									if (action_attack_2)
									{
										// Armed melee works like hand melee: a 1-second lock with
										// both detectors enabled.
										attackingCounter = 1;
										CurrentAnimationWeNeed = weapon_kickAnimationName;
										KickDetector.gameObject.SetActive(true);
										PunchDetector.gameObject.SetActive(true);
									}
									else if (action_attack_3)
									{
										attackingCounter = 1;
										CurrentAnimationWeNeed = weapon_meleeAnimationName;
										KickDetector.gameObject.SetActive(true);
										PunchDetector.gameObject.SetActive(true);
									}
									else if (action_moveBackward)
									{
										CurrentAnimationWeNeed = weapon_backwardAnimationName;
									}
									else if (action_moveForward)
									{
										
										
										if (action_run)
										{
											CurrentAnimationWeNeed = weapon_runAnimationName;
										}
										else
										{
											CurrentAnimationWeNeed = weapon_walkAnimationName;
										}
									}
									else if (action_moveLeft)
									{
										
										
										if (action_run)
										{
											CurrentAnimationWeNeed = weapon_strafeLeftRunningAnimationName;
										}
										else
										{
											CurrentAnimationWeNeed = weapon_strafeLeftWalkingAnimationName;
										}
									}
									else if (action_moveRight)
									{
										
										
										if (action_run)
										{
											CurrentAnimationWeNeed = weapon_strafeRightRunningAnimationName;
										}
										else
										{
											CurrentAnimationWeNeed = weapon_strafeRightWalkingAnimationName;
										}
									}
								}
							}
							break;
						}
					}
					
					if (!animator.IsInTransition(0) || lastAnimationName != CurrentAnimationWeNeed)
					{
						if (!currentAnimatorStateInfo.IsName(CurrentAnimationWeNeed))
						{
							animator.CrossFade(CurrentAnimationWeNeed, 0.05f);
						}
					}
					
					lastAnimationName = CurrentAnimationWeNeed;
				}
				
				// Run clips play at normal speed; everything else plays at 1.5, and the weapon
				// change plays at 4.
				if ((CurrentAnimationWeNeed == normal_runAnimationName || CurrentAnimationWeNeed == weapon_runAnimationName))
				{
					animationSpeedWeNeed = 1;
				}
				
				animator.speed = animationSpeedWeNeed;
				
				if (!weAreAI)
				{
					if (action_moveForward || action_moveBackward)
					{
						// The footstep sound is started again whenever it has finished while the
						// player is moving forward or back.
						if (!baseAudio.isPlaying)
						{
							baseAudio.Stop();
							baseAudio.Play();
						}
					}
				}
				
				if (!weAreAI)
				{
					// The camera focus eases toward (0,1,0) when unarmed, or toward (1,1,1) with a
					// -24 degree yaw when armed. A factor of 4 times deltaTime gives a smooth
					// approach rather than a jump.
					Vector3 watchOver = new Vector3(0,1,0);
					Vector3 rotateTo = new Vector3(0,0,0);
					
					if (selectedWeapon != cSelectedWeapon.hands)
					{
						CharacterCamera.transform.parent = this.transform;
						watchOver = new Vector3(1,1,1);
						rotateTo = new Vector3(0,-24,0);
					}
					
					CameraFocus.transform.localPosition = Vector3.Lerp(CameraFocus.transform.localPosition, watchOver, 4*Time.deltaTime);
					CameraFocus.transform.localRotation = Quaternion.Lerp(CameraFocus.transform.localRotation, Quaternion.Euler(rotateTo), 4*Time.deltaTime);
				}
				
				// Both timers count down on every alive frame outside door animations.
				timeBetweenShoots -= Time.deltaTime;
				attackingCounter -= Time.deltaTime;
			}
		}
		
		private Transform HandSpotlight;
		private Transform WeaponsSpotlight;
		
		// Update is called once per frame
		void Update ()
		{
			// The life bar and basics are updated before the branch, so visuals and the collider
			// follow the death state set by the previous frame's hits. A death caused during this
			// frame's alive branch is handled on the next frame.
			UpdateLifeBar();
			EnableOrDisableBasics();
			
			if (weAreDied)
			{
				UpdateWeAreDied();
			}
			else
			{
				UpdateWeAreAlive();
			}
		}
	}
}
