/*
 * Checks that the game template draws its start screen after two frames and nothing once a click
 * is played; tests run serially because Play.Show is static.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void GameTemplateShowsItsStartScreenUntilAClick()
	{
		Play play = new Play(typeof(GameTemplate));
		play.Frames(2);
		Assert.Equal(new[] { "gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1" }, Play.Show());

		play.Command("click");
		play.Frames(1);
		Assert.Empty(Play.Show());
	}
}
