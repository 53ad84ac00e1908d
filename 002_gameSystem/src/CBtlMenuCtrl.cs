/*
 * Builds and runs the battle screen's per-character displays: HUD records with an action-name
 * popup, clipped hit rectangles, floating damage and heal numbers with an optional critical mark,
 * and dropped-medal records. It also provides lookups that read CBtlCharParam and CBtlCharDisp
 * from mBattle and fall back to a fixed value when either is missing. Animation timing is counted
 * in frames: millisecond durations are converted with 1000 / Def.FPS, Update calls advance the
 * counters, and Draw calls only read them. For a floating number, the owner calls
 * DamageDisp.Update once per frame before Draw and removes the entry when IsFinish returns true;
 * the Update callback fires on the frame the digits first appear.
 */
using System;
using System.Linq;
using Renvitor;
using Msg;

using UnityEngine;

public partial class gameSystem
{
    public partial class CBtlMenuCtrl : CBtlBase
    {
        /// <summary>
        /// Plays effect 359 in a row of slots at y 541. The first slot is at x 218 for attribute
        /// value 1, and each further value moves KEY_DIR_SHARP to the right, so attribute value 3
        /// lands at 218 + 2 × KEY_DIR_SHARP. The decrement changes only the local copy of the enum
        /// argument.
        /// </summary>
        public void CreateStealEffect(MagickAttr eAttr)
        {
            float x = 218 + (int)(eAttr -= 1) * KEY_DIR_SHARP;
            float y = 541;
            CBtlEffect.Play(359, x, y, 0, 0, 1, false);
        }

        /// <summary>
        /// Uses the same slot placement as CreateStealEffect; only the effect id passed to
        /// CBtlEffect.Play differs.
        /// </summary>
        public void CreateDestructionEffect(MagickAttr eAttr)
        {
            float x = 218 + (int)(eAttr -= 1) * KEY_DIR_SHARP;
            float y = 541;
            CBtlEffect.Play(360, x, y, 0, 0, 1, false);
        }

        public void StartTransEffect()
        {
            m_NewUI.LoadStartTrans(true);
        }

        /// <summary>
        /// Display state for one character slot. It is a struct, so code such as initCharDisp
        /// writes _charDisp[no].field directly on the array element; changing a local copy would
        /// not update the array.
        /// </summary>
        struct CharDisp
        {
            public int chNo;
            public int id;
            public string name;

            public int hp;
            public int hpMax;
            public int mp;
            public int mpMax;
            public BuffFlg condition;
            public SMoveCtrl hpMove;
            public SMoveCtrl mpMove;
            public int hpBarAnimeCnt;
            public int hpBarAnimeScale;

            public int timing;
            public string[] word;
            public int wordDispNo;
            public string sChatMsg;
            public int wordDispCnt;

            public ActionNameDisp nameDisp;

            /// <summary>
            /// Resets every display value for slot aChNo, picks a random timing, loads the default
            /// battle lines, creates the name popup and then resolves the name through SetId. chNo
            /// must be assigned first because SetId reads it to choose between the player and enemy
            /// paths.
            /// </summary>
            public void Init(int aChNo, int aId, int aRange)
            {
                chNo = aChNo;

                hp = 0;
                hpMax = 0;
                mp = 0;
                mpMax = 0;
                condition = BuffFlg.Nil;
                hpMove = new SMoveCtrl(0);
                mpMove = new SMoveCtrl(0);
                hpBarAnimeCnt = 0;
                hpBarAnimeScale = 100;
                // The int overload of UnityEngine.Random.Range excludes its upper bound, so timing
                // falls between 0 and aRange - 1.
                timing = UnityEngine.Random.Range(0, aRange);
                // The array has KEY_DIR_0 entries and each default line is stored at its KindCB
                // value as an index. Every KindCB value used here must therefore be below
                // KEY_DIR_0, or the assignment throws IndexOutOfRangeException.
                word = new string[KEY_DIR_0];
                word[(int)KindCB.Init] = CGameSetting.Words_BtlBegin;
                word[(int)KindCB.Clear] = CGameSetting.Words_BtlEnd;
                word[(int)KindCB.NormalAtk] = CGameSetting.Words_NormalAtk;
                word[(int)KindCB.FireAtk] = CGameSetting.Words_FireAtk;
                word[(int)KindCB.WaterAtk] = CGameSetting.Words_WaterAtk;
                word[(int)KindCB.WindAtk] = CGameSetting.Words_WindAtk;
                word[(int)KindCB.LightAtk] = CGameSetting.Words_LightAtk;
                word[(int)KindCB.DarkAtk] = CGameSetting.Words_DarkAtk;
                word[(int)KindCB.Damage] = CGameSetting.Words_Damage;
                word[(int)KindCB.Heal] = CGameSetting.Words_Heal;
                word[(int)KindCB.Dead] = CGameSetting.Words_Dead;
                // Starts at -1, which is not a valid index into word.
                wordDispNo = -1;
                sChatMsg = string.Empty;
                wordDispCnt = 0;
                nameDisp = new ActionNameDisp(aChNo);
            
                SetId(aId);
            }

