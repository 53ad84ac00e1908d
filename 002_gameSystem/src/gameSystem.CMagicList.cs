/*
 * Builds and drives a scrollable magic list in one of three modes (normal, equip or catalogue),
 * with a sort button and an optional count window. Make must run before Run or Draw. It creates
 * the scroll list and sort controller, fills one of the two lists depending on the mode, sizes the
 * scroll list to it and, in catalogue mode, disables entries the user has not obtained. Run is
 * called every frame: the sort controller gets first turn and returns early while its menu is
 * open, then the sort button and list taps are handled. Release drops the scroll list and
 * catalogue list and keeps the current sort id.
 */
using System;
using System.Collections.Generic;

using Velroren;

public partial class gameSystem
{
    /// <summary>
    /// 魔法リスト
    /// </summary>
    private partial class CMagicList
    {
        private int _x = 0;
        private int _y = 0;
        private int _trgKey;
        /// <summary>
        /// Numerator of the count window; in catalogue mode it is the number of obtained
        /// picture-book entries.
        /// </summary>
        private int _magicCnt = 0;
        /// <summary>
        /// Denominator of the count window: the user's magic box size, or the catalogue size in
        /// catalogue mode.
        /// </summary>
        private int _magicMax = 0;

        /// <summary>
        /// Row count handed to the scroll list, and the upper bound Run checks a tapped row
        /// against.
        /// </summary>
        private int m_iListNum = 0;     // 表示数

        /// <summary>
        /// Created in Make only when null and set back to null by Release; Run uses it without a
        /// null check, so Make must come first.
        /// </summary>
        private CScrollList _scrollList = null;

        /// <summary>
        /// Exposed through SelectNum; callers treat a positive entry as a selected spell at that
        /// index.
        /// </summary>
        private int[] _selectNum = null;
        /// <summary>
        /// Number of current selections: IsSelect is true when it is above zero, and SelectCnt
        /// returns it.
        /// </summary>
        private int _selectIdx = 0;
        private int _selectMax = 0;

        /// <summary>
        /// Disable flags indexed by the original (unsorted) list index; Run refuses taps on flagged
        /// rows, and Release drops the array.
        /// </summary>
        private bool[] _isDisableSelect = null;
        private bool _isEquipDisable = false;
        private bool _isDispMagicCount = true;
        /// <summary>
        /// Colour used for the loading text in Draw; Make resets it to -1.
        /// </summary>
        private int _fontColor = -1;
        private int _fontSize = KEY_DIR_3;

        private int m_iMode;    // リストのモード

        /// <summary>
        /// Only one of these two lists is filled by Make: the catalogue list in catalogue mode, the
        /// user list otherwise.
        /// </summary>
        private List<ParamAction> m_FreeMagicList = null;  // 魔法集のリスト
        private List<WorkAction> m_UserMagicList = null;   // ユーザーの魔法リスト

        /// <summary>
        /// Set by Run in catalogue mode to the row index that was tapped or long-tapped.
        /// </summary>
        public int CatalogueId;

        // 並び替え
        private CSortCtrl m_SortCtrl = null;
        /// <summary>
        /// Receives the sort controller's id in Release, before the controller is released.
        /// </summary>
        private int m_iFirstSortId = -1;
        private int m_iIconScale = 100;

        /// <summary>
        /// Single sort-button entry; Run overwrites its label every frame with the sort
        /// controller's button text.
        /// </summary>
        private MdTapTbl[] m_aSortBtnTap = {
            new MdTapTbl((ushort)(CLayoutSetting.MagicList.BtnSortX), (ushort)(CLayoutSetting.MagicList.BtnSortY), 30, 18, "ソート", 758, 32, -1),
        };

        protected static gameSystem g => Renvitor.Wk.game_system;

