/*
 * Holds fixed screen coordinates and sizes for the 1136x640 menus, one nested static class per
 * screen, plus text colours as ARGB ints. The derived values are compile-time constants built from
 * neighbouring values, CGameSetting.MagicComposeMax or the KEY_DIR_* constants, so changing a base
 * value moves them too. Examples are the drop-list capacity, the compose offsets and the scroll
 * bar lengths. Only Gacya.BtnPtn is built at run time, once, when that class initialises. Many
 * windows are centred, with x + w + x = 1136.
 */
using System.Linq;

public partial class gameSystem
{
	// 文字色 (ARGB)
	public enum ColType
	{
		/// <summary>
		/// These ARGB literals exceed int.MaxValue, so unchecked casts are needed to store them.
		/// Colours with alpha FF therefore come out as negative ints.
		/// </summary>
		BROWN = unchecked((int)0xFF370000),
		PINK = unchecked((int)0xFFFF69B4),
	}

	// Screen layout on the 1136x640 screen. Menu screens keep a header band at the top (back
	// button top-left), content from y 96, and a row of buttons from y 544.
	public static class CLayoutSetting
	{
		// ヘッダー・戻るボタン (pattern 759, 103x74)
		public const int HeaderY = 8;
		public const int HeaderY_sub = 8;
		public const int BtnBackX = 8;
		public const int BtnBackY = 8;
		public const int BtnBackY_sub = 8;

		// 色
		public const int ColWhite = -1;
		/// <summary>
		/// Taken from the enum so the brown value is defined in one place.
		/// </summary>
		public const int ColBrown = (int)ColType.BROWN;
		public const int ColRed = unchecked((int)0xFFFF0000);
		public const int ColGray = unchecked((int)0xFF7F7F7F);

		// ダイアログ: Square buttons are 200x80; three-button rows sit at x 268, 468, 668
		public const int DialogX = 218;
		public const int DialogY = 150;
		public const int DialogW = 700;
		public const int DialogH = 340;
		public const int DialogYesX = 338;
		public const int DialogNoX = 598;
		public const int DialogBtnX = 468;
		public const int DialogBtnY = 390;

		// フレンド形式のリスト (CScrollList.Init(count, ...)): ClipX/ClipY are the row's width and
		// height, ScrX/ScrY the scroll bar's gap and length, ItemX/ItemY the tap area of a row.
		public const int FriendListX = 173;
		public const int FriendListY = 96;
		public const int FriendListW = 790;
		public const int FriendListH = 512;
		public const int FriendListClipX = 790;
		public const int FriendListClipY = 128;
		public const int FriendListScrX = 8;
		public const int FriendListScrY = 456;
		public const int FriendListItemX = 790;
		public const int FriendListItemY = 120;
		public const int FriendListFrmX = 157;
		public const int FriendListFrmY = 88;
		public const int FriendListFrmW = 846;
		public const int FriendListFrmH = 528;

		// バトル結果
		public static class BattleResult
		{
			/// <summary>
			/// The result window is centred horizontally: 168 + 800 + 168 = 1136.
			/// </summary>
			public const int WinResultX = 168;
			public const int WinResultY = 80;
			public const int WinResultW = 800;
			public const int WinResultH = 160;
			public const int ItemExpX = 40;
			public const int ItemExpY = 36;
			public const int ItemCoinX = 40;
			public const int ItemCoinY = 96;
			public const int NumExpX = 560;
			public const int NumExpY = 36;
			public const int NumCoinX = 560;
			public const int NumCoinY = 96;
			public const int LineOffsetH = 40;
			public const int WinDropX = 168;
			public const int WinDropY = 260;
			public const int WinDropW = 800;
			public const int WinDropH = 340;
			public const int DropListX = 208;
			public const int DropListY = 300;
			public const int DropListW = 744;
			public const int DropListH = 280;
			public const int IconDropW = 120;
			public const int IconDropH = 140;
			/// <summary>
			/// This is the number of drop icons on one page: (744 / 120) * (280 / 140) = 6 * 2 =
			/// 12. Integer division drops the leftover 24 px of width.
			/// </summary>
			public const int DropListItemNum1P = (DropListW / IconDropW) * (DropListH / IconDropH);
			public const int DropListClipX = 20;
			public const int DropListClipY = 20;
			public const int ScrBarX = 20;
			/// <summary>
			/// The scroll bar length follows the list height.
			/// </summary>
			public const int ScrBarH = DropListH;
			public const int DropListFirstOffsetX = 0;
			public const int DropListFirstOffsetY = 0;
			public const int DropListEventOffsetX = 0;
			public const int DropListEventOffsetY = 0;
		}

