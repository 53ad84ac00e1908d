using System.Linq;
using UnityEngine;
using Xunit;

// Events and character stories from the solo world's tabs: a character story's quest to its result
// (her memory book counted), a point-event quest's event points (result, save, server, quest list)
// and the event reward list, and a raid quest refused without raid stamina and played with it.
[Collection("engine")]
public class JobEventTests
{
	const int Battle = 408, Result = 410, Menu = 403;

	static void TapUntil(float x, float y, string text)
	{
		for (int i = 0; i < 300 && !Jobs.Shows(text); i++)
		{
			if (i % 60 == 0) Host.Tap(x, y);
			Host.Frame();
		}
		Assert.True(Jobs.Shows(text), text + "\n" + Jobs.ScreenText());
	}

	static void SSCamera()
	{
		if (GameObject.Find("CameraSS2D") != null) return;
		GameObject ss = new GameObject("CameraSS2D");
		ss.AddComponent<Camera>();
		new GameObject("View").transform.SetParent(ss.transform, false);
	}

	// Home > 1人たたかう > the event tab.
	static Scene EventWorlds(string name)
	{
		Scene scene = Jobs.Home(name);
		Jobs.PastNotices();
		SSCamera();
		TapUntil(521, 553, "はじまりの森");
		TapUntil(1010, 410, "星祭りの丘");
		return scene;
	}

	// クエストに行く, the helper, the battle won, the result's event reward taken, back to the quests.
	static void Play(gameSystem g)
	{
		TapUntil(720, 480, "クエストに行く");
		TapUntil(500, 80, "ミズキ");
		for (int i = 0; i < 300 && g.gameLibWork.gamPha != Battle; i++)
		{
			if (i % 60 == 0 && g.gameLibWork.gamPha == Menu) Host.Tap(400, 400);
			Host.Frame();
		}
		for (int i = 0; i < 600 && g.gameLibWork.gamPha == Battle; i++) { Host.Tap(648, 70); Host.Frames(5); Host.Tap(528, 70); Host.Frames(5); }
		for (int i = 0; i < 300 && g.gameLibWork.gamPha != Result; i++) Host.Frame();
		Assert.Equal(Result, g.gameLibWork.gamPha);
	}

	static void ToQuests(gameSystem g, string quest)
	{
		for (int i = 0; i < 30 && !(g.gameLibWork.gamPha == Menu && Jobs.Shows(quest)); i++)
		{
			foreach (var (x, y) in new[] { (422, 227), (568, 320), (1051, 42) }) { Host.Tap(x, y); Host.Frames(30); }
		}
		Assert.True(Jobs.Shows(quest), Jobs.ScreenText());
	}

	[Fact]
	public void A_character_story_quest_plays_from_its_tab_to_its_result_and_counts_her_memory_book()
	{
		using Scene scene = EventWorlds("event-chr");
		gameSystem g = scene.game;
		Host.Tap(1010, 310); Host.Frames(90);		// the character story tab: the girls
		Assert.Contains(Host.Screen(), l => l.StartsWith("chr_0101 "));	// アカネ's icon
		TapUntil(210, 430, "はじめての魔法");		// アカネ (girl 101): her world 101's quest
		Assert.True(Jobs.Shows("アカネの思い出"));
		Play(g);
		ToQuests(g, "はじめての魔法");
		g.user_local_load();
		Assert.True(g._workUser.IsQuestClear(3011));
		Assert.Equal(1, g._workUser.MemoryBookCnt(101));
		Assert.Equal(97, scene.server.Player.action_pt);
	}

