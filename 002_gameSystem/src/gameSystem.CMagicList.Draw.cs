/*
 * Draws the cells of a scrolling magic list and keeps per-item selection and disable state for it.
 * The scroll list calls _drawMagicList for each visible cell. In Normal and Equip modes the index
 * is mapped through GetOriginIdx before reading g._workUser.magicList; Catalogue mode reads
 * m_FreeMagicList with the index as given. _selectNum holds each item's pick order, where 0 means
 * not picked, and _isDisableSelect holds the dimmed flags. Clear and ClearDisable size both arrays
 * from _scrollList.ItemCnt, so they must run after the scroll list exists and before any per-index
 * call. Multi-selection only takes effect while _selectMax is above 1.
 */
using System;
using Renvitor;
using UnityEngine;

public partial class gameSystem
{
    // 魔法リスト管理
    // ---------------------------------------------
    // CScrollList の描画コールバックタイプの仕事を引き継いでます
    private partial class CMagicList
    {
        //########################################################
        //
        // 私の仕事：
        //      CScrollList のコールバックに指定した関数の中で使われる関数です
        //      ゲーム（刷る／する）側で共通して使われるので、ここにまとめました
        //      以下が主な仕事
        //              ・リストの描画
        //              ・複数選択のための管理
        //              ・Disableとするアイテムの管理
        //
        //########################################################

        //########################################################
        //###    外部からの制御系
        //########################################################
        public enum EZ_LIST_MODE
        {
            Normal,
            Catalogue,
            Equip,
        }

        //###    Selectカーソル描画のサンプル型
        [Flags]
        public enum SELECT_MARK_TYPE
        {
            Number = 1 << 0,    // 選択番号   
            CheckMark = 1 << 1, // チェックマーク
        }

        //########################################################
        //###    CScrollList から呼ばれる系
        //########################################################
        public int IconScalePos(int aNum)
        {
            // Scales a pixel offset by m_iIconScale, then moves it by half the size difference of
            // a 112-pixel icon. For example, at scale 80: 112 * 80 / 100 = 89, 89 - 112 = -23, -23
            // / 2 = -11, so an offset of 0 becomes 11. At 100 the value is unchanged.
            if (m_iIconScale != 100)
                aNum = aNum * m_iIconScale / 100;
            var dummy = 112 * m_iIconScale / 100;
            dummy -= 112;
            aNum -= dummy / 2;
            return aNum;
        }

        /// <summary>
        /// iScaleが100以下の場合、ドット絵が汚くなるの改良
        /// </summary>
        private void DrawIcon(int aId, int aX, int aY, int aScale, int aColor, int aDummyColor, bool aIsNotDummy)
        {
            // Uses the same half-difference shift as IconScalePos on both axes, so a scaled icon
            // stays centred on its 112-pixel slot.
            if (aScale != 100)
            {
                // ドット絵の場合は、アジャスト必要と思う
                var dummy = 112 * aScale / 100;
                dummy -= 112;
                aX -= dummy / 2;
                aY -= dummy / 2;
            }
            // aIsNotDummy picks a real icon with its rarity and attribute; otherwise a placeholder
            // tinted with aDummyColor is drawn, without touching PARAM_ACTION.
            if (aIsNotDummy)
            {
                g.mdIconFullDraw(SIconCtrl.EType.Magic, aId, aX, aY, PARAM_ACTION[aId].rare, PARAM_ACTION[aId].attr, aScale, aColor);
            }
            else
            {
                g.mdIconFullDrawDummy(SIconCtrl.EType.Magic, aX, aY, aScale, aDummyColor);
            }
        }