		// 少女一覧 (icons 112, cells 128x124: 6 columns, 3 rows in view)
		public static class MagicGirlList
		{
			/// <summary>
			/// The back window spans 152..984, centred on the screen. The list sits 16 in and 64
			/// down inside it. The sort and sale controls at x 990 lie just right of it.
			/// </summary>
			public const int WinBackX = 152;
			public const int WinBackY = 96;
			public const int WinBackW = 832;
			public const int WinBackH = 440;
			public const int ListX = 16;
			public const int ListY = 64;
			public const int ListW = 800;
			public const int ListH = 372;
			public const int ListItemW = 128;
			public const int ListItemH = 124;
			public const int ItemW = 112;
			/// <summary>
			/// ItemH takes KEY_DIR_8 off the cell height, so it changes with that constant.
			/// </summary>
			public const int ItemH = ListItemH - KEY_DIR_8;
			public const int ScrBarX = 24;
			public const int ScrBarAwakeX = 24;
			public const int ScrBarH = ListH;
			public const int WinInfoX = 648;
			public const int WinInfoY = 104;
			public const int WinInfoW = 320;
			public const int WinInfoH = 48;
			/// <summary>
			/// WinAwakeX sits KEY_DIR_MAX right of WinInfoX, and WinAwakeW is 80 narrower than
			/// WinInfoW, giving 240.
			/// </summary>
			public const int WinAwakeX = 648 + KEY_DIR_MAX;
			public const int WinAwakeY = 104;
			public const int WinAwakeW = 320 - 80;
			public const int WinAwakeH = 48;
			public const int BtnSortX = 990;
			public const int BtnSortY = 96;
			public const int WinSaleX = 990;
			public const int WinSaleY = 210;
			public const int WinSaleW = 140;
			public const int WinSaleH = 100;
		}

		// キャラストーリーの少女一覧
		public static class ChrStoryList
		{
			/// <summary>
			/// This uses the same list geometry as MagicGirlList, kept as separate constants, so
			/// changing one does not change the other.
			/// </summary>
			public const int ListW = 800;
			public const int ListH = 372;
			public const int ListItemW = 128;
			public const int ListItemH = 124;
			public const int ItemW = 112;
			public const int ItemH = ListItemH - KEY_DIR_8;
			public const int ScrBarX = 24;
			public const int ScrBarH = ListH;
		}

		// 少女詳細
		public static class MagicGirlDetail
		{
			public const int BtnChangeX = 1040;
			public const int BtnChangeY = 8;
			/// <summary>
			/// The frame covers x 0..568, exactly the left half of the 1136 screen.
			/// </summary>
			public const int WinFrameX = 0;
			public const int WinFrameY = 88;
			public const int WinFrameW = 568;
			public const int WinFrameH = 552;
		}

		// アイテム一覧 (same frame as the girl list)
		public static class ItemList
		{
			public const int WinBackX = 152;
			public const int WinBackY = 96;
			public const int WinBackW = 832;
			public const int WinBackH = 440;
			/// <summary>
			/// These are screen coordinates: the girl list's inner offset added to the back window,
			/// 152 + 16 and 96 + 64.
			/// </summary>
			public const int ListX = 168;
			public const int ListY = 160;
		}

		// 魔法一覧 (same frame as the girl list); Compose* shift it under the compose windows
		public static class MagicList
		{
			public const int WinBackX = 152;
			public const int WinBackY = 96;
			public const int WinBackW = 832;
			public const int WinBackH = 440;
			public const int ListX = 16;
			public const int ListY = 64;
			public const int ListW = 800;
			public const int ListH = 372;
			public const int ListItemW = 128;
			public const int ListItemH = 124;
			public const int ItemW = 112;
			/// <summary>
			/// Unlike the girl list, ItemH here subtracts KEY_DIR_20.
			/// </summary>
			public const int ItemH = ListItemH - KEY_DIR_20;
			public const int ScrBarX = 24;
			public const int ScrBarH = ListH;
			public const int WinInfoX = 648;
			public const int WinInfoY = 104;
			public const int WinInfoW = 320;
			public const int WinInfoH = 48;
			public const int BtnSortX = 990;
			public const int BtnSortY = 96;
			public const int WinSaleX = 990;
			public const int WinSaleY = 210;
			public const int WinSaleW = 140;
			public const int WinSaleH = 100;
			public const int BtnSaleX = 990;
			public const int BtnSaleY = 330;
			public const int BtnDecideX = 990;
			public const int BtnDecideY = 480;
			public const int ComposeIconScale = 60;
			/// <summary>
			/// The Compose* values are deltas added to the normal list values. ComposeAddH = 144 -
			/// 372 = -228, and the item deltas are 72 - 128 = -56 and 72 - 124 = -52, giving a
			/// 144-high list of 72x72 items.
			/// </summary>
			public const int ComposeAddX = 0;
			public const int ComposeAddY = 240;
			public const int ComposeAddW = 0;
			public const int ComposeAddH = 144 - ListH;
			public const int ComposeAddItemW = 72 - ListItemW;
			public const int ComposeAddItemH = 72 - ListItemH;
			/// <summary>
			/// This is the clip rectangle in screen coordinates: y = 96 + 64 + 240 = 400 and height
			/// = 372 - 228 = 144.
			/// </summary>
			public const int ComposeClipY = WinBackY + ListY + ComposeAddY;
			public const int ComposeClipH = ListH + ComposeAddH;
		}

