using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The girl menu's 固有魔法強化: the base (the girls at their own magic's top level greyed), the
// materials, their coins charged through the server, the base's own magic a level up a material.
[Collection("engine")]
public class GirlComposeTests
{
	static void Tap(int x, int y, int frames)
	{
		Host.Tap(x, y);
		Host.Frames(frames);
	}

	// The home of a player holding アカネ, ミズキ twice and ヒカリ (her own magic at its top, Lv.10)
	// and these coins, in the save and on the server; then the girl menu's 固有魔法強化.
	static Scene ComposeMenu(string name, int coins, int serverCoins)
	{
		Scene scene = Jobs.Home(name);
		gameSystem g = scene.game;
		foreach (int id in new[] { 102, 102, 104 }) g._workUser.MagicGirlAdd(id, 0, DateTime.Now);
		g._workUser.NativeMagicLevelUp(3, 9);
		g._workUser.SetMedal(coins);
		scene.server.Player.money = serverCoins;
		gameSystem.CServerBridge.Save(false);
		Tap(1042, 614, 200);
		Tap(546, 221, 120);
		Tap(380, 60, 90);
		Tap(1010, 380, 60);
		return scene;
	}

	[Fact]
	public void Compose_raises_the_bases_own_magic_a_level_a_material_and_the_materials_and_coins_go()
	{
		using (Scene scene = ComposeMenu("girl-compose", 1000, 1000))
		{
			Tap(594, 430, 30);	// ヒカリ, at her top: greyed, not picked
			Assert.True(Jobs.Shows("固有魔法強化") && !Jobs.Shows("素材選択"), Jobs.ScreenText());
			Tap(210, 430, 30);
			Tap(295, 190, 10);
			Tap(367, 190, 10);
			Assert.True(Jobs.Shows("1,000") && Jobs.Shows("Lv3"), Jobs.ScreenText());
			Tap(546, 55, 30);
			Assert.True(Jobs.Shows("金貨が 1000 必要です"), Jobs.ScreenText());
			Tap(676, 221, 100);
			Assert.True(Jobs.Shows("魔法少女が強くなりました"), Jobs.ScreenText());

			gameSystem g = scene.game;
			Assert.Equal(new[] { (101, 3), (104, 10) }, g._workUser.magicGirlList.Select(x => (x.id, x.magicLv)));
			Assert.Equal((0, 0), (g._workUser.Medal, scene.server.Player.money));
			Assert.Equal(new[] { 101, 104 }, scene.server.Player.girls.Select(x => x.id));
			Tap(48, 148, 30);
			Tap(1002, 555, 30);
			Tap(30, 610, 60);
			Tap(560, 400, 60);
			Tap(210, 430, 60);
			Assert.True(Jobs.Shows("固有魔法  フレイムショット Lv.3"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A_compose_for_more_coins_than_held_is_refused_by_the_game_and_by_the_server()
	{
		using (Scene scene = ComposeMenu("girl-compose-poor", 1000, 999))
		{
			gameSystem g = scene.game;
			Tap(210, 430, 30);
			Tap(295, 190, 10);
			Tap(439, 190, 10);	// ミズキ and ヒカリ: 1500 coins
			Assert.True(Jobs.Shows(Msg.MSG.COMPOSE_NOT_ENOUGH_MEDAL), Jobs.ScreenText());
			Tap(546, 55, 30);
			Assert.False(Jobs.Shows("本当に強化しますか？"));
			Tap(439, 190, 10);	// both ミズキ: 1000, which the save holds and the server's 999 doesn't
			Tap(367, 190, 10);
			Tap(546, 55, 30);
			Tap(676, 221, 100);
			Assert.Equal(new[] { (101, 1), (102, 1), (102, 1), (104, 10) }, g._workUser.magicGirlList.Select(x => (x.id, x.magicLv)));
			Assert.Equal((1000, 999), (g._workUser.Medal, scene.server.Player.money));
			Assert.Equal(4, scene.server.Player.girls.Count);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void The_forced_tutorial_of_a_player_who_has_not_seen_it_moves_from_the_list_to_the_compose()
	{
		using (Scene scene = Jobs.Home("girl-compose-tuto"))
		{
			scene.game._workUser.clearFlg &= ~gameSystem.GameClearFlg.TUTO_MENU_GIRL_COMPOSE;
			Tap(1042, 614, 200);
			Tap(546, 221, 120);
			Tap(380, 60, 90);
			Tap(560, 400, 60);
			Assert.True(Jobs.TapText("確認"), Jobs.ScreenText());	// the prompt's button, where the listing prints it
			Host.Frames(30);
			Assert.False(GSYS.error_window.IsActive(), Jobs.ScreenText());
			Assert.True(Jobs.Shows("固有魔法強化") && Jobs.Shows("固有魔法Lv.1"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}
}
