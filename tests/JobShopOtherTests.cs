/*
 * Drives the shop, the other menu and the present box by tapping the home screen's buttons, then
 * checks that the client's _workUser and the server's Player record agree on stones, stamina,
 * money and friends. Each test boots its own save through Jobs.Home and must pass the notice and
 * the login bonus before any bottom-bar tap reaches a menu. Purchases, stamina and presents are
 * asserted on both sides so that a change made by only one side fails. The settings test boots a
 * second Scene on the same save folder to prove that the volumes were written to disk.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The shop (billing answers unpaid) and the other menu (settings, friends, web page), and the home's
// present box, walked from the home screen by the screen's buttons.
[Collection("engine")]
public class JobShopOtherTests
{
	// Taps a little inside the first string on screen with this text (its listed point is the text origin).
	static void TapText(string text)
	{
		// Escaping the text makes any punctuation in a label match literally; First throws when no
		// line on screen carries the text, so a missing button fails the test at this point.
		Match m = Host.Screen().Select(l => Regex.Match(l, @"\((-?\d+), (-?\d+)\) text=""" + Regex.Escape(text) + "\"")).First(x => x.Success);
		// The offset moves the tap off the text's corner and into the label.
		Host.Tap(int.Parse(m.Groups[1].Value) + 20, int.Parse(m.Groups[2].Value) - 8);
		Host.Frames(60);
	}

	// Past the home's notice page and login bonus, to its buttons.
	static void PastNotices()
	{
		// The notice is closed first, then two taps at the centre of the 1136x640 layout move
		// through the screens that follow, and 確認 accepts the day's bonus.
		TapText("閉じる");
		Host.Tap(568, 320);
		Host.Frames(60);
		Host.Tap(568, 320);
		Host.Frames(60);
		TapText("確認");
		Host.Frames(60);
	}

	/// <summary>
	/// Sixty frames by default is enough for a menu to open before the next screen listing.
	/// </summary>
	static void Tap(float x, float y, int frames = 60)
	{
		Host.Tap(x, y);
		Host.Frames(frames);
	}

	/// <summary>
	/// Any point inside the bottom bar's shop and other buttons; both buttons share the one y.
	/// </summary>
	const float ShopX = 747, OtherX = 866, BottomY = 50;

	[Fact]
	public void Buying_stones_ends_unpaid_and_grants_nothing()
	{
		using (Scene scene = Jobs.Home("shop-buy"))
		{
			gameSystem g = scene.game;
			PastNotices();
			// Taken before the purchase so the test can check that the count is unchanged
			// afterwards.
			int stones = g._workUser.magicStone;
			Tap(ShopX, BottomY, 120);
			Tap(600, 380);		// 魔法石を買う
			Assert.True(Jobs.Shows("魔法石1個") && Jobs.Shows("120 円") && Jobs.Shows("魔法石12個") && Jobs.Shows("1080 円"), Jobs.ScreenText());
			TapText("購入");
			Host.Frames(10);
			// The first pack's product id is the one requested.
			Assert.Equal("stone_001", Binding.kakin_req_id);
			// The purchase came back unpaid, which the game marks with this flag.
			Assert.Equal(1, g.kakin_cancel_flg);
			Assert.True(Jobs.Shows(Msg.MSG.cgi_default_err), Jobs.ScreenText());
			// Dismissing the error returns to the pack list.
			Tap(568, 320);
			Assert.True(Jobs.Shows("魔法石6個"), Jobs.ScreenText());
			// All three request flags are cleared, so a later purchase can start again.
			Assert.Equal(0, g.kakin_req_flg);
			Assert.Equal(0, g.kakin_ans_flg);
			Assert.False(g.receipt_req_flg);
			// Nothing was granted on either side, and the paid total stays at zero.
			Assert.Equal(stones, g._workUser.magicStone);
			Assert.Equal(0, scene.server.Player.wallet_charge);
			Assert.Equal(0, g._workUser.payingTotal);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Recovering_stamina_without_stones_is_refused()
	{
		using (Scene scene = Jobs.Home("shop-nostone"))
		{
			gameSystem g = scene.game;
			PastNotices();
			// A fresh player starts with no stones, which is the precondition for the refusal.
			Assert.Equal(0, g._workUser.magicStone);
			Tap(ShopX, BottomY, 120);
			Tap(790, 380);		// スタミナ回復
			Assert.True(Jobs.Shows(Msg.MSG.msg_no_stone), Jobs.ScreenText());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Stamina_bought_with_a_stone_is_full_on_both_sides_and_the_magic_box_names_itself()
	{
		using (Scene scene = Jobs.Home("shop-stamina"))
		{
			gameSystem g = scene.game;
			PastNotices();
			// The chained assignment gives the client and the server the same 50 stamina, so the
			// later check compares equal starting points.
			g._workUser.stamina = scene.server.Player.action_pt = 50;
			g._workUser.magicStone = scene.server.Player.wallet_free = 5;
			int stones = g._workUser.magicStone, box = g._workUser.magicBox;
			Tap(ShopX, BottomY, 120);
			Tap(790, 380);		// スタミナ回復
			TapText("はい");
			Host.Frames(60);
			Assert.True(Jobs.Shows(Msg.MSG.msg_bought_stamina), Jobs.ScreenText());
			// A full bar is 100 on both sides.
			Assert.Equal((100, 100), (g._workUser.stamina, scene.server.Player.action_pt));
			Assert.Equal((stones - 1, stones - 1), (g._workUser.magicStone, scene.server.Player.wallet_free));
			TapText("確認");
			Tap(790, 220);		// 魔法ボックス拡張
			TapText("はい");
			Host.Frames(60);
			Assert.True(Jobs.Shows("装備魔法枠を拡張しました！"), Jobs.ScreenText());
			// Only growth is checked, not the size of the step.
			Assert.True(g._workUser.magicBox > box);
			Assert.Empty(Host.Errors);
		}
	}

	// Only this test's own call to the billing stand-in approves the purchase.
	[Fact]
	public void An_approved_purchase_sends_its_price_with_the_receipt_and_credits_the_pack()
	{
		using (Scene scene = Jobs.Home("shop-paid"))
		{
			gameSystem g = scene.game;
			PastNotices();
			int stones = g._workUser.magicStone;
			Tap(ShopX, BottomY, 120);
			Tap(600, 380);		// 魔法石を買う
			// This must come before the 購入 tap, because it approves only the next purchase.
			GoogleIAB.TestOnlyApproveNextPurchase();
			TapText("購入");	// the first pack: 魔法石1個, 120 円
			// The price is set as soon as the purchase starts, before any frame runs.
			Assert.Equal(120, g.kakin_add_price);
			Host.Frames(10);
			Assert.Equal(1, scene.server.Player.wallet_charge);
			// The client's copy of the server's user detail holds the same paid stone.
			Assert.Equal(1, GSYS.cgi_user_detal.wallet_charge);	// the paid stones the gacha spends
			Assert.True(Jobs.Shows(Msg.MSG.msg_bought_maseki), Jobs.ScreenText());
			Tap(568, 320);		// close the store's dialog
			Assert.Equal(120, g._workUser.payingTotal);
			Assert.Equal(stones + 1, g._workUser.magicStone);
			// Reloading from the save shows that the stone was written to disk, not only held in
			// memory.
			g.user_local_load();
			Assert.Equal(stones + 1, g._workUser.magicStone);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Volumes_set_in_the_other_menu_are_there_after_a_restart()
	{
		// Kept outside the first scene so the second boot reopens the same folder rather than a
		// fresh one.
		string save;
		using (Scene scene = Jobs.Home("other-settings"))
		{
			save = Application.persistentDataPath;
			PastNotices();
			Tap(OtherX, BottomY, 120);
			Tap(600, 220);		// 表示設定
			Assert.True(Jobs.Shows("BGM") && Jobs.Shows("SE") && Jobs.Shows("VOICE"), Jobs.ScreenText());
			// BGM step 2 stores 0.4 and SE step 0 stores 0; VOICE is left untouched at 1.
			Tap(616, 436, 10);	// BGM 2
			Tap(472, 372, 10);	// SE 0
			TapText("決定");
			Assert.Equal(new[] { 0.4f, 0f, 1f }, scene.game._workUser.volume);
		}
		// Resetting the driver to full volume means the second boot can only show 0.4 and 0 if it
		// reads them back from the save.
		Velroren.SndDrv.vol_set(1f, 1f, 1f);
		// Unlike Jobs.Title, this reuses the folder without deleting it.
		using (Scene scene = new Scene(Jobs.Root(), save))
		{
			gameSystem g = scene.game;
			// The same boot as Jobs.Home: title frames, a centre tap, then a wait of up to 600
			// frames for phase 403.
			Host.Frames(2400);
			Tap(568, 320, 0);
			for (int i = 0; i < 600 && g.gameLibWork.gamPha != 403; i++) Host.Frame();
			Host.Frames(120);
			Assert.Equal(new[] { 0.4f, 0f, 1f }, g._workUser.volume);
			Jobs.PastNotices();		// the server keeps the day's login bonus as given: no calendar this time
			Tap(OtherX, BottomY, 120);
			Tap(600, 220);
			string screen = Jobs.ScreenText();
			// The red fill at each point marks the chosen step of its row.
			Assert.Contains("fill #e00000c0 (584, 460)", screen);	// BGM 2 chosen
			Assert.Contains("fill #e00000c0 (440, 396)", screen);	// SE 0 chosen
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void The_friend_list_shows_the_servers_friends()
	{
		using (Scene scene = Jobs.Home("other-friends"))
		{
			// Status 2 on the first two friends puts them on the list; the third keeps its own
			// status and must stay off it.
			scene.server.Player.friends[0].status = 2;
			scene.server.Player.friends[1].status = 2;
			PastNotices();
			Tap(OtherX, BottomY, 120);
			Tap(600, 510);		// フレンド
			TapText("フレンドリスト");
			Host.Frames(30);
			Assert.True(Jobs.Shows(scene.server.Player.friends[0].name) && Jobs.Shows(scene.server.Player.friends[1].name), Jobs.ScreenText());
			Assert.False(Jobs.Shows(scene.server.Player.friends[2].name));
			Assert.Empty(Host.Errors);
		}
	}

	// Each search dialog says what happened: nothing typed, an id nobody has, a friend's id (then a request).
	[Fact]
	public void A_friend_search_says_what_it_found_and_sends_a_request()
	{
		using (Scene scene = Jobs.Home("other-search"))
		{
			GameServerPlayer.Friend mizuki = scene.server.Player.friends[1];
			PastNotices();
			Tap(OtherX, BottomY, 120);
			Tap(600, 510);		// フレンド
			TapText("フレンドリスト");
			// The friend list itself opened, not the list of pending requests.
			Assert.True(Jobs.Shows(Msg.MSG.BTM_OTHER_FRIEND_LIST) && !Jobs.Shows(Msg.MSG.BTM_OTHER_FRIEND_YET), Jobs.ScreenText());
			Tap(40, 610, 30);
			TapText("フレンド検索");
			Assert.True(Jobs.Shows(Msg.MSG.msg_ask_search1), Jobs.ScreenText());
			TapText("はい");
			Assert.True(Jobs.Shows(Msg.MSG.msg_error_no_input), Jobs.ScreenText());
			TapText("確認");
			TapText("フレンド検索");
			// Typed into the search field before はい sends the search.
			Host.Type("123");
			TapText("はい");
			Assert.True(Jobs.Shows("ID 123 のユーザー が見つかりませんでした"), Jobs.ScreenText());
			TapText("確認");
			TapText("フレンド検索");
			Host.Type(mizuki.disp_id);
			TapText("はい");
			Assert.True(Jobs.Shows("ID " + mizuki.disp_id + " のユーザー が見つかりました！") && Jobs.Shows(mizuki.name) && Jobs.Shows(Msg.MSG.msg_friend_request_ask), Jobs.ScreenText());
			TapText("はい");
			Assert.True(Jobs.Shows(Msg.MSG.msg_friend_request_result), Jobs.ScreenText());
			// The request sets the found friend's server record to status 1.
			Assert.Equal(1, mizuki.status);		// requested
			TapText("確認");
			TapText("友達招待");
			TapText("メール");	// the mail holds the player's own 招待ID, not the one found
			// The player's mid is zero-padded to nine digits, so 42 gives 000000042.
			Assert.EndsWith("招待ID: " + scene.server.Player.mid.ToString("D9"), Application.openedURLs.Last());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A_web_page_opens_in_the_web_view_with_its_address_and_closes()
	{
		using (Scene scene = Jobs.Home("other-web"))
		{
			PastNotices();
			Tap(OtherX, BottomY, 120);
			Tap(980, 220);		// クレジット
			// Find only returns active objects, so this both locates the web view and shows that
			// it is active.
			WebViewObject web = GameObject.Find("CWebView").GetComponent<WebViewObject>();
			Assert.StartsWith(Msg.MSG.url_credit, web.Url);
			Assert.True(web.Visible);
			Assert.True(Jobs.Shows(Msg.MSG.msg_credit), Jobs.ScreenText());
			TapText("閉じる");
			// After closing, no active CWebView is left.
			Assert.Null(GameObject.Find("CWebView"));
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void Taking_a_present_moves_it_into_the_players_data()
	{
		using (Scene scene = Jobs.Home("home-present"))
		{
			gameSystem g = scene.game;
			PastNotices();
			int stones = g._workUser.magicStone;
			Tap(900, 320);		// プレゼント
			Assert.True(Jobs.Shows("ログインボーナス") && Jobs.Shows("x1"), Jobs.ScreenText());
			TapText("ログインボーナス");
			// The login-bonus present is one stone, credited to the client as soon as it is
			// tapped.
			Assert.Equal(stones + 1, g._workUser.magicStone);
			Assert.True(Jobs.Shows(Msg.MSG.PRESENT_NOT_EXIST), Jobs.ScreenText());
			Assert.Empty(scene.server.Player.presents);
			// The server's list is emptied, and its free wallet holds the one stone.
			Assert.Equal(1, scene.server.Player.wallet_free);
			Assert.Empty(Host.Errors);
		}
	}
}