		// 魔法融合: base window above, material window (with the list) below
		public static class MagicCompose
		{
			/// <summary>
			/// The base window spans y 96..340 and the material window 348..552, leaving an 8 px
			/// gap. The compose button sits below them at 556.
			/// </summary>
			public const int WinBaseX = 152;
			public const int WinBaseY = 96;
			public const int WinBaseW = 832;
			public const int WinBaseH = 244;
			public const int HeadBaseX = 16;
			public const int HeadBaseY = 12;
			public const int HeadBaseW = 376;
			public const int HeadBaseH = 36;
			public const int IconBaseX = 24;
			public const int IconBaseY = 60;
			public const int MagicNameX = 152;
			public const int MagicNameY = 60;
			public const int LevelX = 152;
			public const int LevelY = 92;
			public const int ExpBarX = 152;
			public const int ExpBarY = 124;
			public const int NextLvX = 152;
			public const int NextLvY = 152;
			public const int NextLvW = 140;
			public const int LevelUpX = 152;
			public const int LevelUpY = 180;
			public const int LevelUpW = 140;
			public const int LevelUpH = 24;
			public const int Head2BaseX = 424;
			public const int Head2BaseY = 12;
			public const int Head2BaseW = 392;
			public const int Head2BaseH = 36;
			public const int SelectIconScale = 60;
			/// <summary>
			/// The material slot row holds one 72 px cell per compose material: 72 * 5 = 360 wide.
			/// It sits at screen x 592 (152 + 440, which is Head2BaseX + 16) and y 156. It resizes
			/// with CGameSetting.MagicComposeMax.
			/// </summary>
			public const int SelectMatListItemMax = CGameSetting.MagicComposeMax;
			public const int SelectMatListItemW = 72;
			public const int SelectMatListItemH = 72;
			public const int SelectMatListX = WinBaseX + 440;
			public const int SelectMatListY = WinBaseY + 60;
			public const int SelectMatListW = SelectMatListItemW * SelectMatListItemMax;
			public const int SelectMatListH = SelectMatListItemH;
			public const int ExpBaseX = 424;
			public const int ExpBaseY = 148;
			public const int ExpX = 436;
			public const int ExpY = 156;
			public const int ExpW = 300;
			public const int CostBaseX = 424;
			public const int CostBaseY = 192;
			public const int CostX = 436;
			public const int CostY = 200;
			public const int CostW = 300;
			public const int WinMatX = 152;
			public const int WinMatY = 348;
			public const int WinMatW = 832;
			public const int WinMatH = 204;
			public const int HeadMatX = 16;
			public const int HeadMatY = 8;
			public const int HeadMatW = 376;
			public const int HeadMatH = 36;
			public const int BtnComposeY = 556;
			public const int WinCoinX = 700;
			public const int WinCoinY = 568;
			public const int ErrorX = 160;
			public const int ErrorY = 572;
		}

		// 魔法詳細 (window drawn at x 248)
		public static class MagicDetail
		{
			/// <summary>
			/// Drawn at x 248, the 640-wide window is centred: 248 + 640 + 248 = 1136.
			/// </summary>
			public const int WinW = 640;
			public const int WinH = 512;
			public const int BtnCloseX = 816;
			public const int BtnCloseY = 72;
			public const int IconX = 32;
			public const int IconY = 20;
			public const int NameX = 160;
			public const int NameY = 24;
			public const int WinTypeX = 160;
			public const int WinTypeY = 72;
			public const int WinExpX = 160;
			public const int WinExpY = 116;
			public const int WinEquipX = 24;
			public const int WinEquipY = 168;
			public const int WinDataX = 24;
			public const int WinDataY = 300;
			/// <summary>
			/// HeaderX/Y is the same point as WinDataX/Y.
			/// </summary>
			public const int HeaderX = 24;
			public const int HeaderY = 300;
		}

