using System;
using Xunit;
using Xunit.Abstractions;

public class Scratch
{
	readonly ITestOutputHelper output;
	public Scratch (ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Explore ()
	{
		using var game = new Session ();
		game.Do ("seed 1\nclick HomeScene PlayTimeMode\nwait 2\nclick GameScene TutorialFinished\nclick Tutorial HideMe\nwait 6.5");
		for (int i = 0; i < 12; i++) { output.WriteLine(game.Look().Text); if (!game.Move()) game.Do("wait 0.5"); }
	}
}
