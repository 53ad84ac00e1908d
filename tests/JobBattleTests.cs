using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The battle: the opening's tutorial battle from the title through the stories after it to home, and
// a quest from the world menu (world > stage > quest > a party of three > helper) through its waves to
// the result with the server's rewards, the stamina it costs and the helper's friend request.
[Collection("engine")]
public class JobBattleTests
{
	const int Battle = 408, Result = 410, Menu = 403;

	static gameSystem.CBattle Btl => (gameSystem.CBattle)typeof(gameSystem.CBtlBase).GetField("mBattle", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);

	// The scene object the SpriteStudio models are put under (until the start builds it).
	static void SSCamera()
	{
		if (GameObject.Find("CameraSS2D") != null) return;
		GameObject ss = new GameObject("CameraSS2D");
		ss.AddComponent<Camera>();
		new GameObject("View").transform.SetParent(ss.transform, false);
	}

	// The only errors allowed: the game's log of a girl's model bundle missing (no art ships).
	static void AssertClean() => Assert.All(Host.Errors, e => Assert.StartsWith("Error =", e));

	static void TapUntil(float x, float y, string text)
	{
		for (int i = 0; i < 300 && !Jobs.Shows(text); i++)
		{
			if (i % 60 == 0) Host.Tap(x, y);
			Host.Frame();
		}
		Assert.True(Jobs.Shows(text), text + "\n" + Jobs.ScreenText());
	}

	// Taps the first magic (BtnCmd_1) and the normal attack (BtnCmd_0) while the battle lasts.
	static bool Fight(gameSystem g, int cycles = 600)
	{
		bool win = false;
		for (int i = 0; i < cycles && g.gameLibWork.gamPha == Battle; i++)
		{
			Host.Tap(648, 70); Host.Frames(5);
			Host.Tap(528, 70); Host.Frames(5);
			win |= Jobs.Shows("WIN");
		}
		return win;
	}

	// Waits on the result screen until its counted rewards stand and the first result's tutorial
	// (t-119) speaks, taps it through, takes the quest's first-clear reward (初回報酬: 受け取る), then
	// taps on to the helper's friend request, asks (申請) and ends (終了) to the menu.
	static void ResultToMenu(gameSystem g, int coin, int exp)
	{
		for (int i = 0; i < 300 && g.gameLibWork.gamPha != Result; i++) Host.Frame();
		for (int i = 0; i < 600 && !(Jobs.Shows(coin.ToString()) && Jobs.Shows(exp.ToString())); i++) Host.Frame();
		Assert.True(Jobs.Shows("バトルリザルト") && Jobs.Shows(coin.ToString()) && Jobs.Shows(exp.ToString()), Jobs.ScreenText());
		for (int i = 0; i < 300 && !Jobs.Shows("バトルに勝つと、コインと成長ポイントが手に入ります。"); i++) Host.Frame();
		Assert.True(Jobs.Shows("バトルに勝つと、コインと成長ポイントが手に入ります。"), Jobs.ScreenText());
		for (int i = 0; i < 300 && Jobs.Shows("ナレーション"); i++) { if (i % 60 == 0) Host.Tap(568, 320); Host.Frame(); }
		Assert.True(Jobs.Shows("初回報酬") && Jobs.Shows("魔法「ファイアボルト」"), Jobs.ScreenText());
		Assert.True(Jobs.TapText("受け取る"), Jobs.ScreenText());
		TapUntil(568, 320, "フレンド申請");
		TapUntil(845, 442, "申請中");
		for (int i = 0; i < 20 && g.gameLibWork.gamPha != Menu; i++) { Host.Tap(1051, 42); Host.Frames(30); }
		Assert.Equal(Menu, g.gameLibWork.gamPha);
	}

	static gameSystem.CBtlCharParam Me => Btl.PlayerParam[0];

	// Title > story op-1 (skipped) > the tutorial battle (world 1, stage 101, quest 1011, girl 101).
	static Scene Opening(string name)
	{
		Scene scene = Jobs.Title(name);
		SSCamera();
		Host.Tap(568, 320); Host.Frames(120);
		Assert.True(Jobs.Shows("ここは魔法の国。"), Jobs.ScreenText());
		TapUntil(1040, 610, "スキップします");
		TapUntil(420, 220, "敵が現れました。");
		Assert.Equal(Battle, scene.game.gameLibWork.gamPha);
		TapUntil(568, 320, "コマンドを押して、攻撃しましょう。");
		Host.Tap(568, 320); Host.Frames(60);
		return scene;
	}

