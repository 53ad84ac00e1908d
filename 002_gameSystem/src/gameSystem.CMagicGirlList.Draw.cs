/*
 * Draws and manages the cells of a scrollable magic-girl list, and sets up and tears down the
 * girl-detail screen. Each list mode has its own per-cell draw routine. Most of them map the
 * on-screen position to a girl index through the sort table, draw the icon through DrawIcon, then
 * overlay a caption and lock, leader, party, selection or awaken marks. Multi-selection lives in
 * _selectNum, one entry per girl, where 0 means unselected and 1.._selectIdx give the order of
 * picking, so Clear or SetSelectMax must allocate it before MultiSelect or drawing reads it.
 * CandleDisp animates a row of candles in world-mode cells, and CMagicGirlDetail's Make or
 * MakeOthers is paired with Release.
 */
using UnityEngine;


using System.Collections.Generic;
using Renvitor;








public partial class gameSystem
{







    private partial class CMagicGirlList

    {



        /// <summary>
        /// Draws the owned-count box only when _isDispGirlCount is set: the header at the left,
        /// then a right-aligned "count / max" at the right edge. Both numbers are clamped to 9999
        /// before drawing, so 12000 is shown as 9999.
        /// </summary>
        private void _drawTotal(int aX, int aY, string aHeader)
        {




            if (_isDispGirlCount == true)
            {

                int w = CLayoutSetting.MagicGirlList.WinInfoW;
                MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ2, EWinWall.Light);
                g.mdWindowDraw(aX, aY, CLayoutSetting.MagicGirlList.WinInfoW, CLayoutSetting.MagicGirlList.WinInfoH, ref parts);


                g.mdStringSize(KEY_DIR_8);
                g.mdStringColor(-13172736);



                g.mdStringDraw(aHeader, aX + KEY_DIR_4, aY + KEY_DIR_6, 0);



                // valueMax holds _girlCnt and is drawn left of the slash; value holds _girlMax and
                // is drawn at the right edge.
                int valueMax = _girlCnt;
                if (9999 < valueMax)
                {
                    valueMax = 9999;
                }



                int value = _girlMax;
                if (9999 < value)
                {
                    value = 9999;
                }


                // The maximum right-aligns at aX + w - KEY_DIR_4, the slash sits at w - 96, and
                // the count right-aligns at w - 104, just left of the slash.
                g.mdRightNumDraw(value, aX + w - KEY_DIR_4, aY + KEY_DIR_6, KEY_DIR_8);

                g.mdStringDraw("/", aX + w - 96, aY + KEY_DIR_6);
                // Only the count is drawn in the second color when it exceeds the maximum; the
                // header and slash keep the first color. The test uses the unclamped values, so a
                // count of 12000 over a maximum of 10000 still switches color even though both
                // show 9999.
                if( _girlMax<_girlCnt )
                {
                    g.mdStringColor( -1373387 );
                }
                g.mdRightNumDraw(valueMax, aX + w - 104, aY + KEY_DIR_6, KEY_DIR_8);

            }

            return;
        }



