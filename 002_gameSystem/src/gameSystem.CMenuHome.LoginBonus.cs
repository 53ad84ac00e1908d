/*
 * Draws the home menu's login bonus calendar, either monthly or special, with one icon per
 * calendar day, check stamps on claimed days, an animated stamp for today and a popup naming
 * today's reward, plus a banner that slides in and out by step. The same class also runs the
 * battle resume prompt and the present box and memorys record screens. Each flow follows a Begin,
 * Run, Draw, End pattern in which Run returns a status and Draw reads fields that Run sets. State
 * passes between methods through shared fields such as _loginBonusStep, m_iWinCount, _drawMode,
 * _workQuest and _rewardList. The trailing CMenuWorld part only declares fields and order
 * comparers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
    private partial class CMenuHome : CMenuBase
    {
        /// <summary>
        /// One rewarded calendar day. _drawLoginBonusCheck decrements waitCnt and increments
        /// dispCnt on the same instance, so each entry carries its own stamp animation state from
        /// one draw to the next.
        /// </summary>
        private class LoginBonusDisp
        {
            public PresentType type;
            public int id;
            public int number;
            public bool isReceive;
            public bool isToday;
            public int days;
            public int waitCnt;
            public int dispCnt;

            /// <summary>
            /// aIsReceive is decoded as 1 for a day claimed earlier and 2 for today's claim. Any
            /// other value means unclaimed, and isReceive and isToday can never both be true. Only
            /// today's entry gets a start delay: aWaitTime is in milliseconds and is turned into
            /// frames, so 500 ms at 30 FPS gives 500 / 33.33 = 15 frames, with the fraction
            /// truncated.
            /// </summary>
            public LoginBonusDisp(int aType, int aId, int aNumber, int aIsReceive, int aDays, float aWaitTime = 0)
            {
                type = (PresentType)aType;
                id = aId;
                number = aNumber;
                isReceive = (aIsReceive == 1);
                isToday = (aIsReceive == 2);
                days = aDays;
                if (isToday)
                {
                    waitCnt = (int)(aWaitTime / (1000.0f / Renvitor.Def.FPS));
                    dispCnt = 0;
                }
                else
                {
                    waitCnt = 0;
                    dispCnt = 0;
                }
            }
        }

        /// <summary>
        /// Selects both the display array used by LoginBonusDraw and the title that
        /// _drawLoginBonusTitle draws.
        /// </summary>
        private enum ELoginBonus
        {
            Monthly,
            Special,
        }

        /// <summary>
        /// Draws the calendar window for the selected bonus type, then the reward popup on steps 2
        /// and 6, then the banner. When no array is set, only the popup and the banner can appear.
        /// </summary>
        private void LoginBonusDraw()
        {
            g.mdFadeDraw();
            LoginBonusDisp[] lb = null;
            switch (_loginBonusType)
            {
                case ELoginBonus.Monthly:
                    lb = _loginMonthlyDisp;
                    break;
                case ELoginBonus.Special:
                    lb = _loginSpecialDisp;
                    break;
            }
            // tCnt is the next 1-based calendar slot. Each entry is drawn at slot tCnt, not at its
            // own days value, so entries land on the right day only when days rise strictly. Slots
            // skipped between entries are filled by the while loops with placeholder sprite 192
            // and the day number.
            int tCnt = 1;
            int tTodayNo = -1;
            if (lb != null)
            {
                int tX, tY;
                // The layout is chosen by the last entry's day. Past day 10 the window, grid and
                // icon size come from CLayoutSetting through _calcLoginBonus31IconPos; otherwise a
                // fixed 5-column grid is used. The array needs at least one entry here, because
                // its last element is read.
                if (lb[lb.Length - 1].days > 10)
                {
                    int tWinBaseX = CLayoutSetting.LoginBonus.WinBaseX;
                    // The y position includes _loginBonusMove.Pos so the window can slide. Today's
                    // stamp is drawn only when this equals the base y, that is, when Pos is 0.
                    int tWinBaseY = CLayoutSetting.LoginBonus.WinBaseY + _loginBonusMove.Pos;
                    MdWinDrawParts tWinParts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Light);
                    g.mdWindowDraw(tWinBaseX, tWinBaseY,
                        CLayoutSetting.LoginBonus.WinBaseW, CLayoutSetting.LoginBonus.WinBaseH, ref tWinParts, -1);
                    _drawLoginBonusTitle(tWinBaseX + 88, tWinBaseY - KEY_DIR_MAX, true);

                    g.mdStringSize(KEY_DIR_4);
                    g.mdStringColor(-13172736);
                    for (int i = 0; i < lb.Length; i++)
                    {
                        while (tCnt < lb[i].days)
                        {
                            _calcLoginBonus31IconPos(tCnt, tWinBaseX, tWinBaseY, out tX, out tY);
                            tCnt++;
                            // The placeholder is scaled as a percentage of IconSize / 80, so an
                            // IconSize of 80 draws at 100 percent.
                            int tIconSize = (CLayoutSetting.LoginBonus.IconSize * 100 / 80);
                            g.mdSpriteDraw(192, tX, tY, tIconSize, tIconSize, 0);
                            g.mdStringDraw(string.Format("{0}", tCnt - 1), tX + 2, tY + 2, 0);
                        }

                        _calcLoginBonus31IconPos(tCnt, tWinBaseX, tWinBaseY, out tX, out tY);
                        tCnt++;
                        _drawLoginBonusIcon(tX, tY, CLayoutSetting.LoginBonus.IconSize, lb[i]);
                        // Passes tCnt - 1 because tCnt has already been moved past the slot just
                        // drawn.
                        g.mdDrawLoginDay(tCnt - 1, tX - KEY_DIR_12, tY - 4);
                        // Days claimed earlier get a still check here. Today's stamp is drawn
                        // after the loop so that it appears above all the icons.
                        if (lb[i].isReceive && (!lb[i].isToday))
                        {
                            _drawLoginBonusCheck(tX, tY, CLayoutSetting.LoginBonus.IconSize, lb[i]);
                        }
                        if (lb[i].isToday)
                        {
                            tTodayNo = i;
                        }
                    }
                    // No stamp is drawn and no countdown happens while the window is still moving,
                    // so the delay and pop of the stamp start only once it has settled.
                    if (tTodayNo >= 0)
                    {
                        if (tWinBaseY == CLayoutSetting.LoginBonus.WinBaseY)
                        {
                            // Positions the stamp by the entry's own days value, which matches the
                            // slot used in the loop when days rise strictly.
                            _calcLoginBonus31IconPos(lb[tTodayNo].days, tWinBaseX, tWinBaseY, out tX, out tY);
                            _drawLoginBonusCheck(tX, tY, CLayoutSetting.LoginBonus.IconSize, lb[tTodayNo]);
                        }
                    }
                }
                else
                {
                    // Fixed layout: a 704 x 448 window. For day 7, the column is (7 - 1) % 5 = 1
                    // and the row is (7 - 1) / 5 = 1, so the icon sits at x = 216 + KEY_DIR_24 +
                    // 128 and, with Pos 0, at y = 96 + 176 + 128 = 400.
                    int tWinBaseX = 216;
                    int tWinBaseY = 96 + _loginBonusMove.Pos;
                    MdWinDrawParts tWinParts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Light);
                    g.mdWindowDraw(tWinBaseX, tWinBaseY, 704, 448, ref tWinParts, -1);
                    _drawLoginBonusTitle(tWinBaseX + 88, tWinBaseY, false);

                    g.mdStringSize(KEY_DIR_12);
                    g.mdStringColor(-13172736);
                    for (int i = 0; i < lb.Length; i++)
                    {
                        while (tCnt < lb[i].days)
                        {
                            tX = tWinBaseX + KEY_DIR_24 + ((tCnt - 1) % 5) * 128;
                            tY = tWinBaseY + 176 + ((tCnt - 1) / 5) * 128;
                            tCnt++;
                            // Placeholders here draw at 140 percent, which equals the 112 icon
                            // size scaled by 100 / 80 in _drawLoginBonusIcon.
                            g.mdSpriteDraw(192, tX, tY, 140, 140, 0);
                            g.mdStringDraw(string.Format("{0}", tCnt - 1), tX + 6, tY + 6, 0);
                        }

                        tX = tWinBaseX + KEY_DIR_24 + ((tCnt - 1) % 5) * 128;
                        tY = tWinBaseY + 176 + ((tCnt - 1) / 5) * 128;
                        tCnt++;
                        _drawLoginBonusIcon(tX, tY, 112, lb[i]);
                        g.mdDrawLoginDay(tCnt - 1, tX - 4, tY);
                        if (lb[i].isReceive && (!lb[i].isToday))
                        {
                            _drawLoginBonusCheck(tX, tY, 112, lb[i]);
                        }
                        if (lb[i].isToday)
                        {
                            tTodayNo = i;
                        }
                    }
                    if (tTodayNo >= 0)
                    {
                        if (tWinBaseY == 96)
                        {
                            tX = tWinBaseX + KEY_DIR_24 + ((lb[tTodayNo].days - 1) % 5) * 128;
                            tY = tWinBaseY + 176 + ((lb[tTodayNo].days - 1) / 5) * 128;
                            _drawLoginBonusCheck(tX, tY, 112, lb[tTodayNo]);
                        }
                    }
                }
            }
            // Steps 2 and 6 show the reward popup. DialogDraw advances m_iWinCount, and the text
            // and tap button appear only once that count reaches DZ_WIN_ANIM_TIME.
            if (_loginBonusStep == 2 || _loginBonusStep == 6)
            {
                g.mdFadeDraw();
                DialogDraw(ref m_iWinCount);
                if (m_iWinCount == DZ_WIN_ANIM_TIME)
                {
                    g.mdStringSize(KEY_DIR_8);
                    g.mdStringColor(-13172736);
                    // When there is no entry for today, a generic message is shown instead of the
                    // reward name.
                    if (lb != null && tTodayNo >= 0)
                    {
                        // Builds the reward label by PresentType, adding the amount with a unit
                        // word, or a quoted name looked up by id. Item and Live2D names are added
                        // only when IsAccess accepts the id, so an unknown Item leaves just the
                        // amount and unit.
                        _drawLoginBonusIcon(520, 192, 96, lb[tTodayNo]);
                        string str = string.Empty;
                        switch (lb[tTodayNo].type)
                        {
                            case PresentType.Coin:
                                str = Msg.MSG.NAME_MONEY;
                                str += " " + lb[tTodayNo].number + " 枚";
                                break;
                            case PresentType.Exp:
                                str = Msg.MSG.NAME_EXP;
                                str += " " + lb[tTodayNo].number + " ポイント";
                                break;
                            case PresentType.MagicStone:
                                str = Msg.MSG.NAME_MAGICSTONE;
                                str += " " + lb[tTodayNo].number + " 個";
                                break;
                            case PresentType.Ether:
                                str = Msg.MSG.NAME_STAMINA_ITEM;
                                str += " " + lb[tTodayNo].number + " 個";
                                break;
                            case PresentType.FreeGachaPoint:
                                str = Msg.MSG.NAME_GACHAPOINT_FREE;
                                str += " " + lb[tTodayNo].number + " ポイント";
                                break;
                            case PresentType.GirlGachaTicket:
                                str = Msg.MSG.NAME_GACHATICKET_GIRL;
                                str += " " + lb[tTodayNo].number + " 枚";
                                break;
                            case PresentType.MagicGachaTicket:
                                str = Msg.MSG.NAME_GACHATICKET_MAGIC;
                                str += " " + lb[tTodayNo].number + " 枚";
                                break;
                            case PresentType.EventPoint:
                                str = Msg.MSG.NAME_EVENT_POINT;
                                str += " " + lb[tTodayNo].number + " ポイント";
                                break;
                            case PresentType.DreamBook:
                                str = Msg.MSG.NAME_AWAKE_FIRE;
                                str += " " + lb[tTodayNo].number + " 個";
                                break;
                            case PresentType.MagicGirl:
                                str = Msg.MSG.NAME_MAGIC_GIRL;
                                str += "「" + PARAM_MAGICGIRL[lb[tTodayNo].id].name + "」";
                                break;
                            case PresentType.Magic:
                                str = Msg.MSG.NAME_FREE_MAGIC;
                                str += "「" + PARAM_ACTION[lb[tTodayNo].id].name + "」";
                                break;
                            case PresentType.SuperMagic:
                                str = Msg.MSG.NAME_SUPER_MAGIC;
                                break;
                            case PresentType.Item:
                                if (PARAM_ITEM.IsAccess(lb[tTodayNo].id))
                                {
                                    str = PARAM_ITEM[lb[tTodayNo].id].name;
                                }
                                str += " " + lb[tTodayNo].number + " 個";
                                break;
                            case PresentType.Live2D:
                                str = Msg.MSG.NAME_LIVE2D;
                                if (PARAM_L2D.IsAccess(lb[tTodayNo].id))
                                {
                                    str += "「" + PARAM_L2D[lb[tTodayNo].id].name + "」";
                                }
                                break;
                            default:
                                str = "プレゼント";
                                break;
                        }
                        // An x of 568 is half of the 1136 width used to center the special title.
                        g.mdStringDraw(str + "を", 568, 320, 1);
                        g.mdStringDraw("プレゼントしちゃいますっ！", 568, 352, 1);
                    }
                    else
                    {
                        g.mdStringDraw(Msg.MSG.LOGINBONUS_PRESENT_GET, 568, 328, 1);
                    }
                    g.mdTapDraw(ref _login_bonus_tap);
                }
            }

            // ログインヘルメス
            _drawLoginHermes();
        }

        // ログイン報酬バナー（ヘルメス）を描画
        private void _drawLoginHermes()
        {
            // Positions the banner by _loginBonusStep. Steps 1, 5 and 7 use the shared
            // m_iHermesCount frame counter, which is capped so the banner stops at the end of its
            // curve. Steps 2 and 6 hold it at y 60 and reset the counter for the next slide. Steps
            // 3, 4 and 5 instead hold it at 60 while the special or monthly count is still
            // positive. Steps 0 and 4 hide it, and any step outside 0 to 7 draws it at y 128.
            if (m_LoginHermes == null)
            {
                return;
            }
            int tPositionX = 648;
            int tPositionY = 128;
            bool isDraw = true;

            float t = 0;
            float iPosition = 0;
            int BANNER_TOP = 60;
            int BANNER_MERGIN = 448;
            int APPEARANCE_TIME = KEY_DIR_0;
            switch (_loginBonusStep)
            {
                case 0:
                    isDraw = false;
                    m_iHermesCount = 0;
                    break;
                case 1: // ウィンドウ開く時にログインヘルメスも移動
                    // Slide in: y = 448 * (1 - sin(t * 2π / 3)), with t going from 0 to 1. At t =
                    // 0, y is 448. At t = 0.75, y is 0, which overshoots past the top. At t = 1, y
                    // = 448 * (1 - 0.866), about 60, landing on BANNER_TOP.
                    t = (float)m_iHermesCount / (APPEARANCE_TIME * 1.5f);
                    iPosition = (float)BANNER_MERGIN * (1.0f - Mathf.Sin(t * Mathf.PI * 2 / 3));
                    tPositionY = Mathf.RoundToInt(iPosition);
                    if (m_iHermesCount < APPEARANCE_TIME * 1.5f) m_iHermesCount++;
                    break;
                case 2:
                    tPositionY = BANNER_TOP;
                    m_iHermesCount = 0; // ログインボーナスで使用
                    break;
                case 3:
                    if (LoginSpecialCnt > 0)
                    {
                        tPositionY = BANNER_TOP;
                        m_iHermesCount = 0;
                        break;
                    }
                    // Slide out: y = sin(t * π / 2) * 448 + 60, which moves from 60 at t = 0 down
                    // to 508 at t = 1.
                    t = (float)m_iHermesCount / APPEARANCE_TIME;
                    iPosition = Mathf.Sin(t * Mathf.PI * 0.5f) * BANNER_MERGIN + BANNER_TOP;
                    tPositionY = Mathf.RoundToInt(iPosition);
                    if (m_iHermesCount < APPEARANCE_TIME) m_iHermesCount++;
                    break;
                case 4:
                    if (LoginMonthlyCnt > 0)
                    {
                        tPositionY = BANNER_TOP;
                        m_iHermesCount = 0;
                        break;
                    }
                    isDraw = false;
                    m_iHermesCount = 0;
                    break;
                case 5:
                    if (LoginMonthlyCnt > 0)
                    {
                        tPositionY = BANNER_TOP;
                        m_iHermesCount = 0;
                        break;
                    }
                    t = (float)m_iHermesCount / (APPEARANCE_TIME * 1.5f);
                    iPosition = (float)BANNER_MERGIN * (1.0f - Mathf.Sin(t * Mathf.PI * 2 / 3));
                    tPositionY = Mathf.RoundToInt(iPosition);
                    if (m_iHermesCount < APPEARANCE_TIME * 1.5f) m_iHermesCount++;
                    break;
                case 6:
                    tPositionY = BANNER_TOP;
                    m_iHermesCount = 0; // ログインボーナスで使用
                    break;
                case 7: // ウィンドウ開く時にログインヘルメスも移動
                    t = (float)m_iHermesCount / APPEARANCE_TIME;
                    iPosition = Mathf.Sin(t * Mathf.PI * 0.5f) * BANNER_MERGIN + BANNER_TOP;
                    tPositionY = Mathf.RoundToInt(iPosition);
                    if (m_iHermesCount < APPEARANCE_TIME) m_iHermesCount++;
                    break;
            }
            if (isDraw)
            {
                m_LoginHermes.Draw(tPositionX, tPositionY, 100, 100);
            }
        }

        /// <summary>
        /// The monthly title draws sprites 907, 904 and 905 around aX and aY, with the current
        /// local month from DateTime.Now. The special title ignores aX and centers sprite 906 in a
        /// width of 1136: a sprite 600 wide starts at x = 268.
        /// </summary>
        private void _drawLoginBonusTitle(int aX, int aY, bool bMonthly = true)
        {
            switch (_loginBonusType)
            {
                case ELoginBonus.Monthly:
                    if (bMonthly)
                    {
                        g.mdSpriteDraw(907, aX, aY, 100, 100, 0);
                        g.mdDrawLoginMonth(System.DateTime.Now.Month, aX + KEY_DIR_4, aY + KEY_DIR_16, true);
                        g.mdSpriteDraw(904, aX + 108, aY + KEY_DIR_SHARP, 100, 100, 0);
                        g.mdSpriteDraw(905, aX + 144, aY + 88, 100, 100, 0);
                    }
                    else
                    {
                        g.mdSpriteDraw(907, aX, aY, 100, 100, 0);
                        g.mdDrawLoginMonth(System.DateTime.Now.Month, aX + KEY_DIR_4, aY + KEY_DIR_16, true);
                        g.mdSpriteDraw(904, aX + 108, aY + KEY_DIR_SHARP, 100, 100, 0);
                        g.mdSpriteDraw(905, aX + 144, aY + 88, 100, 100, 0);
                    }
                    break;
                case ELoginBonus.Special:
                    int spriteWidth = g.mdGetSpriteW(906);
                    int positionLeft = (1136 - spriteWidth) / 2;
                    if (bMonthly)
                    {
                        g.mdSpriteDraw(906, positionLeft, aY + KEY_DIR_24, 100, 100, 0);
                    }
                    else
                    {
                        g.mdSpriteDraw(906, positionLeft, aY + KEY_DIR_24, 100, 100, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps a 1-based day to a grid cell with a pitch of IconSize + KEY_DIR_4. With IconCntX
        /// set to 7, day 10 gives column (10 - 1) % 7 = 2 and row (10 - 1) / 7 = 1.
        /// </summary>
        private void _calcLoginBonus31IconPos(int aDays, int aX, int aY, out int aIconX, out int aIconY)
        {
            aIconX = aX + CLayoutSetting.LoginBonus.IconX + ((aDays - 1) % CLayoutSetting.LoginBonus.IconCntX) * (CLayoutSetting.LoginBonus.IconSize + KEY_DIR_4);
            aIconY = aY + CLayoutSetting.LoginBonus.IconY + ((aDays - 1) / CLayoutSetting.LoginBonus.IconCntX) * (CLayoutSetting.LoginBonus.IconSize + KEY_DIR_4);
        }

        /// <summary>
        /// Draws the present icon at aSize * 100 / 96 percent. When mdPresentIconDraw returns
        /// false, it draws placeholder 192 at aSize * 100 / 80 percent instead, so an aSize of 112
        /// gives 116 or 140 percent.
        /// </summary>
        private void _drawLoginBonusIcon(int aX, int aY, int aSize, LoginBonusDisp aDisp)
        {
            int tIconSize = aSize * 100 / 96;
            if (!g.mdPresentIconDraw(aDisp.type, aDisp.id, aX, aY, tIconSize))
            {
                tIconSize = aSize * 100 / 80;
                g.mdSpriteDraw(192, aX, aY, tIconSize, tIconSize, 0);
            }
        }

        /// <summary>
        /// Draws the check stamp centered on the icon, with the scale given as a percentage of a
        /// 128-pixel sprite. While waitCnt is above zero, each call only counts it down and draws
        /// nothing.
        /// </summary>
        private void _drawLoginBonusCheck(int aX, int aY, int aSize, LoginBonusDisp aDisp)
        {
            if (aDisp.waitCnt > 0)
            {
                aDisp.waitCnt--;
                return;
            }

            int tCheckSize = aSize - aSize / KEY_DIR_4;
            int tSize = tCheckSize * 100 / 128;
            // Today's pop animation: the added scale is |cos(dispCnt / 30 * 3π / 2)| * accent. At
            // dispCnt 0 this adds 80 percent. At dispCnt 10, cos(π / 2) = 0, so the stamp is back
            // to its base size, sound 310 plays and the accent drops to 10 for a small rebound
            // until dispCnt passes KEY_DIR_18.
            if (aDisp.isToday && aDisp.dispCnt <= KEY_DIR_18)
            {
                float tt = aDisp.dispCnt / 30.0f;
                int accent = (aDisp.dispCnt < 10) ? 80 : 10;
                if (aDisp.dispCnt == 10) SoundEffect(310);
                tSize += (int)(Mathf.Abs(Mathf.Cos(tt * Mathf.PI * 3.0f / 2.0f)) * accent);
                aDisp.dispCnt++;
            }

            int x = aX + aSize / 2;
            int y = aY + aSize / 2;
            int wSize = (128 * tSize / 100);
            int hSize = (128 * tSize / 100);
            int tTemp_x = x - wSize / 2;
            int tTemp_y = y - hSize / 2;
            g.mdSpriteDraw(924, tTemp_x, tTemp_y, tSize, tSize, 0);
        }

        /// <summary>
        /// Clears the loaded quest and step so that BattleResumeRun starts over by loading the
        /// save.
        /// </summary>
        private void BattleResumeBegin()
        {
            _workQuest = null;
            _BattleResumeStep = 0;
        }

        private void BattleResumeEnd()
        {
            _workQuest = null;
            _BattleResumeStep = 0;
        }

        /// <summary>
        /// Returns 0 while the flow is still running, 1 when there is nothing to resume or the
        /// player declines, and 2 once the battle has been set up through SetResumeBattle. Step 0
        /// loads the saved quest and clears the save when it can't be resumed. Each resume offer
        /// outside the tutorial raises retryCnt, and past LOAD_RETRY_MAX the save is cleared
        /// instead of offered.
        /// </summary>
        private int BattleResumeRun()
        {
            switch (_BattleResumeStep)
            {
                case 0:
                    _workQuest = Renvitor.Wk.game_system.mdBattleQuestLoad();
                    if (_workQuest != null)
                    {
                        if (_workQuest.IsCanResume())
                        {
                            // During the tutorial a single-button notice is shown in place of the
                            // yes/no dialog. Step 3 resumes once that window closes, and retryCnt
                            // is not raised on this path.
                            if (!CMenuTutorial.IsFinishBtlTutorial() && CMenuTutorial.IsClear(GameClearFlg.TUTO_MENU_1ST_QUEST))
                            {
                                if (GSYS.error_window == null)
                                {
                                    GSYS.error_window = new CErrorWindow();
                                }
                                GSYS.error_window.OpenAsk("\n\nバトルを再開します", "はい", "", KEY_DIR_12, KEY_DIR_8, KEY_DIR_12);
                                _BattleResumeStep = 3; // チュートリアルの場合は確認をはさむ
                                return 0;
                            }
                            _workQuest.retryCnt++;
                            if (_workQuest.retryCnt > CBattleSetting.LOAD_RETRY_MAX)
                            {
                                Renvitor.Wk.game_system.mdBattleQuestSaveClr();
                                _workQuest = null;
                            }
                            else
                            {
                                m_iWinCount = 0;
                                _BattleResumeStep = 1;
                                return 0;
                            }
                        }
                        else
                        {
                            Renvitor.Wk.game_system.mdBattleQuestSaveClr();
                            _workQuest = null;
                        }
                    }
                    return 1;
                case 1:
                    // Tap result 13 discards the save and 14 resumes. Any other result keeps step
                    // 1 and returns 0.
                    switch (g.mdTapCtrl(ref _battle_resume_tap))
                    {
                        case 13:
                            Renvitor.Wk.game_system.mdBattleQuestSaveClr();
                            return 1;
                        case 14:
                            SetResumeBattle();
                            return 2;
                    }
                    break;
                case 2:
                    return 1;
                case 3:
                    if (!GSYS.error_window.IsActive())
                    {
                        SetResumeBattle();
                        return 2;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Writes _workQuest back through mdBattleQuestSave, including any retryCnt raised in step
        /// 0, before the return data and battle init data are set from it. startScriptId is set to
        /// "0" only after that save call.
        /// </summary>
        private void SetResumeBattle()
        {
            Renvitor.Wk.game_system.mdBattleQuestSave(_workQuest);
            _workQuest.paramQuest.startScriptId = "0";
            Renvitor.Wk.game_system._mdMenuBtlRetSet(_workQuest.paramWorld.id, _workQuest.paramStage.id, _workQuest.paramQuest.id, _workQuest.magicGirlList.Safe<PhotonBridgeMagickGirlData, int>(0, (girl) => { return girl.girlId; }));
            Renvitor.Wk.game_system._mdMenuBtlRetMultiMemberAdd(0, ref _workQuest.helper);
            Renvitor.Wk.game_system.mdBattleInitDataSet(_workQuest);
        }

        /// <summary>
        /// The remaining count shown is LOAD_RETRY_MAX - retryCnt + 1. With a max of 3, the first
        /// offer has retryCnt 1 and shows 3. The offer with retryCnt 3 shows 1, and the next load
        /// raises it to 4 and clears the save.
        /// </summary>
        private void BattleResumeDraw()
        {
            if (_BattleResumeStep == 1)
            {
                g.mdFadeDraw();
                DialogDraw(ref _battle_resume_tap, true, ref m_iWinCount);
                g.mdStringSize(KEY_DIR_8);
                g.mdStringColor(-13172736);
                g.mdStringDraw(string.Format(Msg.MSG.BATTLERESUME_1, _workQuest.paramQuest.name), 568, 224, 1);
                g.mdStringDraw(Msg.MSG.BATTLERESUME_2, 568, SYS_KEY_BUTTON_ON, 1);
                g.mdStringDraw(string.Format(Msg.MSG.BATTLERESUME_3, CBattleSetting.LOAD_RETRY_MAX), 568, 304, 1);
                g.mdStringDraw(string.Format(Msg.MSG.BATTLERESUME_4, CBattleSetting.LOAD_RETRY_MAX - _workQuest.retryCnt + 1), 568, 336, 1);
            }
        }

        /// <summary>
        /// Builds the present box, switches to draw mode 1 and the library background, and sets up
        /// the top taps. PresentBoxEnd stores the count that Release returns in _presentCnt and
        /// restores draw mode 0 and the default background.
        /// </summary>
        private void PresentBoxBegin()
        {
            _presentBox.Make(USER_KEY_BUTTON_MAX, 192, KEY_DIR_10);
            _drawMode = 1;
            g._backGround.ChangeNormal(CBackGround.BG_LIBRARY);
            InitTopTap(_home_tap, 3);
        }

        private void PresentBoxEnd()
        {
            _presentCnt = _presentBox.Release();
            _drawMode = 0;
            g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
        }

        /// <summary>
        /// While the box's own Run returns true, the back button is not polled. A back tap
        /// returning KEY_DIR_7 ends the screen and sets not_flip_cnt to 2.
        /// </summary>
        private bool PresentBoxRun()
        {
            if (_presentBox.Run())
            {
                return false;
            }
            switch (g.mdTapCtrl(ref _back_tap))
            {
                case KEY_DIR_7:
                    g.gameLibWork.not_flip_cnt = 2;
                    return true;
            }
            return false;
        }

        private void PresentBoxDraw()
        {
            g._mdMenuHeaderDraw(CLayoutSetting.HeaderY_sub, Msg.MSG.MENU_HEADER_PRESENT_BOX);
            g.mdTapDraw(ref _back_tap);
            _presentBox.Draw();
        }

        /// <summary>
        /// Starts the server request. MemorysRecordWait returns the bridge's wait status, which the
        /// caller polls before MemorysRecordDispGet builds the list.
        /// </summary>
        private void MemorysRecordBegin()
        {
            CServerBridge.MemorysRecordStart();
        }

        private bool MemorysRecordWait()
        {
            return CServerBridge.MemorysRecordWait();
        }

        /// <summary>
        /// Clears the previous reward list before replacing it, and takes the entry count through
        /// the out parameter.
        /// </summary>
        private void MemorysRecordDispGet()
        {
            if (rewardDisp != null)
            {
                rewardDisp.Clear();
            }
            rewardDisp = CServerBridge.MemorysRecordMakeList(out _memorysRecordCnt);
        }

        /// <summary>
        /// Creates the reward list only when there is at least one record. A return of false means
        /// there is no screen to show.
        /// </summary>
        private bool MemorysRecordListMake()
        {
            if (0 < _memorysRecordCnt)
            {
                _rewardList = new CRewardList();
                _rewardList.Make(CRewardList.EType.MemorysRecord, CLayoutSetting.RewardList.ListX, CLayoutSetting.RewardList.ListY, KEY_DIR_10, rewardDisp);
                _drawMode = 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves through CServerBridge only when a list existed and its Release returned true.
        /// Either way it drops the list and restores draw mode 0 and the default background.
        /// </summary>
        private void MemorysRecordEnd()
        {
            if (_rewardList != null && _rewardList.Release())
            {
                CServerBridge.Save();
            }
            _rewardList = null;
            _drawMode = 0;
            g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
        }

        /// <summary>
        /// Same pattern as PresentBoxRun: the back tap is checked only after the list's Run returns
        /// false, and this method expects _rewardList to have been created by
        /// MemorysRecordListMake.
        /// </summary>
        private bool MemorysRecordRun()
        {
            if (_rewardList.Run())
            {
                return false;
            }
            switch (g.mdTapCtrl(ref _back_tap))
            {
                case KEY_DIR_7:
                    return true;
            }
            return false;
        }

        private void MemorysRecordDraw()
        {
            g._mdMenuHeaderDraw(CLayoutSetting.HeaderY_sub, Msg.MSG.MENU_HEADER_MEMORYS_RECORD);
            g.mdTapDraw(ref _back_tap);
            _rewardList.Draw();
        }
    }

    private partial class CMenuWorld : CMenuBase
    {
        private CWorldMap _worldMap;
        private CScrollList _scrollList;
        private CSlideList _slideList;
        
        private CBannerCtrl m_BannerCtrl = null;

        private int _drawMode;

        private int _step;
        private EPlayNum _playNum;
        private EWorld _worldMode;
        private int _worldId;
        private int _girlId;
        private int _stageId;
        private int _stageIdx;
        private int _questId;
        private WorkFriend _helper;
        private int _pointNo;
        private int _partyNo;
        private int _partyMax;
        private List<MultiUser> _userList;
        private int _userNo;
        private EWantMember _wantMember;
        private bool _isPassWord;
        private int _passWord;
        private bool _isLimitRank;
        private EMagicGirlRank _limitRank;

        private bool m_bDrawShadow;
        private int m_iDecoCount;

        private int m_iWorldWaitStep;
        private int m_iWorldResult;

        private int m_iGetDateStep;

        private bool m_bRecruitOrder;
        private bool m_bNoQuest;

        public GetDateDelegate GetDateSub;

        private bool m_bFromHome = false;

        /// <summary>
        /// Comparers that sort world, stage and quest lists by ascending order value.
        /// </summary>
        private static Comparison<WorldList> _compareWorldOrder = (a, b) => { return a.order.CompareTo(b.order); };
        private static Comparison<StageList> _compareStageOrder = (a, b) => { return a.order.CompareTo(b.order); };
        private static Comparison<QuestList> _compareQuestOrder = (a, b) => { return a.order.CompareTo(b.order); };
        private List<WorldList> _worldList;
        private int m_iMirrorCount;
        private float m_fMirrorTime;
        private List<StageList> _stageList;
        private int _newStageId;
        private bool _isNewStageList;
        private List<QuestList> _questList;
        private List<WorkFriend> _helperList;
        private bool _isInputPassword;

        private ESyncCmd _syncCmd;
        private int _syncDrawStep;
        private int _syncWaitPhase;
        private int _syncSaveWait;
        private string _syncData;

        private CMagicGirlList _magicGirlList;
        private CMagicGirlDetail _girlDetail;
        private int _girlResult;
        private CRewardList _rewardList;
        private int _rewardId;
    }
}
