/*
 * Runs the post-battle result screen. CBtlResult.Init builds a drop list from a WorkBattleReward
 * and resets all counters. Run is then called once per frame until it returns true. Each call
 * moves a phase machine forward: coin and experience count-ups, a timed reveal of drops, tap-gated
 * first-clear, extra and event rewards, an optional friend-request screen, then a server time
 * fetch and a fade-out. Exit frees what Init loaded. CBtlToResultArg carries per-wave withdrawn
 * character numbers and party member ids, and the nested enums of CBtlMenuCtrl name its command,
 * phase and step states.
 */
using System;
using System.Collections.Generic;
using Renvitor;
using Prjct;
using UnityEngine;
using Live2D;
using Live2DFramework;

using Random = UnityEngine.Random;

public partial class gameSystem {
    public partial class CBtlMenuCtrl : CBtlBase {
        private partial class CutInCh {
            /// <summary>
            /// Copies each argument into the field of the same name, with no checks.
            /// </summary>
            public CutInCh(int _dirChNo, string _dirName, int _dirChainNum, string _dirDesc) {
                this._dirChNo = _dirChNo;
                this._dirName = _dirName;
                this._dirChainNum = _dirChainNum;
                this._dirDesc = _dirDesc;
            }
        }

        private enum ECmd {
            Nil,
            Attack,
            Magic,
            SuperTrans,
            SuperMagic,
            Pass,
            FreeMagic1,
            FreeMagic2,
            FreeMagic3,
            FreeMagic4,
            FreeMagic5,
        }
        private enum ECmdMove {
            Nil,
            In,
            Out,
            OutIn,
        }
        private enum EDirect {
            Nil,
            SuperMagicCutIn,
            Max,
        }
        private enum EDropType {
            Bronze,
            Silver,
            Gold,
        }
        private enum EPhase {
            Run,
            Menu,
            Wave,
            Direct,
            Win,
            Continue,
            Sleep,
            Chat,
        }
        public enum EResult {
            Exit,
            Continue,
            Remove,
        }
        private enum EZ_AUTO_MODE {
            MANUAL,
            AUTO,
            AUTO_FAST,
            /// <summary>
            /// _NUM is 3, the number of modes declared before it.
            /// </summary>
            _NUM,
        }
        public enum EZ_CHAT_STEP {
            INIT,
            IDLE,
            DISP_IN,
            RUN,
            DISP_OUT,
        }
        public enum EZ_CONTINUE_STEP {
            /// <summary>
            /// Idle is fixed at -1, so _MBtlContinue_Lose is 0 and each later step counts up by one
            /// from there.
            /// </summary>
            _MBtlContinue_Idle = -1,
            _MBtlContinue_Lose,
            _MBtlContSolo_Start,
            _MBtlContSolo_Step1,
            _MBtlContSolo_Step1_Wait,
            _MBtlContSolo_Step2,
            _MBtlContSolo_Shop,
            _MBtlContSolo_Shop_Wait,
            _MBtlContTutorial_1,
            _MBtlContSolo_Next,
            _MBtlContSolo_Exit,
            _MBtlContMulti_Start,
            _MBtlContMulti_Step1,
            _MBtlContMulti_Step1_Wait,
            _MBtlContMulti_Confirm,
            _MBtlContMulti_Step2,
            _MBtlContMulti_Next,
            _MBtlContMulti_Exit,
            _MBtlCont_LoseEffect,
        }
        private enum EZ_MENU_STEP {
            MAIN,
            CONFIRM,
        }
        public enum EZ_MULTI_MENU_STEP {
            IDLE,
            MAIN,
            CONFIRM,
        }
        public enum EZ_ORDER_STEP {
            INIT,
            IDLE,
            CHANGE,
        }
    }

