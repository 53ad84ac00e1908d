using System.IO;
using UnityEngine;
using Xunit;

// The start (run/) joins the game as the program does: the scene, GSYS and gameSystem, the server stand-in.
[Collection("engine")]
public class StartTests
{
	[Fact]
	public void Boot_checks_the_version_downloads_the_data_and_reaches_the_title()
	{
		string save = Jobs.NewSave("start");
		Host.Log = null;
		using (Scene scene = new Scene(Jobs.Root(), save))
		{
			Host.Frames(30);
			Assert.Same(scene.game, Renvitor.Wk.game_system);
			Assert.Equal(2, scene.game.gameLibWork.gamPha);
			Host.Frames(2400);
			Assert.True(System.Array.Exists(Host.Screen(), l => l.Contains("text=\"TITLE\"")), string.Join("\n", Host.Screen()) + " pha=" + scene.game.gameLibWork.gamPha);
			Assert.True(File.Exists(Path.Combine(save, "QuestParam.csv")));
			Assert.Empty(Host.Errors);
		}
	}
}
