public partial class gameSystem
{
    /// <summary>
    /// 魔法関連
    /// </summary>
    private partial class CMenuMagic : CMenuBase
    {
        /// <summary>
        /// 詳細画面操作時の遷移先操作種別
        /// </summary>
        private enum DetailMode
        {
            /// <summary>
            /// Only a long tap opens the detail window; plain taps are left to selection.
            /// </summary>
            LontTap,
            /// <summary>
            /// Only a plain tap opens the detail window.
            /// </summary>
            Tap,
            /// <summary>
            /// Both a tap and a long tap open the detail window.
            /// </summary>
            Both,
            /// <summary>
            /// A plain tap flips the spell's lock flag instead of opening the detail window; a long
            /// tap does nothing.
            /// </summary>
            Lock,
        }

        /// <summary>
        /// [一覧]の開始
        /// </summary>
        private void ListBegin()
        {
            // The list starts with single selection and details on any tap, and rows show both a
            // number mark and a check mark.
            MagicBegin(1, DetailMode.Both, true, aTrgKey: KEY_DIR_20, aFontSize: KEY_DIR_3);
            _magicList.SetSelectMarkType(CMagicList.SELECT_MARK_TYPE.Number | CMagicList.SELECT_MARK_TYPE.CheckMark);
            // PHASE_MAGIC plus step 0 makes ListRun, ListDraw and MagicDraw take their list
            // branches.
            Phase = PHASE_MAGIC;
            _step = 0;
            // This runs after MagicBegin's ChangeScroll, so the alchemist background is the one
            // that remains.
            g._backGround.ChangeNormal(CBackGround.BG_ALCHEMIST);
        }
        /// <summary>
        /// [一覧]の終了
        /// </summary>
        private void ListEnd()
        {
            // Releases the list, saves pending detail changes and returns to the basic menu phase.
            MagicEnd(true);
            Phase = PHASE_MENU_BASIC;
            g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
        }
        /// <summary>
        /// [一覧]の制御
        /// </summary>
        /// <returns>終了</returns>
        private bool ListRun()
        {
            // Steps: 0 browse, 1 choose spells to sell, 2 confirm, 3 wait for coin add, 4 wait for
            // connection then show the notice, 5 notice, 6 redirect to the compose tutorial. TRUE
            // is returned only by the back button in step 0 or 1.
            switch (_step)
            {
                //	魔法一覧	初期化
                case 0:
                    g.mdShowBtmText(Msg.MSG.BTM_MAGIC_LIST_TOP);

                    //チュートリアル制御
                    if (m_bForceTuto)
                    {
                        g.mdHideBtmText();
                        if (GSYS.error_window == null) GSYS.error_window = new CErrorWindow();
                        GSYS.error_window.OpenAsk("この『装備魔法一覧』画面を操作する前に\n" +
                                                    "『魔法融合』チュートリアルを確認してください\n" +
                                                    "『魔法融合』画面に移動します", "確認", "", KEY_DIR_10, KEY_DIR_8, KEY_DIR_12);
                        _step = 6;
                    }
                    else
                    {
                        // The tap buttons are only checked on frames where the list did not take
                        // the input.
                        if (MagicRun() == TRUE)
                        {
                            Result = MagicResult();
                            if (0 <= Result)
                            {
                            }
                        }
                        else
                        {
                            switch (g.mdTapCtrl(ref _list_tap))
                            {
                                //	売却
                                case 10:
                                    // Sell mode: details open only on a long tap so plain taps
                                    // select, the selection limit is raised, and locked spells are
                                    // disabled.
                                    MagicSetDetailMode(DetailMode.LontTap);
                                    _magicList.SetSelectMax(CGameSetting.MagicSelectMax);
                                    MagicDisableLock(true);
                                    _step = 1;
                                    break;

                                // ロック
                                case 11:
                                    // The lock button toggles between lock mode and the normal
                                    // Both mode.
                                    if (_detailMode == DetailMode.Lock)
                                    {
                                        MagicSetDetailMode(DetailMode.Both);
                                    }
                                    else
                                    {
                                        MagicSetDetailMode(DetailMode.Lock);
                                    }
                                    break;

                                // 戻る
                                case 19:
                                    return TRUE;
                            }
                        }
                    }
                    break;
                //	魔法リスト操作	初期化
                case 6:
                    // Once the ask window closes, the list is torn down, the tutorial starts if
                    // its Init succeeds (clearing the forced flag and the saved sort), and compose
                    // begins either way.
                    if (!GSYS.error_window.IsActive())
                    {
                        ListEnd();
                        if (CMenuTutorial.Init(GameClearFlg.TUTO_MENU_MAGIC_COMPOSE))
                        {
                            CMenuTutorial.Start(0, true);
                            m_bForceTuto = false;
                            CSortCtrl.ResetMagicSort();
                        }
                        ComposeBegin();
                    }
                    break;
                //	魔法一覧		タップ待ち
                case 1:
                    g.mdShowBtmText(Msg.MSG.BTM_MAGIC_LIST);
                    if (MagicRun() == TRUE)
                    {
                        Result = MagicResult();
                        if (0 <= Result)
                        {
                        }
                    }
                    else
                    {
                        // Disable flags are rebuilt from lock state every frame: all rows are
                        // re-enabled, then locked ones are disabled, before CheckDisable runs.
                        MagicDisableLock(true);
                        _magicList.CheckDisable();

                        switch (g.mdTapCtrl(ref _sale_tap))
                        {
                            //	売却
                            case 10:
                                // Selling needs at least one selection; m_iWinCount restarts the
                                // counter that DialogDraw advances.
                                if (_magicList.IsSelect)
                                {
                                    m_iWinCount = 0;
                                    _step = 2;
                                }
                                break;
                            //選択解除
                            case 11:
                                // Cancel goes back to step 0 with all rows enabled, details on any
                                // tap, and single selection.
                                _magicList.ClearDisable();
                                MagicSetDetailMode(DetailMode.Both);
                                _magicList.SetSelectMax(1);
                                _step = 0;
                                break;
                            //	戻る
                            case 19:
                                return TRUE;
                        }

                    }
                    break;
                //	魔法一覧		魔法売却	確認
                case 2:
                    g.mdHideBtmText(false);

                    switch (g.mdTapCtrl(ref _ok_ng_tap))
                    {
                        //	売却をキャンセル
                        case 10:
                            _step = 1;
                            break;
                        //	売却
                        case 11:
                            int total = 0;
                            int count = 0;
                            // Indexes are walked downwards so MagicRemoveAt(i) does not shift
                            // lower selections still to be visited; with selections at 2 and 5,
                            // index 5 is removed first and 2 stays valid. The loop stops once
                            // SelectCnt spells are removed.
                            for (int i = _magicList.SelectMax - 1; 0 <= i; i--)
                            {
                                if (0 < _magicList.SelectNum[i])
                                {
                                    // The medal value is read before the spell at i is removed.
                                    total += g._workUser.MagicSaleMedal(i);
                                    g._workUser.MagicRemoveAt(i);
                                    count++;

                                    if (_magicList.SelectCnt <= count)
                                    {
                                        break;
                                    }
                                }
                            }
                            // The list is remade because removals changed the indexes; the save
                            // and coin add follow, and step 3 waits for the coin add.
                            MagicRemake((int)CGameSetting.MagicSelectMax);
                            CServerBridge.Save(false);
                            CServerBridge.CoinAdd(total);
                            _step = 3;
                            break;
                    }
                    break;
                //	魔法一覧		魔法売却	売却中
                case 3:
                    if (CServerBridge.CoinAddWait())
                    {
                        _step = 4;
                    }
                    break;
                //	魔法一覧		魔法売却（通知前）同期処理待ち
                case 4:
                    // The notice is shown only once the connection has ended, with sound 305.
                    if (CServerBridge.IsEndConnecting)
                    {
                        NoticeDisp(() =>
                        {
                            g.mdStringSize(KEY_DIR_28);
                            g.mdStringColor(-1);
                            g.mdStringDraw(Msg.MSG.MAGIC_SALE_MESSAGE, 568, 320, 1);
                        }, KEY_DIR_9, 2000f);
                        SoundEffect(305);
                        _step = 5;
                    }
                    break;
                //	魔法一覧		魔法売却（通知）
                case 5:
                    // When the notice ends, control returns to step 1 so more spells can be sold.
                    if (!NoticeRun())
                    {
                        _step = 1;
                    }
                    break;
            }

            return FALSE;
        }

