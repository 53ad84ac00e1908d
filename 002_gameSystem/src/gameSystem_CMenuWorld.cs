/*
 * Runs the world menu: the first screen picks solo or multiplayer play, and later phases drive the
 * solo world, stage and quest flow, the multiplayer download check and flow, the post-battle
 * tutorial prompt, and moves to other menus. Init builds the world map, lists, banner and mirror
 * area and resets the form fields; Exit releases them and nulls the references, so Init must run
 * again before Run or Draw. Run moves an integer Phase each frame, and Draw picks widget
 * visibility from _drawMode and what to draw from Phase. ShortCut and FindShortCutRefCon let a
 * caller, for example a battle result, enter straight into a given solo step.
 */
using System;
using System.Collections.Generic;

public partial class gameSystem
{
    partial class CMenuWorld : CMenuBase
    {
        private static readonly int DZ_DECO_CYCLE = 60;

        /// <summary>
        /// Stays -1 until SoloBegin sets it to 100; while it is 100, Draw in phase 2 draws the top
        /// solo/multi buttons and banner instead of SoloDraw.
        /// </summary>
        private int m_iAltDrawStep = -1;

        private int _newStageIndex = -1;
        private SMoveTarget _newStageMove = new SMoveTarget();

        /// <summary>
        /// Static, so its value outlives any one menu instance and is shared by all of them.
        /// </summary>
        private static int     ms_iChrPos = 0;

        /// <summary>
        /// Static and public; set once when the class is first used and set again on every Init, so
        /// readers see the time of the latest Init.
        /// </summary>
        public static DateTime  CurDate = DateTime.Now;

        private static readonly int DZ_MIRROR_IN_TIME = 12;

        /// <summary>
        /// The phase Run switches to for solo play; its value 2 must stay equal to the "case 2"
        /// branch in Run and Draw.
        /// </summary>
        public static int PhaseWorldSolo
        {
            get { return 2; }
        }
        /// <summary>
        /// Value 3 matches the multiplayer branch in Run and the MultiDraw branch in Draw.
        /// </summary>
        public static int PhaseWorldMulti
        {
            get { return 3; }
        }
        /// <summary>
        /// Value 7 matches the branch in Run that calls GoTutorialAfterBattle; ShortCut sets it for
        /// refcon 3 and for phase 7.
        /// </summary>
        public static int PhaseWorldTuto
        {
            get { return 7; }
        }

        /// <summary>
        /// Solo sub-steps kept in _step; step 0 is the one SoloEnd treats as leaving the solo flow
        /// and going home.
        /// </summary>
        public static int StepSoloChrSelect
        {
            get { return 1; }
        }
        public static int StepSoloNewStage
        {
            get { return 2; }
        }
        public static int StepSoloStage
        {
            get { return 3; }
        }
        public static int StepSoloQuest
        {
            get { return 4; }
        }


        public CMenuWorld() : base()
        {
            // Do nothing.
        }

        //-----------------------------------------------------------------------------

        public override void Init()
        {
            // Base setup runs first so the fields set below are not overwritten by the base class.
            base.Init();
            g.gameLibWork.not_flip_cnt = 2;

            // The world map, both lists and the banner are made fresh each Init, since Exit nulls
            // all of them.
            _worldMap = new CWorldMap(9, 6);
            _scrollList = new CScrollList();
            _slideList = new CSlideList();
            //=============================
            _drawMode = 0;
            //=============================
            _playNum = EPlayNum.Solo;
            _worldMode = EWorld.Story;
            // Takes the party index and party count from the user's saved work data, so they
            // reflect the current party at each entry.
            _partyNo = g._workUser.curParty;
            _partyMax = g._workUser.partyArray.Length;
            //=============================
            _wantMember = EWantMember.Every;
            _isPassWord = false;
            _passWord = 0;
            _isLimitRank = false;
            _limitRank = EMagicGirlRank.Bronze;
            //=============================
            _userList = new List<MultiUser>();
            //===============================================================================
            m_BannerCtrl = new CBannerCtrl();
            //=============================
            g.mdMirrorDrawInit(132, 8, 380, 482);
            //=============================
            CurDate = DateTime.Now;
            //=============================
            m_bDrawShadow = false;
            //===============================================================================
            InitTopTap(_player_tap, 3);
        }