    /// <summary>
    /// Keeps up to five per-wave lists of withdrawn character numbers and four party member id
    /// slots; every accessor first checks the index with IsAccess and does nothing, or returns a
    /// default, when that check fails.
    /// </summary>
    public class CBtlToResultArg{
        /// <summary>
        /// A wave's list stays null until its first add; the same number can be added twice because
        /// nothing checks for duplicates.
        /// </summary>
        public void SetEscape(int aWave,int aChrNo){
            if(escapeChr.IsAccess(aWave)){
                escapeChr[aWave]=escapeChr[aWave]?? new List<int>();
                escapeChr[aWave].Add(aChrNo);
            }
        }
        /// <summary>
        /// List.Remove drops only the first match, so a number added twice needs two calls to
        /// disappear.
        /// </summary>
        public void RemoveEscape(int aWave,int aChrNo){
            if(escapeChr.IsAccess(aWave)){
                if(escapeChr[aWave]!=null){
                    escapeChr[aWave].Remove(aChrNo);
                }
            }
        }
        /// <summary>
        /// A wave whose list was never created reports no withdrawals.
        /// </summary>
        public bool IsEscape(int aWave,int aChrNo){
            if(escapeChr.IsAccess(aWave)){
                if(escapeChr[aWave]!=null){
                    return escapeChr[aWave].Contains(aChrNo);
                }
            }

            return false;
        }
        /// <summary>
        /// Builds a comma-separated list of 1-based numbers in ascending order, for example a
        /// stored list {2,0} is sorted in place to {0,2} and gives "1,3"; "0" is returned when the
        /// IsAccess checks on the wave or its first entry fail.
        /// </summary>
        public string GetEscapeWs(int aWave){
            string _ws="0";
            if(escapeChr.IsAccess(aWave) && escapeChr[aWave].IsAccess(0)){
                // Sorting changes the stored list itself, not a copy, so later reads see it in
                // order.
                escapeChr[aWave].Sort();
                _ws="";
                foreach(int esit in escapeChr[aWave]){//撤退メンバー一人ずつ
                    if(_ws.Length>0){
                        _ws+=",";
                    }
                    // The right side is integer addition done before the string append, so 0 is
                    // written as "1", not "01".
                    _ws+=esit+1;
                }
            }
            return _ws;
        }

        public void SetMember(int aIdx,int aId){
            if(partyMemberId.IsAccess(aIdx)){
                partyMemberId[aIdx]=aId;
            }
        }
        public int GetMember(int aNo){
            // SafeGet is given 0 as the fallback, so an unset or out-of-range slot reads as id 0.
            int id=partyMemberId.SafeGet(aNo,0);
            return id;
        }

        /// <summary>
        /// Five wave slots, each null until SetEscape creates its list.
        /// </summary>
        private List<int>[] escapeChr = new List<int>[5];
        /// <summary>
        /// Four member slots, all 0 until SetMember fills them.
        /// </summary>
        private int[] partyMemberId = new int[4];
    }

    private partial class CBtlResult {
        /// <summary>
        /// Shorthand for the global game system used by every method here.
        /// </summary>
        protected static gameSystem g => Renvitor.Wk.game_system;

        /// <summary>
        /// Set by Break; makes Run skip ahead to the server time step and ignore taps.
        /// </summary>
        public bool IsBreak { get; private set; }
        public bool IsTutoEnd{get;private set;}

