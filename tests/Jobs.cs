using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

// Boots the game as the start does (run/'s Scene) for the job tests: to the title, and to the home
// screen for a player who has already finished the opening (saved as the game saves its user).
static class Jobs
{
	// The project's folder: the one above this file's.
	public static string Root([CallerFilePath] string here = "") => Path.GetDirectoryName(Path.GetDirectoryName(here));

	public static string NewSave(string name)
	{
		string save = Path.Combine(Path.GetTempPath(), "game-test-" + name + "-" + Environment.ProcessId);
		if (Directory.Exists(save)) Directory.Delete(save, true);
		return save;
	}

	// again: on the save an earlier Title(name) left.
	public static Scene Title(string name, bool again = false)
	{
		Host.Log = null;
		string save = again ? Path.Combine(Path.GetTempPath(), "game-test-" + name + "-" + Environment.ProcessId) : NewSave(name);
		PhotonNetwork.roomsFolder = Path.Combine(save, "rooms");	// the Photon stand-in's rooms: this test's own
		Scene scene = new Scene(Root(), save);
		Host.Frames(2400);
		return scene;
	}

	// A player past the opening story and battle, with the starter girl, at the home screen.
	public static Scene Home(string name)
	{
		Scene scene = Title(name);
		gameSystem g = scene.game;
		g.user_local_load();
		g._workUser.clearFlg = (gameSystem.GameClearFlg)(-1);
		g.user_local_save();
		Host.Tap(568, 320);
		for (int i = 0; i < 600 && g.gameLibWork.gamPha != 403; i++) Host.Frame();
		Host.Frames(120);
		return scene;
	}

	// Taps the string the screen shows, just inside its origin; false when it isn't there.
	public static bool TapText(string text)
	{
		string l = Host.Screen().FirstOrDefault(x => x.Contains("text=\"" + text + "\""));
		if (l == null) return false;
		string[] xy = l.Substring(l.IndexOf('(') + 1, l.IndexOf(')') - l.IndexOf('(') - 1).Split(',');
		Host.Tap(float.Parse(xy[0]) + 4, float.Parse(xy[1]) - 4);
		return true;
	}

	// Past the home's notice page and the day's login bonus, to its buttons.
	public static void PastNotices()
	{
		for (int i = 0, idle = 0; i < 60 && idle < 5; i++) { idle = TapText("閉じる") || TapText("確認") ? 0 : idle + 1; Host.Frames(30); }
	}

	public static bool Shows(string text) => Host.Screen().Any(l => l.Contains("text=\"" + text + "\""));

	public static string ScreenText() => string.Join("\n", Host.Screen());
}