        /// <summary>
        /// Draws one cell for Normal and Compose lists. AnimeScale is given the display position
        /// before it is remapped. Every _workUser query and _selectNum lookup after the remap uses
        /// the original girl index, so selections stay attached to girls whatever the sort order.
        /// </summary>
        private void _drawGirlListNormal(int aIdx, int aX, int aY, bool aIsSelect)
        {
            int scale = AnimeScale(aIdx);

            aIdx = GetOriginIdx(aIdx);

            int id = g._workUser.MagicGirlId(aIdx);

            // A girl already picked in a check-mark style multi-select is drawn darkened.
            bool bIsForceDark = MultiIsCheckMark(aIdx);
            DrawIcon(aIdx, id, aX, aY, scale, aIsForceDark: bIsForceDark);

            var work_info = g._workUser.magicGirlList[aIdx];


            // param stays null for ids PARAM_MAGICGIRL cannot access; the stat cases below then
            // show 0 instead of reading it.
            ParamMagicGirl param = null;
            if (PARAM_MAGICGIRL.IsAccess(work_info.id))
            {
                param = PARAM_MAGICGIRL[work_info.id];
            }



            string text = null;
            // The caption follows the active sort. Level-like sorts show the level, stat sorts
            // show that stat with equipment applied through GetEquipAdd, catalogue shows the book
            // number, and price shows MagicGirlSaleExp. Any other sort id leaves text null, and no
            // caption is drawn.
            switch ((CSortCtrl.EZ_GIRL_SORT)m_SortCtrl.GetSortId())
            {
                case CSortCtrl.EZ_GIRL_SORT.OBTAIN:
                case CSortCtrl.EZ_GIRL_SORT.LV:
                case CSortCtrl.EZ_GIRL_SORT.ATTR:
                case CSortCtrl.EZ_GIRL_SORT.RANK:
                case CSortCtrl.EZ_GIRL_SORT.PARTY:
                    {
                        int lv = g._workUser.MagicGirlLevel(aIdx);
                        text = Msg.MSG.SYMBOL_LEVEL_DOT + lv;

                        // Compose mode replaces the level caption with the native magic level,
                        // prefixed by its label.
                        if ( ListMode == EZ_LIST_MODE.Compose)
                        {
                            lv = g._workUser.NativeMagicLevel(aIdx);
                            text = "固有魔法" + Msg.MSG.SYMBOL_LEVEL_DOT + lv;
                        }

                    }
                    break;
                case CSortCtrl.EZ_GIRL_SORT.HP:
                    {
                        // HP and MP add the base value, hpAdd/mpAdd and the auto-up bonus before
                        // equipment is applied; MA and MD below have no auto-up term.
                        var hp = param != null ? work_info.GetEquipAdd(EffectTarget2.Hp,param.hp + work_info.hpAdd + work_info.autoUpHp) : 0;
                        text = "HP." + hp;
                    }
                    break;
                case CSortCtrl.EZ_GIRL_SORT.MP:
                    {
                        var mp = param != null ? work_info.GetEquipAdd(EffectTarget2.Mp,param.mp + work_info.mpAdd + work_info.autoUpMp) : 0;
                        text = "MP." + mp;
                    }
                    break;
                case CSortCtrl.EZ_GIRL_SORT.MA:
                    {
                        var ma = param != null ? work_info.GetEquipAdd(EffectTarget2.Ma,param.ma + work_info.maAdd) : 0;
                        text = "MA." + ma;
                    }
                    break;
                case CSortCtrl.EZ_GIRL_SORT.MD:
                    {
                        var md = param != null ? work_info.GetEquipAdd(EffectTarget2.Md,param.md + work_info.mdAdd) : 0;
                        text = "MD." + md;
                    }
                    break;
                case CSortCtrl.EZ_GIRL_SORT.CATALOGUE:
                    {
                        int no = param != null ? param.pictureBookNo : 0;
                        text = "No." + no;
                    }
                    break;
                case CSortCtrl.EZ_GIRL_SORT.PRICE:
                    {
                        text = g._workUser.MagicGirlSaleExp(aIdx).ToString();
                    }
                    break;
            }
            if (text != null)
            {
                // The caption offsets are unscaled pixels scaled by m_iIconScale percent. At 80
                // percent the y offset 131 becomes 131*80/100 = 104.
                int pos_x = aX + IconScalePos(0) + (KEY_DIR_MAX) * m_iIconScale / 100;
                int pos_y = aY + IconScalePos(0) + (131) * m_iIconScale / 100;
                g.mdStringSize(_fontSize);
                g.mdStringColor(_fontColor);
                g.mdStringDraw(text, pos_x, pos_y, 1);
            }

            // Lock, leader and party marks are drawn in that order at the icon origin, so a later
            // mark paints over an earlier one. A result of -1 from IsPartyReader or IsPartyMember
            // is treated as not in the party.
            if (g._workUser.IsMagicGirlLock(aIdx) == true)
            {
                g.mdIconMarkDraw(EIconMark.Lock, aX + IconScalePos(0), aY + IconScalePos(0), m_iIconScale);
            }
            if (g._workUser.IsPartyReader(aIdx) != -1)
            {
                g.mdIconMarkDraw(EIconMark.Reader, aX + IconScalePos(0), aY + IconScalePos(0), m_iIconScale);
            }
            if (g._workUser.IsPartyMember(aIdx) != -1)
            {
                g.mdIconMarkDraw(EIconMark.Party, aX + IconScalePos(0), aY + IconScalePos(0), m_iIconScale);
            }

            // Selection marks appear only for numbers 1.._selectMax; 0 means unselected.
            if (0 < _selectNum[aIdx] && _selectNum[aIdx] <= _selectMax)
            {
                if (SelectMarkType.IsFlg(CMagicGirlList.SELECT_MARK_TYPE.CheckMark))
                {

                    g.mdSpriteDraw(922, aX + IconScalePos(KEY_DIR_28), aY + IconScalePos(KEY_DIR_26), m_iIconScale, m_iIconScale, 0);
                }
                if (SelectMarkType.IsFlg(CMagicGirlList.SELECT_MARK_TYPE.Number))
                {
                    // The badge alpha pulses. waveMax is about one second of frames at
                    // Renvitor.Def.FPS, r runs from 0 to 1 over it using the scroll list's draw
                    // counter, and the sine maps it to 60..100. At r = 0.25 the sine is 1, so par
                    // is 100.
                    int waveMax = (int)(1000f / (1000f / Renvitor.Def.FPS));
                    float r = (float)(_scrollList.DrawCnt % waveMax) / (float)waveMax;
                    int par = 80 + (int)(System.Math.Sin(r * 360f * System.Math.PI / 180f) * 20f);
                    g.mdSpriteDrawColor(334, aX + IconScalePos(CLayoutSetting.MagicGirlList.ItemW) - KEY_DIR_4, aY + IconScalePos(0) - KEY_DIR_4, -1, par, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, false);

                    g.mdStringSize(KEY_DIR_6);
                    g.mdStringColor(-1);
                    g.mdStringDraw("" + _selectNum[aIdx], aX + IconScalePos(CLayoutSetting.MagicGirlList.ItemW), aY + IconScalePos(0), 1);
                }
            }
        }



