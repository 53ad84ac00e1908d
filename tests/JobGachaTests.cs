using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The gacha: from home's bottom bar to the gacha list, a draw paid with the stones the save holds,
// the draw's show and the result list, and what lands in the player's lists.
[Collection("engine")]
public class JobGachaTests
{
	// Home with the given stones in the player's work data (as a save holds them) and the server's
	// free stones, past the home's notices, then the bottom bar's gacha button.
	static Scene Gacha(string name, int stones, int serverStones)
	{
		Scene scene = Jobs.Home(name);
		Jobs.PastNotices();
		scene.game._workUser.magicStone = stones;
		scene.server.Player.wallet_free = serverStones;
		Host.Tap(627, 50);
		Host.Frames(200);
		return scene;
	}

	[Fact]
	public void A_single_draw_shows_the_girl_puts_her_in_the_list_and_takes_the_stones()
	{
		using (Scene scene = Gacha("gacha", 60, 60))
		{
			gameSystem g = scene.game;
			int girls = g._workUser.MagicGirlCnt;
			Assert.True(Jobs.Shows("ガチャ選択") && Jobs.Shows("60") && Jobs.Shows("5") && Jobs.Shows("50"), Jobs.ScreenText());

			Host.Tap(674, 110);		// the single draw's button
			Host.Frames(40);
			Assert.True(Jobs.Shows("ガチャを引きますか？"), Jobs.ScreenText());
			Jobs.TapText("引く");
			Host.Frames(200);
			gameSystem.ParamGacyaResult got = Assert.Single(GSYS.cgi_gacha_result);
			Assert.Equal(1, got.mode);
			string girl = gameSystem.PARAM_MAGICGIRL[got.id].name;
			Assert.True(Jobs.Shows(girl), Jobs.ScreenText());

			Jobs.TapText("全スキップ");
			Host.Frames(60);
			Assert.True(Jobs.Shows("ガチャ結果") && Jobs.Shows(girl), Jobs.ScreenText());
			Assert.Equal(girls + 1, g._workUser.MagicGirlCnt);
			Assert.Equal(got.id, g._workUser.MagicGirlId(girls));
			Assert.Equal(55, g._workUser.magicStone);

			Host.Tap(50, 600);		// back
			Host.Frames(200);
			Assert.True(Jobs.Shows("ガチャ選択") && Jobs.Shows("55"), Jobs.ScreenText());
			g.user_local_load();
			Assert.Equal(girls + 1, g._workUser.MagicGirlCnt);
			Assert.Empty(Host.Errors);
		}
	}

