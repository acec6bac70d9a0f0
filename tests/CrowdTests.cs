/*
 * Checks how scene 1's crowd follows the player's distance. The armed pedestrian starts hidden, is
 * shown with the player at z -15, and is hidden again at z 40. Far copies of a zombie are all
 * hidden within twelve frames, in exactly two drops. The second test has the pedestrian chase, arm
 * itself and shoot the player, then disarm once the player is 30 units away. Two 200-strength
 * shots then kill it, counted as one kill with one agony sound.
 */
using System.Collections.Generic;
using System.Linq;
using CRPC;
using MISANOR.OneClickCarCreator;
using UnityEngine;
using Xunit;

public class CrowdTests : Play
{
	[Fact]
	public void CharactersFarFromThePlayerAreHiddenAndBroughtBackInBatchesOfTwenty()
	{
		Load(1);
		ZombieController prefab = Find<ZombieController>("ZombieCrowd_1");
		MainCharacter pedestrian = Pedestrian;
		Assert.False(pedestrian.gameObject.activeSelf);
		MainCharacter.MAIN_CHARACTER.transform.position = new Vector3(0, 0, -15);
		Frames(4);
		Assert.True(pedestrian.gameObject.activeSelf);
		Assert.Contains("screen: ArmedPedestrian: ....", Printed());
		MainCharacter.MAIN_CHARACTER.transform.position = new Vector3(0, 0, 40);
		Frames(4);
		Assert.False(pedestrian.gameObject.activeSelf);

		List<ZombieController> far = Enumerable.Range(0, 25).Select(i => Object.Instantiate(prefab)).ToList();
		far.ForEach(z => { z.transform.position = new Vector3(200, 0, 0); z.gameObject.SetActive(true); });
		Frames(1);
		List<int> shown = new List<int>();
		for (int i = 0; i < 12; i++)
		{
			Frames(1);
			shown.Add(far.Count(z => z.gameObject.activeSelf));
		}
		Assert.Equal(0, shown.Last());
		// Prepend pairs each count with the one before it, starting from 25: counts 25, 5, 0 give
		// pairs (25,25), (25,5) and (5,0), which makes two drops.
		Assert.Equal(2, shown.Prepend(25).Zip(shown, (before, after) => before > after).Count(drop => drop));
	}

	[Fact]
	public void AnArmedPedestrianChasesDrawsItsShotgunShootsAndDiesCounted()
	{
		Load(1);
		MainCharacter pedestrian = Pedestrian;
		MainCharacter.MAIN_CHARACTER.transform.position = new Vector3(0, 0, -25);
		Frames(120);
		Assert.InRange(Vector3.Distance(pedestrian.transform.position, MainCharacter.MAIN_CHARACTER.transform.position), 5, 15);
		Assert.True(pedestrian.GetWeHaveAWeapon());
		Assert.True(Child(pedestrian, "remmington").activeSelf);
		Frames(150);
		Assert.True(MainCharacter.MAIN_CHARACTER.GetLife() < 100);
		Assert.Contains("sound: shotgun", Printed());

		MainCharacter.MAIN_CHARACTER.transform.position = pedestrian.transform.position + new Vector3(0, 0, 30);
		Frames(30);
		Assert.False(pedestrian.GetWeHaveAWeapon());

		int kills = CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople;
		pedestrian.Shoot(pedestrian.transform.position, 200, true);
		pedestrian.Shoot(pedestrian.transform.position, 200, true);
		Assert.True(pedestrian.GetDied());
		Assert.Equal(kills + 1, CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople);
		Assert.Single(Printed().Split('\n'), line => line.StartsWith("sound: agony_"));
	}
}