        /// <summary>
        /// Clears the selected ids and releases each owned object before setting its reference to
        /// null; any call that uses these fields after Exit and before the next Init will hit a
        /// null reference.
        /// </summary>
        public override void Exit()
        {
            _worldId = 0;
            _stageId = 0;
            _questId = 0;
            _girlId = 0;
            //=============================
            g.mdMirrorDrawExit();
            //=============================
            _userList.Clear();
            _userList = null;
            //=============================
            _slideList.Exit();
            _slideList = null;
            //=============================
            _scrollList.Exit();
            _scrollList = null;
            //=============================
            _worldMap.Release();
            _worldMap = null;
            //=============================
            m_BannerCtrl.Exit();
            m_BannerCtrl = null;
            //===============================================================================
            for (int i = 0; i < _player_tap.Length; i++)
            {
                // Only the top solo/multi buttons get their temporary positions reset here; the
                // other tap tables keep theirs.
                _player_tap[i].ResetTmpPos();
            }
        }

        public override void Run()
        {
            // Evaluated once at the top of each frame, so phase 0 and phase 10 use the same
            // widget-list result for this frame.
            bool bWidgetListRun = g.mdWidgetListRun();

            // While the multiplayer sync step reports true, the whole phase switch is skipped for
            // that frame; photon_wait_ctrl and base.Run still run.
            if (!MultiSyncRun())
            {
                switch (Phase)
                {
                    // Phase 0 waits for the widget list to report done, then starts the banner and
                    // opens the top menu in phase 1.
                    case 0:
                        if (bWidgetListRun)
                        {
                            m_BannerCtrl.Start(2);
                            m_iWinCount = 0;
                            Phase = 1;
                        }
                        break;
                    case 1:
                        // Phase 1 is the top choice screen: it hides the bottom text, forces draw
                        // mode 0 and only reads input once the banner has stopped being busy.
                        g.mdHideBtmText(true);
                        _drawMode = 0;
                        m_BannerCtrl.Exec();
                        if (!m_BannerCtrl.IsBusy())
                        {
                            // When the box-over check claims the frame, this return leaves Run at
                            // once, so photon_wait_ctrl and base.Run are skipped for that frame.
                            if (BoxOverRun())
                            {
                                // バナー非アクティブ化
                                m_BannerCtrl.SetBannerActive(false);
                                return;
                            }
                            // バナーアクティブ化
                            m_BannerCtrl.SetBannerActive(true);
                            // Result keeps this value across frames; phases 9 and 10 later read it
                            // as the menu type to switch to, so nothing between them may overwrite
                            // it.
                            Result = g.mdTapCtrl(ref _player_tap);
                            switch (Result)
                            {
                                case 10:  // solo
                                    // A failed SoloBegin leaves Phase at 1 and only shows an
                                    // error; on success SoloBegin has already moved Phase to solo.
                                    if (!SoloBegin(false))
                                    {
                                        // 内部データ切れるっぽい
                                        ErrorDisp(Msg.MSG.ERROR_WORLD_WORLD_NOT_FOUND, null, 3000.0f);
                                    }
                                    else if (!CMenuTutorial.IsClear(GameClearFlg.TUTO_MENU_1ST_QUEST))
                                    {
                                        // Runs the first-quest tutorial only once: it is started,
                                        // marked cleared and saved, so the IsClear check above is
                                        // false on later taps.
                                        if (CMenuTutorial.Init(GameClearFlg.TUTO_MENU_1ST_QUEST))
                                        {
                                            CMenuTutorial.Start(0, true);
                                            CMenuTutorial.FirstClear(GameClearFlg.TUTO_MENU_1ST_QUEST);
                                            // ストーリーチュートリアル終了記録
                                            CServerBridge.Save(false);
                                        }
                                    }
                                    break;
                                case 11:  // multi
                                    // Multiplayer does not start here; phase 4 first checks
                                    // whether data must be downloaded.
                                    Phase = 4;
                                    break;
                                default:
                                    // Any other tap falls back to the bottom menu bar; a negative
                                    // value means no bottom button was pressed, and pressing the
                                    // current menu's own button does nothing.
                                    Result = g._getMenuBottomBtnResult();
                                    if (0 <= Result)
                                    {
                                        if (Result != g._MW.type)
                                        {
                                            Phase = 9;
                                        }
                                    }
                                    break;
                            }//switch (Result)
                        }//	if (!m_BannerCtrl.IsBusy())
                        break;
                    case 2:
                        // SoloRun returning true ends the solo pass, but SoloEnd only goes home
                        // when the solo step is back at 0.
                        if (SoloRun())
                        {
                            SoloEnd();
                        }
                        break;
                    case 7:
                        GoTutorialAfterBattle();
                        break;
                    case 8:
                        // 『はい』ボタン選択待ち
                        if (!GSYS.error_window.IsActive())
                        {
                            CMenuTutorial.JumpStart(m_CurTutorial);
                        }
                        break;
                    case 3:
                        // Multiplayer processing waits while a go-home request is pending.
                        if (!g.GoHomeWait)
                        {
                            if (MultiRun())
                            {
                                MultiEnd();
                            }
                        }
                        break;
                    case 4:
                        // When the download count check returns 0 multiplayer starts at once;
                        // otherwise a yes/no dialog asks to download the multiplayer data and
                        // phase 5 waits for the answer.
                        if (g.file_update_download_cnt_chk(2) == 0)
                        {
                            // no update
                            MultiBegin();
                        }
                        else
                        {
                            // The shared error window is created on first use, so the dialog
                            // always has an instance to open.
                            if (GSYS.error_window == null)
                            {
                                GSYS.error_window = new CErrorWindow();
                            }
                            GSYS.error_window.OpenAsk(
                                "オンラインマルチプレイをするためには\nマルチプレイに関わるすべてのデータを\nダウンロードする必要があります\nよろしいですか？",
                                Msg.MSG.dialog_ok, Msg.MSG.dialog_cancel,
                                KEY_DIR_12, KEY_DIR_12, KEY_DIR_12
                            );
                            Phase = 5;
                        }
                        break;
                    case 5:
                        // Phase 5 acts only after the dialog closes; IsRetry is read as the OK
                        // answer, and cancel returns to phase 1 and sends the player home.
                        if (!GSYS.error_window.IsActive())
                        {
                            if (GSYS.error_window.IsRetry())
                            {
                                IsDrawBaseTips = true;
                                // Ok
                                MultiBegin();
                            }
                            else
                            {
                                // Cancel
                                m_iWinCount = 0;
                                Phase = 1;
                                g.GoHome(0, 0);
                            }
                        }
                        break;
                    case 9:
                        // Phase 9 either falls back to the multiplayer phase when the no-quest
                        // flag is set, clearing that flag and resetting the draw mode, or moves on
                        // to phase 10.
                        if (m_bNoQuest)
                        {
                            m_iWinCount = 0;
                            m_bNoQuest = false;
                            _drawMode = 0;
                            Phase = 3;
                            break;
                        }
                        Phase = 10;
                        break;
                    case 10:
                        // The menu change waits for the widget list to report done, then requests
                        // the menu type kept in Result from phase 1.
                        if (bWidgetListRun)
                        {
                            g._mdMenuTypeReq(Result);
                        }
                        break;
                }//switch (Phase)
            }

            //===============================================================================
            GSYS.photon_wait_ctrl();
            //===============================================================================

            base.Run();
        }