            /// <summary>
            /// Stores the id and derives the name. Slots 0–3 use the magic-girl parameter name, or
            /// a dummy name numbered by slot when the id is not accessible; in online battles the
            /// friend entry at the same slot replaces either one. Slots 4 and up take the name of
            /// their enemy display model, or a dummy numbered from zero when no display exists, so
            /// slot 6 becomes number 2. The result is then cut to at most KEY_DIR_0 characters.
            /// </summary>
            public void SetId(int aId)
            {
                id = aId;

                if (chNo < 4)
                {
                    if (PARAM_MAGICGIRL.IsAccess(id))
                    {
                        name = PARAM_MAGICGIRL[id].name;
                    }
                    else
                    {
                        name = Msg.MSG.DUMMY_PLAYER_NAME + chNo;
                    }

                    if (CBtlBase.mBattle.IsOnline)
                    {
                        name = CBtlBase.g._mdBtlRet.friend[chNo].name;
                    }
                }
                else
                {
                    // The explicit cast throws InvalidCastException if GetDisp returns a non-null
                    // object that is not a CBtlEnemyDisp. A null result passes the cast and falls
                    // through to the dummy-name branch.
                    CBtlEnemyDisp disp = (CBtlEnemyDisp)CBtlBase.mBattle.GetDisp(chNo);
                    if (disp != null)
                    {
                        name = disp.mModelDat.name;
                    }
                    else
                    {
                        int num = chNo - 4;
                        name = Msg.MSG.DUMMY_ENEMY_NAME + num;
                    }
                }

                if (name.Length > KEY_DIR_0)
                    name = name.Substring(0, KEY_DIR_0);
            }

            /// <summary>
            /// Overwrites the default lines position by position. A null array changes nothing,
            /// entries beyond word.Length are ignored, and a shorter array leaves the remaining
            /// defaults in place.
            /// </summary>
            public void SetWord(string[] aWordArray)
            {
                if (aWordArray != null)
                {
                    for (int i = 0; i < aWordArray.Length; i++)
                    {
                        if (i < word.Length)
                        {
                            word[i] = aWordArray[i];
                        }
                    }
                }
            }


            /// <summary>
            /// Name popup anchored at a character's head. Start stores the name, resets the frame
            /// counter and activates the popup; Update adds one frame per call while active; Draw
            /// uses the counter for an elastic pop-in. End only deactivates the popup, and the
            /// stored name stays until the next Start.
            /// </summary>
            public class ActionNameDisp
            {
                string name;
                bool isDesc;

                bool isActive;
                int frame;

                int movx;
                int movy;

                int chNo = -1;

                public ActionNameDisp(int aChNo)
                {
                    chNo = aChNo;
                }

                public void Start(string aName, bool aIsDesc)
                {
                    name = aName;
                    isDesc = aIsDesc;

                    frame = 0;
                    isActive = true;
                }

                public void End()
                {
                    isActive = false;
                }

                public void Update()
                {
                    if (isActive)
                    {
                        frame++;
                    }
                }

                public void Draw(int aX, int aY)
                {
                    // Nothing is drawn when the popup is inactive, when mdBattleIsHideAction
                    // returns true, or when the name is null or empty.
                    if (isActive && !CBtlBase.g.mdBattleIsHideAction())
                    {
                        if (!string.IsNullOrEmpty(name))
                        {
                            int osx;
                            int osy;
                            // The head offset of the character's display is added to the caller's
                            // point. When that character has no display, the offset is zero.
                            getChrHeadOffset(chNo, out osx, out osy);
                            aX += osx;
                            aY += osy;

                            int scale = 100;
                            // The pop-in lasts 800 ms converted to frames; if Def.FPS were 50,
                            // that would be 40 frames. cnt runs from 0 to 1, and the eased value
                            // times (0.1 + 4·cnt) grows the scale by f·40 percent and lifts the
                            // popup by f·50. At frame 0 the ease returns 1, so f is 0.1, giving
                            // scale 104 and a lift of 5. At the last frame the ease returns 0, so
                            // the popup settles at scale 100 with no lift.
                            if (frame <= (int)(800f / (1000f / Def.FPS)))
                            {
                                float cnt = (float)frame / (int)(800f / (1000f / Def.FPS));
                                float f = easeOutElastic(1f, 0, cnt) * (0.1f + cnt * 4);
                                scale += (int)(f * 40);
                                aY -= (int)(f * 50);
                            }

                            // Centres the plate sprite on the point using DZ_BTN_WIDTH scaled by
                            // the current scale. The vertical offset is zero at scale 100 and
                            // moves up by KEY_DIR_4 × (scale − 100) / 100 as the sprite grows,
                            // using integer division.
                            int x = -DZ_BTN_WIDTH * scale / 100 / 2;
                            int y = -KEY_DIR_4 * scale / 100 + KEY_DIR_4;
                            CBtlBase.g.mdSpriteDraw(442, aX + x, aY + y, scale, scale, 0);

                            // The text size follows the same scale. The name is drawn KEY_DIR_4
                            // below the lifted point, with colour -1.
                            int siz = KEY_DIR_6 * scale / 100;
                            CBtlBase.g.mdStringSize(siz);
                            CBtlBase.g.mdStringColor(-1);
                            CBtlBase.g.mdStringDraw(name, aX, aY + KEY_DIR_4, 1);
                        }
                    }
                }

                /// <summary>
                /// Elastic ease-out from start toward start + end as value goes from 0 to 1. It
                /// returns exactly start at 0 and start + end at 1; in between, a sine with period
                /// p = 0.3, damped by 2^(−10·value), overshoots the target and settles on it. Draw
                /// calls it with start 1 and end 0, so end becomes −1 and the result moves from 1
                /// toward 0.
                /// </summary>
                float easeOutElastic(float start, float end, float value)
                {
                    end -= start;

                    float d = 1.0f;
                    float p = d * 0.3f;
                    float a = 0;
                    float s2 = 0;

                    if (value == 0)
                        return start;

                    if ((value = value / d) == 1)
                        return start + end;

                    // a is still 0 here, so this branch runs: the amplitude becomes end and the
                    // phase shift becomes p/4. With that shift the curve begins at start as value
                    // approaches 0.
                    if (a == 0f || a < Mathf.Abs(end))
                    {
                        a = end;
                        s2 = p * 0.25f;
                    }
                    else
                    {
                        s2 = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
                    }

                    return (a * Mathf.Pow(2, -10 * value) * Mathf.Sin((value * d - s2) * (2 * Mathf.PI) / p) + end + start);
                }
            }
        }