	// After a single draw, so the ten draws' result builds the movie camera the first result destroyed.
	[Fact]
	public void Ten_draws_of_the_magic_gacha_after_a_single_draw_put_ten_spells_in_the_magic_list()
	{
		using (Scene scene = Gacha("gacha10", 55, 55))
		{
			gameSystem g = scene.game;
			Host.Tap(674, 110);
			Host.Frames(40);
			Jobs.TapText("引く");
			Host.Frames(200);
			Jobs.TapText("全スキップ");
			Host.Frames(60);
			Host.Tap(50, 600);
			Host.Frames(200);
			int magics = g._workUser.MagicCnt;
			Host.Tap(1100, 310);	// the list's right arrow: the magic gacha
			Host.Frames(60);
			Host.Tap(940, 110);		// the ten draws' button
			Host.Frames(40);
			Jobs.TapText("引く");
			Host.Frames(300);
			Assert.Equal(10, GSYS.cgi_gacha_result.Count(r => r.mode == 2));
			Assert.True(Jobs.Shows("ガチャ結果") && Jobs.Shows(GSYS.cgi_gacha_result[0].name), Jobs.ScreenText());
			Assert.Equal(magics + 10, g._workUser.MagicCnt);
			Assert.Equal(0, g._workUser.magicStone);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A_draw_the_server_refuses_for_short_stones_gives_nothing_and_takes_nothing()
	{
		using (Scene scene = Gacha("gacha-server-poor", 60, 4))
		{
			gameSystem g = scene.game;
			int girls = g._workUser.MagicGirlCnt;
			GSYS.cgi_gacha_result.Clear();
			Host.Tap(674, 110);
			Host.Frames(40);
			Assert.True(Jobs.Shows("（消費 無償魔石：4, 有償魔石：1）"), Jobs.ScreenText());
			Jobs.TapText("引く");
			Host.Frames(200);
			Assert.True(Jobs.Shows("ガチャ選択") && Jobs.Shows("60") && !Jobs.Shows("ガチャ結果"), Jobs.ScreenText());
			Assert.Empty(GSYS.cgi_gacha_result);
			Assert.Equal(girls, g._workUser.MagicGirlCnt);
			Assert.Equal(60, g._workUser.magicStone);
			Assert.Equal(4, scene.server.Player.wallet_free);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A_draw_the_stones_do_not_cover_is_refused()
	{
		using (Scene scene = Gacha("gacha0", 4, 4))
		{
			gameSystem g = scene.game;
			int girls = g._workUser.MagicGirlCnt;
			GSYS.cgi_gacha_result.Clear();
			Host.Tap(674, 110);
			Host.Frames(40);
			Assert.True(Jobs.Shows("魔石が不足しています。") && Jobs.Shows("魔石：4"), Jobs.ScreenText());
			Jobs.TapText("キャンセル");
			Host.Frames(40);
			Assert.False(Jobs.Shows("魔石が不足しています。"));
			Assert.Empty(GSYS.cgi_gacha_result);
			Assert.Equal(girls, g._workUser.MagicGirlCnt);
			Assert.Equal(4, g._workUser.magicStone);
			Assert.Empty(Host.Errors);
		}
	}

	// Event gacha points (event 1) and event points (slot 1) from the present box, then the event gacha
	// (GacyaParam 4: event 1, 5 points a draw): a single draw takes 5 in the save and on the server;
	// the ten draws (50) are refused with the game's own message and draw nothing.
	[Fact]
	public void Event_points_from_presents_pay_the_event_gacha_in_the_save_and_on_the_server()
	{
		using (Scene scene = Jobs.Home("gacha-event"))
		{
			gameSystem g = scene.game;
			Jobs.PastNotices();
			scene.server.Player.presents.Add(new GameServerPlayer.Present { id = 901, type = 14, unit_id = 1, num = 10, send_date = DateTime.Now, message = "イベントガチャポイント" });
			scene.server.Player.presents.Add(new GameServerPlayer.Present { id = 902, type = 8, unit_id = 1, num = 100, send_date = DateTime.Now, message = "イベントポイント" });
			Host.Tap(874, 340);		// the present box
			Host.Frames(90);
			Jobs.TapText("イベントガチャポイント");
			Host.Frames(60);
			Jobs.TapText("イベントポイント");
			Host.Frames(60);
			g.user_local_load();
			Assert.Equal((10, 100), (g._workUser.evGacyaPtArray[0], g._workUser.eventPointArray[0]));
			Assert.Equal(10, scene.server.Player.ev_gacha_pt[1]);

			Host.Tap(30, 610);		// back home, then the gacha list's third gacha
			Host.Frames(120);
			Host.Tap(627, 50);
			Host.Frames(200);
			Host.Tap(1100, 310);
			Host.Frames(60);
			Host.Tap(1100, 310);
			Host.Frames(60);
			Host.Tap(674, 110);		// the single draw
			Host.Frames(40);
			Assert.True(Jobs.Shows("（消費 イベントポイント：5）"), Jobs.ScreenText());
			Jobs.TapText("引く");
			Host.Frames(300);
			Assert.Equal(2, Assert.Single(GSYS.cgi_gacha_result).mode);
			g.user_local_load();
			Assert.Equal(5, g._workUser.evGacyaPtArray[0]);
			Assert.Equal(5, scene.server.Player.ev_gacha_pt[1]);

			Jobs.TapText("全スキップ");
			Host.Frames(60);
			Host.Tap(50, 600);		// back: the list's first gacha again
			Host.Frames(200);
			Host.Tap(1100, 310);
			Host.Frames(60);
			Host.Tap(1100, 310);
			Host.Frames(60);
			int magics = g._workUser.MagicCnt;
			Host.Tap(940, 110);		// the ten draws
			Host.Frames(40);
			Assert.True(Jobs.Shows("イベントポイントが不足しています。") && Jobs.Shows("イベントポイント：5"), Jobs.ScreenText());
			Jobs.TapText("キャンセル");
			Host.Frames(40);
			Assert.Equal((magics, 5, 5), (g._workUser.MagicCnt, g._workUser.evGacyaPtArray[0], scene.server.Player.ev_gacha_pt[1]));
			Assert.Empty(Host.Errors);
		}
	}
}
