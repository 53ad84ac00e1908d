using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The home screen past the opening: the first boot's notice, the day's login bonus, and the home's
// buttons into the other menus.
[Collection("engine")]
public class JobHomeTests
{
	// Taps the text's origin as the screen listing prints it.
	static void Tap(string text, int frames)
	{
		Match m = Host.Screen().Select(l => Regex.Match(l, @"\((-?\d+), (-?\d+)\) text=""" + Regex.Escape(text) + @"""")).FirstOrDefault(x => x.Success);
		Assert.True(m != null, "no \"" + text + "\" on the screen:\n" + Jobs.ScreenText());
		Host.Tap(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
		Host.Frames(frames);
	}

	static void Tap(int x, int y, int frames)
	{
		Host.Tap(x, y);
		Host.Frames(frames);
	}

	static int MenuType(gameSystem g)
	{
		object mw = typeof(gameSystem).GetField("_MW", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g);
		return (int)mw.GetType().GetField("type").GetValue(mw);
	}

	// The home's own buttons (memories, presents, notice, the two ways into the world) where they
	// come to rest.
	static bool HomeButtonsShown() => Host.Screen().Any(l => l.StartsWith("sys11 (864, 350)"));

	// Past the notice and today's bonus, at the home's base.
	static Scene HomeBase(string name)
	{
		Scene scene = Jobs.Home(name);
		Tap("閉じる", 200);
		Tap("確認", 120);
		return scene;
	}

	[Fact]
	public void The_first_login_of_the_day_shows_the_bonus_and_OK_puts_it_in_the_presents()
	{
		using (Scene scene = Jobs.Home("home-bonus"))
		{
			Assert.True(Jobs.Shows("閉じる"), Jobs.ScreenText());
			Tap("閉じる", 200);
			Assert.True(Jobs.Shows("魔石 1 個を") && Jobs.Shows("プレゼントしちゃいますっ！"), Jobs.ScreenText());
			Assert.True(new[] { "1", "2", "3", "4", "5" }.All(Jobs.Shows), Jobs.ScreenText());
			Tap("確認", 120);

			Assert.False(Jobs.Shows("確認"));
			Assert.True(HomeButtonsShown() && Jobs.Shows("残存魔力") && Jobs.Shows("ユーザー名"), Jobs.ScreenText());
			Assert.True(Host.Screen().Any(l => l.StartsWith("1 (875, 360)")), "present badge\n" + Jobs.ScreenText());
			GameServerPlayer.Present p = Assert.Single(scene.server.Player.presents);
			Assert.Equal((3, 1, "ログインボーナス"), (p.type, p.num, p.message));

			// The bonus of days 3 (item 3) and 4 (a girl gacha ticket) as presents too.
			scene.server.Player.presents.Add(new GameServerPlayer.Present { id = 901, type = 15, unit_id = 3, num = 1, send_date = DateTime.Now, message = "3日目" });
			scene.server.Player.presents.Add(new GameServerPlayer.Present { id = 902, type = 6, num = 1, send_date = DateTime.Now, message = "4日目" });
			scene.server.Player.presents.Add(new GameServerPlayer.Present { id = 903, type = 11, unit_id = 102, num = 1, send_date = DateTime.Now, message = "ミズキ" });

			Tap(874, 340, 90);		// the present box button
			Tap("ログインボーナス", 60);
			Tap("3日目", 60);
			Tap("4日目", 60);
			Tap("ミズキ", 60);
			Assert.True(Jobs.Shows("プレゼントはありません"), Jobs.ScreenText());
			scene.game.user_local_load();
			Assert.Equal((1, 1, 1), (scene.game._workUser.MagicStone, scene.game._workUser.girlGacyaTicket, scene.game._workUser.itemList[3].num));
			Assert.Equal(new[] { 1, 2 }, scene.game._workUser.girlGetList);	// the starter girl and the present's in the catalogue
			Assert.Empty(scene.server.Player.presents);
			Assert.True(scene.game._workUser.MagicGirlRemoveAt(1));		// ミズキ leaves, as a sale or a compose takes her
			// その他 > 図鑑 > 魔法少女: both collected; アカネ's detail opens without the held girl's lock button.
			Tap(40, 610, 60);
			Tap(866, 50, 120);
			Tap(792, 510, 90);
			Tap(700, 370, 90);
			Tap(210, 430, 60);
			Assert.True(Jobs.Shows("アカネ") && Host.Screen().Any(l => l.StartsWith("chr_0102 (296, 480)")) && !Jobs.Shows("ロック"), Jobs.ScreenText());
			// ミズキ, no longer held: her catalogue detail, from her master data at her first level.
			Tap(30, 610, 30);
			Tap(338, 430, 60);
			Assert.True(new[] { "ミズキ", "Lv.1 / 40  水属性", "HP 900", "MP 110", "MA 95", "MD 85" }.All(Jobs.Shows) && !Jobs.Shows("ロック"), Jobs.ScreenText());
			Assert.Contains(Host.Screen(), l => l.StartsWith("固有魔法 ") && l.Contains(" Lv.1 ("));
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Each_home_button_opens_its_menu()
	{
		using (Scene scene = HomeBase("home-buttons"))
		{
			// The bottom bar: girls, magic, gacha, shop, other; then the world, solo and multi.
			var buttons = new (int x, int y, int type, string shows)[] {
				(380, 60, 2, null), (500, 60, 3, null), (620, 60, 4, "ガチャ選択"), (740, 60, 5, "ショップ"), (860, 60, 6, null),
				(531, 543, 1, "はじまりの森"), (587, 313, 1, null),
			};
			foreach (var b in buttons)
			{
				Assert.True(HomeButtonsShown(), Jobs.ScreenText());
				Tap(b.x, b.y, 90);
				Assert.Equal(b.type, MenuType(scene.game));
				Assert.False(HomeButtonsShown(), Jobs.ScreenText());
				if (b.shows != null) Assert.True(Jobs.Shows(b.shows), Jobs.ScreenText());
				scene.game.GoHome(0, 0);
				Host.Frames(120);
				Assert.Equal(0, MenuType(scene.game));
			}
			// The home's own screens: the memories record and the notice, each back to the home.
			Tap(1009, 398, 90);
			Assert.True(Jobs.Shows("メモリーズ・レコード") && Jobs.Shows("思い出 1"), Jobs.ScreenText());
			Tap(30, 610, 120);
			Assert.True(HomeButtonsShown(), Jobs.ScreenText());
			Tap(982, 249, 90);
			Tap("閉じる", 120);
			Assert.True(HomeButtonsShown(), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Coming_home_on_a_new_day_shows_that_days_bonus()
	{
		using (Scene scene = HomeBase("home-newday"))
		{
			gameSystem.ms_LastLogInDate = DateTime.Now.AddDays(-1);
			scene.server.Player.last_login = DateTime.Now.AddDays(-1);
			Tap(531, 543, 90);		// into the world
			Tap(30, 610, 200);		// and back home
			Assert.True(Jobs.Shows("金貨 1000 枚を"), Jobs.ScreenText());
			Tap("確認", 120);
			Assert.True(HomeButtonsShown() && Host.Screen().Any(l => l.StartsWith("2 (875, 360)")), Jobs.ScreenText());
			Assert.Equal(2, scene.server.Player.presents.Count);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void The_home_shows_the_servers_banner_and_a_tap_on_it_goes_to_its_quest()
	{
		using (Scene scene = HomeBase("home-banner"))
		{
			Assert.Contains(Host.Screen(), l => l.EndsWith("/banner/quest_1011.png") && l.Contains("(886, 578)"));
			Tap(1000, 510, 300);		// the banner: quest スライムの群れ, world はじまりの森, stage 森の入口
			Assert.True(Jobs.Shows("森の入口") && Jobs.Shows("スライムの群れ") && Jobs.Shows("森の見張り"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A_failed_bonus_request_shows_the_error_and_offers_the_notice_again()
	{
		using (Scene scene = Jobs.Home("home-error"))
		{
			scene.server.Stop();
			Tap("閉じる", 30);
			Assert.True(Jobs.Shows("ログインボーナスの取得に失敗しました"), Jobs.ScreenText());
			Tap(568, 320, 10);
			Assert.False(Jobs.Shows("ログインボーナスの取得に失敗しました"));
			Assert.True(Jobs.Shows("閉じる"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}
}