        private void _drawMagicList(int aIdx, int aX, int aY, bool aIsSelect)
        {
            //      CScrollList から呼ばれる時点で、UserData.指定したSortTableのインデックスが渡される
            //      僕はUserData.Sortテーブルを知らないので、描画をするためにオリジナルのインデックスに戻します

            var _ScaleTmp = m_iIconScale;
            // Only the cell the scroll list is animating as pressed gets the extra PushAnimeScale;
            // other cells use the plain icon scale.
            if (_scrollList.PushAnimeIndex == aIdx)
            {
                _ScaleTmp = m_iIconScale * _scrollList.PushAnimeScale / 100;
            }

            int _IconId = 0;
            switch ((EZ_LIST_MODE)m_iMode)
            {
                case EZ_LIST_MODE.Normal:
                case EZ_LIST_MODE.Equip:
                    {
                        // From here on, aIdx indexes g._workUser.magicList, _selectNum and
                        // _isDisableSelect, including in the text and selection code after this
                        // switch.
                        aIdx = GetOriginIdx(aIdx);  // SortTableを引いたオリジナルのインデックスを得る

                        // アイコン描画
                        WorkAction _WorkAction = g._workUser.magicList[aIdx];
                        _IconId = _WorkAction.id;
                        bool _IsCheckMark = MultiIsCheckMark(aIdx);   // SelectCnt見てDisable関係なしに選択状態かどうか
                        int color = -1;
                        // Dimmed if marked disabled, if _isCanSelect refuses it, or if it is
                        // already check-marked; the same colour is used for all three cases.
                        if (_isDisableSelect[aIdx])
                        {
                            color = -9474193;
                        }
                        else if (!_isCanSelect(aIdx))
                        {
                            color = -9474193;
                        }
                        if (_IsCheckMark)
                        {
                            color = -9474193;
                        }
                        
                        DrawIcon(_IconId, aX, aY, _ScaleTmp, color, color, PARAM_ACTION.IsAccess(_IconId));
                        // The level, equip and lock marks use the unanimated m_iIconScale, so they
                        // do not follow the press animation.
                        g.mdDrawMagicIconLevel(aX + IconScalePos(0), aY + IconScalePos(0), g._workUser.magicList[aIdx].level, m_iIconScale, -1);
                        g.mdDrawMagicIconEquip(aX + IconScalePos(0), aY + IconScalePos(0), aIdx, m_iIconScale);
                        if (g._workUser.IsMagicLock(aIdx))
                        {
                            g.mdIconMarkDraw(EIconMark.Lock, aX + IconScalePos(0), aY + IconScalePos(0), m_iIconScale);
                        }
                    }
                    break;

                case EZ_LIST_MODE.Catalogue:
                    {
                        // アイコン描画
                        _IconId = m_FreeMagicList[aIdx].id;
                        // Catalogue cells work out their disabled state while drawing, based on
                        // whether the player has the entry's picture-book number, so the flag
                        // follows the current data every frame.
                        if (g._workUser.magickGetList.Contains(m_FreeMagicList[aIdx].pictureBookNo))
                            SetDisable(aIdx, false);
                        else
                            SetDisable(aIdx, true);
                        DrawIcon(_IconId, aX, aY, _ScaleTmp, -1, -8421505, !_isDisableSelect[aIdx]);
                    }
                    break;
            }

            // The text below the icon is only added for ids PARAM_ACTION accepts. The sort order
            // decides what is shown: sale medals, compose exp or the catalogue number. Any other
            // sort draws the name directly and leaves _pText null.
            if (PARAM_ACTION.IsAccess(_IconId))
            {
                string _pText = null;
                switch ((EZ_LIST_MODE)m_iMode)
                {
                    case EZ_LIST_MODE.Normal:
                        {
                            WorkAction _WorkAction = g._workUser.magicList[aIdx];
                            int fontColor;
                            ParamAction _ParamAction = PARAM_ACTION[_WorkAction.id];
                            switch ((CSortCtrl.EZ_MAGIC_SORT)m_SortCtrl.GetSortId())
                            {
                                case CSortCtrl.EZ_MAGIC_SORT.PRICE:
                                    var medal = g._workUser.MagicSaleMedal(aIdx);
                                    _pText = medal.ToString();
                                    break;

                                case CSortCtrl.EZ_MAGIC_SORT.EXP:
                                    _pText = _ParamAction.composeExp.ToString();
                                    break;

                                case CSortCtrl.EZ_MAGIC_SORT.CATALOGUE:
                                    _pText = "No." + _ParamAction.pictureBookNo;
                                    break;

                                default:
                                    fontColor = this._fontColor;
                                    g.mdDrawMagicIconName(aX + IconScalePos(0), aY + IconScalePos(0), PARAM_ACTION[_IconId].name, m_iIconScale, false, fontColor, _fontSize); // 名前
                                    break;
                            }
                            break;
                        }
                    case EZ_LIST_MODE.Catalogue:
                        {
                            _pText = "No." + PARAM_ACTION[_IconId].pictureBookNo;
                        }
                        break;

                    case EZ_LIST_MODE.Equip:
                        {
                            WorkAction _WorkAction = g._workUser.magicList[aIdx];
                            ParamAction _ParamAction = PARAM_ACTION[_WorkAction.id];
                            int fontColor;
                            switch ((CSortCtrl.EZ_MAGIC_EQ_SORT)m_SortCtrl.GetSortId())
                            {
                                case CSortCtrl.EZ_MAGIC_EQ_SORT.PRICE:
                                    var medal = g._workUser.MagicSaleMedal(aIdx);
                                    _pText = medal.ToString();
                                    break;

                                case CSortCtrl.EZ_MAGIC_EQ_SORT.EXP:
                                    _pText = _ParamAction.composeExp.ToString();
                                    break;

                                case CSortCtrl.EZ_MAGIC_EQ_SORT.CATALOGUE:
                                    _pText = "No." + _ParamAction.pictureBookNo;
                                    break;

                                default:
                                    fontColor = this._fontColor;
                                    g.mdDrawMagicIconName(aX + IconScalePos(0), aY + IconScalePos(0), PARAM_ACTION[_IconId].name, m_iIconScale, false, fontColor, _fontSize); // 名前
                                    break;
                            }
                        }
                        break;
                }
                // The text is centred (last argument 1) under the icon, 128 pixels down at full
                // scale, scaled like the icon.
                if (_pText != null)
                {
                    int x = aX + IconScalePos(0) + KEY_DIR_MAX * m_iIconScale / 100;
                    int y = aY + IconScalePos(0) + 128 * m_iIconScale / 100;
                    g.mdStringSize(_fontSize);
                    g.mdStringColor(_fontColor);
                    g.mdStringDraw(_pText, x, y, 1);
                }
            }


            // 複数選択状況
            if (0 < _selectNum[aIdx] && _selectNum[aIdx] <= _selectMax)
            {
                if (SelectMarkType.IsFlg(SELECT_MARK_TYPE.CheckMark))
                {
                    g.mdSpriteDraw(922, aX + IconScalePos(KEY_DIR_28), aY + IconScalePos(KEY_DIR_26), m_iIconScale, m_iIconScale);
                }

                if (SelectMarkType.IsFlg(SELECT_MARK_TYPE.Number))
                {
                    // The period is 1000 ms in frames, i.e. Def.FPS frames, so the badge pulses
                    // once a second.
                    int ipPeriod = (int)(1000.0f / (1000.0f / Def.FPS));    // ANIMATION_SPEED
                    var _ParcentAlpha = (float)(_scrollList.DrawCnt % ipPeriod) / ipPeriod;
                    // The phase in [0, 1) is turned into a full sine cycle, so _AddY swings
                    // between 60 and 100. For example, a quarter of the way in, sin(90°) = 1 gives
                    // 100.
                    int _AddY = 80 + (int)(System.Math.Sin(_ParcentAlpha * 360.0f * System.Math.PI / 180.0f) * 20.0f);

                    g.mdSpriteDrawColor(334, aX + IconScalePos(CLayoutSetting.MagicList.ItemW) - KEY_DIR_4, aY + IconScalePos(0) - KEY_DIR_4, -1, _AddY, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, false);

                    g.mdStringSize(KEY_DIR_6);
                    g.mdStringColor(-1);
                    g.mdStringDraw("" + _selectNum[aIdx], aX + IconScalePos(CLayoutSetting.MagicList.ItemW), aY + IconScalePos(0), 1);
                }
            }
        }

