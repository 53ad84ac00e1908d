using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class gameSystem
{
    /// <summary>
    /// 少女一覧制御クラス
    /// </summary>
    private partial class CMagicGirlList
    {
#if false // copies of the enums in gameSystem.CMagicGirlList.Draw.cs, whose flag values the callers combine
        /// <summary>
        /// リストモード
        /// </summary>
        public enum EZ_LIST_MODE
        {
            Normal,
            Catalogue,
            Compose,    // 覚醒
            Awake,      // 覚醒
            World,      // 世界観メニュー用
        };

        /// <summary>
        /// 選択してる状態の印
        /// </summary>
        public enum SELECT_MARK_TYPE
        {
            Number,
            Equip
        }
#endif

        /// <summary>
        /// ソートボタン
        /// </summary>
        MdTapTbl[] m_aSortBtnTap = new gameSystem.MdTapTbl[]
            {
                new gameSystem.MdTapTbl(
                    CLayoutSetting.MagicGirlList.BtnSortX,
                    CLayoutSetting.MagicGirlList.BtnSortY,
                    30,
                    18,
                    "ソート", 758, 32, -1)
            };

        /// <summary>
        /// This is a static link to the shared game system, read on each use.
        /// </summary>
        protected static gameSystem g => Renvitor.Wk.game_system;

        public SELECT_MARK_TYPE SelectMarkType { get; private set; }

        public EZ_LIST_MODE ListMode { get; private set; }
        
        /// <summary>
        /// 図鑑で選択したID
        /// </summary>
        public int CatalogueId { get; private set; }

        /// <summary>
        /// 一覧で使うソート制御クラス
        /// </summary>
        private CSortCtrl m_SortCtrl;

        /// <summary>
        /// Starts at -1, meaning there is no remembered sort. Release stores the last sort id here,
        /// so an awake list built later can reuse it.
        /// </summary>
        private int m_iFirstSort = -1;

        /// <summary>
        /// アイコンのサイズ
        /// </summary>
        int m_iIconScale = 100;

        /// <summary>
        /// 描画数
        /// </summary>
        int m_iDrawCount = 0;

        /// <summary>
        /// リストクラス
        /// </summary>
        private CScrollList _scrollList;

        /// <summary>
        /// リストの表示位置
        /// </summary>
        private int _x;
        private int _y;

        /// <summary>
        /// トリガーキー
        /// </summary>
        private int _trgKey;

        /// <summary>
        /// 少女の個数
        /// </summary>
        private int _girlCnt;

        /// <summary>
        /// 少女の最大個数（図鑑のSIZE用）
        /// </summary>
        private int _girlMax;

        /// <summary>
        /// 少女リストの数
        /// </summary>
        private int _listMax;

        /// <summary>
        /// 選択リスト
        /// </summary>
        private int[] _selectNum;

        /// <summary>
        /// 選択数
        /// </summary>
        private int _selectIdx;

        /// <summary>
        /// 選択可能最大数
        /// </summary>
        private int _selectMax;

        /// <summary>
        /// グレーアウトのリスト
        /// </summary>
        private bool[] _isDisableSelect;

        /// <summary>
        /// 少女数表示
        /// </summary>
        private bool _isDispGirlCount;

        /// <summary>
        /// フォントカラー
        /// </summary>
        private int _fontColor;

        /// <summary>
        /// フォントサイズ
        /// </summary>
        private int _fontSize;

        /// <summary>
        /// ソートボタン表示フラグ
        /// </summary>
        private bool _isSortButton;

        /// <summary>
        /// リストで使用する少女のパラメータ
        /// </summary>
        public List<ParamMagicGirl> ParamList;

        /// <summary>
        /// リストで使用する覚醒可能な少女
        /// </summary>
        public List<WorkMagicGirl> WorkList;

        /// <summary>
        /// リストで使用する覚醒可能な少女(ソートで使用)
        /// </summary>
        public CKeyValueList<int, WorkMagicGirl> AwakeList;

        /// <summary>
        /// 少女アイコンのサイズ
        /// </summary>
        private int _iconSize = 112;

        /// <summary>
        /// キャンドル表示情報
        /// </summary>
        private CandleDisp[] _candleDisp;
        
        public CMagicGirlList()
        {
            _scrollList = null;
            _selectNum = null;
            _isDisableSelect = null;
            ParamList = null;
            WorkList = null;
            AwakeList = null;
            _candleDisp = null;

            m_SortCtrl = null;

            m_iIconScale = 100;

            _isDispGirlCount = true;
            _fontColor = -1;
            // These defaults are only used before the first Make; Make resets them again each
            // time.
            _fontSize = KEY_DIR_3;
        }

        /// <summary>
        /// リストクラスの参照
        /// </summary>
        public CScrollList ScrollList
        {
            get { return _scrollList; }
        }

        /// <summary>
        /// リスト作成
        /// </summary>
        public void Make(int aX, int aY, int aTrgKey, int aSelectMax = 1, EZ_LIST_MODE iListMode = EZ_LIST_MODE.Normal, List<ParamMagicGirl> pList = null, 
            int aAddW = 0, int aAddH = 0, int aAddItemW = 0, int aAddItemH = 0)
        {
            if (_scrollList == null)
            {
                _scrollList = new gameSystem.CScrollList();
            }

            _x = aX;
            _y = aY;
            _trgKey = aTrgKey;
            _selectMax = aSelectMax;
            SelectMarkType = SELECT_MARK_TYPE.Number;
            ListMode = iListMode;

            _isSortButton = true;
            // Make turns the girl count, font and sort button back on every time, so
            // SetIsDispGirlCount and SetFontColor must be called after Make, as MagicGirlBegin
            // does.
            _isDispGirlCount = true;
            _fontColor = -1;
            _fontSize = KEY_DIR_3;
            m_aSortBtnTap[0].SetFontColor(-13172736);
            m_aSortBtnTap[0].fontSize = KEY_DIR_10;
            if (m_SortCtrl == null)
            {
                m_SortCtrl = new CSortCtrl();
            }


            ScrollListDraw drawFuncPtr = null;
            int iScrbarX = CLayoutSetting.MagicGirlList.ScrBarX;

            switch (ListMode)
            {
                // An unknown mode is handled like Normal.
                default:
                case EZ_LIST_MODE.Normal:
                case EZ_LIST_MODE.Compose:
                    {
                        _girlCnt = g._workUser.MagicGirlCnt;
                        _girlMax = g._workUser.magicGirlBox;
                        _listMax = _girlCnt;

                        drawFuncPtr = _drawGirlListNormal;
                    }
                    break;

                case EZ_LIST_MODE.Catalogue:
                    {
                        g._workUser.CheckGirlCatalogue();

                        ParamList = pList;

                        _girlCnt = g._workUser.girlGetList.Count;
                        // In the catalogue, entries come from the given parameter list, so pList
                        // must not be null here; the count shows how many have been collected.
                        _girlMax = ParamList.Count;
                        _listMax = _girlMax;

                        drawFuncPtr = _drawGirlListCatalogue;
                    }
                    break;

                case EZ_LIST_MODE.Awake:
                    AwakeList = new CKeyValueList<int, WorkMagicGirl>();

                    for (int i = 0; i < g._workUser.MagicGirlCnt; i++)
                    {
                        int iPID = g._workUser.magicGirlList[i].id;

                        // Only characters whose awaken target exists in the parameter table go
                        // into the awake list. Each entry keeps its owned index as the key, so
                        // positions can be mapped back.
                        if (PARAM_MAGICGIRL.IsAccess(iPID))
                        {
                            var param = PARAM_MAGICGIRL[iPID];

                            int iGirlIndex = param.awakeId;
                            if (PARAM_MAGICGIRL.IsAccess(iGirlIndex) != false)
                            {
                                // 覚醒できる
                                AwakeList.Add(new CKeyValue<int, WorkMagicGirl>(i, g._workUser.magicGirlList[i]));
                            }
                        }
                    }

                    _girlCnt = AwakeList.Count;
                    _girlMax = g._workUser.magicGirlBox;
                    _listMax = _girlCnt;

                    iScrbarX = CLayoutSetting.MagicGirlList.ScrBarAwakeX;

                    drawFuncPtr = _drawGirlListAwake;
                    break;
                case EZ_LIST_MODE.World:
                    {
                        // 図鑑開放フラグ
                        g._workUser.CheckGirlCatalogue();
                        // パラメータ取得
                        if (pList != null)
                        {
                            ParamList = pList;
                        }
                        else
                        {
                            // 公開済みの少女を集める
                            ParamList = new List<ParamMagicGirl>();
                            foreach (var param in PARAM_MAGICGIRL.Values)
                            {
                                // The tutorial character and unreleased characters are left out,
                                // and the rest are put in catalogue-number order.
                                if (param.id != CGameSetting.TutorialMagicGirlId && param.isRelease) ParamList.Add(param);
                            }
                            // 図鑑でソーティングする
                            ParamList.Sort((a, b) => a.pictureBookNo - b.pictureBookNo);
                        }
                        _girlCnt = ParamList.Count;
                        _girlMax = ParamList.Count;
                        _listMax = _girlMax;
                        // ソートボタンの変更
                        _isSortButton = false;
                        // スクロールリストの作成
                        _scrollList.Init(_x, _y, CLayoutSetting.ChrStoryList.ListW + aAddW, CLayoutSetting.ChrStoryList.ListH + aAddH, CLayoutSetting.ChrStoryList.ListItemW + aAddItemW, CLayoutSetting.ChrStoryList.ListItemH + aAddItemH, _listMax, _trgKey, _drawGirlListWorld, false);
                        _scrollList.SetScrollBar(true, CLayoutSetting.ChrStoryList.ScrBarX, CLayoutSetting.ChrStoryList.ScrBarH + aAddH, true);
                        _scrollList.SetInputArea(CLayoutSetting.ChrStoryList.ItemW, CLayoutSetting.ChrStoryList.ItemH + KEY_DIR_8);
                        _scrollList.SeActive = false;
                    }
                    break;
            }

            if (drawFuncPtr != null)
            {
                _scrollList.Init(_x, _y, CLayoutSetting.MagicGirlList.ListW + aAddW, CLayoutSetting.MagicGirlList.ListH + aAddH, CLayoutSetting.MagicGirlList.ListItemW + aAddItemW, CLayoutSetting.MagicGirlList.ListItemH + aAddItemH, _listMax, _trgKey, drawFuncPtr, false);
                _scrollList.SetScrollBar(true, iScrbarX, CLayoutSetting.MagicGirlList.ScrBarH + aAddH, true);
                _scrollList.SetInputArea(CLayoutSetting.MagicGirlList.ItemW, CLayoutSetting.MagicGirlList.ItemH + KEY_DIR_8);
                _scrollList.SeActive = false;
            }

            // The clip area is widened past the list on each side, for example 4 up and 2 down, so
            // icons near the edges are not cut off.
            _scrollList.ClipY -= 4;
            _scrollList.ClipHeight += 6;
            _scrollList.ClipX -= KEY_DIR_4;
            _scrollList.ClipWidth += KEY_DIR_4;

            _scrollList.IsLongTap = true;
            
            // The selection and disable flags are cleared after the list length is known and
            // before any mode marks entries disabled.
            Clear();
            ClearDisable();

            switch (ListMode)
            {
                default:
                case EZ_LIST_MODE.Normal:
                case EZ_LIST_MODE.Compose:
                    // The normal list sorts a copy of the owned characters, so sorting never
                    // changes the user's own order.
                    WorkList = g._workUser.CopyMagicGirlList();
                    m_SortCtrl.Init(ref WorkList, CSortCtrl.EZ_SORT_MODE.GIRL);
                    break;

                case EZ_LIST_MODE.Catalogue:
                    // Every catalogue entry starts greyed out, and only entries whose catalogue
                    // number is in the collected list are enabled again.
                    for (int i = 0; i < _girlMax; i++) SetDisable(i, true, true);
                    for (int i = 0; i < g._workUser.girlGetList.Count; i++)
                    {
                        for (int j = 0; j < ParamList.Count; j++)
                        {
                            if (ParamList[j].pictureBookNo == g._workUser.girlGetList[i])
                            {
                                SetDisable(j, false, true);
                                break;
                            }
                        }
                    }
                    m_SortCtrl.Init(ref ParamList, CSortCtrl.EZ_SORT_MODE.GIRL_CATALOGUE);
                    break;

                case EZ_LIST_MODE.Awake:
                    WorkList = AwakeList.Values.ToList();
                    m_SortCtrl.InitAwake(ref WorkList, AwakeList);

                    // 覚醒一覧の場合は、ソートに面倒な処理がいるので、別のクラスに使わせていただきます。
                    CZGirlAwake.Instance.SortCtrl = m_SortCtrl;
                    break;
                case EZ_LIST_MODE.World:
                    {
                        _candleDisp = new CandleDisp[ParamList.Count];
                        int i = 0;
                        foreach (var param in ParamList)
                        {
                            _candleDisp[i] = new CandleDisp();
                            if (g._workUser.IsGirlCatalogue(param.pictureBookNo))
                            {
                                int max = param.memoryBookMax;
                                int hit = g._workUser.MemoryBookCnt(param.id);
                                // The candle display shows collected memory books out of the
                                // maximum; characters not yet in the catalogue are greyed out and
                                // show 0 of 0.
                                _candleDisp[i].Init(max, hit);
                            }
                            else
                            {
                                SetDisable(i, true, true);
                                _candleDisp[i].Init(0, 0);
                            }
                            i++;
                        }
                    }
                    break;
            }

            // リスト表示ソートの再設定
            if (ListMode != EZ_LIST_MODE.World && CSortCtrl.GirlSort >= 0)
            {
                m_SortCtrl.ForceSort(CSortCtrl.GirlSort);
            }
            else if (ListMode == CMagicGirlList.EZ_LIST_MODE.Awake)
            {
                if (m_iFirstSort == -1)
                {
                    m_iFirstSort = 0;
                }

                m_SortCtrl.ForceSort(m_iFirstSort);
            }

        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Release()
        {
            if (_candleDisp != null)
            {
                for (int i = 0; i < _candleDisp.Length; i++)
                {
                    _candleDisp[i] = null;
                }
                _candleDisp = null;
            }
            if (_isDisableSelect != null)
            {
                _isDisableSelect = null;
            }
            if (_selectNum != null)
            {
                _selectNum = null;
            }
            if (_scrollList != null)
            {
                _scrollList.Exit();
                _scrollList = null;
            }
            if (ParamList != null)
            {
                ParamList.Clear();
                ParamList = null;
            }
            if (WorkList != null)
            {
                WorkList.Clear();
                WorkList = null;
            }
            if (m_SortCtrl != null)
            {
                // The sort id is saved before the sort control is released, so the next Make can
                // bring it back.
                m_iFirstSort = m_SortCtrl.GetSortId();
                ReleaseSort();
            }
        }

        /// <summary>
        /// 選択結果
        /// </summary>
        public int Result()
        {
            int iResult = -1;
            if (_scrollList != null)
            {
                // The scroll list gives a display position; this turns it into the index before
                // sorting, and -1 when nothing was hit.
                iResult = GetOriginIdx(_scrollList.Result);
            }
            return iResult;
        }

        /// <summary>
        /// 選択結果(長押し)
        /// </summary>
        public int LongResult()
        {
            int iResult = -1;
            if (_scrollList != null)
            {
                iResult = GetOriginIdx(_scrollList.LongResult);
            }
            return iResult;
        }

        /// <summary>
        /// 選択リストの参照
        /// </summary>
        public int[] SelectNum
        {
            get { return _selectNum; }
        }

        /// <summary>
        /// 選択中かどうか
        /// </summary>
        public bool IsSelect
        {
            get { return 0 < _selectIdx; }
        }

        /// <summary>
        /// 選択数
        /// </summary>
        public int SelectCnt
        {
            get { return _selectIdx; }
        }

        /// <summary>
        /// 選択数
        /// </summary>
        public int SelectMax
        {
            // This returns the character count, not the selection limit, and it is used as the
            // loop bound when scanning selections.
            get { return _girlCnt; }
        }

        /// <summary>
        /// リスト実行
        /// </summary>
        public bool Run()
        {
            // The sort control runs every frame, even while its menu has the input.
            m_SortCtrl.Exec();

            // ボタンテキストの再設定
            m_aSortBtnTap[0].name[0] = m_SortCtrl.GetBtnText();

            // While the sort menu is open, the list receives no input.
            if (m_SortCtrl.IsMenuActive()) return true;

            // カテゴリーの設定
            if (g.mdTapCtrl(ref m_aSortBtnTap) == KEY_DIR_6)
            {
                if (m_SortCtrl.IsMenuActive() == false)
                {
                    m_SortCtrl.Open();
                }
                return false;
            }

            // スクロールリスト
            if (_scrollList.Run())
            {
                // 長押し
                if (0 <= _scrollList.LongResult)
                {
                    switch (ListMode)
                    {
                        default:
                        case EZ_LIST_MODE.Normal:
                        case EZ_LIST_MODE.Compose:
                            Velroren.SndDrv.se_req_num(301);
                            break;

                        case EZ_LIST_MODE.Catalogue:
                            {
                                // A long press on a catalogue entry that has not been collected is
                                // ignored, with no sound.
                                if (_isDisableSelect[_scrollList.LongResult])
                                {
                                    return false;
                                }

                                Velroren.SndDrv.se_req_num(301);

                                this.CatalogueId = _scrollList.LongResult;
                            }
                            break;
                        case EZ_LIST_MODE.Awake:
                            Velroren.SndDrv.se_req_num(301);
                            break;
                        case EZ_LIST_MODE.World:
                            break;
                    }
                    return true;
                }

                // タップ
                int iListIdx = _scrollList.Result;

                // Only a tap inside the list range is handled. The disable flags and the lock
                // check use the index before sorting.
                if (0 <= iListIdx && iListIdx < _listMax)
                {

                    iListIdx = GetOriginIdx(iListIdx);

                    if (!_isDisableSelect[iListIdx])
                    {
                        switch (ListMode)
                        {
                            default:
                            case EZ_LIST_MODE.Normal:
                            case EZ_LIST_MODE.Compose:
                                {
                                    if (!g._workUser.IsMagicGirlLock(iListIdx))
                                    {
                                        // When MultiSelect returns false, the sound plays and the
                                        // frame ends; when it returns true, it falls through to
                                        // the shared sound below.
                                        if (!MultiSelect(iListIdx))
                                        {
                                            Velroren.SndDrv.se_req_num(301);
                                            return true;
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        // ロック状態
                                        Velroren.SndDrv.se_req_num(301);
                                        return true;
                                    }
                                }

                            case EZ_LIST_MODE.Catalogue:
                                {
                                    // The catalogue id is the raw scroll position, not the index
                                    // mapped back through the sort.
                                    this.CatalogueId = _scrollList.Result;
                                }
                                break;
                            case EZ_LIST_MODE.Awake:
                                break;
                            case EZ_LIST_MODE.World:
                                break;
                        }
                        Velroren.SndDrv.se_req_num(301);
                        return true;
                    }
                    else
                    {
                        // 選択できない
                        Velroren.SndDrv.se_req_num(303);

                        // Tapping a greyed-out entry also cancels any tutorial tap prompt that is
                        // waiting.
                        g.CancelTutoTap(string.Empty);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 少女数表示
        /// </summary>
        public void SetIsDispGirlCount(bool aIsDisp)
        {
            _isDispGirlCount = aIsDisp;
        }

        /// <summary>
        /// 文字色設定
        /// </summary>
        public void SetFontColor(int aColor, int aSize)
        {
            _fontColor = aColor;
            _fontSize = aSize;
        }

        /// <summary>
        /// 描画
        /// </summary>
        public void Draw(int aX, int aY)
        {
            if (_isSortButton)
            {
                g.mdTapDraw(ref m_aSortBtnTap, true, -1, -1, 100, 100);
            }

            switch (ListMode)
            {
                default:
                case EZ_LIST_MODE.Normal:
                case EZ_LIST_MODE.Compose:
                    _drawTotal(aX + CLayoutSetting.MagicGirlList.WinInfoX, aY + CLayoutSetting.MagicGirlList.WinInfoY, Msg.MSG.GIRL_LIST_TOTAL_CNT);
                    break;
                case EZ_LIST_MODE.Catalogue:
                    _drawTotal(aX + CLayoutSetting.MagicGirlList.WinInfoX, aY + CLayoutSetting.MagicGirlList.WinInfoY, Msg.MSG.GIRL_LIST_TOTAL_CNT);
                    break;
                case EZ_LIST_MODE.Awake:
                    // 覚醒一覧のウィンドウ
                    int winX = aX + CLayoutSetting.MagicGirlList.WinAwakeX - KEY_DIR_MAX;
                    int winY = aY + CLayoutSetting.MagicGirlList.WinAwakeY;
                    // The awake window is moved left and widened by 80, so the right-aligned
                    // counter and the slash fit inside it.
                    int winW = CLayoutSetting.MagicGirlList.WinAwakeW + 80;

                    MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ2, EWinWall.Light);
                    g.mdWindowDraw(winX, winY, winW, CLayoutSetting.MagicGirlList.WinAwakeH, ref parts, -1, 100);

                    g.mdStringDraw("覚醒できる少女", winX + KEY_DIR_4, winY + KEY_DIR_6, 0);

                    int addValue = g._workUser.GetAwakableNum();

                    g.mdRightNumDraw(addValue, winX + winW - 96, winY + KEY_DIR_6, KEY_DIR_8);
                    g.mdStringDraw("/", winX + winW - 80, winY + KEY_DIR_6, 0);
                    g.mdRightNumDraw(_listMax, winX + winW - KEY_DIR_4, winY + KEY_DIR_6, KEY_DIR_8);
                    break;
                case EZ_LIST_MODE.World:
                    break;
            }

            // While a sort is running, a loading text is shown instead of the list and the draw
            // count is not advanced.
            if (_scrollList != null && m_SortCtrl != null && !m_SortCtrl.IsSortIdling() && !m_SortCtrl.IsMenuActive())
            {
                g.mdStringSize(KEY_DIR_12);
                g.mdStringColor(_fontColor);

                string strLoading = "Loading.";

                // The number of extra dots comes from the current millisecond. For example, 370 ms
                // gives 370 / 10 % 4 = 1, so the text reads "Loading..", and it cycles through 0
                // to 3 extra dots.
                for (int i = 0; i < System.DateTime.Now.Millisecond / 10 % 4; i++)
                {
                    strLoading += ".";
                }
                g.mdStringDraw(
                  strLoading,
                  _scrollList.PosX + (_scrollList.Width - 100) / 2,
                  _scrollList.PosY + (_scrollList.Height - KEY_DIR_18) / 2, 4);

                return;
            }
            else
            {
                if(_scrollList != null)
                {
                    _scrollList.Draw();
                }
                if (m_SortCtrl != null)
                {
                    m_SortCtrl.Draw();
                }
            }

            m_iDrawCount++;
        }

    }

};
