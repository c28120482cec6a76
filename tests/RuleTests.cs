/*
 * Pins down edge rules in level1: the squish and cat-sound limits in GameManager, kittens
 * grounding through each other, and the ModelSquisher axes and sizes. It also covers cursor ties,
 * the aim arc, highlight colours, saved stars, door counts, enemy damage, flyer movement and HUD
 * caps. Tests place objects with Play.Move or set fields, run frames, then call components
 * directly.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests
{
	static Vector3 Scale(int i) { return Play.Get("kitten" + i + " model").transform.localScale; }
	/// <summary>
	/// Compares by distance under 0.001 rather than exact equality, and prints both vectors on
	/// failure.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.001f, expected + " " + actual); }

	[Fact]
	public void TickCapsSquishesAtFiveAndCatSoundsWaitLongerForFewerKittensOrWhileCalling()
	{
		var play = new Play("level1");
		play.Frames(130);
		GameManager manager = GameManager.Singleton();
		// Five squishes reach the cap, and five frames later a squish is allowed again.
		for (int i = 0; i < 5; i++) manager.AddSquish();
		Assert.False(manager.CanAddSquish());
		play.Frames(5);
		Assert.True(manager.CanAddSquish());

		// Each check back-dates the last cat sound by 1.2 seconds. A sound is allowed with all
		// kittens present and no call, refused one frame after "q", and refused again once kitten0
		// has died.
		manager.lastCatSoundTime = Time.time - 1.2f;
		Assert.True(manager.CanPlayCatSound());
		play.Frames(1, "q");
		manager.lastCatSoundTime = Time.time - 1.2f;
		Assert.False(manager.CanPlayCatSound());
		play.Frames(1);
		KittenTests.K(0).Die();
		manager.lastCatSoundTime = Time.time - 1.2f;
		Assert.False(manager.CanPlayCatSound());
	}

	[Fact]
	public void KittensTouchingInACycleAreGroundedThroughEachOtherOnce()
	{
		var play = new Play("level1");
		// kitten2 at (-3.5, 1.4) rests across kitten0 and kitten1, which touch each other, so
		// grounding runs round a loop. All three must still end grounded and kinematic.
		Play.Move("kitten0", new Vector3(-4, 0.5f, 0));
		Play.Move("kitten1", new Vector3(-3, 0.5f, 0));
		Play.Move("kitten2", new Vector3(-3.5f, 1.4f, 0));
		play.Frames(130);
		Assert.All(Enumerable.Range(0, 3), i => Assert.True(KittenTests.K(i).IsGrounded() && KittenTests.K(i).rigidbody.isKinematic));
	}

	[Fact]
	public void SquishTakesTheNearerAxisAndAFootSquishHoldsUntilTheFeetLeave()
	{
		var play = new Play("level1");
		play.Frames(130);
		// The source is offset (3, 1, 0), mostly along x, so after fifteen frames only x is
		// halved.
		Play.Get<ModelSquisher>("kitten1").StartSquishFromPosition(Play.At("kitten1") + new Vector3(3, 1, 0));
		play.Frames(15);
		Assert.Equal(new Vector3(0.5f, 1, 1), Scale(1));

		// Standing 0.55 above kitten0 holds it at y 0.5 until the player is moved away, and
		// fifteen frames later it is back to one.
		Play.Move("player", Play.At("kitten0") + new Vector3(0, 0.55f, 0));
		play.Frames(30);
		Assert.Equal(new Vector3(1, 0.5f, 1), Scale(0));
		Play.Move("player", new Vector3(0, 0, 0));
		play.Frames(15);
		Assert.Equal(Vector3.one, Scale(0));
	}

	[Fact]
	public void SquishOfAModelScaledUnevenlyRunsBetweenItsOwnSizes()
	{
		var play = new Play("level1");
		play.Frames(130);
		ModelSquisher squisher = Play.Get<ModelSquisher>("kitten1");
		Play.Get("kitten1 model").transform.localScale = new Vector3(2, 1, 1);
		// Start is called again after the model is set to (2, 1, 1), so the sizes that follow are
		// measured from that scale.
		squisher.Start();
		squisher.StartSquishFromPosition(Play.At("kitten1") + new Vector3(3, 1, 0));
		play.Frames(5);
		// Five frames in, x is 1.5, midway between the model's 2 and half of it. The squish from
		// above later gives 0.75, midway between 1 and 0.5.
		Assert.Equal(1.5f, Scale(1).x, 3);
		play.Frames(10);
		squisher.StartUnsquish();
		play.Frames(1);
		Assert.Equal(1.1f, Scale(1).x, 3);
		play.Frames(15);
		squisher.StartSquishFromPosition(Play.At("kitten1") + new Vector3(0, 3, 0));
		play.Frames(5);
		Assert.Equal(0.75f, Scale(1).y, 3);
	}

	[Fact]
	public void EquallyNearKittensLeaveTheFirstFoundHighlighted()
	{
		var play = new Play("level1");
		Play.Move("kitten0", new Vector3(-2, 0.5f, 0));
		Play.Move("kitten1", new Vector3(2, 0.5f, 0));
		Play.Move("kitten2", new Vector3(-9, 0.5f, 0));
		// With the aim straight up, kitten0 and kitten1 are both 2 units from x 0, and kitten0,
		// found first, must stay the nearest.
		play.Aim(new Vector3(0, 8, 0));
		play.Frames(130);
		Assert.Equal(KittenTests.K(0), Play.Get<PlayerCursor>("cursor").NearestKitten());
	}

	[Fact]
	public void AHeavierKittenDropsTheArcAndDragPullsItTowardThePlayerEitherWay()
	{
		var play = new Play("level1");
		play.Frames(2);
		AimPreviewArc arc = Play.Get<AimPreviewArc>("player");
		GameObject[] dots = (GameObject[])typeof(AimPreviewArc).GetField("aimDots", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(arc);
		Vector3 hands = Play.At("hands");
		arc.ActivateForKitten(KittenTests.K(0));
		arc.UpdateForThrowVelocity(new Vector3(10, 5, 0));
		// (10, 5, 0) has a horizontal share of 10 / sqrt(125) ≈ 0.894, so the first dot sits 1
		// unit out less 0.015 × 0.894 ≈ 0.0134. Thrown the other way, it is pulled 0.003 back
		// toward the player.
		Near(hands + new Vector3(1 - 0.015f * 0.894f, 0.4f, 0), dots[0].transform.position);
		arc.UpdateForThrowVelocity(new Vector3(-10, 5, 0));
		Near(hands + new Vector3(-1 + 0.003f, 0.4f, 0), dots[0].transform.position);
		arc.Deactivate();
		// The heavier kitten2 drops the first dot to 0.2 above the hands, against 0.4 for kitten0.
		arc.ActivateForKitten(KittenTests.K(2));
		arc.UpdateForThrowVelocity(new Vector3(-10, 5, 0));
		Near(hands + new Vector3(-1 + 0.003f, 0.2f, 0), dots[0].transform.position);
	}

	[Fact]
	public void NewBaseColourKeepsTheHighlightAndTheHintFadesInToItsCapOncePerFiveSeconds()
	{
		var play = new Play("level1");
		play.Frames(2);
		Highlightable look = Play.Get<Highlightable>("kitten0");
		look.Highlight();
		look.SetNewBaseColor(new Color(0, 0, 0));
		// The highlight stays on over the new black base, which gives grey 0.5. Unhighlighting
		// then shows the new base.
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Play.Get<Renderer>("kitten0 model").material.color);
		look.Unhighlight();
		Assert.Equal(new Color(0, 0, 0), Play.Get<Renderer>("kitten0 model").material.color);

		PlayerController player = Play.Get<PlayerController>("player");
		player.FadeInAimRadius();
		play.Frames(12);
		// Alpha is 0.12 after twelve frames and below 0.05 sixty frames on. A second call at that
		// point must not raise it, only let it keep falling.
		Assert.Equal(0.12f, Play.Get<Renderer>("aim radius").material.color.a, 2);
		play.Frames(60);
		float faded = Play.Get<Renderer>("aim radius").material.color.a;
		Assert.True(faded < 0.05f);
		player.FadeInAimRadius();
		play.Frames(3);
		Assert.True(Play.Get<Renderer>("aim radius").material.color.a < faded);
	}

	[Fact]
	public void LevelEndKeepsABetterSavedCount()
	{
		var play = new Play("level1", savedStars: 3);
		Play.Move("player", new Vector3(36, 0, 0));
		play.Frames(3);
		// With three stars saved, finishing with none must leave 3 stored.
		Assert.Equal(3, PlayerPrefs.GetInt("level1"));
	}

	[Fact]
	public void DoorOpensOnlyOnTheStepToZeroAndEnemiesNeedTheirHealthSpent()
	{
		var play = new Play("level1");
		play.Frames(2);
		// Five damage to the flyer and one to the tank leave both alive a frame later.
		Play.Get<FlyingEnemyController>("flyer").TakeDamage(5);
		Play.Get<TankEnemyController>("tank").TakeDamage(1);
		play.Frames(1);
		Assert.True(Play.Get("flyer") && Play.Get("tank"));
		EnemyDeathNotifier note = Play.Get<EnemyDeathNotifier>("tank");
		for (int i = 0; i < 3; i++) note.SendDeathNote();
		// Three death notes push the door count past zero to -1, yet the rumble must appear on
		// exactly one output line.
		Assert.Equal("-1", Play.Get<TextMesh>("door count").text);
		play.Frames(60);
		Assert.Single(play.output.ToString().Split('\n'), line => line.StartsWith("sound: door rumble"));
	}

	[Fact]
	public void FlyerKeepsItsCourseWithinReachThenTurnsBackAndHoldsItsHeight()
	{
		var play = EnemyTests.Spawned();
		play.Frames(10);
		float x = Play.At("flyer").x;
		play.Frames(20);
		Assert.True(Play.At("flyer").x > x);
		play.Frames(100);
		// The flyer must have turned back before x 29 and kept between heights 5 and 7.
		Assert.True(Play.At("flyer").x < 29);
		Assert.InRange(Play.At("flyer").y, 5, 7);
		// Just above the player, a step longer than the gap to its height still climbs.
		Play.Move("flyer", new Vector3(21, 3, 0));
		play.Frames(10);
		Assert.True(Play.At("flyer").y > 3);
	}

	[Fact]
	public void HudFillsPipsByHealthCapsStarsAndTheWinTextWins()
	{
		var play = new Play("level1");
		play.Frames(1);
		PlayerController player = Play.Get<PlayerController>("player");
		player.TakeDamage(1);
		for (int i = 0; i < 4; i++) player.GiveStar();
		play.Frames(1);
		// One damage leaves three of four pips, and four stars show as three.
		Assert.Equal("health pip pip pip no-pip star star star", string.Join(" ", GUI.drawn));
		PlayerHUD hud = Play.Get<PlayerHUD>("player");
		// With both panels flagged, the win text is what is drawn at index 1.
		hud.displayDeathScreen = hud.displayWinScreen = true;
		play.Frames(1);
		Assert.Equal("Level complete!", GUI.drawn[1]);
	}
}