        /// <summary>
        /// [一覧]の描画
        /// </summary>
        /// <param name="aIsTapTrg"></param>
        private void ListDraw(bool aIsTapTrg)
        {
            // Every step draws the header and the list; the steps differ in which buttons are
            // drawn and whether they take taps.
            switch (_step)
            {
                //	魔法一覧	初期化
                case 0:
                    g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_LIST);
                    MagicDraw(0, 0);
                    g.mdTapDraw(ref _list_tap, aIsTapTrg);
                    break;
                //	魔法リスト操作	初期化
                case 6:
                    g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_LIST);
                    MagicDraw(0, 0);
                    // Buttons are drawn with taps off while the tutorial ask window is open.
                    g.mdTapDraw(ref _list_tap, false);
                    break;
                //	魔法一覧	タップ待ち
                case 1:
                    g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_LIST);
                    MagicDraw(0, 0);
                    // The sell button shows as enabled only when something is selected.
                    _sale_tap[0].SetPtnNo(ETapNew.Circle, _magicList.IsSelect ? ETapNewState.Positive : ETapNewState.Disable);
                    g.mdTapDraw(ref _sale_tap, aIsTapTrg);
                    break;
                //	魔法一覧		魔法売却	確認
                case 2:
                    g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_LIST);
                    MagicDraw(0, 0);
                    g.mdTapDraw(ref _sale_tap, false);
                    // The screen is dimmed behind the dialog unless a notice is showing.
                    if (!IsNotice)
                    {
                        g.mdFadeDraw(127);
                    }
                    // Steps 3 to 5 reach this case through goto, so this guard draws the
                    // confirmation dialog only in step 2.
                    if (_step == 2)
                    {
                        int x = CLayoutSetting.DialogX;
                        int y = CLayoutSetting.DialogY;

                        DialogDraw(ref _ok_ng_tap, aIsTapTrg, ref m_iWinCount);

                        // The total price is recomputed every frame from the current selection.
                        int money = MagicSelectSaleInfo();
                        g.mdStringSize(KEY_DIR_12);

                        int winx = x + 100;
                        int winy = y + USER_KEY_BUTTON_MAX;

                        MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinJ);
                        g.mdWindowDraw(winx, winy, 400, USER_KEY_BUTTON_MAX, ref parts);
                        g.mdSpriteDrawColor(219, winx + KEY_DIR_SHARP, winy + 10, -1, 100, 85, 85);

                        g.mdNumSize(KEY_DIR_20);
                        g.mdNumDraw(money, winx + 400 - KEY_DIR_SHARP, winy + KEY_DIR_4, 9, 1);

                        g.mdStringColor(-13172736);
                        g.mdStringDraw(Msg.MSG.MAGIC_SALE_LAST_CHECK, x + 300, y + 160, 1);

                        // The scan matches the sale loop's selection walk and sets a warning if
                        // any selected spell is equipped or rare.
                        bool bAlertEquip = false;
                        bool bAlertRare = false;
                        int count = 0;
                        for (int i = 0; i < _magicList.SelectMax; i++)
                        {
                            if (0 < _magicList.SelectNum[i])
                            {
                                if (g._workUser.MagicIsEquip(i))
                                {
                                    bAlertEquip = true;
                                }
                                int mid = g._workUser.MagicId(i);
                                if (PARAM_ACTION.IsAccess(mid) && PARAM_ACTION[mid].IsRare())
                                {
                                    bAlertRare = true;
                                }
                                count++;
                                if (_magicList.SelectCnt <= count)
                                {
                                    break;
                                }
                            }
                        }

                        // Each warning that is drawn moves y down by KEY_DIR_14, so the two
                        // warnings stack.
                        y += 160 + KEY_DIR_28;
                        g.mdStringColor(-1373387);
                        if (bAlertEquip)
                        {
                            g.mdStringDraw(Msg.MSG.MAGIC_SALE_ALERT_EQUIP, x + 300, y, 1);
                            y += KEY_DIR_14;
                        }
                        if (bAlertRare)
                        {
                            g.mdStringDraw(Msg.MSG.MAGIC_SALE_ALERT_RARE, x + 300, y, 1);
                            y += KEY_DIR_14;
                        }
                    }
                    break;
                case 3:
                case 4:
                case 5:
                    // Taps are turned off and the dialog counter is reset, then case 2 draws the
                    // shared background parts.
                    aIsTapTrg = FALSE;
                    m_iWinCount = 0;
                    goto case 2;
            }

            // The notice is drawn after the step content, on every step.
            NoticeDraw();

        }

        private void SetListTuto()
        {
            // Only sets the forced-tutorial flag; step 6 of ListRun clears it.
            if (!CMenuTutorial.IsClear(GameClearFlg.TUTO_MENU_MAGIC_COMPOSE))
            {
                m_bForceTuto = true;
            }
        }
        /// <summary>
        /// 魔法リスト開始
        /// </summary>
        /// <param name="aSelectMax"></param>
        /// <param name="aDetailMode"></param>
        /// <param name="aIsBgChange"></param>
        private void MagicBegin(int aSelectMax, DetailMode aDetailMode = DetailMode.LontTap, bool aIsBgChange = false,
                                bool aIsDispMagicCount = true,
                                int aTrgKey = 0x20, int aAddX = 0, int aAddY = 0, int aAddW = 0, int aAddH = 0, int aAddItemW = 0, int aAddItemH = 0,
                                int aIconScale = 0x59, int aFontColor = -1, int aFontSize = 15)
        {
            //	魔法リストの設定
            _magicList.Make((int)(CLayoutSetting.MagicList.WinBackX + CLayoutSetting.MagicList.ListX + aAddX), (int)(CLayoutSetting.MagicList.WinBackY + CLayoutSetting.MagicList.ListY + aAddY), aTrgKey, aSelectMax,0,null, aAddW, aAddH, aAddItemW, aAddItemH);
            _magicList.SetIconScale(aIconScale);
            _magicList.SetIsDispMagicCount(aIsDispMagicCount);
            _magicList.SetFontColor(aFontColor, aFontSize);
            MagicSetDetailMode(aDetailMode);
            if (aIsBgChange) g._backGround.ChangeScroll();
        }
        /// <summary>
        /// 魔法リスト終了
        /// </summary>
        /// <param name="aIsBgChange"></param>
        private void MagicEnd(bool aIsBgChange = false)
        {
            // Pending detail changes are saved before the list is released and the compose list is
            // exited.
            if (aIsBgChange) g._backGround.ChangeNormal(0);
            _magicDetail.UpdateSave();
            _magicList.Release();
            _compMagicList.Exit();
        }
        /// <summary>
        /// 魔法一覧を再作成
        /// </summary>
        /// <param name="aSelectMax"></param>
        private void MagicRemake(int aSelectMax)
        {
            // The mark type is saved first because Make resets it to Number.
            CMagicList.SELECT_MARK_TYPE type = _magicList.SelectMarkType;
            _magicList.Release();
            // Uses the default position with no size offsets; count display and font settings fall
            // back to Make's defaults.
            _magicList.Make((int)(CLayoutSetting.MagicList.WinBackX + CLayoutSetting.MagicList.ListX), (int)(CLayoutSetting.MagicList.WinBackY + CLayoutSetting.MagicList.ListY), KEY_DIR_20, aSelectMax);
            _magicList.SetSelectMarkType(type);
        }
        void MagicDisable(int aIndex)
        {
            // Indexes outside the user's spell count are ignored.
            if (0 <= aIndex && aIndex < g._workUser.MagicCnt)
            {
                _magicList.SetDisable(aIndex);
            }
        }

        void MagicDisableMaxLv()
        {
            for (int i = 0; i < g._workUser.MagicCnt; i++)
            {
                // Rows whose spell cannot level up are disabled; the flags of other rows are left
                // unchanged.
                if (!g._workUser.IsMagicLevelUp(i))
                {
                    _magicList.SetDisable(i);
                }
            }
        }
        /// <summary>
        /// ロックされている装備を選択不可にする
        /// </summary>
        /// <param name="bReset"></param>
        void MagicDisableLock(bool bReset = false)
        {
            for (int i = 0; i < g._workUser.MagicCnt; i++)
            {
                // With bReset, every row is re-enabled first, so spells unlocked since the last
                // call become selectable again; without it, earlier flags persist.
                if (bReset)
                {
                    _magicList.SetDisable(i, false);
                }
                if (g._workUser.IsMagicLock(i))
                {
                    _magicList.SetDisable(i);
                }
            }
        }
        /// <summary>
        /// 装備詳細操作の設定
        /// </summary>
        /// <param name="aDetailMode"></param>
        void MagicSetDetailMode(DetailMode aDetailMode)
        {
            _detailMode = aDetailMode;
        }
        /// <summary>
        /// 魔法リストの制御
        /// </summary>
        /// <returns></returns>
        private bool MagicRun()
        {
            // The result is cleared on every call, so MagicResult is -1 unless a row was tapped
            // this frame.
            _magicResult = -1;

            // List input is ignored while the detail window is running.
            if (!_magicDetail.IsRun && _magicList.Run() == TRUE)
            {
                //ソート中
                if (_magicList.IsSortActive())
                {
                    // Returning TRUE while sorting keeps ListRun from handling the tap buttons on
                    // this frame.
                    return TRUE;
                }
                int longResult = _magicList.LongResult();
                if (0 <= longResult)
                {
                    if (_detailMode == DetailMode.LontTap || _detailMode == DetailMode.Both)
                    {
                        _openDetail(longResult);
                    }
                    // A long tap counts as handled even in a mode where it opens nothing.
                    return TRUE;
                }
                _magicResult = _magicList.Result();
                if (0 <= _magicResult)
                {
                    if (_detailMode == DetailMode.Tap || _detailMode == DetailMode.Both)
                    {
                        _openDetail(_magicResult);
                    }
                    else if (_detailMode == DetailMode.Lock)
                    {
                        // In lock mode, SetUpdate marks the detail object so that MagicEnd's
                        // UpdateSave follows.
                        g._workUser.MagicFlipLock(_magicResult);
                        _magicDetail.SetUpdate = true;
                    }
                    return TRUE;
                }
            }
            return FALSE;
        }
        private void CompMagicRun()
        {
            if (_compMagicList.Run() == TRUE)
            {
                int idx = _compMagicList.LongResult;
                if (0 <= idx)
                {
                    // Material slots hold a spell index plus one, so 0 marks an empty slot; a
                    // stored 4 means spell index 3, and a result of -1 is skipped.
                    int index = _composeMaterial.SafeGet(idx) - 1;
                    if (index >= 0)
                    {
                        SoundEffect(301);
                        _openDetail(index);
                    }
                    return;
                }
                idx = _compMagicList.Result;
                if (0 <= idx)
                {
                    int index = _composeMaterial.SafeGet(idx) - 1;
                    if (index >= 0)
                    {
                        // MultiSelect is called only on a spell that MultiIsSelect reports as
                        // selected.
                        if (_magicList.MultiIsSelect(index))
                        {
                            _magicList.MultiSelect(index);
                        }
                    }
                }
            }
        }
        private void _openDetail(int aIndex)
        {
            // The detail window gets the spell's id, level, experience and level-up experience,
            // plus the list index.
            _magicDetail.Open(g._workUser.MagicId(aIndex), KEY_DIR_25, g._workUser.MagicLevel(aIndex), g._workUser.MagicExp(aIndex), g._workUser.MagicLevelUpExp(aIndex), aIndex);
        }

        private int MagicResult()
        {
            return _magicResult;
        }

        /// <summary>
        /// 魔法一覧表示
        /// </summary>
        /// <param name="aX"></param>
        /// <param name="aY"></param>
        /// <param name="aW"></param>
        /// <param name="aH"></param>
        private void MagicDraw(int aX, int aY, int aW = 0, int aH = 0, bool aIsDrawFrame = true)
        {
            // The frame is optional; the list itself is always drawn.
            if (aIsDrawFrame) _magicList.DrawFrame(aX + CLayoutSetting.MagicList.WinBackX, aY + CLayoutSetting.MagicList.WinBackY, aW + CLayoutSetting.MagicList.WinBackW, aH + CLayoutSetting.MagicList.WinBackH);
            _magicList.Draw(aX, aY);

            switch (Phase)
            {
                //	合成
                case PHASE_COMPOSE:
                    break;
                //	魔法一覧
                case PHASE_MAGIC:
                    // The sale-price panel appears only in the list phase during selling and
                    // confirmation (steps 1 and 2).
                    switch (_step)
                    {
                        // 初期化
                        case 0:
                            break;
                        case 1:
                        case 2:
                            int winx = aX + CLayoutSetting.MagicList.WinSaleX;
                            int winy = aY + CLayoutSetting.MagicList.WinSaleY;
                            int winw = CLayoutSetting.MagicList.WinSaleW;
                            int winh = CLayoutSetting.MagicList.WinSaleH;
                            g.mdSpriteDraw(732, winx, winy);

                            int money = MagicSelectSaleInfo();
                            g.mdStringSize(KEY_DIR_8);
                            g.mdStringColor(-1);
                            g.mdStringDraw(Msg.MSG.MAGIC_LIST_SALE_PRIZE, winx + KEY_DIR_4, winy + KEY_DIR_8, 0);
                            g.mdRightNumDraw(money, winx + KEY_DIR_4 + 126, winy + KEY_DIR_8 + KEY_DIR_20, KEY_DIR_8);
                            g.mdSpriteDrawColor(219, winx + KEY_DIR_MAX, winy + KEY_DIR_0, -1, 100, 70, 70);
                            break;
                    }
                    break;
            }
        }

        private int MagicSelectSaleInfo()
        {
            int money = 0;
            // Sums the medal value of selected spells in ascending index order, stopping after
            // SelectCnt of them; with selections at 1 and 4 and SelectCnt 2, the loop ends at 4.
            // It returns 0 when nothing is selected.
            if (_magicList.IsSelect)
            {
                int count = 0;
                for (int i = 0; i < _magicList.SelectMax; i++)
                {
                    if (0 < _magicList.SelectNum[i])
                    {
                        money += g._workUser.MagicSaleMedal(i);
                        count++;

                        if (_magicList.SelectCnt <= count)
                        {
                            break;
                        }
                    }
                }
            }
            return money;
        }

        /// <summary>
        /// Pairs a spell id with the 1-based index of the first owned spell that has that id; 0
        /// means not found.
        /// </summary>
        private struct EvoMat
        {
            public int id;
            public int index;
            public EvoMat(int id)
            {
                this.id = id;
                this.index = 0;
            }
            public void Init()
            {
                this.id = 0;
                this.index = 0;
            }
            /// <summary>
            /// The id is stored even on failure; false is returned when the id has no parameter
            /// entry or no owned spell has it. An owned spell at position 3 gives index 4.
            /// </summary>
            public bool SetId(int id)
            {
                this.id = id;
                index = 0;
                if (PARAM_ACTION.IsAccess(id))
                {
                    for (int i = 0; i < g._workUser.MagicCnt; i++)
                    {
                        if (g._workUser.MagicId(i) == id)
                        {
                            index = i + 1;
                            return true;
                        }
                    }
                }
                return false;

            }
        }
    }
}