        /// <summary>
        /// Draws a catalogue cell from ParamList. A girl whose book number is in girlGetList is
        /// enabled and drawn by her param id; any other is disabled and drawn with id -1.
        /// SetDisable remaps aIdx through the sort table, so the flag lands on the original index.
        /// </summary>
        private void _drawGirlListCatalogue(int aIdx, int aX, int aY, bool aIsSelect)
        {
            int scale = AnimeScale(aIdx);

            int id = ParamList[aIdx].pictureBookNo;
            if (g._workUser.girlGetList.Contains(id) == true)
            {
                SetDisable(aIdx, false); //ディレーブル解除

                DrawIcon(aIdx, ParamList[aIdx].id, aX, aY, scale, true, false);
            }
            else
            {
                SetDisable(aIdx, true); //ディレーブルON

                DrawIcon(aIdx, -1, aX, aY, scale, true);
            }

            int pos_x = aX + IconScalePos(0) + (KEY_DIR_MAX) * m_iIconScale / 100;
            int pos_y = aY + IconScalePos(0) + (128) * m_iIconScale / 100;
            g.mdStringSize(_fontSize);
            g.mdStringColor(_fontColor);

            string str = id.ToString();
            // A book number of -1 prints as question marks instead of the number.
            if (id == -1)
            {
                str = "？？？";
            }

            g.mdStringDraw("No." + str, pos_x, pos_y, 1);
        }



        /// <summary>
        /// Draws an awaken-list cell. While an awaken event runs (event_kakusei_sel_idx not -1),
        /// only the selected girl is drawn, in her pre-awaken form, and the early return leaves
        /// every other cell empty.
        /// </summary>
        private void _drawGirlListAwake(int aIdx, int aX, int aY, bool aIsSelect)
        {
            int scale = AnimeScale(aIdx);

            aIdx = GetOriginIdx(aIdx);
            if (g.event_kakusei_sel_idx != -1)
            {
                if (g.event_kakusei_sel_idx == aIdx)
                {
                    // (0,0) means "not yet recorded": the first draw stores the cell position, and
                    // later draws pin the icon there even if the cell position changes.
                    if (g.event_kakusei_sel_pos.x == 0 && g.event_kakusei_sel_pos.y == 0)
                    {
                        g.event_kakusei_sel_pos.x = aX;
                        g.event_kakusei_sel_pos.y = aY;
                    }
                    else
                    {
                        aX = g.event_kakusei_sel_pos.x;
                        aY = g.event_kakusei_sel_pos.y;
                    }

                    int id_adv = g._workUser.MagicGirlBeforeId(aIdx);
                    g.mdIconFullDraw(SIconCtrl.EType.Chr, id_adv, aX, aY, PARAM_MAGICGIRL[id_adv].rare, PARAM_MAGICGIRL[id_adv].attr, itemScale: scale);
                }

                return;
            }

            // AwakeList pairs a key with an entry. The key, named lv here, is passed as the girl
            // index to DrawIcon and to the level, lock and awaken queries, while the entry
            // supplies the id to draw.
            int id_before = AwakeList.AtValue(aIdx).id;
            int lv = AwakeList.AtKey(aIdx);
            DrawIcon(lv, id_before, aX, aY, scale);

            string text = null;
            // Every awaken sort id, listed or not, falls through to the level caption.
            switch ((CSortCtrl.EZ_AWAKE_SORT)m_SortCtrl.GetSortId())
            {
                case CSortCtrl.EZ_AWAKE_SORT.CATALOGUE:
                default:
                    {
                        int level = g._workUser.MagicGirlLevel(lv);
                        text = Msg.MSG.SYMBOL_LEVEL_DOT + level;
                    }
                    break;
            }
            if (text != null)
            {
                int pos_x = aX + IconScalePos(0) + (KEY_DIR_MAX) * m_iIconScale / 100;
                int pos_y = aY + IconScalePos(0) + (131) * m_iIconScale / 100;
                g.mdStringSize(_fontSize);
                g.mdStringColor(_fontColor);
                g.mdStringDraw(text, pos_x, pos_y, 1);
            }


            if (g._workUser.IsMagicGirlLock(lv) == true)
            {
                g.mdIconMarkDraw(EIconMark.Lock, aX + IconScalePos(0), aY + IconScalePos(0), m_iIconScale);
            }

            if (g._workUser.IsCanMagicGirlAwake(lv) == true)
            {
                // The awaken-ready mark pulses like the selection badge but over about two seconds
                // of frames, with alpha 60..100.
                int waveMax = (int)(2000f / (1000f / Renvitor.Def.FPS));
                float r = (float)(_scrollList.DrawCnt % waveMax) / (float)waveMax;
                int par = 80 + (int)(System.Math.Sin(r * 360f * System.Math.PI / 180f) * 20f);
                g.mdIconMarkDraw(EIconMark.Ok, aX + IconScalePos(0), aY + IconScalePos(0), m_iIconScale, -1, par);
            }
        }