	[Fact]
	public void Opening_battle_runs_from_the_title_through_op2_to_home_and_a_restart_goes_home()
	{
		using (Scene scene = Opening("battle-opening"))
		{
			gameSystem g = scene.game;
			Assert.Equal(1011, Btl.Quest.paramQuest.id);
			Assert.Equal(101, Me.Girl.id);
			Assert.Equal(2, Btl.WaveMax);
			Assert.Equal(2, Btl.EnemyParam.Length);
			int mp = Me.Mp;
			Assert.True(Jobs.Shows("フレイムショット"));
			Assert.True(Fight(g));
			Assert.Equal(1, Btl.Winner);
			Assert.Equal(1, Btl.CurWave);
			Assert.Equal(3, Btl.EnemyParam.Length);		// the second wave's EnemySet 2
			Assert.True(Btl.EnemyParam.All(e => e.IsDead));
			Assert.True(Me.Mp < mp);
			// The opening's battle (CBattle.IsTutorial, IsOPBattle) ends without a result into story op-2.
			for (int i = 0; i < 900 && !Jobs.Shows("はじめての戦いを乗り越えました。"); i++) Host.Frame();
			Assert.Contains(Host.Screen(), l => l.StartsWith("はじめての戦いを乗り越えました。 (48, 148)"));
			Assert.NotEqual(Result, g.gameLibWork.gamPha);
			TapUntil(568, 320, "ここはガチャです。");		// op-3, then home and the first gacha's tutorial
			Assert.Equal(Menu, g.gameLibWork.gamPha);
			g.user_local_load();
			Assert.Equal(gameSystem.GameClearFlg.OP_BAT_01, g._workUser.clearFlg & gameSystem.GameClearFlg.OP_BAT_01);
			AssertClean();
		}
		// Started again on that save: the title, then home, not the tutorial battle.
		using (Scene scene = Jobs.Title("battle-opening", true))
		{
			gameSystem g = scene.game;
			TapUntil(568, 320, "ここはガチャです。");
			Assert.Equal(Menu, g.gameLibWork.gamPha);
			Host.Frames(120); Host.Tap(521, 553); Host.Frames(120);		// 1人たたかう under the narration: the page turns, nothing opens
			Assert.True(Jobs.Shows("ボタンを押して、ガチャを引いてみましょう。") && !Jobs.Shows("はじまりの森"), Jobs.ScreenText());
			AssertClean();
		}
	}

	[Fact]
	public void Quest_runs_from_the_world_menu_to_the_result_and_its_rewards()
	{
		using Scene scene = Jobs.Home("battle-quest");
		SSCamera();
		gameSystem g = scene.game;
		if (Jobs.Shows("閉じる")) { Host.Tap(1042, 610); Host.Frames(60); }
		for (int i = 0; i < 5 && !Jobs.Shows("はじまりの森"); i++)
		{
			Host.Tap(568, 200); Host.Frames(90);		// the login bonus
			Host.Tap(521, 553); Host.Frames(120);		// 1人たたかう
		}
		int money = scene.server.Player.money, gp = scene.server.Player.growth_pt;
		int medal = g._workUser.medal, exp = g._workUser.exp, stamina = g._workUser.stamina, action = scene.server.Player.action_pt;
		g._workUser.clearFlg &= ~gameSystem.GameClearFlg.TUTO_FIRST_BATTLE_RESULT;		// the player's first result
		foreach (int id in new[] { 104, 103 }) g._workUser.MagicGirlAdd(id, 0, System.DateTime.Now);
		g._workUser.partyArray[0].member = new[] { 1, 2, 3 };		// a party of three, as パーティ編成 makes it
		TapUntil(496, 392, "森の入口");
		TapUntil(720, 480, "スライムの群れ");
		TapUntil(720, 480, "クエストに行く");
		TapUntil(500, 80, "ミズキ");
		for (int i = 0; i < 300 && g.gameLibWork.gamPha != Battle; i++)
		{
			if (i % 60 == 0 && g.gameLibWork.gamPha == Menu) Host.Tap(400, 400);		// helper ミズキ (girl 102)
			Host.Frame();
		}
		Assert.Equal(Battle, g.gameLibWork.gamPha);
		Assert.Equal(new[] { 101, 104, 103, 102 }, Btl.PlayerParam.Select(p => p.Girl.id));
		// Quest 1011 costs 5 stamina, in the save and on the server.
		Assert.Equal(stamina - 5, g._workUser.stamina);
		Assert.Equal(action - 5, scene.server.Player.action_pt);
		Assert.True(Fight(g));
		Assert.All(Btl.PlayerParam, p => Assert.NotEqual(0, p.ActionID));		// each has acted
		ResultToMenu(g, 80, 40);
		Assert.Equal(money + 80, GSYS.cgi_user_detal.money);
		Assert.Equal(gp + 40, GSYS.cgi_user_detal.growth_pt);
		Assert.Equal(1, scene.server.Player.friends.Single(f => f.unit_id == 102).status);		// the helper asked
		Assert.True(Jobs.Shows("スライムの群れ"));		// back on the stage's quests
		foreach (string screen in new[] { "スライムの群れ", "クエストに行く" })		// they and the party, under the status header
		{
			TapUntil(720, 480, screen);
			Assert.True(Jobs.Shows("残存魔力") && Jobs.Shows((stamina - 5).ToString()), Jobs.ScreenText());
		}
		g.user_local_load();
		Assert.Equal((medal + 80, exp + 40, stamina - 5), (g._workUser.medal, g._workUser.exp, g._workUser.stamina));
		// Quest 1011's first clear gave magic 3001 (ファイアボルト) to the save and to the server's player.
		Assert.Equal(("3001", "3001"), (string.Join(",", g._workUser.magicList.Select(m => m.id)), string.Join(",", scene.server.Player.magics)));
		Assert.Contains(1011, scene.server.Player.cleared);
		AssertClean();
	}

