using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A story replayed from the scenario catalogue (Other > 図鑑 > シナリオ図鑑) for a quest the player
// has cleared: its lines and speakers, taps, the log, skip; and online, from the home's
// multiplayer button, joins (at random, by password) that find no room on the Photon stand-in.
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

	const float TextX = 568, TextY = 300, SkipX = 1060, SkipY = 595, LogX = 1060, LogY = 565;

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

	const string Notice = "何らかの問題により、接続が解除されました";

	// The notice's OK, where the listing places it.
	static void CloseNotice()
	{
		string ok = Host.Screen().First(l => l.StartsWith("BtnOK ("));
		string[] xy = ok.Substring(ok.IndexOf('(') + 1, ok.IndexOf(')') - ok.IndexOf('(') - 1).Split(',');
		Step(float.Parse(xy[0]), float.Parse(xy[1]), 60);
	}

	[Fact]
	public void A_join_at_random_that_finds_no_room_gets_the_games_notice_and_goes_home()
	{
		using (Scene scene = Multi("online-none"))
		{
			Step(700, 370, 30);		// 来た: a room at random
			Assert.False(PhotonNetwork.inRoom);
			Assert.True(Jobs.Shows(Notice), Jobs.ScreenText());
			Assert.Equal(403, scene.game.gameLibWork.gamPha);

			CloseNotice();
			Assert.False(Jobs.Shows(Notice), Jobs.ScreenText());
			Assert.Equal(0, GSYS.get_join_player_cnt());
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
			Assert.True(Jobs.Shows(Notice), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}
}