        /// <summary>
        /// Draws a world-mode cell. A disabled cell gets a blank icon. An enabled cell gets the
        /// girl icon, a candle row lit by her memory-book count, and a pulsing marker while an
        /// unread book exists. The icon scale is first multiplied by _iconSize relative to 112:
        /// _iconSize 84 gives 75 percent, so a scale of 100 becomes 75.
        /// </summary>
        private void _drawGirlListWorld(int aIdx, int aX, int aY, bool aIsSelect)
        {
            int scale = AnimeScale(aIdx);

            #region 調整


            // The candles use this fixed 80 percent, independent of the icon scale.
            int Scale = 80;


            int scalePer = _iconSize * 100 / 112;
            scale = scale * scalePer / 100;



            #endregion


            if (_isDisableSelect[aIdx] == true)
            {
                DrawIcon(aIdx, -1, aX, aY, scale);
            }
            else
            {
                #region キャラ

                // The book number, not the param id, keys MemoryBookCnt and IsUnreadBook.
                int id = ParamList[aIdx].pictureBookNo;

                DrawIcon(aIdx, ParamList[aIdx].id, aX, aY, scale, true, false);

                #endregion








                #region ロウソク

                {
                    int book = g._workUser.MemoryBookCnt(id);

                    // SetFire ignores counts above the candle count, so a book count past the
                    // maximum keeps the previously lit number.
                    _candleDisp[aIdx].SetFire(book);
                    _candleDisp[aIdx].Draw(aX, aY, (int)(Scale));
                }
                #endregion





                #region 新規閲覧

                if (g._workUser.IsUnreadBook(id) == true)
                {



                    // One pulse every 120 ticks of m_iDrawCount; the alpha swings between 60 and
                    // 100 and is rounded to an integer.
                    const float fTimerCount = 120.0f;
                    float time = (float)m_iDrawCount / (float)fTimerCount;
                    int par = Mathf.RoundToInt(Mathf.Sin(time * Mathf.PI * 2) * 20) + 80;
                    g.mdSpriteDrawColor(146, aX + KEY_DIR_SHARP, aY, -1, par, 60,60, false);
                }

                #endregion

            }
        }



        /// <summary>
        /// Returns the cell's scale percent and applies PushAnimeScale only to the cell being
        /// push-animated. A scale of 80 with a push scale of 90 gives 72.
        /// </summary>
        private int AnimeScale(int aIndex)
        {
            int scale = m_iIconScale;

            if (_scrollList.PushAnimeIndex == aIndex)
            {
                scale = scale * _scrollList.PushAnimeScale / 100;
            }

            return scale;
        }



        /// <summary>
        /// Maps an offset given for a 112-pixel cell at 100 percent to the current icon scale, then
        /// shifts it by half the size change so the scaled icon stays centered. At 80 percent, 28
        /// becomes 22; the size change is 89 - 112 = -23, half truncates to -11, and the result is
        /// 33.
        /// </summary>
        public int IconScalePos(int aNum)
        {
            if (m_iIconScale != 100)
            {
                aNum = (aNum * m_iIconScale / 100);

                int wk = (112 * m_iIconScale / 100);
                wk -= 112;
                aNum -= wk / 2;
            }

            return aNum;
        }



        /// <summary>
        /// Centers a scaled icon by moving its origin by half the difference between the scaled
        /// 112-pixel size and _iconSize. Scale 90 with _iconSize 112 gives 100 - 112 = -12, so the
        /// origin moves 6 pixels right and down. The tint is -1 normally and becomes the darkened
        /// value for disabled entries, for locked girls in multi-select lists, or when aIsForceDark
        /// is set.
        /// </summary>
        private void DrawIcon(int aIndex, int aId, int aX, int aY, int aScale, bool aIsId = false, bool aIsForceDark = false)
        {
            if( aScale != 100 )
            {
                int wk = (112 * aScale / 100);
                wk -= _iconSize;
                aX -= wk / 2;
                aY -= wk / 2;
            }

            //暗くする
            int blend = (false == _isDisableSelect[aIndex]) ? -1 : -8421505;
            if (1 < _selectMax && g._workUser.IsMagicGirlLock(aIndex))
            {
                blend = -8421505;
            }

            //強制暗くする
            if (aIsForceDark)
            {
                blend = -8421505;
            }

            g.mdIconMagicGirl(aX, aY, aIndex, aId, aIsId, aScale, blend);
        }



        /// <summary>
        /// Draws the list's backing window over the given rectangle using the dark wall style.
        /// </summary>
        public void DrawFrame(int aX, int aY, int aW, int aH)
        {




            MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ3, EWinWall.Dark);
            g.mdWindowDraw(aX, aY, aW, aH, ref parts);

