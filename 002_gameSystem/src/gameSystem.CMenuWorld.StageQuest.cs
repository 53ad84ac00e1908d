/*
 * Drives the stage and quest selection screens of the world menu. The current play count and world
 * mode are mapped to a world type. From that, the code builds lists of opened and active stages or
 * quests, sorts them by display priority, and hands them to the shared _scrollList, which calls
 * back into the row drawers each frame. Stage selection flows through StageSelectBegin (or
 * MakeStageList), then Run/Draw, then Result, then End. The NewStage methods play the appearance
 * effect for queued stages one by one, using indices into the already built _stageList.
 * QuestSelectBegin fills _questList and can switch the stamina mode to Raid, and QuestSelectEnd
 * resets it to Normal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Rand = UnityEngine.Random;
using Range = UnityEngine.Mathf;
using Live2D;
using sys = SystemFunction;
using G_buttons_string = GButtonDrawer_string;
using TimeSpan = System.TimeSpan;

using EBtlState = gameSystem.EBtlState;
using EStaminaMode = gameSystem.EStaminaMode;
using gs = gameSystem.CGameState;
using DateTime = System.DateTime;

partial class gameSystem
{
    /// <summary>
    /// メニューワールド.
    /// </summary>
    partial class CMenuWorld : CMenuBase
    {
        /// <summary>
        /// Returns true when at least one opened, active world in PARAM_WORLD has the type that
        /// _playNum and aWorldMode map to. The character mode returns false before the loop, so
        /// character worlds are checked one id at a time through _checkChrWorld instead.
        /// </summary>
        bool _checkWorld(EWorld aWorldMode)
        {
            var world_type = _getWorldType(_playNum, aWorldMode);
            if (world_type == WorldType.Chr)
            {
                return false;
            }

            foreach (var pair in PARAM_WORLD)
            {
                var world_id = pair.Key;
                if (g.mdWorkIsOpenWorld(world_id))
                {
                    ParamWorld param_world = pair.Value;
                    if (param_world.IsActive() && param_world.type == world_type)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Solo Story maps to Main, Solo Chr to Chr and Solo Event to EventOff. Multi maps to
        /// EventOn whatever the mode is. Any other combination falls through to Main.
        /// </summary>
        WorldType _getWorldType(EPlayNum aPlayNum, EWorld aWorldMode)
        {
            switch (aPlayNum)
            {
                case EPlayNum.Solo:
                    switch (aWorldMode)
                    {
                        case EWorld.Story:
                            return WorldType.Main;
                        case EWorld.Chr:
                            return WorldType.Chr;
                        case EWorld.Event:
                            return WorldType.EventOff;
                    }
                    // A solo mode not listed above breaks out here and ends up as Main.
                    break;
                case EPlayNum.Multi:
                    return WorldType.EventOn;
            }
            return WorldType.Main;
        }

        /// <summary>
        /// IsAccess is tested first, and &amp;&amp; short-circuits, so the indexer and the other
        /// tests only run for ids it accepts.
        /// </summary>
        bool _checkChrWorld(int aId)
        {
            // 使用できるか確認.
            if (PARAM_WORLD.IsAccess(aId)
                && g.mdWorkIsOpenWorld(aId)
                && PARAM_WORLD[aId].IsActive()
                && PARAM_WORLD[aId].type == WorldType.Chr)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the draw mode for the current play count and mode. The world map is rebuilt only
        /// when entering forward (aIsBack false), and the stage list only when bForce is set.
        /// Otherwise the caller is expected to have the list already.
        /// </summary>
        void StageSelectBegin(bool aIsBack, bool bForce = false)
        {
            g.gameLibWork.not_flip_cnt = 2;

            // Chr uses draw mode 3 and every other listed case uses 2. A solo mode outside these
            // cases leaves _drawMode as it was.
            switch (_playNum)
            {
                case EPlayNum.Solo:
                    switch (_worldMode)
                    {
                        case EWorld.Story:
                            _drawMode = 2;
                            break;
                        case EWorld.Chr:
                            _drawMode = 3;
                            break;
                        case EWorld.Event:
                            _drawMode = 2;
                            break;
                    }
                    break;
                case EPlayNum.Multi:
                    _drawMode = 2;
                    break;
            }
            if (!aIsBack)
            {
                // Picture 1 is used when _worldId is not accessible in PARAM_WORLD.
                var world_pict_no = 1;
                if (PARAM_WORLD.IsAccess(_worldId))
                {
                    world_pict_no = PARAM_WORLD[_worldId].pictNo;
                }
                // The previous map is released before the new picture is made, so returning with
                // aIsBack true keeps the current map untouched.
                _worldMap.Release();
                _worldMap.Make(world_pict_no);
            }
            if ( bForce  )
            {
                MakeStageList();
            }
        }

        /// <summary>
        /// Rebuilds _stageList from the current world's stage ids. A stage is kept only if it is
        /// opened and PARAM_STAGE reports it inside its start/end time at CurDate. The list is then
        /// mirrored onto the world map and loaded into the scroll list at the remembered index
        /// _stageIdx.
        /// </summary>
        void MakeStageList()
        {
            // The list object is reused across calls and only created on first use or after
            // StageSelectEnd nulled it.
            if (_stageList == null)
            {
                _stageList = new List<StageList>();
            }
            _stageList.Clear();
            // With no stageArray the list stays empty, and neither the map nor the scroll list is
            // reinitialized. UnloadUnusedAssets still runs below.
            if (PARAM_WORLD[_worldId].stageArray != null)
            {
                bool sort = false;
                foreach (var stage_id in PARAM_WORLD[_worldId].stageArray)
                {
                    if (g.mdWorkIsOpenStage(stage_id) && PARAM_STAGE[stage_id].IsStartEndTime(CurDate))
                    {
                        var param = new StageList(stage_id);
                        _stageList.Add(param);
                        if (param.dispPrio != 0)
                        {
                            sort = true;
                        }
                    }
                }
                // Sorting happens only when some entry has a non-zero dispPrio. When all are zero,
                // the parameter order is kept.
                if (sort)
                {
                    // Ascending by dispPrio, for example priorities 3, 1, 2 become 1, 2, 3.
                    _stageList.Sort((a, b) => { return a.dispPrio - b.dispPrio; });
                }
                // Map icons are added in the same order as the sorted list, which keeps map
                // entries aligned with the list indices that NewStageBegin later passes to
                // NewStageStart.
                _worldMap.ClearStage();
                foreach (var param in _stageList)
                {
                    var id = param.id;
                    var isNew = CMenuBase.g._workUser.IsStageNew(id);
                    var isClear = CMenuBase.g._workUser.IsStageClear(id);
                    _worldMap.SetStage(PARAM_STAGE[id].iconX, PARAM_STAGE[id].iconY, PARAM_STAGE[id].name, isClear, isNew);
                }

                // The scroll list gets one item per stage and calls _drawStageList for each
                // visible row.
                _scrollList.Init(
                    CLayoutSetting.Stage.ListX,
                    CLayoutSetting.Stage.ListY,
                    CLayoutSetting.Stage.ListW,
                    CLayoutSetting.Stage.ListH,
                    CLayoutSetting.Stage.ItemW,
                    CLayoutSetting.Stage.ListItemH,
                    _stageList.Count,
                    C10,
                    new ScrollListDraw(_drawStageList)
                );
                // Restores the row chosen last time, which StageSelectResult stored in _stageIdx.
                _scrollList.SetScrollPos(_stageIdx);
                SetListParam();
            }
            Resources.UnloadUnusedAssets();
        }
        /// <summary>
        /// Resumes the background effect and shuts down the scroll list. It drops the stage list,
        /// so the next MakeStageList starts with a new one.
        /// </summary>
        void StageSelectEnd()
        {
            g._backGround.EffectResume();
            _scrollList.Exit();
            if (_stageList != null)
            {
                _stageList.Clear();
                _stageList = null;
            }
        }
        /// <summary>
        /// Needs _stageList to be non-null. A Result inside the list remembers the row in _stageIdx
        /// and returns its stage id. Any out-of-range Result, such as a negative one, resets
        /// _stageIdx to 0 and returns 0.
        /// </summary>
        int StageSelectResult()
        {
            if (0 <= _scrollList.Result && _scrollList.Result < _stageList.Count)
            {
                _stageIdx = _scrollList.Result;
                return _stageList[_scrollList.Result].id;
            }
            _stageIdx = 0;
            return 0;
        }
        /// <summary>
        /// Scrolls to the row holding stage aId. It does nothing when either list is missing or the
        /// id is not listed.
        /// </summary>
        void StageSelectSetScroll(int aId)
        {
            if (_stageList != null && _scrollList != null)
            {
                var result = _stageList.FindIndex(s => { return s.id == aId; });
                if (0 <= result)
                {
                    _scrollList.SetScrollPos(result);
                }
            }
        }

        bool StageSelectRun()
        {
            return _scrollList.Run();
        }

        /// <summary>
        /// Draws the list, then advances each stage's remaining time once per draw call. Each entry
        /// is copied out and stored back, so the update persists whether StageList is a value or a
        /// reference type.
        /// </summary>
        void StageSelectDraw(bool aIsTap)
        {
            m_bDrawShadow = true;
            if (_stageList != null)
            {
                _scrollList.Draw();
                for (int i = 0; i < _stageList.Count; i++)
                {
                    var stage = _stageList[i];
                    stage.remainTime = g.mdRemainTimeUpdate(stage.remainTime);
                    _stageList[i] = stage;
                }
            }

	        // Header and back button are drawn after the list, so they appear on top of it.
	        DrawListDeco();
            string msg = Msg.MSG.MENU_HEADER_SELECT_STAGE;
            g._mdMenuHeaderDraw(CLayoutSetting.HeaderY_sub, msg);
            g.mdTapDraw(ref _back_tap, aIsTap);
        }

        /// <summary>
        /// Draws one stage row. While a new-stage effect runs, the row at _newStageIndex is shifted
        /// right by NewStageListOffset, and its New/Clear marks are skipped until that offset
        /// reaches 0. A selected row uses larger text at different offsets, and for event scenes it
        /// adds a remaining-time line.
        /// </summary>
        void _drawStageList(int aIdx, int aX, int aY, bool aIsSelect)
        {
            int offset = 0;
            if ( IsNewStageRun() && _newStageIndex == aIdx  )
            {
                offset = NewStageListOffset();
                aX += offset;
            }
            // The same constant is tested in _drawQuestAttr to recognise the default text colour.
            const int colCursorOff = unchecked((int)0xff370000);
            var col = colCursorOff;
            // 基本フレーム
            DrawListItem(aIdx, aX, aY, aIsSelect, _scrollList );

            int id = _stageList[aIdx].id;
            g.mdStringSize( ( aIsSelect == true ) ? C12 : C8);
            g.mdStringColor(col);
            int off_x = ( aIsSelect == true ) ? C28 : 160;
            int off_y = ( aIsSelect == true ) ? C16 : KEY_DIR_SHARP;
            g.mdStringDraw(_stageList[aIdx].name, aX + off_x, aY + off_y, 0);
            if ( aIsSelect == true )
            {
                g.mdStringSize(C8);

                //	ステージシーンごとに処理を分ける.
                EStageScene scene = g.mdWorkGetStageScene(_worldId, id);
                switch (scene)
                {
                case EStageScene.MainStory:
                    break;
                case EStageScene.Event:
                case EStageScene.EventPoint:
                case EStageScene.EventRaid:
                    // Only event scenes show the remaining time. MainStory and any scene not
                    // listed add nothing.
                    g.mdStringDraw( Msg.MSG.STAGE_INFO_REMAIN_DAY + g.mdRemainTimeString(_stageList[aIdx].remainTime), aX + C20, aY + 78, 0);
                    break;
                }
            }
            /// MarkNew
            if (offset == 0)
            {
                // Unlike quest rows, a stage can show both the New and the Clear mark, drawn at
                // the same position. Marks are 100 wide on the selected row and 70 otherwise.
                var markW = aIsSelect == true ? 100 : 70;
                if (g._workUser.IsStageNew(_stageList[aIdx].id))
                {
                    // Unselected rows are smaller, so their marks move right by 152 and down by
                    // C4.
                    var markSelX = aIsSelect ? 0 : 152;
                    var markSelY = aIsSelect ? 0 : C4;
                    DrawMarkNew(aX + CLayoutSetting.Stage.MarkNewX + markSelX, aY + CLayoutSetting.Stage.MarkNewY + markSelY, markW);
                }
                if (g._workUser.IsStageClear(_stageList[aIdx].id))
                {
                    var markSelX = aIsSelect ? 0 : 152;
                    var markSelY = aIsSelect ? 0 : C4;
                    DrawMarkClear(aX + CLayoutSetting.Stage.MarkNewX + markSelX, aY + CLayoutSetting.Stage.MarkNewY + markSelY, markW);
                }
            }
        }

        /// <summary>
        /// Draws the ASP_MD6_MENU sprite at the stage sub-window offset and writes aMsg inside it
        /// in colour aColor.
        /// </summary>
        void _drawStageSubWin(int aX, int aY, int aColor, string aMsg)
        {
            var x = aX + CLayoutSetting.Stage.WinSubX;
            var y = aY + CLayoutSetting.Stage.WinSubY;

            g.mdSpriteDraw((int)EResSprite.ASP_MD6_MENU, x, y);
            g.mdStringSize(C10);
            g.mdStringColor(aColor);
            g.mdStringDraw(aMsg, x + C12, y + 9 );
        }
        /// <summary>
        /// Linear search by stage id that returns -1 when the id is absent. It needs _stageList to
        /// be non-null.
        /// </summary>
        int GetStageListIndex(int aId)
        {
            for (int i = 0; i < _stageList.Count; i++)
            {
                if (_stageList[i].id == aId)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Starts the appearance effect for one stage. _isNewStageList is cleared, so the row stays
        /// pushed out by 640 until the map reports that the list may show it. _newStageMove is
        /// restarted so the row's offset is eased from that point.
        /// </summary>
        void NewStageBegin(int aNewStageId, int aNewStageIndex)
        {
            _newStageId = aNewStageId;
            _newStageIndex = aNewStageIndex;
            _isNewStageList = false;

            _worldMap.NewStageStart(_newStageIndex);

            _newStageMove.Init(640f, SMoveTarget.EMove.Sin, 1000f);
        }
        /// <summary>
        /// Zeroing the id makes IsNewStageRun false, which ends the row offset. The progress is
        /// then saved through CServerBridge.
        /// </summary>
        void NewStageEnd()
        {
            _newStageId = 0;
            _newStageIndex = -1;
            CServerBridge.Save();
        }
        /// <summary>
        /// Runs once per frame during the effect. It returns false while an effect is still playing
        /// or has just been restarted for the next queued stage. It returns true only when the map
        /// has finished and no other queued stage is in the current list.
        /// </summary>
        bool NewStageRun()
        {
            _worldMap.Run();

            // Latches: once the map has set IsDrawNewStageList, the flag stays true until
            // NewStageBegin clears it.
            if (!_isNewStageList)
            {
                _isNewStageList = _worldMap.IsDrawNewStageList;
            }
            if (!_worldMap.IsNewStage)
            {
                // 演出したステージを削除.
                g._workUser.StageAppearDel(_newStageId);

                // 次の予定のステージを探す.
                if (g._workUser.IsStageAppear())
                {
                    int newStageId;
                    int newStageIndex;
                    // Only the stage just shown is deleted from the queue. Queued stages whose ids
                    // are not in the current list are skipped by GetNewStageIds but stay queued.
                    GetNewStageIds(out newStageId, out newStageIndex);
                    if (0 <= newStageIndex)
                    {
                        // 次の演出.
                        NewStageBegin(newStageId, newStageIndex);
                        return false;
                    }
                }
                // 終了.
                return true;
            }
            return false;
        }

        void NewStageDraw()
        {
            StageSelectDraw(false);
        }

        /// <summary>
        /// A positive _newStageId marks an effect in progress. NewStageEnd sets it to 0.
        /// </summary>
        bool IsNewStageRun()
        {
            return (0 < _newStageId) ;
        }

        /// <summary>
        /// Returns 0 when no effect runs, and 640 to keep the new row off to the side before the
        /// map allows it. After that it returns the eased value of _newStageMove.
        /// </summary>
        int NewStageListOffset()
        {
            if (IsNewStageRun())
            {
                if (_isNewStageList)
                {
                    return (int)_newStageMove.Move(0f);
                }
                // 非表示.
                return 640;
            }
            return 0;
        }

        /// <summary>
        /// Scans the appear queue in order and stops at the first positive id that is present in
        /// _stageList. For example, with queue [0, 12, 7] where 12 is not listed and 7 sits at
        /// index 2, the result is (7, 2). With no match the index stays -1, but the id may hold the
        /// last scanned value, so callers must test the index.
        /// </summary>
        void GetNewStageIds( out int newStageId, out int newStageIndex )
        {
            newStageId = 0;
            newStageIndex = -1;
            for (int i = 0; i < g._workUser.StageAppearCnt; i++)
            {
                newStageId = g._workUser.StageAppearGet(i);
                if (0 < newStageId)
                {
                    newStageIndex = GetStageListIndex(newStageId);
                    if (0 <= newStageIndex)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds _questList for the current world type and prepares the scroll list. Character
        /// worlds take their quests from the girl's world. Other worlds take them from the stage
        /// already held in _stageId. A raid stage also switches the stamina mode.
        /// </summary>
        void QuestSelectBegin()
        {
            WorldType world_type = _getWorldType(_playNum, _worldMode);

            if (_questList == null)
            {
                _questList = new List<QuestList>();
            }
            _questList.Clear();

            bool sort = false;
            if (world_type == WorldType.Chr)
            {
                // In the character branch, _worldId is replaced by _girlId, so later scene lookups
                // use the girl's world.
                g._backGround.ChangeNormal(CBackGround.BG_GIRL);

                // 魔法少女クエスト.
                _worldId = _girlId;
                _stageId = 0;
                // Walks the stages in order and takes quests only from the first opened, active
                // stage that yields at least one opened, active quest. That stage becomes
                // _stageId, and the outer loop stops after it. Stages with no questArray are
                // skipped.
                if (PARAM_WORLD[_worldId].stageArray != null)
                {
                    foreach (var stage_id in PARAM_WORLD[_worldId].stageArray)
                    {
                        if ( g.mdWorkIsOpenStage(stage_id) && PARAM_STAGE[stage_id].IsActive() )
                        {
                            if ( PARAM_STAGE[stage_id].questArray == null )
                            {
                                continue;
                            }
                            foreach (var quest_id in PARAM_STAGE[stage_id].questArray)
                            {
                                if (g.mdWorkIsOpenQuest(quest_id) && PARAM_QUEST[quest_id].IsActive() )
                                {
                                    var param = new QuestList(quest_id);
                                    _questList.Add(param);
                                    if (param.dispPrio != 0)
                                    {
                                        sort = true;
                                    }

                                    if (_stageId == 0)
                                    {
                                        _stageId = stage_id;
                                    }                                    
                                }
                            }                            
                        }
                        if ( 0 < _stageId )
                        {
                            break;
                        }
                    }
                }

                // 最大レベル照査.
                int magic_girl_max_level = g._workUser.MagicGirlMaxLevel( _girlId );
                // Raises the stored maximum level for _girlId to the level of any matching owned
                // girl that exceeds it. For example, a stored maximum of 10 and an entry at level
                // 12 updates it to 12. The comparison uses the value read before the loop.
                for( int i = 0; i < g._workUser.MagicGirlCnt; i++ )
                {
                    if( g._workUser.MagicGirlId( i ) == _girlId )
                    {
                        int level = g._workUser.MagicGirlLevel( i );
                        if( magic_girl_max_level < level )
                        {
                            g._workUser.MagicGirlMaxLevelUpdate( _girlId, level );
                        }
                    }
                }

                // Mode 3 matches the Chr draw mode chosen in StageSelectBegin.
                _drawMode = 3;

                CZBottomText.SetBtmDepthHigh();
            }
            else
            {
                // Same draw mode choice as StageSelectBegin for the non-character cases. _drawMode
                // is untouched for a solo mode not listed.
                switch (_playNum)
                {
                    case EPlayNum.Solo:
                        switch (_worldMode)
                        {
                            case EWorld.Story:
                                _drawMode = 2;
                                break;
                            case EWorld.Event:
                                _drawMode = 2;
                                break;
                        }
                        break;
                    case EPlayNum.Multi:
                        _drawMode = 2;
                        break;
                }
                if (PARAM_STAGE[_stageId].questArray != null)
                {
                    foreach (var quest_id in PARAM_STAGE[_stageId].questArray)
                    {
                        if (g.mdWorkIsOpenQuest(quest_id) && PARAM_QUEST[quest_id].IsActive() )
                        {
                            var param = new QuestList(quest_id);
                            _questList.Add(param);
                            if (param.dispPrio != 0)
                            {
                                sort = true;
                            }
                        }
                    }
                }
            }
            // As with stages, sorting by ascending dispPrio happens only when some quest has a
            // non-zero priority.
            if (sort)
            {
                _questList.Sort((a, b) => { return a.dispPrio - b.dispPrio; });
            }
            _scrollList.Init( 
                CLayoutSetting.Quest.ListX,
                CLayoutSetting.Quest.ListY,
                CLayoutSetting.Quest.ListW,
                CLayoutSetting.Quest.ListH,
                CLayoutSetting.Quest.ItemW,
                CLayoutSetting.Quest.ListItemH,
                _questList.Count,
                C10,
                new ScrollListDraw(_drawQuestList),
                false
            );
            _scrollList.SeActive = false;
            SetListParam();
            // Solo character mode switches the background to scrolling after the ChangeNormal call
            // above.
            if ((_playNum == EPlayNum.Solo) && (_worldMode == EWorld.Chr))
            {
                g._backGround.ChangeScroll();
            }

            //	レイド戦中のみ、ステージ情報に関係なくレイド戦スタミナ使用.
            EStageScene scene = g.mdWorkGetStageScene(_worldId, _stageId);
            if (scene == EStageScene.EventRaid)
            {
                // QuestSelectEnd puts the stamina mode back to Normal.
                g._staminaMode = EStaminaMode.Raid;
            }
        }
        /// <summary>
        /// Nulls _questList, so QuestSelectResult and _drawQuestList must not run after this until
        /// QuestSelectBegin is called again.
        /// </summary>
        void QuestSelectEnd()
        {
            _scrollList.Exit();
            _questList.Clear();
            _questList = null;

            //	クエスト終了時に、消費スタミナ関連を元に戻す.
            g._staminaMode = EStaminaMode.Normal;
        }
        /// <summary>
        /// Returns the chosen quest id, or 0. In character mode, a quest whose openLv is above the
        /// girl's maximum level plays effect 303 and returns 0. For example, a maximum of 8 against
        /// openLv 10 is rejected. An accessible quest plays 301. A negative Result, or an id
        /// PARAM_QUEST does not accept, returns 0 with no sound.
        /// </summary>
        int QuestSelectResult()
        {
            int result = _scrollList.Result;
            if (result >= 0)
            {
                // 魔法少女と通常クエストでチェックするパラメータが違う.
                if (_worldMode == EWorld.Chr)
                {
                    if (g._workUser.MagicGirlMaxLevel(_girlId) < _questList[result].openLv)
                    {
                        SoundEffect(303);
                        return 0;
                    }
                }
                if (PARAM_QUEST.IsAccess(_questList[result].id))
                {
                    SoundEffect(301);

                    return _questList[result].id;
                }
            }
            return 0;
        }

        void QuestSelectSetScroll(int aId)
        {
            if (_questList != null && _scrollList != null)
            {
                var result = _questList.FindIndex(q => { return q.id == aId; });
                if (0 <= result)
                {
                    _scrollList.SetScrollPos(result);
                }
            }
        }

        /// <summary>
        /// A selection made through the scroll list wins, so the reward button is not polled on
        /// that frame. Only EventPoint and EventRaid scenes have a reward button. Every other scene
        /// returns Nil.
        /// </summary>
        EQuestResult QuestSelectRun()
        {
            //	通常はリストのスクロール処理.
            if (_scrollList.Run())
            {
                return EQuestResult.Select;
            }
            switch (g.mdWorkGetStageScene(_worldId, _stageId))
            {
            case EStageScene.MainStory:
            case EStageScene.ChrStory:
            case EStageScene.Event:
                break;
            case EStageScene.EventPoint:
                // Both event kinds use the same reward button. C6 (18) is the tap result that
                // counts as a press.
                if (g.mdTapCtrl(ref _event_tap) == C6)
                {
                    return EQuestResult.EventReward;
                }
                break;
            case EStageScene.EventRaid:
                if (g.mdTapCtrl(ref _event_tap) == C6)
                {
                    return EQuestResult.EventReward;
                }
                break;
            }
            return EQuestResult.Nil;
        }

        void QuestSelectDraw(bool aIsTap)
        {
            m_bDrawShadow = true;
           
            _scrollList.Draw();

            // The reward button is drawn for both event kinds. EventPoint also shows the exchange
            // point window.
            switch( g.mdWorkGetStageScene( _worldId , _stageId ) )
            {
            case EStageScene.MainStory:
            case EStageScene.ChrStory:
            case EStageScene.Event:
                break;

            //	報酬受け取りボタン.
            case EStageScene.EventPoint:
                {
                    g.mdTapDraw(ref _event_tap, aIsTap);

                    //	交換ポイント表示.
                    var x = 216;
                    var y = 555;
                    var param = new MdWinDrawParts(EWinType.WinZ2, EWinWall.Light);
                    g.mdWindowDraw(x, y, 276, KEY_DIR_MAX, ref param );
                    g.mdStringSize(C6);
                    g.mdStringColor(CLayoutSetting.ColBrown);
                    g.mdStringDraw(Msg.MSG.QUEST_EVENT_POINT_U, x + C4, y + 10, 0);
                    g.mdStringDraw(Msg.MSG.QUEST_EVENT_POINT_D, x + C4, y + 10 + C6, 0);
                    // usePoint minus one is the index passed to EventPoint, so usePoint 2 reads
                    // EventPoint(1).
                    var event_num = PARAM_STAGE[_stageId].usePoint - 1;
                    var event_point = g._workUser.EventPoint(event_num);
                    g.mdRightNumDraw(event_point, x + 276 - C10, y + C6, C8);
                }
                break;

            case EStageScene.EventRaid:
                g.mdTapDraw(ref _event_tap, aIsTap);
                break;
            }

            DrawListDeco();
            string msg_id = Msg.MSG.MENU_HEADER_SELECT_QUEST;
            // ChrStory switches the default header to the scenario text. Any stage accepted by
            // PARAM_STAGE.IsAccess then overrides either default with its own name.
            switch( g.mdWorkGetStageScene( _worldId , _stageId ) )
            {
            case EStageScene.MainStory:
                break;
            case EStageScene.ChrStory:
                //	リストのヘッダーにはシナリオを.
                msg_id = Msg.MSG.MENU_HEADER_SELECT_SCENARIO;
                break;
            case EStageScene.Event:
            case EStageScene.EventPoint:
            case EStageScene.EventRaid:
                break;
            }
            if( PARAM_STAGE.IsAccess(_stageId) )
            {
                msg_id = PARAM_STAGE[_stageId].name;
            }
            g._mdMenuHeaderDraw(CLayoutSetting.HeaderY_sub, msg_id);
            g.mdTapDraw(ref _back_tap, aIsTap);
        }

        /// <summary>
        /// Draws one quest row. In character mode, a quest above the girl's maximum level is
        /// locked: its frame is tinted through DrawListItem and its text uses another colour.
        /// Selected unlocked rows add attributes or the raid level, plus stamina. Selected locked
        /// rows show stamina for battle quests and the opening level otherwise.
        /// </summary>
        void _drawQuestList(int aIdx, int aX, int aY, bool aIsSelect)
        {
            int quest_id = _questList[aIdx].id;
            const int colCursorOff = unchecked((int)0xff370000);

            int color = colCursorOff;
            bool bLvRest = false;
            if (_worldMode == EWorld.Chr)
            {
                if (g._workUser.MagicGirlMaxLevel(_girlId) < _questList[aIdx].openLv)
                {
                    bLvRest = true;
                    color = unchecked((int)0xff16528a);
                }
            }

            // 基本フレーム
            DrawListItem(aIdx, aX, aY, aIsSelect, _scrollList, bLvRest);

            g.mdStringSize(aIsSelect ? C12 : C8);
            g.mdStringColor(color);
            var name = _questList[aIdx].name;

            var off_x = (aIsSelect == true ) ? C28 : 160;
            var off_y = (aIsSelect == true ) ? C16 : KEY_DIR_SHARP;
            g.mdStringDraw(name, aX + off_x, aY + off_y, 0);

            if (aIsSelect)
            {
                if (bLvRest == false )
                {
                    //	キャラクターと通常クエストで、スタミナが違う.
                    if (_worldMode != EWorld.Chr  )
                    {
                        // The attribute and raid level block is skipped in character mode. Only
                        // the stamina switch below applies there.
                        EStageScene scene = g.mdWorkGetStageScene(_worldId , _stageId );
                        switch ( scene )
                        {
                        case EStageScene.MainStory:
                        case EStageScene.ChrStory:
                        case EStageScene.Event:
                        case EStageScene.EventPoint:
                            //	属性.
                            _drawQuestAttr(aIdx, aX, aY, color );
                            break;
                        
                        case EStageScene.EventRaid:
                            {
                                //	レイドレベル.
                                int event_num = PARAM_STAGE[_stageId].usePoint - 1;
                                // The default level is the raid clear count plus one. When the
                                // quest has a positive raidLimitLv, the count itself is clamped to
                                // 1 through the limit instead. For example, a count of 5 with
                                // limit 3 shows 3, a count of 0 shows 1, and with limit 0 a count
                                // of 5 shows 6.
                                int level = g._workUser.RaidClear(event_num) + 1;

                                int max_level = PARAM_QUEST.IsAccess(quest_id) ? PARAM_QUEST[quest_id].raidLimitLv : 0;
                                if( 0 < max_level )
                                {
                                    level = Range.Clamp(g._workUser.RaidClear(event_num), 1, PARAM_QUEST[quest_id].raidLimitLv);
                                }
                                
                                {
                                    g.mdStringSize( C4);
                                    g.mdStringColor(color);
                                    g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL_DOT, aX + 360 , aY + C16 + 8 );
                                    g.mdStringSize(C12);
                                    g.mdStringDraw(""+level, aX + 360 + C16, aY + C16 );
                                }

                                //	属性.
                                _drawQuestAttr(aIdx, aX, aY, color );
                            }
                            break;
                        }
                    }

                    //	スタミナ.
                    switch ( g.mdWorkGetStageScene( _worldId , _stageId ) )
                    {
                    case EStageScene.ChrStory:
                        if( PARAM_QUEST[ quest_id ].IsBattle() ) 
                        {
                            _drawQuestStamina(aX, aY, color, _questList[aIdx].stamina, (int)EResSprite.MD4_STAMINA);
                        }
                        break;
                    case EStageScene.MainStory:
                    case EStageScene.Event:
                    case EStageScene.EventPoint:
                        _drawQuestStamina(aX, aY, color, _questList[aIdx].stamina, (int)EResSprite.MD4_STAMINA);
                        break;
                    
                    case EStageScene.EventRaid:
                        _drawQuestStamina(aX, aY, color, _questList[aIdx].raidStamina, (int)EResSprite.RAID_POINT);
                        break;
                    }
                }
                else if (_worldMode == EWorld.Chr)
                {
                    //	バトルのみのクエストで、レベルが足りないときは、スタミナを表示し、ストーリークエストは開放レベルを表示する.
                    if (PARAM_QUEST[quest_id].IsBattle())
                    {
                        _drawQuestStamina(aX, aY, color, _questList[aIdx].stamina, (int)EResSprite.MD4_STAMINA);
                    }
                    else
                    {
                        //	開放レベルを表示.
                        g.mdStringSize( C8 );
                        g.mdStringColor(-1);
                        g.mdStringDraw(string.Format(Msg.MSG.QUEST_INFO_FREE_LEVEL, _questList[aIdx].openLv), aX + C20, aY + 78);
                    }
                }
            }
            /// MarkNew
            var markW = aIsSelect == true ? 100 : 70;
            if (g._workUser.IsQuestClear(quest_id))
            {
                var markSelX = aIsSelect ? 0 : 152;
                var markSelY = aIsSelect ? 0 : C4;
                DrawMarkClear(aX + CLayoutSetting.Quest.MarkNewX + markSelX, aY + CLayoutSetting.Quest.MarkNewY + markSelY, markW);
            }
            else
            if (g._workUser.IsQuestNew(quest_id))
            {
                var markSelX = aIsSelect ? 0 : 152;
                var markSelY = aIsSelect ? 0 : C4;
                DrawMarkNew(aX + CLayoutSetting.Quest.MarkNewX + markSelX, aY + CLayoutSetting.Quest.MarkNewY + markSelY, markW);
            }
        }
        /// <summary>
        /// Draws the attribute label and the two attribute icons, MarkAtrW apart. The default text
        /// colour is swapped for -1 on the icons, while a locked row's colour passes through to
        /// them.
        /// </summary>
        void _drawQuestAttr( int aIdx , int aX , int aY , int aColor)
        {
            g.mdStringSize( C8 );
            g.mdStringColor(aColor);
            g.mdStringDraw(Msg.MSG.QUEST_INFO_ATTRIBUTE, aX + CLayoutSetting.Quest.FontAtrX, aY + CLayoutSetting.Quest.FontAtrY, 0);
            if (aColor == unchecked((int)0xff370000))
            {
                aColor = -1;
            }
            g.mdAttrIcon40Draw(_questList[aIdx].attr1, aX + CLayoutSetting.Quest.MarkAtrX + 0 * CLayoutSetting.Quest.MarkAtrW, aY + CLayoutSetting.Quest.MarkAtrY, 60, aColor, 100);
            g.mdAttrIcon40Draw(_questList[aIdx].attr2, aX + CLayoutSetting.Quest.MarkAtrX + 1 * CLayoutSetting.Quest.MarkAtrW, aY + CLayoutSetting.Quest.MarkAtrY, 60, aColor, 100);
        }

        /// <summary>
        /// Draws the label that matches the sprite, then one icon per stamina point spaced C11
        /// apart, so a stamina of 0 draws no icons. The raid variant uses a different label size
        /// and lowers the icons by 4.
        /// </summary>
        void _drawQuestStamina(int aX, int aY, int aColor, int aStamina, int aPtnNo)
        {
            var x = aX + C20;
            var y = aY + CLayoutSetting.Quest.WinSubY;
            var stamina_space_h = 0;

            g.mdStringColor(aColor);
            if ( aPtnNo == (int)EResSprite.MD4_STAMINA)
            {
                g.mdStringSize(C8);
                g.mdStringDraw(Msg.MSG.QUEST_INFO_STAMINA, x + 8, y + 10 + 4);
            }
            else
            {
                g.mdStringSize(14);
                g.mdStringDraw(Msg.MSG.QUEST_INFO_RAID_P, x + 8, y + 10 + 7);
                stamina_space_h = 4;
            }

            for (int i = 0; i < aStamina; i++)
            {
                g.mdSpriteDraw(aPtnNo, x + 92 + i * C11, y + 4 + 4 + 2 + stamina_space_h, 60, 60, 0);
            }
        }

        void _drawQuestSubWin(int aX, int aY, int aColor, string aMsg)
        {
            var x = aX + CLayoutSetting.Quest.WinSubX;
            var y = aY + CLayoutSetting.Quest.WinSubY;

            g.mdSpriteDraw( (int)EResSprite.ASP_MD6_MENU, x, y);
            g.mdStringSize(C10);
            g.mdStringColor(aColor);
            g.mdStringDraw(aMsg, x + C12, y + 9 );
        }

        /// <summary>
        /// Draws a row frame that shrinks or grows with the scroll list's selection animation.
        /// Unselected rows sit at 100 - DZ_SEL_TIME*4. The previously selected row shrinks to 100 -
        /// SelCount*4. With no previous selection, the newly selected row grows from 100 -
        /// (DZ_SEL_TIME - SelCount)*4. A push on the selected row adds PushAnimeScale - 100.
        /// </summary>
        void DrawListItem(int aIdx, int aX, int aY, bool bSelect, CScrollList pList, bool bDisable = false)
        {
            int scale = bSelect ? 100 : 100 - CScrollList.DZ_SEL_TIME * 4;
            int push_scale = 0;
            if (aIdx == pList.OldSelect)
            {
                scale = 100 - pList.SelCount * 4;
            }
            else if (pList.OldSelect == -1 && bSelect)
            {
                scale = 100 - (CScrollList.DZ_SEL_TIME - pList.SelCount) * 4;
            }
            if (aIdx == pList.PushAnimeIndex && bSelect)
            {
                push_scale = pList.PushAnimeScale - 100;
            }

            int sprite_id = bSelect ? (int)EResSprite.ASP_ML7_KAKO_SER : (int)EResSprite.ASP_ML7_KAKO_NON;
            // The full shrink is added to x and half of it to y. For a push, half of the growth is
            // subtracted from x and y. For example, with a 400×100 sprite at scale 80 and no push,
            // the offsets are 80 and 10. With scale 100 and push 10, the offsets are -20 and -5.
            int off_x = ( 100 - scale) * g.mdGetSpriteW(sprite_id) / 100 + ( 0 - push_scale ) * g.mdGetSpriteW(sprite_id) / 200;
            int off_y = ( 100 - scale - push_scale ) * g.mdGetSpriteH(sprite_id) / 200;
            // Disabled rows use a separate tint constant. Other rows pass -1.
            int color = bDisable ? unchecked((int)0xff7f7f7f) : -1;
            g.mdSpriteDrawColor(sprite_id, aX + off_x, aY + off_y, color, 100, scale + push_scale, scale + push_scale);
        }
    }
}
