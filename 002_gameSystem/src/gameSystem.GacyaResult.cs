/*
 * Holds the state of a gacha draw and its result list, and the gacha menu's list of open gachas.
 * CZGacyaResultList copies the drawn items and bonus items out of GSYS in Init, matches the effect
 * count and lock flags to them in Start, and drops them in Exit, which also empties the GSYS lists
 * when asked. gacya_result_get adds each drawn girl or magic to the user's work data and fills the
 * fields the list displays, and gacya_pay takes the button's price from the matching currency. The
 * menu part keeps web images loaded only for the shown gacha and its two neighbours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//	ガチャの結果演出と結果一覧
public partial class gameSystem
{
	//	ガチャのボタン一つ（単発・連発）
	public class GachaBtn
	{
		public enum Kind
		{
			/// <summary>
			/// Nil matches no case in gacya_pay, so a button of this kind takes nothing from the
			/// user.
			/// </summary>
			Nil = -1,
			MgcStone,
			ChargeStone,
			FreeStone,
			FreePoint,
			GirlTicket,
			MgcTicket,
			EventPoint,
		}
		public Kind kind = Kind.Nil;
		public int num;
		public int cost;
		public int have;
		public int event_id;	//	ガチャの Event ID（EventPoint で払う物）
		public bool enough;
		public string name = string.Empty;
	}

	//	引いた結果（GSYS.cgi_gacha_result）とおまけ（GSYS.cgi_gacha_bonus）
	private class CZGacyaResultList
	{
		List<ParamGacyaResult> _list;
		List<ParamGacyaResult> _bonus;

		/// <summary>
		/// The List constructor copies the element references, so clearing the GSYS lists in
		/// Exit(true) does not empty _list or _bonus; the ParamGacyaResult objects themselves stay
		/// shared with GSYS.
		/// </summary>
		public void Init()
		{
			_list = new List<ParamGacyaResult>(GSYS.cgi_gacha_result);
			_bonus = new List<ParamGacyaResult>(GSYS.cgi_gacha_bonus);
		}
		//	一覧を出す前に、演出の数と今のロック状態をそろえる
		public void Start()
		{
			gameSystem g = Renvitor.Wk.game_system;
			// One effect per drawn item, so the count equals the number of results; the bonus
			// items are not counted.
			g.event_gacya_cnt = _list.Count;
			foreach (ParamGacyaResult r in _list)
			{
				// idx was filled by gacya_result_get, so this must run after it; an item with a
				// negative idx reads as unlocked.
				r.lock_flg = g.gacya_item_lock_chk(r.mode, r.idx);
			}
		}
		public List<ParamGacyaResult> GetList()
		{
			return _list;
		}
		public List<ParamGacyaResult> GetBonus()
		{
			return _bonus;
		}
		//	SR以上の魔法少女がいるか
		public bool HaveRare()
		{
			// Only mode 1 entries (girls) are checked; a girl id that SafeGet returns null for is
			// skipped, and the test relies on the order of RareType values, SR and above counting.
			foreach (ParamGacyaResult r in _list)
			{
				if (r.mode == 1)
				{
					ParamMagicGirl mg = PARAM_MAGICGIRL.SafeGet(r.id, null);
					if (mg != null && mg.rare >= RareType.SR) return true;
				}
			}
			return false;
		}
		public bool HaveGirl()
		{
			return _list.Exists(r => r.mode == 1);
		}
		/// <summary>
		/// The local lists are dropped in every case; aIsClear decides only whether the shared GSYS
		/// lists are emptied too.
		/// </summary>
		public void Exit(bool aIsClear)
		{
			if (aIsClear)
			{
				GSYS.cgi_gacha_result.Clear();
				GSYS.cgi_gacha_bonus.Clear();
			}
			_list = null;
			_bonus = null;
		}
	}

	/// <summary>
	/// Null outside a result display, which gacya_is_present checks before reading the list.
	/// </summary>
	private CZGacyaResultList m_GacyaResultList;
	private ParamGacyaResult m_CheckGacyaResult;
	private GachaBtn m_GacyaPay;		//	引いているガチャのボタン（代金）
	private CScrollList _gacyaResultScrollList;
	private CCoroutine m_GacyaResultFadeCor;
	private CCoroutine m_GacyaResultCor;
	private MoviePlayer m_moviePlayer;
	private GameObject m_moviePlayerObj;
	private GameObject m_GacyaResultWinObj;
	private Camera m_GacyaResultWinCam;
	private CMagicGirlImage m_GacyaResultGirlImage;
	private CMagicGirlImage GirlBustUp;
	private string m_GacyaResultMenuEfeName;
	private string m_GacyaResultCharEfeName = string.Empty;
	private bool m_GacyaNextTrg;
	private int event_gacya_idx;
	/// <summary>
	/// Set by CZGacyaResultList.Start to the number of drawn items.
	/// </summary>
	private int event_gacya_cnt;
	private int m_iCurBonus;
	private int m_iBonusWinCount;
	private int m_GacyaResultObiPtnA = -1;
	private int m_GacyaResultObiPtnB = -1;
	private float m_GacyaResultObiScale = 100;
	private int m_GacyaResultObiOffsetX;
	private float m_GacyaResultCharAlpha;
	private int m_GacyaResultCharWinOffsetX;
	private int m_GacyaResultCharEfeOffsetX;
	private bool m_GacyaResultCharEfeEnable;
	private float m_GacyaResultWinAlpha;
	private float m_GacyaResultRankScale = 100;
	private float m_GacyaResultRankAlpha;
	//	イベントガチャポイントのアイコン
	private CWebImage[] m_aEvGPt = _newWebImages(CGameSetting.EvGacyaPointMax);

	private static Pos2Int pos_gacya_result_header;
	private static Pos2Int pos_gacya_win_scroll_bar_gap;
	private static Pos2Int pos_gacya_list_ofs;
	private static Pos2Int pos_gacya_list_icon;
	private static Pos2Int pos_gacya_list_name;
	private static Pos2Int pos_gacya_list_name_zoku;
	private static Pos2Int pos_gacya_list_name_mag;
	private static Pos2Int pos_gacya_list_name_mag_sp;
	private static Pos2Int pos_gacya_list_icon_mag;
	private static Pos2Int pos_gacya_list_icon_mag_sp;
	private static Pos2Int pos_gacya_list_icon_new;
	private static Pos2Int pos_gacya_list_setumei_mag;
	private static Pos2Int pos_gacya_list_header_mp;
	private static RectInt rect_gacya_win_base;
	private static RectInt rect_gacya_win_scroll_ofs;
	private static RectInt rect_gacya_list;
	private static RectInt rect_gacya_list_btn_lock;
	private static int font_size_gacya_list;
	private static int font_col_gacya_list;
	private static int ds_type_gacya_list;

	private MdTapTbl[] event_skip_tap = {
		new MdTapTbl(1002, 0, 22, 10, ETapNew.Diamond, ETapNewState.Negative, "スキップ", null, 18, 0, -1)
	};
	private MdTapTbl[] event_all_skip_tap = {
		new MdTapTbl(1002, 64, 23, 11, ETapNew.Diamond, ETapNewState.Negative, "全スキップ", null, 18, 0, -1)
	};
	private MdTapTbl[] event_back_tap = {
		new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1)
	};
	private MdTapTbl[] bonus_ok_tap = {
		new MdTapTbl(CLayoutSetting.DialogBtnX, CLayoutSetting.DialogBtnY, 22, 10, ETapNew.Square, ETapNewState.Positive, "確認", null, 22, 0, -1)
	};
	private MdTapTbl[] event_kakusei_tap = {
		new MdTapTbl(924, KEY_DIR_MAX, 22, 10, ETapNew.Square, ETapNewState.Positive, "確認", null, 22, 0, -1)
	};
	private MdTapTbl[] event_kakunin_tap = {
		new MdTapTbl(924, KEY_DIR_MAX, 22, 10, ETapNew.Square, ETapNewState.Positive, "確認", null, 22, 0, -1)
	};

	private static CWebImage[] _newWebImages(int aNum)
	{
		// A negative aNum gives an empty array rather than an exception.
		CWebImage[] a = new CWebImage[Math.Max(aNum, 0)];
		for (int i = 0; i < a.Length; i++) a[i] = new CWebImage(string.Empty, false);
		return a;
	}

	//	mode 1:魔法少女 2:魔法 のロックを切り替える
	private void gacya_item_lock_set(int aMode, int aIdx)
	{
		// A negative idx is the marker gacya_result_get leaves for an item not added to the box,
		// so there is nothing to lock.
		if (aIdx < 0) return;
		if (aMode == 1) _workUser.MagicGirlFlipLock(aIdx);
		else if (aMode == 2) _workUser.MagicFlipLock(aIdx);
	}
	private bool gacya_item_lock_chk(int aMode, int aIdx)
	{
		if (aIdx < 0) return false;
		if (aMode == 1) return _workUser.IsMagicGirlLock(aIdx);
		if (aMode == 2) return _workUser.IsMagicLock(aIdx);
		return false;
	}
	//	引いた魔法少女・魔法を持ち物に入れ、一覧に出す名前などを埋める
	private void gacya_result_get(ParamGacyaResult r)
	{
		if (r.mode == 1 && PARAM_MAGICGIRL.IsAccess(r.id))
		{
			ParamMagicGirl mg = PARAM_MAGICGIRL[r.id];
			// The girl's new flag is whatever AddGirlCatalogue returns; ids that IsAccess rejects
			// leave r unchanged.
			r.new_flg = _workUser.AddGirlCatalogue(mg.pictureBookNo);
			r.idx = _workUser.MagicGirlAdd(r.id, 0, DateTime.Now);
			r.name = mg.name; r.zoku = mdAttrString(mg.attr); r.rareType = mg.rare;
			r.mag_name = PARAM_ACTION.IsAccess(mg.magic) ? PARAM_ACTION[mg.magic].name : string.Empty;
		}
		else if (r.mode == 2 && PARAM_ACTION.IsAccess(r.id))
		{
			ParamAction ac = PARAM_ACTION[r.id];
			// Read before MagicAdd, so the flag reflects the catalogue as it was before this magic
			// was added.
			r.new_flg = !_workUser.IsMagicCatalogue(ac.pictureBookNo);
			r.idx = _workUser.MagicAdd(r.id, 0, DateTime.Now);
			r.name = ac.name; r.zoku = mdAttrString(ac.attr); r.setumei = ac.desc; r.mp = ac.mp; r.rareType = ac.rare;
		}
	}
	//	引いたボタンの払い方で、代金を持ち物から引く（サーバーも同じ代金を自分の財布から引き、足りなければ引かせない）
	private void gacya_pay(GachaBtn aBtn)
	{
		switch (aBtn.kind)
		{
		case GachaBtn.Kind.ChargeStone:
		case GachaBtn.Kind.FreeStone:
		// All three stone kinds take from the one magic stone total through AddMagicStone.
		case GachaBtn.Kind.MgcStone:	_workUser.AddMagicStone(-aBtn.cost); break;
		case GachaBtn.Kind.FreePoint:	_workUser.AddGacyaPoint(-aBtn.cost); break;
		case GachaBtn.Kind.GirlTicket:	_workUser.girlGacyaTicket -= aBtn.cost; break;
		case GachaBtn.Kind.MgcTicket:	_workUser.magicGacyaTicket -= aBtn.cost; break;
		// event_id counts from 1, so event 3 pays from slot 2; an id outside the array takes
		// nothing.
		case GachaBtn.Kind.EventPoint:	if (_workUser.evGacyaPtArray.IsAccess(aBtn.event_id - 1)) _workUser.evGacyaPtArray[aBtn.event_id - 1] -= aBtn.cost; break;
		}
	}
	//	ボックスがいっぱいでプレゼントボックスに送られた物があるか
	private bool gacya_is_present()
	{
		if (m_GacyaResultList == null || m_GacyaResultList.GetList() == null) return false;
		// A negative idx on a girl or magic is what this check reads as sent to the present box.
		return m_GacyaResultList.GetList().Exists(r => (r.mode == 1 || r.mode == 2) && r.idx < 0);
	}

	private partial class CMenuGacya : CMenuBase
	{
		//	ガチャ画面の背景エフェクト（一つだけ）
		private void _makeEfe()
		{
			// The effect is made only while no name is held, so repeated calls never stack
			// effects; _killEfe clears the name so the next call makes it again.
			if (string.IsNullOrEmpty(m_GacyaMenuEfeName)) m_GacyaMenuEfeName = g.mdMenuEffectMake(300, 0, 320, 0, 1);
		}
		private void _killEfe()
		{
			if (!string.IsNullOrEmpty(m_GacyaMenuEfeName)) g.mdMenuEffectKill(m_GacyaMenuEfeName);
			m_GacyaMenuEfeName = null;
		}

		//	開催中のガチャを並べる
		private void _makeGacyaList()
		{
			// The three lists are refilled in step, and position n in each describes the same
			// gacha; _indexList maps that position back to its index in cgi_gacha_list.
			_indexList.Clear();
			_urlList.Clear();
			_iconList.Clear();
			DateTime now = DateTime.Now;
			for (int i = 0; i < GSYS.cgi_gacha_list.Count; i++)
			{
				GSYS.GACHA gacha = GSYS.cgi_gacha_list[i];
				// Both ends inclusive: a gacha is listed from its start time up to and including
				// its end time.
				if (gacha.start_time <= now && now <= gacha.end_time)
				{
					_indexList.Add(i);
					_urlList.Add(gacha.image_url);
					// Only event gachas (event_id above 0) get an icon path; the empty string is
					// what _loadUnloadWebImg reads as no icon.
					_iconList.Add(gacha.event_id > 0 ? Msg.MSG.COMMON_EVGACYA_MASTER + gacha.event_id + ".png" : string.Empty);
				}
			}
			// Both arrays start with null entries; images are created lazily by _loadUnloadWebImg.
			m_aWebImg = new CWebImage[_indexList.Count];
			m_aWebIcn = new CWebImage[_indexList.Count];
		}

		//	見えているガチャ（前後一つずつ）の画像だけ読み、ほかは捨てる
		private void _loadUnloadWebImg(int aItemNo)
		{
			if (m_aWebImg == null) return;
			for (int i = 0; i < m_aWebImg.Length; i++)
			{
				// For aItemNo 4, items 3, 4 and 5 are kept or loaded and every other loaded item
				// is released.
				bool near = Math.Abs(i - aItemNo) <= 1;
				if (near && m_aWebImg[i] == null)
				{
					m_aWebImg[i] = new CWebImage(_urlList[i]);
					if (_iconList[i].Length > 0) m_aWebIcn[i] = new CWebImage(_iconList[i]);
				}
				else if (!near && m_aWebImg[i] != null)
				{
					m_aWebImg[i].Release();
					m_aWebImg[i] = null;
					// The icon is created only together with its image, so it is released together
					// with it too.
					if (m_aWebIcn[i] != null)
					{
						m_aWebIcn[i].Release();
						m_aWebIcn[i] = null;
					}
				}
			}
		}
	}
}