        /// <summary>
        /// Init must run before Run or Exit, since it creates _dropList, _rewardList and the friend
        /// array that both use.
        /// </summary>
        public void Init(WorkBattleReward aReward) {
            // These four sprite slots are freed by Exit in reverse order.
            g.mdSpriteEntry(2,  "menu/sys01", g._sys01_ptn, 300);
            g.mdSpriteEntry(3,  "menu/sys02", g._sys02_ptn, 399);
            g.mdSpriteEntry(5,  "menu/sys04", g._sys04_ptn, 612);
            g.mdSpriteEntry(7,  "menu/sys06", g._sys06_ptn, 642);
  
            _reward = aReward;
            if (_dropList!=null)
            {
                _dropList.Clear();
                _dropList=null;
            }
            _dropList = new List<ResultDrop>();
            // Girls, then magic, then items are added; only ids accepted by their parameter table
            // are kept, and the list is capped at 10 in total, so girls take slots first.
            for (int i = 0; i < _reward.DropGirlCnt; i++) {
                int no = _reward.DropGirlId(i);
                if (PARAM_MAGICGIRL.IsAccess(no)) {
                    EDropRank e = EDropRank.Bronze;
                    // Rarity 1, 2 and 3 map to Bronze, Silver and Gold; any other value leaves the
                    // default Bronze.
                    switch (_reward.DropGirlRarity(i)) {
                    case 1: e = EDropRank.Bronze; break;
                    case 2: e = EDropRank.Silver; break;
                    case 3: e = EDropRank.Gold; break;
                    }
                    if (_dropList.Count < 10) {
                        // Girls and magic pass -1 as the count; only items carry a real number.
                        _dropList.Add(new ResultDrop(EDropType.MagicGirl, PARAM_MAGICGIRL[no].rare, PARAM_MAGICGIRL[no].attr, no, e, -1, false, EDropKind.Drop));
                    }
                }
            }
            for (int i = 0; i < _reward.DropMagicCnt; i++) {
                int no = _reward.DropMagicId(i);
                if (PARAM_ACTION.IsAccess(no)) {
                    EDropRank e = EDropRank.Bronze;
                    switch (_reward.DropMagicRarity(i)) {
                    case 1: e = EDropRank.Bronze; break;
                    case 2: e = EDropRank.Silver; break;
                    case 3: e = EDropRank.Gold; break;
                    }
                    if (_dropList.Count < 10) {
                        _dropList.Add(new ResultDrop(EDropType.Magic, PARAM_ACTION[no].rare, PARAM_ACTION[no].attr, no, e, -1, false, EDropKind.Drop));
                    }
                }
            }

            for (int i = 0; i < _reward.DropItemCnt; i++) {
                int no = _reward.DropItemId(i);
                int num = _reward.DropItemNum(i);
                if (PARAM_ITEM.IsAccess(no)) {
                    EDropRank e = EDropRank.Bronze;
                    switch (_reward.DropItemRarity(i)) {
                    case 1: e = EDropRank.Bronze; break;
                    case 2: e = EDropRank.Silver; break;
                    case 3: e = EDropRank.Gold; break;
                    }
                    if (_dropList.Count < 10) {
                        _dropList.Add(new ResultDrop(EDropType.Item, PARAM_ITEM[no].rare, PARAM_ITEM[no].attr, no, e,num, false, EDropKind.Drop));
                    }
                }
            }
            // Sorts ascending by the integer value of each rank, so entries with lower rank values
            // are revealed first.
            _dropList.Sort((ResultDrop a, ResultDrop b) => (int)a.rank - (int)b.rank);
            // Every display counter is reset here so Init can start a fresh result after an
            // earlier one.
            _phase = (int)EPhase.Run;
            _dispExp = 0;
            _dispCoin = 0;
            _waitCnt = 0;
            _drawCnt = 0;
            _deltaTime = 0.0f;
            _dropIdx = 0;
            _firstCnt = 0;
            _extraCnt = 0;
            _eventCnt = 0;
            _alpha = 100;
            _alphaMove = new SMoveCtrl(0);
            _title = Msg.MSG.BATTLE_RESULT_GET_ITEM;
            _dispMode = EDispMode.Reward;
            IsBreak = false;
            IsTutoEnd = false;
            // Three slots are enough: online, the player's own slot among four is skipped, and
            // offline only slot 0 is used.
            _friend = new WorkFriend[3];
            _friendCnt = 0;
            m_iWinCount = 0;

            // One image slot per event gacha point entry, all null before InitEvGPt fills them.
            m_aEvGPt = new CWebImage[CGameSetting.EvGacyaPointMax];
            for (int i = 0; i < m_aEvGPt.Length; i++)
            {
                m_aEvGPt[i] = null;
            }
            InitEvGPt();

            _rewardList = new CScrollList();
            MakeList();
            
            // Marks the first-user-battle tutorial flag if it is not already set.
            if( !CMenuTutorial.IsClear(GameClearFlg.TUTO_FIRST_USER_BATTLE) ){
                CMenuTutorial.FirstClear(GameClearFlg.TUTO_FIRST_USER_BATTLE);
            }

            // These calls and the save run once per Init, before anything is shown, whether or not
            // the player taps through the screen.
            GetGirlAndMagic();
            g.mdBattleEnemyDrop();
            CServerBridge.Save(false);

            g.mdIconInit(100, KEY_DIR_20);
            // Fades over FPS/2 frames; the Run phase waits for this fade, and Future3 later starts
            // one with a negative duration.
            g.mFadeCtrl.Init(Renvitor.Def.FPS / 2, 0);

            // Both reward buttons share the same sound number.
            _get_tap[0].SetSe(322);
            _get_tap[1].SetSe(322);
        }

        /// <summary>
        /// Sizes the scroll list by the current _dropList count, so it has to be rebuilt whenever
        /// the list is replaced, as the Win phase does.
        /// </summary>
        private void MakeList() {
            _rewardList.Init(CLayoutSetting.BattleResult.DropListX, CLayoutSetting.BattleResult.DropListY,
                CLayoutSetting.BattleResult.DropListW, CLayoutSetting.BattleResult.DropListH, CLayoutSetting.BattleResult.IconDropW, CLayoutSetting.BattleResult.IconDropH,
                _dropList.GetCount(), KEY_DIR_31, _drawRewardList, false);
            _rewardList.SetScrollBar(true, CLayoutSetting.BattleResult.ScrBarX, CLayoutSetting.BattleResult.ScrBarH, true, 0);
            _rewardList.SeActive = false;
            // Subtracting from X while adding the same amount to the width extends the clip to the
            // left and keeps its right edge; with X 100, width 500 and an offset of 10, the clip
            // spans 90 to 600.
            _rewardList.ClipX -= CLayoutSetting.BattleResult.DropListClipX;
            _rewardList.ClipWidth += CLayoutSetting.BattleResult.DropListClipX;
            _rewardList.ClipY -= CLayoutSetting.BattleResult.DropListClipY;
            _rewardList.ClipHeight += CLayoutSetting.BattleResult.DropListClipY;

        }

