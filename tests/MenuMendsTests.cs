using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Menus that once ended in nothing: the girl sale and the memories record reach the save and the server.
[Collection("engine")]
public class MenuMendsTests
{
	[Fact]
	public void A_girl_is_sold_from_the_list_on_both_sides()
	{
		using (Scene scene = Jobs.Home("sale"))
		{
			Jobs.PastNotices();
			gameSystem g = scene.game;
			g._workUser.MagicGirlAdd(102, 0, DateTime.Now);
			int gp = g._workUser.exp;
			Host.Tap(380, 60); Host.Frames(90);		// the girl menu, its list
			Host.Tap(560, 400); Host.Frames(60);
			Jobs.TapText("売却"); Host.Frames(30);
			Host.Tap(338, 430); Host.Frames(30);	// ミズキ, the second icon
			Host.Tap(1020, 170); Host.Frames(30);	// 売却, then はい
			Jobs.TapText("はい"); Host.Frames(240);
			Assert.Equal(1, g._workUser.MagicGirlCnt);
			Assert.True(g._workUser.exp > gp);
			Assert.Equal(new[] { 101 }, scene.server.Player.girls.Select(x => x.id));
			Assert.Equal(g._workUser.exp, scene.server.Player.growth_pt);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A_memories_record_reward_is_taken_once_on_both_sides()
	{
		using (Scene scene = Jobs.Home("memory"))
		{
			Jobs.PastNotices();
			gameSystem g = scene.game;
			g._workUser.MemoryBookRead(101);
			int stones = g._workUser.magicStone, server = scene.server.Player.wallet_free;
			Host.Tap(1009, 398); Host.Frames(90);
			Host.Tap(870, 470); Host.Frames(60);	// 思い出 1's 受け取る: a stone
			Host.Tap(870, 470); Host.Frames(60);
			Assert.Equal(stones + 1, g._workUser.magicStone);
			Assert.Equal(server + 1, scene.server.Player.wallet_free);
			Host.Tap(30, 610); Host.Frames(120);
			Host.Tap(1009, 398); Host.Frames(90);	// the next visit: taken already
			Host.Tap(870, 470); Host.Frames(60);
			Assert.Equal(stones + 1, g._workUser.magicStone);
			Assert.Equal(server + 1, scene.server.Player.wallet_free);
			Assert.Empty(Host.Errors);
		}
	}
}
