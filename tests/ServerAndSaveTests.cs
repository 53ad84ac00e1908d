using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using B = gameSystem.CServerBridge;
using S = gameSystem.CSortCtrl;

// The server calls through CServerBridge and GSYS against the server stand-in, the saves across a
// restart and the sort orders of CSortCtrl, on the game booted as run/ joins it.
[Collection("engine")]
public class ServerAndSaveTests
{
	static string Folder(string name) => Jobs.NewSave("server-" + name);

	// The game booted to the title: version check and data download done.
	static Scene Boot(string save)
	{
		Scene scene = new Scene(Jobs.Root(), save);
		Assert.True(Until(() => Array.Exists(Host.Screen(), l => l.Contains("text=\"TOUCH SCREEN\"")), 3000), string.Join("\n", Host.Errors));
		return scene;
	}

	// Frames until done() holds, as the game polls its waits once a frame.
	static bool Until(Func<bool> done, int frames = 600)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done()) return true;
			Host.Frame();
		}
		return false;
	}

	// Taps the middle of the screen every few frames (the game masks input for a few frames after
	// a screen opens) until done() holds.
	static bool TapUntil(Func<bool> done)
	{
		for (int i = 0; i < 20 && !done(); i++)
		{
			Host.Tap(568, 320);
			Host.Frames(10);
		}
		return done();
	}

	[Fact]
	public void The_login_bonus_arrives_in_the_present_box_and_receiving_it_pays_the_stone()
	{
		using (Boot(Folder("present")))
		{
			B.LoginBonusStart();
			Assert.True(Until(B.LoginBonusWait));
			Assert.Equal(5, GSYS.cgi_day_bonus_cnt);
			B.HomeStart();
			Assert.True(Until(B.HomeWait));
			Assert.Equal(1, B.HomePresentCnt());
			B.PresentStart();
			Assert.True(Until(B.PresentWait));
			GSYS.PRESENT p = GSYS.cgi_present_list_tbl.Single();
			Assert.Equal(3, p.type);
			B.PresentReceive(p.id);
			Assert.True(Until(B.PresentReceiveWait));
			Assert.False(B.IsError);
			Assert.Equal(1, GSYS.cgi_user_detal.wallet_free);
			B.HomeStart();
			Assert.True(Until(B.HomeWait));
			Assert.Equal(0, B.HomePresentCnt());
		}
	}

	[Fact]
	public void The_event_rewards_arrive_as_the_list_the_reward_screen_shows()
	{
		using (Scene scene = Boot(Folder("reward")))
		{
			scene.game._workUser = new gameSystem.WorkUser("test", 1);
			scene.game._workUser.eventPointArray[0] = 150;
			B.EventRewardStart(401);		// the Point stage, of event slot 0
			Assert.True(Until(B.EventRewardWait));
			Assert.False(B.IsError);
			int no, cnt;
			var list = B.EventRewardMakeList(out no, out cnt);
			// RaidRewardSetParam's sets: 100 points (RewardParam 1 and 2), 300 points (3 and 5)
			Assert.Equal((0, 2), (no, cnt));
			Assert.Equal((100, 1, 1000), (list[0].point, list[0].magickStone, list[0].coin));
			Assert.Equal((300, 3, 3001), (list[1].point, list[1].itemArray.Single().id, list[1].magicArray.Single().id));
			Assert.Equal(new[] { true, false }, list.Select(r => r.isCanGet));
		}
	}

	[Fact]
	public void The_helpers_and_a_helper_detail_land_where_the_sortie_reads_them()
	{
		using (Boot(Folder("helper")))
		{
			B.HelperStart();
			Assert.True(Until(B.HelperWait));
			Assert.Equal(5, B.HelperCnt());
			Assert.Equal(101, B.HelperGetMagicGirlId(0));
			Assert.Equal("アカネ", B.HelperGetUserName(0));
			Assert.False(B.HelperGetIsFriend(0));
			Assert.NotEqual(string.Empty, B.HelperGetLastLogin(0));
			B.HelperDetailStart(1);
			Assert.True(Until(B.HelperDetailWait));
			Assert.False(B.IsError);
			Assert.Equal("ミズキ", GSYS.cgi_user_detal.nickname);
		}
	}

	[Fact]
	public void The_world_stage_and_quest_lists_land_in_the_parameters()
	{
		using (Boot(Folder("lists")))
		{
			B.WorldStart(false);
			Assert.True(Until(B.WorldWait));
			// The replies are merged into the tables read from the CSV data: a changed name comes back.
			gameSystem.PARAM_WORLD[1].name = "x";
			B.WorldSet(false);
			Assert.Equal("はじまりの森", gameSystem.PARAM_WORLD[1].name);
			Assert.Equal(new[] { 101, 102 }, gameSystem.PARAM_WORLD[1].stageArray);

			B.StageStart(1);
			Assert.True(Until(B.StageWait));
			gameSystem.PARAM_STAGE[102].name = "x";
			B.StageSet(false);
			Assert.Equal("森の奥", gameSystem.PARAM_STAGE[102].name);
			Assert.Equal(new[] { 1021, 1022 }, gameSystem.PARAM_STAGE[102].questArray);

			B.QuestStart(101);
			Assert.True(Until(B.QuestWait));
			Assert.False(B.IsError);
			Assert.Equal(new[] { "1011", "1012" }, GSYS.cgi_get_list_array().Cast<System.Collections.Hashtable>().Select(r => (string)r["id"]).ToArray());
		}
	}

	[Fact]
	public void The_first_run_save_keeps_the_sound_volume_across_a_restart()
	{
		string save = Folder("restart");
		using (Scene scene = new Scene(Jobs.Root(), save))
		{
			Assert.True(Until(() => scene.game.gameLibWork.gamMod == 1, 100));
			scene.game.gameLibWork.sys_save[2] = 80;
			Host.Frames(3);
			Assert.True(File.Exists(Path.Combine(save, "savedata0")));
		}
		using (Scene scene = Boot(save))
		{
			Assert.Equal(1, scene.game.gameLibWork.sys_save[0]);
			Assert.Equal(80, scene.game.gameLibWork.sys_save[2]);
		}
	}

	[Fact]
	public void The_user_saved_is_loaded_back_after_a_restart_and_sent_to_the_server()
	{
		string save = Folder("user");
		int count;
		using (Scene scene = Boot(save))
		{
			Assert.True(TapUntil(() => scene.game._workUser.magicGirlList != null));
			scene.game._workUser.volume[0] = 0.25f;
			scene.game._workUser.medal = 321;
			count = scene.game._workUser.MagicGirlAdd(103, 1, DateTime.Now) + 1;
			Assert.True(scene.game._workUser.ItemAdd(3, 2));
			B.Save(false);
			Assert.True(Until(() => GSYS.www_save_load_ctrl_flg == 0));
			Assert.Contains("\"medal\":321", scene.server.Player.save_data);
		}
		using (Scene scene = Boot(save))
		{
			B.LoadStart(false);
			Assert.True(B.LoadWait());
			Assert.Equal(0.25f, scene.game._workUser.volume[0]);
			Assert.Equal(321, scene.game._workUser.medal);
			Assert.Equal(count, scene.game._workUser.magicGirlList.Count);
			Assert.Equal(103, scene.game._workUser.magicGirlList.Last().id);
			Assert.Equal(2, scene.game._workUser.itemList[3].num);
		}
	}

	// The list as the game shows it after a sort: display slot s holds the girl/magic whose index
	// in the user's list the index table maps to s.
	static int[] Shown(S sort, Func<int, int> id, int n)
	{
		int[] table = sort.GetIndexTable();
		return Enumerable.Range(0, n).Select(s => id(Array.IndexOf(table, s))).ToArray();
	}

	// A sort chosen as the sort menu does it (ForceSort, then Exec on the next frames).
	static void Run(S sort, int key)
	{
		sort.ForceSort(key);
		sort.Exec();
		sort.Exec();
	}

	// Obtained in the order 103, 101, 201, 104, 102; levels 5, 20, 1, 20, 10; party 1 led by 102
	// with 201, party 2 led by 103. Sorted by level first, so that each key sorts a sorted list.
	[Theory]
	[InlineData(S.EZ_GIRL_SORT.OBTAIN, new[] { 103, 101, 201, 104, 102 })]
	[InlineData(S.EZ_GIRL_SORT.LV, new[] { 101, 104, 102, 103, 201 })]
	[InlineData(S.EZ_GIRL_SORT.HP, new[] { 201, 102, 104, 101, 103 })]
	[InlineData(S.EZ_GIRL_SORT.MP, new[] { 201, 104, 103, 101, 102 })]
	[InlineData(S.EZ_GIRL_SORT.MA, new[] { 201, 103, 101, 102, 104 })]
	[InlineData(S.EZ_GIRL_SORT.MD, new[] { 104, 201, 102, 101, 103 })]
	[InlineData(S.EZ_GIRL_SORT.ATTR, new[] { 101, 201, 102, 103, 104 })]
	[InlineData(S.EZ_GIRL_SORT.RANK, new[] { 201, 103, 104, 101, 102 })]
	[InlineData(S.EZ_GIRL_SORT.CATALOGUE, new[] { 101, 102, 103, 104, 201 })]
	[InlineData(S.EZ_GIRL_SORT.PRICE, new[] { 104, 101, 102, 103, 201 })]
	[InlineData(S.EZ_GIRL_SORT.PARTY, new[] { 102, 201, 103, 101, 104 })]
	public void The_girl_list_sorts_by(S.EZ_GIRL_SORT key, int[] expected)
	{
		using (Scene scene = Boot(Folder("sort-girl")))
		{
			gameSystem.WorkUser u = new gameSystem.WorkUser("test", 1);
			int[] levels = { 5, 20, 1, 20, 10 };
			int[] ids = { 103, 101, 201, 104, 102 };
			for (int i = 0; i < ids.Length; i++)
			{
				u.MagicGirlAdd(ids[i], i, DateTime.Now);
				gameSystem.WorkMagicGirl w = u.magicGirlList[i];
				w.level = levels[i];
				u.magicGirlList[i] = w;
			}
			u.partyArray[0].Init(5, 3, 0);
			u.partyArray[1].Init(1, 0, 0);
			scene.game._workUser = u;
			List<gameSystem.WorkMagicGirl> list = u.CopyMagicGirlList();
			S sort = new S();
			sort.Init(ref list, S.EZ_SORT_MODE.GIRL);
			Run(sort, (int)S.EZ_GIRL_SORT.LV);
			Run(sort, (int)key);
			Assert.Equal(expected, Shown(sort, i => u.magicGirlList[i].id, ids.Length));
		}
	}

	// Obtained in the order 3003, 3004, 3011, 3001, 3002; 3004 at level 10, the rest at 1.
	[Theory]
	[InlineData(S.EZ_MAGIC_SORT.OBTAIN, new[] { 3003, 3004, 3011, 3001, 3002 })]
	[InlineData(S.EZ_MAGIC_SORT.ATTR, new[] { 3001, 3011, 3002, 3003, 3004 })]
	[InlineData(S.EZ_MAGIC_SORT.RANK, new[] { 3011, 3003, 3001, 3002, 3004 })]
	[InlineData(S.EZ_MAGIC_SORT.TYPE, new[] { 3001, 3011, 3002, 3003, 3004 })]
	[InlineData(S.EZ_MAGIC_SORT.CATALOGUE, new[] { 3001, 3002, 3003, 3004, 3011 })]
	[InlineData(S.EZ_MAGIC_SORT.PRICE, new[] { 3004, 3011, 3003, 3001, 3002 })]
	[InlineData(S.EZ_MAGIC_SORT.EXP, new[] { 3011, 3003, 3001, 3002, 3004 })]
	public void The_magic_list_sorts_by(S.EZ_MAGIC_SORT key, int[] expected)
	{
		using (Scene scene = Boot(Folder("sort-magic")))
		{
			gameSystem.WorkUser u = new gameSystem.WorkUser("test", 1);
			int[] ids = { 3003, 3004, 3011, 3001, 3002 };
			for (int i = 0; i < ids.Length; i++)
			{
				u.MagicAdd(ids[i], i, DateTime.Now);
			}
			gameSystem.WorkAction a = u.magicList[1];
			a.level = 10;
			u.magicList[1] = a;
			scene.game._workUser = u;
			List<gameSystem.WorkAction> list = u.CopyMagicList();
			S sort = new S();
			sort.Init(ref list, S.EZ_SORT_MODE.MAGIC);
			Run(sort, (int)S.EZ_MAGIC_SORT.CATALOGUE);
			Run(sort, (int)key);
			Assert.Equal(expected, Shown(sort, i => u.magicList[i].id, ids.Length));
		}
	}
}