            return;
        }



        /// <summary>
        /// Percent scale read by AnimeScale, IconScalePos and the caption offsets; 100 leaves
        /// positions unchanged.
        /// </summary>
        public void SetIconScale(int iScale)
        {
            m_iIconScale = iScale;
        }
        /// <summary>
        /// Icon size in pixels; DrawIcon centers against it, and world mode scales by it relative
        /// to 112.
        /// </summary>
        public void SetIconSize(int aSize)
        {
            _iconSize = aSize;
        }



        /// <summary>
        /// SelectId, ClearDisable, ForceSort and the caption logic branch on these modes.
        /// </summary>
        public enum EZ_LIST_MODE
        {
            Normal = 0,
            Compose,
            Catalogue,
            Awake,
            World,
        }
        /// <summary>
        /// Number is 1 and CheckMark takes the next value, 2, so the two combine as flags and are
        /// tested with IsFlg.
        /// </summary>
        [System.Flags]
        public enum SELECT_MARK_TYPE
        {
            Number = 1,
            CheckMark,
        }



        /// <summary>
        /// Returns the girl id at a list position, or -1 when the position is out of range.
        /// Catalogue and World read ParamList; every other mode, Awake included, asks _workUser.
        /// </summary>
        public int SelectId(int aSelectNo)
        {
            int id = -1;

            if (0 <= aSelectNo && aSelectNo < _listMax)
            {
                switch (ListMode)
                {
                    case EZ_LIST_MODE.Normal:
                    case EZ_LIST_MODE.Compose:
                    default:
                        id = g._workUser.MagicGirlId(aSelectNo);
                        break;
                    case EZ_LIST_MODE.Catalogue:
                    case EZ_LIST_MODE.World:
                        id = ParamList[aSelectNo].id;
                        break;
                }
            }

            return id;
        }



        /// <summary>
        /// Allocates a fresh _selectNum sized to _listMax, so _listMax must be set first. All
        /// entries start at 0 and the selection counter resets.
        /// </summary>
        public void Clear()
        {
            // 選択の初期値セット.
            if (_selectNum != null)
            {
                _selectNum = null;
            }

            _selectNum = new int[_listMax];

            for (int i = 0; i < _selectNum.Length; ++i)
            {
                _selectNum[i] = 0;
            }

            _selectIdx = 0;
        }



        /// <summary>
        /// Selections are reset only when the limit changes; passing the current limit keeps
        /// existing picks.
        /// </summary>
        public void SetSelectMax(int aSelectMax)
        {
            // 初期化はselectMaxを変えた時のみ.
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
        /// True only for a selected girl in a multi-select list that uses the check-mark style.
        /// </summary>
        public bool MultiIsCheckMark(int aIdx)
        {
            bool bFlg = false;

            if (SelectMarkType.IsFlg(SELECT_MARK_TYPE.CheckMark) && MultiIsSelect(aIdx))
            {
                bFlg = true;
            }

            return bFlg;
        }



        /// <summary>
        /// Single-select lists (_selectMax of 1 or less) never report a selection here.
        /// </summary>
        public bool MultiIsSelect(int aIdx)
        {
            if (1 < _selectMax && _selectNum[aIdx] != 0)
            {
                return true;
            }

            return false;
        }



        /// <summary>
        /// Toggles a girl in a multi-select list and returns whether the list is multi-select at
        /// all. Selecting assigns the next order number, unless _selectMax picks are already made,
        /// in which case nothing changes.
        /// </summary>
        public bool MultiSelect(int aIdx)
        {
            // 選択肢が2以上あるリスト.
            if (1 < _selectMax)
            {
                // 未選択.
                if (_selectNum[aIdx] == 0)
                {
                    // 選択出来る.
                    if (_selectIdx < _selectMax)
                    {
                        ++_selectIdx;
                        _selectNum[aIdx] = _selectIdx;
                    }
                }
                // 選択済み.
                else
                {
                    // Deselecting moves every later number down by one, so the numbers stay
                    // 1.._selectIdx with no gap. With A=1, B=2, C=3, removing B leaves A=1, C=2
                    // and _selectIdx 2.
                    int wk = _selectNum[aIdx];
                    _selectNum[aIdx] = 0;
                    --_selectIdx;

                    // 選択一覧を修正.
                    // キャラはIdx値(選択番号)を見て処理しているので、
                    // 選択解除時に選択番号を修正する必要がある.
                    for (int i = 0; i < _selectNum.Length; ++i)
                    {
                        if (wk < _selectNum[i])
                        {
                            --_selectNum[i];
                        }
                    }
                }

                return true;
            }

            return false;
        }



        /// <summary>
        /// Out-of-range positions are ignored, and the range check uses the position before
        /// remapping. With bIdxCheck the position is remapped through the sort table before the
        /// flag is written.
        /// </summary>
        public void SetDisable(int aNo, bool aIsDisable, bool bIdxCheck = true)
        {
            if (0 <= aNo && aNo < _listMax)
            {
                if (bIdxCheck)
                {
                    aNo = GetOriginIdx(aNo);
                }

                _isDisableSelect[aNo] = aIsDisable;
            }
        }



        /// <summary>
        /// Reallocates the disabled flags, all false. Awake mode sizes the array by the owned girl
        /// count; every other mode sizes it by _listMax.
        /// </summary>
        public void ClearDisable()
        {
            if (_isDisableSelect != null)
            {
                _isDisableSelect = null;
            }

            if (ListMode != EZ_LIST_MODE.Awake)
            {
                _isDisableSelect = new bool[_listMax];
            }
            else
            {
                _isDisableSelect = new bool[g._workUser.MagicGirlCnt];
            }

            for (int i = 0; i < _isDisableSelect.Length; ++i)
            {
                _isDisableSelect[i] = false;
            }
        }



        public int SelectLength
        {
            get
            {
                return (_selectNum != null) ? _selectNum.Length : 0;
            }
        }



        /// <summary>
        /// Copies selections into aSelect only when it is at least as long as the list; otherwise
        /// aSelect is left untouched.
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
        /// Restores selections from an array no longer than the list and pads missing entries with
        /// 0. It recounts _selectIdx as the number of positive entries so MultiSelect continues
        /// numbering after them. The numbers themselves are copied as given.
        /// </summary>
        public void SelectLoad(int[] aSelect)
        {
            if (_selectNum != null && aSelect.Length <= SelectLength)
            {
                _selectIdx = 0;

                for (int i = 0; i < _selectNum.Length; ++i)
                {
                    _selectNum[i] = (i < aSelect.Length) ? aSelect[i] : 0;

                    if (0 < _selectNum[i])
                    {
                        ++_selectIdx;
                    }
                }
            }
        }



        /// <summary>
        /// Returns the AwakeList key at a position in Awake mode, and 0 otherwise.
        /// </summary>
        public int GetAwakeListIndex(int iIndex)
        {
            int iIdx = 0;

            if (ListMode == EZ_LIST_MODE.Awake && AwakeList != null)
            {
                iIdx = AwakeList.AtKey(iIndex);
            }

            return iIdx;
        }



        /// <summary>
        /// Without a sort table the index is returned unchanged. With one, the result is the
        /// position where iIdx appears in the table, or -1 when it does not appear; table {2,0,1}
        /// maps 0 to 1.
        /// </summary>
        public int GetOriginIdx(int iIdx)
        {
            int iIndex = iIdx;

            if (m_SortCtrl.GetIndexTable() != null)
            {
                iIndex = System.Array.IndexOf(m_SortCtrl.GetIndexTable(), iIdx);
            }

            return iIndex;
        }



        public bool IsSortActive()
        {
            if (m_SortCtrl != null && m_SortCtrl.IsMenuActive()) return true;

            return false;
        }

        /// <summary>
        /// Exit runs before the controller is dropped; the null-guarded sort helpers below then do
        /// nothing.
        /// </summary>
        public void ReleaseSort()
        {
            if (m_SortCtrl != null)
            {
                m_SortCtrl.Exit();
                m_SortCtrl = null;
            }
        }



        public void ResetSortOrigin()
        {
            if (m_SortCtrl != null)
            {
                m_SortCtrl.ResetOrigin();
            }
        }



        /// <summary>
        /// Reapplies the shared static GirlSort id. It is skipped in World mode and when GirlSort
        /// is negative.
        /// </summary>
        public void ForceSort()
        {
            if (m_SortCtrl != null && ListMode != EZ_LIST_MODE.World)
            {
                if (0 <= CSortCtrl.GirlSort)
                {
                    m_SortCtrl.ForceSort(CSortCtrl.GirlSort);
                }
            }
        }



        /// <summary>
        /// Forces the given sort id, -1 when none is passed.
        /// </summary>
        public void ForceSortDef(int iSortId = -1)
        {
            if (m_SortCtrl != null)
            {
                m_SortCtrl.ForceSort(iSortId);
            }
        }



        /// <summary>
        /// Returns 0 when there is no sort controller.
        /// </summary>
        public int GetSortId()
        {
            int iId = 0;

            if (m_SortCtrl != null)
            {
                iId = m_SortCtrl.GetSortId();
            }

            return iId;
        }



        //_modeがCatalogueのとき
        static int wk(ParamMagicGirl a,ParamMagicGirl b)
        {
            // Comparison that orders ParamMagicGirl by pictureBookNo ascending; it is negative
            // when a has the smaller number.
            return a.pictureBookNo - b.pictureBookNo;
        }



        //================================================================================
        // ロウソク管理クラス
        //================================================================================

        /// <summary>
        /// ロウソク管理クラス
        /// @date 2016/2/10
        /// </summary>
        private class CandleDisp
        {
            int     _max;           //!< ロウソクの最大数
            int     _fire;          //!< 点灯可能数
            /// <summary>
            /// Per-candle frame counter, advanced only while that candle's wait is 0.
            /// </summary>
            int[]   _drawCnt;      //!< ロウソクのアニメーションカウント
            /// <summary>
            /// Frames left before a candle's counter advances again.
            /// </summary>
            int[]   _waitCnt;      //!< ロウソクのアニメーション待機カウント


            /// <summary>
            /// Unconsumed time carried between Draw calls for the fixed-step update.
            /// </summary>
            float _deltaTime;   //!< ロウソクの時間計測

            /// <summary>
            /// コンストラクタ
            /// @date 2016/2/10
            /// </summary>
            public CandleDisp()
            {

            }


            /// <summary>
            /// 初期化
            /// @date 2016/2/10
            /// </summary>
            /// <param name="aMax">ロウソクの最大数</param>
            /// <param name="aFire">点灯可能数</param>
            public void Init( int aMax, int aFire)
            {
                // Accepts only 3 or 4 candles. Any other aMax leaves _max at 0 and the arrays
                // unallocated, and Draw then does nothing. SetFire runs after _max is set, so the
                // lit count is checked against the new maximum. Initial waits are random in 0..59
                // frames, so the candles start out of step.
                _max = 0;
                if( 3<=aMax && aMax<=4 )
                {
                    _max = aMax;

                    SetFire(aFire);

                    _drawCnt = new int[_max];
                    _waitCnt = new int[_max];
                    for(int i=0;i<_max;i++)
                    {

                        _drawCnt[i] = 0;
                        _waitCnt[i] =  UnityEngine.Random.Range( 0, 60 );
                    }

                    _deltaTime = 0;
                }
            }


            //================================================================================
            // 描画 処理
            //================================================================================
            public void Draw( int aX, int aY, int aScale = 100 )
            {
                // Draws the pedestal, then each lit candle KEY_DIR_16 further right. Offsets are
                // unscaled pixels scaled by aScale percent. Unlit slots draw nothing.
                if (0 < _max)
                {
                    //台座
                    g.mdSpriteDraw(187, aX - 2 * aScale / 100, aY + 125 * aScale / 100, aScale, aScale);

                    //ロウソク
                    {
                        int px = 0;
                        int py = 111;
                        for (int i = 0; i < _max; i++)
                        {
                            int ox = aX + px * aScale / 100;
                            int oy = aY + py * aScale / 100;
                            if (i < _fire)
                            {
                                g.mdSpriteDraw(188, ox, oy, aScale, aScale);
                            }
                            else
                            {
                            }
                            px += KEY_DIR_16;
                        }
                    }

                    // Fixed-step update: frame time accumulates, and each full 1/FPS step advances
                    // the lit candles once, so the animation follows elapsed time rather than the
                    // call rate. Leftover time carries over to the next call.
                    _deltaTime += UnityEngine.Time.deltaTime;
                    while (_deltaTime > (1f/Renvitor.Def.FPS))
                    {
                        _deltaTime -= (1f / Renvitor.Def.FPS);

                        for (int i = 0; i < _fire; i++)
                        {
                            // A candle with wait 0 advances its counter. Past about one second of
                            // steps, the counter resets and the candle waits a random
                            // KEY_DIR_18..179 frames. The wait also counts down within the same
                            // step, so a newly set wait starts dropping at once.
                            if (_waitCnt[i] == 0)
                            {
                                _drawCnt[i]++;
                                //1000msを超えたら
                                if ((int)(1000f / (1000f / Renvitor.Def.FPS)) < _drawCnt[i])
                                {
                                    _drawCnt[i] = 0;
                                    _waitCnt[i] =  UnityEngine.Random.Range(KEY_DIR_18, 180);
                                }
                            }
                            if (0 < _waitCnt[i])
                            {
                                _waitCnt[i]--;
                            }
                        }
                    }
                }
            }
            //================================================================================
            // 点灯数の設定
            //================================================================================
            //! 点灯数を設定する
            //! @param[in]	aFire: 仕様上の点灯数
            public void SetFire(int aFire)
            {
                // Values above _max are ignored, leaving the previous lit count.
                if (aFire <= _max)
                {
                    _fire = aFire;
                }
            }


        }


    }

}

