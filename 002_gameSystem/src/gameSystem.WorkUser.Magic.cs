/*
 * Reads and updates the player's saved data in gameSystem.WorkUser: magic girls and their rank,
 * owned magic and super magic, items, friends, quest and stage progress, stage appearances,
 * catalogues, memory books and awakening. Party member slots, girls' free-magic slots and party
 * super-magic slots refer to list entries by 1-based index, with 0 meaning empty, so both removal
 * methods renumber those references as the lists shrink. Entries taken from lists and arrays are
 * changed and then stored back. Indexes are checked against list bounds and ids against the PARAM_
 * tables with IsAccess, falling back to defaults such as 0, -1, 1 or a placeholder name. Quest
 * clears decide stage clears and stage clears decide world clears, and the new markers roll up
 * through the same chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
    public partial struct WorkUser
    {
        // ----------------------------------------------------------
        // プロパティ的なメソッド
        // ----------------------------------------------------------

        // 魔法少女のランク
        public EMagicGirlRank MagicGirlRank(int aIndex)
        {
            // Bronze is the result when the index is out of range, when the girl's id has no
            // PARAM_MAGICGIRL row, or when the score stays below the Silver threshold.
            EMagicGirlRank retRank = EMagicGirlRank.Bronze;

            if (0 <= aIndex && aIndex < magicGirlList.Count)
            {
                // magicGirlを取得
                WorkMagicGirl magicGirl = magicGirlList[aIndex];
                int magicGirlId = magicGirl.id;

                if (PARAM_MAGICGIRL.IsAccess(magicGirlId))
                {
                    // Score is level times 3, plus a bonus for the girl's rarity, plus each free
                    // magic's rarity weight times its level. Example: a level 40 SR girl with an R
                    // free magic at Lv5 (3*5) and an SSR one at Lv2 (5*2) scores 120+60+15+10 =
                    // 205, which lands in Gold (180 to 289); 400 and up gives Mithril and 290 and
                    // up gives Platina.
                    int score = magicGirl.level * 3;

                    // rare
                    switch (PARAM_MAGICGIRL[magicGirlId].rare)
                    {
                        case RareType.N: score += 0; break;
                        case RareType.NN: score += 0; break;
                        case RareType.R: score += 0; break;
                        case RareType.SR: score += 60; break;
                        // SSR adds the constant KEY_ALL_WORK_IDX, the same constant that serves as
                        // the Silver threshold further down.
                        case RareType.SSR: score += KEY_ALL_WORK_IDX; break;
                        case RareType.UR: score += 180; break;
                    }

                    // フリースペルLvの合計Lv×rareのランク底上げ値
                    for (int i = 0; i < magicGirl.GetFreeMagicMax; i++)
                    {
                        // Each free-magic slot is looked up by girl index and slot number; slots
                        // whose id has no PARAM_ACTION row add nothing to the score.
                        int freeMagicId = FreeMagicId(aIndex, i);
                        int freeMagicLevel = FreeMagicLevel(aIndex, i);

                        if (PARAM_ACTION.IsAccess(freeMagicId))
                        {
                            // A rarity outside the switch keeps the weight of 1.
                            int addScore = 1;
                            switch (PARAM_ACTION[freeMagicId].rare)
                            {
                                case RareType.N: addScore = 1; break;
                                case RareType.NN: addScore = 2; break;
                                case RareType.R: addScore = 3; break;
                                case RareType.SR: addScore = 4; break;
                                case RareType.SSR: addScore = 5; break;
                                case RareType.UR: addScore = 6; break;
                            }

                            score += addScore * freeMagicLevel;
                        }
                    }

                    // スコアからランクを算出
                    if (400 <= score)
                    {
                        retRank = EMagicGirlRank.Mithril;
                    }
                    else if (290 <= score)
                    {
                        retRank = EMagicGirlRank.Platina;
                    }
                    else if (180 <= score)
                    {
                        retRank = EMagicGirlRank.Gold;
                    }
                    else if (KEY_ALL_WORK_IDX <= score)
                    {
                        retRank = EMagicGirlRank.Silver;
                    }
                }
            }

            return retRank;
        }

        // 魔法少女のランク文字列
        public string MagicGirlRankString(EMagicGirlRank aRank)
        {
            // Ranks not listed in the switch return Msg.MSG.DUMMY_STRING_4.
            string retStr = Msg.MSG.DUMMY_STRING_4;
            switch (aRank)
            {
                case EMagicGirlRank.Bronze: retStr = Msg.MSG.GIRL_RANK_BRONZE; break;
                case EMagicGirlRank.Silver: retStr = Msg.MSG.GIRL_RANK_SILVER; break;
                case EMagicGirlRank.Gold: retStr = Msg.MSG.GIRL_RANK_GOLD; break;
                case EMagicGirlRank.Platina: retStr = Msg.MSG.GIRL_RANK_PLATINA; break;
                case EMagicGirlRank.Mithril: retStr = Msg.MSG.GIRL_RANK_MITHRIL; break;
            }
            return retStr;
        }

        // パーティーのメンバーの魔法少女のindexを返す。
        public int PartyMemberMagicGirlIndex(int aPartyNo, int aMemberNo)
        {
            // The member slot stores a 1-based magicGirlList index, and 0 means empty. Example: a
            // stored 3 returns index 2, while 0 or a value above the list count returns -1.
            int memberIndex = partyArray[aPartyNo].member[aMemberNo];
            if (0 < memberIndex && memberIndex <= magicGirlList.Count)
            {
                return memberIndex - 1;
            }

            return -1;
        }

        // パーティーのメンバーの魔法少女のidを返す。
        public int PartyMemberMagicGirlId(int aPartyNo, int aMemberNo)
        {
            // An empty or out-of-range slot passes -1, and MagicId-style lookups with that index
            // fall to their defaults.
            return MagicGirlId(PartyMemberMagicGirlIndex(aPartyNo, aMemberNo));
        }

        // パーティーのメンバーの魔法少女のLevelを返す。
        public int PartyMemberMagicGirlLevel(int aPartyNo, int aMemberNo)
        {
            // An empty slot passes -1, which MagicGirlLevel receives as it stands.
            return MagicGirlLevel(PartyMemberMagicGirlIndex(aPartyNo, aMemberNo));
        }

        // パーティーのメンバーの魔法少女のランクを返す。
        public EMagicGirlRank PartyMemberMagicGirlRank(int aPartyNo, int aMemberNo)
        {
            // An empty slot passes -1, which MagicGirlRank turns into Bronze.
            return MagicGirlRank(PartyMemberMagicGirlIndex(aPartyNo, aMemberNo));
        }

        // パーティーの状態（編成されているか）を返す。リードが未編成ならメンバーはいないので、有効かはリードのみ判定すればいい。
        public bool IsPartyActive(int aPartyNo)
        {
            // Only the lead slot (member[0]) is checked, on the rule that a party with no lead has
            // no members.
            if (partyArray[aPartyNo].member[0] != 0)
            {
                return true;
            }

            return false;
        }

        // パーティーの必殺魔法のindexを返す。
        public int PartySuperMagicIndex(int aPartyNo)
        {
            // superMagic uses the same 1-based encoding into superMagicList, with 0 meaning none.
            int superMagicIndex = partyArray[aPartyNo].superMagic;
            if (0 < superMagicIndex && superMagicIndex <= superMagicList.Count)
            {
                return superMagicIndex - 1;
            }

            return -1;
        }

        // パーティーの必殺魔法のidを返す。
        public int PartySuperMagicId(int aPartyNo)
        {
            // With no super magic set, the -1 index makes SuperMagicId return 0.
            return SuperMagicId(PartySuperMagicIndex(aPartyNo));
        }

        // パーティーの必殺魔法のLevelを返す。
        // 必殺魔法が未設定(Lv=0)だと通常魔法Lv=0扱いになっているから 1 を返す処理を入れてる
        public int PartySuperMagicLevel(int aPartyNo)
        {
            int superMagicIndex = PartySuperMagicIndex(aPartyNo);
            // Reading the level directly is possible because PartySuperMagicIndex already bounded
            // the index; the unset case returns 1 so it lines up with SuperMagicLevel's default.
            if (0 <= superMagicIndex)
                return superMagicList[superMagicIndex].level;

            // 必殺魔法が未設定
            return 1;
        }

        // memberはpartyに編成されているか調べる
        // memberはworkのmagicGirlListのindex
        // parayにおけるindexを返す。編成されていないなら -1 を返す。
        public int IsPartyReader(int aIndex)
        {
            //リードを調べる
            for (int i = 0; i < partyArray.Length; ++i)
            {
                // Only slot 0 is compared, and the first party whose lead matches is returned. The
                // 0 < check keeps an empty slot from matching when aIndex is -1.
                if ((0 < partyArray[i].member[0])
                    && (aIndex + 1 == partyArray[i].member[0]))
                {
                    return i;
                }
            }

            return -1;
        }

        // memberはpartyに編成されているか調べる
        // memberはworkのmagicGirlListのindex
        // parayにおけるpartyのindexを返す。編成されていないなら -1 を返す。
        public int IsPartyMember(int aIndex)
        {
            //リード以外のメンバーを調べる
            for (int i = 0; i < partyArray.Length; ++i)
            {
                // Starting at 1 skips the lead slot, so a girl who only leads returns -1. The
                // result is the party number, not the slot.
                for (int j = 1; j < partyArray[i].member.Length; ++j)
                {
                    if ((0 < partyArray[i].member[j])
                        && (aIndex + 1 == partyArray[i].member[j]))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        // ----------------------------------------------------------
        // プロパティアクセス用インターフェイス
        // ----------------------------------------------------------
        // 魔法
        public int MagicCnt
        {
            get
            {
                return magicList.Count;
            }
        }

        // 所持数オーバーしているか判定を返す
        public bool IsMagicOver
        {
            get
            {
                // The check is true only when the count exceeds magicBox, so being exactly at
                // capacity is not over. MagicAdd does not look at magicBox, so this is how the
                // excess is detected.
                return magicBox < magicList.Count ? true : false;
            }
        }

        public int MagicAdd(int aId, int aPublishNo, DateTime aPublishDate)
        {
            if (PARAM_ACTION.IsAccess(aId))
            {
                // The new entry is appended with no capacity check, and its pictureBookNo is
                // entered in the magic catalogue. The return value is the index of the appended
                // entry; an unknown id returns -1 and adds nothing.
                magicList.Add(new WorkAction(aId, aPublishNo, aPublishDate));
                AddMagicCatalogue(PARAM_ACTION[aId].pictureBookNo);
                return MagicCnt - 1;
            }

            return -1;
        }

        public bool MagicRemoveAt(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                // それがエクストラスペルだったら、ならなかったフリースペルを 0にする。
                for (int magicGirlNo = 0; magicGirlNo < MagicGirlCnt; ++magicGirlNo)
                {
                    WorkMagicGirl work = magicGirlList[magicGirlNo];

                    for (int freeMagicNo = 0; freeMagicNo < work.GetFreeMagicMax; ++freeMagicNo)
                    {
                        // Free-magic slots hold aIndex+1 for the removed entry. Example: removing
                        // index 2 sets slots holding 3 to 0, lowers slots holding 5 to 4, and
                        // leaves slots holding 2 alone.
                        if ((aIndex + 1) == work.freeMagic[freeMagicNo])
                        {
                            work.freeMagic[freeMagicNo] = 0;
                        }
                        else if ((aIndex + 1) < work.freeMagic[freeMagicNo])
                        {
                            work.freeMagic[freeMagicNo]--;
                        }
                    }

                    // The changed girl entry has to be stored back into magicGirlList for the slot
                    // edits to stay.
                    magicGirlList[magicGirlNo] = work;
                }

                // The list shrinks only after every girl's references have been adjusted against
                // the old numbering.
                magicList.RemoveAt(aIndex);

                return true;
            }

            return false;
        }

        // 魔法を入れ替え
        public void MagicReplace(int aIndex, int aId)
        {
            if ((0 <= aIndex && aIndex < magicList.Count)&&
                ArrayExtension.IsAccess(PARAM_ACTION, aId))
            {
                // Only id, level and exp change, so flags such as isEquip, lock and publish data
                // stay with the slot. The new level is 1 and exp is 0.
                WorkAction action = magicList[aIndex];
                action.id = aId;
                action.level = 1;
                action.exp = 0;
                magicList[aIndex] = action;
            }
        }

        // 魔法をアンインストール。
        public void MagicClear()
        {
            // Removing from the end keeps the remaining indexes valid, and each call still clears
            // any free-magic slots that refer to the entry.
            for (int i = magicList.Count - 1; 0 <= i; --i)
            {
                MagicRemoveAt(i);
            }
        }

        public int MagicId(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                // An id with no PARAM_ACTION row returns 0, the same as a bad index, so callers
                // test 0 < id for validity.
                int id = magicList[aIndex].id;
                if (PARAM_ACTION.IsAccess(id))
                {
                    return id;
                }
            }

            return 0;
        }

        public int MagicLevel(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                return magicList[aIndex].level;
            }

            // An out-of-range index falls back to CGameSetting.MagicLevelMin.
            return CGameSetting.MagicLevelMin;
        }

        public int MagicLevelUp(int aIndex, int aUp)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                WorkAction action = magicList[aIndex];
                // The increase is applied first and then capped at the action's lvMax. Example:
                // lvMax 10, level 9, aUp 3 gives 10. An id with no row leaves the level uncapped.
                action.level += aUp;

                {
                    int actionId = action.id;

                    // Lv最大値制限
                    if (PARAM_ACTION.IsAccess(actionId) && PARAM_ACTION[actionId].lvMax < action.level)
                    {
                        action.level = PARAM_ACTION[actionId].lvMax;
                    }
                }

                magicList[aIndex] = action;
                // Returns the stored level after the cap. A bad index returns MagicLevelMin and
                // changes nothing.
                return magicList[aIndex].level;
            }

            return CGameSetting.MagicLevelMin;
        }

        // 魔法がレべルアップできるか
        public bool IsMagicLevelUp(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                int actionId = magicList[aIndex].id;
                if (PARAM_ACTION.IsAccess(actionId))
                {
                    // True only while the level is below lvMax; a bad index or an unknown id gives
                    // false.
                    if (magicList[aIndex].level < PARAM_ACTION[actionId].lvMax)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public int MagicExp(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                return magicList[aIndex].exp;
            }

            return 0;
        }

        // 現在のレベルからレベルアップに必要な経験値を返す
        public int MagicLevelUpExp(int aIndex)
        {
            // Returns the cumulative exp total that ends the current level, from MagicNextExp. A
            // bad index becomes id 0 and the minimum level.
            return MagicNextExp(MagicId(aIndex), MagicLevel(aIndex));
        }

        public int MagicExpUp(int aIndex, int aUp)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                WorkAction action = magicList[aIndex];
                // Negative aUp can lower exp, but never below 0.
                action.exp += aUp;
                if (action.exp < 0)
                {
                    action.exp = 0;
                }

                // The ceiling is the cumulative total for level 10, capped at the table length
                // inside MagicNextExp, so exp never goes past that total whatever the current
                // level.
                int nextExp = MagicNextExp(MagicId(aIndex), 10);
                if (nextExp < action.exp)
                {
                    action.exp = nextExp;
                }

                magicList[aIndex] = action;
                return magicList[aIndex].exp;
            }

            return 0;
        }

        public int MagicNextExp(int aId, int aLevel)
        {
            int retValue = 0;

            if (PARAM_ACTION.IsAccess(aId))
            {
                RareType rare = PARAM_ACTION[aId].rare;

                // Only rarity values 0 through 5 pick a table; anything else returns 0.
                if ((0 <= (int)rare) && ((int)rare <= 5))
                {
                    int[] upExp = null;

                    switch (rare)
                    {
                        case RareType.N: upExp = CGameSetting.MagicLevelUpExpN; break;
                        case RareType.NN: upExp = CGameSetting.MagicLevelUpExpNN; break;
                        case RareType.R: upExp = CGameSetting.MagicLevelUpExpR; break;
                        case RareType.SR: upExp = CGameSetting.MagicLevelUpExpSR; break;
                        case RareType.SSR: upExp = CGameSetting.MagicLevelUpExpSSR; break;
                        // UR uses the MagicLevelUpExpSSSR table.
                        case RareType.UR: upExp = CGameSetting.MagicLevelUpExpSSSR; break;
                        default: break;
                    }

                    if (upExp != null)
                    {
                        // The total is the sum of entries 0 through aLevel-1. Example: level 3
                        // adds upExp[0]+upExp[1]+upExp[2]. If the level is past the table, every
                        // entry is summed, and a level of 0 or below sums nothing and returns 0.
                        int addLevel = aLevel - 1;
                        if (upExp.Length <= addLevel)
                        {
                            addLevel = upExp.Length - 1;
                        }

                        for (int i = 0; i <= addLevel; i++)
                        {
                            retValue += upExp[i];
                        }
                    }
                }
            }

            return retValue;
        }

        public bool IsMagicEvolution(int aIndex)
        {
            // MagicId returns a nonzero id only after checking both the index and the PARAM_ACTION
            // row, so the row lookups below use a checked id.
            int id = MagicId(aIndex);
            if (0 < id)
            {
                int evoId = PARAM_ACTION[id].evoId;
                if (PARAM_ACTION.IsAccess(evoId))
                {
                    // Evolution needs a valid evoId and at least one of material1 through
                    // material5 naming an existing action.
                    if (PARAM_ACTION.IsAccess(PARAM_ACTION[id].material1))
                    {
                        return true;
                    }
                    if (PARAM_ACTION.IsAccess(PARAM_ACTION[id].material2))
                    {
                        return true;
                    }
                    if (PARAM_ACTION.IsAccess(PARAM_ACTION[id].material3))
                    {
                        return true;
                    }
                    if (PARAM_ACTION.IsAccess(PARAM_ACTION[id].material4))
                    {
                        return true;
                    }
                    if (PARAM_ACTION.IsAccess(PARAM_ACTION[id].material5))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsCanMagicEvolution(int aIndex)
        {
            if (IsMagicEvolution(aIndex))
            {
                int id = MagicId(aIndex);
                if (0 < id)
                {
                    // 進化元が最大Lvだと進化可能
                    if (PARAM_ACTION[id].lvMax <= MagicLevel(aIndex))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public string MagicName(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                int id = magicList[aIndex].id;
                if (PARAM_ACTION.IsAccess(id))
                {
                    return PARAM_ACTION[id].name;
                }
            }

            // A bad index or an unknown id returns the placeholder name.
            return "？？？？？";  // dummy
        }

        // 編成されているか判定
        public bool MagicIsEquip(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                // Reports the stored isEquip flag only. MagicEquipGirl is the method that looks
                // for the girl holding the magic.
                return magicList[aIndex].isEquip;
            }

            return false;
        }

        // 編成状態を設定
        public void MagicSetEquip(int aIndex, bool aIsEquip)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                WorkAction action = magicList[aIndex];
                action.isEquip = aIsEquip;
                magicList[aIndex] = action;
            }
        }

        public int MagicSaleMedal(int aIndex)
        {
            int id = MagicId(aIndex);
            if (0 < id)
            {
                // The price scales with level. Example: sellPrice 50 at level 3 gives 150. Invalid
                // entries give 0.
                return PARAM_ACTION[id].sellPrice * magicList[aIndex].level;
            }

            return 0;
        }

        public bool IsMagicNew(int aId)
        {
            // NEW判定
            if (PARAM_ACTION.IsAccess(aId) && (false == IsMagicCatalogue(PARAM_ACTION[aId].pictureBookNo)))
            {
                return true;
            }

            return false;
        }

        // aIndex は magicListのインデックスを渡してください。
        // メモ：フリースペルが装備している魔法が編成されていることとした。
        // aIndexの魔法がフリースペルに装備していなかったら、-1が返ってくる
        // フリースペルをはずしたら、空き( 0 or null )にしています。
        public int MagicEquipGirl(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                // The search runs only when isEquip is set, and it returns the first girl whose
                // free-magic slot holds aIndex+1, or -1 if none does.
                if (magicList[aIndex].isEquip)
                {
                    for (int i = 0; i < MagicGirlCnt; ++i)
                    {
                        WorkMagicGirl magicGirl = magicGirlList[i];
                        for (int j = 0; j < magicGirl.GetFreeMagicMax; ++j)
                        {
                            if ((aIndex + 1) == magicGirl.freeMagic[j])
                            {
                                return i;
                            }
                        }
                    }
                }
            }

            return -1;
        }

        public bool IsMagicLock(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                return magicList[aIndex].isLock;
            }
            return false;
        }

        public void MagicFlipLock(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                WorkAction action = magicList[aIndex];
                // FlipLock is called with false, and the entry is stored back.
                action.FlipLock(false);
                magicList[aIndex] = action;
            }
        }

        public void MagicSetLock(int aIndex, bool isLock)
        {
            if (0 <= aIndex && aIndex < magicList.Count)
            {
                WorkAction action = magicList[aIndex];
                // SetLock receives the requested state, and the entry is stored back into
                // magicList.
                action.SetLock(isLock);
                magicList[aIndex] = action;
            }
        }

        // 必殺魔法
        // ----------------------------------------------------------
        public int SuperMagicCnt
        {
            get
            {
                return superMagicList.Count;
            }
        }

        /// <summary>
        /// An id already owned returns true without adding a second copy, so callers cannot tell a
        /// new entry from a duplicate. An unknown id returns false.
        /// </summary>
        public bool SuperMagicAdd(int aId, int aPublishNo, DateTime aPublishDate)
        {
            if (PARAM_ACTION.IsAccess(aId))
            {
                // 重複チェック
                foreach (WorkAction work in superMagicList)
                {
                    if (work.id == aId)
                    {
                        // 既に持ってる
                        return true;
                    }
                }

                superMagicList.Add(new WorkAction(aId, aPublishNo, aPublishDate));
                return true;
            }

            return false;
        }

        public bool SuperMagicRemoveAt(int aIndex)
        {
            if (aIndex < superMagicList.Count)
            {
                // After the removal, party references are compared against the old 1-based number
                // aIndex+1.
                superMagicList.RemoveAt(aIndex);

                // パーティーに設定されていたら 0にする。
                for (int partyNo = 0; partyNo < partyArray.Length; ++partyNo)
                {
                    // Example: removing index 1 clears parties pointing at 2 and lowers parties
                    // pointing at 4 down to 3.
                    if ((aIndex + 1) == partyArray[partyNo].superMagic)
                    {
                        partyArray[partyNo].superMagic = 0;
                    }
                    else if ((aIndex + 1) < partyArray[partyNo].superMagic)
                    {
                        partyArray[partyNo].superMagic--;
                    }
                }

                return true;
            }

            return false;
        }

        public void SuperMagicClear()
        {
            // Going from the end keeps each index valid while party references are renumbered on
            // every removal.
            for (int i = superMagicList.Count - 1; 0 <= i; --i)
            {
                SuperMagicRemoveAt(i);
            }
        }

        public int SuperMagicId(int aIndex)
        {
            if (0 <= aIndex && aIndex < superMagicList.Count)
            {
                int id = superMagicList[aIndex].id;
                if (PARAM_ACTION.IsAccess(id))
                {
                    return id;
                }
            }

            return 0;
        }

        public int SuperMagicLevel(int aIndex)
        {
            if (0 <= aIndex && aIndex < superMagicList.Count)
            {
                int id = superMagicList[aIndex].id;
                if (PARAM_ACTION.IsAccess(id))
                {
                    // The level is returned only when the id is valid; otherwise 1, the same
                    // default that PartySuperMagicLevel uses.
                    return superMagicList[aIndex].level;
                }
            }

            return 1;
        }

        public string SuperMagicName(int aIndex)
        {
            if (0 <= aIndex && aIndex < superMagicList.Count)
            {
                int id = superMagicList[aIndex].id;
                if (PARAM_ACTION.IsAccess(id))
                {
                    return PARAM_ACTION[id].name;
                }
            }

            return "？？？？？";  // dummy
        }

        // 編成されているか判定
        public bool SuperMagicIsEquip(int aIndex)
        {
            if (0 <= aIndex && aIndex < superMagicList.Count)
            {
                return superMagicList[aIndex].isEquip;
            }

            return false;
        }

        // 編成状態を設定
        public void SuperMagicSetEquip(int aIndex, bool aIsEquip)
        {
            if (0 <= aIndex && aIndex < superMagicList.Count)
            {
                WorkAction action = superMagicList[aIndex];
                action.isEquip = aIsEquip;
                superMagicList[aIndex] = action;
            }
        }

        public int ItemCnt
        {
            get
            {
                return ArrayExtension.GetCount<CKeyValue<int, WorkItem>>(itemList);
            }
        }

        // アイテムの追加
        public bool ItemAdd(int aId, int aNum)
        {
            if (IsItemID(aId))
            {
                // itemList is created on the first add, so the other item methods test it for
                // null.
                if (itemList == null)
                {
                    itemList = new CKeyValueList<int, WorkItem>();
                }
                if (itemList[aId] == null)
                {
                    itemList[aId] = new WorkItem();
                }

                // The new count is capped at CGameSetting.ItemMax. Example: 98 held plus 5 with a
                // max of 99 stores 99. An unknown item id returns false.
                itemList[aId].num = Math.Min(itemList[aId].num + aNum, CGameSetting.ItemMax);	// MAX処理を入れてみた
                return true;
            }

            return false;
        }

        // アイテムを使う
        public bool ItemUse(int aId, int aNum)
        {
            if (itemList != null && itemList.IsAccess(aId))
            {
                // The result reports whether the stock covered aNum, measured before the
                // subtraction. An item never added returns false.
                bool retValue = (itemList[aId].num >= aNum);
                itemList[aId].num -= aNum;
                return retValue;
            }

            return false;
        }

        // 所持数判定
        public bool IsItemEnough(int aId, int aNum)
        {
            // False when the list is missing, the id has no entry, or the count is below aNum.
            if ((itemList != null) &&
                (itemList.IsAccess(aId)) &&
                (itemList[aId].num >= aNum))
            {
                return true;
            }

            return false;
        }

        public void ItemClear()
        {
            if (itemList != null)
            {
                itemList.Clear();
            }
        }

        public bool IsItemNew(int aId)
        {
            // NEW判定
            if ((itemList != null) &&
                (itemList.IsAccess(aId)) )
            {
                return true;
            }

            return false;
        }

        public int FriendCnt
        {
            get
            {
                return friendList.Count;
            }
        }

        public bool FriendAdd(int aId)
        {
            // Adding is limited to friendBox entries; at capacity nothing is added and the result
            // is false.
            if (friendList.Count < friendBox)
            {
                friendList.Add(aId);
                return true;
            }

            return false;
        }

        public bool FriendRemoveAt(int aIndex)
        {
            if (aIndex < friendList.Count)
            {
                friendList.RemoveAt(aIndex);
                return true;
            }

            return false;
        }

        public void FriendClear()
        {
            friendList.Clear();
        }

        // ----------------------------------------------------------
        //クエストをクリアしたかどうか
        public bool QuestClear(int aId)
        {
            // Records the clear and returns true only the first time for an id; a repeat returns
            // false.
            if (!(questClear.Contains(aId)))
            {
                questClear.Add(aId);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsQuestClear(int aId)
        {
            if(questClear.Contains(aId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        //ステージのクリア状態
        public bool IsStageClear(int aId)
        {
            // Quest ids with no PARAM_QUEST row are skipped, so a stage whose quests are all
            // unknown counts as cleared. An unknown stage or a null questArray returns false.
            if (ArrayExtension.IsAccess(PARAM_STAGE, aId) && (PARAM_STAGE[aId].questArray != null))
            {
                foreach (int quest in PARAM_STAGE[aId].questArray)
                {
                    if (!(ArrayExtension.IsAccess(PARAM_QUEST,quest)))
                    { continue; }
                    if(!(IsQuestClear(quest)))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        //ワールドのクリア状態
        public bool IsWorldClear(int aId)
        {
            if (ArrayExtension.IsAccess(PARAM_WORLD,aId))
            {
                // Unknown stage ids are skipped; every listed stage that exists must be cleared
                // for the world to be cleared.
                foreach (int stage in PARAM_WORLD[aId].stageArray)
                {
                    if (!(ArrayExtension.IsAccess(PARAM_STAGE, stage)))
                    { continue; }

                    if (!(IsStageClear(stage)))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        // クエストを遊んだかどうか
        public bool QuestPlayed(int aId)
        {
            // Returns true only on the first time a quest is marked played.
            if (!(questPlayed.Contains(aId)))
            {
                questPlayed.Add(aId);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsQuestNew(int aId)
        {

            if (ArrayExtension.IsAccess(PARAM_QUEST, aId))
            {

                // A quest with nextId 0 is new until it is played. Otherwise the quest named by
                // nextId must also be cleared before this one counts as new.
                if (PARAM_QUEST[aId].nextId == 0)
                {
                    return ((!questPlayed.Contains(aId)) ? true : false);
                }
                else
                {
                    if (IsQuestClear(PARAM_QUEST[aId].nextId))
                    {
                        return ((!questPlayed.Contains(aId)) ? true : false);
                    }
                }
            }

            return false;

        }

        public bool IsStageNew(int aId)
        {
            if (ArrayExtension.IsAccess(PARAM_STAGE, aId))
            {
                // A stage is new when any of its quests is new.
                foreach (int quest in PARAM_STAGE[aId].questArray)
                {
                    if (IsQuestNew(quest))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsWorldNew(int aId)
        {
            if (ArrayExtension.IsAccess(PARAM_WORLD, aId))
            {
                // A world is new when any of its stages is new.
                foreach (int stage in PARAM_WORLD[aId].stageArray)
                {
                    if (IsStageNew(stage))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // ----------------------------------------------------------
        //ステージアピアランス
        // ----------------------------------------------------------
        public void StageAppearAdd(int aId)
        {
            if (ArrayExtension.IsAccess(PARAM_STAGE, aId))
            {
                // stageAppear is created on the first add; an id already in the list is not added
                // again, so each stage appears once, in the order it was added.
                if (stageAppear == null)
                {
                    stageAppear = new List<int>();
                }
                if (!stageAppear.Contains(aId))
                {
                    stageAppear.Add(aId);
                }
            }
        }

        public void StageAppearDel(int aId)
        {
            if (ArrayExtension.IsAccess(PARAM_STAGE, aId) && (stageAppear != null) && (stageAppear.Contains(aId)))
            {
                stageAppear.Remove(aId);
            }
        }

        public int StageAppearGet(int aIndex = 0)
        {
            // An empty or missing list returns 0, and stage id 0 marks that nothing is waiting.
            if ((stageAppear != null) && (0 < stageAppear.Count))
            {
                return stageAppear[aIndex];
            }
            return 0;
        }

        public bool IsStageAppear()
        {
            if (stageAppear != null)
            {
                return (0 < stageAppear.Count);
            }
            return false;
        }

        public int StageAppearCnt
        {
            get
            {
                // A missing list counts as 0.
                return (stageAppear != null) ? (stageAppear.Count ) : (0);
            }
        }
        

        //-----------------------------
        // 図鑑関係
        //-----------------------------
        // 魔法少女図鑑に登録
        public bool AddGirlCatalogue(int iGirlNo)
        {
            // 既に登録されていたら処理終わり
            if (girlGetList.Contains(iGirlNo))
            {
                // Returns false when the girl number is already registered, so the caller can tell
                // the first registration apart.
                return false;
            }

            // 登録
            girlGetList.Add(iGirlNo);
            return true;
        }

        // 魔法少女を捕まえてるか判定
        public bool IsGirlCatalogue(int iGirlNo)
        {
            return girlGetList.Contains(iGirlNo);
        }

        public bool AddMagicCatalogue(int iMagicNo)
        {
            // 既に登録されていたら処理終わり
            if (magickGetList.Contains(iMagicNo))
            {
                return false;
            }

            // 登録
            magickGetList.Add(iMagicNo);
            return true;
        }

        // 魔法を捕まえてるか判定
        public bool IsMagicCatalogue(int iMagicNo)
        {
            return magickGetList.Contains(iMagicNo);
        }

        // 敵の図鑑に登録
        public bool AddEnemyCatalogue(int iEnemyNo)
        {
            // 既に登録されていたら処理終わり
            if (enemyEncountList.Contains(iEnemyNo))
            {
                return false;
            }

            // 登録
            enemyEncountList.Add(iEnemyNo);
            return true;
        }

        // 敵をエンカウントしてるか判定
        public bool IsEnemyCatalogue(int iEnemyNo)
        {
            return enemyEncountList.Contains(iEnemyNo);
        }

        // 現在ある魔法少女を図鑑済にする（通信したデータをセーブして遊ばせると図鑑がおかしくなることの救済用）
        public void CheckGirlCatalogue()
        {
            // Runs only while the girl catalogue is empty. It then registers the pictureBookNo of
            // each owned girl, skipping numbers already added in this loop.
            if (girlGetList.Count == 0)
            {
                // 図鑑更新
                foreach (WorkMagicGirl girl in magicGirlList)
                {
                    int magicGirlId = PARAM_MAGICGIRL[girl.id].pictureBookNo;
                    if (!girlGetList.Contains(magicGirlId))
                    {
                        // 図鑑登録
                        girlGetList.Add(magicGirlId);
                    }
                }
            }
        }
        //---------------------------------

        // ----------------------------------------------------------
        // メモリブック(キャラLevelMax管理クラス)関係
        // ----------------------------------------------------------
        public int MagicGirlMaxLevel(int aId)
        {
            // Out-of-range ids return 0, which lets MagicGirlMaxLevelUpdate treat any positive
            // level as an increase.
            if (aId < girlUnit.Length)
            {
                return girlUnit[aId].levelMax;
            }

            return 0;
        }

        public bool MagicGirlMaxLevelUpdate(int aId, int aLevel)
        {
            // The stored max is only ever raised; an equal or lower level returns false.
            bool retVal = false;

            // LvMaxが増えてたらよかった。
            if (MagicGirlMaxLevel(aId) < aLevel)
            {
                if (aId < girlUnit.Length)
                {
                    WorkGirlUnit work = girlUnit[aId];
                    work.levelMax = aLevel;
                    girlUnit[aId] = work;
                }

                retVal = true;
            }

            return retVal;
        }

        public int MemoryBookCnt(int aId)
        {
            if (aId < girlUnit.Length)
            {
                // memoryStone serves as the count of books read for this girl, and IsUnreadBook
                // uses it as the index of the next book.
                return girlUnit[aId].memoryStone;
            }

            return 0;
        }

        public int MemoryBookTotal()
        {
            int retVal = 0;
            // Total of the read counts across all units.
            foreach (WorkGirlUnit work in girlUnit)
            {
                retVal += work.memoryStone;
            }
            return retVal;
        }

        // aId は魔女少女のID
        // メモリーブック：読んだからインクリメントする
        public void MemoryBookRead(int aId)
        {
            if (aId < girlUnit.Length)
            {
                WorkGirlUnit work = girlUnit[aId];
                // Each read adds one, which moves IsUnreadBook on to the next story level.
                work.memoryStone++;
                girlUnit[aId] = work;
            }
        }

        // 未読メモリーブック冊数
        public int GetUnreadNum()
        {
            int unreadMemoryBookNum = 0;

            foreach (WorkGirlUnit unitWork in girlUnit)
            {
                // Only units that have reached a max level above 0 are checked for an unread book.
                if (unitWork.levelMax > 0 && IsUnreadBook(unitWork.id))
                {
                    unreadMemoryBookNum++;
                }
            }

            return unreadMemoryBookNum;
        }

        // 未読メモリーブックの紐づけを判定
        public bool IsUnreadBook(int iId)
        {
            // The girl id is used as the index into both girlUnit and PARAM_WORLD, and the girl
            // must already be in the girl catalogue.
            if (iId < girlUnit.Length && ArrayExtension.IsAccess(PARAM_WORLD, iId))
            {
                if (IsGirlCatalogue(iId))
                {
                    List<int> storyLevel = new List<int>();
                    int firstStage = 0;

                    // 出現している一番若いステージからキャラのレベルでストーリー取る
                    foreach (int stage in PARAM_WORLD[iId].stageArray)
                    {
                        // Stages are taken in array order, and only open, active stages with open,
                        // active quests add story levels.
                        if ((Renvitor.Wk.game_system.mdWorkIsOpenStage(stage) && PARAM_STAGE[stage].IsActive()))
                        {
                            foreach (int quest in PARAM_STAGE[stage].questArray)
                            {
                                if ((Renvitor.Wk.game_system.mdWorkIsOpenQuest(quest) && PARAM_QUEST[quest].IsActive()))
                                {
                                    storyLevel.Add(PARAM_QUEST[quest].chrStoryLv);
                                    if (firstStage == 0)
                                    {
                                        // The first stage that adds a level is remembered, and the
                                        // loop stops after that stage, so story levels come from
                                        // one stage only.
                                        firstStage = stage;
                                    }
                                }
                            }
                        }

                        // 1個取れたら終わり
                        if (0 < firstStage)
                        {
                            break;
                        }
                    }

                    int level = MagicGirlMaxLevel(iId);
                    // The read count picks the next story level. Example: levels [1,10,20], one
                    // book read and max level 15 gives 10 <= 15, which is unread; with two read,
                    // 20 > 15 gives false; with three read, the index is past the list and gives
                    // false.
                    int levelIndex = MemoryBookCnt(iId);

                    // ステージ数
                    if (0 <= levelIndex && levelIndex < storyLevel.Count)
                    {
                        // 紐づけてるステージがステージ数上限
                        if (storyLevel[levelIndex] <= level)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        // 魔法少女の覚醒状態を返す
        public bool IsMagicGirlAwake(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicGirlList.Count)
            {
                // An out-of-range index returns false.
                return magicGirlList[aIndex].IsAwake;
            }

            return false;
        }

        // 魔法少女が覚醒先を持っているか判定用
        public bool HaveMagicGirlAwake(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicGirlList.Count)
            {
                WorkMagicGirl magicGirl = magicGirlList[aIndex];
                int magicGirlId = magicGirl.id;
                if (PARAM_MAGICGIRL.IsAccess(magicGirlId))
                {
                    ParamMagicGirl baseParam = PARAM_MAGICGIRL[magicGirlId];
                    // A girl can awaken only when her awakeId names an existing PARAM_MAGICGIRL
                    // row.
                    if (PARAM_MAGICGIRL.IsAccess(baseParam.awakeId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // MaxLevelか判定
        public bool IsMaxLvMagicGirlAwake(int aIndex)
        {
            if (HaveMagicGirlAwake(aIndex))
            {
                // magicGirlを取得
                WorkMagicGirl magicGirl = magicGirlList[aIndex];
                ParamMagicGirl baseParam = PARAM_MAGICGIRL[magicGirl.id];

                // The girl must also be at or above her levelMax.
                if (magicGirl.level >= baseParam.levelMax)
                {
                    return true;
                }
            }

            return false;
        }

        // 必要なメダル数を返す
        public int GetMagicGirlAwakeMedal(int aIndex)
        {
            if (0 <= aIndex && aIndex < magicGirlList.Count)
            {
                WorkMagicGirl magicGirl = magicGirlList[aIndex];
                if (PARAM_MAGICGIRL.IsAccess(magicGirl.id))
                {
                    // UR uses MagicGirlAwakeMedalSSSR; a bad index or unknown id gives 0.
                    switch (PARAM_MAGICGIRL[magicGirl.id].rare)
                    {
                        case RareType.N: return CGameSetting.MagicGirlAwakeMedalN;
                        case RareType.NN: return CGameSetting.MagicGirlAwakeMedalNN;
                        case RareType.R: return CGameSetting.MagicGirlAwakeMedalR;
                        case RareType.SR: return CGameSetting.MagicGirlAwakeMedalSR;
                        case RareType.SSR: return CGameSetting.MagicGirlAwakeMedalSSR;
                        case RareType.UR: return CGameSetting.MagicGirlAwakeMedalSSSR;
                    }
                }
            }
            return 0;
        }

        // 必要なメダルがそろっているか
        public bool IsMagicGirlAwakeMedal(int aIndex)
        {
            // Compares the required medals with the current Medal count.
            return GetMagicGirlAwakeMedal(aIndex) <= Medal;
        }

        // 魔法少女が覚醒できるか
        public bool IsCanMagicGirlAwake(int aIndex)
        {
            if (IsMaxLvMagicGirlAwake(aIndex))
            {
                // magicGirlを取得
                WorkMagicGirl magicGirl = magicGirlList[aIndex];

                // item確認
                ParamMagicGirl baseParam = PARAM_MAGICGIRL[magicGirl.id];
                // Missing item id or count arrays block awakening outright.
                if ((baseParam.awakeItemId != null) && (baseParam.awakeItemNum != null))
                {
                    // Ids and counts are paired by position, and only as many pairs as the shorter
                    // list are checked.
                    int checkCnt = Math.Min(baseParam.awakeItemId.GetCount(), baseParam.awakeItemNum.GetCount());
                    for (int i = 0; i < checkCnt; ++i)
                    {
                        // Ids that IsItemID rejects are skipped, so they never block awakening.
                        if (IsItemID(baseParam.awakeItemId[i]))
                        {
                            // 必要数所持しているか
                            if (!IsItemEnough(baseParam.awakeItemId[i], baseParam.awakeItemNum[i]))
                            {
                                // 足らないから進化できない
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    // アイテム必要数の情報が無いから進化出来ない
                    return false;
                }

                // Medals are not checked here; IsMagicGirlAwakeMedal answers that separately.
                return true;
            }

            return false;
        }

        // 覚醒に必要なアイテムを消費する
        private void _useMagicGirlAwakeItem(ParamMagicGirl aParam)
        {
            if (aParam != null)
            {
                // item消費
                if ((aParam.awakeItemId != null) && (aParam.awakeItemNum != null))
                {
                    // Each id and count pair up to the shorter list is passed to ItemUse, and its
                    // result is not checked.
                    int checkCnt = Math.Min(aParam.awakeItemId.GetCount(), aParam.awakeItemNum.GetCount());
                    for (int i = 0; i < checkCnt; ++i)
                    {
                        // 指定数は使っとく
                        ItemUse(aParam.awakeItemId[i], aParam.awakeItemNum[i]);
                    }
                }
            }
        }
    }
}