        public override void Draw()
        {
            // While an ADV scene is playing, none of the menu is drawn; only the fade and the base
            // class draw run.
            if (!CAdvPlay.IsRun)
            {
                // Draw mode 2 draws the world map in place of the background; every other mode,
                // including 0, draws the background.
                switch (_drawMode)
                {       // 常に出ているもの
                    default:
                        g._backGround.Draw(DrawCnt);
                        break;
                    case 2:
                        _worldMap.Draw();
                        break;
                }
                //-------------------------------------------------
                switch (_drawMode)
                {       // 状態依存
                    case 0:
                        g.mdWidgetListGet(0).Hide();//detail
                        g.mdWidgetListGet(1).Show();//up
                        g.mdWidgetListGet(2).Show();//btm
                        // Slides the bottom widget up to 537 only when it sits lower than that;
                        // once it is at or above 537 no new move is started.
                        if (537 < g.mdWidgetListGet(2).Y)
                        {
                            g.mdWidgetListGet(2).MoveY(537, SMoveTarget.EMove.Sub);
                            g.mdWidgetListMoveStart();
                        }
                        break;
                    case 1:
                    case 2:
                        g.mdWidgetListGet(0).Hide();//detail
                        g.mdWidgetListGet(1).Show();//up
                        g.mdWidgetListGet(2).Hide();//btm
                        // Back from a battle the header still sits where the menu made it, above the screen.
                        if (g.mdWidgetListGet(1).Y < 0)
                        {
                            g.mdWidgetListGet(1).MoveY(0, SMoveTarget.EMove.Sub);
                            g.mdWidgetListMoveStart();
                        }
                        break;
                    case 3:
                        g.mdWidgetListGet(0).Detail();
                        g.mdWidgetListGet(1).Show();//up
                        g.mdWidgetListGet(2).Hide();//btm
                        break;
                    case 4:
                        g.mdWidgetListGet(0).Hide();//detail
                        g.mdWidgetListGet(1).Show();//up
                        g.mdWidgetListGet(2).Hide();//btm
                        break;
                    case 5:
                        g.mdWidgetListGet(0).Detail();
                        g.mdWidgetListGet(1).Show();//up
                        g.mdWidgetListGet(2).Hide();//btm
                        break;
                }
                //-------------------------------------------------
                g.mdWidgetListDraw(false);
                //-------------------------------------------------
                // 基本状態の描画
                switch (Phase)
                {
                    case 1:
                        // Taps are drawn with the inverse of the box-over state, then the banner
                        // and the box-over buttons are drawn on top.
                        g.mdTapDraw(ref _player_tap, !IsBoxOver());
                        m_BannerCtrl.Draw();
                        // BOX OVER 説明用ボタンの描画
                        BoxOverDraw();
                        break;
                    case 2:
                        // SoloBegin sets m_iAltDrawStep to 100, so right after a solo start the
                        // top screen keeps being drawn until that value changes.
                        if (m_iAltDrawStep != 100)  // bJumpChr対応
                        {
                            SoloDraw();
                        }
                        else
                        {
                            g.mdTapDraw(ref _player_tap, !IsBoxOver());
                            m_BannerCtrl.Draw();
                            BoxOverDraw();
                        }
                        break;
                    case 3:
                        MultiDraw(_step);
                        break;
                }
                //-------------------------------------------------
                if (m_bDrawShadow)
                {
                    m_bDrawShadow = false;
                }

                //-------------------------------------------------
                switch (_drawMode)
                {       // 状態依存
                    case 0:
                        g.mdWidgetListGet(0).Show();//detail
                        g.mdWidgetListGet(1).Show();//up
                        break;
                    case 1:
                    case 2:
                        g.mdWidgetListGet(0).Hide();//detail
                        g.mdWidgetListGet(1).Show();//up
                        break;
                    case 3:
                        g.mdWidgetListGet(0).Hide();//detail
                        g.mdWidgetListGet(1).Show();//up
                        break;
                    case 4:
                        g.mdWidgetListGet(0).Hide();//detail
                        g.mdWidgetListGet(1).Hide();//up
                        break;
                    case 5:
                        g.mdWidgetListGet(0).Hide();//detail
                        g.mdWidgetListGet(1).Hide();//up
                        break;
                }
                //-------------------------------------------------
                g.mdWidgetListDraw(true);
                //-------------------------------------------------
                switch (Phase)
                {
                    case 3:
                        // Tips are drawn only at the want-world step of multiplayer, while the
                        // world wait step is below 2 and the flow was entered from home.
                        if (_step == GetStepWantWorld() && m_iWorldWaitStep < 2 && m_bFromHome)
                        {
                            g.DrawTips(false);
                        }
                        break;
                }
                MultiSyncDraw();
            }
            // The fade is drawn even while an ADV scene runs, so fades still cover the screen.
            g.mFadeCtrl.Draw();

            base.Draw();
        }