public partial class gameSystem
{
    private partial class CMagicGirlDetail
    {





        /// <summary>
        /// _detail_tap and _book_tap start null and are set to null again by Release.
        /// </summary>
        private MdTapTbl[] _detail_tap;



        private MdTapTbl[] _change_tap = new MdTapTbl[]
        {

        new MdTapTbl( CLayoutSetting.MagicGirlDetail.BtnChangeX,
            CLayoutSetting.MagicGirlDetail.BtnChangeY,
            25,
            110,
            "",
            835,
            32,
            -1),
    };
        private MdTapTbl[] _back_tap = new MdTapTbl[]
        {
        new MdTapTbl( CLayoutSetting.BtnBackX,
            CLayoutSetting.BtnBackY,
            31,
            120,
            "",
            759,
            32,
            -1),

    };
        private static readonly int DZ_TEXT_CENTER = 220;




        private MdTapTbl[] _book_tap;
        



        /// <summary>
        /// -1 marks the detail screen as not running; IsRun tests this.
        /// </summary>
        private int _girlIdx;
        private int _girlId;
        private int _trgKey;
        private SMoveTarget _petMove;
        private int _petOffset;


        private int _scrollPos;
        private int _scrollMax;
        private int _moveY;
        /// <summary>
        /// Gets eight slots in Make and MakeOthers and is dropped in Release.
        /// </summary>
        private int[] _itemTop;
        private int _itemTopCnt;