        public CScrollList ScrollList
        {
            get
            {
                return _scrollList;
            }
        }
        /// <summary>
        /// 一つ当たりの結果
        /// </summary>
        /// <returns></returns>
        public int Result()
        {
            // Maps the scroll list's tapped row through GetOriginIdx; -1 is returned when there is
            // no scroll list, for example after Release.
            int idx = -1;
            if (_scrollList != null)
            {
                idx = GetOriginIdx(_scrollList.Result);
            }
            return idx;
        }
        /// <summary>
        /// 長押し結果
        /// </summary>
        /// <returns></returns>
        public int LongResult()
        {
            // Same mapping as Result, but for a long tap.
            int idx = -1;
            if (_scrollList != null)
            {
                idx = GetOriginIdx(_scrollList.LongResult);
            }
            return idx;
        }
        /// <summary>
        /// 選択結果
        /// </summary>
        public int[] SelectNum
        {
            get
            {
                return _selectNum;
            }
        }
        /// <summary>
        /// 選択判定
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return 0 < _selectIdx;
            }
        }
        /// <summary>
        /// 選択数
        /// </summary>
        public int SelectCnt
        {
            get
            {
                return _selectIdx;
            }
        }
        /// <summary>
        /// 全数
        /// </summary>
        public int SelectMax
        {
            get
            {
                // Returns the magic count rather than _selectMax; callers use it as the bound when
                // they scan SelectNum.
                return _magicCnt;
            }
        }

        public SELECT_MARK_TYPE SelectMarkType { get; private set; }

        public void Make(int aX, int aY, int aTrgKey, int aSelectMax = 1, int iListMode = 0, List<ParamAction> pList = null
            , int aAddW = 0, int aAddH = 0, int aAddItemW = 0, int aAddItemH = 0
        )
        {
            // Both objects are reused across Make calls and only created when missing.
            if (_scrollList == null) _scrollList = new CScrollList();
            if (m_SortCtrl == null) m_SortCtrl = new CSortCtrl();

            _x = aX;
            _y = aY;
            _trgKey = aTrgKey;
            _selectMax = aSelectMax;
            SelectMarkType = SELECT_MARK_TYPE.Number;

            // Display options go back to their defaults on every Make, so the setters below must
            // be called after Make to take effect.
            _isEquipDisable = false;
            _isDispMagicCount = true;
            _fontColor = -1;
            _fontSize = KEY_DIR_3;
            m_iMode = iListMode;

            // The sort button's colour and size are also reapplied on every Make.
            m_aSortBtnTap[0].SetFontColor(-13172736);
            m_aSortBtnTap[0].fontSize = KEY_DIR_10;

            switch (iListMode)
            {
                case (int)EZ_LIST_MODE.Normal:
                    // Normal and Equip fill the same fields and differ only in the sort mode
                    // handed to the sort controller.
                    _magicCnt = g._workUser.MagicCnt;
                    _magicMax = g._workUser.magicBox;
                    m_iListNum = _magicCnt;
                    m_UserMagicList = g._workUser.CopyMagicList();
                    m_SortCtrl.Init(ref m_UserMagicList, CSortCtrl.EZ_SORT_MODE.MAGIC);
                    break;
                case (int)EZ_LIST_MODE.Equip:
                    _magicCnt = g._workUser.MagicCnt;
                    _magicMax = g._workUser.magicBox;
                    m_iListNum = _magicCnt;
                    m_UserMagicList = g._workUser.CopyMagicList();
                    m_SortCtrl.Init(ref m_UserMagicList, CSortCtrl.EZ_SORT_MODE.MAGIC_EQUIP);
                    break;
                case (int)EZ_LIST_MODE.Catalogue:
                    // An empty obtained list is rebuilt from the owned spells' picture-book
                    // numbers, without duplicates; two owned spells that share book number 5 add 5
                    // only once.
                    if (g._workUser.magickGetList.Count == 0)
                    {
                        foreach (WorkAction w in g._workUser.magicList)
                        {
                            int pict = PARAM_ACTION[w.id].pictureBookNo;
                            if (!g._workUser.magickGetList.Contains(pict))
                                g._workUser.magickGetList.Add(pict);
                        }
                    }
                    // pList must be non-null here because its Count is read; with 12 obtained
                    // entries in an 80-entry catalogue the window shows 12/80, and the list has 80
                    // rows.
                    m_FreeMagicList = pList;
                    _magicCnt = g._workUser.magickGetList.Count;
                    _magicMax = m_FreeMagicList.Count;
                    m_iListNum = _magicMax;
                    m_SortCtrl.Init(ref m_FreeMagicList, CSortCtrl.EZ_SORT_MODE.MAGIC_CATALOGUE);
                    break;
            }

            //	魔法一覧リストの設定
            _scrollList.Init(_x, _y, CLayoutSetting.MagicList.ListW + aAddW, CLayoutSetting.MagicList.ListH + aAddH, CLayoutSetting.MagicList.ListItemW + aAddItemW, CLayoutSetting.MagicList.ListItemH + aAddItemH, m_iListNum, _trgKey, _drawMagicList);

            _scrollList.SetScrollBar(true, CLayoutSetting.MagicList.ScrBarX, CLayoutSetting.MagicList.ScrBarH + aAddH, true);
            _scrollList.SetInputArea(CLayoutSetting.MagicList.ItemW, CLayoutSetting.MagicList.ItemH + KEY_DIR_20);
            _scrollList.SeActive = false;

            // Widens the clip rectangle by fixed amounts: it moves 4 up and 8 left and grows 6
            // taller.
            _scrollList.ClipY -= 4;
            _scrollList.ClipHeight += 6;
            _scrollList.ClipX -= 8;
            _scrollList.ClipWidth += KEY_DIR_4;

            _scrollList.IsLongTap = true;

            // Selection and disable state are reset before the catalogue pass below sets its own
            // flags.
            Clear();
            ClearDisable();

            if (m_iMode == (int)EZ_LIST_MODE.Catalogue)
            {
                // Every catalogue row is disabled first, then each obtained book number re-enables
                // the first row carrying that number; rows that are never matched stay disabled.
                for (int i = 0; i < m_FreeMagicList.Count; i++)
                {
                    SetDisable(i, true, true);
                }
                foreach (int id in g._workUser.magickGetList)
                {
                    for (int i = 0; i < m_FreeMagicList.Count; i++)
                    {
                        if (m_FreeMagicList[i].pictureBookNo == id)
                        {
                            SetDisable(i, false, true);
                            break;
                        }
                    }
                }
            }

            // ソート設定があるときは。前回の並び替えで初期化
            if (CSortCtrl.MagicSort >= 0)
            {
                m_SortCtrl.ForceSort(CSortCtrl.MagicSort);
            }

            g.gameLibWork.not_flip_cnt = 2;
        }
        public void Release()
        {
            if (_isDisableSelect != null) _isDisableSelect = null;
            if (_selectNum != null) _selectNum = null;

            if (_scrollList != null)
            {
                _scrollList.Exit();
                _scrollList = null;
            }
            
            if (m_FreeMagicList != null)
            {
                m_FreeMagicList.Clear();        // Clearで要素数がゼロになる
                m_FreeMagicList = null;
            }

            if (m_SortCtrl != null)
            {
                // The sort id is read before ReleaseSort so it is still available.
                m_iFirstSortId = m_SortCtrl.GetSortId();
                ReleaseSort();
            }
        }
        /// <summary>
        /// Returns true while the sort menu is open, when a long tap is accepted, or when a tapped
        /// row is accepted; otherwise it returns false, including on the frame the sort button
        /// opens the menu.
        /// </summary>
        public bool Run()
        {
            // ソートの制御
            m_SortCtrl.Exec();
            m_aSortBtnTap[0].name[0] = m_SortCtrl.GetBtnText();
            // While the menu is open, list input is not processed at all.
            if (m_SortCtrl.IsMenuActive())
            {
                return true;
            }

            if (g.mdTapCtrl(ref m_aSortBtnTap) == KEY_DIR_6)
            {
                if (!m_SortCtrl.IsMenuActive())
                {
                    m_SortCtrl.Open();
                }
                return false;
            }


            //	魔法一覧
            if (_scrollList.Run() == TRUE)
            {
                // A long tap takes priority over a plain tap in the same frame.
                if (0 <= _scrollList.LongResult)
                {
                    if ((int)EZ_LIST_MODE.Catalogue == m_iMode)
                    {
                        // In catalogue mode a long tap on a disabled (unobtained) row plays sound
                        // 303 and is refused.
                        if (_isDisableSelect[_scrollList.LongResult])
                        {
                            SndDrv.se_req_num(303);
                            return false;
                        }
                        SndDrv.se_req_num(301);
                        CatalogueId = _scrollList.LongResult;
                        return true;
                    }
                    SndDrv.se_req_num(301);
                    return true;
                }

                int result = _scrollList.Result;
                // CatalogueId takes whatever the scroll list reports, before the range check
                // below.
                if (m_iMode == (int)EZ_LIST_MODE.Catalogue) CatalogueId = _scrollList.Result;

                // The range check is made on the display index, which is then converted to the
                // original index before the disable flags are read.
                if (0 <= result && result < m_iListNum)
                {
                    result = GetOriginIdx(result);
                    if (!_isDisableSelect[result])
                    {
                        if ((int)EZ_LIST_MODE.Catalogue == m_iMode)
                        {
                            SndDrv.se_req_num(301);
                            return true;
                        }
                        else if (_isCanSelect(result))
                        {
                            if (!MultiSelect(result))
                            {
                                SndDrv.se_req_num(301);
                            }
                            else
                            {
                                SndDrv.se_req_num(301);
                            }
                            return true;
                        }
                        // The row is enabled but not selectable: the refusal sound plays and the
                        // method falls through to false.
                        SndDrv.se_req_num(303);
                    }
                    else
                    {
                        SndDrv.se_req_num(303);

                        // A tap on a disabled row also cancels a pending tutorial tap.
                        g.CancelTutoTap();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 選択判定
        /// <para>装備中は選択不可とか、装備可能武器以外を無効にしたい時に使用記述で処理を増やす</para>
        /// </summary>
        /// <param name="aIndex"></param>
        /// <returns></returns>
        private bool _isCanSelect(int aIndex)
        {
            // Starts as selectable; each check below can only clear the result, never restore it.
            bool bResult = true;
            if (_isEquipDisable)
            {
                // aIndex is an index into the user's spell list, so the equipped check uses the
                // original index.
                bResult = !g._workUser.MagicIsEquip(aIndex);
            }

            // In equip mode, spells without parameters or that cannot be equipped are
            // never selectable.
            if (m_iMode == (int)EZ_LIST_MODE.Equip && this.m_SortCtrl != null)
            {
                if (PARAM_ACTION.IsAccess(g._workUser.MagicId(aIndex)))
                {
                    ParamAction pParam = PARAM_ACTION[g._workUser.MagicId(aIndex)];
                    if (m_SortCtrl.IsEquipable(pParam) == 0)
                    {
                        bResult = false;
                    }
                }
                else
                {
                    bResult = false;
                }
            }

            return bResult;
        }

        public void SetIsEquip(bool aIsDisable)
        {
            // Make resets this to false, so call it after Make.
            _isEquipDisable = aIsDisable;
        }

        public void SetIsDispMagicCount(bool aIsDisp)
        {
            _isDispMagicCount = aIsDisp;
        }

        public void SetFontColor(int aColor, int aSize)
        {
            _fontColor = aColor;
            _fontSize = aSize;
        }

        /// <summary>
        /// aX and aY only position the count window; the list draws at the position given to Make.
        /// </summary>
        public void Draw(int aX, int aY)
        {
            //	整理ボタン表示
            g.mdTapDraw(ref m_aSortBtnTap, true);

            if (_isDispMagicCount)
            {
                int winx = aX + CLayoutSetting.MagicList.WinInfoX;
                int winy = aY + CLayoutSetting.MagicList.WinInfoY;
                int winw = CLayoutSetting.MagicList.WinInfoW;

                MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ2, EWinWall.Light);

                g.mdWindowDraw(winx, winy,
                    CLayoutSetting.MagicList.WinInfoW, CLayoutSetting.MagicList.WinInfoH, ref parts);

                //--- 魔法総数
                g.mdStringSize(KEY_DIR_8);
                g.mdStringColor(-13172736);
                string DispText = Msg.MSG.MAGIC_LIST_TOTAL_CNT;
                if (m_iMode == (int)EZ_LIST_MODE.Catalogue) DispText = Msg.MSG.msg_magic_count;

                g.mdStringDraw(DispText, winx + KEY_DIR_4, winy + KEY_DIR_6, 0);

                // Both numbers are clamped to 9999, so a count of 12345 shows as 9999.
                int dispCnt = _magicCnt;
                if (9999 < dispCnt) dispCnt = 9999;
                int boxCnt = _magicMax;
                if (9999 < boxCnt) boxCnt = 9999;

                // The box size is right-aligned at the window edge, the slash sits 96 to its left
                // and the count 104 to its left.
                g.mdRightNumDraw(boxCnt, winx + winw - KEY_DIR_4, winy + KEY_DIR_6, KEY_DIR_8);

                g.mdStringDraw("/", winx + winw - 96, winy + KEY_DIR_6, 0);
                // The colour changes after the box size and slash are drawn, so only the count
                // turns to the alert colour when it exceeds the box size.
                if (_magicMax < _magicCnt) g.mdStringColor(-1373387);                      // 魔法の上限なので
                g.mdRightNumDraw(dispCnt, winx + winw - 104, winy + KEY_DIR_6, KEY_DIR_8);
            }

            //	ローディング表示
            if (_scrollList != null && m_SortCtrl != null && !m_SortCtrl.IsSortIdling() && !m_SortCtrl.IsMenuActive())
            {
                g.mdStringSize(KEY_DIR_12);
                g.mdStringColor(_fontColor);
                String strLoading = "Loading.";
                // The number of extra dots follows the current milliseconds: at 370 ms, 37 % 4 =
                // 1, so "Loading.." is shown.
                for (int i = 0; i < (DateTime.Now.Millisecond / 10) % 4; i++)
                {
                    strLoading += ".";
                }
                // Centred on the list, with the text width taken as 100.
                int x = _scrollList.PosX + (_scrollList.Width - 100) / 2;
                int y = _scrollList.PosY + (_scrollList.Height - KEY_DIR_18) / 2;
                g.mdStringDraw(strLoading, x, y, 4);
                return;
            }
            else
            {
                if (_scrollList != null) _scrollList.Draw();
            }

            // ソート制御
            if (m_SortCtrl != null) m_SortCtrl.Draw();
        }
    }
}