        /// <summary>
        /// Releases icons, lists and the sprite slots from Init, then asks for a collection pass
        /// through next_gc_flg.
        /// </summary>
        public void Exit() {
            g.mdIconExit();
            
            _friend = null;
            _friend_tap = null;

            if (_dropList!=null)
            {
                _dropList.Clear();
                _dropList=null;
            }

            _reward = null;

            g.mdSpriteFree(7);
            g.mdSpriteFree(5);
            g.mdSpriteFree(3);
            g.mdSpriteFree(2);
            
            GSYS.next_gc_flg = 2;
            
            // _rewardList is created in Init, so calling Exit without Init would fail here.
            _rewardList.Exit();
            _rewardList = null;

        }

        /// <summary>
        /// The break takes effect on the next Run call.
        /// </summary>
        public void Break() {
            IsBreak = true;
        }

        /// <summary>
        /// Called once per frame; returns true only after the final fade ends, or at once when a
        /// break coincides with the tutorial's end.
        /// </summary>
        public bool Run() {
            // A full-screen input area is registered every frame, and its trigger serves as the
            // generic "next" tap.
            g.mdInputAreaReq(KEY_DIR_30, 0, 0, 1136, 640);
            bool _isNextTouch = g.mdInputAreaIsTrg(KEY_DIR_30);

            if (IsBreak) {
                // Relies on the numeric order of phases: only a phase before Future3 jumps there,
                // so the time request is sent just once.
                if (_phase < (int)EPhase.Future3) {
                    CServerBridge.TimeGet();
                    _phase = (int)EPhase.Future3;
                }
                _isNextTouch = false;

                if(IsTutoEnd){
                    return true;
                }
            }

            switch (_phase) {
            case (int)EPhase.Run: {
                    if (g.mFadeCtrl.Run(false)) {
                        _phase = (int)EPhase.Menu;
                    }
                    break;
                }
            // Counts the coin display up to the reward; a tap skips straight to the final value.
            case (int)EPhase.Menu: {//コインカウントアップ
                    if (_countUpdate(_dispCoin, _reward.Coin, out _dispCoin) || _isNextTouch) {
                        _dispCoin = _reward.Coin;
                        _phase = (int)EPhase.Wave;
                    }
                    break;
                }
            // Same as the coin step, for experience.
            case (int)EPhase.Wave: {
                    if (_countUpdate(_dispExp, _reward.Exp, out _dispExp) || _isNextTouch) {
                        _dispExp = _reward.Exp;
                        _phase = (int)EPhase.Direct;
                    }
                    break;
                }
            // Reveals one drop each time the wait reaches (int)(800/(1000/FPS)) frames, which is
            // 24 at 30 FPS, but only once the current drop is closed and its animation counter is
            // 0.
            case (int)EPhase.Direct: {
                    if (0 < _dropList.Count) {
                        if (_dropIdx < _dropList.Count) {

                            // A tap opens every drop at once and moves the index past the end.
                            if (_isNextTouch) {    // ドロップ演出最中に画面タッチしたら全て開く
                                foreach (ResultDrop d in _dropList) {
                                    d.Open();
                                }
                                _dropIdx = _dropList.Count;
                                _waitCnt = 0;
                            } else if (!_dropList[_dropIdx].IsOpen && _dropList[_dropIdx].animeCnt == 0) {
                                if ((++_waitCnt) >= (int)(800f / (1000f / Renvitor.Def.FPS))) {
                                    _dropList[_dropIdx].Open();
                                    _dropIdx++;
                                    _waitCnt = 0;
                                }
                            }
                        } else {
                            // After the last drop, waits (int)(1500/(1000/FPS)) frames, 45 at 30
                            // FPS, then resets the fade and the first, extra and event counters
                            // for the later stages.
                            if ((++_waitCnt) >= (int)(1500f / (1000f / Renvitor.Def.FPS))) {
                                _alpha = 100; _alphaMove.Init(0);
                                _firstCnt = 0; _extraCnt = 0; _eventCnt = 0;
                                
                                // If the result tutorial initializes, it is started, both tutorial
                                // flags are set and the state is saved.
                                if(CMenuTutorial.Init(GameClearFlg.TUTO_FIRST_BATTLE_RESULT)){
                                    CMenuTutorial.Start(0,true);
                                    CMenuTutorial.FirstClear(GameClearFlg.TUTO_FIRST_USER_BATTLE);
                                    CMenuTutorial.FirstClear(GameClearFlg.TUTO_FIRST_BATTLE_RESULT);
                                    CServerBridge.Save(false);
                                }
                                
                                _phase = (int)EPhase.Win;
                            }
                        }
                    } else {
                        // An empty drop list skips the reveal but still runs the same tutorial
                        // check.
                        if(CMenuTutorial.Init(GameClearFlg.TUTO_FIRST_BATTLE_RESULT)){
                            CMenuTutorial.Start(0,true);
                            CMenuTutorial.FirstClear(GameClearFlg.TUTO_FIRST_USER_BATTLE);
                            CMenuTutorial.FirstClear(GameClearFlg.TUTO_FIRST_BATTLE_RESULT);
                            CServerBridge.Save(false);
                        }
                        _phase = (int)EPhase.Win;
                    }
                    break;
                }
            case (int)EPhase.Win: {
                    // An empty list advances without a tap; otherwise the player taps to go on.
                    if (_isNextTouch || _dropList.Count == 0) {
                        // When there are first-clear, extra or event rewards, the shown list is
                        // replaced by them and the scroll list is rebuilt to the new count.
                        if (_reward.FirstCnt > 0 || _reward.ExtraCnt > 0 || _reward.EventCnt > 0) {
                            _title = Msg.MSG.BATTLE_RESULT_GET_ADD_ITEM;
                            _dropList.Clear();
                            _dropIdx = 0;
                            _rewardDropListAdd(_reward.FirstCnt, _reward.First, EDropKind.First);
                            _rewardDropListAdd(_reward.ExtraCnt, _reward.Extra, EDropKind.Extra);
                            _rewardDropListAdd(_reward.EventCnt, _reward.Event, EDropKind.Event);
                            MakeList();
                        }
                        _phase = (int)EPhase.Window;
                    }
                    break;
                }
            // First-clear rewards, one per tap: with FirstCnt 2, tap, Sleep sets the count to 1,
            // Window, tap, Sleep sets it to 2, then Order; a skip tap opens everything and jumps
            // to List, past the extra and event stages.
            case (int)EPhase.Window: {
                    if (0 < _reward.FirstCnt) {
                        int ret = g.mdTapCtrl(ref _get_tap);
                        if (ret == 10) { //タップ演出　通常
                            _rewardDropListOpen();
                            _phase = (int)EPhase.Sleep;
                        } else if (ret == 11) { //タップ演出　高速
                            _rewardDropListAllOpen();
                            _waitCnt = 0;
                            _phase = (int)EPhase.List;
                        }
                    } else {
                        _phase = (int)EPhase.Order;
                    }
                    break;
                }
            case (int)EPhase.Sleep: {
                    // Counts handled first-clear rewards and returns to Window until all are done.
                    if ((++_firstCnt) >= _reward.FirstCnt) {
                        _phase = (int)EPhase.Order;
                    }else{
                        _phase = (int)EPhase.Window;
                    }
                    break;
                }
            // Same tap loop as Window, for extra rewards.
            case (int)EPhase.Order: {
                    if (0 < _reward.ExtraCnt) {
                        int ret = g.mdTapCtrl(ref _get_tap);
                        if (ret == 10) { //タップ演出　通常
                            _rewardDropListOpen();
                            _phase = (int)EPhase.Continue;
                        } else if (ret == 11) { //タップ演出　高速
                            _rewardDropListAllOpen();
                            _waitCnt = 0;
                            _phase = (int)EPhase.List;
                        }
                    } else {
                        _phase = (int)EPhase.Result;
                    }
                    break;
                }
            case (int)EPhase.Continue: {
                    if ((++_extraCnt) >= _reward.ExtraCnt) {
                        _phase = (int)EPhase.Result;
                    } else {
                        _phase = (int)EPhase.Order;
                    }
                    break;
                }
            // Same tap loop again, for event rewards; with none, it goes straight to List.
            case (int)EPhase.Result: {
                    if (0 < _reward.EventCnt) {//イベントメッセージあり
                         int ret = g.mdTapCtrl(ref _get_tap);
                         if (ret == 10) { //タップ演出　通常
                            _rewardDropListOpen();
                            _phase = (int)EPhase.Chat;
                        } else if (ret == 11) { //タップ演出　高速
                            _rewardDropListAllOpen();
                            _waitCnt = 0;
                            _phase = (int)EPhase.List;
                        }
                    } else {
                        _step = 0;
                        _phase = (int)EPhase.List;
                    }
                    break;
                }
            case (int)EPhase.Chat: {
                    if ((++_eventCnt) >= _reward.EventCnt) {
                        _step = 0;
                        _phase = (int)EPhase.List;
                    }else{
                        _phase = (int)EPhase.Result;
                    }
                    break;
                }
            // Keeps a tap from leaving the list right after a scroll drag: while dragging, taps
            // are dropped and the cancel flag records that no tap happened that frame; the first
            // tap after the drag clears the flag and is also dropped.
            case (int)EPhase.List: {
                    _rewardList.Run();

                    if(_rewardList.IsScroll){
                        if(_rewardList.IsDrag){
                            _isNextTouchCancel = !_isNextTouch;
                            _isNextTouch = false;
                        }else{
                            if(_isNextTouch && _isNextTouchCancel ){
                                _isNextTouchCancel = false ;
                                _isNextTouch = false;
                            }
                        }
                    }

                    // A tap that survives the drag check starts the friend step.
                    if( _isNextTouch){
                        _step = 0;
                        _phase = (int)EPhase.Continue2;
                    }
                    break;
                }
            case (int)EPhase.Continue2: {
                    switch (_step) {
                    // Gathers the other players whose girl id is valid; with none, the friend
                    // screen is skipped and the flow goes straight to saving.
                    case 0: {
                            _friendCnt = 0;
                            if (g._mdBtlRet.isOnline) {
                                for (int i = 0; i < 4; i++) {
                                    if (i != g._mdBtlRet.myNo && PARAM_MAGICGIRL.IsAccess(g._mdBtlRet.friend[i].magicGirl)) {
                                        _friend[_friendCnt] = g._mdBtlRet.friend[i];
                                        _friendCnt++;
                                    }
                                }
                            } else {
                                if (PARAM_MAGICGIRL.IsAccess(g._mdBtlRet.friend[0].magicGirl)) {
                                    _friend[0] = g._mdBtlRet.friend[0];
                                    _friendCnt = 1;
                                }
                            }
                            if (0 < _friendCnt) {
                                int[] id = new int[_friendCnt];
                                for (int i = 0; i < _friendCnt; i++) {
                                    id[i] = _friend[i].id;
                                }
                                CServerBridge.FriendInfoStart(id);
                                ++_step;
                            } else {
                                _phase = (int)EPhase.Continue3;
                            }
                            break;
                        }
                    case 1: {
                            // Polls each frame until the friend info arrives, then records
                            // friendship, request direction and message for each player.
                            if (CServerBridge.FriendInfoWait()) {
                                int cnt = 0;
                                for (int i = 0; i < _friendCnt; i++) {
                                    _friend[i].isFriend = CServerBridge.FriendInfoIsFriend(i);
                                    _friend[i].request = EFriendReq.None;
                                    if (CServerBridge.FriendInfoIsRequested(i)) {
                                        if (CServerBridge.FriendInfoIsRequestedFrom(i)) {
                                            _friend[i].request = EFriendReq.From;
                                        } else {
                                            _friend[i].request = EFriendReq.To;
                                        }
                                    }
                                    _friend[i].sMessage = CServerBridge.FriendInfoMessage(i);

                                    if (_friend[i].isFriend) {
                                        cnt++;
                                    }
                                }
                                _friend_tap = new MdTapTbl[_friendCnt];
                                for (int i = 0; i < _friendCnt; i++) {
                                    // Button i returns 1+i, so the friend screen recovers the
                                    // player index as the return value minus 1.
                                    _friend_tap[i] = new MdTapTbl(0, 0, KEY_DIR_10 + i, 1 + i, "申請", 304, KEY_DIR_20, -1);
                                }
                                _phase = (int)EPhase.Future;
                            }
                            break;
                        }
                    }
                    break;
                }
            case (int)EPhase.Future: {
                    _dispMode = EDispMode.Friend;
                    // The exit button is checked first; the friend buttons are only checked in
                    // frames where it was not pressed.
                    if (g.mdTapCtrl(ref _exit_tap) == KEY_DIR_7) {
                        if(IsTutoEnd){
                            g.GoHome(0, 0);
                        }
                        _phase = (int)EPhase.Continue3;
                    } else {
                        int ret = g.mdTapCtrl(ref _friend_tap);
                        if (0 < ret) {
                            _friendReqIdx = ret - 1;
                            // Sends a friend request for the chosen player and waits for the reply
                            // in Future2.
                            GSYS.friend_add_quest(_friend[_friendReqIdx].id.ToString());
                            _phase = (int)EPhase.Future2;
                        }
                    }
                    break;
                }
            case (int)EPhase.Future2: {
                    // 0 means still waiting; a positive result marks the request as sent, and a
                    // negative one goes back without changing it.
                    int ret = GSYS.cgi_end_chk();
                    if (ret != 0) {
                        if (ret > 0) {
                            _friend[_friendReqIdx].request = EFriendReq.To;
                        }
                        _phase = (int)EPhase.Future;
                    }
                    break;
                }
            // Runs the grant and enemy-drop calls again, then continues to saving.
            case (int)EPhase.Win2:{
                    GetGirlAndMagic();

                    switch (g.mdWorkGetStageScene(g._mdBtlRet.worldId, g._mdBtlRet.stageId)) {
                    case EStageScene.MainStory: {
                            break;
                        }
                    case EStageScene.ChrStory: {
                            break;
                        }
                    case EStageScene.Event: {
                            break;
                        }
                    case EStageScene.EventPoint: {
                            break;
                        }
                    case EStageScene.EventRaid:{
                            break;
                        }
                    }
                    g.mdBattleEnemyDrop();

                    _phase = (int)EPhase.Continue3;
                    break;
                }
            // Saves and requests the server time; Future3 waits for the answer.
            case (int)EPhase.Continue3: {
                    CServerBridge.Save(false);
                    CServerBridge.TimeGet();
                    _phase = (int)EPhase.Future3;
                    break;
                }
            case (int)EPhase.Future3: {
                    // The time result is written straight into CMenuWorld.CurDate, then the
                    // leaving fade starts.
                    if (CServerBridge.TimeGetWait(out CMenuWorld.CurDate)) {
                        g.mFadeCtrl.Init((-Renvitor.Def.FPS / 2), 0);
                        _phase = (int)EPhase.Future4;
                    }
                    break;
                }
            case (int)EPhase.Future4: {
                    if (g.mFadeCtrl.Run(false)) {
                        g.GoHomeWait = false;
                        return true;//ホームへ行かずに戻る
                    }
                    break;    
                }
            }

            // Runs every frame, whatever the phase.
            SetEvGPt();

            // When the tutorial run reports true, IsTutoEnd is set and GoHomeSub is replaced by a
            // handler that breaks this result, so the next Run returns true; otherwise, every
            // frame, GoHomeSub is set to a handler that releases the background and returns to the
            // title.
            if(CMenuTutorial.Run()){
                CMenuTutorial.ECmd aCmd;
                string[] aArg=CMenuTutorial.CmdGet(out aCmd);
                IsTutoEnd=true;
                g.GoHomeSub = () => {
                    IsTutoEnd=true;
                    Break();
                    g._mdMenuBtlRetClear();
                };
            }else{
                g.GoHomeSub = () => {
                    g.GoHomeWait = true;
                    if (g._backGround!=null) {
                        g._backGround.Release();
                        g._backGround=null;
                    }
                    g.mdReturnTitle();
                };
            }

            return false;
        }
        /// <summary>
        /// Moves a shown value toward aMax with a step based on the gap: over 10000 uses gap/64,
        /// over 1000 uses gap/32, over 100 uses gap/8, and otherwise 1; once the target is reached,
        /// it returns true after (int)(1500/(1000/FPS)) more frames; an aMax of 0 or less returns
        /// true at once.
        /// </summary>
        private bool _countUpdate(int aCount, int aMax, out int aUpdateCount) {
            bool ret = true;

            if (0 < aMax) {
                ret = false;
                if (aCount < aMax) {
                    int v = aMax - aCount;
                    int spd = 1;

                    if (10000 < v) {
                        // For example, a gap of 5000 steps by 5000>>5 = 156, and a gap of 150
                        // steps by 150>>3 = 18, so the last 100 always take 100 frames.
                        spd = v >> 6;
                    }
                    else if (1000 < v) {
                        spd = v >> 5;
                    } else if (100 < v) {
                        spd = v >> 3;
                    }
                    if (spd <= 0) {
                        spd = 1;
                    }

                    aCount += spd;
                    if (aCount >= aMax) {
                        aCount = aMax;
                        // Shares _waitCnt with the drop reveal; resetting it here starts the hold
                        // period from zero.
                        _waitCnt = 0;
                    }
                } else {
                    if ((++_waitCnt) >= (int)(1500f / (1000f / Renvitor.Def.FPS))) {
                        _waitCnt = 0;
                        ret = true;
                    }
                }
            }

            aUpdateCount = aCount;

            return ret;
        }