        private int _abilityMax;
        private bool _isImageTrans;



        /// <summary>
        /// Set through SetUpdate; Release saves through CServerBridge only when it is true.
        /// </summary>
        private bool _isUpdate;

        private bool m_bAdvActive = false;
        private int m_iWinCount;





        private EDetail _detailMode;



        private MdTapTbl[] _memory_tap = new MdTapTbl[]
        {
        new MdTapTbl(
            655,   //中心x
            198,   //中心y
            25,    //半径w
            130,   //半径h
            ETapNew.Square,                 //タップのイメージ CUI_TapRect
            ETapNewState.Disable,      //有効登録
            "エピソードEX",      //label
            null,      //over制御
            22,   //フォントサイズ
            0,          //ダミー
            -1            //カテゴリ値
            ),
    };



        private CMagicGirlImage _girlImage;



        private CDragCtrl _dragCtrl;



        private EZ_MODE _mode;
        /// <summary>
        /// Set only in Catalogue mode. It holds the list passed to Make, and Release clears that
        /// same list object.
        /// </summary>
        private List<ParamMagicGirl> _catalogueGirlList;
 


        private ENotice _notice;
        private int _noticeWait;

        private int _equipMagicIdx = -1;
        private MdTapTbl[] _ok_ng_tap = new MdTapTbl[]
        {
        new MdTapTbl(
            CLayoutSetting.DialogYesX,   //左
            CLayoutSetting.DialogBtnY,   //上
            31, //半径w
            19, //半径h
            ETapNew.Square,                 //タップのイメージ CUI_TapRect
            ETapNewState.Positive,      //有効登録
            Msg.MSG.dialog_ok,      //label
            null,      //over制御
            22,   //フォントサイズ
            0,          //ダミー
            -1            //カテゴリ値
            ),
        new MdTapTbl(
            CLayoutSetting.DialogNoX,   //左
            CLayoutSetting.DialogBtnY,   //上
            30, //半径w
            18, //半径h
            ETapNew.Square,                 //タップのイメージ CUI_TapRect
            ETapNewState.Negative,      //有効登録
            Msg.MSG.dialog_cancel,      //label
            null,      //over制御
            22,   //フォントサイズ
            0,          //ダミー
            -1            //カテゴリ値
            ),
    };
        private MdTapTbl[] _check_tap = new MdTapTbl[]
        {
        new MdTapTbl(
            CLayoutSetting.DialogBtnX,   //左
            CLayoutSetting.DialogBtnY,   //上
            31, //半径w
            19, //半径h
            ETapNew.Square,                 //タップのイメージ CUI_TapRect
            ETapNewState.Positive,      //有効登録
            Msg.MSG.dialog_ok,      //label
            null,      //over制御
            22,   //フォントサイズ
            0,          //ダミー
            -1          //カテゴリ値
            ),
    };



