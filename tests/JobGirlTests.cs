using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The magic-girl menu from the home's girl button: the list, a girl's detail, awakening, the sphere board and the party edit.
[Collection("engine")]
public class JobGirlTests
{
	// Taps what the screen listing prints under this name (or with this text) at its printed place.
	static void Tap(string name, int frames)
	{
		Match m = Host.Screen().Select(l => Regex.Match(l, @"^(.*) \((-?\d+), (-?\d+)\)")).FirstOrDefault(x => x.Success && x.Groups[1].Value == name);
		Assert.True(m != null, "no " + name + " on the screen:\n" + Jobs.ScreenText());
		Host.Tap(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value));
		Host.Frames(frames);
	}

	static void Tap(int x, int y, int frames)
	{
		Host.Tap(x, y);
		Host.Frames(frames);
	}

	static bool Shows(string line) => Host.Screen().Any(l => l.StartsWith(line));

	// The home past the notice and the day's bonus, then its girl button: the girl menu's four buttons.
	static Scene GirlMenu(string name, int level)
	{
		Scene scene = Jobs.Home(name);
		gameSystem.WorkMagicGirl girl = scene.game._workUser.magicGirlList[0];
		girl.level = level;
		scene.game._workUser.magicGirlList[0] = girl;
		scene.game._workUser.SetMedal(600);
		scene.game._workUser.SetExp(10);
		scene.server.Player.money = 600;
		scene.server.Player.growth_pt = 10;
		scene.server.Player.items[3] = 5;
		scene.server.Player.items[1] = 12;
		gameSystem.CServerBridge.Save(false);
		Tap(1042, 614, 200);
		Tap(546, 221, 120);
		Tap(380, 60, 90);
		return scene;
	}

	// The awakening panel of the first girl, from the menu's 覚醒 button.
	static void OpenAwake()
	{
		Tap(750, 400, 60);
		Assert.True(Jobs.Shows("覚醒できる少女"), Jobs.ScreenText());
		Tap(210, 430, 60);
	}

	[Fact]
	public void The_list_shows_the_girl_her_detail_her_stats_and_awakening_turns_her_into_her_awakened_form()
	{
		using (Scene scene = GirlMenu("girls-walk", 40))
		{
			gameSystem g = scene.game;
			Tap(560, 400, 60);
			Assert.True(Jobs.Shows("魔法少女一覧") && Shows("chr_0101 ") && Jobs.Shows("Lv.40"), Jobs.ScreenText());
			Tap(210, 430, 60);
			Assert.True(new[] { "アカネ", "Lv.40 / 40  火属性", "HP 820", "MP 120", "MA 110", "MD 70" }.All(Jobs.Shows), Jobs.ScreenText());
			Tap(30, 610, 30);
			Tap(30, 610, 60);

			OpenAwake();
			Assert.True(Jobs.Shows("レベル上限解放: 40 → 60") && Jobs.Shows("覚醒する"), Jobs.ScreenText());
			Tap("覚醒する", 200);
			Assert.Equal(201, g._workUser.MagicGirlId(0));
			Assert.Equal(101, g._workUser.magicGirlList[0].beforeId);
			Assert.True(Jobs.Shows("アカネ・覚醒") && Jobs.Shows("この少女は覚醒できません！"), Jobs.ScreenText());
			Assert.Equal(100, g._workUser.Medal);
			Assert.Equal((0, 2), (g._workUser.itemList[3].num, g._workUser.itemList[1].num));
			Assert.Equal((0, 2), (scene.server.Player.items[3], scene.server.Player.items[1]));
			Tap(30, 610, 60);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A_girl_below_her_top_level_is_not_awakened()
	{
		using (Scene scene = GirlMenu("girls-awake-refused", 1))
		{
			gameSystem g = scene.game;
			OpenAwake();
			Assert.True(Jobs.Shows("覚醒条件を満たしていません！"), Jobs.ScreenText());
			Tap("覚醒する", 200);
			Assert.Equal(101, g._workUser.MagicGirlId(0));
			Assert.Equal(600, g._workUser.Medal);
			Assert.Equal((5, 12), (scene.server.Player.items[3], scene.server.Player.items[1]));
			Tap(30, 610, 60);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Awakening_the_server_refuses_for_short_coins_leaves_her_as_she_was()
	{
		using (Scene scene = GirlMenu("girls-awake-poor", 40))
		{
			gameSystem g = scene.game;
			scene.server.Player.money = 499;
			OpenAwake();
			Tap("覚醒する", 200);
			Assert.Equal(101, g._workUser.MagicGirlId(0));
			Assert.Equal(600, g._workUser.Medal);
			Assert.True(Jobs.Shows("アカネ") && Jobs.Shows("レベル上限解放: 40 → 60") && !Jobs.Shows("アカネ・覚醒"), Jobs.ScreenText());
			Assert.Equal((499, 5, 12), (scene.server.Player.money, scene.server.Player.items[3], scene.server.Player.items[1]));
			Tap(30, 610, 60);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A_sphere_the_server_refuses_for_short_growth_points_is_not_taken()
	{
		using (Scene scene = GirlMenu("girls-sphere-poor", 1))
		{
			gameSystem g = scene.game;
			scene.server.Player.growth_pt = 0;
			Tap(560, 240, 60);
			Tap(210, 430, 120);
			Tap("Sphere_1", 10);
			Tap("BtnGet", 30);
			Tap("BtnOK", 60);
			gameSystem.WorkMagicGirl girl = g._workUser.magicGirlList[0];
			Assert.Equal((0, 1, 10), (girl.maAdd, girl.level, g._workUser.exp));
			Assert.Empty(girl.sphereList);
			Assert.True(Jobs.Shows("1／40") && Jobs.Shows("110") && !Jobs.Shows("はい"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Taking_a_sphere_spends_its_growth_points_and_raises_the_stat_it_names()
	{
		using (Scene scene = GirlMenu("girls-sphere", 1))
		{
			gameSystem g = scene.game;
			Tap(560, 240, 60);
			Tap(210, 430, 120);
			Assert.True(Jobs.Shows("クォーツを取得して魔法少女を育成しよう！") && Jobs.Shows("1／40") && Jobs.Shows("110"), Jobs.ScreenText());
			Tap("Sphere_1", 10);
			Assert.True(Jobs.Shows("ＭＡアップ 10") && Jobs.Shows("－1"), Jobs.ScreenText());
			Tap("BtnGet", 30);
			Tap("BtnOK", 60);
			gameSystem.WorkMagicGirl girl = g._workUser.magicGirlList[0];
			Assert.Equal((10, 2, 9), (girl.maAdd, girl.level, g._workUser.exp));
			Assert.Contains(1, girl.sphereList);
			Assert.True(Jobs.Shows("2／40") && Jobs.Shows("120") && Jobs.Shows("9"), Jobs.ScreenText());
			Tap("Sphere_1", 10);	// taken: not offered again
			Assert.True(Jobs.Shows(Msg.MSG.SPHERE_ERROR_ALREADY_TAKE), Jobs.ScreenText());
			Tap("BtnBack", 60);
			Assert.True(Jobs.Shows("Lv.2"), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	// パーティ編成 (the sixth button) with two girls more, as two draws bring them: a place's list greys the
	// party's other members; a party with no leader opens only her place; what is set is in the save and
	// sent to the server; リセット > はい empties the places after the leader.
	[Fact]
	public void Party_edit_fills_the_places_greys_the_partys_others_and_its_reset_keeps_the_leader()
	{
		using (Scene scene = Jobs.Home("girls-party"))
		{
			gameSystem g = scene.game;
			foreach (int id in new[] { 104, 103 }) g._workUser.MagicGirlAdd(id, 0, System.DateTime.Now);
			Tap(1042, 614, 200);
			Tap(546, 221, 120);
			Tap(380, 60, 90);
			Tap(990, 220, 60);
			Assert.True(Jobs.Shows("パーティ  1 / 5"), Jobs.ScreenText());
			Tap(280, 440, 60);		// the second place: アカネ (the leader) greyed, ヒカリ taken
			Tap(210, 430, 30);
			Tap(338, 430, 60);
			Tap(376, 440, 60);		// the third place: ヒカリ greyed now, ソヨカ taken
			Tap(338, 430, 30);
			Tap(466, 430, 60);
			Tap(1100, 336, 60);		// party 2, no leader: its second place opens nothing
			Tap(280, 440, 30);
			Assert.True(Jobs.Shows("パーティ  2 / 5"), Jobs.ScreenText());
			Tap(184, 440, 60);
			Tap(338, 430, 60);
			g.user_local_load();
			Assert.Equal(new[] { 1, 2, 3, 2, 0, 0 }, g._workUser.partyArray[0].member.Concat(g._workUser.partyArray[1].member));
			Assert.Contains("\"member\":[2,0,0]", scene.server.Player.save_data);
			Tap(30, 336, 60);
			Tap(500, 80, 30);
			Assert.True(Jobs.Shows(Msg.MSG.GIRL_PARTY_RESET_LAST_CHECK), Jobs.ScreenText());
			Tap(676, 221, 60);
			Assert.Equal(new[] { 1, 0, 0 }, g._workUser.partyArray[0].member);
			Assert.Empty(Host.Errors);
		}
	}
}
