using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Reflection;
using UnityEngine;
using Xunit;

// A story replayed from the scenario catalogue (Other > 図鑑 > シナリオ図鑑) for a quest the player
// has cleared: its lines and speakers, taps, the log, skip; and online, from the home's
// multiplayer button, joins (at random, by password) that find no room on the Photon stand-in, one
// that finds a room a test made, and a room recruited by the player, its battle and its result.
[Collection("engine")]
public class JobEventOnlineTests
{
	static Scene Home(string name)
	{
		Scene scene = Jobs.Home(name);
		Jobs.PastNotices();
		return scene;
	}

	static void Step(float x, float y, int frames) { Host.Tap(x, y); Host.Frames(frames); }

	// Home past quest 1011 (whose startScriptId is m1-1), at its row in the scenario catalogue,
	// then its "バトル前" story.
	static Scene Story(string name)
	{
		Scene scene = Home(name);
		scene.game._workUser.QuestClear(1011);
		Step(865, 60, 90);		// bottom bar: その他
		Step(790, 510, 60);		// 図鑑
		Assert.True(Jobs.TapText("シナリオ図鑑"), Jobs.ScreenText());
		Host.Frames(60);
		Assert.True(Jobs.TapText("はじまりの森"), Jobs.ScreenText());
		Host.Frames(60);
		Assert.True(Jobs.Shows("スライムの群れ"), Jobs.ScreenText());
		Assert.True(Jobs.TapText("バトル前"), Jobs.ScreenText());
		Host.Frames(60);
		Assert.True(Jobs.Shows("ナレーション") && Jobs.Shows("はじまりの森。") && Jobs.Shows("木々の間から、魔物の気配がする。"), Jobs.ScreenText());
		Assert.DoesNotContain(Host.Screen(), l => l.StartsWith("fill #000000") && l.EndsWith("(0, 640)"));	// faded in, nothing over the story
		Assert.False(Jobs.Shows("シナリオ図鑑") || Jobs.Shows("スライムの群れ"), Jobs.ScreenText());
		return scene;
	}

	const float TextX = 568, TextY = 300, SkipX = 1060, SkipY = 595, LogX = 927, LogY = 605;	// the log button's middle, beside スキップ