        private EEquipPhase _equipPhase;
        private int _equipMagicNo;
        private bool _isEquipDialog;



        private int _equipGirlIdx;
        private int _equipSelectIdx;
        private CScrollList _equipScrollList;
        private CMagicList _equipMagicList;
        private CMagicDetail _equipMagicDetail;
        //================================================================================
        // コンストラクタ
        //================================================================================
        public CMagicGirlDetail()
        {
            // Starts in the not-running state, with no image, drag control or tap tables.
            _girlIdx = -1;
            _girlImage = null;
            _dragCtrl = null;
            _mode = EZ_MODE.Normal;
            _catalogueGirlList = null;
            _detail_tap = null;
            _book_tap = null;
            _isUpdate = false;
            m_bAdvActive = false;
            m_iWinCount = 0;
        }



        /// <summary>
        /// Static shortcut to the shared gameSystem instance through Renvitor.Wk.
        /// </summary>
        protected static gameSystem g => Renvitor.Wk.game_system;



        public bool IsRun
        {
            // initial状態(非起動状態)と状態が異なるか返却する.
            get { return (_girlIdx != -1); }
        }





        public bool SetUpdate
        {
            set { _isUpdate = value; }
        }



        public int GirlIndex
        {
            get { return _girlIdx; }
        }



        /// <summary>
        /// Prepares a new session. It resets to not running, builds a drag control over the detail
        /// frame, allocates eight item-top slots and, in Catalogue mode, keeps pList. It starts
        /// CAdvPlay, which Release exits, then records the pre-awaken id of every awakened girl
        /// through MagicGirlAwakedSet.
        /// </summary>
        public void Make(EZ_MODE iDetailMode = EZ_MODE.Normal, List<ParamMagicGirl> pList = null)
        {
            _girlIdx = -1;

            _girlImage = null;



            _mode = iDetailMode;


            _dragCtrl = new CDragCtrl();
            _dragCtrl.Init(CLayoutSetting.MagicGirlDetail.WinFrameX, CLayoutSetting.MagicGirlDetail.WinFrameY, CLayoutSetting.MagicGirlDetail.WinFrameW, CLayoutSetting.MagicGirlDetail.WinFrameH);

            _itemTop = new int[8];
            _itemTopCnt = 0;

            switch (_mode)
            {
                case EZ_MODE.Normal:
                    break;
                case EZ_MODE.Catalogue:
                    _catalogueGirlList = pList;
                    break;
            }



            CAdvPlay.Init();



            _isUpdate = false;
            // Walks the whole owned list; IsMagicGirlAwake and MagicGirlBeforeId take the list
            // index.
            for (int i = 0; i < g._workUser.magicGirlList.Count; i++)
            {
                if (g._workUser.IsMagicGirlAwake(i) == true)
                {
                    var id = g._workUser.MagicGirlBeforeId(i);

                    g._workUser.MagicGirlAwakedSet(id);
                }
            }
        }
        /// <summary>
        /// Like Make, but for Others mode: no catalogue list, no CAdvPlay.Init and no awaken
        /// bookkeeping.
        /// </summary>
        public void MakeOthers()
        {
            _girlIdx = -1;
            _girlImage = null;

            _mode = EZ_MODE.Others;

            _dragCtrl = new CDragCtrl();
            _dragCtrl.Init(CLayoutSetting.MagicGirlDetail.WinFrameX, CLayoutSetting.MagicGirlDetail.WinFrameY, CLayoutSetting.MagicGirlDetail.WinFrameW, CLayoutSetting.MagicGirlDetail.WinFrameH);

            _itemTop = new int[8];
            _itemTopCnt = 0;

            _isUpdate = false;
        }







        /// <summary>
        /// Saves first when changes were flagged. It then exits CAdvPlay, drops the tap tables,
        /// item tops, image and drag control, and sets _girlIdx to -1 so IsRun becomes false. The
        /// catalogue list is cleared in place, which also empties the list the caller passed to
        /// Make.
        /// </summary>
        public void Release()
        {
            if (_isUpdate == true)
            {
                CServerBridge.Save();
            }










            CAdvPlay.Exit();








            _book_tap = null;
            _detail_tap = null;

            _itemTop = null;

            // Exit runs before the drag control is dropped; a second Release skips this step
            // because the field is then null.
            if (_dragCtrl != null)
            {
                _dragCtrl.Exit();
                _dragCtrl = null;
            }

            _girlImage = null;

            _girlIdx = -1;

            if (_catalogueGirlList != null)
            {
                _catalogueGirlList.Clear();
                _catalogueGirlList = null;
            }
        }
    }
}
