public partial class gameSystem
{
    #region CMButton 以降、メニュー内でのみ使用される固有内部クラス

    /// <summary>
    /// 少女一覧メニュー
    /// </summary>
    private partial class CMenuMagicGirl : CMenuBase
    {
        /// <summary>
        /// 詳細表示モード
        /// </summary>
        private enum DetailMode
        {
            /// <summary>
            /// The detail view opens on a long press in this mode. Both also opens it on a tap. Tap
            /// opens it on a tap only. Lock makes a tap switch the party lock of the tapped girl
            /// instead.
            /// </summary>
            LontTap,
            Tap,
            Both,
            Lock
        }

        /// <summary>
        /// Builds the girl list and then applies the icon scale, the count display and the font.
        /// The setters must come after Make, because Make turns the count display, font colour and
        /// font size back to their defaults. It also sets the detail mode, creates a fresh detail
        /// view in normal mode and, only when asked, switches the background to its scrolling form.
        /// </summary>
        private void MagicGirlBegin(int aX, int aY, int aSelectMax, DetailMode aDetailMode = DetailMode.LontTap,
            bool aIsBgChange = false, CMagicGirlList.EZ_LIST_MODE aMode = CMagicGirlList.EZ_LIST_MODE.Normal,
            bool aIsDispGirlCount = true,
            int aTrgKey = 32, int aAddX = 0, int aAddY = 0, int aAddW = 0, int aAddH = 0, int aAddItemW = 0, int aAddItemH = 0,
            int aIconScale = 89, int aFontColor = -1, int aFontSize = 15)
        {
            // The list position is the back window position plus the list offset inside it, plus
            // an optional caller shift.
            var x = CLayoutSetting.MagicGirlList.WinBackX + CLayoutSetting.MagicGirlList.ListX + aAddX;
            var y = CLayoutSetting.MagicGirlList.WinBackY + CLayoutSetting.MagicGirlList.ListY + aAddY;
            // No parameter list is passed, so the list takes its girls from the user's owned data
            // or from the full parameter table, depending on the mode.
            _magicGirlList.Make(x, y, aTrgKey, aSelectMax, aMode, null, aAddW, aAddH, aAddItemW, aAddItemH);
            _magicGirlList.SetIconScale(aIconScale);
            _magicGirlList.SetIsDispGirlCount(aIsDispGirlCount);
            _magicGirlList.SetFontColor(aFontColor, aFontSize);
            MagicGirlSetDetailMode(aDetailMode);
            // A new detail object is made on each begin. MagicGirlEnd releases it and sets it to
            // null.
            _girlDetail = new CMagicGirlDetail();
            _girlDetail.Make(CMagicGirlDetail.EZ_MODE.Normal, null);
            if (aIsBgChange)
            {
                g._backGround.ChangeScroll();
            }
        }

        /// <summary>
        /// 少女メニュー　終了
        /// </summary>
        private void MagicGirlEnd(bool aIsBgChange = false)
        {
            // After the detail is set to null, MagicGirlDetailDraw's null check returns false
            // until the next begin.
            _girlDetail.Release();
            _girlDetail = null;
            // Releasing the list stores its current sort id, so a later awake list can reuse it.
            _magicGirlList.Release();
            _compMagicGirlList.Exit();
        }

        /// <summary>
        /// リスト再作成
        /// </summary>
        private void MagicGirlRemake(int aSelectMax)
        {
            // The mark type is read before Release because Make always resets it to Number. It is
            // then restored once the new list exists.
            var markType = _magicGirlList.SelectMarkType;
            _magicGirlList.Release();
            // The rebuilt list is always a normal list at the default position, with no extra
            // offsets or size changes.
            _magicGirlList.Make(CLayoutSetting.MagicGirlList.WinBackX + CLayoutSetting.MagicGirlList.ListX, CLayoutSetting.MagicGirlList.WinBackY + CLayoutSetting.MagicGirlList.ListY, KEY_DIR_20, aSelectMax, CMagicGirlList.EZ_LIST_MODE.Normal);
            _magicGirlList.SetSelectMarkType(markType);
        }

        public void AwakeListRemake()
        {
            // The sort id must be read before Release, because Release hands the sort control
            // back. ForceSortDef then applies it again to the new awake list.
            int sortId = _magicGirlList.GetSortId();

            // 覚醒リストの作成
            _magicGirlList.Release();
            _magicGirlList.Make(96, 128, KEY_DIR_20, 1, CMagicGirlList.EZ_LIST_MODE.Awake);
            _magicGirlList.ForceSortDef(sortId);
        }

