//------------------------------------------------------------------------
//	魔法の詳細情報を表示する
//------------------------------------------------------------------------
#region using

using Renvitor;

#endregion

// ===== 変数宣言部 =====
public partial class gameSystem
{
    /// <summary>
    /// Modal detail panel for one magic entry. A non-zero _id means the panel is open. Run handles
    /// input each frame and Draw renders the window, the shared DrawDetail body, the close button
    /// and, while one is active, a lock/unlock notice banner. A notice blocks the close button
    /// until it times out or any input arrives. A save is sent through UpdateSave only after
    /// something has set SetUpdate to true.
    /// </summary>
    private class CMagicDetail
    {
        /// <summary>
        /// 0 means closed: IsRun, Close and Release all rely on this value.
        /// </summary>
        private int _id;                                // 表示している魔法
        /// <summary>
        /// Set from outside through SetUpdate; UpdateSave sends one save and then clears it, so
        /// repeated calls do not save twice.
        /// </summary>
        private bool _isUpdate;                                 // 一度でもロック表示したらtrueに

        private ENotice _notice;                                    // 表示しているロック通知
        /// <summary>
        /// Frames left before the current notice closes by itself; counted down by NoticeRun.
        /// </summary>
        private int _noticeWait;
        /// <summary>
        /// Level, exp and next-exp use -1 for "not given"; DrawDetail then hides the level text,
        /// the exp gauge or both.
        /// </summary>
        int _level = -1;
        int _exp = -1;
        int _nextExp = -1;
        int _idx = -1;
        /// <summary>
        /// Trigger key used for the notice's full-screen input area; Open also copies it into the
        /// close button's tap table.
        /// </summary>
        int _trgKey = 33;

        /// インスタンス初期化
        public CMagicDetail()
        {
            _id = 0;
            _isUpdate = false;
        }

        static private gameSystem g => Renvitor.Wk.game_system;

        // -------------------------------------------------------
        // 生成／停止の制御系
        // -------------------------------------------------------
        public bool IsRun
        {
            get { return _id != 0; }
        }

        /// <summary>
        /// Write-only flag; setting it to true makes the next UpdateSave or Release send a save.
        /// </summary>
        public bool SetUpdate { set { _isUpdate = value; } }

        /// 生成
        public void Make()
        {
            // Only resets to the closed state; it does not clear a pending save flag.
            _id = 0;
        }

        /// 解放
        public void Release()
        {
            // もし開いていたら、閉じてから解放
            UpdateSave();
            // UpdateSave runs first so that a flagged save is sent before the panel is reset to
            // closed.
            _id = 0;
        }

        /// セーブ
        public void UpdateSave()
        {
            // Saves only when flagged, then clears the flag so the same change is not saved again.
            if (_isUpdate)
            {
                CServerBridge.Save(false);
                _isUpdate = false;
            }
        }

        /// 開く
        public bool Open(int aId, int aTrgKey, int aLevel=-1, int aExp=-1, int aNextExp=-1, int aIdx=-1)
        {
            // Ids that PARAM_ACTION does not accept are refused: the method returns false and no
            // field changes.
            if (PARAM_ACTION.IsAccess(aId))
            {
                _id = aId;
                _level = aLevel;
                _exp = aExp;
                _nextExp = aNextExp;
                _idx = aIdx;
                _trgKey = aTrgKey;
                // The close button shares the caller's trigger key, so the same key that opened
                // the panel can close it.
                _detail_tap_Close[0].trg_idx = aTrgKey;
                // The tutorial runs only when a level was passed, so a detail opened without a
                // level never starts it, and only if its Init returns true.
                if (aLevel != -1 && CMenuTutorial.Init(GameClearFlg.TUTO_MENU_MAGIC_DETAIL))
                    CMenuTutorial.Start(0, true);
                g.mdHideBtmText(false);
                return true;
            }
            return false;
        }

        /// 閉じる
        public void Close()
        {
            // Safe to call when already closed; the bottom text is reset only on a real close.
            if (IsRun)
            {
                _id = 0;
                g.mdShowBtmText("");
            }
        }

