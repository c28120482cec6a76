/*
 * Checks that a title click loads level1, or the picker once level1 has saved stars, and that a
 * picker entry shows its stars, highlights and loads its level.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TitleClickLoadsLevel1OrThePickerOnceLevel1HasStars()
	{
		var play = new Play("title");
		play.mouse = new Vector3(600, 300, 0);
		play.Frames(1);
		Assert.True(Play.At("title cursor").x > 3);
		play.Frames(1, "mouse0");
		Assert.True(Play.Get("player"));

		play = new Play("title", savedStars: 2);
		play.Frames(1, "mouse0");
		Assert.True(Play.Get("level1 entry"));
	}
}

public class LevelSelectTests
{
	[Fact]
	public void EntryShowsCappedStarsHighlightsUnderTheCursorAndLoadsItsLevel()
	{
		var play = new Play("levelPicker", savedStars: 5);
		play.Frames(2);
		Assert.All(Play.Get<LevelLoaderClickable>("level1 entry").starRenderers, r => Assert.True(r.enabled));
		Renderer look = Play.Get<Renderer>("level1 entry");
		// The default mouse at (400,300) is over the entry, so 0.9 is the highlighted blue and 0.8
		// the plain one.
		Assert.Equal(0.9f, look.material.color.b, 3);
		play.mouse = new Vector3(50, 50, 0);
		play.Frames(2);
		Assert.Equal(0.8f, look.material.color.b, 3);
		play.mouse = new Vector3(400, 300, 0);
		play.Frames(2);
		play.Frames(1, "mouse0");
		Assert.True(Play.Get("player"));
	}
}
