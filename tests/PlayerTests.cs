/*
 * Plays scene 1 and checks the player through held inputs and direct calls: turning, moving with
 * the camera behind, kicks and punches, cycling weapons, shooting each kind of target, damage
 * shown on the HUD and from a hazard, death and return with R, and looted cash that survives a
 * restart. One test also checks that the armed pedestrian keeps wandering near where it was
 * placed.
 */
using System.Collections.Generic;
using System.Linq;
using CRPC;
using MISANOR.OneClickCarCreator;
using UnityEngine;
using Xunit;

public class PlayerTests : Play
{
	static MainCharacter Player => MainCharacter.MAIN_CHARACTER;

	[Fact]
	public void YTurnsThePlayerRoundInHalfASecond()
	{
		Load(1);
		// After 7 frames the player faces +x, a quarter turn; after 15 frames, half a second, it
		// faces -z and stays so.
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
		// Two shots of 60 from z -5: the first leaves the player alive, starting from the life of
		// 100 that R restores, and the second kills.
		Player.Shoot(new Vector3(0, 1, -5), 60, false);
		Frames(2);
		Assert.False(Player.GetDied());
		Player.Shoot(new Vector3(0, 1, -5), 60, false);
		Assert.True(Player.GetDied());
		Frames(10);
		// The hips end beyond z 1, away from the shot's origin at z -5.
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
		MainCharacter pedestrian = Pedestrian;
		// Destroy acts at the end of a frame, so one frame runs before the pedestrian is switched
		// on.
		Object.Destroy(GameObject.Find("CrowdGenerator"));
		Frames(1);
		pedestrian.gameObject.SetActive(true);
		CharacterManager.CHARACTER_MANAGER.ChaseMode = false;
		// 60 s of frames to settle, then one sample a second for 60 s, whose mean z must be below
		// -30.
		Frames(60 * 30);
		float z = 0;
		for (int i = 0; i < 60; i++)
		{
			Frames(30);
			z += pedestrian.transform.position.z / 60;
		}
		Assert.True(z < -30, "it wandered around z " + z);
	}

	[Fact]
	public void ThePlayerWalksRunsStrafesAndBacksUpWithFootstepsAndTheCameraBehind()
	{
		Load(1);
		Transform player = Player.transform;
		Frames(30, "W");
		// 30 frames are one second, so walking covers 1.2 to 1.5 units, and with LeftShift the
		// next second adds 2.3 to 3.3.
		Assert.InRange(player.position.z, 1.2f, 1.5f);
		Assert.Contains("sound: footsteps", Printed());
		Frames(30, "W", "LeftShift");
		Assert.InRange(player.position.z, 3.8f, 4.5f);
		Frames(30, "Vertical=-1");
		Assert.InRange(player.position.z, 1.5f, 2.5f);
		Printed();
		Frames(30, "A");
		Assert.InRange(player.position.x, -1.5f, -1.2f);
		Assert.DoesNotContain("footsteps", Printed());
		Transform camera = Camera.main.transform;
		Assert.InRange(player.position.z - camera.position.z, 2.5f, 3.5f);
		Assert.InRange(camera.forward.z, 0.99f, 1.01f);
		camera.GetComponent<cameraFollow>().smoothRotation = false;
		Frames(1);
		Assert.InRange(camera.up.y, 0.99f, 1.01f);
	}

	[Fact]
	public void AKickOrPunchHurtsAZombieItTouchesOnlyDuringTheBodyAttack()
	{
		Load(1);
		ZombieController zombie = CrowdGenerator.CROWD_GENERATOR.zombieList[0];
		zombie.gameObject.SetActive(true);
		zombie.transform.position = new Vector3(0, 0, 2);
		// The kick detector alone, with no attack started, must not hurt the zombie 2 units away.
		Child(Player, "KickDetector").SetActive(true);
		Frames(3);
		Assert.DoesNotContain("zombie_hurt", Printed());
		foreach (string attack in new[] { "Action", "Jump" })
		{
			Frames(1, attack);
			Assert.True(Child(Player, "KickDetector").activeSelf && Child(Player, "PunchDetector").activeSelf);
			Frames(1);
			Assert.Contains("sound: zombie_hurt", Printed());
			Frames(40);
			Assert.False(Child(Player, "KickDetector").activeSelf);
		}
	}

	[Fact]
	public void ChangeWeaponGoesHandsShotgunSubmachinegunSkippingTheLockedRifle()
	{
		Load(1);
		GameObject[] models = { Child(Player, "remmington"), Child(Player, "SC_Assault_Rifle"), Child(Player, "UMG_Submachinegun") };
		foreach (int shown in new[] { 0, 2, -1 })
		{
			Frames(1, "ChangeWeapon");
			Frames(10);
			// Ten frames after a press the new model is not yet shown, but after twenty it is.
			// FindIndex gives -1 when no model is active, which matches bare hands.
			Assert.False(shown >= 0 && models[shown].activeSelf);
			Frames(10);
			Assert.Equal(shown, System.Array.FindIndex(models, m => m.activeSelf));
			Assert.Equal(shown >= 0, Player.GetWeHaveAWeapon());
		}
		// With entry 2 unlocked, the second press from bare hands reaches the rifle, models[1],
		// after the shotgun.
		WeaponManager.WEAPON_MANAGER.actualWeaponLocked[2] = false;
		Frames(1, "ChangeWeapon");
		Frames(20);
		Frames(1, "ChangeWeapon");
		Frames(20);
		Assert.True(models[1].activeSelf);
	}

