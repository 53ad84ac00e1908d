/*
 * Holds the working fields of several menu screens and the small steps their phase flows call.
 * Most lists follow a Begin, Run, End pattern: Begin builds the list widget and sets the
 * background, Run is called each frame and reports a press or back, and End releases the list and
 * restores the background. Where a detail view exists, Run drives only the open detail until that
 * detail's own back closes it. This file also covers the volume option, the friend list, building
 * the world list, and the enemy catalogue order. Nested classes reach the shared game system
 * through g.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	各メニュー画面の作業領域と、画面をまたぐ小さな処理
public partial class gameSystem
{
	partial class CMenuMagic : CMenuBase
	{
		private const int PHASE_MENU_BASIC = 1;
		private const int PHASE_COMPOSE = 2;
		private const int PHASE_MAGIC = 4;
		private bool m_bForceTuto;				// 融合チュートリアルを強制する
		private CMagicList _magicList;
		private CScrollList _compMagicList;
		private CMagicDetail _magicDetail;
		private DetailMode _detailMode;
		private int _magicResult = -1;
		private int _drawMode;
		private int _step;
		private int _btnCnt;
		private int _btnMax;
		private int _composeMagic;				// 1 から。0 は未選択
		private int[] _composeMaterial;			// 素材の魔法番号 + 1
		private int[] _selectSave;
		private bool _composeFirstSelect;
		private int _composeWaitStep;
		private int _composeUseMedal;
		private int _evolutionMagic;
		private int _evolutionAfterId;
		private EvoMat[] _evolutionMaterial;
		private int _evolutionUseMedal;
	}

	partial class CMenuMagicGirl : CMenuBase
	{
		public static int PhaseMagicGirlList { get { return 4; } }
		private CMagicGirlList _magicGirlList = new CMagicGirlList();
		private CScrollList _compMagicGirlList = new CScrollList();
		private CMagicGirlDetail _girlDetail;
		private CItemList _itemList = new CItemList();
		private DetailMode _detailMode;
		private int _girlResult = -1;
		private int _step;
		private int _drawMode;
		private int _girlIdx;
		private int[] _composeMaterial;
		private GameObject m_SphereBoard;
		private CZTaskSphereBoard m_SphereTask;
		private int m_eForceTuto;				// 強制するチュートリアル 1:融合 2:成長盤
		private bool m_bBoardAlive;

		//	固有魔法強化：まず強化元の少女を選ぶ一覧を出す
		private void ComposeBegin()
		{
			// One material slot for each selectable girl, sized by
			// CGameSetting.MagicGirlSelectMax.
			_composeMaterial = new int[CGameSetting.MagicGirlSelectMax];
			_composeGirl = 0;
			ComposeBaseList();
			_drawMode = 3;
			Phase = 2;
			// Cleanup stored on the system: it closes an open detail and then ends the compose
			// flow. md_menu_init resets GoHomeSub to null.
			g.GoHomeSub = delegate
				{
					if (_girlDetail != null) _girlDetail.Close();
					ComposeEnd();
				};
			g._backGround.ChangeNormal(CBackGround.BG_GIRL);
		}
		private MdTapTbl[] _list_tap = {
			new MdTapTbl(976, 300, 22, 10, ETapNew.Circle, ETapNewState.Negative, "売却", null, 22, 0, -1),
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1),
		};
		private MdTapTbl[] _sale_tap = {
			new MdTapTbl(976, 440, 22, 10, ETapNew.Circle, ETapNewState.Positive, "売却", null, 22, 0, -1),
			new MdTapTbl(976, 300, 23, 11, ETapNew.Circle, ETapNewState.Negative, "キャンセル", null, 22, 0, -1),
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1),
		};
		private MdTapTbl[] _ok_ng_tap = {
			new MdTapTbl(CLayoutSetting.DialogNoX, CLayoutSetting.DialogBtnY, 22, 10, ETapNew.Square, ETapNewState.Negative, Msg.MSG.dialog_cancel, null, 22, 0, -1),
			new MdTapTbl(CLayoutSetting.DialogYesX, CLayoutSetting.DialogBtnY, 23, 11, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22, 0, -1),
		};
		private MdTapTbl[] _back_tap = {
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1),
		};
		private MdTapTbl[] _awake_tap = {
			new MdTapTbl(976, 440, 22, 10, ETapNew.Circle, ETapNewState.Positive, "覚醒", null, 22, 0, -1),
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1),
		};

		//	成長盤（Root_SphereBoard）が開いているか
		public static bool IsSphereBoardAlive()
		{
			// Looked up by name on each call, so the result follows the scene rather than
			// m_bBoardAlive. GameObject.Find returns only active objects, so an inactive board
			// counts as closed.
			return GameObject.Find("Root_SphereBoard") != null;
		}
	}

	partial class CMenuShop : CMenuBase
	{
		public static int PhaseMagicGirlBoxExpand { get { return 11; } }
		public static int PhaseMagicBoxExpand { get { return 12; } }
		private int m_iNoticeId;
		private int m_iMoneyLimit;
		private CScrollList _scrollList;
		private CZShopStoneList m_ShopStoneList = new CZShopStoneList();
		private MdTapTbl[] _shopCheckAfter_tap = {
			new MdTapTbl(CLayoutSetting.DialogBtnX, CLayoutSetting.DialogBtnY, 22, 10, ETapNew.Square, ETapNewState.Positive, "確認", null, 22, 0, -1),
		};
	}

	partial class CMenuOther : CMenuBase
	{

		//	通信待ちが終わったら次の画面へ
		private void CBNextPhase()
		{
			// m_iNextPhase must be set before the wait starts. This only copies it.
			Phase = m_iNextPhase;
		}

		private MdTapTbl[] _volume_tap;		// 音量の段階ボタン（BGM・SE・VOICE の 0～5、result = 行 * 6 + 段階）

		//	表示設定（音量の段階 0～5）：押された段階にして、すぐ反映する
		private void ExecOption()
		{
			if (_volume_tap == null)
			{
				// The buttons are built once. 18 buttons are 3 rows of 6, where i % 6 is the step
				// and column and i / 6 is the row. For example, i 8 is row 1, step 2, at x 584 and
				// y 244.
				_volume_tap = new MdTapTbl[18];
				for (int i = 0; i < _volume_tap.Length; i++) _volume_tap[i] = new MdTapTbl(440 + i % 6 * 72, 180 + i / 6 * 64, 64, 48, 26 + i, i, (i % 6).ToString(), null, 22);
			}
			int r = g.mdTapCtrl(ref _volume_tap);
			// r / 6 picks the row and r % 6 the step. For example, r 13 sets row 2 to step 1, and
			// a negative r changes nothing.
			if (r >= 0) m_aiSelectedVol[r / 6] = r % 6;
			for (int i = 0; i < m_afVolume.Length && i < m_aiSelectedVol.Length; i++)
			{
				// Steps 0..5 map to 0.0..1.0 in fifths, so step 3 gives 0.6. This runs every
				// frame, so a press takes effect at once.
				m_afVolume[i] = m_aiSelectedVol[i] / 5f;
			}
			// Index 0 is BGM, which is also scaled by DZ_BGM_FIX. Index 1 is SE and index 2 is
			// voice.
			Velroren.SndDrv.bgm_vol = m_afVolume[0] * DZ_BGM_FIX;
			Velroren.SndDrv.se_vol = m_afVolume[1];
			Velroren.SndDrv.voice_vol = m_afVolume[2];
		}

		//	図鑑（魔法少女）
		private void MagicGirlBegin(List<ParamMagicGirl> aList)
		{
			_magicGirlList.Make(CLayoutSetting.MagicGirlList.WinBackX + CLayoutSetting.MagicGirlList.ListX, CLayoutSetting.MagicGirlList.WinBackY + CLayoutSetting.MagicGirlList.ListY, KEY_DIR_20, 1, CMagicGirlList.EZ_LIST_MODE.Catalogue, aList);
			_girlDetail = new CMagicGirlDetail();
			_girlDetail.Make(CMagicGirlDetail.EZ_MODE.Catalogue, aList);
			_girlResult = -1;
			g._backGround.ChangeScroll();
		}
		//	押した少女（出会った少女）の詳細を開く。開いている間は詳細だけを動かす（その戻るで閉じる）
		private bool MagicGirlRun(int aDrawMode)
		{
			// Cleared every frame, so MagicGirlResult reports only a press made in this frame.
			_girlResult = -1;
			// While the detail is open, the list gets no input. When the detail's Run returns
			// true, it closes and the list works again on the next frame.
			if (_girlDetail != null && _girlDetail.IsRun)
			{
				if (_girlDetail.Run()) _girlDetail.Close();
				return true;
			}
			if (_magicGirlList.Run())
			{
				_girlResult = _magicGirlList.Result();
				// Only indexes inside m_GirlCtlgList open a detail. Any other result still returns
				// true, with no detail.
				if (0 <= _girlResult && _girlResult < m_GirlCtlgList.Count)
				{
					_girlDetail.Open(_girlResult, KEY_DIR_25, g._magicGirlImage, false);
				}
				return true;
			}
			return false;
		}
		private int MagicGirlResult()
		{
			return _girlResult;
		}
		private void MagicGirlEnd()
		{
			_magicGirlList.Release();
			if (_girlDetail != null)
			{
				_girlDetail.Release();
				_girlDetail = null;
			}
			g._backGround.ChangeNormal(CBackGround.BG_LIBRARY);
		}

		//	図鑑（魔法）
		private void MagicBegin(List<ParamAction> aList)
		{
			_magicList.Make(CLayoutSetting.MagicList.WinBackX + CLayoutSetting.MagicList.ListX, CLayoutSetting.MagicList.WinBackY + CLayoutSetting.MagicList.ListY, KEY_DIR_20, 1, (int)CMagicList.EZ_LIST_MODE.Catalogue, aList);
			if (_magicDetail == null)
			{
				_magicDetail = new CMagicDetail();
				_magicDetail.Make();
			}
			g._backGround.ChangeScroll();
		}
		//	戻るが押されたら true。項目を押したら詳細を開く
		private bool MagicListRun()
		{
			// While the detail is open, both the list and the back button are skipped, so this
			// returns false.
			if (_magicDetail.IsRun) return false;
			if (_magicList.Run() == TRUE)
			{
				int idx = _magicList.Result();
				// The detail opens by the catalogue entry's id, not by the list index. CatalogueId
				// is checked against m_MagicCtlgList's bounds first.
				if (0 <= idx && _magicList.CatalogueId >= 0 && _magicList.CatalogueId < m_MagicCtlgList.Count)
				{
					_magicDetail.Open(m_MagicCtlgList[_magicList.CatalogueId].id, KEY_DIR_25, -1, -1, -1, -1);
				}
				// A list press never counts as back, even when no detail opened.
				return false;
			}
			return g.mdTapCtrl(ref _otherBtnBack_tap) == KEY_DIR_7;
		}
		private void MagicEnd()
		{
			_magicList.Release();
			g._backGround.ChangeNormal(CBackGround.BG_LIBRARY);
		}

		//	画面下に文字入力欄を出す
		private void SetInputArea(string aText, int aLength)
		{
			// A null text becomes empty, so m_strInput and CTextInput never receive null.
			m_strInput = aText ?? string.Empty;
			m_bDrawInput = true;
			CTextInput.Create(168, 560, 800, KEY_DIR_28, aLength, m_strInput, KEY_DIR_8);
			CTextInput.SetActive(true);
		}

		//	通信に失敗した：知らせてから元の画面へ
		private void GoErrorDisp()
		{
			ErrorDisp(Msg.MSG.ERROR_SERVER_TRANS, null, 3000f);
			// The phase returns to m_iBackPhase in the same call that queues the error, so the
			// caller does not wait on the message.
			Phase = m_iBackPhase;
		}

		//	フレンド一覧・承認待ち一覧（GSYS.friend_list_get の結果）を出す
		private void ShowFriendList(int aTrgKey)
		{
			m_FriendList.Init();
			// The row count comes from the list after Init. m_bNoData uses the same count below.
			_scrollList.Init(CLayoutSetting.FriendListX, CLayoutSetting.FriendListY, CLayoutSetting.FriendListW, CLayoutSetting.FriendListH, CLayoutSetting.FriendListClipX, CLayoutSetting.FriendListClipY, m_FriendList.GetList().Count, aTrgKey, _drawFriend);
			_scrollList.SetScrollBar(true, CLayoutSetting.FriendListScrX, CLayoutSetting.FriendListScrY, false);
			_scrollList.SetInputArea(CLayoutSetting.FriendListItemX, CLayoutSetting.FriendListItemY);
			//	行のボタン：フレンド一覧 (10) は 解除、承認待ち一覧 (11) は 承認・拒否
			if (aTrgKey == 10) _scrollList.AddButton(new SButton(624, KEY_DIR_20, 134, 70, 751, "解除", KEY_DIR_8, 100, 100, -13172736));
			else
			{
				_scrollList.AddButton(new SButton(476, KEY_DIR_20, 134, 70, 751, "承認", KEY_DIR_8, 100, 100, -13172736));
				_scrollList.AddButton(new SButton(624, KEY_DIR_20, 134, 70, 751, "拒否", KEY_DIR_8, 100, 100, -13172736));
			}
			m_bNoData = m_FriendList.GetList().Count == 0;
		}
		private void _drawFriend(int aIdx, int aX, int aY, bool aIsSelect)
		{
			List<GSYS.FRIEND> list = m_FriendList.GetList();
			// Indexes outside the current friend list draw nothing.
			if (aIdx < 0 || aIdx >= list.Count) return;
			g.mdWindowDraw(aX, aY, CLayoutSetting.FriendListItemX, CLayoutSetting.FriendListItemY - KEY_DIR_8, ref friendFrameParts);
			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(-1);
			g.mdStringDraw(list[aIdx].name, aX + KEY_DIR_20, aY + KEY_DIR_12, 0);
		}

		//	アドベンチャー回想：世界の一覧
		private void AdvTypeListBegin(List<int> aWorldList)
		{
			_advTypeList.Make(CLayoutSetting.FriendListX, CLayoutSetting.FriendListY, KEY_DIR_10, aWorldList);
		}
		private bool AdvTypeListRun(int aDrawMode)
		{
			_drawMode = aDrawMode;
			// True only when the list is finished and gives an index of 0 or more.
			return _advTypeList.Run() && _advTypeList.Result >= 0;
		}
		private void AdvTypeListEnd()
		{
			_advTypeList.Release();
		}
		//	その世界のシーン一覧
		private void AdvListBegin(List<int> aList, List<int> aStageList)
		{
			_advList.Make(CLayoutSetting.FriendListX, CLayoutSetting.FriendListY, KEY_DIR_10, aList, aStageList);
		}
		private bool AdvListRun(int aDrawMode)
		{
			_drawMode = aDrawMode;
			return _advList.Run();
		}
		private void AdvListEnd()
		{
			_advList.Release();
		}

		//	敵の図鑑：押した敵の詳細を開き、開いている間は詳細だけを動かす（その戻るで閉じる）
		private void EnemyListBegin(List<EnemyModel> aList)
		{
			_enemyList.Make(CLayoutSetting.FriendListX, CLayoutSetting.FriendListY, KEY_DIR_10, aList);
			_enemyResult = -1;
		}
		private bool EnemyListRun(int aDrawMode)
		{
			_drawMode = aDrawMode;
			_enemyResult = -1;
			// Same as the girl list: while the detail is open, only the detail runs, and its own
			// back closes it.
			if (_enemyDetail != null && _enemyDetail.IsRun)
			{
				if (_enemyDetail.Run()) _enemyDetail.Close();
				return true;
			}
			if (!_enemyList.Run()) return false;
			_enemyResult = _enemyList.Result;
			// The detail object is made on first use and kept. EnemyListEnd releases only the
			// list.
			if (0 <= _enemyResult)
			{
				if (_enemyDetail == null) _enemyDetail = new CEnemyDetail();
				_enemyDetail.Open(_enemyResult, KEY_DIR_25);
			}
			return true;
		}
		private void EnemyListEnd()
		{
			_enemyList.Release();
		}

		//	引き継ぎコードをクリップボードへ
		private void ClipCopyText(string aText)
		{
			// Unity's GUIUtility.systemCopyBuffer writes the text to the system clipboard.
			GUIUtility.systemCopyBuffer = aText;
		}
	}

	partial class CMenuWorld : CMenuBase
	{
		//	ボックス（魔法少女・魔法）があふれているか（ちょうどいっぱいは、まだ出撃できる）
		public static bool IsBoxOver()
		{
			return g._workUser.IsMagicGirlOver || g._workUser.IsMagicOver;
		}

		//	マルチで世界を選ぶ段階 (募集する世界)
		private int GetStepWantWorld()
		{
			return StepMultiWantWorld;
		}

		//	今のモードで行ける世界の一覧
		private void MakeWorldList()
		{
			WorldType type = _getWorldType(_playNum, _worldMode);
			_worldList = new List<WorldList>();
			foreach (var pair in PARAM_WORLD)
			{
				// A world is listed only if its type matches the play count and mode, it is
				// active, and the user has opened it.
				if (pair.Value.type == type && pair.Value.IsActive() && g.mdWorkIsOpenWorld(pair.Key))
				{
					_worldList.Add(new WorldList(pair.Key));
				}
			}
			// The list is sorted by _compareWorldOrder so the slide list shows it in that order.
			_worldList.Sort(_compareWorldOrder);
		}

		// aTrgKey counts from KEY_DIR_0: the input areas below it are the pad's, whose bits overlap.
		private bool WorldSelectBegin(bool aIsSolo, int aTrgKey, bool aIsBack)
		{
			_playNum = aIsSolo ? EPlayNum.Solo : EPlayNum.Multi;
			MakeWorldList();
			if (_slideList == null) _slideList = new CSlideList();
			// left of the world tabs (_world_tap), which a list under them would take the taps of
			_slideList.Init(CLayoutSetting.Gacya.ListBaseX, CLayoutSetting.Gacya.ListBaseY, CLayoutSetting.World.BtnActiveX - CLayoutSetting.Gacya.ListBaseX, CLayoutSetting.Gacya.ListBaseH, CLayoutSetting.Gacya.ListGap, _worldList.Count, KEY_DIR_0 + aTrgKey, _drawWorldList);
			// False only when no world is listed and _checkWorld passes for this mode. An empty
			// list for a mode that _checkWorld rejects still returns true.
			return _worldList.Count > 0 || !_checkWorld(_worldMode);
		}
		private void _drawWorldList(int aIdx, int aX, int aY)
		{
			// Guards against an index past the list, which can happen after WorldSelectChange
			// rebuilds a shorter list.
			if (_worldList == null || aIdx < 0 || aIdx >= _worldList.Count) return;
			g.mdStringSize(KEY_DIR_12);
			g.mdStringColor(-1);
			g.mdStringDraw(_worldList[aIdx].name, aX + CLayoutSetting.Gacya.ListBaseW / 2, aY + CLayoutSetting.Gacya.ListBaseH / 2, 1);
		}
		private void WorldSelectEnd()
		{
			if (_slideList != null) _slideList.Exit();
		}
		private void WorldSelectChange(EWorld aMode)
		{
			_worldMode = aMode;
			// The list is rebuilt but the slide list is not re-inited here, so its item count
			// stays as set in WorldSelectBegin.
			MakeWorldList();
		}
		//	その世界を選んだ位置にする
		private void WorldSelectSetScroll(int aWorldId)
		{
			if (_worldList == null || _slideList == null) return;
			// When no world matches the id, the scroll stays where it is.
			int idx = _worldList.FindIndex(w => w.id == aWorldId);
			if (idx >= 0) _slideList.SetItem(idx);
		}

		//	キャラクターストーリーの魔法少女選び
		private void MagicGirlBegin()
		{
			// Made on first use and reused. Make is called again each time, so the list reflects
			// the current state.
			if (_magicGirlList == null) _magicGirlList = new CMagicGirlList();
			_magicGirlList.Make(CLayoutSetting.MagicGirlList.WinBackX + CLayoutSetting.MagicGirlList.ListX, CLayoutSetting.MagicGirlList.WinBackY + CLayoutSetting.MagicGirlList.ListY, KEY_DIR_20, 1, CMagicGirlList.EZ_LIST_MODE.World);
			_girlResult = -1;
		}

		//	一覧の項目数とタップ位置を合わせる
		private void SetListParam()
		{
			_scrollList.SetInputArea(CLayoutSetting.Stage.ItemW, CLayoutSetting.Stage.ListItemH);
			_scrollList.SetScrollBar(true, CLayoutSetting.Stage.ListW, CLayoutSetting.Stage.ListH, true);
		}

		//	募集中の仲間一人分
		private void _drawWaitMember(int aNo, int aX, int aY)
		{
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ2, EWinWall.Light);
			g.mdWindowDraw(aX, aY, 448, 160, ref parts);
			// A slot with no userName, or an index outside _multiMember, draws only the window
			// frame.
			if (0 <= aNo && aNo < _multiMember.Length && _multiMember[aNo].userName != null)
			{
				g.mdStringSize(KEY_DIR_10);
				g.mdStringColor(-1);
				g.mdStringDraw(_multiMember[aNo].userName, aX + 224, aY + 40, 1);
			}
		}
	}

	partial class CEnemyDetail
	{
		/// <summary>
		/// Gives the nested class the current game system without storing a reference.
		/// </summary>
		static gameSystem g { get { return Renvitor.Wk.game_system; } }
		private const int DZ_DEF_SS_POS_X = 568;		// 敵の表示位置
		private const int DZ_DEF_SS_POS_Y = 420;
		private const float DZ_DEF_SS_DEPTH = 2f;		// SpriteStudio のカメラの深さ（ふだん / 詳細を開いている間）
		private const float DZ_ALT_SS_DEPTH = 12f;
		private const int DZ_TRG_UP = 0, DZ_TRG_DOWN = 1, DZ_TRG_LEFT = 2, DZ_TRG_RIGHT = 3;
		//	この順に方向を押すと、モーションを順に見られる
		private static readonly int[] DZ_ENEMY_CMD = { DZ_TRG_UP, DZ_TRG_UP, DZ_TRG_DOWN, DZ_TRG_DOWN, DZ_TRG_LEFT, DZ_TRG_RIGHT, DZ_TRG_LEFT, DZ_TRG_RIGHT };
		private List<EnemyModel> m_EnemyCatalogueList;
		private bool m_bEasterMode;
		private List<int> m_CmdList;
		private Vector2 m_vDstPos;
		private Vector2 m_vCurPos;
		private int m_iCurMotion;
		/// <summary>
		/// The detail counts as open while _enemyIdx is 0 or more, and -1 means closed.
		/// </summary>
		public bool IsRun { get { return _enemyIdx >= 0; } }
		private int _enemyIdx = -1;
		private int _trgKey;
		private int _scrollPos;
		private int _scrollMax;
		private int _moveY;
		private MdTapTbl[] _detail_tap = {
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 102, string.Empty, 759, 32, -1),
		};

		//	図鑑に載る敵（図鑑番号順、同じ番号は最初の一体）
		public CEnemyDetail()
		{
			m_EnemyCatalogueList = new List<EnemyModel>();
			foreach (EnemyModel row in PARAM_ENEMY_MODEL.Values)
			{
				// Keeps released rows whose picture-book number is above 0. For each number, the
				// first row in the dictionary's enumeration order wins.
				if (row.isRelease && row.pictureBookNo > 0 && !m_EnemyCatalogueList.Exists(e => e.pictureBookNo == row.pictureBookNo))
				{
					m_EnemyCatalogueList.Add(row);
				}
			}
			// The subtraction compare sorts by number in ascending order. For example, 3 against 7
			// gives -4, so 3 comes first.
			m_EnemyCatalogueList.Sort((a, b) => a.pictureBookNo - b.pictureBookNo);
		}
	}
}
