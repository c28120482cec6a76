/*
 * Drives level1 through the Play helper to check the button and gate, the spawner, the flyer,
 * thrown kittens hitting enemies and the exit door. Each test starts a fresh Play, which loads the
 * level and runs one frame, then runs counted frames and places objects directly with Play.Move,
 * checking positions, printed lines and whether named objects still exist.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
	// Brings the player into the spawner and lets the enemies wake up.
	internal static Play Spawned()
	{
		var play = new Play("level1");
		// The spawner test expects the tank at height 1 two frames after this same move to x 19.
		Play.Move("player", new Vector3(19, 0, 0));
		play.Frames(30);
		return play;
	}

	// Grabs a kitten, wakes the enemies and stands left of the tank, aiming level.
	static Play ReadyToThrow(int kitten)
	{
		var play = KittenTests.Grab(kitten);
		Play.Move("player", new Vector3(19, 0, 0));
		play.Frames(20);
		Play.Move("player", new Vector3(17, 0, 0));
		play.Frames(60);
		play.Aim(new Vector3(24, 0.6f, 0));
		return play;
	}

	[Fact]
	public void ButtonPlaysItsSoundRecoloursAndMovesTheGateToItsGoal()
	{
		var play = new Play("level1");
		Play.Move("player", new Vector3(10, 0, 0));
		play.Frames(2);
		Assert.True(play.Printed("sound: button click"));
		Assert.Equal(new Color(0, 1, 0), Play.Get<Renderer>("button").material.color);
		play.Frames(50);
		Assert.InRange(Play.At("gate").y, 2.5f, 5.4f);
		play.Frames(100);
		Assert.Equal(5.5f, Play.At("gate").y);
	}

	[Fact]
	public void SpawnerLiftsEnemiesBackSendsSpawnPlaysEffectsAndGoesAfterFiveSeconds()
	{
		var play = new Play("level1");
		play.Frames(1);
		// Before the player arrives, the tank is expected 500 above its spawned height of 1.
		Assert.Equal(501, Play.At("tank").y);
		Play.Move("player", new Vector3(19, 0, 0));
		play.Frames(2);
		Assert.Equal(1, Play.At("tank").y);
		Assert.True(play.Printed("sound: spawn horn"));
		// Counts copies by the "(Clone)" suffix that Instantiate adds to their names.
		Assert.Equal(2, Engine.objects.FindAll(o => o.name == "spawn flash(Clone)").Count);
		Assert.False(Play.Get<FlyingEnemyController>("flyer").isActive);
		play.Frames(30);
		Assert.True(Play.Get<FlyingEnemyController>("flyer").isActive);
		Assert.True(Play.Get("spawner"));
		play.Frames(230);
		Assert.False(Play.Get("spawner"));
	}

	[Fact]
	public void FlyerTargetsThePlayerHoldsItsHeightAndDropsBombsThatExplode()
	{
		var play = Spawned();
		play.Frames(5);
		Assert.True(Play.Get<Animation>("flyer model").IsPlaying("attack"));
		play.Frames(200);
		Assert.Equal(Play.Get("player"), Play.Get<EnemyTargeting>("flyer").targetObject);
		Assert.True(play.Printed("sound: bomb drop"));
		Assert.True(play.Printed("sound: boom"));
		Assert.InRange(Play.At("flyer").y, 5, 7);
	}

	[Fact]
	public void HeavyThrownKittenKillsTheTankInOneHitAndTheDoorCountsIt()
	{
		var play = ReadyToThrow(2);
		// One frame with mouse0 held throws the kitten, and the 25 frames after give it time to
		// reach the tank.
		play.Frames(1, "mouse0");
		play.Frames(25);
		Assert.False(Play.Get("tank"));
		Assert.Single(Engine.objects.FindAll(o => o.name == "tank wreck(Clone)"));
		Assert.True(play.Printed("door count \"1\""));
	}

	[Fact]
	public void LightThrownKittenHurtsTheFlyerOnce()
	{
		var play = ReadyToThrow(0);
		FlyingEnemyController flyer = Play.Get<FlyingEnemyController>("flyer");
		flyer.canMove = false;
		flyer.rigidbody.velocity = Vector3.zero;
		Play.Move("flyer", new Vector3(23, 2.6f, 0));
		play.Frames(1, "mouse0");
		play.Frames(25);
		Assert.True(play.Printed("sound: flyer hurt"));
		Assert.True(Play.Get<Animation>("flyer model").IsPlaying("health 1"));
		Assert.True(flyer);
	}

	[Fact]
	public void DoorCountsDownOpensASecondAfterZeroSlidesDownAndGoes()
	{
		var play = Spawned();
		Assert.True(play.Printed("door count \"2\""));
		// Each enemy takes 2 damage directly, one frame apart, and the count text must read 0
		// after the second.
		Play.Get<TankEnemyController>("tank").TakeDamage(2);
		play.Frames(1);
		Play.Get<FlyingEnemyController>("flyer").TakeDamage(2);
		play.Frames(1);
		Assert.True(play.Printed("door count \"0\""));
		// The door must stay at height 3 with no rumble for 45 frames and be moving down 10 frames
		// later, so it opens between the two checks.
		play.Frames(45);
		Assert.False(play.Printed("sound: door rumble"));
		Assert.Equal(3, Play.At("door").y);
		play.Frames(10);
		Assert.True(play.Printed("sound: door rumble"));
		Assert.Equal("", Play.Get<TextMesh>("door count").text);
		Assert.True(Play.At("door").y < 3);
		play.Frames(40);
		Assert.False(Play.Get("door"));
	}
}