        // -------------------------------------------------------
        // 通常処理の受け口
        // -------------------------------------------------------
        public bool Run()
        {
            if (IsRun)
            {
                // While a notice is up, the close button is not polled at all, so only the
                // notice's own input can end that state.
                bool isNowNotice = NoticeRun();
                if (!isNowNotice)
                {
                    int iTap = g.mdTapCtrl(ref _detail_tap_Close);
                    // Matches the 99 passed when _detail_tap_Close is built below.
                    const int CLOSE_MAGIC = 99;
                    if (iTap == CLOSE_MAGIC)
                    {
                        Close();
                    }
				}
                // true tells the caller the panel is open and handled this frame, even if nothing
                // was tapped.
                return true;    // 表示した
            }
            return false;
        }

        public void Draw(int aX, int aY)
        {
            if (IsRun)
            {
                // The screen is dimmed before the window is drawn, so the list behind it stays
                // visible but faded.
                g.mdFadeDraw(127);
                // ウィンドウを描画
                {
                    MdWinDrawParts winDrawParts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Dark);
                    g.mdWindowDraw(aX, aY,
                        CLayoutSetting.MagicDetail.WinW, CLayoutSetting.MagicDetail.WinH,
                        ref winDrawParts);
                }

                // 魔法情報を表示
                DrawDetail(_id, _level, _exp, _nextExp, aX, aY);

                // 閉じるボタンを描画
                // 通知状態なら非アクティブ表示
                bool isActive = !IsNotice();
                // The button is drawn greyed out while a notice is active, which matches Run
                // ignoring it in that state.
                g.mdTapDraw(ref _detail_tap_Close, isActive, -1, -1, 66, 66);

                // 通知描画
                NoticeDraw();
            }
        }

        // -------------------------------------------------------
        // ロック反転通知系
        // -------------------------------------------------------
        enum ENotice
        {
            Nil,
            Lock,
            Unlock,
        }

        /// 通知を表示する
        private void NoticeDisp(ENotice aNotice)
        {
            _notice = aNotice;
            // Converts 2000 ms into frames by dividing by the frame length in ms, giving about 2 ×
            // Def.FPS frames, e.g. roughly 120 frames at 60 FPS.
            _noticeWait = (int)(2000f / (1000f / Def.FPS));
        }

        /// 通知中ですか？
        private bool IsNotice()
        {
            return _notice != ENotice.Nil;
        }

        /// 通知周り、処理
        private bool NoticeRun()
        {
            // Returns true while a notice is shown. Each call counts one frame down and requests a
            // full-screen 1136×640 input area, so a tap anywhere counts. Any joyTrg input or a
            // count of zero or less ends the notice.
            if (_notice != ENotice.Nil)
            {
                g.mdHideBtmText(false);
                _noticeWait--;
                g.mdInputAreaReq(_trgKey, 0, 0, 1136, 640);
                GameLib _gameLibWork = g.gameLibWork;
                if (0 != _gameLibWork.joyTrg  || _noticeWait <= 0)
                {
                    _notice = ENotice.Nil;
                }
                return true;
            }
            return false;
        }

        /// 通知周り、処理
        private void NoticeDraw()
        {
            // Dims the screen again and draws a full-width 96-pixel band across the middle of the
            // 1136-wide screen; the text is centred at x 568, half of that width.
            if (_notice != ENotice.Nil)
            {
                g.mdFadeDraw(127);
                MdWinDrawParts winDrawParts = new MdWinDrawParts(EWinType.WinD, 2131721999);
                g.mdWindowDraw(0, 272, 1136, 96, ref winDrawParts);
	
                string _text = null;
                switch (_notice)
                {
                    case ENotice.Lock:
                        _text = Msg.MSG.GIRL_DETAIL_MSG_LOCK;
                        break;
                    case ENotice.Unlock:
                        _text = Msg.MSG.GIRL_DETAIL_MSG_UNLOCK;
                        break;
                }
                // Only Lock and Unlock have a message, so any other value draws the band with no
                // text.
                if (_text != null)
                {
                    g.mdStringSize(KEY_DIR_28);
                    g.mdStringColor(-1);
                    g.mdStringDraw(_text, 568, 320, 1);
                }
            }
        }