        /// <summary>
        /// Jumps into a menu state from outside: aPhase picks solo (2), multiplayer (3) or the
        /// tutorial phase (7), and for solo aRefCon picks the step, using the codes
        /// FindShortCutRefCon returns.
        /// </summary>
        public override void ShortCut(int aPhase, int aRefCon)
        {
            switch (aPhase)
            {
                case 2:
                    switch (aRefCon)
                    {
                        case 1:
                            // When the box is over capacity the shortcut is ignored; otherwise
                            // solo starts from home, which builds the world list at once.
                            if (IsBoxOver()) {
                            }else {
                                SoloBegin(false, true);
                            }
                            break;
                        case 3:
                        {
                            _playNum = EPlayNum.Solo;
                            // Restores the world, stage, quest and girl that the last battle
                            // returned, so the tutorial resumes on the same stage.
                            _worldId = g._mdBtlRet.worldId;
                            _stageId = g._mdBtlRet.stageId;
                            _questId = g._mdBtlRet.questId;
                            _girlId = g._mdBtlRet.girlId;
                            // イベントステージで最初のイベントステージ作成
                            int iEvStIndex = 0;
                            int iNewIndex = -1;
                            StageSelectBegin(false, false);
                            // 最初のゲーム起動時
                            GetNewStageIds(out iEvStIndex, out iNewIndex);
                            // Selects on the map the stage whose id matches the battle's stage; if
                            // none matches, no stage is selected.
                            for (int i = 0; i < _stageList.Count; i++)
                            {
                                StageList sl = _stageList[i];
                                if (sl.id == _stageId)
                                {
                                    _worldMap.SelectStage(i);
                                    break;
                                }
                            }
                            // The stage's scene decides the world mode; a scene not listed here
                            // leaves _worldMode unchanged, and a character story also swaps the
                            // girl image to match her awake state.
                            switch (g.mdWorkGetStageScene(_worldId, _stageId))
                            {
                                case EStageScene.MainStory:
                                    _worldMode = EWorld.Story;
                                    break;
                                case EStageScene.ChrStory:
                                    _worldMode = EWorld.Chr;
                                    bool bAwake = g._workUser.IsMagicGirlAwaked(_girlId);
                                    g._magicGirlImage.Change(_girlId, bAwake, 252, 164);
                                    break;
                                case EStageScene.Event:
                                case EStageScene.EventPoint:
                                case EStageScene.EventRaid:
                                    _worldMode = EWorld.Event;
                                    break;
                            }
                            _drawMode = 2;
                            Phase = PhaseWorldTuto;
                            break;
                        }
                        case 2:
                            // Starts solo already at the character select step, then closes world
                            // select and opens the girl selection.
                            SoloBegin(true);
                            _worldMode = EWorld.Chr;
                            WorldSelectEnd();
                            MagicGirlBegin();
                            _step = StepSoloChrSelect;
                            g.mdShowBtmText(Msg.MSG.BTM_WORLD_WORLD_SELECT);
                            break;
                        case 4://episode solo
                        case 5://event solo
                            if (IsBoxOver())
                            {
                                // 何もしない
                            }
                            else
                            {
                                // Refcon 4 opens the story world list and 5 the event world list,
                                // then scrolls to the world of the last battle.
                                WorldSelectChange((EWorld)(aRefCon == 4 ? EWorld.Story : EWorld.Event));
                                SoloBegin(false, true);
                                WorldSelectSetScroll(g._mdBtlRet.worldId);
                            }
                            break;
                        case 0://stage select
                        case 6://stage select(assist)
                        default:
                            if (IsBoxOver())
                            {
                                // 何もしない
                            }
                            else
                            {
                                // Phase is set before the ids so the solo branch of Run handles
                                // the next frame even though the step is chosen below.
                                Phase = 2;
                                _playNum = EPlayNum.Solo;
                                // m_iWorldResult takes the same world id as _worldId, so both name
                                // the battle's world.
                                _worldId = m_iWorldResult = g._mdBtlRet.worldId;
                                _stageId = g._mdBtlRet.stageId;
                                _questId = g._mdBtlRet.questId;
                                _girlId = g._mdBtlRet.girlId;
                                // イベントステージで最初のイベントステージ作成
                                int iEvStIndex = 0;
                                int iNewIndex = -1;
                                StageSelectBegin(false, true);
                                // 最初のゲーム起動時
                                GetNewStageIds(out iEvStIndex, out iNewIndex);
                                // A null stage list skips the search and _stageIdx keeps its old
                                // value.
                                if (_stageList != null)
                                {
                                    for (int i = 0; i < _stageList.Count; i++)
                                    {
                                        if (_stageList[i].id == _stageId)
                                        {
                                            _stageIdx = i;
                                            _worldMap.SelectStage(i);
                                            break;
                                        }
                                    }
                                }
                                switch (g.mdWorkGetStageScene(_worldId, _stageId))
                                {
                                    case EStageScene.MainStory:
                                        _worldMode = EWorld.Story;
                                        break;
                                    case EStageScene.ChrStory:
                                        _worldMode = EWorld.Chr;
                                        bool bAwake = g._workUser.IsMagicGirlAwaked(_girlId);
                                        g._magicGirlImage.Change(_girlId, bAwake, 252, 164);
                                        break;
                                    case EStageScene.Event:
                                    case EStageScene.EventPoint:
                                    case EStageScene.EventRaid:
                                        _worldMode = EWorld.Event;
                                        break;
                                }
                                _drawMode = 2;
                                // A new stage takes priority: when GetNewStageIds finds one (index
                                // 0 or more), its reveal step runs instead of the stage or quest
                                // list.
                                if (0 <= iNewIndex)
                                {
                                    NewStageBegin(iEvStIndex, iNewIndex);
                                    _step = StepSoloNewStage;
                                }
                                else if (aRefCon == 6)
                                {
                                    StageSelectSetScroll(_stageId);
                                    m_iGetDateStep = 2;
                                    _step = StepSoloStage;
                                    _worldMap.SetZoom(CWorldMap.DZ_DEF_SCALE);
                                }
                                else
                                {
                                    StageSelectEnd();
                                    QuestSelectBegin();
                                    QuestSelectSetScroll(_questId);
                                    _step = StepSoloQuest;
                                    _worldMap.SetZoom(1.0f);
                                }
                            }

                            break;
                    }//switch (aRefCon)
                    break;
                case 3:
                    // The multiplayer shortcut goes to phase 4, so the data download check still
                    // runs first.
                    if (IsBoxOver())
                    {
                        // 何もしない
                    }
                    else
                    {
                        Phase = 4;
                    }
                    break;
                case 7:
                    Phase = PhaseWorldTuto;
                    break;
            }
        }

