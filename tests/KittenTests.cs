/*
 * Checks kittens in level1: highlight and grab under the cursor, throwing, calling and letting go,
 * chained freezing, landing squash, damage and death, and the checkpoint count. Most tests run 130
 * frames first so the kittens settle, then point with Play.Aim and hold mouse0 for one frame to
 * click. Fur reads a kitten model's colour, whose green the tests expect at 0.8 when highlighted
 * and 0.6 otherwise.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class KittenTests
{
	internal static Kitten K(int i) { return Play.Get<Kitten>("kitten" + i); }
	static Color Fur(int i) { return Play.Get<Renderer>("kitten" + i + " model").material.color; }

	// Lets the kittens settle and freeze, then points at one and grabs it.
	internal static Play Grab(int i)
	{
		var play = new Play("level1");
		play.Frames(130);
		play.Aim(Play.At("kitten" + i));
		play.Frames(3);
		play.Frames(1, "mouse0");
		return play;
	}

	[Fact]
	public void CursorHighlightsAKittenInReachAndAClickGrabsItIntoTheHands()
	{
		var play = new Play("level1");
		play.Frames(130);
		play.Aim(Play.At("kitten1"));
		play.Frames(3);
		Assert.Equal(0.8f, Fur(1).g, 3);
		Assert.Equal(0.6f, Fur(0).g, 3);
		play.Frames(1, "mouse0");
		Assert.True(K(1).IsGrabbed());
		Assert.Equal(0.6f, Fur(1).g, 3);
		play.Frames(15);
		Assert.False(K(1).rigidbody);
		Assert.Equal(Play.At("hands"), Play.At("kitten1"));
	}

	[Fact]
	public void KittenUnderTheCursorOutOfReachFadesTheHintInAndTheChestPickWins()
	{
		var play = new Play("level1");
		play.Frames(130);
		// At x 7 the player is too far from kitten0, so the hint's alpha must rise above 0 and
		// kitten2 takes the highlight instead.
		Play.Get("player").transform.position = new Vector3(7, 0, 0);
		play.Frames(1);
		play.Aim(Play.At("kitten0"));
		play.Frames(10);
		Assert.True(Play.Get<Renderer>("aim radius").material.color.a > 0);
		Assert.Equal(0.8f, Fur(2).g, 3);
		Assert.Equal(0.6f, Fur(0).g, 3);
	}

	[Fact]
	public void ClickWhileHoldingThrowsTowardTheAimByMassWithSpinAndTrail()
	{
		var play = Grab(2);
		play.Frames(15);
		// From the held position, aiming at x 8 and height 0.6 must give heavy kitten2 a velocity
		// of 25 along x and none along y, with a spin of -20 about z.
		play.Aim(new Vector3(8, 0.6f, 0));
		play.Frames(1, "mouse0");
		Assert.False(K(2).IsGrabbed());
		Assert.Equal(25, K(2).rigidbody.velocity.x, 2);
		Assert.Equal(0, K(2).rigidbody.velocity.y, 2);
		Assert.Equal(-20, K(2).rigidbody.angularVelocity.z);
		Assert.True(Play.Get<ParticleEmitter>("kitten2 trail").emit);
		play.Frames(10);
		Assert.True(Play.At("kitten2").x > 4);
	}

	[Fact]
	public void CallingMakesKittensFollowAndReleaseStops()
	{
		var play = new Play("level1");
		play.Frames(130);
		// Holding q for 60 frames calls the kittens, and 20 frames without it end the call and
		// leave kitten0 frozen.
		play.Frames(60, "q");
		Assert.True(play.Printed("\"Follow!\""));
		Assert.True(Play.At("kitten0").x > -3.5f);
		Assert.True(Play.Get<PlayerController>("player").IsCallingKittens());
		play.Frames(20);
		Assert.False(Play.Get<PlayerController>("player").IsCallingKittens());
		Assert.True(K(0).rigidbody.isKinematic);
	}

	[Fact]
	public void LetGoDropsAFrozenKitten()
	{
		var play = new Play("level1");
		play.Frames(130);
		Assert.True(K(0).rigidbody.isKinematic);
		play.Frames(1, "e");
		Assert.True(play.Printed("\"Let go!\""));
		Assert.False(K(0).rigidbody.isKinematic);
	}

	[Fact]
	public void ChainedKittensFreezeAndTheTopFallsWhenItsSupportGoes()
	{
		var play = new Play("level1");
		// Stacks the three kittens one unit apart from y 0.5, so each rests on the one below.
		for (int i = 0; i < 3; i++) Play.Get("kitten" + i).transform.position = new Vector3(-4, 0.5f + i, 0);
		play.Frames(130);
		Assert.All(Enumerable.Range(0, 3), i => Assert.True(K(i).rigidbody.isKinematic));
		K(0).Die();
		K(1).Die();
		play.Frames(15);
		Assert.False(K(2).rigidbody.isKinematic);
		Assert.True(Play.At("kitten2").y < 2.4f);
	}

	[Fact]
	public void LandingKittenSquashesAndSpringsBack()
	{
		var play = new Play("level1");
		Play.Get("kitten0").transform.position = new Vector3(-4, 4, 0);
		float smallest = 1;
		// Drops kitten0 from height 4 and keeps the smallest x or y model scale seen over 100
		// frames.
		for (int i = 0; i < 100; i++)
		{
			play.Frames(1);
			Vector3 scale = Play.Get("kitten0 model").transform.localScale;
			smallest = System.Math.Min(smallest, System.Math.Min(scale.x, scale.y));
		}
		Assert.True(smallest < 0.9f);
		Assert.Equal(Vector3.one, Play.Get("kitten0 model").transform.localScale);
	}

	[Fact]
	public void DamageTintsThenKillsAndLosingEveryKittenEndsTheLevel()
	{
		var play = new Play("level1");
		play.Frames(2);
		K(0).TakeDamage(1);
		Assert.Equal(new Color(1, 0.3f, 0.3f), Fur(0));
		// The second hit of 1 kills it: one frame later it is gone and the manager's table holds 2
		// kittens.
		K(0).TakeDamage(1);
		play.Frames(1);
		Assert.False(Play.Get("kitten0"));
		Assert.Equal(2, GameManager.Singleton().KittensTable().Count);
		K(1).TakeDamage(2);
		K(2).TakeDamage(2);
		play.Frames(10);
		Assert.True(play.Printed("\"my bebbehs!\""));
		play.Frames(80);
		Assert.Contains("You lost your kittens.", GUI.drawn);
	}

	[Fact]
	public void CheckpointCountsDistinctKittensAlsoCarriedAndGivesOneStar()
	{
		var play = new Play("level1");
		Play.Get("kitten0").transform.position = new Vector3(6, 0.5f, 0);
		play.Frames(3);
		Assert.True(play.Printed("checkpoint count \"1/3\""));
		// Moving kitten0 away and back must not count it again, so 2/3 appears only once the
		// player brings kitten1 in carried.
		Play.Get("kitten0").transform.position = new Vector3(-4, 0.5f, 0);
		play.Frames(3);
		Play.Get("kitten0").transform.position = new Vector3(6, 0.5f, 0);
		play.Frames(130);
		Assert.False(play.Printed("\"2/3\""));
		play.Aim(Play.At("kitten1"));
		play.Frames(3);
		play.Frames(1, "mouse0");
		play.Frames(15);
		Play.Get("player").transform.position = new Vector3(5, 0, 0);
		play.Frames(3);
		Assert.True(play.Printed("checkpoint count \"2/3\""));
		Assert.Equal(1, Play.Get<PlayerController>("player").StarCount());
		Assert.True(Play.Get<Renderer>("checkpoint star").enabled);
		// The marker's x scale is 1 plus the counted share, here 1 + 2/3 for two of three kittens.
		Assert.Equal(1 + 2 / 3f, Play.Get("checkpoint marker").transform.localScale.x, 3);
	}
}