        /// 魔法Lv・新魔法覚えた時などに使われる詳細ウィンドウ
        public static void DrawDetail(int aId, int aLevel, int aExp, int aNextExp, int aX, int aY)
        {
            // Static so other screens can draw the same body; Draw passes the open entry's values.
            // An id that PARAM_ACTION refuses draws nothing.
            if (PARAM_ACTION.IsAccess(aId))
            {
                var pPam = PARAM_ACTION[aId];

                // --------------------------------    背景    -------------------------------------------------
                g.mdSpriteDraw(913, aX + KEY_DIR_12, aY + KEY_DIR_12, 100, 100);

                // --------------------------------   アイコン  -------------------------------------
                g.mdStringSize(KEY_DIR_18);
                g.mdStringColor(-13172736);
                g.mdStringDraw(pPam.name, aX + CLayoutSetting.MagicDetail.NameX + 4, aY + CLayoutSetting.MagicDetail.NameY + 4);

                g.mdIconFullDraw(SIconCtrl.EType.Magic, aId,
                    aX + CLayoutSetting.MagicDetail.IconX - 8, aY + CLayoutSetting.MagicDetail.IconY + 4,
                    pPam.rare, pPam.attr);

                // --------------------------------  フリーMagic表示  -------------------------------------
                int holdX = aX + CLayoutSetting.MagicDetail.WinTypeX;
                int holdY = aY + CLayoutSetting.MagicDetail.WinTypeY;
                g.mdSpriteDraw(916, holdX, holdY, 100, 100);

                g.mdStringSize(KEY_DIR_8);
                // Fallback text kept when freeMagickType matches none of the five cases below.
                string _buff = Msg.MSG.DUMMY_STRING_3;   // プログラム由来なので、変更なし
                switch (pPam.freeMagickType)
                {
                    case FreeMagickType.Magick:       _buff = Msg.MSG.MAGIC_DETAIL_TYPE_SPELL; break;
                    case FreeMagickType.Equipment:    _buff = Msg.MSG.MAGIC_DETAIL_TYPE_EQUIP; break;
                    case FreeMagickType.Strength:     _buff = Msg.MSG.MAGIC_DETAIL_TYPE_BOOST; break;
                    case FreeMagickType.Evolution:    _buff = Msg.MSG.MAGIC_DETAIL_TYPE_EVOLUTION; break;
                    case FreeMagickType.Sale:         _buff = Msg.MSG.MAGIC_DETAIL_TYPE_SALE; break;
                }
                g.mdStringDraw(_buff + Msg.MSG.MAGIC_DETAIL_FREE_MAGIC, holdX + 8 + 4, holdY + 8 - 2);

                // The exp box appears if a level above 0 or an exp of 0 or more was given; with
                // all defaults of -1 the whole box is skipped.
                if (0 < aLevel || 0 <= aExp)
                {
                    int expX = aX + CLayoutSetting.MagicDetail.WinExpX;
                    int expY = aY + CLayoutSetting.MagicDetail.WinExpY;
                    g.mdSpriteDraw(915, expX, expY, 100, 100);

                    if (0 < aLevel)
                    {
                        g.mdStringSize(KEY_DIR_4);
                        // Shown as the level symbol, the current level, a slash and pPam.lvMax.
                        g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL_DOT + aLevel + " / " + pPam.lvMax,
                            expX + KEY_DIR_0, expY + KEY_DIR_4 + 2);
                    }
                    if (0 <= aExp)
                    {
                        // The gauge gets both exp and next-exp; only exp is checked, so next-exp
                        // may still be -1 here.
                        g.mdDrawExpGauge(expX + 104, expY + 8,
                            aExp, aNextExp, 0, 0, -13172736);
                    }
                }

                // --------------------------------    装備中の効果    ----------------------------------
                holdX = aX + CLayoutSetting.MagicDetail.WinEquipX;
                holdY = aY + CLayoutSetting.MagicDetail.WinEquipY;
                g.mdSpriteDraw(914, holdX, holdY, 100, 100);

                g.mdStringSize(KEY_DIR_8);

                g.mdStringDraw(Msg.MSG.MAGIC_DETAIL_EQUIP_EFFECT, holdX + KEY_DIR_8, holdY + 14);

                // Without a level, the equip bonuses are read for level 1 so the box still shows
                // something.
                int lv = 0 < aLevel ? aLevel : 1;
                int[] vals = new int[5];
                vals[0] = pPam.GetEquipAdd(lv, EffectTarget2.Hp);
                vals[1] = pPam.GetEquipAdd(lv, EffectTarget2.Mp);
                vals[2] = pPam.GetEquipAdd(lv, EffectTarget2.Ma);
                vals[3] = pPam.GetEquipAdd(lv, EffectTarget2.Md);
                vals[4] = 0;
                int x = holdX + KEY_DIR_SHARP;
                int y = holdY + KEY_DIR_SC_UP;
                int hitCnt = 0;
                // Non-zero bonuses are laid out in two columns 180 px apart: i % 2 picks the
                // column and i / 2 the row. For example, i = 3 goes to x + 180, y + KEY_DIR_18.
                // Zero entries are skipped but keep their slot, so gaps can appear.
                for (int i = 0; i < 5; ++i)
                {
                    if (vals[i] != 0)
                    {
                        var _WinEquipRow = 180;
                        // Only positive values need a "+"; negative numbers already carry their
                        // minus sign when converted to text.
                        var _pAdd = vals[i] > 0 ? "+" : "";
						var _strParm = "";
                        switch (i)
                        {
							case 0: _strParm = Msg.MSG.SYMBOL_HP;    break;
                            case 1: _strParm = Msg.MSG.SYMBOL_MP;    break;
                            case 2: _strParm = Msg.MSG.SYMBOL_MA;    break;
                            case 3: _strParm = Msg.MSG.SYMBOL_MD;    break;
                            case 4: _strParm = Msg.MSG.SYMBOL_SPEED; break;
                        }
                        g.mdStringDraw(_strParm + _pAdd + vals[i],
                            x + i % 2 * _WinEquipRow, y + i / 2 * KEY_DIR_18);
                        hitCnt++;
                    }
                }
                // hitCnt stays 0 only when every bonus was zero, and then a single "no effect"
                // line takes the first slot.
                if (hitCnt == 0)
                {
                    g.mdStringDraw(Msg.MSG.MAGIC_DETAIL_NO_EFFECT, x, y);
                }

                // --------------------------------  魔法データ表示 ---------------------------------
                holdX = aX + CLayoutSetting.MagicDetail.WinDataX;
                holdY = aY + CLayoutSetting.MagicDetail.WinDataY;
                g.mdSpriteDraw(848, holdX, holdY, 100, 100);

                int ix = aX + CLayoutSetting.MagicDetail.HeaderX;
                int iy = aY + CLayoutSetting.MagicDetail.HeaderY;
                g.mdStringSize(KEY_DIR_8);
                g.mdStringColor(-13172736);
                g.mdStringDraw(Msg.MSG.MAGIC_DETAIL_BATTLE_EFFECT, aX + 280, iy + KEY_DIR_8, 1);

                g.mdStringSize(KEY_DIR_8);
                g.mdStringColor(-13172736);
                int _detailX = KEY_DIR_20;
                int _detailY = KEY_DIR_28;

                string[] strBuf = g.mdStrLineSplit(pPam.desc, KEY_DIR_8);

                // At most two split lines are drawn, because the attribute line sits at a fixed
                // offset of 60 just below them.
                for (int i = 0; i < strBuf.Length && i < 2; ++i) // ３行以上表示できない
                {
                    g.mdStringDraw(strBuf[i], holdX + _detailX, holdY + _detailY + i * KEY_DIR_18);
                }
                g.mdStringDraw(g.mdAttrString(pPam.attr), holdX + _detailX, holdY + _detailY + 60);

                string btlCost = g.mdMagicCostString(pPam, aLevel);
                // The cost line is added only when mdMagicCostString returns text.
                if (btlCost != null)
                {
                    g.mdStringDraw(Msg.MSG.MAGIC_DETAIL_MP_COST + " " + btlCost, holdX + _detailX, holdY + _detailY + 90);
                }
            }
        }

        /// <summary>
        /// Built once per instance with the size of sprite 81. Open overwrites trg_idx of its only
        /// entry, so every Open must pass the key wanted for closing.
        /// </summary>
        private MdTapTbl[] _detail_tap_Close = new MdTapTbl[]{ 
            new MdTapTbl(
                CLayoutSetting.MagicDetail.BtnCloseX, CLayoutSetting.MagicDetail.BtnCloseY, 
                g.mdGetSpriteW(81), g.mdGetSpriteH(81),
                33, 99, 81) };
    }
}