        /// <summary>
        /// Draws the frame window around the list, with the size the caller passes.
        /// </summary>
        public void DrawFrame(int aX, int aY, int aW, int aH)
        {
            MdWinDrawParts winDrawParts = new MdWinDrawParts(EWinType.WinZ3, EWinWall.Dark);
            g.mdWindowDraw(aX, aY,
                aW, aH,
				ref winDrawParts);
        }

        //########################################################
        //###    CScrollList から呼ばれる系
        //########################################################
        /// <summary>
        /// DrawMagicIconのiScaleを指定
        /// </summary>
        /// <param name="iScale">画像のスケール</param>
        public void SetIconScale(int iScale)
        {
            // Read by the drawing code on the next call; nothing already drawn is changed.
            this.m_iIconScale = iScale;
        }

        /// <summary>
        ///  第2属性は存在しないため、パラメータを持たない
        /// </summary>
        /// <param name="eAttr"></param>
        public void SetEnableAttr(MagickAttr eAttr)
        {
            // Disables every owned magic whose attribute differs from eAttr and enables the rest.
            // SetDisable maps each idx through GetOriginIdx before storing the flag.
            for (int idx = 0; idx < m_UserMagicList.Count; ++idx)
            {
                var _MagickAttr = PARAM_ACTION[m_UserMagicList[idx].id].attr;
                SetDisable(idx, _MagickAttr != eAttr);
            }
        }