        /// <summary>
        /// Screen rectangle for a character, stored as a top-left corner and a size. It is built
        /// from a bottom-centre anchor and clipped against the points in IGNORE_POINT.
        /// </summary>
        struct CharTarget
        {
            public int x;
            public int y;
            public int w;
            public int h;

            static readonly Vector2[] IGNORE_POINT = new Vector2[] {
                new Vector2(000,485),
                new Vector2(925,435),
                new Vector2(1025,355),
            };

            /// <summary>
            /// Converts the bottom-centre anchor to a top-left corner, then checks each point in
            /// order against the rectangle as already clipped. Example with anchor (1000,500) and
            /// size 100×200: the rectangle becomes x 950, y 300, h 200. The first point clips h to
            /// 185, the second to 135, and the third would give 55. That is below the minimum of
            /// 80, so h becomes 80 and the top moves up to 275 to keep the bottom at 355.
            /// </summary>
            public void Init(int aX, int aY, int aW, int aH)
            {
                x = aX - aW / 2;
                y = aY - aH;
                w = aW;
                h = aH;

                foreach (Vector2 v in IGNORE_POINT)
                {
                    if (x + w > v.x && y + h > v.y)
                    {
                        h = (int)v.y - y;
                        if (h < 80)
                        {
                            h = 80;
                            y = (int)v.y - h;
                        }
                    }
                }
            }

            /// <summary>
            /// Zeroes only the size; x and y keep their last values. IsHide needs both w and h to
            /// be zero, so a rectangle with zero width and a nonzero height does not count as
            /// hidden.
            /// </summary>
            public void Hide()
            {
                w = 0;
                h = 0;
            }

            public bool IsHide { get { return (w == 0 && h == 0); } }

            /// <summary>
            /// The centre uses integer division, so for positive coordinates an odd width or height
            /// rounds the centre toward the top-left corner.
            /// </summary>
            public int Cx { get { return x + w / 2; } }
            public int Cy { get { return y + h / 2; } }
        }

        /// <summary>
        /// One floating number above a character. waitCnt delays the whole number. motionWaitCnt
        /// triggers the character's hit reaction. Each digit has its own counter in drawCnt, which
        /// drives its jump, drift and fade, while lifeCnt bounds how long the number lives.
        /// </summary>
        class DamageNumber
        {
            public int chNo;
            public int damage;
            public int digits;

            public int cx;
            public int cy;
            public int x;
            public int y;
            public int w;
            public int h;
            public int rgb;
            public int scaleX;
            public int scaleY;
            public int[] drawCnt;
            public int waitCnt;
            public int motionWaitCnt;
            public int jumpCnt;
            public int jumpHeight;
            public int lifeCnt;
            public int alpha;
            public int scale;
            public bool isDamage;
            public bool isPoison;
            public bool isBigDamage;
            public bool isPlayerSide;
            public bool isPlayerChar;
            public int moveCnt;
            public float moveX;
            public float moveY;
            public float gravity;

            /// <summary>
            /// All times are in milliseconds and are converted to frames through 1000 / Def.FPS. If
            /// Def.FPS were 50, the defaults would give jumpCnt 6 and lifeCnt 75. cx and cy are
            /// offsets that Draw adds to the character position it receives.
            /// </summary>
            public DamageNumber(int aChrNo, bool aIsPlayerSide, bool aIsPlayerChar, CBtlCharParam.ActResult.EType aType, int aDamage, int aX, int aY, float aWaitTime = 0, int aScale = 100, 
                float aJumpTime = 120f, int aJumpHeight = 32, float aLifeTime = 1500f)
            {
                chNo = aChrNo;

                cx = aX;
                cy = aY;
                jumpCnt = (int)(aJumpTime / (1000f / Def.FPS));
                jumpHeight = aJumpHeight;
                lifeCnt = (int)(aLifeTime / (1000f / Def.FPS));
                waitCnt = (int)(aWaitTime / (1000f / Def.FPS));
                // Fires the hit reaction 200 ms before the number's own wait ends, with a floor of
                // 1 frame. This means a zero or short wait still triggers the reaction on the
                // first Update. For example, a 500 ms wait at 50 FPS gives waitCnt 25 and
                // motionWaitCnt 15.
                motionWaitCnt = Math.Max((int)((aWaitTime - 200f) / (1000f / Def.FPS)), 1);
                Reset(aIsPlayerSide, aIsPlayerChar, aType, aDamage, aScale);
            }