        private void _getMagicGirl(int aId, int aPublishNo) {
            if (PARAM_MAGICGIRL.IsAccess(aId)) {
                g._workUser.MagicGirlAdd(aId, aPublishNo, DateTime.Now);
            }
        }
        private void _getMagic(int aId, int aPublishNo) {
            if (PARAM_ACTION.IsAccess(aId)) {
                // EsMagick and PesMagick actions go into the super magic store; every other
                // category goes into the normal magic store.
                if (PARAM_ACTION[aId].cat == ActionCategory.EsMagick || PARAM_ACTION[aId].cat == ActionCategory.PesMagick) {
                    g._workUser.SuperMagicAdd(aId, aPublishNo, DateTime.Now);
                } else {
                    g._workUser.MagicAdd(aId, aPublishNo, DateTime.Now);
                }
            }
        }
        private void _getItem(int aId, int aNum) {
            if (aNum > 0 && IsItemID(aId)) {
            }
        }

        /// <summary>
        /// aMode selects the first, extra or event reward list; any other mode leaves the category
        /// Nil, so nothing is granted.
        /// </summary>
        private void _getReward(int aMode, int aIndex) {
            EWorkReward eCate = EWorkReward.Nil;
            int no = 0;
            int num = -1; 
            switch (aMode) {
            case (int)_LIST_MODE.First: {
                    eCate = _reward.FirstGet(aIndex, out no, out num);
                    break;
                }
            case (int)_LIST_MODE.Extra: {
                    eCate = _reward.ExtraGet(aIndex, out no, out num);
                    break;
                }
            case (int)_LIST_MODE.Event: {
                    eCate = _reward.EventGet(aIndex, out no, out num);
                    break;
                }
            }
            switch (eCate) {
            case EWorkReward.Live2D: {
                    if (PARAM_L2D.IsAccess(no)) {
                        g._workUser.AddL2D(no);
                    }
                    break;
                }
            case EWorkReward.MagicGirl: {
                    // Publish numbers are offset by category, 10000 plus the index for girls and
                    // 20000 plus the index for magic.
                    _getMagicGirl(no, 10000 + aIndex);
                    break;
                }
            case EWorkReward.Magic: {
                    _getMagic(no, 20000 + aIndex);
                    break;
                }
            case EWorkReward.Item: {
                    _getItem(no, num);
                    break;
                }
            }
        }