        /// <summary>
        /// 指定の項目を無効にする
        /// </summary>
        private void MagicGirlDisable(int aIndex)
        {
            //　無効にしたいIndexは0以上で所持数以下の数字
            if (0 <= aIndex && aIndex < g._workUser.MagicGirlCnt)
            {
                // Only indices from 0 up to one less than the owned count are accepted. Anything
                // else is ignored without error.
                _magicGirlList.SetDisable(aIndex, true, true);
            }
        }

        /// <summary>
        /// 指定の項目を無効にする(リーダー)
        /// </summary>
        private void MagicGirlDisableReader()
        {
            // Each party's first member slot holds an owned index plus one, where 0 means empty.
            // For example, a value of 3 greys out list entry 2.
            for (int i = 0; i < g._workUser.partyArray.Length; i++)
            {
                int mg = g._workUser.partyArray[i].member[0];
                if (0 < mg)
                {
                    _magicGirlList.SetDisable(mg - 1, true, false);
                }
            }
        }

        /// <summary>
        /// 指定の項目を無効にする(MaxLvで更に上げる必要ないキャラ)
        /// </summary>
        private void MagicGirlDisableMaxLv()
        {
            // Each owned girl that can no longer level up is greyed out. Girls that can still
            // level up keep whatever flag they already had.
            for (int i = 0; i < g._workUser.magicGirlList.Count; i++)
            {
                if (!g._workUser.IsNativeMagicLevelUp(i))
                {
                    _magicGirlList.SetDisable(i, true, false);
                }
            }
        }

        /// <summary>
        /// 隊列選択時の無効化
        /// 2名選択前提
        /// </summary>
        private void MagicGirlDisablePartySelect(int aIndex1, int aIndex2)
        {
            // 隊に３人以上を想定してないので、２けんさく
            int id1 = g._workUser.MagicGirlId(aIndex1);
            // The two ids let other copies of the same character be found, not only the two chosen
            // entries.
            int id2 = g._workUser.MagicGirlId(aIndex2);

            // The loop walks display positions and maps each one back to its owned index before
            // checking or setting flags. With id1 = 50, a second owned copy with id 50 is greyed
            // out, and every girl matching neither choice is enabled again.
            for (int i = 0; i < g._workUser.MagicGirlCnt; i++)
            {
                int index = _magicGirlList.GetOriginIdx(i);
                int id = g._workUser.MagicGirlId(index);

                if (index == aIndex1 || index == aIndex2)
                {
                    _magicGirlList.SetDisable(index, true, false);
                }
                else if (id == id1 || id == id2)
                {
                    _magicGirlList.SetDisable(index, true, false);
                }
                else
                {
                    _magicGirlList.SetDisable(index, false, false);
                }
            }

            // Sorting again afterwards makes the list reflect the new disable flags.
            _magicGirlList.ForceSort();
        }

        /// <summary>
        /// パーティロック状態に応じた無効化
        /// </summary>
        private void MagicGirlDisableLock(bool bReset = false)
        {
            // With bReset, every entry is first enabled and then only locked girls are greyed out.
            // Without it, earlier disables stay and locked girls are added to them.
            for (int i = 0; i < g._workUser.MagicGirlCnt; i++)
            {
                // 無効化リセット
                if (bReset)
                {
                    _magicGirlList.SetDisable(i, false, false);
                }
                // パーティロック状態
                if (g._workUser.IsMagicGirlLock(i))
                {
                    _magicGirlList.SetDisable(i, true, false);
                }
            }
        }

        // 覚醒列キャラ無効化(非覚醒開放キャラ)
        private void MagicGirlDisableAwake()
        {
            // Every owned girl is set here, so flags from an earlier pass are overwritten. Girls
            // that can awaken are enabled and the rest are greyed out.
            for (int i = 0; i < g._workUser.MagicGirlCnt; i++)
            {
                if (!g._workUser.HaveMagicGirlAwake(i))
                {
                    _magicGirlList.SetDisable(i, true, false);
                }
                else
                {
                    _magicGirlList.SetDisable(i, false, false);
                }
            }
        }

        /// <summary>
        /// 詳細表示モードのセット
        /// </summary>
        private void MagicGirlSetDetailMode(DetailMode aDetailMode)
        {
            _detailMode = aDetailMode;
        }