	[Fact]
	public void A_point_quest_gives_event_points_and_the_reward_list_takes_a_reached_set()
	{
		using Scene scene = EventWorlds("event-point");
		gameSystem g = scene.game;
		TapUntil(496, 392, "星集めの丘");
		TapUntil(720, 480, "星のかけら集め");
		Assert.True(Jobs.Shows("イベント") && Jobs.Shows("0"));
		Play(g);
		for (int i = 0; i < 900 && !Jobs.Shows("× 120"); i++) Host.Frame();
		Assert.True(Jobs.Shows("× 120"), Jobs.ScreenText());		// the result's event points
		ToQuests(g, "星のかけら集め");
		Assert.True(Jobs.Shows("120"));		// the quest list's total
		Assert.Equal(120, scene.server.Player.event_pt[0]);
		int medal = g._workUser.medal, stone = g._workUser.magicStone, money = scene.server.Player.money, magics = g._workUser.MagicCnt;
		g._workUser.eventPointArray[0] = scene.server.Player.event_pt[0] = 300;		// set 2 reached too
		TapUntil(100, 80, "ポイント 300");		// イベント報酬一覧
		Assert.True(Jobs.Shows("ポイント 100") && Jobs.Shows("達成") && Jobs.Shows("魔法「ファイアボルト」　覚醒の宝珠 x1"), Jobs.ScreenText());
		TapUntil(400, 470, "受け取り済み");
		Host.Frames(30);
		Assert.Equal(money + 1000, scene.server.Player.money);
		Host.Tap(400, 360); Host.Frames(60);		// set 2: its magic into the save, and the save to the server
		g.user_local_load();
		Assert.Equal((300, medal + 1000, stone + 1), (g._workUser.EventPoint(0), g._workUser.medal, g._workUser.magicStone));
		Assert.Equal((magics + 1, magics + 1), (g._workUser.MagicCnt, scene.server.Player.magics.Count));
		Host.Tap(400, 470); Host.Frames(30);		// taken once only
		Assert.Equal(money + 1000, scene.server.Player.money);
	}

	// A set of two magics (as RaidRewardSetParam may give): the reward list's rows name each once.
	[Fact]
	public void A_reward_sets_rows_name_each_of_its_magics_in_turn()
	{
		using Scene scene = Jobs.Title("reward-rows");
		gameSystem.RewardDisp set = new gameSystem.RewardDisp { magicArray = new[] { new gameSystem.RewardUnit(2001, 1), new gameSystem.RewardUnit(3001, 1) } };
		Assert.Equal(("魔法「フレイムショット」", "魔法「ファイアボルト」"), (set.GetDesc(0, out _), set.GetDesc(1, out _)));
	}

	[Fact]
	public void A_raid_quest_is_refused_without_raid_stamina_which_a_stone_fills_and_the_quest_spends()
	{
		using Scene scene = EventWorlds("event-raid");
		gameSystem g = scene.game;
		TapUntil(496, 392, "星喰いの巣");
		TapUntil(720, 360, "星喰い");
		TapUntil(720, 480, Msg.MSG.QUEST_NO_STAMINA_RAID);
		Host.Frames(60);
		Host.Tap(322, 216); Host.Frames(60);		// キャンセル
		Assert.False(Jobs.Shows(Msg.MSG.QUEST_NO_STAMINA_RAID));
		TapUntil(720, 480, Msg.MSG.QUEST_RAID_STAMINA_NOTICE);
		Host.Frames(60);
		Host.Tap(718, 216); Host.Frames(30);		// 魔石で回復 with no stone
		Assert.True(Jobs.Shows(Msg.MSG.msg_no_stone), Jobs.ScreenText());
		Assert.Equal((0, 0), (g._workUser.raidStamina, scene.server.Player.raid_pt));
		g._workUser.magicStone = scene.server.Player.wallet_free = 1;
		Host.Frames(200);		// the error's time
		int stamina = g._workUser.stamina;
		Host.Tap(718, 216); Host.Frames(120);		// with one: raid stamina full (here only), on both sides
		Assert.Equal((100, 0), (g._workUser.raidStamina, g._workUser.magicStone));
		Assert.Equal((100, 0), (scene.server.Player.raid_pt, scene.server.Player.wallet_free + scene.server.Player.wallet_charge));
		Play(g);
		Assert.Equal((90, stamina), (g._workUser.raidStamina, g._workUser.stamina));
		Assert.Equal((90, 100), (scene.server.Player.raid_pt, scene.server.Player.action_pt));
		ToQuests(g, "星喰い");
		Assert.True(Jobs.Shows("レイドＰ") && Jobs.Shows(g._workUser.raidStamina.ToString()), Jobs.ScreenText());		// under the status header
		g.user_local_load();
		Assert.Equal(1, g._workUser.RaidClear(0));
	}
}
