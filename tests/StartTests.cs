using System.IO;
using UnityEngine;
using Xunit;

// The start (run/) joins the game as the program does: the scene, GSYS and gameSystem, the server stand-in.
[Collection("engine")]
public class StartTests
{
	static string Root()
	{
		string d = Directory.GetCurrentDirectory();
		while (!File.Exists(Path.Combine(d, "Game.csproj"))) d = Path.GetDirectoryName(d);
		return d;
	}

	[Fact]
	public void The_start_boots_the_game_into_its_boot_phase_without_errors()
	{
		string save = Path.Combine(Path.GetTempPath(), "game-start-test");
		if (Directory.Exists(save)) Directory.Delete(save, true);
		Host.Log = null;
		using (Scene scene = new Scene(Root(), save))
		{
			Host.Frames(30);
			Assert.Same(scene.game, Renvitor.Wk.game_system);
			Assert.Equal(2, Renvitor.Wk.GameMode);
			Assert.Equal(2, scene.game.gameLibWork.gamPha);
			Assert.Empty(Host.Errors);
		}
	}
}