		// ログインボーナス (31-day grid, 8 a row)
		public static class LoginBonus
		{
			/// <summary>
			/// The window is centred horizontally (228 + 680 + 228 = 1136). With IconCntX per row,
			/// the 31 days fill four rows of 8, 8, 8 and 7.
			/// </summary>
			public const int WinBaseX = 228;
			public const int WinBaseY = 150;
			public const int WinBaseW = 680;
			public const int WinBaseH = 384;
			public const int IconSize = 72;
			public const int IconX = 36;
			public const int IconY = 60;
			public const int IconCntX = 8;
		}

		// 報酬一覧 (rows of the friend list; the button is in row coordinates)
		public static class RewardList
		{
			/// <summary>
			/// Rows reuse the friend list position. BtnY centres something 70 px tall in the 128 px
			/// row: (128 - 70) / 2 = 29.
			/// </summary>
			public const int ListX = FriendListX;
			public const int ListY = FriendListY;
			public const int BtnX = 624;
			public const int BtnY = (FriendListClipY - 70) / 2;
		}

		// ガチャ (banner slide list)
		public static class Gacya
		{
			/// <summary>
			/// The banner list is centred horizontally: 68 + 1000 + 68 = 1136.
			/// </summary>
			public const int ListBaseX = 68;
			public const int ListBaseY = 40;
			public const int ListBaseW = 1000;
			public const int ListBaseH = 600;		// down to the draw buttons (y 450..535) and the detail button (530..600)
			public const int ListGap = 40;
			public const int ListImgW = 900;
			public const int ListImgH = 340;
			// Per GachaBtn.Kind: button pattern, cost icon sprite, draw-count offset x and y
			public static readonly int[][] BtnPtn = MakeBtnPtn();

			/// <summary>
			/// Builds a table indexed by each GachaBtn.Kind's numeric value, sized to the largest
			/// value plus one. Negative kinds are skipped, and indexes between defined values stay
			/// null, so lookups must use a defined non-negative kind. Every row shares pattern 747
			/// and the 96, 24 offsets; only the cost icon differs.
			/// </summary>
			static int[][] MakeBtnPtn()
			{
				var kinds = (GachaBtn.Kind[])System.Enum.GetValues(typeof(GachaBtn.Kind));
				int[][] tbl = new int[kinds.Max(k => (int)k) + 1][];
				foreach (var k in kinds.Where(k => 0 <= (int)k))
				{
					// Kinds not listed in the switch keep this icon.
					EMenuSprite icon = EMenuSprite.INDEX_MENU_HEADER_PIRIKA;
					switch (k)
					{
					case GachaBtn.Kind.FreePoint: icon = EMenuSprite.INDEX_MENU_HEADER_GACYA_FREE; break;
					case GachaBtn.Kind.GirlTicket: icon = EMenuSprite.INDEX_MENU_HEADER_GACYA_GIRL; break;
					case GachaBtn.Kind.MgcTicket: icon = EMenuSprite.INDEX_MENU_HEADER_GACYA_MAGIC; break;
					case GachaBtn.Kind.EventPoint: icon = EMenuSprite.INDEX_MENU_HEADER_GACYA_EV_POINT; break;
					}
					tbl[(int)k] = new int[] { 747, (int)icon, 96, 24 };
				}
				return tbl;
			}
		}

		// ヘルパー選択 (rows 112 high with a gap of 8: 4 rows in view)
		public static class HelperList
		{
			/// <summary>
			/// Four rows of 112 plus an 8 px gap fill the list exactly: 4 * (112 + 8) = 480. The
			/// frame surrounds it by 16 px sideways and 12 px vertically (92..596 against
			/// 104..584).
			/// </summary>
			public const int ListX = 173;
			public const int ListY = 104;
			public const int ListW = 790;
			public const int ListH = 480;
			public const int ItemW = 790;
			public const int ItemH = 112;
			public const int ItemGap = 8;
			public const int ScrBarX = 8;
			public const int ScrBarSize = ListH;
			public const int FrameX = 157;
			public const int FrameY = 92;
			public const int FrameW = 846;
			public const int FrameH = 504;
		}