        public void SetSelectMax(int aSelectMax)
        {
            // Changing the limit clears every pick; passing the current value keeps them.
            if (_selectMax != aSelectMax)
            {
                _selectMax = aSelectMax;
                Clear();
            }
        }

        public void SetSelectMarkType(SELECT_MARK_TYPE aType)
        {
            SelectMarkType = aType;
        }

        /// <summary>
        /// True only when check marks are enabled and the item is picked; disabled state is not
        /// taken into account.
        /// </summary>
        public bool MultiIsCheckMark(int aIdx)
        {
            // Disable関係ない
            if (SelectMarkType.IsFlg(SELECT_MARK_TYPE.CheckMark))
            {
                return MultiIsSelect(aIdx);
            }
            return false;
        }

        public bool MultiIsSelect(int aIdx)
        {
            // With a limit of 0 or 1 this is always false, so single-select lists never report
            // picks.
            if (1 < _selectMax && _selectNum[aIdx] != 0)
            {
                return true;
            }
            return false;
        }

        // selectNumに値をセットします
        // 0の時：未選択 or 取消
        // 1以上：選択済み
        public bool MultiSelect(int aIdx)
        {
            // Toggles an item. Picking gives it the next number, as long as the limit is not
            // reached; unpicking shifts higher numbers down. For example, picks A = 1, B = 2, C =
            // 3; unpicking A gives B = 1, C = 2 and _selectIdx = 2. Returns false when the list is
            // single-select.
            if (1 < _selectMax)
            {
                // オフの場合
                if (_selectNum[aIdx] == 0)
                {
                    // 現在onとなっている番号を取得して、次の番号を付与する、上限値チェック付き
                    if (_selectIdx < _selectMax)
                    {
                        _selectIdx++;
                        _selectNum[aIdx] = _selectIdx;
                    }
                }
                // オンの場合
                else
                {
                    int holdNo = _selectNum[aIdx];
                    _selectNum[aIdx] = 0;
                    _selectIdx--;

                    // 消した番号より大きい物は、-1する
                    for (int i = 0; i < _selectNum.Length; ++i)
                    {
                        if (holdNo < _selectNum[i])
                        {
                            _selectNum[i]--;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        //########################################################
        //###    外部からの制御系
        //########################################################
        public void Clear()
        {
            // Does nothing before the scroll list exists. Otherwise it allocates one zeroed slot
            // per item and resets the pick counter.
            if (_scrollList != null)
            {
                if (_selectNum != null)
                {
                    _selectNum = null;
                }
                _selectNum = new int[_scrollList.ItemCnt];
                for (int i = 0; i < _selectNum.Length; ++i)
                {
                    _selectNum[i] = 0;
                }
                _selectIdx = 0;
            }
        }

        public void SetDisable(int aNo, bool aIsDisable, bool bIdxCheck=true)
        {
            // aNo is bounds-checked against ItemCnt before the mapping. When bIdxCheck is true the
            // flag is stored at the GetOriginIdx position instead.
            if (_scrollList != null && (0 <= aNo && aNo < _scrollList.ItemCnt))
            {
                if (bIdxCheck)
                {
                    aNo = GetOriginIdx(aNo);
                }
                _isDisableSelect[aNo] = aIsDisable;
            }
        }

        public void ClearDisable()
        {
            // Rebuilds the flags at the scroll list's current item count, with every item enabled.
            if (_scrollList != null)
            {
                if (_isDisableSelect != null)
                {
                    _isDisableSelect = null;
                }
                _isDisableSelect = new bool[_scrollList.ItemCnt];
                for (int i = 0; i < _isDisableSelect.Length; ++i)
                {
                    _isDisableSelect[i] = false;
                }
            }
        }

        public void CheckDisable()
        {
            // Unpicks every disabled item that is still picked. Going through MultiSelect keeps
            // the remaining pick numbers continuous.
            if (1 < _selectMax && _scrollList != null && _isDisableSelect != null)
            {
                for (int i = 0; i < _isDisableSelect.Length; ++i)
                {
                    if (_isDisableSelect[i])
                    {
                        if (MultiIsSelect(i))
                        {
                            MultiSelect(i);
                        }
                    }
                }
            }
        }

        public int SelectLength
        {
            get
            {
                return _selectNum != null ? _selectNum.Length : 0;
            }
        }

        /// <summary>
        /// Copies picks out only when the target can hold every slot; otherwise the target is left
        /// untouched.
        /// </summary>
        public void SelectSave(int[] aSelect)
        {
            if (_selectNum != null && SelectLength <= aSelect.Length)
            {
                for (int i = 0; i < _selectNum.Length; ++i)
                {
                    aSelect[i] = _selectNum[i];
                }
            }
        }

        /// <summary>
        /// Copies picks back in and recounts _selectIdx as the number of positive entries, so later
        /// picks continue from the restored count.
        /// </summary>
        public void SelectLoad(int[] aSelect)
        {
            if (_selectNum != null && SelectLength <= aSelect.Length)
            {
                _selectIdx = 0;
                for (int i = 0; i < _selectNum.Length; ++i)
                {
                    _selectNum[i] = aSelect[i];
                    if (0 < _selectNum[i])
                    {
                        _selectIdx++;
                    }
                }
            }
        }

      
        // iIdx はUserData.MagicListのインデックスを渡します
        public int GetOriginIdx(int iIdx)
        {
            int _Idx = iIdx;    // SortTableのインデックスが来るので、UserData.MagicListのインデックスをReturnする
            // With a sort table, returns the position whose entry equals iIdx; Array.IndexOf gives
            // -1 if none does. Without a table, the index is returned as is.
            if (m_SortCtrl.GetIndexTable() != null) // ソートテーブル
            {
                _Idx = Array.IndexOf(m_SortCtrl.GetIndexTable(), iIdx); // arrainum[idx], num
            }
            return _Idx;
        }

        public bool IsSortActive()
        {
            if (m_SortCtrl != null)
            {
                // True only while a sort control exists and its menu is open.
                if (m_SortCtrl.IsMenuActive())
                {
                    return true;
                }
            }
            return false;
        }

        public void ReleaseSort()
        {
            if (m_SortCtrl != null)
            {
                // Exits the sort control before dropping it, so the other sort calls become no-ops
                // afterwards.
                m_SortCtrl.Exit();
                m_SortCtrl = null;
            }
        }

        public void ForceSortEquip()
        {
            if (m_SortCtrl != null)
            {
                // Forwarded only when a sort control exists; without one the call does nothing.
                m_SortCtrl.SetEquipMagic();
            }
        }

        public void SetEquipGirl(ParamMagicGirl pGirl, int iIndex)
        {
            if (m_SortCtrl != null)
            {
                m_SortCtrl.SetEquipGirl(pGirl, iIndex);
            }
        }
    }
}