        /// <summary>
        /// 少女メニューの実行
        /// </summary>
        private bool MagicGirlRun(int aDrawMode)
        {
            // ret is never changed, so reaching the end returns false. The result is cleared each
            // frame, so MagicGirlResult gives -1 unless a tap landed in this frame.
            var ret = false;
            _girlResult = -1;

            _drawMode = aDrawMode;

            // 少女詳細
            if (_girlDetail.Run())
            {
                // When the detail closes in a normal list, a girl who was locked from the detail
                // view is taken out of the selection. A positive SelectNum entry marks her as
                // selected, and MultiSelect switches that off.
                switch (_magicGirlList.ListMode)
                {
                    case CMagicGirlList.EZ_LIST_MODE.Normal:
                        // ロック中の場合
                        int girlIndex = _girlDetail.GirlIndex;
                        if (g._workUser.IsMagicGirlLock(girlIndex))
                        {
                            // 選択してる状態だったら
                            if (0 < _magicGirlList.SelectNum[girlIndex])
                            {
                                // 選択状態を消す
                                _magicGirlList.MultiSelect(girlIndex);
                            }
                        }
                        break;
                }

                // 閉じる処理
                _girlDetail.Close();
                // The shared character image goes back to its default before the list takes input
                // again.
                g._magicGirlImage.ChangeDef();
                // In phase 4, step 1, the lock and leader flags are reset and applied again,
                // because the lock may have changed inside the detail view.
                switch (Phase)
                {
                    case 4:
                        if (_step == 1)
                        {
                            // 隊選択中は
                            MagicGirlDisableLock(true);
                            MagicGirlDisableReader();
                        }
                        break;
                }
                return true;
            }
            // While the detail view is open it takes the frame: the draw mode is 4 and the list
            // gets no input.
            if (_girlDetail.IsRun)
            {
                _drawMode = 4;
                return true;
            }
            // 一覧選択
            if (_magicGirlList.Run())
            {
                // A list that is busy with its sort menu reports that it is handled, without
                // reading a result.
                if (_magicGirlList.IsSortActive() == true) return true;
                // 長押しの場合
                int nLongRet = _magicGirlList.LongResult();
                // A long press opens the detail only in LontTap or Both mode. It still counts as
                // handled in the other modes.
                if (0 <= nLongRet)
                {
                    if (_detailMode == DetailMode.LontTap || _detailMode == DetailMode.Both)
                    {
                        // In the awake list the long press index is mapped through
                        // GetAwakeListIndex before the detail is opened.
                        if (_magicGirlList.ListMode == CMagicGirlList.EZ_LIST_MODE.Awake)
                        {
                            // リストの位置取得
                            int awakeListIndex = _magicGirlList.GetAwakeListIndex(nLongRet);
                            // 覚醒の表示ではないので、ソート前の番号に直す
                            _openDetail(awakeListIndex);
                        }
                        else {
                            _openDetail(nLongRet);
                        }
                    }
                    return true;
                }

                // Result already turns the display position back into the index before sorting, so
                // it can be used with the user data directly.
                _girlResult = _magicGirlList.Result();

                if (0 <= _girlResult)
                {
                    if (_detailMode == DetailMode.Tap || _detailMode == DetailMode.Both)
                    {
                        _openDetail(_girlResult);
                    }
                    //パーティーロックボタン表示中はその機能を優先する。
                    else if (_detailMode == DetailMode.Lock)
                    {
                        // In Lock mode a tap switches that girl's party lock. The detail is then
                        // marked for update.
                        g._workUser.MagicGirlFlipLock(_girlResult);
                        _girlDetail.SetUpdate = true;
                    }
                    return true;
                }
            }

            return ret;
        }


