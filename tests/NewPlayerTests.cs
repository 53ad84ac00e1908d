/*
 * Checks that a new player's forced tutorial prompt, which is shown in the error window, closes
 * from the position the screen listing gives and leads into the tutorial.
 */
using UnityEngine;
using Xunit;

// A new player's menus: the forced tutorials that the game opens with the error window.
[Collection("engine")]
public class NewPlayerTests
{
	[Fact]
	public void The_girl_lists_forced_prompt_closes_at_the_place_the_listing_gives_and_the_compose_tutorial_narrates()
	{
		using (Scene scene = Jobs.Title("new-player-girls"))
		{
			gameSystem g = scene.game;
			g.user_local_load();
			// Every clear flag is set except the girl-compose tutorial, so that tutorial is the
			// one the girl list forces.
			g._workUser.clearFlg = (gameSystem.GameClearFlg)(-1) & ~gameSystem.GameClearFlg.TUTO_MENU_GIRL_COMPOSE;
			g.user_local_save();
			Host.Tap(568, 320);
			for (int i = 0; i < 600 && g.gameLibWork.gamPha != 403; i++) Host.Frame();
			Host.Frames(120);
			Jobs.PastNotices();
			Host.Tap(380, 60);
			Host.Frames(90);
			Host.Tap(560, 400);
			Host.Frames(60);
			// The \n appears as two literal characters because that is how the screen listing
			// prints the message.
			Assert.True(Jobs.Shows("この『魔法少女一覧』画面を操作する前に\\n『固有魔法強化』チュートリアルを確認してください\\n『固有魔法強化』画面に移動します"), Jobs.ScreenText());
			Assert.True(Jobs.TapText("確認"), Jobs.ScreenText());
			Host.Frames(60);
			// The prompt's window has closed, not just moved behind the tutorial.
			Assert.False(GSYS.error_window.IsActive(), Jobs.ScreenText());
			Assert.True(Jobs.Shows("ここは固有魔法強化です。"), Jobs.ScreenText());
			Host.Tap(568, 320);
			Host.Frames(60);
			// Tapping through the first narration marks the tutorial as cleared.
			Assert.True(gameSystem.CMenuTutorial.IsClear(gameSystem.GameClearFlg.TUTO_MENU_GIRL_COMPOSE));
		}
	}
}