        /// <summary>
        /// Works out which ShortCut refcon fits a world, stage and quest: 4 for a closed,
        /// out-of-time or EventOn world, or a stage that cannot be played solo; 2 or 5 for a
        /// character or EventOff world when the stage is unusable; 6 or 2 when the quest is
        /// unusable; 0 when everything is open.
        /// </summary>
        public static int FindShortCutRefCon(int aWorldId, int aStageId, int aQuestId)
        {
            // One timestamp is used for both the world and stage time checks, so both are judged
            // at the same instant.
            DateTime nowDate = DateTime.Now;
            int iResult = 4;

            if (g.mdWorkIsOpenWorld(aWorldId) == false) {
                return iResult;
            }

            ParamWorld pw = PARAM_WORLD[aWorldId];
            if (pw.IsStartEndTime(nowDate) == false)
            {
                return iResult;
            }

            if (pw.type == WorldType.EventOn)
            {
                return iResult;
            }

            // Fallback when the world is usable but the stage is not: character worlds give 2,
            // EventOff worlds 5, all others 4.
            int iWorldResult = 4;
            if (pw.type == WorldType.Chr)
            {
                iWorldResult = 2;
            }
            else if (pw.type == WorldType.EventOff)
            {
                iWorldResult = 5;
            }

            // A stage id not listed in the world's stage array counts as unusable, the same as a
            // closed or out-of-time stage.
            if (Array.IndexOf(pw.stageArray, aStageId) < 0)
            {
                return iWorldResult;
            }
            if (g.mdWorkIsOpenStage(aStageId) == false)
            {
                return iWorldResult;
            }

            ParamStage ps = PARAM_STAGE[aStageId];
            if (ps.IsStartEndTime(nowDate) == false)
            {
                return iWorldResult;
            }
            // A stage that is not solo-playable returns 4, not the world's fallback, even for
            // character or EventOff worlds.
            if (ps.isSolo == false)
            {
                return iResult;
            }

            int iResult2 = 6;
            int iResult3 = 0;
            // stage
            if (pw.type == WorldType.Chr)
            {
                // The girl is looked up by the world id, with null if none; a catalogued girl
                // makes both results 0, otherwise both are 2.
                ParamMagicGirl pmg = PARAM_MAGICGIRL.SafeGet(aWorldId, null);
                if (pmg != null && g._workUser.IsGirlCatalogue(pmg.pictureBookNo))
                {
                    iResult3 = iResult2 = 0;
                }
                else
                {
                    iResult3 = iResult2 = 2;
                }
            }

            // Example: a story world, open solo stage and open active quest give 0 (quest select);
            // the same with an inactive quest gives 6 (stage select); in a character world with an
            // uncatalogued girl both cases give 2.
            if (Array.IndexOf(ps.questArray, aQuestId) < 0)
            {
                return iResult2;
            }
            if (g.mdWorkIsOpenQuest(aQuestId) == false)
            {
                return iResult2;
            }
            if (PARAM_QUEST[aQuestId].IsActive() == false)
            {
                return iResult2;
            }

            return iResult3;
        }

