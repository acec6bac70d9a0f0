/*
 * xUnit tests that load level 1 and run the game frame by frame to check zombie waves, chasing and
 * attacks, killer levels, shooting, death and resurrection, respawning, and deaths from car
 * impacts. The tests read shared singletons (the crowd generator's zombie list, the HUD's race
 * information text and the car manager's kill counters) and also text from Printed, which carries
 * lines such as "sound: ..." and "screen: ...". Kill lets a test clear zombies at once instead of
 * waiting on timing.
 */
using System.Collections.Generic;
using System.Linq;
using CRPC;
using MISANOR.OneClickCarCreator;
using UnityEngine;
using Xunit;

public class ZombieTests : Play
{
	static List<ZombieController> Zombies => CrowdGenerator.CROWD_GENERATOR.zombieList;

	static string Information => InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.raceInformationText.text;

	/// <summary>
	/// Shoots until the zombie reports death, with no cap, so this only returns if repeated shots
	/// eventually kill it.
	/// </summary>
	static void Kill(ZombieController zombie)
	{
		while (!zombie.GetWeAreDead())
		{
			zombie.Shoot();
		}
	}

	[Fact]
	public void AWaveComesTenSecondsAfterTheFieldIsClearAndItsZombiesChase()
	{
		Load(1);
		Assert.DoesNotContain(Zombies, z => z.gameObject.activeSelf);
		// The announcement must be absent after 298 frames and present after 300; with the 30
		// frames per second used below, that is ten seconds.
		Frames(298);
		Assert.DoesNotContain("Wave", Printed());
		Frames(2);
		Assert.Contains("sound: new_wave\nscreen: RaceInformation: Wave 1!", Printed());
		Assert.Equal(4, Zombies.Count(z => z.gameObject.activeSelf && z.attackMode));
		// Measured at the wave's start, this distance must shrink by more than 2 units within 90
		// frames, showing the chase.
		float distance = Vector3.Distance(Zombies[0].transform.position, MainCharacter.MAIN_CHARACTER.transform.position);
		Frames(90);
		Assert.True(Vector3.Distance(Zombies[0].transform.position, MainCharacter.MAIN_CHARACTER.transform.position) < distance - 2);
		Frames(300);
		Assert.Matches("sound: zombie_(moan|attack)", Printed());
		// One unit from the main character, the zombie must start one of two attack animations and
		// keep playing that same one for ten frames.
		Zombies[0].transform.position = MainCharacter.MAIN_CHARACTER.transform.position + new Vector3(0, 0, 1);
		Frames(2);
		Animation animation = Child(Zombies[0], "BaseZombie").GetComponent<Animation>();
		string attack = animation.IsPlaying("attack1") ? "attack1" : "attack2";
		for (int frame = 0; frame < 10; frame++)
		{
			Assert.True(animation.IsPlaying(attack));
			Frames(1);
		}
	}

	[Fact]
	public void WavesGrowWithTheirNumberAndComeOnlyWhenNoZombieIsLeft()
	{
		Load(1);
		for (int wave = 1; wave <= 15; wave++)
		{
			int frames = 0;
			// Counts frames until an active, living zombie exists, meaning the next wave has
			// spawned.
			while (!Zombies.Any(z => z.gameObject.activeSelf && !z.GetWeAreDead()))
			{
				Frames(1);
				frames++;
			}
			Assert.Equal("Wave " + wave + "!", Information);
			// Wave 1 comes at frame 300 (299 counted here); later waves come at least 60 seconds
			// (1799 frames) and at most 130 seconds after the previous wave was cleared.
			Assert.InRange(frames, wave == 1 ? 299 : 60 * 30 - 1, 130 * 30);
			// Indexed by wave - 1: for wave 10 it expects 9 attackers, and the next check expects
			// 3 crazy ones.
			int[] sizes = { 4, 4, 8, 8, 8, 8, 8, 8, 8, 9, 9, 9, 9, 9, 9 };
			Assert.Equal(sizes[wave - 1], Zombies.Count(z => z.gameObject.activeSelf && !z.GetWeAreDead() && z.attackMode));
			Assert.Equal(wave < 10 ? 0 : wave < 15 ? 3 : 9, Zombies.Count(z => z.crazyAttackMode));
			// Waits 130 seconds twice, before and after killing three of the four zombies,
			// checking that no wave is announced while any zombie is left.
			if (wave == 1)
			{
				Frames(130 * 30);
				Assert.Equal("", Information);
				Kill(Zombies[0]);
				Kill(Zombies[1]);
				Kill(Zombies[2]);
				Frames(130 * 30);
				Assert.Equal("", Information);
			}
			Zombies.Where(z => z.gameObject.activeSelf).ToList().ForEach(Kill);
		}
	}