        /// <summary>
        /// 覚醒実行
        /// </summary>
        private void CompMagicGirlRun()
        {
            if (_compMagicGirlList.Run())
            {
                // 長押し
                int nLongRet = _compMagicGirlList.LongResult;
                if (0 <= nLongRet)
                {
                    // Material slots hold an owned index plus one, so subtracting one gives the
                    // index. Any value below 0 is treated as an empty slot and ignored.
                    int girlIndex = ArrayExtension.SafeGet(_composeMaterial, nLongRet) - 1;
                    if (girlIndex >= 0)
                    {
                        SoundEffect(301);
                        _openDetail(girlIndex);
                    }
                    return;
                }

                // タップ
                nLongRet = _compMagicGirlList.Result;
                if (0 <= nLongRet)
                {
                    int girlIndex = ArrayExtension.SafeGet(_composeMaterial, nLongRet) - 1;
                    if (girlIndex >= 0)
                    {
                        // Tapping a material slot only takes the girl out of the main list
                        // selection, because MultiSelect runs only when she is already selected.
                        if (_magicGirlList.MultiIsSelect(girlIndex))
                        {
                            _magicGirlList.MultiSelect(girlIndex);
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// 詳細を開く
        /// </summary>
        private void _openDetail(int aIndex)
        {
            // 少女一覧の詳細
            int id = _magicGirlList.SelectId(aIndex);

            // The detail image is chosen from the list's id for that index and the user's trans
            // flag, and is placed at a fixed position of 252, 164.
            bool isTrans = g._workUser.IsMagicGirlImageTrans(aIndex);
            g._magicGirlImage.Change(id, isTrans,
                252, 164);
            _girlDetail.Open(aIndex, KEY_DIR_10, g._magicGirlImage, true);
        }

        /// <summary>
        /// 少女選択
        /// </summary>
        /// <returns>index</returns>
        private int MagicGirlResult()
        {
            return _girlResult;
        }

        /// <summary>
        /// キャラクターのIdを取得します
        /// </summary>
        private int MagicGirlSelectId(int aSelectNo)
        {
            return _magicGirlList.SelectId(aSelectNo);
        }

        /// <summary>
        /// 少女詳細
        /// </summary>
        private bool MagicGirlDetailDraw(int aX, int aY)
        {
            // Returns true only when a detail view exists, is running and was drawn in this call.
            if (_girlDetail != null && _girlDetail.IsRun)
            {
                _girlDetail.Draw(aX, aY);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 少女メニュー　描画
        /// </summary>
        private void MagicGirlDraw(int aX, int aY, int aW = 0, int aH = 0, bool aIsDrawFrame = true)
        {
            // 少女一覧リストのウィンドウ
            if (aIsDrawFrame)
            {
                // The back window frame is optional, so the list can be drawn inside a frame the
                // caller provides.
                _magicGirlList.DrawFrame(aX + CLayoutSetting.MagicGirlList.WinBackX, aY + CLayoutSetting.MagicGirlList.WinBackY, CLayoutSetting.MagicGirlList.WinBackW, CLayoutSetting.MagicGirlList.WinBackH);
            }

            _magicGirlList.Draw(aX, aY);

            // Only phase 4, steps 1 and 2, add anything here: a sale window showing the total
            // experience of the selected girls.
            switch (Phase)
            {
                case 3:
                    // 何も表示しない
                    break;

                case 4:
                    switch (_step)
                    {
                        case 0:
                            break;
                        case 1:
                        case 2:
                            // 売却ウィンドウ
                            int win_sale_x = aX + CLayoutSetting.MagicGirlList.WinSaleX;
                            int win_sale_y = aY + CLayoutSetting.MagicGirlList.WinSaleY;
                            int win_sale_w = CLayoutSetting.MagicGirlList.WinSaleW;
                            int win_sale_h = CLayoutSetting.MagicGirlList.WinSaleH;
                            g.mdSpriteDraw(732, win_sale_x, win_sale_y, 100, 100);
                            int hireExp = MagicGirlSelectSaleExp();
                            g.mdStringSize(KEY_DIR_8);
                            g.mdStringColor(-1);
                            g.mdStringDraw(Msg.MSG.GIRL_LIST_SALE_EXP, win_sale_x + KEY_DIR_4, win_sale_y + KEY_DIR_8, 0);
                            g.mdRightNumDraw(hireExp, win_sale_x + KEY_DIR_4 + 126, win_sale_y + KEY_DIR_8 + KEY_DIR_20, KEY_DIR_8);
                            g.mdSpriteDrawColor(202, win_sale_x + KEY_DIR_MAX, win_sale_y + 8, -1, 100, 70, 70, false);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// 売却する経験値
        /// </summary>
        private int MagicGirlSelectSaleExp()
        {
            int sale_exp = 0;
            if (_magicGirlList.IsSelect)
            {
                int cnt = 0;
                // SelectMax returns the girl count, so this walks every owned index. The loop
                // stops as soon as it has counted as many selections as SelectCnt. For example,
                // with 3 girls selected at indices 1, 4 and 7, the scan ends at index 7.
                for (int i = 0; i < _magicGirlList.SelectMax; i++)
                {
                    if (0 < _magicGirlList.SelectNum[i])
                    {
                        sale_exp += g._workUser.MagicGirlSaleExp(i);
                        cnt++;
                        if (_magicGirlList.SelectCnt <= cnt)
                        {
                            break;
                        }
                    }
                }
            }
            return sale_exp;
        }
        #endregion // CMButton 以降、メニュー内でのみ使用される固有内部クラス
    };

}
