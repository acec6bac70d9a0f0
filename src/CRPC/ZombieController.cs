/*
 * Drives one zombie: it wanders near its spawn point, chases and attacks the player's character,
 * reacts to hits, and collapses into a ragdoll when it dies. Awake records every bone's world
 * transform before anything moves, and Resurrect writes those transforms back so the same object
 * can be reused. Start registers the zombie in CrowdGenerator.AICharacterList and caches its
 * parts, including the two CharacterKiller children that deal its damage. Each frame, Update turns
 * the distance to the player into a cState, an agent speed and an animation cross-fade. Shoot and
 * contacts with cars or PedestrianKillers lower life or call Die, which also advances the kill
 * count and the killer level.
 */
using System.Collections.Generic;
using UnityEngine;
using MISANOR.OneClickCarCreator;

namespace CRPC
{
public class ZombieController : GenericCharacter {
	public Vector3 basePosition = Vector3.zero;
	public bool attackMode;
	public bool crazyAttackMode;
	public bool debugMode;
	private Vector3 actualTarget = Vector3.zero;
	private NavMeshAgent agent;
	private Collider collider;
	private Transform BaseZombie;
	private Animation anim;
	private float counterBetweenIdleAndWalk;
	private float life = 100;
	private string attackAnimationName = "attack1";
	private float moanSoundCounter = 10;
	private float attackingSoundCounter = 10;
	enum cState{idle, walking, running, attacking};
	private cState state;
	private bool weAreDead;
	private bool receivingHit;
	private float receivingHitCounter;
	private Transform CharacterKiller1, CharacterKiller2;
	//These possitions and rotations are not actual, they are the defaults for the character recreation
	List<StoreTransform> boneTransforms = new List<StoreTransform>();
	/// <summary>
	/// Kill counts at which the killer level rises; Awake fills it with BasicFunctions.Fibonacci
	/// for 2 through 19, giving 18 entries.
	/// </summary>
	List<int> fibonacciLevels = new List<int>();
	private ObjectNamer objectNamer;
	private AudioSource actualAudio;
	
	void Awake () {
		GetAllBoneTransforms(this.transform);
		for(int a = 0; a < 18; a++){fibonacciLevels.Add(BasicFunctions.Fibonacci(a+2));}
	}//end of Awake
	