	[Fact]
	public void TheKillerLevelRisesWhenTheKillsReachAFibonacciCount()
	{
		Load(1);
		// Discards earlier output: the sound check below relies on Printed returning only what
		// came since its last call.
		Printed();
		// Levels rise at 1, 2, 3, 5 and 8 kills; the fifth kill (index 4) lifts 3 to 4.
		int[] levels = { 1, 2, 3, 3, 4, 4, 4, 5 };
		for (int kill = 0; kill < 8; kill++)
		{
			Kill(Zombies[kill]);
			Assert.Equal(levels[kill], CarManagerExtended.CAR_MANAGER_EXTENDED.actualKillerLevel);
			bool risen = kill == 0 || levels[kill] != levels[kill - 1];
			Assert.Equal(risen, Information == "NEW KILLER LEVEL!");
			Assert.Equal(risen, Printed().Contains("sound: new_killer_level"));
			// Clears the HUD text so the next kill sees only its own message.
			InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.raceInformationText.text = "";
		}
		Assert.Equal(8, CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople);
	}

	[Fact]
	public void AZombieIsHurtByShotsDiesOnceAndComesBackWhereItStands()
	{
		Load(1);
		ZombieController zombie = Zombies[0];
		zombie.gameObject.SetActive(true);
		zombie.transform.position = new Vector3(30, 0, 30);
		Frames(1);
		Assert.Contains("screen: Zombie_1: ....", Printed());
		int shots = 0;
		while (!zombie.GetWeAreDead())
		{
			zombie.Shoot();
			shots++;
		}
		Assert.InRange(shots, 4, 10);
		// A shot at a dead zombie must not count a second kill.
		zombie.Shoot();
		Assert.Equal(1, CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople);
		Assert.False(zombie.GetComponent<Collider>().enabled);
		Assert.False(BasicFunctions.GetTransformInChildsByName(zombie.transform, "CharacterKiller1").gameObject.activeSelf);
		Frames(1);
		Assert.Contains("screen: Zombie_1: \n", Printed());
		// With false the zombie rises where it fell; with true it moves to the given position.
		zombie.Resurrect(false, Vector3.zero);
		Frames(1);
		Assert.False(zombie.GetWeAreDead());
		Assert.True(zombie.GetComponent<Collider>().enabled);
		Assert.Equal(new Vector3(30, 0, 30), zombie.transform.position);
		Assert.Contains("screen: Zombie_1: ....", Printed());
		Kill(zombie);
		zombie.Resurrect(true, new Vector3(25, 0, 25));
		Assert.Equal(new Vector3(25, 0, 25), zombie.transform.position);
	}

	[Fact]
	public void ARespawnerMakesAZombieFromItsListAndGoes()
	{
		Load(1);
		// No respawner object is left after loading, yet its zombie exists at its spot under the
		// crowd container.
		Assert.Null(GameObject.Find("CrowdRespawner"));
		ZombieController zombie = Find<ZombieController>("ZombieCrowd_1");
		Assert.Equal(new Vector3(-35, 0, 10), zombie.transform.position);
		Assert.Same(GameObject.Find("_CROWD_CONTAINER").transform, zombie.transform.parent);
		Assert.Contains(zombie, CrowdGenerator.AICharacterList);
	}

	[Fact]
	public void ACarFasterThanSixKillsAZombieOrAPedestrianItRunsInto()
	{
		Load(1);
		ZombieController zombie = Find<ZombieController>("ZombieCrowd_1");
		// ZombieCrowd_1 dies from a car impact within 75 frames and counts as a kill.
		Frames(75);
		Assert.True(zombie.GetWeAreDead());
		Assert.Equal(1, CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople);

		Rigidbody car = Find<Rigidbody>("ParkedCar");
		Zombies[0].gameObject.SetActive(true);
		Zombies[0].transform.position = car.transform.position;
		// At speed 6 the zombie survives; at 6.5 it dies.
		car.velocity = new Vector3(0, 0, 6);
		Frames(2);
		Assert.False(Zombies[0].GetWeAreDead());
		Zombies[1].gameObject.SetActive(true);
		Zombies[1].transform.position = car.transform.position + new Vector3(0, 0, 1);
		car.velocity = new Vector3(0, 0, 6.5f);
		Frames(2);
		Assert.True(Zombies[1].GetWeAreDead());

		MainCharacter pedestrian = Pedestrian;
		pedestrian.transform.position = car.transform.position + new Vector3(0, 0, 1);
		MainCharacter.MAIN_CHARACTER.transform.position = pedestrian.transform.position;
		// A pedestrian hit also counts, bringing kills to 3.
		Frames(3);
		Assert.True(pedestrian.GetDied());
		Assert.Equal(3, CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople);
	}
}
