/*
 * Checks that a first boot reaches the title with its CSV data downloaded, and how a download of a
 * file the server lacks plays out through its error dialogs.
 */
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
			// After 30 frames the scene's game must be registered and in phase 2; the 2400 frames
			// after that give the downloads time to finish.
			Host.Frames(30);
			Assert.Same(scene.game, Renvitor.Wk.game_system);
			Assert.Equal(2, scene.game.gameLibWork.gamPha);
			Host.Frames(2400);
			Assert.True(System.Array.Exists(Host.Screen(), l => l.Contains("text=\"TITLE\"")), string.Join("\n", Host.Screen()) + " pha=" + scene.game.gameLibWork.gamPha);
			Assert.True(File.Exists(Path.Combine(save, "QuestParam.csv")));
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A_file_the_server_cannot_send_is_asked_for_again_after_each_error_and_given_up_after_its_retries()
	{
		using (Scene scene = Jobs.Title("start-missing"))
		{
			string url = GSYS.base_download_csv_urlw + "NoSuchParam.csv";
			GSYS.gsys_download_ctrl_req(url, Path.Combine(Jobs.NewSave("start-missing-file"), "NoSuchParam.csv"), 0);
			int errors = 0;
			// Each pass waits for an error dialog and counts a tapped OK. The 80 passes bound the
			// loop if the check never returns -2.
			for (int i = 0; i < 80 && GSYS.gsys_download_exec_chk(url) != -2; i++)
			{
				Host.Frames(60);
				if (Jobs.TapText("OK")) errors++;
				Host.Frames(2);
			}
			Assert.Equal(-2, GSYS.gsys_download_exec_chk(url));
			Assert.Equal(31, errors);
		}
	}
}
