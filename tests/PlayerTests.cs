using System.Linq;
using CRPC;
using UnityEngine;
using Xunit;

public class PlayerTests : Play
{
	static MainCharacter Player => MainCharacter.MAIN_CHARACTER;

	[Fact]
	public void YTurnsThePlayerRoundInHalfASecond()
	{
		Load(1);
		Frames(1, "Y");
		Frames(6);
		Assert.InRange(Player.transform.forward.x, 0.9f, 1.01f);
		Frames(8);
		Assert.InRange(Player.transform.forward.z, -1.01f, -0.99f);
		Frames(30);
		Assert.InRange(Player.transform.forward.z, -1.01f, -0.99f);
	}

	[Fact]
	public void AKilledPlayerFallsPushedAwayFromTheHitAndRComesBack()
	{
		Load(1);
		Transform hips = BasicFunctions.GetTransformInChildsByName(Player.transform, "Hips");
		Player.Shoot(new Vector3(0, 1, -5), 60, false);
		Frames(2);
		Assert.False(Player.GetDied());
		Player.Shoot(new Vector3(0, 1, -5), 60, false);
		Assert.True(Player.GetDied());
		Frames(10);
		Assert.True(hips.position.z > 1);
		Frames(1, "R");
		Assert.False(Player.GetDied());
		Assert.Equal(100, Player.GetLife());
		Assert.Equal(1, hips.position.y, 3);
	}

	[Fact]
	public void AnArmedPedestrianWandersAroundWhereItWasPlaced()
	{
		Load(1);
		MainCharacter pedestrian = CrowdGenerator.AICharacterList.OfType<MainCharacter>().Single();
		Object.Destroy(GameObject.Find("CrowdGenerator"));
		Frames(1);
		pedestrian.gameObject.SetActive(true);
		CharacterManager.CHARACTER_MANAGER.ChaseMode = false;
		Frames(60 * 30);
		float z = 0;
		for (int i = 0; i < 60; i++)
		{
			Frames(30);
			z += pedestrian.transform.position.z / 60;
		}
		Assert.True(z < -30, "it wandered around z " + z);
	}
}