            /// <summary>
            /// Re-targets the number to a new type and value. cx, cy, the jump settings and the
            /// wait counters are kept. lifeCnt can only be extended through aAddTime, never
            /// shortened. The digit counters restart, so the digits play their appearance again.
            /// </summary>
            public void Reset(bool aIsPlayerSide, bool aIsPlayerChar, CBtlCharParam.ActResult.EType aType, int aDamage, int aScale = 100, float aAddTime = 0)
            {
                alpha = 100;

                isPlayerSide = aIsPlayerSide;
                isPlayerChar = aIsPlayerChar;

                scale = aScale;
                if (0 < aAddTime)
                {
                    lifeCnt += (int)(aAddTime / (1000f / Def.FPS));
                }

                damage = aDamage;
                digits = 0;
                // The do-while always counts at least one digit, so 0 has 1 digit and 1234 has 4.
                do
                {
                    aDamage = aDamage / 10;
                    digits++;
                } while (aDamage != 0);

                // Sets the defaults first; each listed EType then only overrides the colour and
                // flags. Heal, Buff and MaPlus clear isDamage, which selects the rising path in
                // Draw and skips the hit reaction. PoisonDamage sets isPoison, and BigDamage sets
                // isBigDamage for the reaction call. Any type not listed keeps the defaults.
                rgb = -1;
                w = KEY_DIR_12;
                h = KEY_DIR_24;
                isDamage = true;
                isPoison = false;
                isBigDamage = false;
                switch (aType)
                {
                   case CBtlCharParam.ActResult.EType.BigDamage:
                        rgb = unchecked((int)0xFFFF4FFF);
                        isBigDamage = true;
                        break;
                    case CBtlCharParam.ActResult.EType.NormalDamage:
                        rgb = -1;
                        break;
                    case CBtlCharParam.ActResult.EType.SmallDamage:
                        rgb = unchecked((int)0xFFA0A0A0);
                        break;
                    case CBtlCharParam.ActResult.EType.Heal:
                        rgb = unchecked((int)0xFF37FF46);
                        isDamage = false;
                        break;

                    case CBtlCharParam.ActResult.EType.Buff:
                        rgb = unchecked((int)0xFF00E0FF);
                        isDamage = false;
                        break;

                    case CBtlCharParam.ActResult.EType.PoisonDamage:
                        rgb = unchecked((int)0xFF6050FF);
                        isPoison = true;
                        break;
                    case CBtlCharParam.ActResult.EType.MaPlus:
                        rgb = unchecked((int)0xFFFF0000);
                        isDamage = false;
                        break;
                    case CBtlCharParam.ActResult.EType.Debuff:
                        rgb = unchecked((int)0xFFEA71FF);
                        break;
                }

                // Player characters get 70 added to the scale, while other characters lose
                // KEY_DIR_3. w and h are resized only when the adjusted scale differs from 100;
                // for example, a player with aScale 100 gets w × 170 / 100. The scale field keeps
                // the value from before this adjustment.
                aScale -= aIsPlayerChar ? -70 : KEY_DIR_3;
                if (aScale != 100)
                {
                    w = w * aScale / 100;
                    h = h * aScale / 100;
                }

                // Centres the digit row on cx. The ones digit starts at cx + digits·w/2 − w, and
                // each higher digit sits w further left, so 3 digits span roughly cx − 1.5w to cx
                // + 1.5w. scaleX and scaleY express w and h as percentages of a 24×36 glyph.
                int x = digits * w;
                this.x = cx + (x / 2 - w);
                y = cy - h / 2;
                scaleX = (int)(100f * w / 24f);
                scaleY = (int)(100f * h / 36f);


                // Picks a random drift angle between 30 and 40 degrees. The speed grows with the
                // digit count as 0.6 + 0.5·digits, so 3 digits move 2.1 per frame, split into cos
                // and sin components.
                double f = UnityEngine.Random.Range(30f, 40f) * Math.PI / 180f;
                float s = (0.6f + digits * 0.5f);
                moveCnt = 0;
                moveX = (float)(Math.Cos(f) * s);
                moveY = (float)(Math.Sin(f) * s);
                gravity = 0;

                // Staggers the digits. Digit i starts at −i × (40 ms in frames), so the ones digit
                // appears first and each higher digit follows 40 ms later; at 50 FPS the starts
                // are 0, −2 and −4.
                drawCnt = new int[digits];
                for (int i = 0; i < digits; i++)
                {
                    drawCnt[i] = 0 - i * (int)(40f / (1000f / Def.FPS));
                }
            }

            /// <summary>
            /// Advances the number by one frame. It returns true only on the first frame after the
            /// wait, because drawCnt[0] is 0 on that frame and is incremented straight away. A
            /// later Reset sets drawCnt back to 0, so the signal can fire again.
            /// </summary>
            public bool Update(bool aIsAlpha = false)
            {
                bool isDispStart = false;
                if (motionWaitCnt > 0)
                {
                    motionWaitCnt--;
                    // The reaction fires once, on the frame the counter reaches zero, and only for
                    // damage types. The reaction call is skipped when the character has no
                    // display.
                    if (motionWaitCnt == 0 && isDamage)
                    {
                        CBtlCharDisp disp = CBtlBase.mBattle.GetDisp(chNo);
                        if (disp != null)
                        {
                            disp.OnDamageMothion(isBigDamage);
                        }
                    }
                }

                if (waitCnt > 0)
                {
                    waitCnt--;
                }
                else
                {
                    if (drawCnt[0] == 0)
                    {
                        isDispStart = true;
                    }
                    moveCnt++;

                    // Walks the same digit count that Reset computed, adding one to every digit
                    // counter, including those still negative from the stagger.
                    int damage = this.damage;
                    int digit = 0;
                    do
                    {
                        damage = damage / 10;
                        drawCnt[digit] += 1;
                        digit++;
                    } while (damage != 0);

                    // The fade follows the most significant digit, which is the last to appear.
                    // Its alpha falls linearly from 100 at lifeCnt/2 to 0 at lifeCnt. For example,
                    // with lifeCnt 50 the half is 25; a count of 40 gives wk 10 and alpha 40, and
                    // a count of 50 gives 0.
                    if (aIsAlpha)
                    {
                        int i = digit - 1;
                        int alphaCnt = (lifeCnt / 2);
                        if (alphaCnt < drawCnt[i])
                        {
                            int wk = alphaCnt - (drawCnt[i] - alphaCnt);
                            if (wk < 0) wk = 0;
                            float f = (float)wk / (float)alphaCnt;
                            this.alpha = ((int)(100 * f));
                        }
                    }
                }

                return isDispStart;
            }

