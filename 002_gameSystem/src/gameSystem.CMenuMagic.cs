/*
 * Runs the magic-item alchemy menu as a phase machine. From the top screen (phase 1), a tap on the
 * top tap table branches into a compose, evolution or list sub-flow, each driven by its own
 * Begin/Run/Draw/End methods. Run advances the current phase each frame unless the item detail
 * popup takes the frame, and Draw renders what Phase and _drawMode select. Compose is a second
 * machine on _step: pick a base item, pick materials, confirm, apply experience and level-ups,
 * remove the consumed items, save and spend coins, then play the fusion effect and return to
 * material picking. Material choices survive list rebuilds through _selectSave, and
 * ShortCut/JumpTop let outside callers enter or leave a sub-flow directly.
 */
using System;

/**  
 * 魔道具メニュー (錬金メニュー)
 */
public partial class gameSystem {
	partial class CMenuMagic : CMenuBase
	{
		/// <summary>
		/// Top-screen buttons read by mdTapCtrl in phase 1; Run maps the results 10, 11 and 12 to
		/// compose, evolution and list.
		/// </summary>
		private MdTapTbl[] _top_tap = new MdTapTbl[] {
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 640, 230, 22, 10, 867),
			new MdTapTbl(EZ_MENU_TYPE.MAIN, 832, 230, 24, 12, 868),
		};
		/// <summary>
		/// Lone back button shown while the compose base item is being chosen (step 2); ComposeRun
		/// compares its result with KEY_DIR_7.
		/// </summary>
		private MdTapTbl[] _back_tap = new MdTapTbl[]{
			new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1)
		};
		/** タップテーブル */
		private MdTapTbl[] _compose_tap = new MdTapTbl[]{
			// 融合ボタン
			new MdTapTbl(
				LT_X	: CLayoutSetting.DialogBtnX,
				LT_Y	: CLayoutSetting.MagicCompose.BtnComposeY,
                L		: 22, 
				ST_W	: 10,		ST_H		: ETapNew.Square,	ST_TYPE		: ETapNewState.Positive,
				MSG		: "融合",
				fps		: 22,
				GUIDE_X	: 0
				),
	        new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1)
		};
	
		/** タップテーブル */
		private MdTapTbl[] _material_tap = new MdTapTbl[] {
			// 素材選択ボタン
			new MdTapTbl(
				LT_X	: CLayoutSetting.MagicList.BtnSaleX,
				LT_Y	: CLayoutSetting.MagicList.BtnSaleY,
				L		: 22,
				ST_W	: 10,		ST_H		: ETapNew.Circle,	ST_TYPE		: ETapNewState.Disable,
				MSG		: "融合素材",
				MSG2	: "選択",
				fps		: 18,
				GUIDE_X	: 24
				),
			// 戻るボタン
	        new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1)
		};
		/** タップテーブル */
		private MdTapTbl[] _ok_ng_tap = new MdTapTbl[] {
			// はいボタン
			new MdTapTbl(
				LT_X	: CLayoutSetting.DialogYesX,
				LT_Y	: CLayoutSetting.DialogBtnY,
				L		: 23,
				ST_W	: 11,		ST_H		: ETapNew.Square,	ST_TYPE		: ETapNewState.Positive, 
				MSG		: Msg.MSG.dialog_ok,
				fps		: 22,
				GUIDE_X	: 0
				),
			// いいえボタン
			new MdTapTbl(
				LT_X	: CLayoutSetting.DialogNoX,
				LT_Y	: CLayoutSetting.DialogBtnY,
				L		: 22,
				ST_W	: 10,		ST_H		: ETapNew.Square,	ST_TYPE		: ETapNewState.Negative, 
				MSG		: Msg.MSG.dialog_cancel,
				fps		: 22,
				GUIDE_X	: 0
				),
		};
		/** タップテーブル */
		private MdTapTbl[] _evolution_tap = new MdTapTbl[]{
			// 進化ボタン
			new MdTapTbl(
				LT_X	: CLayoutSetting.DialogBtnX,
				LT_Y	: 544,
                L		: 22, 
				ST_W	: 10,		ST_H		: ETapNew.Square,	ST_TYPE		: ETapNewState.Positive, 
				MSG		: "進化",
				fps		: 22,
				GUIDE_X	: 0
				),
	        new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1)
		};
	
		/// <summary>
		/// List-screen buttons: a sale button in the Negative state plus the shared back button.
		/// </summary>
		private MdTapTbl[] _list_tap = new MdTapTbl[] {
			// 売却ボタン
			new MdTapTbl(
				LT_X	: CLayoutSetting.MagicList.BtnSaleX,
				LT_Y	: CLayoutSetting.MagicList.BtnSaleY,
				L		: 22,
				ST_W	: 10,		ST_H		: ETapNew.Circle,	ST_TYPE		: ETapNewState.Negative, 
				MSG		: "売却",
				fps		: 24,
				GUIDE_X	: 0
				),
			// 戻るボタン
	        new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1)
		};
	
		/// <summary>
		/// Sale-mode buttons: decide starts in the Disable state, cancel sits at the sale button's
		/// position, and back is the shared back button.
		/// </summary>
		private MdTapTbl[] _sale_tap = new MdTapTbl[] {
			// 決定ボタン
			new MdTapTbl(
				LT_X	: CLayoutSetting.MagicList.BtnDecideX,
				LT_Y	: CLayoutSetting.MagicList.BtnDecideY,
				L		: 22,
				ST_W	: 10,		ST_H		: ETapNew.Circle,	ST_TYPE		: ETapNewState.Disable, 
				MSG		: "売却",
				MSG2	: "決定",
				fps		: 24,
				GUIDE_X	: 24
				),
			// キャンセルボタン
			new MdTapTbl(
				LT_X	: CLayoutSetting.MagicList.BtnSaleX,
				LT_Y	: CLayoutSetting.MagicList.BtnSaleY,
				L		: 23,
				ST_W	: 11,		ST_H		: ETapNew.Circle,	ST_TYPE		: ETapNewState.Negative, 
				MSG		: "キャンセル",
				fps		: 16,
				GUIDE_X	: 0
				),
			// 戻るボタン
	        new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, string.Empty, 759, 32, -1)
	    };

		/** メニュー魔道具 融合フェイズ */
		public static int PhaseMagicCompose { get { return 2; } }

		/** メニュー魔道具 進化フェイズ */
		public static int PhaseMagicEvolution { get { return 3; } }
		
		/** メニュー魔道具 一覧フェイズ */
		public static int PhaseMagicList { get { return 4; } }
		
		/** 論理初期化 */
		public override void Init()
		{				
			// Base initialisation runs first, so the menu's own lists are created on top of a
			// ready base state.
			base.Init();
			
			_magicList			= new CMagicList();
            _magicList.SetIconScale(89);
			_compMagicList		= new CScrollList();
			_magicDetail		= new CMagicDetail();
			// Make is needed before use, because Run and Draw call _magicDetail on every frame
			// without a null check.
			_magicDetail.Make();
			
			_drawMode		= 0;
			_btnCnt			= 0;
			// The expression reduces to about one second's worth of frames at Renvitor.Def.FPS.
			_btnMax			= (int)(1000.0f / (1000.0f / Renvitor.Def.FPS));
			m_bForceTuto	= false;
			
	        // Puts the top buttons back in their starting state, the same reset Run applies after
	        // leaving compose or list.
	        InitTopTap(_top_tap, 2);
		}
		
		/** 終了 */
		public override void Exit()
		{
			// Releases everything that Init created and nulls the fields, so the menu must be
			// initialised again before it runs.
			_magicDetail.Release();
			_magicDetail		= null;
			
			// The sort data is released before the list itself.
			_magicList.ReleaseSort();
			_magicList.Release();
			_magicList			= null;
			
			_compMagicList.Exit();
			_compMagicList		= null;
		}

		/** 論理更新 */
		public override void Run()
	    {
			// The widget list runs every frame, even while the detail popup is open, so a
			// bottom-button trigger is still captured.
			bool bBtmBtnTrg = g.mdWidgetListRun();
			// While the detail popup reports it is running, the whole phase machine is skipped for
			// the frame.
			if (!_magicDetail.Run())
			{
				switch (Phase)
				{
				// Phase 0 only waits for a bottom-button trigger before it shows the top buttons.
				case 0:
					if (bBtmBtnTrg)
					{
						Phase = 1;
					}
					break;
				case 1:
					g.mdHideBtmText(true);
					
					_drawMode = 0;
					// トップタップ
					Result = g.mdTapCtrl(ref _top_tap);
					
					switch (Result)
					{
						case 10:		// 融合
							// When the compose tutorial initialises, it starts and the magic sort
							// is reset before the compose screen opens.
							if (CMenuTutorial.Init(GameClearFlg.TUTO_MENU_MAGIC_COMPOSE))
							{
								CMenuTutorial.Start(0, true);
								CSortCtrl.ResetMagicSort();
							}
							// Compose and list reset the top buttons before they start; evolution
							// does not.
							InitTopTap(_top_tap, 2);
							ComposeBegin();
							break;
							
						case 11:		// 進化
							if (CMenuTutorial.Init(GameClearFlg.TUTO_MENU_MAGIC_EVOLUTION))
							{
								CMenuTutorial.Start(0, true);
							}
							EvolutionBegin();
							break;
								
						case 12:  		// 一覧
							SetListTuto();
							InitTopTap(_top_tap, 2);
							ListBegin();
							break;
						default:
							// 再タップ検出
							Result = g._getMenuBottomBtnResult();
							// A bottom-menu result that differs from the current menu type starts
							// a switch. Result keeps that value through phases 5 and 6, so nothing
							// may overwrite it in between.
							if (0 <= Result && Result != g._MW.type)
							{
								Phase = 5;
							}
							break;
					}
					break;
				case 2:
					// _drawMode 1 makes Draw hide the three bottom widgets while a sub-flow is
					// active.
					_drawMode = 1;
					// Each sub-flow Run returns true when the user leaves it; the matching End
					// restores the top screen.
					if (ComposeRun())
					{
						ComposeEnd();
					}
					break;
				case 3:
					_drawMode = 1;
					if (EvolutionRun())
					{
						EvolutionEnd();
					}
					break;
				case 4:
					_drawMode = 1;
					if (ListRun())
					{
						ListEnd();
					}
					break;
				case 5:
	                // Phase 5 passes through in one frame to phase 6.
	                Phase = 6;
					break;
				case 6:
					if (bBtmBtnTrg)
					{
		                // Requests the menu held in Result, set in phase 1, once the bottom button
		                // fires again.
		                g._mdMenuTypeReq(Result, 1, false);
					}
						break;
					}
			}
			
			// Base logic runs after this menu's phase update.
			base.Run();
    	}
	
		/** 表示 */
		public override void Draw()
		{
			// Buttons are drawn as inactive while the detail popup is running.
			bool bTapTrg	= !_magicDetail.IsRun;

			// The background is drawn first so that every later layer covers it.
			g._backGround.Draw(DrawCnt, true);
	
			// 下ウィンドウ
			switch (_drawMode)
			{
			case 0:
				g.mdWidgetListGet(0).Show();
				g.mdWidgetListGet(1).Show();
				g.mdWidgetListGet(2).Show();
				break;
			case 1:
				g.mdWidgetListGet(0).Hide();
				g.mdWidgetListGet(1).Hide();
				g.mdWidgetListGet(2).Hide();
				break;
			}
			// The widgets are drawn after their show/hide state is set for this frame's _drawMode.
			g.mdWidgetListDraw(true);
			
			switch (Phase)
			{
			case 2:
				ComposeDraw(bTapTrg);
				break;
			case 3:
				EvolutionDraw(bTapTrg);
				break;
			case 4:
				ListDraw(bTapTrg);
				break;
			}
			//表示タイミングの問題上ここにこの記述
			switch ( _drawMode )
			{
			case 0:
				// トップタップ
				g.mdTapDraw(ref _top_tap, Phase == 1, -1, -1, 100, 100);
				break;
			case 1:
				break;
			}
			// The detail popup, the fusion effect and then the fade are drawn last, in that order,
			// so each one covers the one before.
			_magicDetail.Draw(248, USER_KEY_BUTTON_MAX);
			CMenuDirect.Draw();
			g.mFadeCtrl.Draw(false);
			
			base.Draw();
		}
		
		/** ショートカット */
		public override void ShortCut(int aPhase, int aRefCon)
		{
			// Enters a sub-flow directly without the top-button reset that Run applies; aRefCon
			// does not affect the result.
			switch (aPhase)
			{
			case 2:
				ComposeBegin();
				break;
			case 3:
				EvolutionBegin();
				break;
			case 4:
				SetListTuto();
				ListBegin();
				break;
			}
		}
		
		/** トップに戻る */
		public override void JumpTop()
		{
			// Leaves the active sub-flow through its End method; ComposeEnd restores the default
			// background and sets Phase to 1.
			switch (Phase)
			{
			case 2:
				ComposeEnd();
				break;
			case 3:
				EvolutionEnd();
				break;
			case 4:
				ListEnd();
				break;
			}
		}

		/** 融合初期化 */
		private void ComposeBegin()
		{
			// _composeMagic stores the base item as index + 1, so 0 means no base;
			// _composeMaterial slots follow the same rule.
			_composeMagic		= 0;
			if (_composeMaterial != null)
			{
				_composeMaterial	= null;
			}
			// A fresh array of MagicComposeMax empty slots replaces any earlier material choices.
			_composeMaterial	= new int[CGameSetting.MagicComposeMax];
			for (int i = 0; i < _composeMaterial.Length; i++)
			{
				_composeMaterial[i] = 0;
			}
			
			// Compose starts with the list in single-select mode, for picking the base item.
			MagicBegin(1, DetailMode.LontTap, false, true, KEY_DIR_20, 0, 0, 0, 0, 0, 0, 89, -1, KEY_DIR_3);
	        MagicDisableMaxLv();
			
			_selectSave			= null;
			
			Phase				= PhaseMagicCompose;
			// The first step is 2 (choose the base), not 0, because no base exists yet.
			_step				= 2;
			
			// While this stays true, cancelling the base pick leaves compose entirely; after a
			// pick, cancelling returns to material selection.
			_composeFirstSelect = true;
			_composeWaitStep	= 0;
			
			g._backGround.ChangeNormal(CBackGround.BG_ALCHEMIST);
		}
		
		/** 融合終了 */
		private void ComposeEnd()
		{
			g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
			
			_composeMaterial = null;		//融合素材リストをUNLOAD
			_selectSave		= null;

			Phase			= 1;
		}
		
		/** 融合 */
		private bool ComposeRun()
		{
			int j, k;

			// Returns true only when the back result 19 is tapped at step 1, or when the base pick
			// is cancelled before any base was chosen.
			switch (_step)
			{
			case 0:			// 初期化
				// Step 0 rebuilds the list in multi-select mode with MagicComposeMax slots, for
				// picking materials.
				MagicBegin(CGameSetting.MagicComposeMax, DetailMode.LontTap, true, false, KEY_DIR_21, CLayoutSetting.MagicList.ComposeAddX, CLayoutSetting.MagicList.ComposeAddY, CLayoutSetting.MagicList.ComposeAddW, CLayoutSetting.MagicList.ComposeAddH, CLayoutSetting.MagicList.ComposeAddItemW, CLayoutSetting.MagicList.ComposeAddItemH, CLayoutSetting.MagicList.ComposeIconScale, -13172736, 10);
				_magicList.ScrollList.ClipY		= CLayoutSetting.MagicList.ComposeClipY;
				_magicList.ScrollList.ClipHeight = CLayoutSetting.MagicList.ComposeClipH;
				
				// リスト初期化
				_magicList.SetSelectMarkType(CMagicList.SELECT_MARK_TYPE.CheckMark);
				_compMagicList.Init(CLayoutSetting.MagicCompose.SelectMatListX, CLayoutSetting.MagicCompose.SelectMatListY, CLayoutSetting.MagicCompose.SelectMatListW, CLayoutSetting.MagicCompose.SelectMatListH, CLayoutSetting.MagicCompose.SelectMatListItemW, CLayoutSetting.MagicCompose.SelectMatListItemH, CLayoutSetting.MagicCompose.SelectMatListItemMax, KEY_DIR_22, _drawSelectCompose, false);
				// The tap/clip margin is 112 scaled by SelectIconScale percent, e.g. a scale of 50
				// gives 56.
				int aSelectOffW = 112 * CLayoutSetting.MagicCompose.SelectIconScale / 100;
				_compMagicList.SetInputArea(aSelectOffW, aSelectOffW);
				// X and Y move back by the margin while width and height grow by the same amount,
				// so only the left and top edges extend and the right and bottom edges stay put.
				_compMagicList.ClipX -= aSelectOffW;
				_compMagicList.ClipY -= aSelectOffW;
				_compMagicList.ClipHeight += aSelectOffW;
				_compMagicList.ClipWidth  += aSelectOffW;
				_compMagicList.IsLongTap = true;
				
				// 素材選択禁止
				if (0 < _composeMagic)
				{
					// The base item cannot also be a material. _selectSave holds a position per
					// item (0 = unselected), so removing the base's position shifts every higher
					// position down by one: positions 1, 2, 3 with 2 removed become 1, 0, 2.
					int aMagic = _composeMagic - 1;
					MagicDisableLock(true);
					MagicDisable(aMagic);
					// 融合素材にも入っていれば削除する
					if (ArrayExtension.IsAccess(_selectSave, aMagic) && _selectSave[aMagic] != 0) {
						int iPos = _selectSave[aMagic];
						_selectSave[aMagic] = 0;
						for (int op = 0 ; op < _selectSave.Length ; op++) {
							if (iPos < _selectSave[op]) {
								_selectSave[op]--;
							}
						}
					}
				}
				
				// 素材選択情報ロード
				if (_selectSave != null)
				{
					// Restores the earlier choices into the rebuilt list, then clears the copy so
					// step 1 allocates one that matches the new list.
					_magicList.SelectLoad(_selectSave);
					_selectSave = null;
				}
				
				_step = 1;
	            // Falls straight into step 1 so the rebuilt list runs in the same frame.
	            goto case 1;
			case 1:			// キャラ融合（中間素材選択）
				g.mdShowBtmText(Msg.MSG.BTM_MAGIC_COMPOSE);			
				// While MagicRun reports true, only its result is read and the material logic
				// waits for a later frame.
				if (MagicRun())		// 魔道具選択
				{
					Result = MagicResult();
				}
				else
				{
					CompMagicRun();		// 素材
					
					// 素材選択禁止処理更新
					if (0 < _composeMagic)
					{
						// The base is disabled again each frame because the list can re-enable
						// items.
						int aMagic = _composeMagic - 1;
						MagicDisableLock(true);
						MagicDisable(aMagic);
					}
					
					// 素材のロック覚え(実際にどこの選択場所に入っていたか)
					for (k = 0; k < ArrayExtension.GetCount(_composeMaterial); k++)
					{
						// Slots hold index + 1; an empty slot gives -1 and is skipped. A material
						// that became locked and is still selected is toggled off by calling
						// MultiSelect again.
						int aLastSelectPos = ArrayExtension.SafeGet(_composeMaterial, k, 0) - 1;
						
						// 素材を選びなおさないと融合一覧からが消えないのに
						// 魔道具一覧からロック解除した場合、勝手に追加されてしまうバグの修正
						if (aLastSelectPos >= 0 && g._workUser.IsMagicLock(aLastSelectPos)) {
							if (_magicList.MultiIsSelect(aLastSelectPos)) {
								_magicList.MultiSelect(aLastSelectPos);
							}
						}
					}
					
					//  素材の反映
					_composeSelectMaterial(_composeMaterial);
					
					// 素材の保存 ※配列の長さが違えば新規作成してセーブしなおす
					if (_selectSave == null || _selectSave.Length != _magicList.SelectLength) {
						_selectSave = new int[_magicList.SelectLength];
					}
					_magicList.SelectSave(_selectSave);
					
					// A tap on the base area goes back to step 2 so the base can be chosen again,
					// with the same single-select setup as ComposeBegin.
					if (g.mdInputAreaIsTrg(KEY_DIR_20))		// 中間素材の決定
					{
						ButtonOK();
	
						MagicBegin(1, DetailMode.LontTap, false, true, KEY_DIR_20, 0, 0, 0, 0, 0, 0, 89, -1, KEY_DIR_3);
						MagicDisableMaxLv();
	
						_step = 2;
					}
					else
					{
						switch (g.mdTapCtrl(ref _compose_tap))
						{
						case 10:		// 融合ボタン
							if (_isCanCompose())
							{
								// Resets the dialog counter that ComposeDraw passes by reference
								// to DialogDraw in step 3.
								m_iWinCount		= 0;
								// 融合使用魔道具数セット
								_composeUseMedal = _composeMedal();
								// The coin cost is captured at confirmation and spent later, in
								// step 4.
								_step = 3;
							}
							break;
						case 19:
							return true;
						}
					}
				}
				break;
			case 2:		// 自由に魔道具を選択する
				g.mdShowBtmText(Msg.MSG.BTM_MAGIC_LIST);
				if (MagicRun())
				{
					Result = MagicResult();
					if (0 <= Result)
					{
						// 成功
						_composeFirstSelect = false;
						
						// Stores the chosen index + 1, then step 0 rebuilds the material list
						// around the new base.
						_composeMagic = Result + 1;	
						MagicEnd(false);
	
						_step = 0;
					}
				}
				else if (g.mdTapCtrl(ref _back_tap) == KEY_DIR_7)
				{		// キャンセルボタン
					g.gameLibWork.not_flip_cnt = 1;//ダイアログ適用する問題でタップし過ぎで怒られている処理をマジックリストチェンジでカット
					
					MagicEnd(false);
					if (_composeFirstSelect)
						return true;
					_step = 0;
				}
				break;
				
			// 下の3つ： Yes/No
			case 3:
				g.mdHideBtmText(false);
				switch (g.mdTapCtrl(ref _ok_ng_tap))
				{
				// Result 10 is the cancel button in this table; returning to step 0 keeps the
				// choices through _selectSave.
				case 10:				//	NGボタン
					_step = 0;
					break;
				case 11:				//	OKボタン
					_step = 4;
					break;
				}
				break;
			// 下の4つ： 融合キャラ用 (以下クエストクリア時とだいたい同じ)
			case 4:			// 経験値獲得
				int iBaseIdx = _composeMagic - 1;
				int iNowExp  = g._workUser.MagicExp(iBaseIdx);
				int iNextExp = g._workUser.MagicLevelUpExp(iBaseIdx);
				// Example: with exp 80, a next-level threshold of 100 and 50 gained, 100 <= 130
				// levels up and the threshold is read again. The loop stops early when
				// MagicLevelUp no longer raises the level; the experience is then added once.
				int iAddExp  = _composeExp(_composeMaterial);
				// 次のレベルに届く間はレベルアップ
				while (iNextExp <= iNowExp + iAddExp)
				{
					int iOldLv = g._workUser.MagicLevel(iBaseIdx);
					int iNewLv = g._workUser.MagicLevelUp(iBaseIdx, 1);
					if (iNewLv <= iOldLv)
					{
						break;
					}
					iNextExp = g._workUser.MagicLevelUpExp(iBaseIdx);
				}
				g._workUser.MagicExpUp(iBaseIdx, iAddExp);
				// 入れ替えを使う前に必ずソートする
				Array.Sort(_composeMaterial);
				// 魔道具消費（消費は結果に関してどの場所を持っていても同じであるが
				// 配列に入れたインデックスが直接入っているので一応一覧側に調整してあげる
				for (j = ArrayExtension.GetCount(_composeMaterial) - 1; 0 <= j; j--)
				{
					if (0 < _composeMaterial[j])
					{
						int aMagic = _composeMaterial[j] - 1;
						g._workUser.MagicRemoveAt(aMagic);
						
						// 合成ベースのほうより後ろに詰められた
						if (aMagic < _composeMagic - 1) {
							_composeMagic--;
						}
					}
				}
				// 素材のリセット
				for (j = 0; j < ArrayExtension.GetCount(_composeMaterial); j++)
				{
					_composeMaterial[j] = 0;
				}
				// The saved selection refers to indices that no longer exist, so it is discarded.
				_selectSave = null;
			
				CServerBridge.Save(false);
				// With a cost, wait step 0 waits for the coin call to finish; with no cost, wait
				// step 1 starts the effect at once.
				if (0 < _composeUseMedal)
				{
					CServerBridge.CoinUse(_composeUseMedal);
					_composeWaitStep = 0;
				}
				else
				{
					_composeWaitStep = 1;
				}
				
				_step = 6;
				break;
			case 5:
				// 融合画面演出実行
				if (!CMenuDirect.Run())
				{
					CMenuDirect.Exit();
					_step = 0;
				}
				break;
			case 6:
				switch (_composeWaitStep)
				{
				case 0:
					if (CServerBridge.CoinUseWait())
					{
						CMenuDirect.Init("M_GOUSEI");

						//	レベルアップ用変数に退避
						g.event_compose_level = _composeLevel();
				
						// 融合演出
						CMenuDirect.Start(_composeMagic - 1, true);
						
	                    _step = 5;
					}
					break;
				case 1:
					CMenuDirect.Init("M_GOUSEI");
					
					//	レベルアップ用変数に退避
					g.event_compose_level = _composeLevel();

					// 融合演出
					CMenuDirect.Start(_composeMagic - 1, true);
					
	                _step = 5;
					break;
				}
				break;
			}
	
			return false;
		}
		
		/** 融合：ドロー */
		private void ComposeDraw(bool aIsTapTrg)
		{
			// Each step draws its own header and layers; the fusion effect itself is drawn by
			// CMenuDirect in Draw.
			switch (_step)
			{
			case 0:
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_COMPOSE_MAGIC);
				_drawCompose(aIsTapTrg);
				break;
			case 1:		// 中間素材選択
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_COMPOSE_MAGIC);
				_drawCompose(aIsTapTrg);
				MagicDraw(CLayoutSetting.MagicList.ComposeAddX, CLayoutSetting.MagicList.ComposeAddY, CLayoutSetting.MagicList.ComposeAddW, CLayoutSetting.MagicList.ComposeAddH, false);
				break;
			case 2:		// 融合させるキャラを自由に選択する
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_SELECT_FREE_MAGIC);
				MagicDraw(0, 0, 0, 0, true);
				g.mdTapDraw(ref _back_tap, aIsTapTrg, -1, -1, 100, 100);
				break;
			case 3:		// 下の3つ： Yes/No
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_COMPOSE_MAGIC);
				_drawCompose(false);
				MagicDraw(CLayoutSetting.MagicList.ComposeAddX, CLayoutSetting.MagicList.ComposeAddY, CLayoutSetting.MagicList.ComposeAddW, CLayoutSetting.MagicList.ComposeAddH, false);
				// The screen is dimmed under the confirmation dialog.
				g.mdFadeDraw(0x7F);
				{
					int lx = CLayoutSetting.DialogX;
					int ly = CLayoutSetting.DialogY;

					CMenuBase.DialogDraw(ref _ok_ng_tap, aIsTapTrg, ref m_iWinCount);
					
					bool bEquip = false;
					bool bRare = false;
					// Scans the chosen materials and raises a warning line for any equipped or
					// rare item; each warning moves ly down by KEY_DIR_16, so the two warnings
					// stack without overlapping.
					foreach (int iMagidIdx in _composeMaterial)
					{
						if (0 < iMagidIdx)
						{
							int iTrgIndex = iMagidIdx - 1;
							int iId = g._workUser.MagicId(iTrgIndex);
							if (g._workUser.MagicIsEquip(iTrgIndex)) {
								bEquip = true;
							}
							// The id is bounds-checked before PARAM_ACTION is indexed.
							if (ArrayExtension.IsAccess(PARAM_ACTION, iId) && PARAM_ACTION[iId].IsRare()) {
								bRare = true;
							}
						}
					}
					// The cost is recomputed each frame from the current materials, the same call
					// used when confirming.
					int iNeedSpec = _composeMedal();
					g.mdStringSize(KEY_DIR_12);
					g.mdStringColor(-13172736);
					g.mdStringDraw(string.Format(Msg.MSG.COMPOSE_NEED_SPEC, iNeedSpec), lx + 300, ly + 96, 1);
					g.mdStringDraw(Msg.MSG.COMPOSE_MAGIC_LAST_CHECK, lx + 300, ly + 96 + KEY_DIR_20, 1);
					ly += 96 + USER_KEY_BUTTON_MAX + KEY_DIR_4;
					g.mdStringColor(-1373387);
					if (bEquip) {
						g.mdStringDraw(Msg.MSG.COMPOSE_ALERT_EQUIP, lx + 300, ly, 1);
						ly += KEY_DIR_16;
					}
					if (bRare) {
						g.mdStringDraw(Msg.MSG.COMPOSE_ALERT_RARE, lx + 300, ly, 1);
						ly += KEY_DIR_16;
					}
				}
				break;
			case 4:
			// During the level-up and effect steps, the compose screen is drawn without active
			// taps.
			case 5:
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_COMPOSE_MAGIC);
				_drawCompose(false);
				break;
			case 6:
				g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_COMPOSE_MAGIC);
				_drawCompose(false);
				// While the coin call is pending, the compose screen stays dimmed.
				g.mdFadeDraw(0x7F);
				break;
			}
		}
	}
}
