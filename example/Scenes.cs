/*
 * Builds the objects of the two scenes that the host runs: Register maps index 0 to Intro and
 * index 1 to Level, and the engine calls a builder when that scene loads. Each builder makes named
 * objects with Make and sets components and inspector values directly, using Box, Sound and Clip
 * for colliders and sounds. Character, Zombie, Car, Door and Detector build the repeated compound
 * objects and return their main script, so the caller can hand it to managers such as
 * CarManagerExtended and CrowdGenerator. The engine sends no Awake while a builder runs and wakes
 * the active roots afterwards, so every field set here is in place before any Awake.
 */
using System.Collections.Generic;
using CRPC;
using MISANOR.OneClickCarCreator;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes that Unity would load: the objects that the scripts look up, by their names, with
/// their components and inspector values. Prefabs live under an inactive root.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Index 0 is the scene loaded first; Level is reached only by loading index 1, for example
		// through SceneConnector.GoToLevel.
		Host.AddScene(0, Intro);
		Host.AddScene(1, Level);
	}

	static void Intro()
	{
		GameObject hud = Make("HistoryHUD");
		hud.AddComponent<HistoryHUD>();
		for (int i = 1; i <= 4; i++)
		{
			// Each of the four panels, History_1 to History_4, gets an Image because
			// CartoonImage2D.DecreaseFading reads the Image on its own object.
			GameObject panel = Make("History_" + i, hud.transform);
			panel.AddComponent<Image>();
			panel.AddComponent<CartoonImage2D>();
		}
		GameObject connector = Make("SceneConnector");
		connector.AddComponent<SceneConnector>();
		// The engine destroys the roots that are not kept when a scene loads, so without this the
		// connector would be gone once Level loads.
		connector.AddComponent<DontDestroyOnLoad>();
	}

	static void Level()
	{
		GameObject prefabs = Make("Prefabs");
		// The prefab root is inactive, so Blood, Loot and the Zombie template under it are not
		// woken; CrowdGenerator and CrowdRespawner receive them as prefabs.
		prefabs.SetActive(false);
		GameObject blood = Make("Blood", prefabs.transform);
		blood.AddComponent<Blood>();
		GameObject loot = Make("Loot", prefabs.transform);
		loot.AddComponent<Loot>();
		Box(loot, Vector3.zero, new Vector3(1, 1, 1), true);
		ZombieController zombiePrefab = Zombie("Zombie", prefabs.transform, Vector3.zero, true);

		// Building order does not matter for Awake here, since waking starts only after the whole
		// builder has run.
		Character("MainCharacter", false, Vector3.zero);

		GameObject characterManager = Make("CharacterManager");
		characterManager.AddComponent<AudioSource>();
		// NewAgonySound picks one of these at random and plays it on the AudioSource added just
		// above, so the list must not be empty.
		characterManager.AddComponent<CharacterManager>().agonySoundList = new List<AudioClip> { Clip("agony_1", 1), Clip("agony_2", 1) };

		// The parked car stands beside the player; the other rolls along the street.
		CarController parkedCar = Car("ParkedCar", 0, new Vector3(4, 0, 0), Vector3.zero, new Vector3(2, 1.5f, 4.5f));
		// The doors are children 1.5 units to either side of the parked car's centre, so they move
		// with it.
		Door("DoorDetector_1", parkedCar, new Vector3(-1.5f, 0, 0));
		Door("DoorDetector_2", parkedCar, new Vector3(1.5f, 0, 0));
		// Its box is longest along x, the way it travels; starting at x = -60 with a velocity of
		// 10 along x, it would reach the respawner at x = -35 after 2.5 seconds.
		CarController rollingCar = Car("RollingCar", 1, new Vector3(-60, 0, 10), new Vector3(10, 0, 0), new Vector3(4.5f, 1.5f, 2.5f));
		// Cars are looked up by index, so 0 and 1 must stay distinct; GetNearCar returns the first
		// car in this list with a positive near counter, so the parked car wins if both qualify.
		Make("CarManagerExtended").AddComponent<CarManagerExtended>().carList = new List<CarController> { parkedCar, rollingCar };

		GameObject hud = Make("HUD");
		InGameHudManagerExtended hudManager = hud.AddComponent<InGameHudManagerExtended>();
		hudManager.raceInformationText = Make("RaceInformation", hud.transform).AddComponent<Text>();
		hudManager.hitImage = Make("Hit", hud.transform).AddComponent<Image>();
		// InGameHudManagerExtended.Update shows it again while its hit counter is above zero.
		hudManager.hitImage.enabled = false;

		Make("ConfigSaver").AddComponent<ConfigSaver>();
		// Weapon 2 is locked and weapons 0, 1 and 3 are open; GetActualWeaponLockedByIndex indexes
		// this list directly, so an index of 4 or more throws.
		Make("WeaponManager").AddComponent<WeaponManager>().actualWeaponLocked = new List<bool> { false, false, true, false };

		GameObject crowd = Make("CrowdGenerator");
		Sound(crowd, "new_wave", 2);
		// The two wave sounds are on separate objects, each with its own AudioSource and clip.
		Sound(Make("NewLevelSound", crowd.transform), "new_killer_level", 1);
		CrowdGenerator generator = crowd.AddComponent<CrowdGenerator>();
		generator.BloodPrefab = blood;
		generator.LootPrefab = loot;
		// The waves come from ahead and to the right of the player.
		for (int i = 0; i < 9; i++)
		{
			// The nine zombies are roots in a row at z = 11, with x running from 0.5 to 12.5 in
			// steps of 1.5 (i = 8 gives 0.5 + 12); unlike the template, they have
			// automaticActivation off.
			generator.zombieList.Add(Zombie("Zombie_" + (i + 1), null, new Vector3(0.5f + 1.5f * i, 0, 11), false));
		}
		generator.zombieAttackSoundList.Add(Clip("zombie_attack", 1));
		generator.zombieMoanSoundList.Add(Clip("zombie_moan_1", 2));
		generator.zombieMoanSoundList.Add(Clip("zombie_moan_2", 2));
		generator.zombieHurtSoundList.Add(Clip("zombie_hurt", 0.5f));
		generator.stupidVoicesSoundList.Add(Clip("stupid_voice", 1));

		// On the street, where the rolling car passes.
		Make("CrowdRespawner", null, new Vector3(-35, 0, 10)).AddComponent<CrowdRespawner>().possibleCrowdList.Add(zombiePrefab);

		// Too far to be shown until the player comes nearer.
		Character("ArmedPedestrian", true, new Vector3(0, 0, -50));

		GameObject cityCrowd = Make("CityCrowd", null, new Vector3(-5.7f, 0, 16));
		cityCrowd.AddComponent<NewCityCrowd>();
		Box(cityCrowd, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
		// The Hips Rigidbody is what NewCityCrowd.Die makes non-kinematic through
		// ActivateChildsRigidBody, so the body falls.
		Make("Hips", cityCrowd.transform, new Vector3(0, 1, 0)).AddComponent<Rigidbody>();
	}

	/// <summary>
	/// In the Animator, a timed state such as the kick returns to the idle pose once its length has
	/// played, and a root motion moves the body each second while that state plays; for example,
	/// Run moves it 3 units forward per second at speed 1.
	/// </summary>
	static MainCharacter Character(string name, bool ai, Vector3 position)
	{
		GameObject body = Make(name, null, position);
		MainCharacter character = body.AddComponent<MainCharacter>();
		character.weAreAI = ai;
		Animator animator = body.AddComponent<Animator>();
		animator.defaultState = "vincent@idlelook_pose";
		animator.lengths = new Dictionary<string, float>
		{
			{ "vincent@kick", 1 }, { "vincent@a cross punch - loop", 1 }, { "EquipRifle", 2 }, { "Rifle_ShootGrenade", 0.5f },
			{ "Rifle_ShootLoop_Additive", 0.1f }, { "Rifle_Melee_Kick", 1 }, { "Rifle_Melee_Hard", 1 },
		};
		animator.rootMotions = new Dictionary<string, Vector3>
		{
			{ "walking", new Vector3(0, 0, 1) }, { "Run", new Vector3(0, 0, 3) }, { "RunBackward", new Vector3(0, 0, -1.5f) },
			{ "strafeLeft", new Vector3(-1, 0, 0) }, { "strafeRight", new Vector3(1, 0, 0) },
			{ "Rifle_WalkFwdLoop", new Vector3(0, 0, 1) }, { "Rifle_WalkBwdLoop", new Vector3(0, 0, -1) }, { "Rifle_SprintLoop", new Vector3(0, 0, 3) },
			{ "Rifle_StrafeLeftLoop", new Vector3(-1, 0, 0) }, { "Rifle_StrafeRightLoop", new Vector3(1, 0, 0) },
		};
		Sound(body, "footsteps", 0.5f);
		body.AddComponent<CharacterController>();
		body.AddComponent<Rigidbody>();
		Box(body, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
		body.AddComponent<ObjectNamer>();
		body.AddComponent<Text>();
		if (ai)
		{
			// Only the armed pedestrian, built with ai true, gets a NavMeshAgent.
			body.AddComponent<NavMeshAgent>();
		}
		// The three weapon children share one local position at hand height, and each holds the
		// shot sound of its own weapon.
		Sound(Make("remmington", body.transform, new Vector3(0.3f, 1.2f, 0.5f)), "shotgun", 0.3f);
		Sound(Make("SC_Assault_Rifle", body.transform, new Vector3(0.3f, 1.2f, 0.5f)), "assault_rifle", 0.1f);
		Sound(Make("UMG_Submachinegun", body.transform, new Vector3(0.3f, 1.2f, 0.5f)), "submachinegun", 0.05f);
		Make("WeaponFlash", body.transform, new Vector3(0.3f, 1.2f, 1));
		GameObject focus = Make("CameraFocus", body.transform, new Vector3(0, 1, 0));
		focus.AddComponent<Renderer>();
		GameObject camera = Make("CharacterCamera", body.transform, new Vector3(0, 1, -3));
		camera.AddComponent<Camera>();
		// The camera sits 3 units behind and 1 unit up and follows the CameraFocus child at body
		// height.
		cameraFollow follow = camera.AddComponent<cameraFollow>();
		follow.target = focus.transform;
		follow.height = 0;
		Detector("KickDetector", body, new Vector3(0, 1, 1.2f));
		Detector("PunchDetector", body, new Vector3(0, 1.4f, 1.2f));
		Make("HandSpotlight", body.transform, new Vector3(0, 2, 0));
		Make("WeaponsSpotlight", body.transform, new Vector3(0, 2, 0));
		Sound(Make("LootSound", body.transform), "loot", 0.5f);
		Make("Hips", body.transform, new Vector3(0, 1, 0)).AddComponent<Rigidbody>();
		return character;
	}

	static void Detector(string name, GameObject body, Vector3 localPosition)
	{
		GameObject detector = Make(name, body.transform, localPosition);
		Box(detector, Vector3.zero, new Vector3(1, 1, 1.5f), true);
		detector.AddComponent<PedestrianKiller>().needsToLookCharacterState = true;
		// Kick and punch triggers start inactive, so the engine does not wake them when the scene
		// loads.
		detector.SetActive(false);
	}

	/// <summary>
	/// Each zombie has two CharacterKiller children under BaseZombie, at x = 0.3 and x = -0.3, 1.4
	/// up and 0.9 ahead, scaled to 0.3 by 0.3 by 1.6.
	/// </summary>
	static ZombieController Zombie(string name, Transform parent, Vector3 position, bool automaticActivation)
	{
		GameObject body = Make(name, parent, position);
		ZombieController zombie = body.AddComponent<ZombieController>();
		zombie.automaticActivation = automaticActivation;
		body.AddComponent<NavMeshAgent>();
		Box(body, new Vector3(0, 1, 0), new Vector3(1, 2, 1), true);
		body.AddComponent<ObjectNamer>();
		body.AddComponent<Text>();
		body.AddComponent<AudioSource>();
		GameObject baseZombie = Make("BaseZombie", body.transform);
		baseZombie.AddComponent<Animation>();
		foreach (string hand in new[] { "CharacterKiller1", "CharacterKiller2" })
		{
			GameObject killer = Make(hand, baseZombie.transform, new Vector3(hand == "CharacterKiller1" ? 0.3f : -0.3f, 1.4f, 0.9f));
			killer.transform.localScale = new Vector3(0.3f, 0.3f, 1.6f);
			killer.AddComponent<CharacterKiller>();
		}
		return zombie;
	}

	static CarController Car(string name, int index, Vector3 position, Vector3 velocity, Vector3 size)
	{
		GameObject body = Make(name, null, position);
		CarController car = body.AddComponent<CarController>();
		car.index = index;
		body.AddComponent<Rigidbody>().velocity = velocity;
		// The centre is raised by 0.75, so a car 1.5 high (size.y) has the bottom of its box at
		// its origin: 0.75 minus half of 1.5 is 0.
		Box(body, new Vector3(0, 0.75f, 0), size, true);
		// CarController.Shoot plays this clip when a bullet hits the car.
		Sound(body, "bullet_on_car", 0.2f);
		return car;
	}

	static void Door(string name, CarController car, Vector3 localPosition)
	{
		GameObject door = Make(name, car.transform, localPosition);
		Box(door, new Vector3(0, 1, 0), new Vector3(1, 2, 1.5f), true);
		door.AddComponent<Renderer>();
		door.AddComponent<DoorDetector>();
	}

	static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
	{
		GameObject made = new GameObject(name);
		made.transform.parent = parent;
		// Setting localPosition after the parent makes it relative to that parent; with no parent,
		// it is the world position.
		made.transform.localPosition = localPosition;
		return made;
	}

	static void Box(GameObject target, Vector3 center, Vector3 size, bool isTrigger)
	{
		BoxCollider box = target.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = isTrigger;
	}

	/// <summary>
	/// A mono clip at 44100 Hz with seconds × 44100 samples; 0.5 seconds gives 22050 samples, and
	/// the AudioClip in the engine files turns that back into a length of 22050 / 44100 = 0.5.
	/// </summary>
	static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

	/// <summary>
	/// Each call adds another AudioSource; every caller here uses it at most once per object.
	/// </summary>
	static void Sound(GameObject target, string clip, float seconds) => target.AddComponent<AudioSource>().clip = Clip(clip, seconds);
}