	//Use this for initialization
	void Start () {
		CrowdGenerator.AICharacterList.Add(this);
		basePosition = this.transform.position;
		actualTarget = basePosition;
		BaseZombie = BasicFunctions.GetTransformInChildsByName(this.transform, "BaseZombie");
		CharacterKiller1 = BasicFunctions.GetTransformInChildsByName(BaseZombie, "CharacterKiller1");
		CharacterKiller2 = BasicFunctions.GetTransformInChildsByName(BaseZombie, "CharacterKiller2");
		agent = this.gameObject.GetComponent<NavMeshAgent>();
		agent.enabled = agentDefaultState;
		collider = this.gameObject.GetComponent<Collider>();
		objectNamer = this.gameObject.GetComponent<ObjectNamer>();
		anim = BaseZombie.GetComponent<Animation>();
		// Bone rigidbodies stay inactive while the zombie is alive, so the Animation drives the
		// skeleton; Die turns them on.
		BasicFunctions.DesactivateChildsRigidBody(this.transform);
		collider.enabled = true;
		actualAudio = this.gameObject.GetComponent<AudioSource>();
		// Integer Random.Range excludes its maximum, so the first moan comes after 4 to 12 seconds
		// and the first attack sound after 2 to 5.
		moanSoundCounter = UnityEngine.Random.Range(4,13);
		attackingSoundCounter = UnityEngine.Random.Range(2,6);
	}//end of Start

//============================ OWN FUNCTIONS =======================
public bool GetWeAreDead(){return weAreDead;}

/// <summary>
/// The recursion adds the root first and then its children depth first, so entry 0 is always this
/// transform.
/// </summary>
public void GetAllBoneTransforms(Transform src){
	boneTransforms.Add(src.SaveWorld());
	foreach(Transform g in src){
		GetAllBoneTransforms(g);
	}//end of foreach
}//end of GetAllBoneTransforms
	
public override void LoadSpecial(){}

public void Shoot(){
	if(!weAreDead){
		// Integer damage is 10 to 29 against 100 life, so a zombie takes between 4 and 10 hits to
		// die.
		life -= UnityEngine.Random.Range(10,30);
		if(life <= 0){
			life = 0;
			Die();
		}else{
			// Any hit it survives switches on attackMode, so the zombie chases the player even
			// from beyond 9 units.
			attackMode = true;
			receivingHit = true;
			// Update holds the agent at speed 0 until the hit clip ends or these 0.3 seconds run
			// out.
			receivingHitCounter = 0.3f;
			if(CrowdGenerator.CROWD_GENERATOR){
				actualAudio.PlayOneShot(CrowdGenerator.CROWD_GENERATOR.zombieHurtSoundList[UnityEngine.Random.Range(0,CrowdGenerator.CROWD_GENERATOR.zombieHurtSoundList.Count)]);
			}
			anim.Stop();
			if(UnityEngine.Random.Range(0,100) < 50){anim.Play("hit1");}else{anim.Play("hit2");}
		}
		// Called for both hurting and killing hits. weAreDead now tells which one it was.
		CrowdGenerator.CROWD_GENERATOR.ShowNewBlood(this.transform.position, weAreDead);
	}//end of if
}//end of Shoot
private void OnTriggerEnter(Collider col){
if((!weAreDead) && (col.name != "DoorDetector_1") && (col.name != "DoorDetector_2")){
	PedestrianKiller killer = col.GetComponent<PedestrianKiller>();
	if(killer){
		// A killer flagged needsToLookCharacterState is ignored while the main character exists
		// but is not in a body attack.
		if((killer.needsToLookCharacterState) && (MainCharacter.MAIN_CHARACTER) && (!MainCharacter.MAIN_CHARACTER.WeAreOnBodyAttack())){return;}
		if(killer.GetComponent<AudioSource>()){killer.GetComponent<AudioSource>().Play();}
		Shoot();
	}else{
		CarController otherCarController = col.transform.GetParentCarController();
		// A car whose CurrentSpeed is above 6 kills outright and bypasses life entirely.
		if((otherCarController) && (otherCarController.CurrentSpeed > 6)){
			bool PlayerKill = (otherCarController.index == CharacterManager.CHARACTER_MANAGER.GetActualDrivedCarIndex());
			Die();
			if(UnityEngine.Random.Range(0,100) < 50){
				actualAudio.Stop();
				actualAudio.PlayOneShot(CrowdGenerator.CROWD_GENERATOR.stupidVoicesSoundList[UnityEngine.Random.Range(0,CrowdGenerator.CROWD_GENERATOR.stupidVoicesSoundList.Count)]);
			}
		}
	}
}//end of if
}//end of OnTriggerEnter
public override void Resurrect(bool forcePosition, Vector3 forcedPosition){
	// The agent stays off while transforms are written directly and is turned back on only after
	// the root is placed.
	agent.enabled = false;
	// Restoring entry 0 moves the root back to its Awake position. The current or forced position
	// is saved here and put back afterwards.
	Vector3 originalPosition = this.transform.position;
	if(forcePosition){originalPosition = forcedPosition;}
	weAreDead = false;
	anim.enabled = true;
	BasicFunctions.DesactivateChildsRigidBody(this.transform);
	CharacterKiller1.gameObject.SetActive(true);
	CharacterKiller2.gameObject.SetActive(true);
	collider.enabled = true;
	receivingHit = false;
	life = 100;
	// Every saved bone returns to its Awake world pose, which undoes the ragdoll fall.
	for(int i = 0; i < boneTransforms.Count; i++){
		boneTransforms[i].transform.LoadWorld(boneTransforms[i]);
	}//end of for
	this.transform.position = originalPosition;
	agent.enabled = true;
}//end of Resurrect
private void Die(){
	if(!weAreDead){
		int killerLevelMem = CarManagerExtended.CAR_MANAGER_EXTENDED.actualKillerLevel;
		CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople ++;
		CarManagerExtended.CAR_MANAGER_EXTENDED.localKilledPeopleForKillerLevel ++;
		// Every entry is checked; when the local count equals fibonacciLevels[i], the level
		// becomes i+1, so a count equal to entry 3 gives level 4. Counts that fall between entries
		// leave the level unchanged.
		for(int i = 0; i < fibonacciLevels.Count; i++){
			if(CarManagerExtended.CAR_MANAGER_EXTENDED.localKilledPeopleForKillerLevel == fibonacciLevels[i]){
				CarManagerExtended.CAR_MANAGER_EXTENDED.actualKillerLevel = (i+1);
			}//end of if
		}//end of for
		if(CarManagerExtended.CAR_MANAGER_EXTENDED.actualKillerLevel != killerLevelMem){
			Debug.Log("actualKillerLevel: " + CarManagerExtended.CAR_MANAGER_EXTENDED.actualKillerLevel);
			InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.ShowNewRaceInformation("NEW KILLER LEVEL!",2);
			if(CrowdGenerator.CROWD_GENERATOR){
				CrowdGenerator.CROWD_GENERATOR.NewLevelSound.Stop();
				CrowdGenerator.CROWD_GENERATOR.NewLevelSound.Play();
			}//end of if
		}//end of if
		// From here the body is driven by physics: animation and agent stop and the child
		// rigidbodies take over. The CharacterKiller children and the zombie's own collider go
		// inactive, so the corpse neither hurts the player nor receives new triggers.
		weAreDead = true;
		anim.enabled = false;
		agent.enabled = false;
		BasicFunctions.ActivateChildsRigidBody(this.transform);
		CharacterKiller1.gameObject.SetActive(false);
		CharacterKiller2.gameObject.SetActive(false);
		collider.enabled = false;
		receivingHit = false;
		attackMode = false;
		crazyAttackMode = false;
		life = 0;
	}//end of if not weAreDead
}//end of Die
private void ChangeBetweenIdleAndWalk(){
	// A new wander goal is chosen only once the timer has run out and the agent is within 2 units
	// of its path end.
	if((counterBetweenIdleAndWalk < 0) && (agent.remainingDistance < 2)){
		// The next choice comes 4 to 8 seconds later, and the goal lies up to 20 units from
		// basePosition on each horizontal axis (-20 to 19).
		counterBetweenIdleAndWalk = UnityEngine.Random.Range(4,9);
		if(UnityEngine.Random.Range(0,100) < 50){state = cState.idle;}else{state = cState.walking;}
		actualTarget = basePosition + new Vector3(UnityEngine.Random.Range(-20,20),0,UnityEngine.Random.Range(-20,20));
	}//end of if
	counterBetweenIdleAndWalk -= Time.deltaTime;
}//end of ChangeBetweenIdleAndWalk
void Update () {
	// Recomputed every frame, so the agent runs only when agentDefaultState is set and the zombie
	// is alive.
	agent.enabled = (agentDefaultState) && (!weAreDead);
	if(objectNamer.enabled){
		// Life is shown as dots; life 60, for example, is above 50 but not above 75, so it shows
		// three dots, and 0 shows nothing.
		if(life > 75){objectNamer.nameToShow = "....";
		}else if(life > 50){objectNamer.nameToShow = "...";
		}else if(life > 25){objectNamer.nameToShow = "..";
		}else if(life > 0){objectNamer.nameToShow = ".";
		}else{objectNamer.nameToShow = string.Empty;}
	}//end of objectNamer
	if(weAreDead){return;}else{
	if(debugMode){Debug.Log("DEBUG A");}
	if(receivingHit){
		if(debugMode){Debug.Log("DEBUG B -> receivingHitCounter: " + receivingHitCounter);}
		agent.speed = 0;
		if((anim.isPlaying) && (receivingHitCounter > 0)){}else{receivingHit = false;}
		receivingHitCounter -= Time.deltaTime;
	}else{
		string animationName = "idle";
		if(agent.isActiveAndEnabled){
			if(debugMode){
				Debug.Log("attackMode: " + attackMode);
				Debug.Log("crazyAttackMode: " + crazyAttackMode);
			}
			float distanceWithPlayer = 0;
			if(CharacterManager.CHARACTER_MANAGER){
				distanceWithPlayer = Vector3.Distance(CharacterManager.CHARACTER_MANAGER.GetActualMainCharacterTransform().position, this.transform.position);
					// Unless crazyAttackMode is set, coming within 9 units turns on attackMode,
					// and only Die clears it, so a player once noticed is chased at any range.
					if((!crazyAttackMode) && (distanceWithPlayer < 9)){attackMode = true;}
					if((attackMode) && (!MainCharacter.MAIN_CHARACTER.GetDied())){
						// Distance picks the pursuit state: at 30 units the zombie walks (or runs
						// in crazyAttackMode), above 40 it runs, and at 2 or less it attacks.
						// While the player's character is dead, it idles.
						if(distanceWithPlayer > 40){state = cState.running;}
						else if(distanceWithPlayer > 2){if(crazyAttackMode){state = cState.running;}else{state = cState.walking;}}
						else{state = cState.attacking;}
						actualTarget = CharacterManager.CHARACTER_MANAGER.GetActualMainCharacterTransform().position;
					}else{
						state = cState.idle;
					}
			}//end of if
			switch(state){
				case cState.idle:
					animationName = "idle";
					agent.speed = 0;
					ChangeBetweenIdleAndWalk();
					if((CrowdGenerator.CROWD_GENERATOR) && (distanceWithPlayer < 10) && (moanSoundCounter < 0) && (!actualAudio.isPlaying)){
						moanSoundCounter = UnityEngine.Random.Range(4,13);
						actualAudio.PlayOneShot(CrowdGenerator.CROWD_GENERATOR.zombieMoanSoundList[UnityEngine.Random.Range(0,CrowdGenerator.CROWD_GENERATOR.zombieMoanSoundList.Count)]);
					}//end of if
				break;
				case cState.walking:
					agent.speed = 1;
					animationName = "walk";
					ChangeBetweenIdleAndWalk();
					if((CrowdGenerator.CROWD_GENERATOR) && (distanceWithPlayer < 10) && (moanSoundCounter < 0) && (!actualAudio.isPlaying)){
						moanSoundCounter = UnityEngine.Random.Range(4,13);
						actualAudio.PlayOneShot(CrowdGenerator.CROWD_GENERATOR.zombieMoanSoundList[UnityEngine.Random.Range(0,CrowdGenerator.CROWD_GENERATOR.zombieMoanSoundList.Count)]);
					}//end of if
				break;
				case cState.running:
					animationName = "run";
					// Speed is 40 only when chasing a player who is on foot and more than 80 units
					// away; otherwise it is 4.
					if((attackMode) && (distanceWithPlayer > 80) && (CharacterManager.CHARACTER_MANAGER.GetWeAreOutOfTheCar())){agent.speed = 40;}else{agent.speed = 4;}
				break;
				case cState.attacking:
					if((CrowdGenerator.CROWD_GENERATOR) && (distanceWithPlayer < 20) && (attackingSoundCounter < 0)){
						attackingSoundCounter = UnityEngine.Random.Range(2,6);
						if(!actualAudio.isPlaying){actualAudio.PlayOneShot(CrowdGenerator.CROWD_GENERATOR.zombieAttackSoundList[UnityEngine.Random.Range(0,CrowdGenerator.CROWD_GENERATOR.zombieAttackSoundList.Count)]);}
					}//end of if
					// A new attack clip is picked only once the last one has stopped, so each attack plays through.
					if(!anim.IsPlaying(attackAnimationName)){if(UnityEngine.Random.Range(0,100) < 50){attackAnimationName = "attack2";}else{attackAnimationName = "attack1";}}
					animationName = attackAnimationName;
					agent.speed = 0;
				break;
			}//end of switch
		}//end of if
		if(anim.isActiveAndEnabled){
			if(debugMode){Debug.Log("animationName: " + animationName);}
			if(!anim.isPlaying){anim.Stop();}
			anim.CrossFade(animationName, 0.2f);
		}
	}//end of Else
	// The destination is refreshed every frame; in idle and attacking the speed is 0, so the agent
	// holds its position.
	if(agent.isActiveAndEnabled){agent.SetDestination(actualTarget);}
	}//end of else weAreDead
	// Sound timers run down only while the zombie is alive, because a dead zombie returns earlier
	// in Update.
	moanSoundCounter -= Time.deltaTime;
	attackingSoundCounter -= Time.deltaTime;
}//end of Update
}
}