            /// <summary>
            /// Draws from the ones digit upward, stepping left by w, and skips any digit whose
            /// counter is still negative. Digit 0 uses sprite 1053 and digits 1–9 use 1054 to 1062.
            /// Offsets are subtracted from the position, so a positive oy moves the sprite toward
            /// smaller y.
            /// </summary>
            public void Draw(int aChrX, int aChrY)
            {
                if (waitCnt <= 0)
                {
                    int damage = this.damage;
                    int x = aChrX + this.x;
                    int y = aChrY + this.y;
                    int digit = 0;
                    do
                    {
                        int n = damage % 10;
                        damage = damage / 10;
                        if (0 <= drawCnt[digit])
                        {
                            int id = n == 0 ? 1053 : 1054 + (n - 1);
                            int ox = 0;
                            int oy = 0;
                            // During the first jumpCnt frames, oy follows sin(f·π)·jumpHeight. It
                            // is 0 at the start, peaks at jumpHeight halfway through and returns
                            // to 0. When the count equals jumpCnt, the modulo gives f = 0, which
                            // also yields 0.
                            if (drawCnt[digit] <= jumpCnt)
                            {
                                float f = (float)(drawCnt[digit] % jumpCnt) / (float)jumpCnt;
                                oy = (int)(Math.Sin(f * 180f * Math.PI / 180f) * jumpHeight);
                            }

                            // 毒ダメージ
                            if (isPoison)
                            {
                                // After the jump, a poison number makes one smaller swing of
                                // amplitude jumpHeight/1.5, taken from the negative half of the
                                // sine for f from 1 to 2. Once moveCnt passes two jump lengths, oy
                                // decreases with an accelerating term. gravity grows by 0.005 for
                                // each drawn digit on every Draw.
                                int wk = drawCnt[digit] - jumpCnt;
                                if (wk > 0)
                                {
                                    float f = 1f + (float)((int)(wk / 1)) / (float)jumpCnt;
                                    if (f <= 2f)
                                    {
                                        oy += (int)(Math.Sin(f * 180f * Math.PI / 180f) * jumpHeight / 1.5);
                                    }
                                }
                                int wk2 = moveCnt - jumpCnt;
                                if (wk2 > jumpCnt)
                                {
                                    oy -= (int)(wk2 * 1 + (wk2 * gravity));
                                    gravity += 0.005f;
                                }
                            }
                            // ダメージ表記
                            else if (isDamage)
                            {
                                // After the jump, ordinary damage moves along the drift vector,
                                // and the gravity term pulls against the vertical part. gravity
                                // grows by 0.01 per drawn digit per Draw, so numbers with more
                                // digits curve sooner. The horizontal sign stays positive only for
                                // a player-side non-player character or an enemy-side player
                                // character.
                                int wk = moveCnt - jumpCnt;
                                if (wk > 0)
                                {
                                    ox += (int)(wk * moveX);
                                    oy += (int)((wk * moveY) - (wk * gravity));
                                    gravity += 0.01f;
                                    if (!isPlayerSide)
                                    {
                                        ox = -ox;
                                    }
                                    if (isPlayerChar)
                                    {
                                        ox = -ox;
                                    }
                                }
                            }
                            else
                            {
                                // Heal, buff and MaPlus numbers make the same secondary swing as
                                // poison. After that, oy grows instead of shrinking, so these
                                // numbers drift away in the opposite direction to poison.
                                int wk = drawCnt[digit] - jumpCnt;
                                if (wk > 0)
                                {
                                    float f = 1f + (float)((int)(wk / 1)) / (float)jumpCnt;
                                    if (f <= 2f)
                                    {
                                        oy += (int)(Math.Sin(f * 180f * Math.PI / 180f) * jumpHeight / 1.5);
                                    }
                                }

                                int wk2 = moveCnt - jumpCnt;
                                if (wk2 > jumpCnt)
                                {
                                    oy += (int)(wk2 * 1 + (wk2 * gravity));
                                    gravity += 0.005f;
                                }
                            }

                            // Colour comes from Reset, alpha from Update's fade, and scaleX and
                            // scaleY from the adjusted glyph size.
                            CBtlBase.g.mdSpriteDrawColor(id, x - ox, y - oy, rgb, alpha, scaleX, scaleY, false);
                        }
                        digit++;
                        x = x - w;
                    } while (damage != 0);
                }
            }

