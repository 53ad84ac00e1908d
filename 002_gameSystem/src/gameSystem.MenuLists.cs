/*
 * Menu screens nested in gameSystem: a present box, item, enemy and reward lists, the magic stone
 * shop, a world map, and small holders for friends, battle words, the error belt and a shop price
 * list. The list classes wrap a CScrollList: Make or Open calls Init with a row-drawing callback,
 * Run is called each frame and returns true when the list used the input, Draw paints it, and
 * Release or Exit ends it. The present box and reward list also talk to the server and update the
 * user's data, then wait before taking input again. Make or Open must come before Run and Draw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	メニュー画面が作る一覧と窓
public partial class gameSystem
{
	//	プレゼントボックス（GSYS.cgi_present_list_tbl）。押した物を受け取る
	private class CPresentBox
	{
		/// <summary>
		/// Looked up on every use, so the nested classes keep no gameSystem reference of their own.
		/// </summary>
		static gameSystem g { get { return Renvitor.Wk.game_system; } }
		CScrollList _scrollList;
		int _x, _y, _trg;
		bool _isReady;

		public void Make(int aX, int aY, int aTrgKey)
		{
			_x = aX; _y = aY; _trg = aTrgKey;
			_isReady = false;
			// Starts the server request; with _isReady false, Run and Draw wait for the answer.
			GSYS.get_present_list();
		}

		//	一覧が入力を使ったら true
		public bool Run()
		{
			if (!_isReady)
			{
				// While the list is still arriving, Run reports the input as used so nothing
				// behind the box reacts.
				if (GSYS.present_list_get_wait() == 0) return true;
				_isReady = true;
				_scrollList = new CScrollList();
				// The scroll list is built only now, when the row count is known; 120-pixel rows
				// in a 360-pixel view show three at a time.
				_scrollList.Init(_x, _y, 752, 360, 752, 120, GSYS.cgi_present_list_tbl.Count, _trg, _drawPresent);
				_scrollList.SetScrollBar(true, 760, 360);
			}
			if (_scrollList.Run())
			{
				int idx = _scrollList.Result;
				// Only a result inside the table gives a present; any other result still counts as
				// used input.
				if (0 <= idx && idx < GSYS.cgi_present_list_tbl.Count)
				{
					Velroren.SndDrv.se_req_num(301);
					GSYS.PRESENT p = GSYS.cgi_present_list_tbl[idx];
					// A type not listed here credits nothing, but the present is still saved,
					// claimed and removed below.
					switch ((PresentType)p.type)
					{
					case PresentType.Coin: g._workUser.AddMedal(p.num); break;
					case PresentType.Exp: g._workUser.AddExp(p.num); break;
					case PresentType.MagicStone: g._workUser.AddMagicStone(p.num); break;
					case PresentType.FreeGachaPoint: g._workUser.AddGacyaPoint(p.num); break;
					case PresentType.Ether: g._workUser.staminaItem += p.num; break;
					case PresentType.GirlGachaTicket: g._workUser.girlGacyaTicket += p.num; break;
					case PresentType.MagicGachaTicket: g._workUser.magicGacyaTicket += p.num; break;
					case PresentType.DreamBook: g._workUser.dreamBookCnt += p.num; break;
					case PresentType.Item: g._workUser.ItemAdd(p.unit_id, p.num); break;
					// The girl goes into the catalogue only when MagicGirlAdd returns 0 or more.
					case PresentType.MagicGirl: if (0 <= g._workUser.MagicGirlAdd(p.unit_id, 0, DateTime.Now)) g._workUser.AddGirlCatalogue(PARAM_MAGICGIRL[p.unit_id].pictureBookNo); break;
					case PresentType.Magic: g._workUser.MagicAdd(p.unit_id, 0, DateTime.Now); break;
					case PresentType.SuperMagic: g._workUser.SuperMagicAdd(p.unit_id, 0, DateTime.Now); break;
					case PresentType.Live2D: g._workUser.AddL2D(p.unit_id); break;
					// Event point ids and gacha point types start at 1, so id 1 writes index 0;
					// ids outside the array are skipped.
					case PresentType.EventPoint: if (g._workUser.eventPointArray.IsAccess(p.unit_id - 1)) g._workUser.eventPointArray[p.unit_id - 1] += p.num; break;
					case PresentType.EvGacyaPt: if (g._workUser.evGacyaPtArray.IsAccess(p.evGacyaPtType - 1)) g._workUser.evGacyaPtArray[p.evGacyaPtType - 1] += p.evGacyaPt; break;
					}
					// Save locally, claim on the server by id, drop the row, then rebuild the list
					// with the new count. With 5 presents, tapping index 2 makes the old index 3
					// the new index 2 and the list 4 rows long.
					g.user_local_save();
					GSYS.get_present(p.id);
					GSYS.cgi_present_list_tbl.RemoveAt(idx);
					_scrollList.Init(_x, _y, 752, 360, 752, 120, GSYS.cgi_present_list_tbl.Count, _trg, _drawPresent);
				}
				return true;
			}
			return false;
		}

		void _drawPresent(int aIdx, int aX, int aY, bool aIsSelect)
		{
			// The table can shrink between frames, so an index past its end draws nothing.
			if (aIdx < 0 || aIdx >= GSYS.cgi_present_list_tbl.Count) return;
			GSYS.PRESENT p = GSYS.cgi_present_list_tbl[aIdx];
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ2, EWinWall.Light);
			g.mdWindowDraw(aX, aY, 752, 112, ref parts);
			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(-13172736);
			g.mdStringDraw(p.message ?? string.Empty, aX + KEY_DIR_20, aY + KEY_DIR_12, 0);
			g.mdStringDraw("x" + p.num, aX + 720, aY + KEY_DIR_12, 2);
			g.mdStringSize(KEY_DIR_6);
			// The limit date is drawn right-aligned under the count.
			g.mdStringDraw(p.limit_date.ToString("yyyy/MM/dd HH:mm"), aX + 720, aY + 76, 2);
		}

		public void Draw()
		{
			if (!_isReady)
			{
				// Until the list arrives, only the download indicator is drawn.
				g.draw_download(2, false, false);
				return;
			}
			_scrollList.Draw();
			// An empty table still draws the scroll list, with the message on top.
			if (GSYS.cgi_present_list_tbl.Count == 0)
			{
				g.mdStringSize(KEY_DIR_12);
				g.mdStringColor(-1);
				g.mdStringDraw("プレゼントはありません", 568, 320, 1);
			}
		}

		//	閉じて、残りの数を返す
		public int Release()
		{
			// Only the scroll list is dropped; the remaining presents stay in
			// GSYS.cgi_present_list_tbl, and their count is returned.
			if (_scrollList != null) _scrollList.Exit();
			_scrollList = null;
			return GSYS.cgi_present_list_tbl.Count;
		}
	}

	//	持っているアイテムの一覧
	private class CItemList
	{
		static gameSystem g { get { return Renvitor.Wk.game_system; } }
		public enum EZ_LIST_MODE
		{
			All,
		}
		const int DZ_LIST_W = 752, DZ_LIST_H = 392, DZ_ITEM_W = 752, DZ_ITEM_H = 96;
		CScrollList _scrollList;
		CKeyValueList<int, WorkItem> _list;

		public void Make(int aX, int aY, int aTrgKey, EZ_LIST_MODE aMode)
		{
			// Rows come from the list taken here; items gained later appear only after another
			// Make.
			_list = g._workUser.CopyItemList();
			_scrollList = new CScrollList();
			_scrollList.Init(aX, aY, DZ_LIST_W, DZ_LIST_H, DZ_ITEM_W, DZ_ITEM_H, _list.Count, aTrgKey, _drawItem);
			_scrollList.SetScrollBar(true, DZ_LIST_W, DZ_LIST_H);
		}
		void _drawItem(int aIdx, int aX, int aY, bool aIsSelect)
		{
			if (_list == null || aIdx < 0 || aIdx >= _list.Count) return;
			// An item id missing from PARAM_ITEM draws an empty name but still shows its count.
			ParamItem p = PARAM_ITEM.SafeGet(_list.AtKey(aIdx), null);
			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(-1);
			g.mdStringDraw(p != null ? p.name : string.Empty, aX + KEY_DIR_12, aY + KEY_DIR_12, 0);
			g.mdStringDraw("x" + _list.AtValue(aIdx).num, aX + DZ_ITEM_W - KEY_DIR_12, aY + KEY_DIR_12, 2);
		}
		public bool Run()
		{
			// False before Make and after Release.
			return _scrollList != null && _scrollList.Run();
		}
		public void DrawFrame(int aX, int aY, int aW, int aH)
		{
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Dark);
			g.mdWindowDraw(aX, aY, aW, aH, ref parts);
		}
		public void Draw(int aX, int aY)
		{
			if (_scrollList != null) _scrollList.Draw();
		}
		public void Release()
		{
			if (_scrollList != null) _scrollList.Exit();
			_scrollList = null;
			_list = null;
		}
	}

	//	図鑑に載る敵の一覧
	private class CEnemyList
	{
		static gameSystem g { get { return Renvitor.Wk.game_system; } }
		List<EnemyModel> _list = new List<EnemyModel>();
		CScrollList _scrollList;

		public int Result { get { return (_scrollList != null) ? _scrollList.Result : -1; } }

		public void Make(int aX, int aY, int aTrgKey, List<EnemyModel> aList)
		{
			// A null list is taken as empty, so the row count is 0.
			_list = aList ?? new List<EnemyModel>();
			_scrollList = new CScrollList();
			_scrollList.Init(aX, aY, CLayoutSetting.FriendListW, CLayoutSetting.FriendListH, CLayoutSetting.FriendListClipX, CLayoutSetting.FriendListClipY, _list.Count, aTrgKey, _drawEnemy);
		}
		void _drawEnemy(int aIdx, int aX, int aY, bool aIsSelect)
		{
			if (aIdx < 0 || aIdx >= _list.Count) return;
			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(-1);
			// Book numbers are padded to three digits: 7 shows as "No.007".
			g.mdStringDraw(string.Format("No.{0:000} {1}", _list[aIdx].pictureBookNo, _list[aIdx].name), aX + KEY_DIR_20, aY + KEY_DIR_12, 0);
		}
		public bool Run()
		{
			return _scrollList != null && _scrollList.Run();
		}
		public void Draw()
		{
			if (_scrollList != null) _scrollList.Draw();
		}
		public void Release()
		{
			if (_scrollList != null) _scrollList.Exit();
			_scrollList = null;
			_list = new List<EnemyModel>();
		}
	}

	//	魔法石ショップ（PARAM_SHOP）。押した商品を課金に渡す
	private class CMagicStoneShopList
	{
		static gameSystem g { get { return Renvitor.Wk.game_system; } }
		CScrollList _scrollList;
		List<ParamShop> _list;
		bool _isOpen;
		/// <summary>
		/// The one back button; Run closes the shop when mdTapCtrl returns KEY_DIR_7.
		/// </summary>
		MdTapTbl[] _back_tap = {
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1),
		};

		public void Open()
		{
			_list = new List<ParamShop>(PARAM_SHOP.Values);
			// Cheapest first: prices 480, 120, 960 sort as 120, 480, 960.
			_list.Sort((a, b) => a.price - b.price);
			_scrollList = new CScrollList();
			_scrollList.Init(192, 128, 752, 392, 752, 112, _list.Count, KEY_DIR_10, _drawShop);
			// Purchases are possible only once kakin_req_tbl is filled; until then, tapping a row
			// does nothing.
			g.kakin_req_tbl_get();
			_isOpen = true;
		}
		void _drawShop(int aIdx, int aX, int aY, bool aIsSelect)
		{
			if (_list == null || aIdx < 0 || aIdx >= _list.Count) return;
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ2, EWinWall.Light);
			g.mdWindowDraw(aX, aY, 752, 104, ref parts);
			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(-13172736);
			g.mdStringDraw(string.Format(Msg.MSG.msg_shopstone_amount, _list[aIdx].amount), aX + KEY_DIR_20, aY + KEY_DIR_12, 0);
			g.mdStringDraw(string.Format(Msg.MSG.msg_shopstone_price, _list[aIdx].price), aX + 720, aY + KEY_DIR_12, 2);
		}
		//	開いている（課金の途中も含む）間 true
		public bool Run()
		{
			if (!_isOpen) return false;
			// While a purchase is in progress, the list and back button are ignored and the shop
			// stays open.
			if (g.kakin_req_flg != 0) return true;
			if (_scrollList.Run())
			{
				int idx = _scrollList.Result;
				if (0 <= idx && idx < _list.Count && g.kakin_req_tbl != null)
				{
					// The mode is the product's position in kakin_req_tbl plus one, so position 2
					// gives mode 3; a product not in the table starts no purchase.
					int mode = Array.IndexOf(g.kakin_req_tbl, _list[idx].productId);
					if (mode >= 0) g.kakin_stone_req(mode + 1, _list[idx].price, _list[idx].amount);
				}
				return true;
			}
			// The back button is checked only on frames when the list did not use the input.
			if (g.mdTapCtrl(ref _back_tap) == KEY_DIR_7)
			{
				_scrollList.Exit();
				_scrollList = null;
				_isOpen = false;
			}
			// False on the frame the shop closes, so the caller sees it at once.
			return _isOpen;
		}
		public void Draw()
		{
			if (!_isOpen) return;
			g.mdFadeDraw(127);
			_scrollList.Draw();
			g.mdTapDraw(ref _back_tap);
		}
	}

	//	フレンド一覧（GSYS.friend_list_get の結果）
	private class CZFriendList
	{
		List<GSYS.FRIEND> _list;

		public void Init()
		{
			_list = GSYS.cgi_help_friend_list;
		}
		public List<GSYS.FRIEND> GetList()
		{
			// The current GSYS table comes first; the one taken at Init is used only when that is
			// null.
			return GSYS.cgi_help_friend_list ?? _list;
		}
		public void Exit()
		{
			_list = null;
		}
	}

	//	バトル中のセリフの編集元（WorkUser.customWords の写し）
	private class CZCustomWords
	{
		static gameSystem g { get { return Renvitor.Wk.game_system; } }
		public string[] Words { get; private set; }

		public void Init()
		{
			string[] src = g._workUser.customWords;
			// Edits to Words do not touch customWords; a null source gives an empty array.
			Words = (src != null) ? (string[])src.Clone() : new string[0];
		}
	}

	//	通信エラーの帯（Prefabs/Pref_ErrBelt の子 Text "Text"）
	private class CZErrorBelt : MonoBehaviour
	{
		public void SetText(string aText)
		{
			// Only a direct child named "Text" is used; without it, or without a Text component,
			// nothing changes.
			Transform t = transform.Find("Text");
			if (t == null) return;
			UnityEngine.UI.Text text = t.GetComponent<UnityEngine.UI.Text>();
			if (text != null) text.text = aText;
		}
	}

	//	その他メニューの魔法詳細窓（開いていない間は null）
	private class CZMagicDetailWindow : MonoBehaviour
	{
	}

	//	魔法石の商品一覧（PARAM_SHOP を値段順）
	private class CZShopStoneList
	{
		List<ParamShop> _list;

		public List<ParamShop> GetList()
		{
			// The sorted copy is rebuilt only when there is none or when PARAM_SHOP's count
			// differs from it.
			if (_list == null || _list.Count != PARAM_SHOP.Count)
			{
				_list = new List<ParamShop>(PARAM_SHOP.Values);
				_list.Sort((a, b) => a.price - b.price);
			}
			return _list;
		}
	}

	//	ワールドマップ（マップ画像とステージのアイコン）
	private class CWorldMap
	{
		static gameSystem g { get { return Renvitor.Wk.game_system; } }
		public static readonly float DZ_DEF_SCALE = 0.8f;
		/// <summary>
		/// The new-stage effect lasts 1.5 seconds; its stage appears after half of that.
		/// </summary>
		const float DZ_NEW_STAGE_TIME = 1.5f;

		struct Stage
		{
			public int x, y;
			public string name;
			public bool isClear, isNew;
		}
		int _w, _h;							// マップ画像の枚数（横 x 縦）
		int _pictNo = -1;
		List<Stage> _stageList = new List<Stage>();
		int _select = -1;
		float _zoom = 1f;
		int _newIdx = -1;
		float _newTime;

		public bool IsNewStage { get { return _newIdx >= 0; } }
		//	新しいステージの演出で、一覧の行を出す時になったら true
		public bool IsDrawNewStageList { get { return _newIdx >= 0 && _newTime >= DZ_NEW_STAGE_TIME / 2; } }

		//	aW x aH 枚のマップ画像
		public CWorldMap(int aW, int aH)
		{
			_w = aW; _h = aH;
		}
		public void Make(int aPictNo)
		{
			_pictNo = aPictNo;
			_zoom = 1f;
		}
		public void Release()
		{
			_pictNo = -1;
			_stageList.Clear();
			_select = -1;
			_newIdx = -1;
		}
		public void ClearStage()
		{
			_stageList.Clear();
		}
		public void SetStage(int aX, int aY, string aName, bool aIsClear, bool aIsNew)
		{
			Stage s = new Stage();
			s.x = aX; s.y = aY; s.name = aName; s.isClear = aIsClear; s.isNew = aIsNew;
			_stageList.Add(s);
		}
		public void SelectStage(int aIdx)
		{
			_select = aIdx;
		}
		public void SetZoom(float aZoom)
		{
			_zoom = aZoom;
		}
		public void NewStageStart(int aIdx)
		{
			_newIdx = aIdx;
			_newTime = 0f;
		}
		public void Run()
		{
			if (_newIdx < 0) return;
			// Time advances by one frame per Run, so Run must be called once a frame. With an FPS
			// of 30, the effect ends after 45 calls.
			_newTime += 1f / Renvitor.Def.FPS;
			if (_newTime >= DZ_NEW_STAGE_TIME) _newIdx = -1;
		}
		public void Draw()
		{
			if (_pictNo < 0) return;
			for (int i = 0; i < _stageList.Count; i++)
			{
				Stage s = _stageList[i];
				// The new stage stays hidden for the first 0.75 seconds, then is drawn like the
				// others.
				if (i == _newIdx && _newTime < DZ_NEW_STAGE_TIME / 2) continue;
				// Stage points are scaled by _zoom: (400, 200) at 0.8 draws at (320, 160).
				int x = (int)(s.x * _zoom), y = (int)(s.y * _zoom);
				g.mdStringSize(KEY_DIR_8);
				g.mdStringColor(i == _select ? unchecked((int)0xffffff40) : -1);
				g.mdStringDraw(s.name, x, y, 1);
				// A cleared stage shows CLEAR even if it is also marked new.
				if (s.isClear) g.mdStringDraw("CLEAR", x, y + KEY_DIR_12, 1);
				else if (s.isNew) g.mdStringDraw("NEW", x, y + KEY_DIR_12, 1);
			}
		}
	}
	//	思い出・イベントの報酬一覧
	private partial class CRewardList
	{
		//	一覧が入力を使ったら true。受け取れる行の「受け取る」（イベントは届いた行のタップ）で報酬をもらう
		public bool Run()
		{
			if (_scrollList == null) return false;
			// After a claim, all input is swallowed until cgi_end_chk() returns 1, then the list
			// takes taps again.
			if (_step == EStep.CommonWait)
			{
				if (GSYS.cgi_end_chk() == 1) _step = EStep.List;
				return true;
			}
			if (!_scrollList.Run()) return false;
			_index = _scrollList.Result;
			// Outside memories, tapping a claimable row claims it. The flags flip before the
			// server answers, so the row cannot be claimed twice.
			if (_type != EType.MemorysRecord && 0 <= _index && _index < RewardList.Count && RewardList[_index].isCanGet)
			{
				RewardDisp e = RewardList[_index];
				e.isCanGet = false;
				e.isAcquired = true;
				_isUpdate = true;
				Velroren.SndDrv.se_req_num(301);
				GSYS.event_reward_get(_pointNo, e);
				_step = EStep.CommonWait;
			}
			// Memories need the row's button (ButtonResult 0). Coins, exp, stones and magic are
			// added locally first, then the server is told and a save is requested.
			if (_type == EType.MemorysRecord && _scrollList.ButtonResult == 0 && 0 <= _index && _index < RewardList.Count && RewardList[_index].isCanGet)
			{
				RewardDisp d = RewardList[_index];
				d.isCanGet = false;
				d.isAcquired = true;
				g._workUser.medal += d.coin;
				g._workUser.exp += d.exp;
				g._workUser.magicStone += d.magickStone;
				if (d.magicArray != null) foreach (RewardUnit u in d.magicArray) g._workUser.MagicAdd(u.id, 0, DateTime.Now);
				_isUpdate = true;
				Velroren.SndDrv.se_req_num(301);
				CServerBridge.MemorysRecordRecieve(d.point);
				GSYS.www_save_req();
				_step = EStep.CommonWait;
			}
			return true;
		}

		public void Draw()
		{
			if (_scrollList != null) _scrollList.Draw();
		}

		void _drawRewardRow(int aIdx, int aX, int aY, string aHead)
		{
			if (RewardList == null || aIdx < 0 || aIdx >= RewardList.Count) return;
			RewardDisp d = RewardList[aIdx];
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ2, d.isAcquired ? EWinWall.Dark : EWinWall.Light);
			// The frame is KEY_DIR_8 shorter than the row pitch, leaving a gap between rows.
			g.mdWindowDraw(aX, aY, CLayoutSetting.FriendListItemX, CLayoutSetting.FriendListItemY - KEY_DIR_8, ref parts);
			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(-13172736);
			g.mdStringDraw(aHead + d.point, aX + KEY_DIR_20, aY + KEY_DIR_12, 0);
			string item = string.Empty;
			for (int i = 0, n; i < d.Count; i++) item += (i > 0 ? "　" : string.Empty) + d.GetDesc(i, out n) + (n > 0 ? " x" + n : string.Empty);
			g.mdStringDraw(item, aX + KEY_DIR_20, aY + 56, 0);
		}
		void _drawEventList(int aIdx, int aX, int aY, bool aIsSelect)
		{
			_drawRewardRow(aIdx, aX, aY, "ポイント ");
			//	届いた（受け取れる）セット・受け取ったセットの印
			if (RewardList != null && aIdx < RewardList.Count && (RewardList[aIdx].isCanGet || RewardList[aIdx].isAcquired))
			{
				// Right-aligned at the row's right edge: 達成 while claimable, 受け取り済み once taken.
				g.mdStringDraw(RewardList[aIdx].isCanGet ? "達成" : "受け取り済み", aX + CLayoutSetting.FriendListItemX - KEY_DIR_20, aY + KEY_DIR_12, 2);
			}
		}
		void _drawMemorysRecordList(int aIdx, int aX, int aY, bool aIsSelect)
		{
			_drawRewardRow(aIdx, aX, aY, "思い出 ");
			// The button sprite is switched for every row as it is drawn: 751 while claimable, 753
			// otherwise.
			if (RewardList != null && aIdx < RewardList.Count) _scrollList.ChangeBtnPtn(0, RewardList[aIdx].isCanGet ? 751 : 753);
		}
	}
	private partial class CMagicList
	{
		public void SetDisable(int aNo)
		{
			// The one-argument form always disables.
			SetDisable(aNo, true);
		}
	}

	public partial class CWebView
	{
		//	メニューの見出しの下に、画面いっぱいで開く（ガチャの説明など）
		public static void Open(string aUrl)
		{
			// Fixed offsets 0, 71, 0, 0 go to the five-argument Open.
			Open(aUrl, 0, 71, 0, 0);
		}
	}
}