	// Home > 1人たたかう > the world > the stage > スライムの群れ > party > the helper ミズキ: its battle.
	static Scene QuestBattle(string name)
	{
		Scene scene = Jobs.Home(name);
		gameSystem g = scene.game;
		Jobs.PastNotices();
		TapUntil(521, 553, "はじまりの森");
		TapUntil(496, 392, "森の入口");
		TapUntil(720, 480, "スライムの群れ");
		TapUntil(720, 480, "クエストに行く");
		HelperToBattle(g);
		return scene;
	}

	// The party's go > the helper ミズキ (girl 102): till the battle starts.
	static void HelperToBattle(gameSystem g)
	{
		TapUntil(500, 80, "ミズキ");
		for (int i = 0; i < 300 && g.gameLibWork.gamPha != Battle; i++) { if (i % 60 == 0) Host.Tap(400, 400); Host.Frame(); }
	}

	// A sub-element orb tapped puts its element in the gauge; with three fire the burst casts the
	// element spell, which starts the chain; then the pause menu's バトルを中止 > はい goes back to the
	// stage's quests, the stamina as the server holds it.
	[Fact]
	public void An_orb_tapped_in_feeds_the_burst_and_a_retire_goes_back_to_the_quests()
	{
		using Scene scene = QuestBattle("battle-elements");
		gameSystem g = scene.game;
		for (int i = 0; i < 900 && !Host.Screen().Any(l => l.StartsWith("SubElement_0 (40, 150)")); i++) Host.Frame();
		Host.Frames(80);		// born, then settled in its place
		Host.Tap(40, 150); Host.Frames(120);
		Assert.Equal(1, Me.Elements.Values.Sum());
		// the orbs as they come, till three fire stand for ファイアエレメント
		for (int i = 0; i < 3000 && Me.Elements[gameSystem.MagickAttr.Fire] < 3; i += 30)
		{
			for (int n = 0; n < 4; n++) if (Host.Screen().Any(l => l.StartsWith("SubElement_" + n + " (40, "))) Host.Tap(40, 150 + 64 * n);
			Host.Frames(30);
		}
		for (int i = 0; i < 600 && !Me.IsManualActive; i++) Host.Frame();
		int hp = Btl.EnemyParam.Sum(e => e.Hp);
		Host.Tap(282, 190); Host.Frames(120);		// the burst: the element spell starts a chain
		Assert.Equal(1, Btl.ChainNum);
		Assert.True(Me.TransGauge > 0);
		Assert.True(Btl.EnemyParam.Sum(e => e.Hp) < hp);
		Host.Tap(1075, 615); Host.Frames(30);		// the menu
		TapUntil(660, 210, "このバトルを中止しますか？");
		TapUntil(430, 212, "スライムの群れ");
		Assert.Equal(Menu, g.gameLibWork.gamPha);
		g.user_local_load();
		Assert.Equal(scene.server.Player.action_pt, g._workUser.stamina);
		AssertClean();
	}

