/*
 * Runs level1 for set frame counts and checks the moving props: the windmill's facing, the looping
 * flag, the falling crate, and the platform's x at 8, 12 and 10. It also checks that "q" spawns a
 * word 2 above the player that shrinks and is destroyed.
 */
using UnityEngine;
using Xunit;

public class PropTests
{
	[Fact]
	public void PlatformsSpinnersLoopersCratesAndFadingWordsRun()
	{
		var play = new Play("level1");
		play.Frames(25);
		Assert.Equal(-1, (Play.Get("windmill").transform.rotation * Vector3.forward).z, 2);
		Assert.Equal(WrapMode.Loop, Play.Get<Animation>("flag").wrapMode);
		Assert.InRange(Play.Get<Rigidbody>("crate").velocity.y, -20f, -9);
		play.Frames(25);
		Assert.Equal(8, Play.At("platform").x, 1);
		play.Frames(110);
		Assert.Equal(12, Play.At("platform").x, 3);
		play.Frames(65);
		Assert.Equal(10, Play.At("platform").x, 1);

		play.Frames(1, "q");
		GameObject word = Engine.objects.Find(o => o.name == "word(Clone)");
		Assert.Equal(Play.At("player") + new Vector3(0, 2, 0), word.transform.position);
		play.Frames(40);
		Assert.True(word.transform.localScale.x < 0.5f);
		play.Frames(15);
		Assert.False(word);
	}
}
