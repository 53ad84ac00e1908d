/*
 * Provides the server bridge's loading indicator and error state, a frame-based countdown timer,
 * and a sort controller for lists of girls, spells, items and enemies. DrawLoading is meant to be
 * called every frame. It eases _loading_fade toward _loading_fade_obj and draws the spinner
 * patterns that CServerBridge.Init registers. Once the fade is high enough it also draws the
 * percentage text. It sets GSYS.one_anime_draw and GSYS.draw_girl_cnt_flg so that the sprites are
 * drawn, and the frame counter advances, at most once while those flags stay set. CgiWait turns a
 * poll result into done or still waiting and records failures through ErrorSet. CSortCtrl is bound
 * to one list by an Init overload; Exec, called each frame, then moves through the IDLE, READY and
 * RUN steps, reading the sort menu and reordering the bound list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public partial class gameSystem {
    public partial class CServerBridge {
        /// <summary>
        /// ローディング表示
        /// </summary>
        public static int DrawLoading(float aProgress, bool aIsFillBlack = false, int per_off = 0, int pxw = -1, int pyw = -1, int not_ptn_add = 0, int fade = 0) {
            // Returns 1 while the fade is still moving toward its target, or when progress is −2;
            // otherwise it returns 0. A nonzero per_off skips the early exits and the fade-state
            // return, so the indicator is always drawn, but it also suppresses the text. pxw and
            // pyw of −1 keep the default position. A nonzero not_ptn_add stops the frame counter
            // from advancing. A nonzero fade adds the dark full-screen fill.
            GameLib lib = g.gameLibWork;
            int ret = 0;
            int posX, posY, ptnW, ptnH;
            // progress keeps the truncated original value, so clamping aProgress further down
            // cannot hide the −2 and −3 markers or the sign that is checked when the text is
            // drawn.
            int progress = (int)aProgress;

            if (per_off == 0) {
                // A progress of −2 only triggers g.draw_download (when its flag is clear), reports
                // 1 and never draws the spinner.
                if (progress == -2) {
                    if (gameSystem.draw_download_flg == 0) {
                        g.draw_download(99, true, false);
                    }
                    if (_loading_out_wait > 0 && fade != 0 && GSYS.one_anime_draw == 0) {
                        g.fillRectRGB(0, 0, 1136, 640, 0x7F000000, 0, 1);
                    }
                    return 1;
                }
                // A progress of −3 with no out-wait pending marks the indicator as drawn for this
                // cycle and returns without drawing it.
                if (progress == -3 && _loading_out_wait == 0) {
                    _loadingDraw = 1;
                    if (_loading_out_wait > 0 && fade != 0 && GSYS.one_anime_draw == 0) {
                        g.fillRectRGB(0, 0, 1136, 640, 0x7F000000, 0, 1);
                    }
                    return 0;
                }
                // Once _loadingDraw is set, here or by a full draw below, later per_off 0 calls
                // add at most the overlay and return 0, so the indicator is drawn only once while
                // the flag stays set.
                if (_loadingDraw != 0) {
                    if (_loading_out_wait > 0 && fade != 0 && GSYS.one_anime_draw == 0) {
                        g.fillRectRGB(0, 0, 1136, 640, 0x7F000000, 0, 1);
                    }
                    return 0;
                }
            }

            // The default placement anchors pattern 1148 near the bottom right of the 1136×640
            // screen. A 100×80 pattern gives posX 1136−100−260 = 776 and posY 640−80+8 = 568.
            ptnW = g.get_ptn_width(lib, 1148);
            ptnH = g.get_ptn_height(lib, 1148);
            posX = 1136 - ptnW - 260;
            posY = 640 - ptnH + 8;
            _loadingDraw = 1;

            // フェード値を目標値へ近づける
            int diff = _loading_fade_obj - _loading_fade;
            // The step size depends on the distance left. Above KEY_DIR_8 it is capped at
            // KEY_DIR_8; otherwise it is 10, 5, 3 or 1 by bucket. Each bucket value is never
            // larger than the distance it applies to, so the fade lands exactly on the target.
            // Example: a distance of 7, if not above KEY_DIR_8, moves 5, and the remaining 2 then
            // take two steps of 1.
            int step = diff;
            if (step < 0) {
                step *= -1;
            }
            if (step != 0) {
                if (step > KEY_DIR_8) {
                    step = KEY_DIR_8;
                } else if (step > 10) {
                    step = 10;
                } else if (step > 5) {
                    step = 5;
                } else if (step > 3) {
                    step = 3;
                } else {
                    step = 1;
                }
            }
            // The sign is restored so the fade decreases when the target is below the current
            // value.
            if (diff < 0) {
                step *= -1;
            }
            _loading_fade += step;

            if (per_off == 0) {
                // ret 1 tells the caller the fade is still moving. When the fade is fully out and
                // no out-wait is pending, the method returns before drawing anything.
                if (_loading_fade != _loading_fade_obj) {
                    ret = 1;
                } else if (_loading_fade == 0 && _loading_out_wait == 0) {
                    return 0;
                }
            }
            if (fade != 0 && GSYS.one_anime_draw == 0) {
                g.fillRectRGB(0, 0, 1136, 640, 0x7F000000, 0, 1);
            }
            // Negative markers and values above 1 are shown as complete. A dlMax of 0 from
            // get_download_info also forces the display to complete.
            if (aProgress < 0f || 1f < aProgress) {
                aProgress = 1f;
            }
            int dlNow, dlMax;
            g.get_download_info(0, 0, out dlNow, out dlMax);
            if (dlMax == 0) {
                aProgress = 1f;
            }

            // ptn selects the animation frame, and each frame is held for 4 counter ticks. For
            // example, _loadingCnt 9 gives 9 % KEY_DIR_20 / 4 = 2 when KEY_DIR_20 exceeds 9. alpha
            // scales _loading_fade by KEY_DIR_3/100 and is used below as the number of characters
            // that are visible.
            int ptn = _loadingCnt % KEY_DIR_20 / 4;
            int alpha = KEY_DIR_3 * _loading_fade / 100;

            if (GSYS.one_anime_draw == 0) {
                if (pxw != -1) {
                    posX = pxw;
                }
                if (pyw != -1) {
                    posY = pyw;
                }
                if (GSYS.draw_girl_cnt_flg == 0) {
                    // The two layers are drawn together: pattern 1148+ptn at the position, and
                    // 1156+ptn shifted 63 right and KEY_DIR_3 down.
                    g.mdSpriteDrawColor(1148 + ptn, posX, posY, -197380, 100, 100, 100, false);
                    g.mdSpriteDrawColor(1156 + ptn, posX + 63, posY + KEY_DIR_3, -197380, 100, 100, 100, false);
                }
            }

            // Text is drawn only when the sprites were drawn in this call, per_off is 0 and at
            // least two characters may show.
            if (GSYS.one_anime_draw == 0 && GSYS.draw_girl_cnt_flg == 0 && per_off == 0 && alpha >= 2) {
                int blink = alpha * 8 / 10;
                int level = alpha;
                int textX = posX + ptnW + KEY_DIR_16 - 1;
                int textY = posY + 86 + 10;
                // frame advances every 8 ticks. blink rises by frame%10 for 0 to 4, then falls
                // back by 5 down to 1, giving a triangle wave capped at 10. Example: with alpha 5
                // the base is 4, and frame%10 of 3 or 7 both give 7.
                int frame = _loadingCnt >> 3;
                if (frame % 10 < 5) {
                    blink += frame % 10;
                } else {
                    blink = blink + 10 - frame % 10;
                }
                if (blink >= 10) {
                    blink = 10;
                }
                // The edge colour's low byte is 90*blink/10 masked to a byte (blink 7 gives 63),
                // joined with fixed bits. The body colour's low byte follows frame, and its next
                // two fields follow level (level 5 gives 120 in each). Masking with 255 wraps
                // larger values: frame 11 gives 264 & 255 = 8.
                int edgeColor = 90 * blink / 10 & 255 | 8704 | 2228224 | -16777216;
                int bodyColor = 240 * frame / 10 & 255 | (240 * level / 10 & 255) << 8 | (240 * level / 10 & 255) << KEY_DIR_4 | -16777216;

                if (progress >= 0) {
                    // While the fade target is nonzero the percentage is held at 99, so 100 can
                    // appear only during fade-out. "{0,3}" right-aligns the number to three
                    // characters (7 becomes "  7"). Both strings are cut to alpha characters, so
                    // the digits and then the "%" appear one by one as the fade rises.
                    int percent = (int)(aProgress * 100f);
                    if (_loading_fade_obj != 0 && percent >= 100) {
                        percent = 99;
                    }
                    string percentText = string.Format("{0,3}", percent);
                    int len = percentText.Length;
                    if (len > alpha) {
                        len = alpha;
                    }
                    percentText = percentText.Substring(0, len);
                    DrawLoadingText(percentText, textX, textY, edgeColor, bodyColor);

                    // Both strings start at the same textX, so the three ideographic spaces push
                    // the "%" past the three digit positions.
                    string unitText = "\u3000\u3000\u3000%";
                    len = unitText.Length;
                    if (len > alpha) {
                        len = alpha;
                    }
                    unitText = unitText.Substring(0, len);
                    DrawLoadingText(unitText, textX, textY, edgeColor, bodyColor);
                }

                // period is the number of frames in 1.2 seconds. At FPS 30 a frame lasts 1000/30 ≈
                // 33.3 ms, and 1200/33.3 gives 36 frames. pulse follows one sine cycle per period,
                // ranging from 40 to 100. Sprite 1164 marks non-negative progress and 1165 marks
                // negative progress.
                int period = (int)(1200f / (1000f / Renvitor.Def.FPS));
                float phase = (float)(_loadingCnt % period) / (float)period;
                int pulse = 70 + (int)(Math.Sin(phase * 360f * Math.PI / 180d) * 30d);
                g.mdSpriteDrawColor(progress >= 0 ? 1164 : 1165, textX, textY - 10, -1, pulse, 100, 100, false);
            }

            // Setting one_anime_draw makes later calls skip the overlay and sprites. _loadingCnt
            // advances only on the call that finds draw_girl_cnt_flg clear, so repeated calls do
            // not speed up the animation. Every full draw also reloads _loading_fade_cnt with
            // KEY_DIR_8.
            GSYS.one_anime_draw = 1;
            if (GSYS.draw_girl_cnt_flg == 0) {
                if (not_ptn_add == 0) {
                    _loadingCnt++;
                }
                GSYS.draw_girl_cnt_flg = 1;
            }
            _loading_fade_cnt = KEY_DIR_8;
            return ret;
        }

        /// <summary>
        /// 縁取り付き文字列描画
        /// </summary>
        private static void DrawLoadingText(string text, int x, int y, int edgeColor, int bodyColor) {
            // Draws the text six times, setting the size before each draw. The first three copies
            // use edgeColor at offsets of KEY_DIR_9 or KEY_DIR_10 across and −KEY_DIR_31 plus 0 or
            // 3 down. The last three use bodyColor, so the body sits on top of the edge copies.
            g.mdStringSize(KEY_DIR_11);
            g.mdStringDrawColor(text, x + KEY_DIR_9, y - KEY_DIR_31, 0, edgeColor);
            g.mdStringSize(KEY_DIR_11);
            g.mdStringDrawColor(text, x + KEY_DIR_10, y - KEY_DIR_31, 0, edgeColor);
            g.mdStringSize(KEY_DIR_11);
            g.mdStringDrawColor(text, x + KEY_DIR_9, y - KEY_DIR_31 + 3, 0, edgeColor);
            g.mdStringSize(KEY_DIR_11);
            g.mdStringDrawColor(text, x + KEY_DIR_10, y - KEY_DIR_31 + 3, 0, bodyColor);
            g.mdStringSize(KEY_DIR_11);
            g.mdStringDrawColor(text, x + KEY_DIR_9, y - KEY_DIR_31 + 1, 0, bodyColor);
            g.mdStringSize(KEY_DIR_11);
            g.mdStringDrawColor(text, x + KEY_DIR_9, y - KEY_DIR_31 + 1, 0, bodyColor);
        }

        public static void GetPublish(out int aPublishNo, out DateTime aPublishDate) {
            // The int overload of Random.Range excludes its maximum, so the number can be any int
            // except int.MaxValue. The date is the local current time.
            aPublishNo = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            aPublishDate = DateTime.Now;
        }

        public static bool IsError {
            get {
                // True for any code stored by ErrorSet; only ErrorClear returns it to false.
                return _error != EError.Nil;
            }
        }

        public static void ErrorSet(EError aError) {
            // Only codes from 1 to below Max are stored. Nil and higher codes are ignored,
            // so ErrorClear is the only way to reset the error.
            if (0 < (int)aError && aError < EError.Max) {
                _error = aError;
            }
        }

        public static void ErrorClear() {
            _error = EError.Nil;
        }

        private static bool CgiWait(EError aError) {
            // Polls with GSYS.cgi_end_chk.
            return CgiWait(GSYS.cgi_end_chk, aError);
        }

        private static bool CgiWait(Func<int> aCgiWaitFunc, EError aError) {
            // A result of 1 means finished. A negative result means failed: the method records
            // aError (ignored if out of range) and still returns true, so the caller stops
            // waiting. Any other value means keep waiting. Callers poll each frame until true,
            // then check IsError.
            int result = aCgiWaitFunc();
            if (result == 1) {
                return true;
            }
            if (result < 0) {
                ErrorSet(aError);
                return true;
            }
            return false;
        }

        public static void Init() {
            // Registers "loading/loading" under KEY_DIR_11 with base pattern 1148, which gives the
            // pattern numbers DrawLoading draws; Exit frees the same slot. The error is also
            // cleared.
            g.mdSpriteEntry(KEY_DIR_11, "loading/loading", g._loading_ptn, 1148);
            ErrorClear();
        }

        public static void Exit() {
            g.mdSpriteFree(KEY_DIR_11);
        }

        /// <summary>
        /// Nil (0) means no error, and Max bounds the codes ErrorSet accepts, so new codes must be
        /// added before Max.
        /// </summary>
        public enum EError {
            Nil,
            TimeOut,
            Download,
            Update,
            DatVerRead,
            CsvVerRead,
            WorldGet,
            StageGet,
            QuestGet,
            WaveGet,
            HelperGet,
            HelperDetailGet,
            FriendInfoGet,
            UserInfoGet,
            LoginBonusGet,
            PresentGet,
            PresentReceive,
            PresentDelete,
            EventRewardGet,
            MemorysRecordGet,
            MemorysRecordRecieve,
            HomeGet,
            TimeGet,
            RecoverTimeGet,
            CoinUse,
            CoinAdd,
            ExpUse,
            ExpAdd,
            VersionInfo, VersionInfoEx,
            Max,
        }
    }

    private class CTimer {
        /// <summary>
        /// The timer stays idle, and Update returns false, until Start is called.
        /// </summary>
        public CTimer() {
            IsRun = false;
            IsJustChk = true;
        }

        public float CurrentTime { get; private set; }
        public float LimitTime { get; private set; }
        public float RemainTime {
            get {
                return LimitTime - CurrentTime;
            }
        }
        public bool IsRun { get; private set; }
        public bool IsJustChk { get; set; }
        public int CheckTime { get; set; }
        public int LastUpdateFrame { get; private set; }

        /// <summary>
        /// Resets the elapsed time and the frame guard. A LastUpdateFrame of −1 lets the first
        /// Update count its frame.
        /// </summary>
        public void Start(float aLimitTime) {
            LimitTime = aLimitTime;
            CurrentTime = 0f;
            LastUpdateFrame = -1;
            IsRun = true;
        }

        public void SetLimit(float aRemainTime) {
            // Sets the remaining time by moving the elapsed time. With a limit of 10, SetLimit(3)
            // makes CurrentTime 7.
            CurrentTime = LimitTime - aRemainTime;
        }

        public void Reset() {
            // Only acts while the timer is running; an idle timer is left as is.
            if (IsRun) {
                LimitTime = 0f;
                CurrentTime = 0f;
                LastUpdateFrame = -1;
                IsRun = false;
            }
        }

        public bool Update() {
            // Counts at most once per Unity frame, so extra calls in the same frame add no time.
            // Dividing by timeScale undoes time scaling: a delta of 0.008 at scale 0.5 counts as
            // 0.016. When the limit is reached the timer stops and returns true once; later calls
            // return false until Start is called again.
            if (IsRun && Time.frameCount > LastUpdateFrame) {
                LastUpdateFrame = Time.frameCount;
                CurrentTime += Time.deltaTime / Time.timeScale;
                if (CurrentTime >= LimitTime) {
                    CurrentTime = 0f;
                    LimitTime = 0f;
                    IsRun = false;
                    return true;
                }
            }
            return false;
        }
    }

    public partial class CSortCtrl {
        /// <summary>
        /// Resolves Renvitor.Wk.game_system on every access.
        /// </summary>
        private static gameSystem g => Renvitor.Wk.game_system;

        #region 定数
        /// <summary>
        /// Girl sort menu labels, listed in the same order as the cases of SortGirlList, from
        /// OBTAIN to PARTY.
        /// </summary>
        private static readonly string[] mc_asGirlSort = new string[] {
            Msg.MSG.COMMON_JAP_OBTAIN,    // == 入手順
            Msg.MSG.COMMON_LIT_Lv,        // == Lv
            Msg.MSG.COMMON_LIT_HP,        // == HP
            Msg.MSG.COMMON_LIT_MP,        // == MP
            Msg.MSG.COMMON_LIT_MA,        // == MA
            Msg.MSG.COMMON_LIT_MD,        // == MD
            Msg.MSG.COMMON_JAP_ATTR,      // == 属性
            Msg.MSG.COMMON_JAP_RANK,      // == ランク
            Msg.MSG.COMMON_LIT_No,
            Msg.MSG.COMMON_LIT_GP,        // == GP
            "パーティ",
         };
        private static readonly string[] mc_asMagicSort = new string[] {
            Msg.MSG.COMMON_JAP_OBTAIN,    // == 入手順
            Msg.MSG.COMMON_JAP_ATTR,      // == 属性
            Msg.MSG.COMMON_JAP_RANK,      // == ランク
            Msg.MSG.COMMON_JAP_TYPE,      // == タイプ
			Msg.MSG.COMMON_LIT_No,
            Msg.MSG.COMMON_JAP_PRICE,     // == 金額
            "融合値"
        };
        /// <summary>
        /// The equip variant repeats the magic labels and adds one more entry at the end.
        /// </summary>
        private static readonly string[] mc_asMagicEqSort = new string[] {
            Msg.MSG.COMMON_JAP_OBTAIN,    // == 入手順
            Msg.MSG.COMMON_JAP_ATTR,      // == 属性
            Msg.MSG.COMMON_JAP_RANK,      // == ランク
            Msg.MSG.COMMON_JAP_TYPE,      // == タイプ
            Msg.MSG.COMMON_LIT_No,
            Msg.MSG.COMMON_JAP_PRICE,     // == 金額
            "融合値",
            "装備可能"
        };
        private static readonly string[] mc_asGirlCatSort = new string[] {
            Msg.MSG.COMMON_LIT_No,
            Msg.MSG.COMMON_JAP_ATTR,      // == 属性
            Msg.MSG.COMMON_JAP_RANK       // == ランク
        };
        private static readonly string[] mc_asMagicCatSort = new string[] {
            Msg.MSG.COMMON_LIT_No,
            Msg.MSG.COMMON_JAP_ATTR,      // == 属性
        };
        private static readonly string[] mc_asEnemyCatSort = new string[] {
            Msg.MSG.COMMON_LIT_No,
            Msg.MSG.COMMON_JAP_ATTR,      // == 属性
        };
        private static readonly string[] mc_asPresentSort = new string[] {
            Msg.MSG.COMMON_JAP_OBTAIN,    // == 入手順
            Msg.MSG.COMMON_JAP_PERIOD     // == 期限順
        };
        private static readonly string[] mc_asAwakeSort = new string[] {
			Msg.MSG.COMMON_LIT_No,
            Msg.MSG.COMMON_JAP_ATTR,        // == 属性
            Msg.MSG.COMMON_JAP_AWAKE
        };
        private static readonly string[] mc_asItemSort = new string[] {
 			Msg.MSG.COMMON_LIT_No,
        };

        // ソートメニュー関連 --------->
        private static readonly int mc_iDefKeyTrig = 32;            // [+KEY_BTN9(GOAL)]
        /// <summary>
        /// Exec subtracts this value from the menu tap code, so a tap code of 23 selects sort index
        /// 3.
        /// </summary>
        private static readonly int mc_iDefSortTrig = 20;           // [+KEY_BTN8(START)] ソート基準トリガー値
        private static readonly int mc_iSortWinPosX = 256;
        private static readonly int mc_iSortWinPosY = 128;
        /// <summary>
        /// Registered over the whole screen on each READY frame. Exec checks the menu taps first,
        /// so the cancel is only looked at when no item was chosen that frame.
        /// </summary>
        private static readonly int mc_iCancelTrig = 43;            // [+KEY_BTN7(B)] = 前画面へ戻る
        // <--------- ソートメニュー関連

        #endregion
        #region 列挙型

        private static EZ_GIRL_SORT ms_eGirlSort = EZ_GIRL_SORT.OBTAIN;
        /// <summary>
        /// Static, so a choice persists across instances until ResetGirlSort or ResetMagicSort is
        /// called. Only GIRL and MAGIC modes write these values.
        /// </summary>
        private static EZ_MAGIC_SORT ms_eMagicSort = EZ_MAGIC_SORT.OBTAIN;
        #endregion
        #region メンバ変数

        // ソートメニュー関連 --------->
        private MdTapTbl[] m_aSortMenuTap = null;       // ソート用メニュータップ
        /// <summary>
        /// A single cancel button; Exec compares its tap result with KEY_DIR_19.
        /// </summary>
        private MdTapTbl[] m_aSortChangeTap = new MdTapTbl[] {
            new MdTapTbl(468, 424, 31, 31, ETapNew.Square, ETapNewState.Negative, "キャンセル", null, 23, 0, -1)
        };       // ソート用メニュータップ
        EZ_SORT_STEP m_eStep;
        EZ_SORT_MODE m_eSortMode;
        bool m_bDrawMenu;                               // ソートメニュー描画/未描画
        // <--------- ソートメニュー関連

        List<ParamMagicGirl> m_GirlList;                        // 通常少女リスト(ユーザー登録時以外は本体は別の場所で保持し、ソートクラスで保持している配列は参照のみ)
        List<WorkMagicGirl> m_UserGirlList;                   // ユーザー魔法少女リスト(ユーザー登録時以外は本体は別の場所で保持し、ソートクラスで保持している配列は参照のみ)
        List<ParamAction> m_MagicList;                          // 通常魔法リスト(ユーザー登録時以外は本体は別の場所で保持し、ソートクラスで保持している配列は参照のみ)
        List<WorkAction> m_UserMagicList;                     // ユーザー魔法リスト(ユーザー登録時以外は本体は別の場所で保持し、ソートクラスで保持している配列は参照のみ)
        CKeyValueList<int, WorkItem> m_UserItemList;        // アイテムリスト();
        List<EnemyModel> m_EnemyList;                           // 敵データリスト();

        /// <summary>
        /// The origin lists hold the obtain-order baseline that the OBTAIN sort shows. The Tmp
        /// lists keep the list that was swapped out so it can be restored later.
        /// </summary>
        List<WorkMagicGirl> m_OriginGirlList;                 // オリジナルの少女リスト
        List<WorkMagicGirl> m_TmpGirlList;                    // 一時保存的使用
        List<WorkAction> m_OriginMagicList;                   // オリジナルの魔法リスト
        List<WorkAction> m_TmpMagicList;                      // 一時保存的使用
        CKeyValueList<int, WorkItem> m_OriginItemList;      // オリジナルのアイテムリスト
        CKeyValueList<int, WorkMagicGirl> m_AwakeList;          // ガール/少女ワークキーリスト

        ParamMagicGirl m_EquipGirl;
        int m_iEquipId;                                         // ソートした結果表示されている先頭要素のアイテム番号<一部未使用>
        bool m_bEquip;                                          // 装着可能フラグ

        int[] m_aiIndexTable;                                   // ソートインデックステーブル<一部未使用>

        /// <summary>
        /// m_iSelectedSort is the chosen menu index. m_iOldSort is the last index actually applied,
        /// so choosing it again skips the sort.
        /// </summary>
        int m_iSelectedSort;
        int m_iOldSort;

        /// <summary>
        /// When set, the next Exec in IDLE moves to RUN and clears the flag.
        /// </summary>
        bool m_bForce;
        int m_iWinCount;
        #endregion

        public CSortCtrl() {
            Init();

            // Each instance has its own cancel button array, so the font colour set here does not
            // touch other instances.
            m_aSortChangeTap[0].SetFontColor(-13172736);
        }

        /// <summary>
        /// 外部用
        /// </summary>
        /// <returns></returns>
        public bool IsSortIdling() {
            return (m_eStep == EZ_SORT_STEP.IDLE);
        }
        /// <summary>
        /// タップされているか
        /// </summary>
        /// <returns>表示中true</returns>
        public bool IsMenuActive() {
            return m_bDrawMenu;
        }

        public int GetSortId() {
            return m_iSelectedSort;
        }

        /// <summary>
        /// 少女の現在のソート種別
        /// </summary>
        public static int GirlSort {
            get {
                return (int)ms_eGirlSort;
            }
        }
        /// <summary>
        /// 魔法の現在のソート種別
        /// </summary>
        public static int MagicSort {
            get {
                return (int)ms_eMagicSort;
            }
        }

        public static void ResetGirlSort() {
            ms_eGirlSort = EZ_GIRL_SORT.OBTAIN;
        }

        public static void ResetMagicSort() {
            ms_eMagicSort = EZ_MAGIC_SORT.OBTAIN;
        }

        /// <summary>
        /// ソートされた一番上のアイテム番号
        /// </summary>
        /// <param name="iId"></param>
        public void SetEquipId(int iId) {
            m_iEquipId = iId;
        }
        /// <summary>
        /// 装着可能フラグ
        /// </summary>
        /// <param name="bEquip"></param>
        public void SetEquipSort(bool bEquip) {
            m_bEquip = bEquip;
        }

        /// <summary>
        /// ソートモード初期化、リスト初期化
        /// </summary>
        public void Init() {
            // Resets the step, mode, menu flag, bound lists and selections. It does not touch the
            // static ms_eGirlSort and ms_eMagicSort.
            m_eStep = EZ_SORT_STEP.IDLE;
            m_eSortMode = EZ_SORT_MODE.NONE;
            m_bDrawMenu = false;

            m_GirlList = null;
            m_UserGirlList = null;
            m_MagicList = null;
            m_UserMagicList = null;
            m_UserItemList = null;
            m_EnemyList = null;
            m_AwakeList = null;

            m_aSortMenuTap = null;
            m_iSelectedSort = 0;
            m_iOldSort = 0;

            m_bForce = false;

            m_aiIndexTable = null;

            m_OriginGirlList = null;
            m_TmpGirlList = null;
            m_OriginMagicList = null;
            m_TmpMagicList = null;
            m_OriginItemList = null;
            m_EquipGirl = null;
            m_iEquipId = 0;
            m_bEquip = false;
        }

        /// <summary>
        /// 敵リスト初期化
        /// </summary>
        /// <param name="pEnemyList"></param>
        public void Init(ref List<EnemyModel> pEnemyList) {
            // As in every Init overload, a null list leaves the previous state untouched.
            // Otherwise the state is reset and the passed list object itself is stored, so sorting
            // reorders the caller's list. The sort menu taps are then rebuilt.
            if (pEnemyList == null) {
                return;
            }

            Init();

            m_eSortMode = EZ_SORT_MODE.ENEMY_CATALOGUE;
            m_EnemyList = pEnemyList;

            SetSortTap();
        }
        /// <summary>
        /// 少女リスト初期化
        /// </summary>
        /// <param name="pGirlList"></param>
        public void Init(ref List<ParamMagicGirl> pGirlList, EZ_SORT_MODE eMode) {
            if (pGirlList == null) {
                return;
            }

            Init();

            m_eSortMode = eMode;
            m_GirlList = pGirlList;

            SetSortTap();
        }
        /// <summary>
        /// ユーザー少女リスト初期化
        /// </summary>
        /// <param name="pGirlList"></param>
        public void Init(ref List<WorkMagicGirl> pGirlList, EZ_SORT_MODE eMode) {
            if (pGirlList == null) {
                return;
            }

            Init();

            m_eSortMode = eMode;
            m_UserGirlList = pGirlList;

            // The obtain-order baseline comes from g._workUser.CopyMagicGirlList(), not from
            // pGirlList.
            m_OriginGirlList = g._workUser.CopyMagicGirlList();

            SetSortTap();
        }
        /// <summary>
        /// 覚醒用ソート
        /// </summary>
        /// <param name="pGirlList">並び替え用リスト</param>
        /// <param name="pAwakeList">強化用得魔法少女リスト</param>
        public void InitAwake(ref List<WorkMagicGirl> pGirlList, CKeyValueList<int, WorkMagicGirl> pAwakeList) {
            if (pGirlList == null) {
                return;
            }

            Init();

            m_eSortMode = EZ_SORT_MODE.GIRL_AWAKE;
            m_UserGirlList = pGirlList;
            // The List constructor takes a shallow snapshot of the current order to serve as the
            // baseline.
            m_OriginGirlList = new List<WorkMagicGirl>( pGirlList );

            m_AwakeList = new CKeyValueList<int, WorkMagicGirl>( pAwakeList );

            SetSortTap();
        }
        /// <summary>
        /// 魔法リスト初期化
        /// </summary>
        /// <param name="pMagicList"></param>
        public void Init(ref List<ParamAction> pMagicList, EZ_SORT_MODE eMode) {
            if (pMagicList == null) {
                return;
            }

            Init();

            m_eSortMode = eMode;
            m_MagicList = pMagicList;

            SetSortTap();
        }
        /// <summary>
        /// ユーザー魔法リスト初期化
        /// </summary>
        /// <param name="pUserMagicList"></param>
        public void Init(ref List<WorkAction> pUserMagicList, EZ_SORT_MODE eMode = EZ_SORT_MODE.MAGIC) {
            if (pUserMagicList == null) {
                return;
            }

            Init();

            m_eSortMode = eMode;
            m_UserMagicList = pUserMagicList;

            m_OriginMagicList = g._workUser.CopyMagicList();

            SetSortTap();
        }
        /// <summary>
        /// アイテムリスト初期化
        /// </summary>
        /// <param name="pUserItemList"></param>
        public void Init(ref CKeyValueList<int, WorkItem> pUserItemList, EZ_SORT_MODE eMode = EZ_SORT_MODE.ITEM) {
            if (pUserItemList == null) {
                return;
            }

            Init();

            m_eSortMode = eMode;
            m_UserItemList = pUserItemList;

            m_OriginItemList = g._workUser.CopyItemList();

            SetSortTap();
        }

        /// <summary>
        /// ソートクラス初期化
        /// </summary>
        public void Exit() {
            // The bound fields refer to the caller's own list objects, so clearing them empties
            // the caller's lists. Init then drops all references.
            if (m_GirlList != null) {
                m_GirlList.Clear();
            }
            if (m_MagicList != null) {
                m_MagicList.Clear();
            }
            if (m_UserGirlList != null) {
                m_UserGirlList.Clear();
            }
            if (m_UserMagicList != null) {
                m_UserMagicList.Clear();
            }
            if (m_UserItemList != null) {
                m_UserItemList.Clear();
            }
            if (m_EnemyList != null) {
                m_EnemyList.Clear();
            }
            if (m_OriginGirlList != null) {
                m_OriginGirlList.Clear();
            }
            if (m_OriginMagicList != null) {
                m_OriginMagicList.Clear();
            }
            if (m_OriginItemList != null) {
                m_OriginItemList.Clear();
            }
            Init();
        }

        /// <summary>
        /// ソートクラス実行
        /// </summary>
        public void Exec() {

            // アイドリング(現在のソート状況が有効である.).
            switch (m_eStep) {
            // Runs one step of the sort state machine per call.
            case EZ_SORT_STEP.IDLE:
                // 強制実行
                if (m_bForce) {
                    m_eStep = EZ_SORT_STEP.RUN;
                    m_bForce = false;
                }
                break;
            case EZ_SORT_STEP.READY:
                // The full-screen cancel area must be registered again on every frame the menu is
                // open.
                g.mdInputAreaReq(mc_iCancelTrig, 0, 0, 1136, 640);
                // ソートメニュー項目選択.
                int i = g.mdTapCtrl(ref m_aSortMenuTap);
                // A positive tap code means a menu item was chosen.
                if (i > 0) {
                    m_iSelectedSort = i - mc_iDefSortTrig;
                    switch (m_eSortMode) {
                    case EZ_SORT_MODE.GIRL:
                        ms_eGirlSort = (EZ_GIRL_SORT)m_iSelectedSort;
                        break;
                    case EZ_SORT_MODE.MAGIC:
                        ms_eMagicSort = (EZ_MAGIC_SORT)m_iSelectedSort;
                        break;
                    }
					 m_bDrawMenu = false;
					// Choosing the sort already applied closes the menu without sorting.
					if ( m_iSelectedSort != m_iOldSort ) {
						m_iOldSort = m_iSelectedSort;
						m_eStep = EZ_SORT_STEP.RUN;
					}
					else {
						m_eStep = EZ_SORT_STEP.IDLE;
					}
                } else if (g.mdInputAreaIsTrg(mc_iCancelTrig) || g.mdTapCtrl(ref m_aSortChangeTap) == KEY_DIR_19) {
                    // ソート選択メニューのキャンセル操作がされたら終了.
                    m_bDrawMenu = false;
                    m_eStep = EZ_SORT_STEP.IDLE;
                }
            break;
            // ソート開始.
            case EZ_SORT_STEP.RUN:
                switch (m_eSortMode) {
                case EZ_SORT_MODE.GIRL:
                    SortGirlList();
                break;
                case EZ_SORT_MODE.GIRL_CATALOGUE:
                    SortGirlCatList();
                break;
                case EZ_SORT_MODE.GIRL_AWAKE:
                    SortGirlAwakeList();
                break;
                case EZ_SORT_MODE.MAGIC:
                    SortMagicList();
                break;
                case EZ_SORT_MODE.MAGIC_CATALOGUE:
                    SortMagicCatList();
                break;
                case EZ_SORT_MODE.MAGIC_EQUIP:
                    SortMagicEqList();
                break;
                case EZ_SORT_MODE.ENEMY_CATALOGUE:
                    SortEnemyList();
                break;
                case EZ_SORT_MODE.PRESENT:
                break;
                case EZ_SORT_MODE.ITEM:
                    SortItemList();
                break;
                }
                // For every mode, PRESENT included, the index table is rebuilt and the step
                // returns to IDLE in the same call.
                SetIndexTable();

                m_eStep = EZ_SORT_STEP.IDLE;
            break;
            case EZ_SORT_STEP.TERM:
            break;
            }

        }



        public void SortGirlList() {
            // Any sort other than OBTAIN first swaps back the list stashed by an earlier OBTAIN,
            // so sorting continues on the bound list rather than on the baseline.
            if (m_iSelectedSort != 0) {
                if (m_TmpGirlList != null) {
                    m_UserGirlList = m_TmpGirlList;
                    m_TmpGirlList = null;
                }
            }
            switch ((EZ_GIRL_SORT)m_iSelectedSort) {
            case EZ_GIRL_SORT.OBTAIN:
                // OBTAIN does not sort. It stashes the current list and points the field at the
                // baseline. Reassigning the field does not change the caller's variable, so the
                // caller's list object keeps its previous order.
                m_TmpGirlList = m_UserGirlList;
                m_UserGirlList = m_OriginGirlList;
            break;
            case EZ_GIRL_SORT.LV:
                // List.Sort is not stable, so girls with equal keys may change their relative
                // order.
                m_UserGirlList.Sort(CmpByGirlLv);
            break;
            case EZ_GIRL_SORT.HP:
                m_UserGirlList.Sort(CmpByGirlHP);
            break;
            case EZ_GIRL_SORT.MP:
                m_UserGirlList.Sort(CmpByGirlMP);
            break;
            case EZ_GIRL_SORT.MA:
                m_UserGirlList.Sort(CmpByGirlMA);
            break;
            case EZ_GIRL_SORT.MD:
                m_UserGirlList.Sort(CmpByGirlMD);
            break;
            case EZ_GIRL_SORT.ATTR:
                m_UserGirlList.Sort(CmpByGirlAttrU);
            break;
            case EZ_GIRL_SORT.RANK:
                m_UserGirlList.Sort(CmpByGirlRankU);
            break;
            case EZ_GIRL_SORT.CATALOGUE:
                // 図鑑No順でソート
                m_UserGirlList.Sort((a, b)=> ConvGirl(a).SafeCall(p=>p.pictureBookNo, 0) - ConvGirl(b).SafeCall(p=>p.pictureBookNo, 0));
            break;
            case EZ_GIRL_SORT.PRICE:
                m_UserGirlList.Sort(CmpByGirlPrice);
            break;
            case EZ_GIRL_SORT.PARTY:
                // ResetOrigin runs before the party sort, so the party order is applied after it.
                ResetOrigin();
                m_UserGirlList.Sort(CmpByGirlParty);
            break;
            default: break;
            }
        }
    }
}