	// The burst's list of element spells: a swipe turns it a page, and a second short swipe while it
	// turns leaves what it shows (the spell the EX button names) and what the burst casts the same.
	[Fact]
	public void A_second_swipe_while_the_burst_list_turns_keeps_its_shown_and_cast_spell_one()
	{
		using Scene scene = QuestBattle("battle-swipe");
		Host.Frames(300);
		CZSwipeList list = GameObject.Find("BtlUICanvas").GetComponent<CZTaskBtlUI>().GetSwipeList();
		Host.Drag(282, 180, 182, 180, 5); Host.Frames(3);
		Host.Drag(282, 180, 272, 180, 3); Host.Frames(60);
		Assert.Equal(("ツインフレア", "ツインフレア"), (list.GetCurES().actName, Me.ElementSpells[list.GetNodeId()].actName));
	}

	[Fact]
	public void A_box_exactly_full_goes_to_the_quests_and_too_little_stamina_does_not_start_one_and_a_cost_down_to_the_maximum_is_spent()
	{
		using Scene scene = Jobs.Home("battle-stamina");
		gameSystem g = scene.game;
		Jobs.PastNotices();
		g._workUser.stamina = 3;
		g._workUser.magicGirlBox = g._workUser.MagicGirlCnt;	// both boxes exactly full: not over
		g._workUser.magicBox = g._workUser.MagicCnt;
		TapUntil(521, 553, "はじまりの森");		// 1人たたかう
		TapUntil(496, 392, "森の入口");
		TapUntil(720, 480, Msg.MSG.QUEST_NO_STAMINA);
		Host.Frames(60);
		Assert.False(Jobs.Shows("クエストに行く"));
		Host.Tap(322, 216); Host.Frames(60);		// キャンセル: back on the quests
		Assert.False(Jobs.Shows(Msg.MSG.QUEST_NO_STAMINA), Jobs.ScreenText());
		Assert.True(Jobs.Shows("スライムの群れ"));
		Assert.Equal((3, Menu), (g._workUser.stamina, g.gameLibWork.gamPha));
		g._workUser.stamina = scene.server.Player.action_pt = 105;		// above the maximum: the quest's 5 bring it to it
		TapUntil(720, 480, "クエストに行く");
		HelperToBattle(g);
		Assert.Equal((100, 100), (g._workUser.stamina, scene.server.Player.action_pt));
	}

	[Fact]
	public void A_magic_the_girl_cannot_pay_for_is_refused()
	{
		using Scene scene = Opening("battle-mp");
		var btn = GameObject.Find("BtnCmd_1").GetComponent<UnityEngine.UI.Button>();
		typeof(gameSystem.CBtlCharParam).GetField("mMp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Me, 5);
		for (int i = 0; i < 600 && !Me.IsManualActive; i++) Host.Frame();
		Host.Frames(2);
		Assert.False(btn.interactable);
		int hp = Btl.EnemyParam[0].Hp;
		Host.Tap(648, 70); Host.Frames(120);
		Assert.Equal(hp, Btl.EnemyParam[0].Hp);
		Assert.True(Me.Mp >= 5);
	}

	[Fact]
	public void A_party_that_does_nothing_falls_and_is_offered_the_continue()
	{
		using Scene scene = Opening("battle-lose");
		for (int i = 0; i < 6000 && !Me.IsDead; i++) Host.Frame();
		Assert.True(Me.IsDead);
		Host.Frames(30);
		Assert.True(Btl.MenuCtrl.IsContinueRun());
		Assert.Contains(Btl.EnemyParam, e => !e.IsDead);

		// One stone (the save's and the server's) buys the continue: both spend it.
		scene.game._workUser.magicStone = 1;
		scene.server.Player.wallet_free = 1;
		Assert.True(Jobs.TapText("コンティニュー"), Jobs.ScreenText());
		Host.Frames(30);
		Assert.False(Btl.MenuCtrl.IsContinueRun());
		Assert.Equal(0, scene.server.Player.wallet_free);
		Assert.Equal(0, scene.game._workUser.magicStone);
	}
}
