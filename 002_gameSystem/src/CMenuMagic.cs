/*
 * Draws and runs the magic screens for compose and for evolution. Both keep the chosen magic as a
 * 1-based index into the user's magic list, where 0 means none. For compose, the helpers sum the
 * exp the chosen materials would give, the medal cost and the level that would result. The draw
 * routine and the compose-button check read those helpers every frame. Evolution is a step machine
 * in EvolutionRun, rendered by EvolutionDraw on the same _step value, and it must be entered
 * through EvolutionBegin so the material slots exist.
 */
using System;

public partial class gameSystem
{
    private partial class CMenuMagic : CMenuBase
    {
        /// <summary>
        /// Renders the whole compose screen each frame: the target window with level and exp
        /// preview, the material list, exp and medal totals, the material window, and error text
        /// and the compose button. It only reads state, so it can run whenever the compose phase is
        /// drawn. When aIsTap is false, the button is never shown as disabled and no input area is
        /// requested.
        /// </summary>
        private void _drawCompose(bool aIsTap)
        {
            int winX = CLayoutSetting.MagicCompose.WinBaseX;
            int winY = CLayoutSetting.MagicCompose.WinBaseY;
            MdWinDrawParts aParts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Dark);
            CMenuBase.g.mdWindowDraw(winX, winY, CLayoutSetting.MagicCompose.WinBaseW, CLayoutSetting.MagicCompose.WinBaseH, ref aParts, -1, 0x64);
            int aX = winX + CLayoutSetting.MagicCompose.HeadBaseX;
            int aY = winY + CLayoutSetting.MagicCompose.HeadBaseY;
            int mImageW = CLayoutSetting.MagicCompose.HeadBaseW;
            int mImageH = CLayoutSetting.MagicCompose.HeadBaseH;
            // The header text is centred on the header sprite: the width and height are halved to
            // give its mid-point.
            CMenuBase.g.mdSpriteDraw(938, aX, aY, 100, 100, 0);
            CMenuBase.g.mdStringSize(KEY_DIR_8);
            CMenuBase.g.mdStringColor(-13172736);
            CMenuBase.g.mdStringDraw(Msg.MSG.COMPOSE_MAGIC_BASE_HEAD, aX + (mImageW / 2), aY + (mImageH / 2), 1);
            // _composeMagic is 1-based, so any positive value names a real entry at index
            // _composeMagic - 1, and 0 falls through to the placeholder icon and tap prompts.
            if (0 < this._composeMagic)
            {
                int magicIndex = this._composeMagic - 1;
                int aId = CMenuBase.g._workUser.MagicId(magicIndex);
                CMenuBase.g.mdIconFullDraw(SIconCtrl.EType.Magic, aId, winX + CLayoutSetting.MagicCompose.IconBaseX, winY + CLayoutSetting.MagicCompose.IconBaseY, PARAM_ACTION[aId].rare, PARAM_ACTION[aId].attr, 89, -1, 100);
                if (CMenuBase.g._workUser.MagicIsEquip(magicIndex))
                {
                    CMenuBase.g.mdIconMarkDraw(EIconMark.Equip, winX + CLayoutSetting.MagicCompose.IconBaseX, winY + CLayoutSetting.MagicCompose.IconBaseY, 89, -1, 100);
                }
                string magicName = CMenuBase.g._workUser.MagicName(magicIndex);
                CMenuBase.g.mdStringSize(KEY_DIR_8);
                CMenuBase.g.mdStringColor(-13172736);
                CMenuBase.g.mdStringDraw(magicName, winX + CLayoutSetting.MagicCompose.MagicNameX, winY + CLayoutSetting.MagicCompose.MagicNameY, 0);
                // aExp holds the value from MagicLevel here, not an exp amount. It also serves as
                // the fallback maximum when the action id has no parameter entry, so the text then
                // reads like "lv/lv".
                int aExp = CMenuBase.g._workUser.MagicLevel(magicIndex);
                int aMaxLv = aExp;
                if (PARAM_ACTION.IsAccess(aId))
                {
                    aMaxLv = PARAM_ACTION[aId].lvMax;
                }
                CMenuBase.g.mdStringSize(KEY_DIR_6);
                CMenuBase.g.mdStringColor(-13172736);
                CMenuBase.g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL_DOT + aExp + "/" + aMaxLv, winX + CLayoutSetting.MagicCompose.LevelX, winY + CLayoutSetting.MagicCompose.LevelY, 0);
                int mImageX = winX + CLayoutSetting.MagicCompose.ExpBarX;
                int mImageY = winY + CLayoutSetting.MagicCompose.ExpBarY;
                // Only a magic that can still level up gets the exp preview, the remaining-exp
                // count and the level forecast. Otherwise the plain gauge in the else branch is
                // drawn.
                if (CMenuBase.g._workUser.IsMagicLevelUp(magicIndex))
                {
                    int levelUpExp = CMenuBase.g._workUser.MagicLevelUpExp(magicIndex);
                    int aBeforeExp = CMenuBase.g._workUser.MagicExp(magicIndex);
                    // afterExp is the current exp plus what every selected material would add, for
                    // the gauge to animate from before to after.
                    int afterExp = aBeforeExp + this._composeExp(this._composeMaterial);
                    CMenuBase.g.mdDrawExpGage(mImageX, mImageY, aBeforeExp, levelUpExp, afterExp, DrawCnt, -13172736);
                    int nextX = winX + CLayoutSetting.MagicCompose.NextLvX;
                    int nextY = winY + CLayoutSetting.MagicCompose.NextLvY;
                    CMenuBase.g.mdStringSize(KEY_DIR_6);
                    CMenuBase.g.mdStringColor(-15314294);
                    CMenuBase.g.mdStringDraw(Msg.MSG.COMPOSE_MAGIC_NEXT_LEVEL, nextX, nextY, 0);
                    nextX += CLayoutSetting.MagicCompose.NextLvW;
                    // This turns afterExp into just the gained amount, so restExp below equals
                    // levelUpExp minus the projected total. For example, levelUpExp 500, before
                    // 300 and gain 150 gives 50 still needed, while a gain of 250 would give -50,
                    // clamped to 0.
                    afterExp -= aBeforeExp;
                    int restExp = levelUpExp - (aBeforeExp + afterExp);
                    if (restExp < 0)
                    {
                        restExp = 0;
                    }
                    CMenuBase.g.mdStringColor(-13172736);
                    CMenuBase.g.mdStringDraw(string.Format("{0:#,0}", restExp), nextX, nextY, 0);
                    // The level forecast appears only when the user holds enough medals for this
                    // compose, so the player is not shown a result they cannot pay for.
                    if (CMenuBase.g._workUser.Medal >= this._composeMedal())
                    {
                        // _composeLevel repeats the exp total, so the forecast and the gauge
                        // always agree on the same materials.
                        int composeLevel = this._composeLevel();
                        int levelUpX = winX + CLayoutSetting.MagicCompose.LevelUpX;
                        int levelUpY = winY + CLayoutSetting.MagicCompose.LevelUpY;
                        CMenuBase.g.mdStringSize(KEY_DIR_6);
                        CMenuBase.g.mdStringColor(-15314294);
                        CMenuBase.g.mdStringDraw(Msg.MSG.COMPOSE_MAGIC_NOW_LEVEL, levelUpX, levelUpY, 0);
                        CMenuBase.g.mdStringDraw(Msg.MSG.COMPOSE_MAGIC_COMPOSE_LEVEL, levelUpX + CLayoutSetting.MagicCompose.LevelUpW, levelUpY, 0);
                        levelUpY += CLayoutSetting.MagicCompose.LevelUpH;
                        CMenuBase.g.mdStringSize(KEY_DIR_6);
                        CMenuBase.g.mdStringColor(-13172736);
                        CMenuBase.g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL + aExp + "       ⇒", levelUpX, levelUpY, 0);
                        CMenuBase.g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL + composeLevel, levelUpX + CLayoutSetting.MagicCompose.LevelUpW, levelUpY, 0);
                    }
                }
                else
                {
                    int exp = CMenuBase.g._workUser.MagicExp(magicIndex);
                    // A magic that cannot level up gets its current exp passed as both the value
                    // and the limit, with no gain.
                    CMenuBase.g.mdDrawExpGage(mImageX, mImageY, exp, exp, 0, DrawCnt, -13172736);
                }
            }
            else
            {
                CMenuBase.g.mdIconFullDrawDummy(SIconCtrl.EType.Magic, winX + CLayoutSetting.MagicCompose.IconBaseX, winY + CLayoutSetting.MagicCompose.IconBaseY, 89, -1, 100);
                // Both prompt lines share one anchor and are drawn 14 above and 14 below it.
                int msgX = (winX + CLayoutSetting.MagicCompose.IconBaseX) + KEY_DIR_MAX;
                int msgY = (winY + CLayoutSetting.MagicCompose.IconBaseY) + KEY_DIR_MAX;
                CMenuBase.g.mdStringSize(KEY_DIR_4);
                CMenuBase.g.mdStringColor(-1);
                CMenuBase.g.mdStringDraw(Msg.MSG.COMPOSE_MAGIC_TAP_MSG_0, msgX, msgY - 14, 9);
                CMenuBase.g.mdStringDraw(Msg.MSG.COMPOSE_MAGIC_TAP_MSG_1, msgX, msgY + 14, 9);
            }
            aX = winX + CLayoutSetting.MagicCompose.Head2BaseX;
            aY = winY + CLayoutSetting.MagicCompose.Head2BaseY;
            mImageW = CLayoutSetting.MagicCompose.Head2BaseW;
            mImageH = CLayoutSetting.MagicCompose.Head2BaseH;
            CMenuBase.g.mdSpriteDraw(939, aX, aY, 100, 100, 0);
            this._compMagicList.Draw();
            int expX = winX + CLayoutSetting.MagicCompose.ExpX;
            int expY = winY + CLayoutSetting.MagicCompose.ExpY;
            // Recomputed here even when no target is chosen, in which case _composeExp returns 0.
            int expText = this._composeExp(this._composeMaterial);
            int length = expText.ToString("D").Length;
            // Right-aligns the number by guessing its drawn width: digits times KEY_DIR_1, plus 5
            // for each thousands comma, with 0x60 as the smallest shift. A 7-digit value like
            // 1,234,567 has (7-1)/3 = 2 commas, so 10 is added to the digit width.
            int expShift = Math.Max(CLayoutSetting.MagicCompose.ExpW - ((KEY_DIR_1 * length) + (5 * ((length - 1) / 3))), 0x60);
            CMenuBase.g.mdSpriteDraw(943, winX + CLayoutSetting.MagicCompose.ExpBaseX, winY + CLayoutSetting.MagicCompose.ExpBaseY, 100, 100, 0);
            CMenuBase.g.mdStringSize(KEY_DIR_6);
            CMenuBase.g.mdStringColor(-13172736);
            CMenuBase.g.mdStringDraw(Msg.MSG.COMPOSE_ITEM_NEED_EXP, expX, expY, 0);
            CMenuBase.g.mdStringColor(-13172736);
            CMenuBase.g.mdStringDraw(string.Format("{0:#,0}", expText), expX + expShift, expY, 0);
            int costX = winX + CLayoutSetting.MagicCompose.CostX;
            int costY = winY + CLayoutSetting.MagicCompose.CostY;
            int medalText = this._composeMedal();
            int medalLength = medalText.ToString("D").Length;
            // Same width estimate as the exp figure, applied to the medal cost and passed into
            // mdDrawNeedMedal as its shift.
            int costShift = Math.Max(CLayoutSetting.MagicCompose.CostW - ((KEY_DIR_1 * medalLength) + (5 * ((medalLength - 1) / 3))), 0x60);
            CMenuBase.g.mdSpriteDraw(943, winX + CLayoutSetting.MagicCompose.CostBaseX, winY + CLayoutSetting.MagicCompose.CostBaseY, 100, 100, 0);
            CMenuBase.g.mdDrawNeedMedal(costX, costY, medalText, DrawCnt, KEY_DIR_6, -13172736, KEY_DIR_30, -7, costShift);
            int matX = CLayoutSetting.MagicCompose.WinMatX;
            int matY = CLayoutSetting.MagicCompose.WinMatY;
            MdWinDrawParts matParts = new MdWinDrawParts(EWinType.WinZ1, EWinWall.Dark);
            CMenuBase.g.mdWindowDraw(matX, matY, CLayoutSetting.MagicCompose.WinMatW, CLayoutSetting.MagicCompose.WinMatH, ref matParts, -1, 0x64);
            int matHeadX = matX + CLayoutSetting.MagicCompose.HeadMatX;
            int matHeadY = matY + CLayoutSetting.MagicCompose.HeadMatY;
            int matHeadW = CLayoutSetting.MagicCompose.HeadMatW;
            int matHeadH = CLayoutSetting.MagicCompose.HeadMatH;
            CMenuBase.g.mdSpriteDraw(940, matHeadX, matHeadY, 100, 100, 0);
            CMenuBase.g.mdStringSize(KEY_DIR_8);
            CMenuBase.g.mdStringColor(-13172736);
            CMenuBase.g.mdStringDraw(Msg.MSG.COMPOSE_MAGIC_MAT_HEAD, matHeadX + (matHeadW / 2), matHeadY + (matHeadH / 2), 1);
            CMenuBase.g.mdDrawUserMedal(CLayoutSetting.MagicCompose.WinCoinX, CLayoutSetting.MagicCompose.WinCoinY);
            // The error line shows at most one message: "level max" takes priority over "not
            // enough medals". Nothing is shown when no target is chosen.
            if (0 < this._composeMagic)
            {
                int composeIndex = this._composeMagic - 1;
                int errorX = CLayoutSetting.MagicCompose.ErrorX;
                int errorY = CLayoutSetting.MagicCompose.ErrorY;
                if (!CMenuBase.g._workUser.IsMagicLevelUp(composeIndex))
                {
                    CMenuBase.g.mdStringSize(KEY_DIR_12);
                    CMenuBase.g.mdStringColor(-1373387);
                    CMenuBase.g.mdStringDraw(Msg.MSG.COMPOSE_MAGIC_LEVEL_MAX, errorX, errorY, 0);
                }
                else if (CMenuBase.g._workUser.Medal < this._composeMedal())
                {
                    CMenuBase.g.mdDrawNotEnoughMedal(errorX, errorY, KEY_DIR_12, -1373387);
                }
            }
            // The button is reset to Positive every frame before the disable check, so it does not
            // stay disabled once the conditions are met again.
            this._compose_tap[0].SetPtnNo(ETapNew.Square, ETapNewState.Positive);
            if (aIsTap && !this._isCanCompose())
            {
                this._compose_tap[0].SetPtnNo(ETapNew.Square, ETapNewState.Disable);
            }
            CMenuBase.g.mdTapDraw(ref this._compose_tap, aIsTap, -1, -1, 100, 100);
            if (aIsTap)
            {
                // Registers the 0x70-square tap area over the target icon under id KEY_DIR_20. It
                // matches the unscaled 0x70 icon size used when sizing material icons.
                CMenuBase.g.mdInputAreaReq(KEY_DIR_20, CLayoutSetting.MagicCompose.WinBaseX + CLayoutSetting.MagicCompose.IconBaseX, CLayoutSetting.MagicCompose.WinBaseY + CLayoutSetting.MagicCompose.IconBaseY, 0x70, 0x70);
            }
        }

        /// <summary>
        /// Draws material slot aIdx of the compose list at (aX, aY). An empty or out-of-range slot
        /// is read as 0 through SafeGet, becomes index -1, and gets the empty-slot sprite.
        /// </summary>
        private void _drawSelectCompose(int aIdx, int aX, int aY, bool aIsSelect)
        {
            int index = ArrayExtension.SafeGet<int>(this._composeMaterial, aIdx, 0) - 1;
            if (0 <= index)
            {
                int aScl = CLayoutSetting.MagicCompose.SelectIconScale;
                // Only the slot currently playing the push animation is rescaled; every other slot
                // uses SelectIconScale as is.
                if (this._compMagicList.PushAnimeIndex == aIdx)
                {
                    aScl = (CLayoutSetting.MagicCompose.SelectIconScale * this._compMagicList.PushAnimeScale) / 100;
                }
                int id = CMenuBase.g._workUser.MagicId(index);
                int aCol = -1;
                int iconSize = (0x70 * aScl) / 100;
                int baseSize = (0x70 * CLayoutSetting.MagicCompose.SelectIconScale) / 100;
                // Keeps a shrunken icon centred in its normal box. For example, with
                // SelectIconScale 80 and PushAnimeScale 90, aScl is 72, baseSize is 112*80/100 =
                // 89, iconSize is 112*72/100 = 80, and offset is (89-80)/2 = 4.
                int offset = (baseSize - iconSize) / 2;
                CMenuBase.g.mdIconFullDraw(SIconCtrl.EType.Magic, id, aX + offset, aY + offset, PARAM_ACTION[id].rare, PARAM_ACTION[id].attr, aScl, aCol, 100);
                // The level and equip marks stay at the unshifted position and base scale, so they
                // do not pulse with the icon.
                CMenuBase.g.mdDrawMagicIconLevel(aX, aY, CMenuBase.g._workUser.MagicLevel(index), CLayoutSetting.MagicCompose.SelectIconScale, -1);
                CMenuBase.g.mdDrawMagicIconEquip(aX, aY, index, CLayoutSetting.MagicCompose.SelectIconScale, -1);
            }
            else
            {
                CMenuBase.g.mdSpriteDraw(942, aX, aY, 100, 100, 0);
            }
        }

        /// <summary>
        /// Compose is allowed only with a target that can still level up, a first material slot
        /// that is filled, and enough medals for _composeMedal. The first slot is the only one
        /// checked for being filled.
        /// </summary>
        private bool _isCanCompose()
        {
            if ((((0 < this._composeMagic) && CMenuBase.g._workUser.IsMagicLevelUp(this._composeMagic - 1)) && (this._composeMaterial[0] != 0)) && (this._composeMedal() <= CMenuBase.g._workUser.Medal))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds up the exp the given material slots would feed the target. Each filled slot adds
        /// its parameter composeExp plus the exp already stored in that magic, doubled when its
        /// attr matches the target's. For example, composeExp 100 and stored exp 50 with a matching
        /// attr gives 300. The result is 0 without a target or when the target id has no parameter
        /// entry, and slots whose id has no entry are skipped.
        /// </summary>
        private int _composeExp(int[] aMaterial)
        {
            int total = 0;
            if (0 < this._composeMagic)
            {
                int index = this._composeMagic - 1;
                int id = CMenuBase.g._workUser.MagicId(index);
                if (PARAM_ACTION.IsAccess(id))
                {
                    foreach (int material in aMaterial)
                    {
                        if (0 < material)
                        {
                            int materialIndex = material - 1;
                            int materialId = CMenuBase.g._workUser.MagicId(materialIndex);
                            if (PARAM_ACTION.IsAccess(materialId))
                            {
                                int exp = PARAM_ACTION[materialId].composeExp + CMenuBase.g._workUser.MagicExp(materialIndex);
                                if (PARAM_ACTION[id].attr == PARAM_ACTION[materialId].attr)
                                {
                                    exp *= 2;
                                }
                                total += exp;
                            }
                        }
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// The cost is a per-rarity rate taken from the target's rarity, times the number of filled
        /// material slots. With 3 materials and an N target, it is 3 * MagicComposeMedalN. It stays
        /// 0 until the compose tutorial flag is cleared, without a target, or for a rarity the
        /// switch does not list.
        /// </summary>
        private int _composeMedal()
        {
            if ((0 < this._composeMagic) && CMenuTutorial.IsClear(GameClearFlg.TUTO_MENU_MAGIC_COMPOSE))
            {
                int medal = 0;
                int count = 0;
                int index = this._composeMagic - 1;
                int id = CMenuBase.g._workUser.MagicId(index);
                int level = CMenuBase.g._workUser.MagicLevel(index);
                if (PARAM_ACTION.IsAccess(id))
                {
                    switch (PARAM_ACTION[id].rare)
                    {
                        case RareType.N:
                            medal = CGameSetting.MagicComposeMedalN;
                            break;

                        case RareType.NN:
                            medal = CGameSetting.MagicComposeMedalNN;
                            break;

                        case RareType.R:
                            medal = CGameSetting.MagicComposeMedalR;
                            break;

                        case RareType.SR:
                            medal = CGameSetting.MagicComposeMedalSR;
                            break;

                        case RareType.SSR:
                            medal = CGameSetting.MagicComposeMedalSSR;
                            break;

                        case RareType.UR:
                            // UR takes its rate from the setting named MagicComposeMedalSSSR.
                            medal = CGameSetting.MagicComposeMedalSSSR;
                            break;
                    }
                    foreach (int material in this._composeMaterial)
                    {
                        if (0 < material)
                        {
                            count++;
                        }
                    }
                }
                return (medal * count);
            }
            return 0;
        }

        /// <summary>
        /// Predicts the target's level after compose. It steps the level up while the projected
        /// total reaches the next threshold, and stops at lvMax. With no target it returns 0; for a
        /// magic that cannot level up, it returns the current level.
        /// </summary>
        private int _composeLevel()
        {
            if (0 < this._composeMagic)
            {
                int index = this._composeMagic - 1;
                int aId = CMenuBase.g._workUser.MagicId(index);
                int aExp = CMenuBase.g._workUser.MagicLevel(index);
                if (CMenuBase.g._workUser.IsMagicLevelUp(index))
                {
                    int nextExp = CMenuBase.g._workUser.MagicLevelUpExp(index);
                    int exp = CMenuBase.g._workUser.MagicExp(index);
                    int totalExp = exp + this._composeExp(this._composeMaterial);
                    int level = aExp;
                    // totalExp is never reduced inside the loop, so each threshold from
                    // MagicNextExp is compared with the full projected total.
                    while (nextExp <= totalExp)
                    {
                        level++;
                        // The cap is checked before the next threshold is fetched, so the returned
                        // level never exceeds lvMax.
                        if (PARAM_ACTION[aId].lvMax <= level)
                        {
                            break;
                        }
                        nextExp = CMenuBase.g._workUser.MagicNextExp(aId, level);
                    }
                    return level;
                }
                return aExp;
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds the compose material slots from the magic list's selection: each selected magic
        /// j with order number n is written as j + 1 into slot n - 1. For example, SelectNum[4] = 2
        /// puts 5 into aMaterial[1].
        /// </summary>
        private void _composeSelectMaterial(int[] aMaterial)
        {
            // Clearing first means a slot whose magic was deselected ends up empty and not stale.
            for (int i = 0; i < aMaterial.Length; i++)
            {
                aMaterial[i] = 0;
            }
            for (int j = 0; j < this._magicList.SelectMax; j++)
            {
                // Order numbers beyond the slot count are dropped silently, not written out of
                // range.
                if ((0 < this._magicList.SelectNum[j]) && ((this._magicList.SelectNum[j] - 1) < aMaterial.Length))
                {
                    aMaterial[this._magicList.SelectNum[j] - 1] = j + 1;
                }
            }
        }

        /// <summary>
        /// Enters the evolution screen with no magic chosen and a fresh set of empty material
        /// slots. It sets Phase 3 and step 0 so EvolutionRun and EvolutionDraw start at the main
        /// screen. It must run before EvolutionRun, which reads _evolutionMaterial.
        /// </summary>
        private void EvolutionBegin()
        {
            this._evolutionMagic = 0;
            if (this._evolutionMaterial != null)
            {
                this._evolutionMaterial = null;
            }
            this._evolutionMaterial = new EvoMat[CGameSetting.MagicEvolutionMax];
            for (int i = 0; i < CGameSetting.MagicEvolutionMax; i++)
            {
                this._evolutionMaterial[i] = new EvoMat(0);
            }
            this.EvolutionListUp();
            base.Phase = 3;
            this._step = 0;
            CMenuBase.g._backGround.ChangeScroll();
        }

        /// <summary>
        /// Leaves evolution by going back to the normal background and Phase 1. It drops the
        /// material slots, so EvolutionBegin is needed before evolution is used again.
        /// </summary>
        private void EvolutionEnd()
        {
            CMenuBase.g._backGround.ChangeNormal(0);
            this._evolutionMaterial = null;
            base.Phase = 1;
        }

        /// <summary>
        /// Recomputes the evolved id and the required material ids for the chosen magic. It always
        /// clears every slot first, so a missing target or a magic with no valid evolution leaves
        /// all slots empty and _evolutionAfterId at 0 or an invalid id. Slots 0 to 4 are written
        /// directly, so MagicEvolutionMax must be at least five.
        /// </summary>
        private void EvolutionListUp()
        {
            for (int i = 0; i < this._evolutionMaterial.Length; i++)
            {
                this._evolutionMaterial[i].Init();
            }
            this._evolutionAfterId = 0;
            if (0 < this._evolutionMagic)
            {
                int index = this._evolutionMagic - 1;
                int aId = CMenuBase.g._workUser.MagicId(index);
                if (PARAM_ACTION.IsAccess(aId))
                {
                    this._evolutionAfterId = PARAM_ACTION[aId].evoId;
                    if (PARAM_ACTION.IsAccess(this._evolutionAfterId))
                    {
                        this._evolutionMaterial[0].SetId(PARAM_ACTION[aId].material1);
                        this._evolutionMaterial[1].SetId(PARAM_ACTION[aId].material2);
                        this._evolutionMaterial[2].SetId(PARAM_ACTION[aId].material3);
                        this._evolutionMaterial[3].SetId(PARAM_ACTION[aId].material4);
                        this._evolutionMaterial[4].SetId(PARAM_ACTION[aId].material5);
                    }
                }
            }
        }

        /// <summary>
        /// Runs one frame of the evolution step machine and returns true only when the exit tap
        /// (0x13) is pressed on the main step. Steps go 0 (main), 1 (pick a magic), 2 (confirm
        /// dialog), 3 (apply), 4 (play the direct), 5 (wait for the coin spend), then back to 0.
        /// _btnCnt counts held frames, and reaching _btnMax opens a detail view.
        /// </summary>
        private bool EvolutionRun()
        {
            switch (this._step)
            {
                case 0:
                    CMenuBase.g.mdShowBtmText(Msg.MSG.BTM_MAGIC_EVOLUTION);
                    {
                        // Area KEY_DIR_20 is checked first: a trigger opens the picker, while
                        // holding it opens the detail of the current magic. Area KEY_DIR_21 is
                        // read only when area 20 has no input, and holding it opens the detail of
                        // the evolved id.
                        bool isTrg = CMenuBase.g.mdInputAreaIsTrg(KEY_DIR_20);
                        bool isBtn = CMenuBase.g.mdInputAreaIsBtn(KEY_DIR_20);
                        if (!isTrg)
                        {
                            if (!isBtn)
                            {
                                isTrg = CMenuBase.g.mdInputAreaIsTrg(KEY_DIR_21);
                                isBtn = CMenuBase.g.mdInputAreaIsBtn(KEY_DIR_21);
                                // A fresh trigger on area 21 only resets the hold counter, so a
                                // tap there does nothing.
                                if (isTrg)
                                {
                                    this._btnCnt = 0;
                                    break;
                                }
                                if (isBtn)
                                {
                                    this._btnCnt++;
                                    if (this._btnMax <= this._btnCnt)
                                    {
                                        this._btnCnt = 0;
                                        if (0 < this._evolutionAfterId)
                                        {
                                            ButtonOK();
                                            this._magicDetail.Open(this._evolutionAfterId, KEY_DIR_25, -1, -1, -1, -1);
                                        }
                                    }
                                    break;
                                }
                                // Any frame without a hold resets the counter, so the detail opens
                                // only after _btnMax frames held without a break.
                                this._btnCnt = 0;
                                switch (CMenuBase.g.mdTapCtrl(ref this._evolution_tap))
                                {
                                    case 10:
                                        // Moving on to the confirm dialog needs every condition in
                                        // _isCanEvolution. m_iWinCount is reset so the dialog
                                        // drawing starts from zero.
                                        if (this._isCanEvolution())
                                        {
                                            base.m_iWinCount = 0;
                                            this._step = 2;
                                        }
                                        break;

                                    case 0x13:
                                        return true;
                                }
                                break;
                            }
                            this._btnCnt++;
                            if (this._btnMax <= this._btnCnt)
                            {
                                this._btnCnt = 0;
                                if (0 < this._evolutionMagic)
                                {
                                    int index = this._evolutionMagic - 1;
                                    ButtonOK();
                                    this._magicDetail.Open(CMenuBase.g._workUser.MagicId(index), KEY_DIR_25, CMenuBase.g._workUser.MagicLevel(index), CMenuBase.g._workUser.MagicExp(index), CMenuBase.g._workUser.MagicLevelUpExp(index), index);
                                }
                            }
                            break;
                        }
                        // The picker opens only when at least one owned magic can evolve;
                        // otherwise an error sound and a 3000 message are shown. Magics that
                        // cannot evolve are disabled in the list so they cannot be picked.
                        if (this._isEvolution())
                        {
                            ButtonOK();
                            this.MagicBegin(1, DetailMode.LontTap, false, true, KEY_DIR_20, 0, 0, 0, 0, 0, 0, 89, -1, KEY_DIR_3);
                            for (int i = 0; i < CMenuBase.g._workUser.MagicCnt; i++)
                            {
                                if (!CMenuBase.g._workUser.IsMagicEvolution(i))
                                {
                                    this.MagicDisable(i);
                                }
                            }
                            this._step = 1;
                        }
                        else
                        {
                            ButtonSound(0x12f);
                            base.ErrorDisp(Msg.MSG.ERROR_MAGIC_CANT_EVOLUTION, null, 3000f);
                        }
                        this._btnCnt = 0;
                        break;
                    }

                case 1:
                    CMenuBase.g.mdShowBtmText(Msg.MSG.BTM_MAGIC_LIST);
                    if (!this.MagicRun())
                    {
                        // Backing out sets not_flip_cnt to 1 before closing the list, and the
                        // current choice is kept.
                        if (CMenuBase.g.mdTapCtrl(ref this._back_tap) == KEY_DIR_7)
                        {
                            CMenuBase.g.gameLibWork.not_flip_cnt = 1;
                            this.MagicEnd(false);
                            this._step = 0;
                        }
                    }
                    else
                    {
                        base.Result = this.MagicResult();
                        if (0 <= base.Result)
                        {
                            // The list result is 0-based, so 1 is added to match the 1-based
                            // _evolutionMagic, and the materials are reloaded for the new choice.
                            this._evolutionMagic = base.Result + 1;
                            this.EvolutionListUp();
                            this.MagicEnd(false);
                            this._step = 0;
                        }
                    }
                    break;

                case 2:
                    CMenuBase.g.mdHideBtmText(false);
                    switch (CMenuBase.g.mdTapCtrl(ref this._ok_ng_tap))
                    {
                        case 10:
                            this._step = 0;
                            break;

                        case 11:
                            this._step = 3;
                            break;
                    }
                    break;

                // Applies the evolution in one frame: it replaces the magic, removes the materials
                // and starts the direct. It reads the medal cost before EvolutionListUp, because
                // that call recomputes _evolutionAfterId from the replaced magic and would change
                // the price.
                case 3:
                    CMenuBase.g._workUser.MagicReplace(this._evolutionMagic - 1, this._evolutionAfterId);
                    this._evolutionUseMedal = this._evolutionMedal();
                    for (int j = this._evolutionMaterial.Length - 1; 0 <= j; j--)
                    {
                        if (0 < this._evolutionMaterial[j].index)
                        {
                            int indexId = this._evolutionMaterial[j].index - 1;
                            CMenuBase.g._workUser.MagicRemoveAt(indexId);
                            // Removing an entry before the target shifts the target down by one,
                            // so _evolutionMagic is decremented to keep it on the evolved magic.
                            // For example, a target value 6 (index 5) with a material at index 2
                            // removed becomes 5.
                            if (indexId < (this._evolutionMagic - 1))
                            {
                                this._evolutionMagic--;
                            }
                        }
                    }
                    this.EvolutionListUp();
                    CMenuDirect.Init("M_SINKA");
                    CMenuBase.g.event_compose_level = -1;
                    // The direct starts on the target's final 0-based index after all removals.
                    CMenuDirect.Start(this._evolutionMagic - 1, true);
                    this._step = 4;
                    break;

                case 4:
                    // The save and the coin spend only happen once the direct has finished. The
                    // medals stored in step 3 are what get charged.
                    if (!CMenuDirect.Run())
                    {
                        CMenuDirect.Exit();
                        CMenuTutorial.FirstClear(GameClearFlg.TUTO_MENU_MAGIC_EVOLUTION);
                        CServerBridge.Save(false);
                        CServerBridge.CoinUse(this._evolutionUseMedal);
                        this._step = 5;
                    }
                    break;

                case 5:
                    // Control returns to the main step only after the coin spend reports it is
                    // done.
                    if (CServerBridge.CoinUseWait())
                    {
                        this._step = 0;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Draws the frame that matches the current _step of EvolutionRun. Steps 2 to 5 draw the
        /// main screen with aIsTap forced to false, so it takes no taps while a dialog, direct or
        /// wait is running.
        /// </summary>
        private void EvolutionDraw(bool aIsTapTrg)
        {
            switch (this._step)
            {
                case 0:
                    CMenuBase.g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_EVOLUTION_MAGIC);
                    this._drawEvolution(aIsTapTrg);
                    break;

                case 1:
                    CMenuBase.g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_SELECT_FREE_MAGIC);
                    this.MagicDraw(0, 0, 0, 0, true);
                    CMenuBase.g.mdTapDraw(ref this._back_tap, aIsTapTrg, -1, -1, 100, 100);
                    break;

                case 2:
                    {
                        CMenuBase.g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_EVOLUTION_MAGIC);
                        this._drawEvolution(false);
                        CMenuBase.g.mdFadeDraw(0x7f);
                        int mX = CLayoutSetting.DialogX;
                        int mY = CLayoutSetting.DialogY;
                        // The dialog is drawn before its text, and the shared window counter is
                        // passed by ref so the dialog can advance it.
                        CMenuBase.DialogDraw(ref this._ok_ng_tap, aIsTapTrg, ref base.m_iWinCount);
                        bool isEquip = false;
                        bool isRare = false;
                        // A warning is raised if any material slot with a valid id is equipped or
                        // rare, and each warning line moves the next one down by KEY_DIR_16.
                        foreach (EvoMat mat in this._evolutionMaterial)
                        {
                            if (PARAM_ACTION.IsAccess(mat.id))
                            {
                                if (CMenuBase.g._workUser.MagicIsEquip(mat.index - 1))
                                {
                                    isEquip = true;
                                }
                                if (PARAM_ACTION[mat.id].IsRare())
                                {
                                    isRare = true;
                                }
                            }
                        }
                        int medal = this._evolutionMedal();
                        CMenuBase.g.mdStringSize(KEY_DIR_12);
                        CMenuBase.g.mdStringColor(-13172736);
                        CMenuBase.g.mdStringDraw(string.Format(Msg.MSG.EVOLUTION_NEED_SPEC, medal), mX + 300, mY + 0x60, 1);
                        CMenuBase.g.mdStringDraw(Msg.MSG.EVOLUTION_LAST_CHECK, mX + 300, mY + 0x60 + KEY_DIR_20, 1);
                        mY = mY + 0x60 + USER_KEY_BUTTON_MAX + KEY_DIR_4;
                        CMenuBase.g.mdStringColor(-1373387);
                        if (isEquip)
                        {
                            CMenuBase.g.mdStringDraw(Msg.MSG.EVOLUTION_ALERT_EQUIP, mX + 300, mY, 1);
                            mY += KEY_DIR_16;
                        }
                        if (isRare)
                        {
                            CMenuBase.g.mdStringDraw(Msg.MSG.EVOLUTION_ALERT_RARE, mX + 300, mY, 1);
                            mY += KEY_DIR_16;
                        }
                        break;
                    }
                case 3:
                case 4:
                    CMenuBase.g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_EVOLUTION_MAGIC);
                    this._drawEvolution(false);
                    break;

                case 5:
                    CMenuBase.g.mdFadeDraw(0x7f);
                    CMenuBase.g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_EVOLUTION_MAGIC);
                    this._drawEvolution(false);
                    break;
            }
        }

        private void _drawEvolution(bool aIsTap)
        {
        }

        /// <summary>
        /// Evolution needs a chosen magic that IsCanMagicEvolution accepts, an evolved id with a
        /// parameter entry, every required material filled, and enough medals for the cost.
        /// </summary>
        private bool _isCanEvolution()
        {
            if ((((0 < this._evolutionMagic) && CMenuBase.g._workUser.IsCanMagicEvolution(this._evolutionMagic - 1)) && (PARAM_ACTION.IsAccess(this._evolutionAfterId) && this._isEvolutionMaterial())) && (this._evolutionMedal() <= CMenuBase.g._workUser.Medal))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fails on the first slot that has a valid required id but no assigned magic (index 0 or
        /// less). Slots whose id has no parameter entry count as not needed, so a magic that needs
        /// no materials passes.
        /// </summary>
        private bool _isEvolutionMaterial()
        {
            foreach (EvoMat mat in this._evolutionMaterial)
            {
                if (PARAM_ACTION.IsAccess(mat.id) && (mat.index <= 0))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The cost depends on the rarity of the evolved id, not the current one. It is 0 when that
        /// id has no parameter entry or its rarity is not listed in the switch.
        /// </summary>
        private int _evolutionMedal()
        {
            int medal = 0;
            if (PARAM_ACTION.IsAccess(this._evolutionAfterId))
            {
                switch (PARAM_ACTION[this._evolutionAfterId].rare)
                {
                    case RareType.N:
                        medal = CGameSetting.MagicEvolutionMedalN;
                        break;

                    case RareType.NN:
                        medal = CGameSetting.MagicEvolutionMedalNN;
                        break;

                    case RareType.R:
                        medal = CGameSetting.MagicEvolutionMedalR;
                        break;

                    case RareType.SR:
                        medal = CGameSetting.MagicEvolutionMedalSR;
                        break;

                    case RareType.SSR:
                        medal = CGameSetting.MagicEvolutionMedalSSR;
                        break;

                    case RareType.UR:
                        // UR takes its rate from the setting named MagicEvolutionMedalSSSR, the
                        // same pattern as the compose cost.
                        medal = CGameSetting.MagicEvolutionMedalSSSR;
                        break;
                }
            }
            return medal;
        }

        /// <summary>
        /// True as soon as any owned magic can evolve, and false for an empty list. It gates
        /// opening the picker in step 0.
        /// </summary>
        private bool _isEvolution()
        {
            for (int i = 0; i < CMenuBase.g._workUser.MagicCnt; i++)
            {
                if (CMenuBase.g._workUser.IsMagicEvolution(i))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
