/*
 * Builds and draws the battle result screen: reward drops are turned into ResultDrop entries,
 * opened one at a time or all at once, and animated while they are drawn each frame. Draw creates
 * the background if needed, then draws a low layer and a high layer for the current _dispMode,
 * between the icon draw begin and end calls, and turns elapsed time into _drawCnt ticks. In reward
 * mode the low layer shows coin and exp totals and the drop list, and the high layer shows a
 * dialog for first, extra and event rewards in phases 5 to 10. In friend mode the high layer draws
 * one row and button per friend entry. InitEvGPt must fill m_aEvGPt before the list or dialog
 * draws an event gacha point, because those draws index the array directly.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class gameSystem
{
    private partial class CBtlResult
    {
        /// <summary>
        /// Each value matches one EWorkReward kind in _rewardDropListAdd. Only MagicGirl, Magic and
        /// Item take rare and attribute from a parameter table, and only these three get a NEW
        /// check in the ResultDrop constructor.
        /// </summary>
        private enum EDropType
        {
            MagicStone =  0,
            Ether,
            GirlGacyaTicket,
            MagicGacyaTicket,
            FreeGacyaPoint,
            EventPoint,
            DreamBook,
            EvGacyaPoint,
            Live2D,
            MagicGirl,
            Magic,
            Item,
        }

        /// <summary>
        /// _drawRewardList adds this value to INDEX_MENU_HEADER_BOX_BRONZE to pick the closed-box
        /// sprite, so Silver uses the sprite one after Bronze and Gold the one two after. The order
        /// must match the sprite order.
        /// </summary>
        private enum EDropRank
        {
            Bronze = 0,
            Silver,
            Gold
        }

        /// <summary>
        /// Records which reward group a drop came from. _drawRewardList draws a badge only for
        /// First and Event, and only after the drop is open and its animation has ended. Drop and
        /// Extra get no badge.
        /// </summary>
        private enum EDropKind
        {
            Drop = 0,
            First,
            Extra,
            Event
        }

        /// <summary>
        /// Draw switches on this value twice, once to pick the low layer and once to pick the high
        /// layer.
        /// </summary>
        private enum EDispMode
        {
            Reward = 0,
            Friend,
        }

        /// <summary>
        /// One entry of _dropList. A new entry is closed and idle (IsOpen false, animeCnt 0).
        /// Open() starts the closing stage, and _drawRewardList then runs a shrink stage and a pop
        /// stage, changing IsOpen and animeCnt as it goes.
        /// </summary>
        private class ResultDrop
        {
            public EDropType        type;
            public EDropRank        rank;
            public int              id;
            public RareType         rare;
            public MagickAttr       attr;

            /// <summary>
            /// 0 means the entry is not animating. A positive value is the frame count of the
            /// current stage and goes up by one each time _drawRewardList draws the entry.
            /// </summary>
            public int              animeCnt;
            public int              iType = -1;       // ドロップタイプ
            public bool             isHideBox;        // 宝箱を空ける or すぐに出す

            public EDropKind        kind;

            /// <summary>
            /// The NEW flag is looked up once here from the user's work data and is not checked
            /// again on later draws.
            /// </summary>
            public ResultDrop(EDropType aType, RareType aRare, MagickAttr aAttr, int aId, EDropRank aRank, int aIType = -1, bool aIsHideBox = false, EDropKind aKind = CBtlResult.EDropKind.Drop)
            {
                this.type = aType;
                this.rank = aRank;
                this.id = aId;
                this.rare = aRare;
                this.attr = aAttr;
                this.iType = aIType;
                this.isHideBox = aIsHideBox;
                this.kind = aKind;
                this.IsDisp = true;
                this.IsOpen = false;
                this.IsNew = false;
                switch (aType)
                {
                    // Only these three types can show NEW. Every other type keeps IsNew false.
                    case EDropType.MagicGirl: this.IsNew = CBtlResult.g._workUser.IsMagicGirlNew(aId); break;
                    case EDropType.Magic: this.IsNew = CBtlResult.g._workUser.IsMagicNew(aId); break;
                    case EDropType.Item: this.IsNew = CBtlResult.g._workUser.IsItemNew(aId); break;
                }
                this.animeCnt = 0;
            }

            // プロパティ
            public bool IsDisp { get; set; }    // 表示フラグ
            public bool IsOpen { get; set; }    // 開封済みか
            public bool IsNew { get; set; }     // NEWアイコンを表示するか

            /// <summary>
            /// Starts the closing stage only if the entry is still closed and idle. Calling it
            /// again while an animation runs, or after the entry is open, changes nothing.
            /// </summary>
            public void Open()
            {
                if (!this.IsOpen && this.animeCnt <= 0)
                {
                    this.animeCnt = 1;
                }
            }
        }

        /// <summary>
        /// Adds aMax entries taken from aWork in index order. Each one is Bronze, has isHideBox set
        /// and is tagged with aKind. A kind that the switch does not list, such as Nil, keeps the
        /// defaults and is added as Magic with rare N and no attribute.
        /// </summary>
        private void _rewardDropListAdd(int aMax, WorkReward aWork, EDropKind aKind)
        {
            for (int i = 0; i < aMax; i++)
            {
                EWorkReward kind = EWorkReward.Nil;
                EDropType type = EDropType.Magic;
                RareType rare = RareType.N;
                MagickAttr attr = MagickAttr.Nothing;
                int id = 0;
                int iType = -1;
                // For MagicGirl, Magic and Item the returned id is used directly as an index into
                // the parameter tables, with no IsAccess check. RewardGet must return valid ids
                // for these kinds.
                kind = _reward.RewardGet(aWork, i, out id, out iType);
                switch (kind)
                {
                    case EWorkReward.MagicStone: { type = EDropType.MagicStone; break; }
                    case EWorkReward.Ether: { type = EDropType.Ether; break; }
                    case EWorkReward.GirlGacyaTicket: { type = EDropType.GirlGacyaTicket; break; }
                    case EWorkReward.MagicGacyaTicket: { type = EDropType.MagicGacyaTicket; break; }
                    case EWorkReward.FreeGacyaPoint: { type = EDropType.FreeGacyaPoint; break; }
                    case EWorkReward.EventPoint: { type = EDropType.EventPoint; break; }
                    case EWorkReward.DreamBook: { type = EDropType.DreamBook; break; }
                    case EWorkReward.EvGacyaPoint: { type = EDropType.EvGacyaPoint; break; }
                    case EWorkReward.Live2D: { type = EDropType.Live2D; break; }
                    case EWorkReward.MagicGirl: { type = EDropType.MagicGirl; rare = PARAM_MAGICGIRL[id].rare; attr = PARAM_MAGICGIRL[id].attr; break; }
                    case EWorkReward.Magic: { type = EDropType.Magic; rare = PARAM_ACTION[id].rare; attr = PARAM_ACTION[id].attr; break; }
                    case EWorkReward.Item: { type = EDropType.Item; rare = PARAM_ITEM[id].rare; attr = PARAM_ITEM[id].attr; break; }
                }
                // Because isHideBox is true, this entry draws nothing until it is opened (idx -3
                // in _drawRewardList).
                _dropList.Add(new ResultDrop(type, rare, attr, id, EDropRank.Bronze, iType, true, aKind));
            }
        }

        /// <summary>
        /// Opens at most one entry per call, the one at _dropIdx, and moves _dropIdx on only if
        /// that entry was closed and idle. For example, with three drops and _dropIdx at 0, three
        /// calls open entries 0, 1 and 2 and leave _dropIdx at 3, after which calls do nothing.
        /// </summary>
        private void _rewardDropListOpen()
        {
            if (0 < _dropList.Count && _dropIdx < _dropList.Count)
            {
                if (!_dropList[_dropIdx].IsOpen && _dropList[_dropIdx].animeCnt == 0)
                {
                    _dropList[_dropIdx].Open();
                    _dropIdx++;
                }
            }
        }

        /// <summary>
        /// Calls Open on every entry, which skips any that are open or animating. It then moves
        /// _dropIdx to the end so later single-open calls stop. If _dropIdx has already reached the
        /// end, nothing happens.
        /// </summary>
        private void _rewardDropListAllOpen()
        {
            if (0 < _dropList.Count && _dropIdx < _dropList.Count)
            {
                foreach (ResultDrop rd in _dropList)
                {
                    rd.Open();
                }
                _dropIdx = _dropList.Count;
            }
        }

        /// <summary>
        /// For each event gacha point slot, adds the amounts from the first, extra and event
        /// rewards, and creates an image only for a slot whose total is above zero. File numbers
        /// start at 1, so slot 0 uses the name ending in 1.png. A slot with no points is left as it
        /// was and gets no image here.
        /// </summary>
        private void InitEvGPt()
        {
            for (int i = 0; i < CGameSetting.EvGacyaPointMax; i++)
            {
                int nPt = _reward.first.evGacyaPt[i] + _reward.extra.evGacyaPt[i] + _reward.event_.evGacyaPt[i];
                if (nPt > 0)
                {
                    string imgURL = Msg.MSG.COMMON_EVGACYA_BASE + (i + 1) + ".png";
                    imgURL = Msg.MSG.COMMON_EVGACYA_MASTER + (i + 1) + ".png";
                    m_aEvGPt[i] = new CWebImage(imgURL, true);
                }
            }
        }

        /// <summary>
        /// Gives consecutive numbers starting at 212 only to the slots that have an image, so the
        /// numbering has no gaps. For example, if only slots 1 and 3 have images, they get 212 and
        /// 213.
        /// </summary>
        private void SetEvGPt()
        {
            int nPtCnt = 0;
            for (int i = 0; i < m_aEvGPt.Length; i++)
            {
                if (m_aEvGPt[i] != null)
                {
                    m_aEvGPt[i].SetWebImage(212 + nPtCnt);
                    nPtCnt++;
                }
            }
        }

        /// <summary>
        /// Hands every dropped girl, magic and item to its handler, then each first, extra and
        /// event reward to _getReward with group 0, 1 or 2. These are the same group numbers that
        /// drawDialog's aMode uses. Nothing happens when _reward is null.
        /// </summary>
        private void GetGirlAndMagic()
        {
            if (_reward != null)
            {
                for (int i = 0; i < _reward.DropGirlCnt; i++)
                {
                    _getMagicGirl(_reward.DropGirlId(i), 15000 + i);
                }
                for (int i = 0; i < _reward.DropMagicCnt; i++)
                {
                    _getMagic(_reward.DropMagicId(i), 25000 + i);
                }
                for (int i = 0; i < _reward.DropItemCnt; i++)
                {
                    _getItem(_reward.DropItemId(i), _reward.DropItemNum(i));
                }

                for (int i = 0; i < _reward.FirstCnt; i++)
                {
                    _getReward(0, i);
                }
                for (int i = 0; i < _reward.ExtraCnt; i++)
                {
                    _getReward(1, i);
                }
                for (int i = 0; i < _reward.EventCnt; i++)
                {
                    _getReward(2, i);
                }
            }
        }

        /// <summary>
        /// The call order sets the layering: icon drawing begins before either layer and ends after
        /// both, the fade is drawn over the screen, and the tutorial is drawn last on top.
        /// </summary>
        public void Draw()
        {
            // ユーザーアイコンの描画開始
            g.mdIconDrawBegin();

            // _returnTitle sets GoHomeWait before it releases the background. This check stops the
            // next frame from building a new background on the way to the title.
            if (g._backGround == null && !g.GoHomeWait)
            {
                g._backGround = new CBackGround();
                g._backGround.MakeNormal(CBackGround.BG_BTL_RESULT);
            }

            if (g._backGround != null)
            {
                g._backGround.Draw(0);
            }

            // Both layers run in every frame. The high-layer switch comes second, so dialogs and
            // friend rows cover what the low layer drew.
            switch (this._dispMode)
            {
                case EDispMode.Reward:
                    _drawRewardLow();
                    break;
                case EDispMode.Friend:
                    _drawFriendLow();
                    break;
            }

            switch (this._dispMode)
            {
                case EDispMode.Reward:
                    _drawRewardHigh();
                    break;
                case EDispMode.Friend:
                    _drawFriendHigh();
                    break;
            }

            // ユーザーアイコンの描画終了
            g.mdIconDrawEnd();

            g.mFadeCtrl.Draw(false);

            // Real frame time becomes whole ticks at Renvitor.Def.FPS, so the tick count does not
            // depend on the render rate. For example, at 30 FPS a frame of 0.05 s adds one tick
            // and carries about 0.0167 s over to the next frame.
            _deltaTime += Time.deltaTime;
            while (_deltaTime > 1f / Renvitor.Def.FPS)
            {
                _deltaTime -= 1f / Renvitor.Def.FPS;
                _drawCnt++;
            }

            CMenuTutorial.Draw();
        }

        /// <summary>
        /// Draws the result window and its title header, the coin and exp rows, then the drop
        /// window and its list. The drop header is drawn after the list so it sits on top. Headers
        /// are centred on their window. For example, a window 600 wide with a header 200 wide puts
        /// the header 200 in from the window's left edge.
        /// </summary>
        private void _drawRewardLow()
        {
            GameLib w = g.gameLibWork;
            int x = CLayoutSetting.BattleResult.WinResultX;
            int y = CLayoutSetting.BattleResult.WinResultY;
            int win_w = CLayoutSetting.BattleResult.WinResultW;
            int win_h = CLayoutSetting.BattleResult.WinResultH;
            MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Light);

            g.mdWindowDraw(x, y, win_w, win_h, ref parts, -1);

            int head_w = g.get_ptn_width(w, (int)EMenuSprite.INDEX_MENU_HEADER_COMMON);
            int head_h = g.get_ptn_height(w, (int)EMenuSprite.INDEX_MENU_HEADER_COMMON);
            int head_x = x + (win_w - head_w) / 2;
            int head_y = y - KEY_DIR_4;

            g.mdSpriteDraw((int)EMenuSprite.INDEX_MENU_HEADER_COMMON, head_x, head_y);
            g.mdStringSize(KEY_DIR_12);
            g.mdStringColor(COLOR_WHITE);
            g.mdStringDraw(Msg.MSG.BATTLE_RESULT_TITLE, head_x + head_w / 2, head_y + head_h / 2, 1);

            int ix = x + CLayoutSetting.BattleResult.ItemExpX;
            int iy = y + CLayoutSetting.BattleResult.ItemExpY + CLayoutSetting.BattleResult.LineOffsetH;
            int iw = CLayoutSetting.BattleResult.NumExpX - CLayoutSetting.BattleResult.ItemExpX;
            // アイテム下の線
            g.fillRectRGB(ix - KEY_DIR_4, iy, iw + KEY_DIR_20, 2, COLOR_MENU_LINE);
            // The second divider goes under the coin row, with the same x and width as the exp
            // divider above it.
            iy = y + CLayoutSetting.BattleResult.ItemCoinY + CLayoutSetting.BattleResult.LineOffsetH;
            g.fillRectRGB(ix - KEY_DIR_4, iy, iw + KEY_DIR_20, 2, COLOR_MENU_LINE);
            g.mdStringSize(KEY_DIR_20);
            g.mdStringColor(COLOR_TEXT_FG);
            g.mdStringDraw(Msg.MSG.BATTLE_RESULT_GET_HEAD, x + CLayoutSetting.BattleResult.ItemCoinX, y + CLayoutSetting.BattleResult.ItemCoinY, 8);
            g.mdStringDraw(Msg.MSG.BATTLE_RESULT_GET_HEAD, x + CLayoutSetting.BattleResult.ItemExpX, y + CLayoutSetting.BattleResult.ItemExpY, 8);
            g.mdSpriteDraw((int)EMenuSprite.INDEX_MENU_HEADER_ZENI, x + CLayoutSetting.BattleResult.ItemCoinX + 70, y + CLayoutSetting.BattleResult.ItemCoinY);
            g.mdSpriteDraw((int)EMenuSprite.INDEX_MENU_HEADER_EXP, x + CLayoutSetting.BattleResult.ItemExpX + 70, y + CLayoutSetting.BattleResult.ItemExpY);
            g.mdNumSize(KEY_DIR_20);
            g.mdNumDraw(_dispCoin, x + CLayoutSetting.BattleResult.NumCoinX, y + CLayoutSetting.BattleResult.NumCoinY, 9, 1, COLOR_WHITE);
            g.mdNumDraw(_dispExp, x + CLayoutSetting.BattleResult.NumExpX, y + CLayoutSetting.BattleResult.NumExpY, 9, 1, COLOR_WHITE);

            int ix2 = CLayoutSetting.BattleResult.WinDropX;
            int iy2 = CLayoutSetting.BattleResult.WinDropY;
            int iw2 = CLayoutSetting.BattleResult.WinDropW;
            int ih2 = CLayoutSetting.BattleResult.WinDropH;
            MdWinDrawParts parts2 = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Light);
            g.mdWindowDraw(ix2, iy2, iw2, ih2, ref parts2, -1);

            // The list draws before the drop window's header so the header stays visible over it.
            _rewardList.Draw();

            int head2_w = g.get_ptn_width(w, (int)EMenuSprite.INDEX_MENU_HEADER_COMMON);
            int head2_h = g.get_ptn_height(w, (int)EMenuSprite.INDEX_MENU_HEADER_COMMON);
            int head2_x = ix2 + (iw2 - head2_w) / 2;
            int head2_y = iy2 - KEY_DIR_4;
            g.mdSpriteDraw((int)EMenuSprite.INDEX_MENU_HEADER_COMMON, head2_x, head2_y);

            g.mdStringSize(KEY_DIR_12);
            g.mdStringColor(COLOR_WHITE);
            g.mdStringDraw(_title, head2_x + head2_w / 2, head2_y + head2_h / 2, 1);
        }

        /// <summary>
        /// リワード報酬描画
        /// </summary>
        private void _drawRewardHigh()
        {
            // Phases 5–6 show first rewards, 7–8 extra rewards and 9–10 event rewards, each only
            // if that group has entries. Any other phase resets m_iWinCount, so the next dialog
            // plays its opening animation from the start.
            switch (_phase)
            {
                case 5:
                case 6:
                    if (0 < _reward.FirstCnt)
                    {
                        drawDialog("初回報酬", 0, _firstCnt);
                    }
                    break;
                case 7:
                case 8:
                    if (0 < _reward.ExtraCnt)
                    {
                        drawDialog("追加報酬", 1, _extraCnt);
                    }
                    break;
                case 9:
                case 10:
                    if (0 < _reward.EventCnt)
                    {
                        drawDialog("イベント報酬", 2, _eventCnt);
                    }
                    break;
                default:
                    this.m_iWinCount = 0;
                    break;
            }
        }

        /// <summary>
        /// Draws the drop at aIdx in three steps: pick a sprite or code in idx, advance the
        /// animation to get a scale in iScaler, then draw. The idx codes are: 0 for a table icon,
        /// -1 for a dummy icon, -2 for an event gacha point image, -3 for nothing, and other values
        /// for a sprite or an item icon.
        /// </summary>
        private void _drawRewardList(int aIdx, int aX, int aY, bool aIsSelect)
        {
            int x = aX;
            int y = aY;
            if (_dropList[aIdx].IsDisp)
            {
                int idx = 0;
                int magia = 0;
                int id = _dropList[aIdx].id;
                int num = _dropList[aIdx].id;
                int iType = _dropList[aIdx].iType;

                bool isHide = _dropList[aIdx].isHideBox;
                EDropKind kind = EDropKind.Drop;
                SIconCtrl.EType type = SIconCtrl.EType.Chr;
                string name = null;
                int iScaler = 100;

                // An open entry chooses its image from its type. A closed entry shows nothing when
                // hidden, otherwise a rank box.
                if (_dropList[aIdx].IsOpen)
                {
                    switch (_dropList[aIdx].type)
                    {
                        case EDropType.MagicStone: { idx = (int)EMenuSprite.INDEX_MENU_HEADER_PIRIKA; name = "× " + num; magia = 4; break; }
                        case EDropType.Ether: { idx = (int)EMenuSprite.INDEX_MENU_HEADER_ETHER; name = "× " + num; magia = 5; break; }
                        case EDropType.GirlGacyaTicket: { idx = (int)EMenuSprite.INDEX_MENU_HEADER_GACYA_GIRL; name = "× " + num; magia = 6; break; }
                        case EDropType.MagicGacyaTicket: { idx = (int)EMenuSprite.INDEX_MENU_HEADER_GACYA_MAGIC; name = "× " + num; magia = 7; break; }
                        case EDropType.FreeGacyaPoint: { idx = (int)EMenuSprite.INDEX_MENU_HEADER_GACYA_FREE; name = "× " + num; magia = 8; break; }
                        case EDropType.EventPoint: { idx = (int)EMenuSprite.INDEX_MENU_HEADER_GACYA_EV_POINT; name = "× " + num; magia = 3; break; }
                        case EDropType.DreamBook: { idx = (int)EMenuSprite.INDEX_MENU_HEADER_MAGIC_BOOK; name = "× " + num; magia = 9; break; }
                        // iType chooses which m_aEvGPt slot is drawn later under case -2.
                        case EDropType.EvGacyaPoint: { idx = -2; name = "× " + num; break; }
                        // Because -10 falls to the default case and magia is above zero, Live2D is
                        // drawn as item icon 11 with a fixed count of one.
                        case EDropType.Live2D: { idx = -10; magia = 11; name = "× 1"; break; }
                        // Girl, magic and item leave idx at 0 so the table icon is drawn. An id
                        // that IsAccess rejects leaves name null, and the check below then
                        // switches to the dummy icon.
                        case EDropType.MagicGirl: { type = SIconCtrl.EType.Chr; if (PARAM_MAGICGIRL.IsAccess(id)) { name = PARAM_MAGICGIRL[id].name; } break; }
                        case EDropType.Magic: { type = SIconCtrl.EType.Magic; if (PARAM_ACTION.IsAccess(id)) { name = PARAM_ACTION[id].name; } break; }
                        case EDropType.Item: { type = SIconCtrl.EType.Item; if (PARAM_ITEM.IsAccess(id)) { name = "× " + iType; } break; }
                    }

                    if (name == null)
                    {
                        idx = -1;
                    }
                }
                else if (isHide)
                {
                    idx = -3;
                }
                else
                {
                    idx = (int)EMenuSprite.INDEX_MENU_HEADER_BOX_BRONZE + (int)_dropList[aIdx].rank;
                }
                // Entries at or after DropListItemNum1P are forced open, with no animation, on
                // every draw. Only the entries before that index play the open animation.
                if(aIdx >= CLayoutSetting.BattleResult.DropListItemNum1P)
                {
                    _dropList[aIdx].IsOpen = true;
                    _dropList[aIdx].animeCnt = 0;
                    iScaler = 100;
                }

                // Shrink stage. The first draw after Open raises the count from 1 to 2. The scale
                // is 100 − sin(count/24 × 90°) × 100. For example, count 6 gives sin 22.5° ≈
                // 0.383, so the scale is about 62.
                if (!_dropList[aIdx].IsOpen)
                {
                    if (0 < _dropList[aIdx].animeCnt)
                    {
                        _dropList[aIdx].animeCnt++;
                        // At the end of the shrink the entry becomes open and the count restarts
                        // at 1 for the pop stage. The scale of 0 skips drawing for this one frame,
                        // and the open sound plays.
                        if (KEY_DIR_12 <= _dropList[aIdx].animeCnt)
                        {
                            _dropList[aIdx].animeCnt = 1;
                            _dropList[aIdx].IsOpen = true;
                            iScaler = 0;

                            SoundEffect(322);
                        }
                        else
                        {
                            float ang = _dropList[aIdx].animeCnt / 24.0f;
                            iScaler = 100 - (int)(System.Math.Sin(ang * 90.0 * Math.PI / 180.0) * 100);
                        }
                    }
                }
                else if (0 < _dropList[aIdx].animeCnt)
                {
                    _dropList[aIdx].animeCnt++;
                    if (KEY_DIR_SHARP <= _dropList[aIdx].animeCnt)
                    {
                        _dropList[aIdx].animeCnt = 0;
                        iScaler = 100;
                    }
                    else
                    {
                        float ang = _dropList[aIdx].animeCnt / 48.0f;
                        iScaler = (int)(System.Math.Sin(ang * 180.0 * Math.PI / 180.0) * 140);
                        if (KEY_DIR_12 < _dropList[aIdx].animeCnt && iScaler <= 100)
                        {
                            _dropList[aIdx].animeCnt = 0;
                            iScaler = 100;
                        }
                    }
                }

                // A scale of 0 or less draws nothing. Otherwise the position moves by half the
                // size change of a 96-pixel box so the image scales about its centre. For example,
                // scale 50 gives w = 48 − 96 = −48, which moves x and y by +24.
                if (0 < iScaler)
                {
                    if (iScaler != 100)
                    {
                        int w = 96 * iScaler / 100;
                        w -= 96;
                        x -= w / 2;
                        y -= w / 2;
                    }

                    switch (idx)
                    {
                        case 0:
                            // Icons are drawn at 86% of the scale, for example size 86 at scale
                            // 100.
                            g.mdIconFullDraw(type, id, x, y, _dropList[aIdx].rare, _dropList[aIdx].attr, iScaler * 86 / 100);
                            break;
                        case -1:
                            g.mdIconFullDrawDummy(type, x, y, iScaler * 86 / 100);
                            break;
                        case -2:
                            // Only an iType inside the slot range is drawn, and the image in that
                            // slot must already exist from InitEvGPt.
                            if (0 <= iType && iType < CGameSetting.EvGacyaPointMax)
                            {
                                m_aEvGPt[iType].DrawWebImage(x, y, iScaler * 82 / 100, iScaler * 82 / 100);
                            }
                            break;
                        case -3:
                            break;
                        default:
                            if (magia > 0)
                            {
                                g.mdIconFullDraw(SIconCtrl.EType.Item, magia, x, y, RareType.N, MagickAttr.Nothing, iScaler * 86 / 100);
                            }
                            else
                            {
                                g.mdSpriteDraw(idx, x, y, iScaler, iScaler);
                            }
                            break;
                    }

                    // kind stays Drop while an entry is closed or animating, so badges appear only
                    // after the entry has settled. Badges use the unshifted aX and aY, so they do
                    // not move with the scaling.
                    if (_dropList[aIdx].IsOpen && _dropList[aIdx].animeCnt == 0)
                    {
                        kind = _dropList[aIdx].kind;
                    }

                    if (kind == EDropKind.First)
                    {
                        int kx = CLayoutSetting.BattleResult.DropListFirstOffsetX;
                        int ky = CLayoutSetting.BattleResult.DropListFirstOffsetY;
                        g.mdSpriteDrawColor((int)EMenuSprite.INDEX_MENU_HEADER_FIRST,
                                            aX + kx, aY + ky, COLOR_WHITE, 100, 100, 100);
                    }
                    else if (kind == EDropKind.Event)
                    {
                        int kx = CLayoutSetting.BattleResult.DropListEventOffsetX;
                        int ky = CLayoutSetting.BattleResult.DropListEventOffsetY;
                        g.mdSpriteDrawColor((int)EMenuSprite.INDEX_MENU_HEADER_EVENT,
                                            aX + kx, aY + ky, COLOR_WHITE, 100, 100, 100);
                    }

                    // The label appears under the 96-pixel box only when no animation is running.
                    // A closed entry has no name and gets no label.
                    if (_dropList[aIdx].animeCnt == 0 && !string.IsNullOrEmpty(name))
                    {
                        g.mdStringSize(KEY_DIR_4);
                        g.mdStringColor(COLOR_TEXT_FG);
                        g.mdStringDraw(name, x + KEY_DIR_SHARP, y + 96 + KEY_DIR_0, 1);
                    }
                }
            }
        }

        /// <summary>
        /// フレンドリクエスト補足描画
        /// </summary>
        private void _drawFriendLow()
        {
        }

        /// <summary>
        /// フレンド受付依頼描画
        /// </summary>
        private void _drawFriendHigh()
        {
            // Rows are 128 pixels apart starting at y 140, so row 2 is drawn at y 396. Each row
            // sets its tap in _drawFriend before the taps are drawn below in the same frame.
            g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_FRIEND_REQUEST);

            for (int i = 0; i < _friendCnt; i++)
            {
                _drawFriend(i, 173, 140 + (i * 128));
            }

            g.mdTapDraw(ref _friend_tap);
            g.mdTapDraw(ref _exit_tap);
        }

        /// <summary>
        /// Draws one friend row and sets its button. A row whose magicGirl id fails IsAccess is
        /// skipped completely, including the tap Set, so its tap keeps whatever values it had
        /// before.
        /// </summary>
        private void _drawFriend(int aIndex, int aX, int aY)
        {
            int tx = aX + 624;
            int ty = aY + KEY_DIR_20;
            int num = KEY_DIR_10 + aIndex;
            WorkFriend wf = _friend[aIndex];
            int mgId = wf.magicGirl;
            if (PARAM_MAGICGIRL.IsAccess(mgId))
            {
                g.mdSpriteDraw((int)EMenuSprite.INDEX_MENU_FRIEND_LIST, aX, aY);
                g.mdSpriteDraw((int)EMenuSprite.INDEX_MENU_FRIEND_LIST_SMIRK, aX + 110, aY + 74);
                g.mdIconFullDraw(gameSystem.SIconCtrl.EType.Chr, mgId, aX + KEY_DIR_SHARP, aY + KEY_DIR_4, PARAM_MAGICGIRL[mgId].rare, PARAM_MAGICGIRL[mgId].attr, 72);
                g.mdStringSize(KEY_DIR_8);
                g.mdStringColor(COLOR_TEXT_FG);
                g.mdStringDraw(wf.name, aX + 168, aY + KEY_DIR_4);
                g.mdStringSize(KEY_DIR_6);
                g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL_DOT, aX + 168 + 240, aY + KEY_DIR_4);
                g.mdRightNumDraw(wf.level, aX + 168 + 300, aY + KEY_DIR_4, KEY_DIR_6);
                g.mdStringSize(KEY_DIR_6);
                g.mdStringColor(COLOR_TEXT_FG);
                g.mdStringDraw(wf.sMessage, aX + 168, aY + KEY_DIR_SHARP);
                int tapIdx = 1 + aIndex;
                // The labels are "registered", "request sent", "request received" and "apply".
                // Only the last case passes tapIdx (1 + aIndex) and the WAKU frame sprite. The
                // three status cases pass 0 and the NORMAL frame.
                if (wf.isFriend)
                {
                    _friend_tap[aIndex].Set(tx, ty, num, 0, (int)EMenuSprite.INDEX_MENU_BTN_WAKU_NORMAL, "登録済み", KEY_DIR_8, -1, -1);
                }
                else if (wf.request == EFriendReq.To)
                {
                    _friend_tap[aIndex].Set(tx, ty, num, 0, (int)EMenuSprite.INDEX_MENU_BTN_WAKU_NORMAL, "申請中", KEY_DIR_8, -1, -1);
                }
                else if (wf.request == EFriendReq.From)
                {
                    _friend_tap[aIndex].Set(tx, ty, num, 0, (int)EMenuSprite.INDEX_MENU_BTN_WAKU_NORMAL, "申請あり", KEY_DIR_8, -1, -1);
                }
                else
                {
                    _friend_tap[aIndex].Set(tx, ty, num, tapIdx, (int)EMenuSprite.INDEX_MENU_BTN_WAKU, "申請", KEY_DIR_8, -1, COLOR_TEXT_FG);
                }
            }
        }

        /// <summary>
        /// Draws the dialog contents once _alpha is 100: a title, then reward aIndex from group
        /// aMode (0 first, 1 extra, 2 event) as an icon or sprite with a name and a count. With
        /// scaler at 100, the icon size s is 86.
        /// </summary>
        private void drawDialog(int aX, int aY, string aMsg, int aMode, int aIndex)
        {
            int sw = 452;
            int sh = 380;
            int cx = aX + sw / 2;
            int cy = aY + sh / 2;
            if (_alpha == 100)
            {
                g.mdStringSize(KEY_DIR_24);
                g.mdStringColor(COLOR_TEXT_FG);
                g.mdStringDraw(aMsg, cx, aY + KEY_DIR_30, 1);

                int ox = cx - KEY_DIR_SHARP;
                int oy = cy - KEY_DIR_SHARP - KEY_DIR_8;
                int color = COLOR_WHITE;
                int scaler = 100;
                int s = 86 * scaler / 100;

                EWorkReward rwType = EWorkReward.Nil;
                int rwID = 0;
                int rwInc = -1;
                // An aMode outside 0–2 leaves rwType as Nil, so no branch below draws anything
                // apart from the title.
                switch (aMode)
                {
                    case 0: rwType = _reward.FirstGet(aIndex, out rwID, out rwInc); break;
                    case 1: rwType = _reward.ExtraGet(aIndex, out rwID, out rwInc); break;
                    case 2: rwType = _reward.EventGet(aIndex, out rwID, out rwInc); break;
                }

                int idx = 0;
                string name = null;
                switch (rwType)
                {
                    case EWorkReward.MagicStone: idx = (int)EMenuSprite.INDEX_MENU_HEADER_PIRIKA; name = Msg.MSG.BATTLE_RESULT_STONE; break;
                    case EWorkReward.Ether: idx = (int)EMenuSprite.INDEX_MENU_HEADER_ETHER; name = Msg.MSG.BATTLE_RESULT_ETHER; break;
                    case EWorkReward.GirlGacyaTicket: idx = (int)EMenuSprite.INDEX_MENU_HEADER_GACYA_GIRL; name = Msg.MSG.BATTLE_RESULT_GIRL_GACYA; break;
                    case EWorkReward.MagicGacyaTicket: idx = (int)EMenuSprite.INDEX_MENU_HEADER_GACYA_MAGIC; name = Msg.MSG.BATTLE_RESULT_MAGIC_GACYA; break;
                    case EWorkReward.FreeGacyaPoint: idx = (int)EMenuSprite.INDEX_MENU_HEADER_GACYA_FREE; name = Msg.MSG.BATTLE_RESULT_FREE_GACYA; break;
                    case EWorkReward.EventPoint: idx = (int)EMenuSprite.INDEX_MENU_HEADER_GACYA_EV_POINT; name = Msg.MSG.BATTLE_RESULT_EVENT_POINT; break;
                    case EWorkReward.DreamBook: idx = (int)EMenuSprite.INDEX_MENU_HEADER_MAGIC_BOOK; name = Msg.MSG.BATTLE_RESULT_DREAM_BOOK; break;
                    // idx stays 0 here, so this type is drawn by the name branch further down.
                    // That happens only when rwInc is a valid slot, and that slot's image must
                    // already exist.
                    case EWorkReward.EvGacyaPoint: idx = 0;
                        if (0 <= rwInc && rwInc < CGameSetting.EvGacyaPointMax)
                        {
                            name = CGameSetting.EvGachaPointName[rwInc];
                            m_aEvGPt[rwInc].DrawWebImage(ox, oy, 82, 82);
                        }
                        break;
                    case EWorkReward.MagicGirl:
                        if (PARAM_MAGICGIRL.IsAccess(rwID))
                        {
                            g.mdIconFullDraw(SIconCtrl.EType.Chr, rwID, ox, oy, PARAM_MAGICGIRL[rwID].rare, PARAM_MAGICGIRL[rwID].attr, s, color);
                            name = Msg.MSG.BATTLE_RESULT_MAGIC_GIRL + "「" + PARAM_MAGICGIRL[rwID].name + "」";
                        }
                        else
                        {
                            g.mdIconFullDrawDummy(SIconCtrl.EType.Chr, ox, oy, s, color);
                            name = Msg.MSG.BATTLE_RESULT_MAGIC_GIRL + "「" + Msg.MSG.DUMMY_STRING_4 + "」";
                        }
                        break;
                    case EWorkReward.Magic:
                        if (PARAM_ACTION.IsAccess(rwID))
                        {
                            g.mdIconFullDraw(SIconCtrl.EType.Magic, rwID, ox, oy, PARAM_ACTION[rwID].rare, PARAM_ACTION[rwID].attr, s, color);
                            // Actions in the EsMagick or PesMagick category use the super-magic
                            // label. All others use the normal magic label.
                            if (PARAM_ACTION[rwID].cat == ActionCategory.EsMagick || PARAM_ACTION[rwID].cat == ActionCategory.PesMagick)
                            {
                                name = Msg.MSG.BATTLE_RESULT_SUPER_MAGIC + "「" + PARAM_ACTION[rwID].name + "」";
                            }
                            else
                            {
                                name = Msg.MSG.BATTLE_RESULT_MAGIC + "「" + PARAM_ACTION[rwID].name + "」";
                            }
                        }
                        else
                        {
                            g.mdIconFullDrawDummy(SIconCtrl.EType.Magic, ox, oy, s, color);
                            name = Msg.MSG.BATTLE_RESULT_MAGIC + "「" + Msg.MSG.DUMMY_STRING_4 + "」";
                        }
                        break;
                    case EWorkReward.Item:
                        if (PARAM_ITEM.IsAccess(rwID))
                        {
                            g.mdIconFullDraw(SIconCtrl.EType.Item, rwID, ox, oy, PARAM_ITEM[rwID].rare, PARAM_ITEM[rwID].attr, s, color);
                            name = PARAM_ITEM[rwID].name;
                        }
                        else
                        {
                            g.mdIconFullDrawDummy(SIconCtrl.EType.Item, ox, oy, s, color);
                            name = Msg.MSG.DUMMY_STRING_4;
                        }
                        break;
                }
                // A currency-style reward has a positive sprite index: the sprite is drawn here
                // with its name above it and rwID after "× " below it. For the icon types the icon
                // was already drawn in the switch, so only text remains to draw.
                if (0 < idx)
                {
                    g.mdSpriteDrawColor(idx, ox, oy, color, scaler, scaler, scaler);
                    g.mdStringSize(KEY_DIR_12);
                    g.mdStringColor(COLOR_TEXT_FG);
                    g.mdStringDraw(name, cx, oy - KEY_DIR_4, 1);
                    g.mdStringDraw("× " + rwID, cx, oy + 96 + KEY_DIR_4, 1);
                }
                else if (name != null)
                {
                    g.mdStringSize(KEY_DIR_12);
                    g.mdStringColor(COLOR_TEXT_FG);
                    // Event gacha points and items show a name above and a count below. Event
                    // points use rwID as the count and items use rwInc. Girls and magic show only
                    // their name, below the icon.
                    if (rwType == EWorkReward.EvGacyaPoint)
                    {
                        g.mdStringDraw(name, cx, oy - KEY_DIR_4, 1);
                        g.mdStringDraw("× " + rwID, cx, oy + 96 + KEY_DIR_4, 1);
                    }
                    else if (rwType == EWorkReward.Item)
                    {
                        g.mdStringDraw(name, cx, oy - KEY_DIR_4, 1);
                        g.mdStringDraw("× " + rwInc, cx, oy + 96 + KEY_DIR_4, 1);
                    }
                    else
                    {
                        g.mdStringDraw(name, cx, oy + 96 + KEY_DIR_4, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Places the two buttons in _get_tap, at (350 or 576, 380), inside a fixed 452×380 dialog
        /// at (342, 96), then draws the frame. DialogDraw advances m_iWinCount through ref. The
        /// contents appear only on frames where the count equals DZ_WIN_ANIM_TIME, after the
        /// opening animation.
        /// </summary>
        private void drawDialog(string aMsg, int aMode, int aIndex)
        {
            int sx = 342;
            int sy = 96;
            _get_tap[0].x = sx + KEY_DIR_8;
            _get_tap[0].y = sy + 284;
            _get_tap[1].x = sx + 234;
            _get_tap[1].y = sy + 284;
            CMenuBase.DialogDraw(sx, sy, 452, 380, ref _get_tap, true, ref this.m_iWinCount);
            if(this.m_iWinCount == CMenuBase.DZ_WIN_ANIM_TIME)
            {
                drawDialog(sx, sy, aMsg, aMode, aIndex);
            }
        }

        public void SoundEffect(int aSeNo)
        {
            // Sends the effect number to the sound driver. _drawRewardList uses it when a box
            // finishes its shrink.
            Velroren.SndDrv.se_req_num(aSeNo);
        }

        /// <summary>
        /// 戦闘後画面からメニューに戻る
        /// </summary>
        private void _returnMenu()
        {
            // Sets the tutorial-end flag before Break(), then clears the battle-return state held
            // by g.
            IsTutoEnd = true;
            Break();

            g._mdMenuBtlRetClear();
        }

        /// <summary>
        /// タイトルに戻る
        /// </summary>
        private static void _returnTitle()
        {
            // GoHomeWait is set before the background is released, so Draw does not rebuild it.
            // The background is then nulled so Draw skips drawing it.
            g.GoHomeWait = true;
            if (g._backGround != null)
            {
                g._backGround.Release();
                g._backGround = null;
            }

            g.mdReturnTitle();
        }
    }
}