        //-----------------------------------------------------------------------------

        private void GoTutorialAfterBattle()
        {
            // Acts only if the first battle has not been marked as played; otherwise nothing
            // happens and Phase stays 7.
            if (!g._workUser.IsPlayFirstBattle())
            {
                CheckCurTutorial();
                if (GSYS.error_window == null)
                {
                    GSYS.error_window = new CErrorWindow();
                }
                // Opens a one-button prompt: the second label is empty, and the prompt is answered
                // in phase 8.
                GSYS.error_window.OpenAsk(
                    "\n\nチュートリアルを再開します",
                    "はい", string.Empty, // ダミーメッセージ 
                    KEY_DIR_12, KEY_DIR_8, KEY_DIR_12
                    );
                // Marks the first battle as played before the prompt is answered, so the prompt
                // appears only once.
                g._workUser.PlayFirstBattle();
                Phase = 8;
            }
        }

        //-----------------------------------------------------------------------------

        private bool SoloBegin(bool bJumpChr = false, bool bFromHome = false)
        {
            // The play mode is set to solo even if world select then fails and false is returned
            // with Phase unchanged.
            _playNum = EPlayNum.Solo;
            if (!WorldSelectBegin(true, 6, false))
            {
                return false;
            }
            Phase = PhaseWorldSolo;
            _step = 0;
            // From home the world list is built here and the wait step jumps to 2; otherwise the
            // wait starts at 0.
            if (bFromHome)
            {
                MakeWorldList();
                m_iWorldWaitStep = 2;
            }
            else
            {
                m_iWorldWaitStep = 0;
            }
            m_iAltDrawStep = 100;
            if (bJumpChr)
            {
                _step = StepSoloChrSelect;
            }
            // Reinitialises the top solo/multi buttons so the alternate top-screen draw shows them
            // fresh.
            InitTopTap(_player_tap, 3);
            return true;
        }