	[Fact]
	public void A_story_shows_its_lines_and_speakers_keeps_a_log_and_ends_back_at_the_catalogue()
	{
		using (Scene scene = Story("event"))
		{
			Step(TextX, TextY, 60);
			Assert.True(Jobs.Shows("あかね") && Jobs.Shows("スライムがたくさんいるみたい。"), Jobs.ScreenText());

			Step(LogX, LogY, 30);
			Assert.True(Jobs.Shows("ログを隠す") && Jobs.Shows("はじまりの森。木々の間から、魔物の気配がする。") && Jobs.Shows("ここがはじまりの森……。スライムがたくさんいるみたい。"), Jobs.ScreenText());
			Step(LogX, LogY, 30);
			Assert.True(Jobs.Shows("ログを表示") && Jobs.Shows("スライムがたくさんいるみたい。"), Jobs.ScreenText());

			Step(TextX, TextY, 60);
			Assert.True(Jobs.Shows("少女は杖を握りしめた。") && Jobs.Shows("ナレーション"), Jobs.ScreenText());
			Step(TextX, TextY, 60);
			Assert.True(Jobs.Shows("森のみんなを守らなきゃ。"), Jobs.ScreenText());
			Step(TextX, TextY, 90);
			Assert.False(Jobs.Shows("スキップ"), Jobs.ScreenText());
			Assert.True(Jobs.Shows("スライムの群れ") && Jobs.Shows("バトル前"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	// The log's list as StartLogList makes it (944 x 392 from y 64, a line 96 high) with five lines:
	// at its end the fifth line stands whole inside the window.
	[Fact]
	public void The_story_logs_list_scrolls_far_enough_to_show_its_last_line_whole()
	{
		using (Scene scene = Jobs.Title("log-list"))
		{
			gameSystem.CScrollList log = new gameSystem.CScrollList();
			int lastY = int.MinValue;
			log.Init(96, 64, 944, 392, 944, 96, 5, 10, (i, x, y, select) => { if (i == 4) lastY = y; }, true);
			log.Draw();
			Assert.InRange(lastY, 64, 64 + 392 - 96);
		}
	}

	[Fact]
	public void Skip_answered_no_keeps_the_story_going()
	{
		using (Scene scene = Story("event-no"))
		{
			Step(SkipX, SkipY, 30);
			Assert.True(Jobs.Shows("スキップします") && Jobs.Shows("よろしいですか？"), Jobs.ScreenText());
			Assert.True(Jobs.TapText("いいえ"));
			Host.Frames(30);
			Assert.False(Jobs.Shows("スキップします"), Jobs.ScreenText());
			Assert.True(Jobs.Shows("木々の間から、魔物の気配がする。"), Jobs.ScreenText());
			Step(TextX, TextY, 60);
			Assert.True(Jobs.Shows("スライムがたくさんいるみたい。"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Skip_answered_yes_ends_the_story_at_once()
	{
		using (Scene scene = Story("event-yes"))
		{
			Step(SkipX, SkipY, 30);
			Assert.True(Jobs.TapText("はい"));
			Host.Frames(90);
			Assert.False(Jobs.Shows("木々の間から、魔物の気配がする。") || Jobs.Shows("スキップ"), Jobs.ScreenText());
			Assert.True(Jobs.Shows("スライムの群れ") && Jobs.Shows("バトル前"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	// Home's multiplayer button: the multi top.
	static Scene Multi(string name)
	{
		Scene scene = Home(name);
		Step(640, 300, 90);
		return scene;
	}

	// The game's own error line, and a tap that closes it.
	static void ErrorShownAndClosed(string message)
	{
		Assert.True(Jobs.Shows(message), Jobs.ScreenText());
		Step(568, 320, 60);
		Assert.False(Jobs.Shows(message), Jobs.ScreenText());
	}

	[Fact]
	public void A_join_at_random_that_finds_no_room_says_nobody_is_recruiting_and_goes_home()
	{
		using (Scene scene = Multi("online-none"))
		{
			Step(832, 370, 30);		// 合言葉, no password set
			Assert.True(Jobs.TapText("はい"), Jobs.ScreenText());
			Host.Frames(30);
			Assert.False(PhotonNetwork.inRoom);
			ErrorShownAndClosed("募集しているユーザーがいません");
			Host.Frames(60);
			Assert.Equal(0, GSYS.get_join_player_cnt());
			Assert.True(Jobs.Shows("残存魔力") && !Jobs.Shows("バトル開始待ち..."), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void The_password_dialog_is_drawn_about_its_buttons_and_joins_the_typed_room_once()
	{
		using (Scene scene = Multi("online-password"))
		{
			Step(832, 370, 30);		// 合言葉
			string[] screen = Host.Screen();
			int top = Array.FindIndex(screen, l => l.StartsWith("fill #0000007f")), title = Array.FindIndex(screen, l => l.Contains("パスワードを入力して下さい"));
			int[] frame = screen.Skip(top + 1).Take(title - top - 1).Select(l => int.Parse(l.Split('(', ',')[1])).ToArray();
			foreach (string button in new[] { "いいえ", "はい" })
			{
				int x = int.Parse(screen.First(l => l.Contains("text=\"" + button + "\"")).Split('(', ',')[1]);
				Assert.InRange(x, frame.Min(), frame.Max());
			}

			Step(490, 355, 2);		// パスワードを設定する
			Host.Tap(600, 285);		// the field
			for (int i = 0; i < 4; i++) Host.Key(KeyCode.Backspace);
			Host.Type("1234");
			Host.Frames(10);
			Assert.True(Jobs.TapText("はい"), Jobs.ScreenText());
			Host.Frames(30);
			Assert.Equal("1234", GSYS.join_room_name);
			Assert.False(PhotonNetwork.inRoom);
			ErrorShownAndClosed("参加に失敗しました");
			Assert.Empty(Host.Errors);
		}
	}

	// Another program (the start, on its own copy of run/past-opening) recruits with the password
	// 1234 as run/online.txt does and waits until みどり has joined; this one, as みどり, joins with
	// 合言葉 1234: the room it enters is that one, and both waits hold both players.
	[Fact]
	public void A_join_with_the_password_enters_the_room_another_program_recruited_with_it_and_both_waits_fill()
	{
		using (Scene scene = Multi("online-pass"))
		{
			string host = Jobs.NewSave("online-pass-host"), input = host + ".txt";
			Directory.CreateDirectory(Path.Combine(host, "server"));
			File.Copy(Path.Combine(Jobs.Root(), "run", "past-opening", "user.json"), Path.Combine(host, "user.json"));
			File.WriteAllText(Path.Combine(host, "server", "player.json"), File.ReadAllText(Path.Combine(Jobs.Root(), "run", "past-opening", "server", "player.json")).Replace("100001", "100002"));
			File.WriteAllLines(input, File.ReadLines(Path.Combine(Jobs.Root(), "run", "online.txt")).TakeWhile(l => !l.StartsWith("# the wait, until")).Concat(new[] { "wait 30000 みどり", "screen", "wait 3000" }));
			var start = new ProcessStartInfo("dotnet", $"\"{typeof(Scene).Assembly.Location}\" --data \"{host}\" --rooms \"{PhotonNetwork.roomsFolder}\" --input \"{input}\"") { RedirectStandardOutput = true, WorkingDirectory = Jobs.Root() };
			using (Process other = Process.Start(start))
			{
				var output = other.StandardOutput.ReadToEndAsync();
				for (int i = 0; i < 600 && !(Directory.Exists(PhotonNetwork.roomsFolder) && Directory.GetFiles(PhotonNetwork.roomsFolder, "*.room").Any(f => File.ReadAllText(f).Contains("\"pass\":\"1234\""))); i++) Thread.Sleep(100);
				scene.game._workUser.name = "みどり";
				Step(832, 370, 30);		// 合言葉
				Step(490, 355, 2);		// パスワードを設定する
				Host.Tap(600, 285);
				for (int i = 0; i < 4; i++) Host.Key(KeyCode.Backspace);
				Host.Type("1234");
				Host.Frames(10);
				Assert.True(Jobs.TapText("はい"), Jobs.ScreenText());
				Host.Frames(60);
				Assert.True(PhotonNetwork.inRoom && !PhotonNetwork.isMasterClient);
				Assert.Equal("100002", PhotonNetwork.room.name);
				Assert.Equal(new[] { 1, 1 }, new[] { GSYS.get_chr_join(0), GSYS.get_chr_join(1) });
				Assert.True(Jobs.Shows("？？？？") && Jobs.Shows("みどり"), Jobs.ScreenText());
				bool ended = other.WaitForExit(60000);
				if (!ended) other.Kill();
				Assert.True(ended);
				string hostScreen = output.Result.Substring(output.Result.LastIndexOf("--- screen"));
				Assert.Contains("text=\"みどり\"", hostScreen);
				Assert.Contains("text=\"？？？？\"", hostScreen);
			}
			Assert.Empty(Host.Errors.Where(e => e.Contains("Exception")));
		}
	}

	[Fact]
	public void A_room_recruited_with_a_password_runs_its_battle_and_the_server_gets_the_result_with_the_rooms_id()
	{
		using (Scene scene = Multi("online-host"))
		{
			if (GameObject.Find("CameraSS2D") == null) new GameObject("View").transform.SetParent(new GameObject("CameraSS2D").transform, false);
			gameSystem g = scene.game;
			Step(700, 370, 60);		// 募集する: the worlds for many
			Assert.True(Jobs.TapText("みんなの森"), Jobs.ScreenText());
			Host.Frames(120);
			Step(720, 480, 120);	// the stage みんなの森の入口
			Step(720, 480, 120);	// the quest スライムの群れ
			Step(1020, 500, 30);	// 募集条件 設定
			Step(495, 363, 2);		// パスワード 設定する
			Host.Tap(600, 275);
			for (int i = 0; i < 4; i++) Host.Key(KeyCode.Backspace);
			Host.Type("1234");
			Host.Frames(10);
			Assert.True(Jobs.TapText("募集開始（条件あり）"), Jobs.ScreenText());
			Host.Frames(30);
			Assert.True(PhotonNetwork.isMasterClient);
			Assert.Equal("100001", PhotonNetwork.room.name);	// the player's own id, known from the login
			Assert.Equal("1234", PhotonNetwork.room.customProperties["pass"]);

			int stamina = g._workUser.stamina;
			Assert.True(Jobs.TapText("クエストに行く"), Jobs.ScreenText());
			for (int i = 0; i < 600 && g.gameLibWork.gamPha != 408; i++) Host.Frame();
			Assert.Equal(stamina - gameSystem.PARAM_QUEST[1011].stamina, g._workUser.stamina);
			Assert.Equal(g._workUser.stamina, scene.server.Player.action_pt);
			var btl = (gameSystem.CBattle)typeof(gameSystem.CBtlBase).GetField("mBattle", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
			Assert.True(btl.IsOnline);
			Assert.Equal(1011, btl.Quest.paramQuest.id);
			for (int i = 0; i < 1500 && g.gameLibWork.gamPha == 408; i++) { Step(648, 70, 5); Step(528, 70, 5); }
			for (int i = 0; i < 600 && g.gameLibWork.gamPha != 410; i++) Host.Frame();
			Assert.Equal(int.Parse(GSYS.photon_my_id), scene.server.Player.room_id);
			Assert.Equal(GSYS.photon_my_id, GSYS.get_online_mids());	// the room's members, as the result sent them
			Host.Frames(300);
			Assert.True(Jobs.Shows("バトルリザルト"), Jobs.ScreenText());
			Assert.All(Host.Errors, e => Assert.StartsWith("Error =", e));
		}
	}
}
