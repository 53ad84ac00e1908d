using System.Linq;
using UnityEngine;
using Xunit;

// A story replayed from the scenario catalogue (Other > 図鑑 > シナリオ図鑑) for a quest the player
// has cleared: its lines and speakers, taps, the log, skip; and the online room joined from the
// home's multiplayer button on the Photon stand-in, and left.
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

	// Home's multiplayer button, then the multi top's join button: a room on the stand-in.
	static Scene Room(string name)
	{
		Scene scene = Home(name);
		Step(640, 300, 90);
		Step(700, 370, 30);
		Assert.True(PhotonNetwork.inRoom, Jobs.ScreenText());
		return scene;
	}

	[Fact]
	public void Joining_a_room_waits_in_it_alone_and_leaving_returns_home()
	{
		using (Scene scene = Room("online"))
		{
			Assert.Equal(1, PhotonNetwork.room.playerCount);
			Assert.Equal(1, GSYS.get_join_player_cnt());
			Assert.Equal(0, GSYS.chk_game_status());
			Assert.True(Jobs.Shows("バトル開始待ち..."), Jobs.ScreenText());

			Step(40, 620, 60);		// back
			Assert.False(PhotonNetwork.inRoom);
			Assert.Equal(0, GSYS.get_join_player_cnt());
			Assert.Equal(403, scene.game.gameLibWork.gamPha);
			Assert.False(Jobs.Shows("バトル開始待ち..."), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void The_rooms_start_property_is_read_back_and_starts_the_battle()
	{
		using (Scene scene = Room("online-start"))
		{
			PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "start", 1 } });
			Host.Frames(2);
			Assert.Equal(1, GSYS.chk_game_status());
			Assert.True(Jobs.Shows("バトル開始"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}
}