		// パーティ選択 (slide list with its arrows outside)
		public static class Party
		{
			/// <summary>
			/// The window is centred horizontally: 128 + 880 + 128 = 1136.
			/// </summary>
			public const int WinX = 128;
			public const int WinY = 104;
			public const int WinW = 880;
			public const int WinH = 400;
		}

		// ワールド選択 (patterns 918/919/923, 162x90)
		public static class World
		{
			/// <summary>
			/// With 162-wide buttons, inactive ones at 974 end flush with the screen's right edge
			/// (974 + 162 = 1136), and the active one moves 16 px left. Rows 100 apart leave 10 px
			/// between the 90-high buttons.
			/// </summary>
			public const int BtnActiveX = 958;
			public const int BtnInactiveX = 974;
			public const int BtnStoryY = 104;
			public const int BtnEventAltY = 204;
			public const int BtnChrX = 974;
			public const int BtnChrY = 304;
		}

		// ステージ・クエスト一覧 (right of the map, rows 560x120)
		public static class Stage
		{
			/// <summary>
			/// The list spans x 560..1120 and shows 480 / 120 = 4 rows.
			/// </summary>
			public const int ListX = 560;
			public const int ListY = 104;
			public const int ListW = 560;
			public const int ListH = 480;
			public const int ItemW = 560;
			public const int ListItemH = 120;
			public const int MarkNewX = 300;
			public const int MarkNewY = 8;
			public const int WinSubX = 300;
			public const int WinSubY = 80;
		}

		public static class Quest
		{
			/// <summary>
			/// Same list geometry as Stage, adding the attribute text and mark positions.
			/// </summary>
			public const int ListX = 560;
			public const int ListY = 104;
			public const int ListW = 560;
			public const int ListH = 480;
			public const int ItemW = 560;
			public const int ListItemH = 120;
			public const int MarkNewX = 300;
			public const int MarkNewY = 8;
			public const int FontAtrX = 300;
			public const int FontAtrY = 48;
			public const int MarkAtrX = 400;
			public const int MarkAtrY = 44;
			public const int MarkAtrW = 32;
			public const int WinSubX = 300;
			public const int WinSubY = 80;
		}

		// マルチ: 募集条件 (check boxes 46x46, frames 236 wide, SquareL buttons 270x85)
		public static class MultiSetting
		{
			/// <summary>
			/// The window is centred: 200 + 736 + 200 = 1136. The three 236-wide frames start 238
			/// apart (20, 258, 496), leaving 2 px between them. The 270-wide buttons at 278 and 588
			/// have centres 413 and 723, each 155 from the screen centre 568.
			/// </summary>
			public const int WinX = 200;
			public const int WinY = 100;
			public const int WinW = 736;
			public const int WinH = 440;
			public const int TitleX = 182;
			public const int TitleY = 16;
			public const int Frame1X = 20;
			public const int Frame1Y = 100;
			public const int Frame2X = 258;
			public const int Frame2Y = 100;
			public const int Frame3X = 496;
			public const int Frame3Y = 100;
			public const int ChkBox10X = 12;
			public const int ChkBox10Y = 65;
			public const int ChkBox11X = 12;
			public const int ChkBox11Y = 141;
			public const int ChkBox20X = 12;
			public const int ChkBox20Y = 65;
			public const int ChkBox30X = 12;
			public const int ChkBox30Y = 65;
			public const int BtnCancelX = 278;
			public const int BtnCancelY = 440;
			public const int BtnStartX = 588;
			public const int BtnStartY = 440;
		}

		// マルチ: パスワード入力
		public static class MultiPassword
		{
			/// <summary>
			/// The window is centred horizontally: 338 + 460 + 338 = 1136.
			/// </summary>
			public const int WinX = 338;
			public const int WinY = 120;
			public const int WinW = 460;
			public const int WinH = 400;
			public const int TitleX = 44;
			public const int TitleY = 16;
			public const int FrameX = 120;
			public const int FrameY = 80;
			public const int ChkBoxX = 12;
			public const int ChkBoxY = 65;
			public const int BtnNoX = 358;
			public const int BtnNoY = 420;
			public const int BtnYesX = 578;
			public const int BtnYesY = 420;
		}

		// マルチ: 参加 (Circle buttons 136x136)
		public static class MultiJoinUser
		{
			/// <summary>
			/// The 136 px buttons end at x 1116, 20 px from the right edge. They stack with a 24 px
			/// gap, at y 160..296 and 320..456.
			/// </summary>
			public const int BtnPassWordX = 980;
			public const int BtnPassWordY = 160;
			public const int BtnSearchX = 980;
			public const int BtnSearchY = 320;
		}
	}
}