        /// <summary>
        /// Leaves solo only when the step has returned to 0, resetting the window count and going
        /// home; at other steps Phase stays solo.
        /// </summary>
        private void SoloEnd()
        {
            if (_step == 0)
            {
                m_iWinCount = 0;
                Phase = 1;
                g.GoHome(0, 0);
            }
        }

        //-----------------------------------------------------------------------------
        // tap
        private MdTapTbl[] _player_tap = new MdTapTbl[] {
            new MdTapTbl(EZ_MENU_TYPE.WORLD, 543, 132, 22, 10, 849),//一人用
            new MdTapTbl(EZ_MENU_TYPE.WORLD, 825, 271, 23, 11, 850),//マルチ
            };

        /// <summary>
        /// Tap table for the world select screen: story, event and character buttons plus the
        /// shared back button, placed by the layout settings.
        /// </summary>
        private MdTapTbl[] _world_tap = new MdTapTbl[] {
            new MdTapTbl(CLayoutSetting.World.BtnActiveX, CLayoutSetting.World.BtnStoryY, 21, 16, string.Empty, 919, 32, -1),
            new MdTapTbl(CLayoutSetting.World.BtnInactiveX, CLayoutSetting.World.BtnEventAltY, 29, 17, string.Empty, 918, 32, -1),
            new MdTapTbl(CLayoutSetting.World.BtnChrX, CLayoutSetting.World.BtnChrY, 30, 18, string.Empty, 923, 32, -1),
            new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY_sub,31,19,string.Empty,759,32,-1)
        };

