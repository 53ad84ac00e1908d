/*
 * Runs the magic girl detail screen: Open resolves the girl, Run is called every frame and returns
 * true when back is pressed, Draw paints the current state, and Close clears it. Open looks up the
 * id from the catalogue list or the owned girls, stores it, and builds one slot button per free
 * magic slot. OpenEquip then moves _equipPhase to Equip, where tapping an occupied slot unequips
 * it and tapping an empty slot opens a CMagicList picker in SelectMagic. Choosing a magic in the
 * picker equips it and returns to Equip. Run and Draw share _equipPhase and _notice, so Draw
 * always shows what the last Run left.
 */
using Renvitor;

public partial class gameSystem
{
	//	魔法少女詳細: 開く / 実行 / 描画 / 閉じる
	private partial class CMagicGirlDetail
	{
		/// <summary>
		/// Window rectangle of the detail panel; every coordinate in Draw and in the tap tables is
		/// an offset from DZ_WIN_X and DZ_WIN_Y.
		/// </summary>
		private const int DZ_WIN_X = 576, DZ_WIN_Y = 96, DZ_WIN_W = 544, DZ_WIN_H = 440;
		/// <summary>
		/// Tap result codes: Run compares _back_tap against DZ_BACK and _lock_tap against DZ_LOCK.
		/// </summary>
		private const int DZ_BACK = 120, DZ_LOCK = 100;
		/// <summary>
		/// Lock button at window offset (392,16), 136x48. Open overwrites its trigger index and
		/// Draw rewrites its label every frame.
		/// </summary>
		private MdTapTbl[] _lock_tap = { new MdTapTbl(DZ_WIN_X + 392, DZ_WIN_Y + 16, 136, 48, KEY_DIR_10, DZ_LOCK, "", null, KEY_DIR_8) };

		public bool IsEquipDetail
		{
			// True in both Equip and SelectMagic, so callers see the picker as part of equip
			// detail.
			get { return _equipPhase != EEquipPhase.None; }
		}

		//	aIndex: 所持魔法少女の番号（図鑑では図鑑の一覧の番号）
		public void Open(int aIndex, int aTrgKey, CMagicGirlImage aImage, bool aIsImageTrans)
		{
			// In catalogue mode aIndex indexes _catalogueGirlList. Otherwise it is the owned-girl
			// index.
			int id = (_mode == EZ_MODE.Catalogue) ? _catalogueGirlList[aIndex].id : g._workUser.MagicGirlId(aIndex);
			// An unknown id returns before any field changes, so the previous state stays as it
			// was.
			if (!PARAM_MAGICGIRL.IsAccess(id)) return;
			_girlIdx = aIndex;
			_girlId = id;
			_trgKey = aTrgKey;
			_girlImage = aImage;
			_isImageTrans = aIsImageTrans;
			_equipPhase = EEquipPhase.None;
			_notice = ENotice.Nil;
			// The lock button takes aTrgKey, and slot i takes aTrgKey + 1 + i, so their keys do
			// not overlap.
			_lock_tap[0].trg_idx = aTrgKey;
			//	装備枠のボタン（装備画面でだけ押せる）
			int slotMax = (_mode == EZ_MODE.Catalogue) ? 0 : System.Math.Min(g._workUser.FreeMagicMax(aIndex), CGameSetting.FreeMagicMax);
			// Catalogue mode gives an empty array, so the slot loops in Run and Draw do nothing.
			// For example, 3 free slots on the girl with a setting of 2 gives 2 buttons.
			_detail_tap = new MdTapTbl[slotMax];
			for (int i = 0; i < slotMax; i++)
			{
				// Slots sit in a row 264 px apart. Each slot's result is its index i, which Run
				// uses as the slot number.
				_detail_tap[i] = new MdTapTbl(DZ_WIN_X + 16 + i * 264, DZ_WIN_Y + 344, 248, 64, aTrgKey + 1 + i, i, "", null, KEY_DIR_8);
			}
			g.mdShowBtmText(Msg.MSG.BTM_GIRL_DETAIL_PARAM);
		}

		public void OpenEquip(int aIndex, int aTrgKey)
		{
			Open(aIndex, aTrgKey, g._magicGirlImage, g._workUser.IsMagicGirlImageTrans(aIndex));
			// If Open rejected the id, equip mode is not entered.
			if (!IsRun) return;
			_equipPhase = EEquipPhase.Equip;
			g.mdShowBtmText(Msg.MSG.BTM_GIRL_DETAIL_EQUIP);
		}

		public void Close()
		{
			if (IsRun) g.mdShowBtmText("");
			// EquipSelectEnd sets the phase to Equip when a picker was open, so the reset to None
			// must come after it.
			EquipSelectEnd();
			_girlIdx = -1;
			_equipPhase = EEquipPhase.None;
			_notice = ENotice.Nil;
		}