        WorkBattleReward _reward;
        List<ResultDrop> _dropList;
        /// <summary>
        /// _phase holds EPhase values cast to int; _step is the sub-step within Continue2.
        /// </summary>
        int _phase, _step;
        /// <summary>
        /// _waitCnt is shared by the count-ups, the drop reveal and the end-of-list hold.
        /// </summary>
        int _dispExp, _dispCoin, _waitCnt, _drawCnt;
        float _deltaTime;
        int _dropIdx,_firstCnt,_extraCnt,_eventCnt;
        int _alpha;
        SMoveCtrl _alphaMove;
        string _title;
        WorkFriend[] _friend;
        /// <summary>
        /// _friendReqIdx stays -1 until a friend button is tapped.
        /// </summary>
        int _friendCnt, _friendReqIdx = -1;
        int m_iWinCount;

        CWebImage[] m_aEvGPt;   // ガチャ内でのイベントポイント獲得進捗表示用
        CScrollList _rewardList;
        bool _isNextTouchCancel;
        
        EDispMode _dispMode;

        MdTapTbl[] _friend_tap;

        /// <summary>
        /// Their return values, 10 for receive and 11 for skip, are the values the reward stages
        /// test.
        /// </summary>
        MdTapTbl[] _get_tap = new MdTapTbl[] {
            new MdTapTbl(   0,     0, 22, 10, ETapNew.Square, ETapNewState.Positive, "受け取る", (string)null, 22, 0, -1),
            new MdTapTbl(   0,     0, 23, 11, ETapNew.Square, ETapNewState.Positive, "スキップ", (string)null, 22, 0, -1),// SKIP
        };
        MdTapTbl[] _exit_tap = new MdTapTbl[] {
            new MdTapTbl( 1002,   570, 31, 19, ETapNew.Diamond, ETapNewState.Positive, "終了", (string)null, 22, 0, -1),// おわる
        };
    }

}