        private MdTapTbl[] _back_tap = new MdTapTbl[] {
            new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY_sub,31,19,string.Empty, 759, 32,-1),
        };

        private MdTapTbl[] _event_tap = new MdTapTbl[] {
            new MdTapTbl(8, 544, 30, 18, ETapNew.Square, ETapNewState.Positive,
                                        "イベント報酬一覧", null, 19)
        };

        private MdTapTbl[] _party_tap = new MdTapTbl[] {
            new MdTapTbl(433, 527, 30, 18, ETapNew.SquareL, ETapNewState.Positive, "クエストに行く", null, 25),//クエスト
            new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY_sub,31,19,string.Empty,759,32,-1)
        };

        /// <summary>
        /// Yes/no pair for dialogs, using the shared dialog button positions; yes is drawn as
        /// positive and no as negative.
        /// </summary>
        private MdTapTbl[] _ok_ng_tap = new MdTapTbl[] {
            new MdTapTbl(CLayoutSetting.DialogYesX, CLayoutSetting.DialogBtnY, 23, 11, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22),//はい
            new MdTapTbl(CLayoutSetting.DialogNoX, CLayoutSetting.DialogBtnY, 22, 10, ETapNew.Square, ETapNewState.Negative,  Msg.MSG.dialog_cancel, null, 22),//いいえ
        };

        private MdTapTbl[] _multi_tap = new MdTapTbl[] {
            new MdTapTbl(EZ_MENU_TYPE.MAIN, 640, 230, 22, 10,865),//来た
            new MdTapTbl(EZ_MENU_TYPE.MAIN, 832, 230, 23, 11,866),//合言葉
            new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY_sub,24,12,string.Empty,759,32,-1)
        };

                private MdTapTbl[] _party_want_tap = new MdTapTbl[] {
                    new MdTapTbl(960,  128, 29, 17, ETapNew.Circle, ETapNewState.Positive, "募集条件","設定", 20),//募集条件
		            new MdTapTbl(433, 527, 30, 18, ETapNew.SquareL, ETapNewState.Positive, "募集開始（条件なし）", null, 22),//募集開始（条件なし）
                    new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY_sub,31,19,string.Empty,759,32,-1)
                };

                /// <summary>
                /// Recruit condition screen: four checkboxes, a password input box, a rank button,
                /// and start and cancel buttons.
                /// </summary>
                MdTapTbl[] _want_set_tap = new MdTapTbl[] {
                   new MdTapTbl(232,  265, 46, 46, 24, 12,789),//チェック：ベイビー以上
                   new MdTapTbl(232,  341, 46, 46, 25, 13,789),//チェック：パスワード
                   new MdTapTbl(470,  265, 46, 46, 26, 14,789),//チェック　マドルチェ
                   new MdTapTbl(708,  265, 46, 46, 27, 15,789),//チェック　こよみ
                   new MdTapTbl(503,  344, 130,40, 28, 16,787),//入力枠：パスワード
                   new MdTapTbl(707,  324, 29, 17, ETapNew.Square, ETapNewState.Negative, "ブロンズ以上", null, 22),
		           new MdTapTbl(CLayoutSetting.MultiSetting.BtnStartX, CLayoutSetting.MultiSetting.BtnStartY, 30, 18, ETapNew.SquareL, ETapNewState.Positive, "募集開始（条件あり）", null, 22),//募集開始（条件あり）
                   new MdTapTbl(CLayoutSetting.MultiSetting.BtnCancelX, CLayoutSetting.MultiSetting.BtnCancelY, 31, 19, ETapNew.SquareL, ETapNewState.Negative, "キャンセル", null, 22)//キャンセル
                };

        private MdTapTbl[] _party_join_tap = new MdTapTbl[] {
            new MdTapTbl(433, 527, 30, 18, ETapNew.SquareL, ETapNewState.Positive, "決定", null, 25),//決定
            new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY_sub,31,19,string.Empty,759,32,-1)//キャンセル
        };

        MdTapTbl[] _user_tap = new MdTapTbl[] {
            new MdTapTbl(CLayoutSetting.MultiJoinUser.BtnPassWordX, CLayoutSetting.MultiJoinUser.BtnPassWordY, 29, 17, ETapNew.Circle, ETapNewState.Positive, "パスワード", "入力",16,20),
            new MdTapTbl(CLayoutSetting.MultiJoinUser.BtnSearchX, CLayoutSetting.MultiJoinUser.BtnSearchY, 30, 18, ETapNew.Circle, ETapNewState.Positive, "再検索", null, 25),
		    new MdTapTbl(CLayoutSetting.BtnBackX,CLayoutSetting.BtnBackY_sub,31,19,string.Empty, 759,32,-1)
        };

                MdTapTbl[] _password_tap = new MdTapTbl[] {
                           new MdTapTbl(470,  265, 46, 46, 24, 12,789),//チェック：ベイビー以上
                           new MdTapTbl(503,  344, 130,40, 25, 13,787),//入力枠：パスワード
                           new MdTapTbl(CLayoutSetting.MultiPassword.BtnNoX, CLayoutSetting.MultiPassword.BtnNoY, 26, 14, ETapNew.Square, ETapNewState.Negative, Msg.MSG.dialog_cancel, null, 22),
                           new MdTapTbl(CLayoutSetting.MultiPassword.BtnYesX, CLayoutSetting.MultiPassword.BtnYesY, 27, 15, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22)
                };

        private MdTapTbl[] _wait_tap = new MdTapTbl[] {
            new MdTapTbl(433, 527, 30, 18, ETapNew.SquareL, ETapNewState.Positive, "クエストに行く", null, 25),//クエストに行く
            new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY_sub,31,19,string.Empty,759,32,-1)
        };

        private MdTapTbl[] _wait_back_tap = new MdTapTbl[] {
            new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY_sub,31,19,string.Empty,759,32,-1)
        };

        /// <summary>
        /// Stamina shortage dialog with three buttons at the same height: cancel and two recovery
        /// choices.
        /// </summary>
        private MdTapTbl[] _checkStamina_tap = new MdTapTbl[] {
            new MdTapTbl(668,  CLayoutSetting.DialogBtnY, 24, 12, ETapNew.Square, ETapNewState.Negative, "キャンセル", null, 20),
            new MdTapTbl(468,  CLayoutSetting.DialogBtnY, 25, 13, ETapNew.Square, ETapNewState.Positive, "エーテルで回復", null, 20),
            new MdTapTbl(268,  CLayoutSetting.DialogBtnY, 26, 14, ETapNew.Square, ETapNewState.Positive, "魔石で回復", null, 20)
        };

        private MdTapTbl[] _buyStamina_tap = new MdTapTbl[] {
            new MdTapTbl(CLayoutSetting.DialogNoX,  CLayoutSetting.DialogBtnY, 24, 12, ETapNew.Square, ETapNewState.Negative, Msg.MSG.dialog_cancel, null, 22),
            new MdTapTbl(CLayoutSetting.DialogYesX,  CLayoutSetting.DialogBtnY, 25, 13, ETapNew.Square, ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22)
        };

        //-----------------------------------------------------------------------------
        private MultiMember[] _multiMember = new MultiMember[CGameSetting.MemberMax];

        //-------------------------------------------------------------------------------
        // BOX OVER 説明用ボタンのタップ情報テーブル
        private MdTapTbl[] _box_over_tap = new MdTapTbl[]
        {
            new MdTapTbl(
                348,
                384,
                22,
                10,
                ETapNew.Square,
                ETapNewState.Negative,
                Msg.MSG.BOX_OVER_BTN_MAGIC_GIRL_00,
                null,
                22
            ),
            new MdTapTbl(
                588,
                384,
                23,
                11,
                ETapNew.Square, ETapNewState.Positive,
                Msg.MSG.BOX_OVER_BTN_MAGIC_GIRL_01,
                null,
                22
            ),
        };
    }
}