		//	戻るが押されたら true（閉じるのは呼び出し側）
		public bool Run()
		{
			if (!IsRun) return false;
			// _noticeWait counts down once per Run. Set to 2 * FPS at a lock toggle, the notice
			// lasts that many frames.
			if (_notice != ENotice.Nil && --_noticeWait <= 0) _notice = ENotice.Nil;
			// While the picker is open, only back and the list are handled. Run returns false, so
			// back here closes the picker, not the screen.
			if (_equipPhase == EEquipPhase.SelectMagic)
			{
				if (g.mdTapCtrl(ref _back_tap) == DZ_BACK)
				{
					EquipSelectEnd();
				}
				else if (_equipMagicList.Run() && 0 <= _equipMagicList.Result())
				{
					// A non-negative Result is the chosen magic's index in the magic list.
					int magicIdx = _equipMagicList.Result();
					// First the girl's slot _equipSelectIdx gets the magic, then the magic itself
					// is marked equipped. _isUpdate flags the change.
					g._workUser.ForceEquipMagicOn(_girlIdx, magicIdx, _equipSelectIdx);
					g._workUser.MagicSetEquip(magicIdx, true);
					_isUpdate = true;
					EquipSelectEnd();
				}
				return false;
			}
			if (g.mdTapCtrl(ref _back_tap) == DZ_BACK) return true;
			// Lock toggling happens only for the player's own girls and only outside equip mode.
			if (_mode == EZ_MODE.Normal && _equipPhase == EEquipPhase.None && g.mdTapCtrl(ref _lock_tap) == DZ_LOCK)
			{
				g._workUser.MagicGirlFlipLock(_girlIdx);
				_isUpdate = true;
				// The notice reflects the state after the flip.
				_notice = g._workUser.IsMagicGirlLock(_girlIdx) ? ENotice.Lock : ENotice.Unlock;
				_noticeWait = 2 * Def.FPS;
			}
			// Slots can be tapped only in Equip phase; otherwise slot is -1 and nothing happens.
			int slot = _equipPhase == EEquipPhase.Equip ? g.mdTapCtrl(ref _detail_tap) : -1;
			if (0 <= slot)
			{
				//	装備中の枠は外す、空きの枠は付ける魔法を選ぶ
				if (0 <= g._workUser.FreeMagicIndex(_girlIdx, slot))
				{
					// An occupied slot is emptied at once, with no picker.
					g._workUser.ForceEquipMagicOff(_girlIdx, slot);
					_isUpdate = true;
				}
				else
				{
					// Remembered so the picker result goes into this slot.
					_equipSelectIdx = slot;
					// A fresh list is made for each pick and released in EquipSelectEnd.
					_equipMagicList = new CMagicList();
					_equipMagicList.Make(CLayoutSetting.MagicList.WinBackX + CLayoutSetting.MagicList.ListX, CLayoutSetting.MagicList.WinBackY + CLayoutSetting.MagicList.ListY, KEY_DIR_20, 1, (int)CMagicList.EZ_LIST_MODE.Equip);
					_equipMagicList.SetEquipGirl(PARAM_MAGICGIRL[_girlId], slot);
					_equipMagicList.SetIsEquip(true);
					_equipPhase = EEquipPhase.SelectMagic;
				}
			}
			return false;
		}

		private void EquipSelectEnd()
		{
			// Without an open picker this does nothing, phase included, so Close can call it every
			// time.
			if (_equipMagicList == null) return;
			_equipMagicList.Release();
			_equipMagicList = null;
			_equipPhase = EEquipPhase.Equip;
		}

		public void Draw(int aX, int aY)
		{
			if (!IsRun) return;
			// Dims the screen beneath the panel.
			g.mdFadeDraw(127);
			// The picker replaces the detail panel entirely while it is open.
			if (_equipPhase == EEquipPhase.SelectMagic)
			{
				_equipMagicList.DrawFrame(aX + CLayoutSetting.MagicList.WinBackX, aY + CLayoutSetting.MagicList.WinBackY, CLayoutSetting.MagicList.WinBackW, CLayoutSetting.MagicList.WinBackH);
				_equipMagicList.Draw(aX, aY);
				g.mdTapDraw(ref _back_tap);
				return;
			}
			if (_girlImage != null) _girlImage.Draw(aX + CLayoutSetting.MagicGirlDetail.WinFrameX, aY + CLayoutSetting.MagicGirlDetail.WinFrameY);

			ParamMagicGirl pGirl = PARAM_MAGICGIRL[_girlId];
			//	図鑑: 持っていなくても、初めのレベルの素のパラメータで
			bool isCatalogue = _mode == EZ_MODE.Catalogue;
			// In catalogue mode wk is a default value. Every read of it below is guarded by
			// isCatalogue.
			WorkMagicGirl wk = isCatalogue ? default(WorkMagicGirl) : g._workUser.magicGirlList[_girlIdx];
			int x = aX + DZ_WIN_X, y = aY + DZ_WIN_Y;
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Dark);
			g.mdWindowDraw(x, y, DZ_WIN_W, DZ_WIN_H, ref parts);
			g.mdIconFullDraw(SIconCtrl.EType.Chr, _girlId, x + 16, y + 16, pGirl.rare, pGirl.attr);
			g.mdStringSize(KEY_DIR_10);
			g.mdStringColor(-1);
			g.mdStringDraw(pGirl.name, x + 132, y + 24);
			// Shows the current level against the maximum; the catalogue shows levelMin.
			g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL_DOT + (isCatalogue ? pGirl.levelMin : wk.level) + " / " + pGirl.levelMax + "  " + g.mdAttrString(pGirl.attr), x + 132, y + 64);

