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