            /// <summary>
            /// The number is finished once every digit counter has reached lifeCnt. If the
            /// character's param reports dead, a number still waiting finishes at once and is never
            /// shown. Otherwise, counters below lifeCnt/2 jump to that half, which starts the fade
            /// immediately and cuts the remaining time. A missing param takes the normal path.
            /// </summary>
            public bool IsFinish(int aChNo)
            {
                CBtlCharParam param = CBtlBase.mBattle.GetParam(aChNo);
                if (param != null && param.IsDead)
                {
                    if(0 < waitCnt)
                    {
                        return true;
                    }
                    else
                    {
                        for (int digit = 0; digit < digits; digit++)
                        {
                            if (drawCnt[digit] < lifeCnt / 2)
                            {
                                drawCnt[digit] = lifeCnt / 2;
                            }
                        }
                    }
                }
                for (int digit = 0; digit < digits; digit++)
                {
                    if(drawCnt[digit] < lifeCnt)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// A damage number plus an optional critical mark that pops above it. The owner calls
        /// Update and then Draw each frame, and removes the entry when IsFinish returns true.
        /// </summary>
        class DamageDisp
        {
            public int chNo;
            public bool isPlayerSide;
            public bool isPlayerChar;
            public CBtlCharParam.ActResult.EType type;
            public DamageNumber mother;

            public bool isCritical;
            public bool isCriticalDisp;

            public int criticalScaleCnt;

            public int cx;
            public int cy;
            public int cw;
            public int ch;

            public DamageDisp(int aChrNo, bool aIsPlayerSide, bool aIsPlayerChar, CBtlCharParam.ActResult.EType aType, int aDamage, bool aIsCritical, int aX, int aY, float aWaitTime = 0)
            {
                chNo = aChrNo;
                isPlayerSide = aIsPlayerSide;
                isPlayerChar = aIsPlayerChar;
                type = aType;
                // Uses fixed timing: scale 100, a 120 ms jump, height KEY_DIR_20 and a 1000 ms
                // life, combined with the caller's wait.
                mother = new DamageNumber(aChrNo, aIsPlayerSide, aIsPlayerChar, aType, aDamage, aX, aY, aWaitTime, 100, 120, KEY_DIR_20, 1000);

                isCritical = aIsCritical;
                isCriticalDisp = false;

                criticalScaleCnt = 0;

                cx = aX;
                cy = aY;
                // The mark's width and height are read once here, from the CriticalMark pattern.
                GameLib aGameLib = g.gameLibWork;
                cw = CBtlBase.g.get_ptn_width(aGameLib, (int)EffectPartsId.CriticalMark);
                ch = CBtlBase.g.get_ptn_height(aGameLib, (int)EffectPartsId.CriticalMark);
            }

            /// <summary>
            /// True only for the small, normal and big damage types; poison, heal, buff, MaPlus and
            /// debuff give false.
            /// </summary>
            public bool IsDamage { get { return type == CBtlCharParam.ActResult.EType.SmallDamage || type == CBtlCharParam.ActResult.EType.NormalDamage || type == CBtlCharParam.ActResult.EType.BigDamage; } }

            /// <summary>
            /// Returns true only on the frame the digits first appear, taken from
            /// mother.Update(true), which also applies the fade. On that frame the callback runs
            /// first, and then a critical hit starts its mark. This happens only when a callback
            /// was given and criticalScaleCnt is still 0, so the pop plays once. The counter then
            /// advances until it is one past 300 ms in frames.
            /// </summary>
            public bool Update(Action<DamageDisp> aFirstCallBack)
            {
                bool isFinish = false;

                if (mother.Update(true))
                {
                    isFinish = true;
                    if (aFirstCallBack != null)
                    {
                        aFirstCallBack(this);
                        if (isCritical && !isCriticalDisp && criticalScaleCnt == 0)
                        {
                            isCriticalDisp = true;
                        }
                    }
                }

                if (isCritical && isCriticalDisp && criticalScaleCnt <= (int)(300f / (1000f / Def.FPS)))
                {
                    criticalScaleCnt++;
                }

                return isFinish;
            }

            /// <summary>
            /// Reads the character position on every call, so the number and the mark follow a
            /// moving character.
            /// </summary>
            public void Draw()
            {
                int x;
                int y;
                getChrPos(chNo, out x, out y);

                mother.Draw(x, y);

                if (isCritical && isCriticalDisp)
                {
                    int scale = 100;
                    // The mark's scale is 100 + sin(f·π)·80, peaking at 180 halfway through 300
                    // ms. On the first Draw after the counter passes the limit, the mark is drawn
                    // once more at 100 and then switched off.
                    if (criticalScaleCnt <= (int)(300f / (1000f / Def.FPS)))
                    {
                        float f = (float)criticalScaleCnt / (int)(300f / (1000f / Def.FPS));
                        scale += (int)(Math.Sin(f * 180f * Math.PI / 180f) * 80);
                    }
                    else
                    {
                        isCriticalDisp = false;
                    }

                    // Centres the mark on cx, KEY_DIR_SHARP above cy, using the measured pattern
                    // size scaled to the current scale.
                    int px = x + cx;
                    int py = y + cy - KEY_DIR_SHARP;
                    int cw = this.cw * scale / 100;
                    int ch = this.ch * scale / 100;
                    int left = px - cw / 2;
                    int top = py - ch / 2;

                    CBtlBase.g.mdSpriteDrawColor((int)EffectPartsId.CriticalMark, left, top, -1, 100, scale, scale, false);
                }
            }

            public bool IsFinish()
            {
                if (mother.IsFinish(chNo))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// One dropped medal. The constructor fixes the start and effect positions, the effect id
        /// and a random point. IsFinish reports true once execCnt reaches drawCnt, and IsWait is
        /// true while waitCnt is positive. The struct never changes either counter after
        /// construction.
        /// </summary>
        struct DropDisp
        {
            public EDropType type;
            public float sx;
            public float sy;
            public float px;
            public float py;
            public float tx;
            public float ty;
            public int drawCnt;
            public int execCnt;
            public int waitCnt;

            public float effx;
            public float effy;
            public int effId;
            public bool isEffPlayed;

            public DropDisp(int aX, int aY, gameSystem.CBtlMenuCtrl.EDropType aType, int aDrawCnt, int aWaitCnt = 0)
            {
                type = aType;
                sx = aX;
                // The start point is 64 above the given y. The effect id is chosen per medal type,
                // and any type other than Bronze, Silver or Gold keeps CommonMedal.
                sy = aY - 64;

                //メルダを出す位置の調整
                effx = aX;
                effy = aY - 16;
                effId = (int)EffectPartsId.CommonMedal; //バトルのメルダのエフェクトでも良いのですが、念の為共通エフェクトを使用
                switch (type)
                {
                    case EDropType.Bronze: effId = (int)EffectPartsId.CommonMedal; break;
                    case EDropType.Silver: effId = (int)EffectPartsId.CommonMedalSilver; break;
                    case EDropType.Gold: effId = (int)EffectPartsId.CommonMedalGold; break;
                }
                isEffPlayed = false;

                tx = 72;
                ty = 16;
                // The int overload of Range excludes 512, so px lies between sx − 255 and sx +
                // 256, while py is sy + 256. The target tx, ty is fixed at (72,16) for every drop.
                px = sx + 256 - UnityEngine.Random.Range(0, 512);
                py = sy + 256;
                drawCnt = aDrawCnt;
                execCnt = 0;
                waitCnt = aWaitCnt;
            }

            /// <summary>
            /// A drawCnt of 0 or less counts as finished immediately.
            /// </summary>
            public bool IsFinish()
            {
                if (drawCnt <= execCnt)
                {
                    return true;
                }
                return false;
            }

            public bool IsWait() { return 0 < waitCnt; }
        }

        /// <summary>
        /// Chooses which stored target an action uses. _tagNo[0] is also returned by
        /// getPlayerSideTarget, and _tagNo[1] by getEnemySideTarget. Skills aimed at friends use
        /// _tagNo[0].
        /// </summary>
        public int getActionTarget(ESelectorAction aAct, int aChNo)
        {
            CBtlCharParam param = CBtlBase.mBattle.GetParam(aChNo);
            if (param != null && aAct != ESelectorAction.None && aAct != ESelectorAction.Escape && aAct != ESelectorAction.PreMotion && aAct != ESelectorAction.Cancel && aAct != ESelectorAction.Pass)
            {
                int skillId;
                int skillLv;
                if (param.SelectorActionToIDLv(aAct, out skillId, out skillLv))
                {
                    if (PARAM_ACTION.IsAccess(skillId))
                    {
                        ActionRange target = PARAM_ACTION[skillId].range;
                        if (target == ActionRange.SingleFriend || target == ActionRange.RandomFriend || target == ActionRange.AllFriend)
                        {
                            return _tagNo[0];
                        }
                        else if (target == ActionRange.Self)
                        {
                            // Self uses the slot for the acting character's own side.
                            return _tagNo[param.IsPlayerSide? 0 : 1];
                        }
                        else if (target == ActionRange.Single)
                        {
                            // Single prefers _tagNo[1] when it is 0 or more and otherwise falls
                            // back to _tagNo[0].
                            return _tagNo[1] >= 0 ? _tagNo[1] : _tagNo[0];
                        }
                    }
                }
            }
            // Every other case uses the enemy-side slot: a missing param, a non-skill action, an
            // unresolved or inaccessible skill id, or any other range.
            return _tagNo[1];
        }

        public int getPlayerSideTarget() { return _tagNo[0]; }
        public int getEnemySideTarget() { return _tagNo[1]; }

        void OrderRun()
        {
            switch (m_eOrderStep)
            {
                case EZ_ORDER_STEP.INIT:
                    break;
                case EZ_ORDER_STEP.IDLE:

                    break;
                case EZ_ORDER_STEP.CHANGE:

                    break;

            }
        }

        void DrawOrder()
        {
        }

        /// <summary>
        /// Gives every order tap the same colour value.
        /// </summary>
        void ResetOrderColor()
        {
            for (int i = 0; i < _order_tap.Length; i++)
            {
                _order_tap[i].color = unchecked((int)0xFF7F7F7F);
            }
        }

        int getCmdMP(ECmd aCmd, ESelectorAction aAct, int aChNo)
        {
            return 0;
        }

        bool isUseCmdMP(ESelectorAction aAct, int aChNo)
        {
            return true;
        }

        /// <summary>
        /// A character without a param counts as dead, while IsCanTrans, IsTrans and IsChrManual
        /// return false in that case.
        /// </summary>
        bool IsChrDead(int aChNo)
        {
            CBtlCharParam param = CBtlBase.mBattle.GetParam(aChNo);
            return param != null ? param.IsDead : true;
        }

        bool IsCanTrans(int aChNo)
        {
            CBtlCharParam param = CBtlBase.mBattle.GetParam(aChNo);
            if (param != null)
            {
                return param.IsTransGaugeFull;
            }
            return false;
        }

        bool IsTrans(int aChNo)
        {
            CBtlCharParam param = CBtlBase.mBattle.GetParam(aChNo);
            if (param != null)
            {
                return param.IsTransing;
            }
            return false;
        }

        bool IsChrManual(int aChNo)
        {
            CBtlCharParam param = CBtlBase.mBattle.GetParam(aChNo);
            return param != null ? param.IsManual : false;
        }
        bool IsChrDisconnect(int aChNo)
        {
            return false;
        }

        /// <summary>
        /// The getChr helpers all zero both outputs first, so the outputs are defined even without
        /// a display. They then truncate the position to int and return IsPlayerSide. A false
        /// result alone does not tell an enemy-side character from a missing display.
        /// </summary>
        static bool getChrPos(int aChNo, out int aX, out int aY)
        {
            CBtlCharDisp disp = CBtlBase.mBattle.GetDisp(aChNo);
            aY = aX = 0;
            if (disp != null)
            {
                aX = (int)disp.PosX;
                aY = (int)disp.PosY;
                return disp.IsPlayerSide;
            }
            return false;
        }

        static bool getChrBasePos(int aChNo, out int aX, out int aY)
        {
            CBtlCharDisp disp = CBtlBase.mBattle.GetDisp(aChNo);
            aY = aX = 0;
            if (disp != null)
            {
                aX = (int)disp.BasePos.x;
                aY = (int)disp.BasePos.y;
                return disp.IsPlayerSide;
            }
            return false;
        }

        static bool getChrEffectPos(int aChNo, out int aX, out int aY)
        {
            CBtlCharDisp disp = CBtlBase.mBattle.GetDisp(aChNo);
            aY = aX = 0;
            if (disp != null)
            {
                aX = (int)disp.EffectPosX;
                aY = (int)disp.EffectPosY;
                return disp.IsPlayerSide;
            }
            return false;
        }

        static bool getChrCursorPos(int aChNo, out int aX, out int aY)
        {
            CBtlCharDisp disp = CBtlBase.mBattle.GetDisp(aChNo);
            aY = aX = 0;
            if (disp != null)
            {
                aX = (int)disp.CursorPosX;
                aY = (int)disp.CursorPosY;
                return disp.IsPlayerSide;
            }
            return false;
        }

        static bool getChrCursorOffset(int aChNo, out int aX, out int aY)
        {
            CBtlCharDisp disp = CBtlBase.mBattle.GetDisp(aChNo);
            aY = aX = 0;
            if (disp != null)
            {
                aX = (int)disp.CursorOffset.x;
                aY = (int)disp.CursorOffset.y;
                return disp.IsPlayerSide;
            }
            return false;
        }

        /// <summary>
        /// Supplies the offset that ActionNameDisp.Draw adds to place the name popup.
        /// </summary>
        static bool getChrHeadOffset(int aChNo, out int aX, out int aY)
        {
            CBtlCharDisp disp = CBtlBase.mBattle.GetDisp(aChNo);
            aY = aX = 0;
            if (disp != null)
            {
                aX = (int)disp.HeadOffset.x;
                aY = (int)disp.HeadOffset.y;
                return disp.IsPlayerSide;
            }
            return false;
        }

        /// <summary>
        /// Maps a menu command to a selector action; Attack maps to FreeMin. Unlisted commands give
        /// None, which getActionTarget treats as a non-skill action.
        /// </summary>
        ESelectorAction getCmdSelectorAction(ECmd aCmd)
        {
            switch (aCmd)
            {
                case ECmd.Attack: return ESelectorAction.FreeMin;
                case ECmd.SuperTrans: return ESelectorAction.Trans;
                case ECmd.SuperMagic: return ESelectorAction.Super;
                case ECmd.Pass: return ESelectorAction.Pass;
                case ECmd.FreeMagic1: return ESelectorAction.Free1;
                case ECmd.FreeMagic2: return ESelectorAction.Free2;
                case ECmd.FreeMagic3: return ESelectorAction.Free3;
                case ECmd.FreeMagic4: return ESelectorAction.Free4;
                case ECmd.FreeMagic5: return ESelectorAction.Free5;
            }
            return ESelectorAction.None;
        }

        /// <summary>
        /// Names longer than 8 characters are cut to their first 8. Unknown ids return the dummy
        /// string, as in getActionIDDesc, which does not truncate.
        /// </summary>
        public string getActionIDName(int aActID)
        {
            if (PARAM_ACTION.IsAccess(aActID))
            {
                if (PARAM_ACTION[aActID].name.Length > 8)
                {
                    return PARAM_ACTION[aActID].name.Substring(0, 8);
                }
                else
                {
                    return PARAM_ACTION[aActID].name;
                }
            }
            return MSG.DUMMY_STRING_4;
        }

        public string getActionIDDesc(int aActID)
        {
            if (PARAM_ACTION.IsAccess(aActID))
            {
                return PARAM_ACTION[aActID].desc;
            }
            return MSG.DUMMY_STRING_4;
        }

        ESelectorAction getSelectorAction(int aChNo)
        {
            CBtlCharParam param = CBtlBase.mBattle.GetParam(aChNo);
            return param != null ? param.SelectAction : ESelectorAction.None;
        }

        /// <summary>
        /// Falls back to FreeMin, the same action getCmdSelectorAction gives for Attack.
        /// </summary>
        ESelectorAction getOrderAction(int aChNo, int aType)
        {
            CBtlCharParam param = CBtlBase.mBattle.GetParam(aChNo);
            return param != null ? param.GetOrderAction(aType) : ESelectorAction.FreeMin;
        }

        /// <summary>
        /// Fills _charDisp for every player and, only when aIsEnemy is true, for every enemy,
        /// indexed by each param's SerialNo. Each SerialNo must be a valid index. The move
        /// controllers start at the same full values, so the bars begin already matching.
        /// </summary>
        void initCharDisp(bool aIsEnemy)
        {
            Action<CBtlCharParam> initDisp = (CBtlCharParam aParam) =>
            {
                int no = aParam.SerialNo;
                _charDisp[no].hp = aParam.HpMax; //初期は満タンに
                _charDisp[no].hpMax = aParam.HpMax;
                _charDisp[no].mp = aParam.MpMax;
                _charDisp[no].mpMax = aParam.MpMax;
                _charDisp[no].condition = BuffFlg.Nil;
                _charDisp[no].hpMove.Init(_charDisp[no].hp);
                _charDisp[no].mpMove.Init(_charDisp[no].mp);
            };

            CBtlCharParam[] target = mBattle.PlayerParam;
            target.ForEach((param)=>
            {
                initDisp(param);
            });

            if (aIsEnemy)
            {
                target = mBattle.EnemyParam;
                target.ForEach((param) =>
                {
                    initDisp(param);
                });
            }
        }

        /// <summary>
        /// Returns false when no m_NewUI exists, so callers need no null check of their own.
        /// </summary>
        public bool IsSpellListActive()
        {
            if (m_NewUI != null)
            {
                return m_NewUI.IsListActive();
            }
            else
            {
                return false;
            }
        }

        public class BuffFlgOrType
        {
            public EffectAbilityType type;
        }

        /// <summary>
        /// Dims the screen with fade level 127 before drawing the dialog and text, so both appear
        /// over the dim layer. DialogDraw receives the tap state and window counter by ref and
        /// updates them from frame to frame. The warning line is drawn 80 below the dialog's Y
        /// setting.
        /// </summary>
        void DrawLastContinueWindow(bool bTrg = true)
        {
            //窓を表示
            CBtlBase.g.mdFadeDraw(127);

            int _off_y = CLayoutSetting.DialogY;

            CMenuBase.DialogDraw(ref _step2_tap, bTrg, ref m_iWinCount);

            //文字描画（最後の挑戦です）
            CBtlBase.g.mdStringSize(KEY_DIR_8);
            CBtlBase.g.mdStringColor(unchecked((int)0xFFEB0B35));
            CBtlBase.g.mdStringDraw(Msg.MSG.BATTLE_CONTINUE_LAST_CHECK, 568, _off_y + 80, 1);
        }

        partial class CutInCh
        {

            public int _dirChNo;
            public string _dirName;
            public int _dirChainNum;
            public string _dirDesc;
        }



    }


}