	static void InSight(Component target)
	{
		// At the screen centre the ray's x and y are 0, so its direction is the camera's forward,
		// of length 1. The target is placed 8 units along it and 1 unit lower.
		Ray ray = Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f));
		target.transform.position = ray.origin + ray.direction * 8 - new Vector3(0, 1, 0);
	}

	[Fact]
	public void AShotHitsACharacterACarAZombieOrACrowdMemberWithSoundAndFlash()
	{
		Load(1);
		Frames(1, "ChangeWeapon");
		Frames(60);
		MainCharacter pedestrian = Pedestrian;
		pedestrian.gameObject.SetActive(true);
		InSight(pedestrian);
		Frames(1, "Action");
		Assert.True(pedestrian.GetLife() < 100);
		Assert.Contains("sound: shotgun", Printed());
		Frames(1);
		Assert.True(Child(Player, "WeaponFlash").activeSelf);
		pedestrian.transform.position = new Vector3(0, 0, -50);

		ZombieController zombie = CrowdGenerator.CROWD_GENERATOR.zombieList[0];
		zombie.gameObject.SetActive(true);
		InSight(zombie);
		Frames(15, "Action");
		Assert.Contains("sound: zombie_hurt", Printed());

		CarController car = Find<CarController>("ParkedCar");
		car.transform.position = zombie.transform.position + new Vector3(0, 0, 5);
		zombie.transform.parent = car.transform;
		Frames(20, "Action");
		string printed = Printed();
		// With the zombie parented to the car 5 units past it along z, only the car's bullet sound
		// is printed, ahead of the shotgun line.
		Assert.Contains("sound: bullet_on_car\nsound: shotgun", printed);
		Assert.DoesNotContain("zombie_hurt", printed);
		car.transform.position = new Vector3(40, 0, 0);

		int kills = CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople;
		InSight(GameObject.Find("CityCrowd").transform);
		Frames(15, "Action");
		Assert.Matches("sound: agony_.\nsound: shotgun", Printed());
		Assert.Equal(kills + 1, CarManagerExtended.CAR_MANAGER_EXTENDED.actualKilledPeople);
		Assert.False(Child(GameObject.Find("CityCrowd").transform, "Hips").GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void HitsFlashTheHudAndAHazardHurtsAtMostOnceASecond()
	{
		Load(1);
		Player.Shoot(Player.transform.position, 5, false);
		Frames(1);
		// A 5 hit shows the Hit image on the next frame and hides it within 7 more.
		Assert.Contains("screen: Hit shown", Printed());
		Frames(7);
		Assert.Contains("screen: Hit hidden", Printed());
		Assert.Equal(95, Player.GetLife());

		GameObject hazard = new GameObject("Hazard");
		hazard.AddComponent<CharacterKiller>();
		Frames(2);
		float life = Player.GetLife();
		// Two frames at the hazard cost 1 to 9 life. Toggling the hazard off and on within the
		// same second costs nothing more, but 30 frames away and then one back does.
		Assert.InRange(95 - life, 1, 9);
		hazard.SetActive(false);
		Frames(1);
		hazard.SetActive(true);
		Frames(2);
		Assert.Equal(life, Player.GetLife());
		hazard.transform.position = new Vector3(0, 0, 9);
		Frames(30);
		hazard.transform.position = Vector3.zero;
		Frames(1);
		Assert.True(Player.GetLife() < life);
	}

	[Fact]
	public void LootAddsItsCashBandWithAHudLineAndASoundAndTheCashIsSaved()
	{
		Load(1);
		Find<Rigidbody>("RollingCar").velocity = Vector3.zero;
		int cash = ConfigSaver.CONFIG_SAVER.parameters.actualTotalCash;
		Dictionary<int, int> bands = new Dictionary<int, int>();
		for (int i = 0; i < 400; i++)
		{
			CrowdGenerator.CROWD_GENERATOR.ShowNewBlood(Player.transform.position - new Vector3(0, 1.5f, 2), true);
			Frames(2);
			int got = ConfigSaver.CONFIG_SAVER.parameters.actualTotalCash - cash;
			cash += got;
			Assert.EndsWith("you get " + got + "$!", InGameHudManagerExtended.INGAME_HUD_MANAGER_EXTENDED.raceInformationText.text.ToLower());
			bands[got] = bands.GetValueOrDefault(got) + 1;
		}
		// The ranges centre near 200, 120, 60 and 21 of the 400 drops, about 50, 30, 15 and 5
		// percent.
		Assert.Equal(new[] { 100, 200, 300, 500 }, bands.Keys.OrderBy(k => k));
		Assert.InRange(bands[100], 170, 230);
		Assert.InRange(bands[200], 95, 145);
		Assert.InRange(bands[300], 40, 80);
		Assert.InRange(bands[500], 8, 35);
		Assert.Contains("sound: loot", Printed());
		Host.Quit();
		Load(1);
		Assert.Equal(cash, ConfigSaver.CONFIG_SAVER.parameters.actualTotalCash);
	}
}