			//	パラメータ（装備込み）
			g.mdStringDraw(Msg.MSG.GIRL_DETAIL_HEAD_PARAMETER, x + 16, y + 132);
			// Owned girls show base + growth (+ auto-up for HP/MP), passed through GetEquipAdd for
			// equipment. The catalogue shows raw base values.
			int[] prm = isCatalogue ? new int[] { pGirl.hp, pGirl.mp, pGirl.ma, pGirl.md } : new int[] {
				wk.GetEquipAdd(EffectTarget2.Hp, pGirl.hp + wk.hpAdd + wk.autoUpHp),
				wk.GetEquipAdd(EffectTarget2.Mp, pGirl.mp + wk.mpAdd + wk.autoUpMp),
				wk.GetEquipAdd(EffectTarget2.Ma, pGirl.ma + wk.maAdd),
				wk.GetEquipAdd(EffectTarget2.Md, pGirl.md + wk.mdAdd) };
			string[] sym = { Msg.MSG.SYMBOL_HP, Msg.MSG.SYMBOL_MP, Msg.MSG.SYMBOL_MA, Msg.MSG.SYMBOL_MD };
			for (int i = 0; i < prm.Length; i++)
			{
				// 2x2 grid: i % 2 picks the column (256 px) and i / 2 the row (32 px). For
				// example, i = 3 (MD) lands at x + 256 + 32, y + 200.
				g.mdStringDraw(sym[i] + " " + prm[i], x + 32 + i % 2 * 256, y + 168 + i / 2 * 32);
			}

			//	固有魔法と装備中の魔法
			string magicName = PARAM_ACTION.IsAccess(pGirl.magic) ? PARAM_ACTION[pGirl.magic].name : "-";
			// The catalogue shows MagicLevelMin instead of the girl's magic level.
			g.mdStringDraw(Msg.MSG.GIRL_DETAIL_HEAD_MAGIC + "  " + magicName + " " + Msg.MSG.SYMBOL_LEVEL_DOT + (isCatalogue ? CGameSetting.MagicLevelMin : wk.magicLv), x + 16, y + 248);
			g.mdStringDraw(Msg.MSG.MENU_HEADER_EQUIP_MAGIC, x + 16, y + 304);
			for (int i = 0; i < _detail_tap.Length; i++)
			{
				int id = g._workUser.FreeMagicId(_girlIdx, i);
				// Slot labels are rebuilt every frame, with "-" for an empty slot.
				_detail_tap[i].name[0] = PARAM_ACTION.IsAccess(id) ? PARAM_ACTION[id].name + " " + Msg.MSG.SYMBOL_LEVEL_DOT + g._workUser.FreeMagicLevel(_girlIdx, i) : "-";
			}
			// Slot buttons always draw but are active only in Equip phase.
			g.mdTapDraw(ref _detail_tap, _equipPhase == EEquipPhase.Equip);
			if (_mode == EZ_MODE.Normal && _equipPhase == EEquipPhase.None)
			{
				_lock_tap[0].name[0] = g._workUser.IsMagicGirlLock(_girlIdx) ? "ロック解除" : "ロック";
				// The lock button is disabled while a lock notice is showing.
				g.mdTapDraw(ref _lock_tap, _notice == ENotice.Nil);
			}
			g.mdTapDraw(ref _back_tap);

			if (_notice != ENotice.Nil)
			{
				g.mdStringSize(KEY_DIR_28);
				// The notice uses absolute coordinates, not shifted by aX or aY.
				g.mdStringDraw(_notice == ENotice.Lock ? Msg.MSG.GIRL_DETAIL_MSG_LOCK : Msg.MSG.GIRL_DETAIL_MSG_UNLOCK, 568, 320, 1);
			}
		}
	}
}
