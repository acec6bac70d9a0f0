/*
 * Plays scene 1 to check getting into and out of the parked car. A GetInCar press on the first
 * frame leaves the player outside. After 45 frames of D, a press seats the player within 25 to 35
 * frames as driven car 0, parented to the car and not moved by S. A second press puts the player
 * out at once, 2 units toward negative x of the car, free to walk off with footsteps.
 */
using CRPC;
using MISANOR.OneClickCarCreator;
using UnityEngine;
using Xunit;

public class CarDoorTests : Play
{
	[Fact]
	public void ThePlayerGetsIntoTheParkedCarByItsDoorAndOutAgain()
	{
		Load(1);
		MainCharacter player = MainCharacter.MAIN_CHARACTER;
		CharacterManager characters = CharacterManager.CHARACTER_MANAGER;
		CarController car = Find<CarController>("ParkedCar");
		Frames(1, "GetInCar");
		Frames(45);
		Assert.True(characters.GetWeAreOutOfTheCar());

		Frames(45, "D");
		Frames(5);
		Frames(1, "GetInCar");
		Frames(25);
		Assert.True(characters.GetWeAreOutOfTheCar());
		Frames(10);
		Assert.False(characters.GetWeAreOutOfTheCar());
		Assert.Equal(0, characters.GetActualDrivedCarIndex());
		Assert.Same(car, CarManagerExtended.CAR_MANAGER_EXTENDED.GetActualCarController());
		Assert.Same(car.transform, characters.GetActualMainCharacterTransform());
		Assert.Same(car.transform, player.transform.parent);
		Vector3 seat = player.transform.position;
		Frames(30, "S");
		Assert.Equal(seat, player.transform.position);

		Frames(1, "GetInCar");
		Assert.True(characters.GetWeAreOutOfTheCar());
		Assert.Equal(-1, characters.GetActualDrivedCarIndex());
		Assert.Null(player.transform.parent);
		// The last argument is a count of decimal places, so the x gap must round to 2.000.
		Assert.Equal(2, car.transform.position.x - player.transform.position.x, 3);
		Frames(35);
		Assert.False(player.weAreClosingTheDoor);
		Frames(30, "S");
		Assert.True(player.transform.position.z < -0.5f);
		Assert.Contains("sound: footsteps", Printed());
	}
}
