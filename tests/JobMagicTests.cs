using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The magic menu from the home's bottom button: the list, a magic's detail, and compose (a base
// magic gains the materials' exp and levels, the materials are used up, the coins are paid).
[Collection("engine")]
public class JobMagicTests
{
	// The home (its notice and login bonus taken) of a player holding four magics and coins, as a
	// save would hold them; the server stand-in holds the same coins. Then the magic menu's top.
	static Scene MagicTop(string name, int coins)
	{
		Scene scene = Jobs.Home(name);
		foreach (int id in new[] { 3001, 3002, 3003, 3004 }) scene.game._workUser.MagicAdd(id, 0, DateTime.Now);
		scene.game._workUser.SetMedal(coins);
		scene.game.user_local_save();
		scene.server.Player.money = coins;
		if (Jobs.Shows("閉じる")) { TapText("閉じる"); Host.Frames(200); }
		if (Jobs.Shows("確認")) { TapText("確認"); Host.Frames(120); }
		Tap(500, 60, 90);
		return scene;
	}

	static void Tap(float x, float y, int frames)
	{
		Host.Tap(x, y);
		Host.Frames(frames);
	}

	// Taps a string where the screen listing prints it (a button's label).
	static void TapText(string text)
	{
		string l = Host.Screen().First(s => s.Contains("text=\"" + text + "\""));
		string[] p = l.Substring(l.IndexOf('(') + 1, l.IndexOf(')') - l.IndexOf('(') - 1).Split(',');
		Tap(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), 30);
	}

	// Compose: the base ファイアボルト, the materials アイスニードル and ヒール picked.
	static void PickBaseAndMaterials()
	{
		Tap(672, 378, 30);
		Tap(214, 434, 30);
		Tap(287, 193, 10);
		Tap(359, 193, 10);
	}

	[Fact]
	public void The_list_shows_the_magics_a_tap_shows_its_detail_and_compose_levels_the_base_with_the_materials_for_coins()
	{
		using (Scene scene = MagicTop("magic", 1000))
		{
			Tap(864, 378, 60);
			Assert.True(Jobs.Shows("装備魔法一覧"), Jobs.ScreenText());
			Assert.True(new[] { "ファイアボルト", "アイスニードル", "ヒール", "まもりの護符" }.All(Jobs.Shows));
			Tap(214, 434, 30);
			Assert.True(Jobs.Shows("Lv.1 / 10") && Jobs.Shows("敵単体に火の魔法") && Jobs.Shows("HP+20") && Jobs.Shows("消費MP 15"), Jobs.ScreenText());
			Tap(836, 548, 30);
			Tap(60, 600, 60);

			PickBaseAndMaterials();
			// 100 + 150 exp (no attribute in common), 100 coins a material for an N base: Lv1 -> Lv3.
			Assert.True(Jobs.Shows("250") && Jobs.Shows("200") && Jobs.Shows("Lv3"), Jobs.ScreenText());
			TapText("融合");
			Assert.True(Jobs.Shows("金貨が 200 必要です"), Jobs.ScreenText());
			TapText("はい");
			Host.Frames(100);
			Assert.True(Jobs.Shows("魔法が強くなりました"), Jobs.ScreenText());
			TapText("魔法が強くなりました");
			TapText("確認");

			gameSystem.WorkUser u = scene.game._workUser;
			Assert.Equal(new[] { 3001, 3004 }, new[] { u.MagicId(0), u.MagicId(1) });
			Assert.Equal(2, u.MagicCnt);
			Assert.Equal(3, u.MagicLevel(0));
			Assert.Equal(250, u.MagicExp(0));
			Assert.Equal(800, u.Medal);
			Assert.Equal(800, scene.server.Player.money);
			Assert.True(Jobs.Shows("Lv.3/10") && Jobs.Shows("800"), Jobs.ScreenText());
			// The used-up materials leave nothing picked for the next compose.
			TapText("融合");
			Assert.False(Jobs.Shows("本当に融合しますか？"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Compose_is_refused_when_the_player_cannot_pay()
	{
		using (Scene scene = MagicTop("magic-poor", 150))
		{
			PickBaseAndMaterials();
			Assert.True(Jobs.Shows(Msg.MSG.COMPOSE_NOT_ENOUGH_MEDAL), Jobs.ScreenText());
			TapText("融合");
			Assert.False(Jobs.Shows("本当に融合しますか？"));
			Assert.Equal(4, scene.game._workUser.MagicCnt);
			Assert.Equal(150, scene.game._workUser.Medal);
		}
	}

	[Fact]
	public void Compose_is_refused_without_a_material()
	{
		using (Scene scene = MagicTop("magic-nomat", 1000))
		{
			Tap(672, 378, 30);
			Tap(214, 434, 30);
			TapText("融合");
			Assert.False(Jobs.Shows("本当に融合しますか？"));
			Assert.Equal(1, scene.game._workUser.MagicLevel(0));
			Assert.Equal(1000, scene.game._workUser.Medal);
		}
	}
}
