/*
 * Drives level1 through the Play harness frame by frame and checks the player's movement, aiming,
 * damage, death, HUD, level end and camera. Each test builds a fresh Play and feeds it keys,
 * buttons or aim points through Frames and Aim. It then reads positions, animation state,
 * GUI.drawn text, printed output and PlayerPrefs.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	static PlayerController Player { get { return Play.Get<PlayerController>("player"); } }
	static Animation Anims { get { return Play.Get<Animation>("player model"); } }

	[Fact]
	public void RunsJumpsLandsOnThePlaneAndQuits()
	{
		var play = new Play("level1");
		play.Frames(50, "d");
		// Fifty frames of "d" should carry the player between 4.5 and 5.01 along x, with z left at
		// 0.
		Assert.InRange(Play.At("player").x, 4.5f, 5.01f);
		Assert.Equal(0, Play.At("player").z);
		Assert.True(Anims.IsPlaying("run"));
		// Two frames with no key are enough for run to give way to idle.
		play.Frames(2);
		Assert.True(Anims.IsPlaying("idle"));
		// After one frame of space and twelve more, the player must be above 0.5 and playing fall.
		// Fifty frames later it must be back at height 0, to three decimals.
		play.Frames(1, "space");
		play.Frames(12);
		Assert.True(Play.At("player").y > 0.5f);
		Assert.True(Anims.IsPlaying("fall"));
		play.Frames(50);
		Assert.Equal(0, Play.At("player").y, 3);
		play.Frames(1, "escape");
		Assert.True(Engine.quit);
		// Engine.quit is static, so it is set back here for the tests that run after this one.
		Engine.quit = false;
	}

	[Fact]
	public void AimTurnsTheModelWeightsTheLookPosesAndMovesThePreviewWhileHolding()
	{
		var play = new Play("level1");
		play.Aim(new Vector3(6, 1, 0));
		play.Frames(30);
		// Rotating forward by the model's rotation gives its facing, so x above 0.5 means it
		// turned toward the +x aim point.
		Assert.True((Play.Get("player model").transform.rotation * Vector3.forward).x > 0.5f);
		Assert.Equal(1, Anims["look forward"].weight, 2);
		play.Aim(new Vector3(0, -6, 0));
		play.Frames(1);
		Assert.Equal(1, Anims["look down"].weight, 2);
		play.Aim(new Vector3(-6, 1, 0));
		play.Frames(30);
		Assert.True((Play.Get("player model").transform.rotation * Vector3.forward).x < -0.5f);

		play.Frames(100);
		play.Aim(Play.At("kitten1"));
		play.Frames(2);
		play.Frames(1, "mouse0");
		// The private aimDots array is read through reflection so that the dot transforms can be
		// checked once mouse0 has been pressed.
		GameObject[] dots = (GameObject[])typeof(AimPreviewArc).GetField("aimDots", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Play.Get<AimPreviewArc>("player"));
		Assert.Equal(Vector3.one, dots[0].transform.localScale);
		play.Aim(new Vector3(8, 2.6f, 0));
		play.Frames(1);
		Vector3 first = dots[0].transform.position, last = dots[7].transform.position;
		// Aiming at (8, 2.6, 0) must put the eighth dot more than 3 units past the first in x. The
		// mirrored aim must put it below x -3.
		Assert.True(last.x > first.x + 3);
		play.Aim(new Vector3(-8, 2.6f, 0));
		play.Frames(1);
		Assert.True(dots[7].transform.position.x < -3);
	}

	[Fact]
	public void ExplosionsHurtThePlayerTeamUntilThePlayerDies()
	{
		var play = new Play("level1");
		play.Frames(5);
		// The explosion prefab is reached through the flyer's bomb object, so a blast can be
		// spawned without waiting for a bomb.
		GameObject explosion = ((EnemyProjectile)Play.Get<FlyingEnemyController>("flyer").bombObject.GetComponent(typeof(EnemyProjectile))).explosionObject;
		Object.Instantiate(explosion, new Vector3(0, 1, 0), Quaternion.identity);
		play.Frames(2);
		// One blast at (0, 1, 0) takes health to 3, prints "ouch!" and shows three full pips and
		// one empty.
		Assert.Equal(3, Player.Health());
		Assert.True(play.Printed("\"ouch!\""));
		Assert.Contains("health pip pip pip no-pip", string.Join(" ", GUI.drawn));
		for (int i = 0; i < 3; i++)
		{
			Object.Instantiate(explosion, new Vector3(0, 1, 0), Quaternion.identity);
			play.Frames(2);
		}
		play.Frames(80);
		Assert.Contains("You died.", GUI.drawn);
	}

	[Fact]
	public void LavaShrinksAndKillsThePlayerAndKillsKittens()
	{
		var play = new Play("level1");
		Play.Get("kitten0").transform.position = new Vector3(-9, 0.5f, 0);
		Play.Get("player").transform.position = new Vector3(-8.5f, 0, 0);
		play.Frames(3);
		// Assert.False on a GameObject uses Unity's bool conversion, which is false once lava has
		// destroyed the kitten.
		Assert.False(Play.Get("kitten0"));
		Assert.Equal(0.1f, Play.Get("player").transform.localScale.x);
		Assert.True(Anims.IsPlaying("dead"));
		play.Frames(80);
		Assert.Contains("You died.", GUI.drawn);
	}

	[Fact]
	public void HudShowsPipsAndStarsThenRetryAndLevelSelectOnTheEndPanel()
	{
		var play = new Play("level1");
		play.Frames(1);
		Assert.Equal("health pip pip pip pip no-star no-star no-star", string.Join(" ", GUI.drawn));
		Play.Get("player").transform.position = new Vector3(-9, 0, 0);
		play.Frames(80);
		Assert.Contains("[Retry]", GUI.drawn);
		// An empty key with "Retry" clicks that panel button, and one frame later the player must
		// be back at x 0.
		play.Frames(1, "", "Retry");
		play.Frames(1);
		Assert.Equal(0, Play.At("player").x);
		Play.Get("player").transform.position = new Vector3(-9, 0, 0);
		play.Frames(80);
		play.Frames(1, "", "Level Select");
		Assert.True(Play.Get("level1 entry"));
	}

	[Fact]
	public void LevelEndSavesABetterStarCountAndShowsTheWinPanel()
	{
		// With one star saved, collecting two and reaching x 36 must store 2. The panel then shows
		// two stars and one empty.
		var play = new Play("level1", savedStars: 1);
		play.Frames(1);
		Player.GiveStar();
		Player.GiveStar();
		Play.Get("player").transform.position = new Vector3(36, 0, 0);
		play.Frames(60);
		Assert.Equal(2, PlayerPrefs.GetInt("level1"));
		Assert.Equal(new[] { " ", "Level complete!", "STAR", "STAR", "NO-STAR", "[Retry]", "[Level Select]" }, GUI.drawn);
	}

	[Fact]
	public void CamZoneEasesTheCameraOffsetAndZoom()
	{
		var play = new Play("level1");
		Play.Get("player").transform.position = new Vector3(16, 0, 0);
		play.Frames(100);
		// After a hundred frames at x 16, the camera must sit 13 to 14 units behind the player and
		// 4.5 to 5.1 above it.
		Vector3 offset = Play.At("camera") - Play.At("player");
		Assert.InRange(offset.z, -14, -13);
		Assert.InRange(offset.y, 4.5f, 5.1f);
	}
}
