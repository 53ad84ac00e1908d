/*
 * Runs the "other" menu as a state machine that advances one frame per Run call. Each call
 * switches on Phase, reads taps or server status, and assigns the next Phase, covering friends,
 * invitations, catalogues, account takeover, external links, web views, profile edits and display
 * settings. A screen that needs confirmation stores its own number in m_iBackPhase, clears
 * m_iWinCount and moves to a shared window phase. The Yes/No phase (45), the result phase (38) and
 * the OK/error phase (43) then switch on m_iBackPhase to choose the request to send or the screen
 * to return to. Server work starts with a GSYS call and ends either through WaitDisp (m_iNextPhase
 * set first, CBNextPhase as callback) or through phases polling CServerBridge.s_iServRet, where
 * positive moves on, negative goes to an error path and zero waits another frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public partial class gameSystem {
    // "その他"メニュー
    private partial class CMenuOther : CMenuBase {
        /// <summary>
        /// Runs one frame. The widget-list result c is taken before anything else because both the
        /// opening phase 0 and phase 47 read it. When a magic detail view is open and its Run
        /// returns true, the frame goes straight to base.Run and the phase switch is skipped.
        /// </summary>
        public override void Run() {
            bool c = g.mdWidgetListRun();

            // While _magicDetail exists it gets the first call on every frame; a false return lets
            // the normal phase handling run under it.
            if (_magicDetail!=null ) {
                if( _magicDetail.Run()) {
                    base.Run();
                    return;
                }
            }

            // Phase is evaluated once per frame, so an assignment made in one case takes effect on
            // the next Run call. Numeric phases and KEY_DIR_ constants are used side by side as
            // Phase values.
            switch (Phase) {
                // Phase 0 only waits until mdWidgetListRun reports true, then enters the top
                // screen.
                case 0:     if (c) { Phase = 1;   } break;

                case 1:	// その他TOP

                    // The top screen resets the shared display state on every frame it is shown:
                    // speech allowed, no home callback, default background, empty header, draw
                    // mode 0 and the no-data flag cleared. Whatever a sub-screen left behind is
                    // undone on return.
                    g.SilentGirl = false;
                    g.GoHomeSub = null;
                    g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
                    g.mdHideBtmText(true);
                    m_strHeaderTitle = string.Empty;
                    _drawMode = 0;
                    m_bNoData = false;
                    Result = g.mdTapCtrl(ref _otherTop_tap);

                    // Once the friend wait has started, taps are ignored and Result is forced to
                    // 10 on every frame, so the three-step sequence below can finish over several
                    // frames.
                    if (m_iFriendWaitStep != 0) Result =    10; // フレンドリスト待機へ
                    switch (Result) {
                        case 10:	
                            // m_iFriendWaitStep goes 0, 1, 2, then back to 0. Step 0 sends the
                            // request; step 1 polls FriendWait until it returns true and copies
                            // the pending count into FriendApproval; step 2 resets the counter and
                            // opens the friend top (phase 2). The friend screen therefore appears
                            // no sooner than the third frame after the tap.
                            switch (this.m_iFriendWaitStep) {
                                case 0: // フレンド一覧要求
                                    GSYS.friend_list_get(0); // 一覧要求＆承認中数取得
                                    ++this.m_iFriendWaitStep; // 待機へ
                                    break;
                                case 1: // 待機
                                    if (CServerBridge.FriendWait()) {
                                        CMenuBase.FriendApproval = GSYS.cgi_friend_cnt; // 承認待ち
                                        ++this.m_iFriendWaitStep; // 完了へ
                                    }	
                                    break;
                                case 2: // 完了
                                    m_iFriendWaitStep = 0;
                                    Phase = 2;
                                    g._backGround.ChangeNormal(CBackGround.BG_LIBRARY);
                                    // Sub-screens that set GoHomeSub install a callback that
                                    // returns to Phase 1; the top screen clears it again on its
                                    // next frame.
                                    g.GoHomeSub = () => { Phase = 1; };	// その他TOPへ戻る
                                    this.InitTopTap(this._otherTop_tap, 3);
                                    break;
                            }
                            break;
                        case 11:	// 図鑑
                            Phase = KEY_DIR_0;
                            g._backGround.ChangeNormal(CBackGround.BG_LIBRARY);
                            g.GoHomeSub = () => { Phase = 1; };   // その他TOPへ
                            this.InitTopTap(this._otherTop_tap, 3);
                            break;
                        case 12:	// 引き継ぎ
                            // Takeover, the X guide, display settings, serial input and credits
                            // only switch Phase; the background and home callback stay as the top
                            // screen left them.
                            Phase = KEY_DIR_10;
                            break;
                        case 13:	// X案内
                            Phase = KEY_DIR_14;
                            break;
                        case 14:	// 利用規約
                            Phase = KEY_DIR_15;
                            g._backGround.ChangeNormal(CBackGround.BG_LIBRARY);
                            g.GoHomeSub = () => { Phase = 1; };  // その他TOPへ
                            this.InitTopTap(this._otherTop_tap, 3);
                            break;
                        case 15:    	// プロフィール
                            Phase = KEY_DIR_16;
                            g._backGround.ChangeNormal(CBackGround.BG_LIBRARY);
                            g.GoHomeSub = () => { Phase = 1; };  // その他TOPへ
                            this.InitTopTap(this._otherTop_tap, 3);
                            break;
                        case 16:    // 表示設定
                            Phase = KEY_DIR_22;
                            break;
                        case 17:    // シリアル入力
                            Phase = KEY_DIR_23;
                            break;
                        case 18:    // クレジット
                            Phase = KEY_DIR_24;
                            break;
                        default: // 下メニュー
                            // Any other result falls back to the bottom menu. A non-negative
                            // choice other than the current g._MW.type moves to KEY_DIR_MENU, and
                            // the choice stays in Result.
                            Result = g._getMenuBottomBtnResult();
                            if (0 <= Result && Result != g._MW.type) {
                                Phase = KEY_DIR_MENU;
                            }
                            break;
                    }
                break; 

                case 2: // フレンドTOP
                    // The friend top redraws its header, bottom text and draw mode on every frame.
                    // Results 10 and 11 both request a list, passing 2 for the full list and 0 for
                    // the pending one. m_iNextPhase is written before WaitDisp is started with
                    // FriendWait as the poll and CBNextPhase as the callback.
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_FRIEND_TOP); // フレンド一覧選択
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_FRIEND_TOP;
                    m_bNoData = false;	// フレンド未検索
                    _drawMode = 1;
                    Result = g.mdTapCtrl(ref _friendTop_tap);
                    switch (Result) {
                        case 10:	// フレンド一覧
                            GSYS.friend_list_get(2);
                            m_iNextPhase = KEY_DIR_27;
                            WaitDisp(EWaitType.Response, "通信中", CServerBridge.FriendWait, CBNextPhase);
                            break;
                        case 11:	// フレンド未承認一覧
                            GSYS.friend_list_get(0);
                            m_iNextPhase = KEY_DIR_28;
                            WaitDisp(EWaitType.Response, "通信中", CServerBridge.FriendWait, CBNextPhase);
                            break;
                        case 12:	//	フレンド検索
                            // Search opens the input area empty and records 2 as the back phase.
                            // The Yes/No phase reads that value to send the search (result 11) or
                            // return to the friend top (result 10).
                            SetInputArea(string.Empty,KEY_DIR_4);
                            m_iBackPhase = 2;
                            m_iWinCount = 0;	// スクロールメッセージウインドウ
                            Phase = KEY_DIR_SC_DN;
                            break;
                        case 13:	// 招待
                            Phase = 11;
                            break;
                        default:
                            // The back button is checked only when no friend-top button returned a
                            // listed value; its KEY_DIR_7 result returns to the top screen. The
                            // same fallback pattern is used on the other sub-screens.
                            int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                            if (iRetV == KEY_DIR_7) {
                                Phase = 1;
                            }
                            break;
                    }
                    break;

                case 3: // フレンド一覧
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_FRIEND_LIST;
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_FRIEND_LIST);
                    // _scrollList.Run returns true when an entry is picked. Result is checked
                    // against the current list count, so an out-of-range index is ignored: with 5
                    // friends, Result 5 is dropped. Only button 0 selects; it stores the friend
                    // and back phase 3, which the Yes/No phase maps to deleting that friend (11)
                    // or returning to this list (10).
                    if (_scrollList.Run()) {
                        Result = _scrollList.Result;
                        if (0 <= Result && Result < m_FriendList.GetList().Count) {
                        	if (_scrollList.ButtonResult == 0) {
                                m_bDrawList = true;
                                m_SelectedFriend = m_FriendList.GetList()[Result];
                                m_iBackPhase = 3;
                                m_iWinCount = 0;
                                Phase = KEY_DIR_SC_DN;
							}
                        }
                    }
                    else {
                        // When nothing was picked, the back button closes the list with
                        // m_FriendList.Exit before returning to the friend top.
                        int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                        if (iRetV == KEY_DIR_7) {
                            m_FriendList.Exit();
                            Phase = 2;
                        }
                    }
                    break;

                case 4: // フレンド承認待ち一覧
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_FRIEND_APPROVAL;
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_FRIEND_YET);
                    if (_scrollList.Run()) {
                        Result = _scrollList.Result;
                        if (0 <= Result && Result < m_FriendList.GetList().Count) {
                            // Only entries whose status is 0 accept a choice. Button 0 (approve)
                            // and button 1 (reject) differ only in the back phase, 5 or 6, which
                            // later selects friend_add_apply with 1 or 2.
                            GSYS.FRIEND tp = m_FriendList.GetList()[Result];
                            if (tp.status == 0) {
                                switch (_scrollList.ButtonResult) {
                                    case 0: // 承認
                                            m_bDrawList = true;
                                            m_SelectedFriend = m_FriendList.GetList()[Result];
                                            m_iBackPhase = 5;
                                            m_iWinCount = 0;
                                            Phase = KEY_DIR_SC_DN;
                                        break;
                                    case 1: // 非承認
                                            m_bDrawList = true;
                                            m_SelectedFriend = m_FriendList.GetList()[Result];
                                            m_iBackPhase = 6;
                                            m_iWinCount = 0;
                                            Phase = KEY_DIR_SC_DN;
                                        break;
                                }
                            }
                        }
                    }
                    else {
                        int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                        if (iRetV == KEY_DIR_7) {
                            m_FriendList.Exit();
                            Phase = 2;
                        }
                    }
                    break;
                    
                case 7:  // フレンド申請処理			
                    // Phases 7 and 8 only record themselves as the back phase, then open the
                    // scrolling window (7) or the message window KEY_DIR_31 (8).
                    m_iBackPhase = 7;
                    m_iWinCount = 0;
                    Phase = KEY_DIR_SC_DN;
                    break;
                
                case 8: // フレンド申請エラー
                    m_iBackPhase = 8;
                    m_iWinCount = 0;
                    Phase = KEY_DIR_31;
                    break;

                case 9: // フレンドへの申請リクエスト
                    // Phase 9 is reached after the list request sent when a found user is
                    // confirmed (back phase 7). On success it sends the friend request with the
                    // entered code and sets back phase 10, which the result phase handles.
                    if (CServerBridge.s_iServRet > 0) {
                        GSYS.friend_add_code(m_strInput);
                        m_iBackPhase = 10;
                        Phase = KEY_DIR_26;	// 通信
                    }
                    else if (CServerBridge.s_iServRet < 0) {
                        GoErrorDisp();
                    }
                    break;

                case 11: // 招待
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_FRIEND_INVITE); // 招待概要選択
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_FRIEND_INVITE;
                    _drawMode = 1;
                    Result = g.mdTapCtrl(ref _friendInvite_tap);
                    // The invite strings are rebuilt on every frame of this screen, whether or not
                    // anything was tapped. The body is CGameSetting.InviteBody with the
                    // official-site text as {0} and the display id from GSYS.get_disp_id as {1}.
                    string strTo = string.Empty;
                    string strSubject = CGameSetting.InviteTitle;
                    string strBody = string.Format(CGameSetting.InviteBody, Msg.MSG.COMMON_OFFICIAL_SITE, GSYS.get_disp_id());
                    switch (Result) {
                        case 10:	// ついったー
                            // The body is URL-escaped before it is appended to the share URL
                            // prefix. Every invite choice returns to the friend top right after
                            // opening the external URL.
                            Application.OpenURL(Msg.MSG.invite_twitter + WWW.EscapeURL(strBody));
                            Phase = 2;
                            break;
                        case 11:	// LINE
                            Application.OpenURL(Msg.MSG.invite_line + WWW.EscapeURL(strBody,System.Text.Encoding.UTF8));
                            Phase = 2;
                            break;
                        case 12:	// メッセージ
                            // For the mailto link the line breaks become %0D%0A, an encoded CR LF,
                            // and the recipient is left empty, so the mail client opens with
                            // subject and body filled but no address. For example, a body "A\nB"
                            // becomes "A%0D%0AB".
                            strBody = strBody.Replace("\n", "%0D%0A");
                            Application.OpenURL("mailto:" + strTo + "?subject=" + strSubject + "&body=" + strBody);
                            Phase = 2;
                            break;
                        default:
                            int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                            if (iRetV == KEY_DIR_7) {
                                Phase = 2;
                            }
                            break;
                    }
                    break;

                case 39:	// 一覧表示待ち
                    // Phases 39 and 40 poll s_iServRet after a list request. On success they build
                    // the list view (mode 10 for friends, 11 for pending) and open phase 3 or 4.
                    if (CServerBridge.s_iServRet > 0) {
                        ShowFriendList(10);
                        Phase = 3;
                    }
                    else if (CServerBridge.s_iServRet < 0) {
                        GoErrorDisp();
                    }
                    break;
                
                case 40:	// 未承認表示待ち
                    if (CServerBridge.s_iServRet > 0) {
                        ShowFriendList(11);
                        Phase = 4;
                    }
                    else if (CServerBridge.s_iServRet < 0) {
                        GoErrorDisp();
                    }
                    break;

                case 38:	// 通信結果
                    // The result phase picks its action from m_iBackPhase, the screen that started
                    // the request. Back phases 3, 5 and 6 follow one rule: once s_iServRet is
                    // non-zero the friend list is closed with Exit, then success shows the message
                    // window and failure goes to the error display.
                    switch (m_iBackPhase) {
                        case 3:		// フレンド一覧
                            if (CServerBridge.s_iServRet > 0) {
                                m_FriendList.Exit();
                                m_iWinCount = 0;
                                Phase = KEY_DIR_31;
                            }
                            else if (CServerBridge.s_iServRet < 0) {
                                m_FriendList.Exit();
                                GoErrorDisp();
                            }
                            break;
                        case 5:		// 未承認一覧で承認
                            if (CServerBridge.s_iServRet > 0) {
                                m_FriendList.Exit();
                                m_iWinCount = 0;
                                Phase = KEY_DIR_31;
                            }
                            else if (CServerBridge.s_iServRet < 0) {
                                m_FriendList.Exit();
                                GoErrorDisp();
                            }
                            break;
                        case 6:		// 未承認一覧で承認拒否
                            if (CServerBridge.s_iServRet > 0) {
                                m_FriendList.Exit();
                                m_iWinCount = 0;
                                Phase = KEY_DIR_31;
                            }
                            else if (CServerBridge.s_iServRet < 0) {
                                m_FriendList.Exit();
                                GoErrorDisp();
                            }
                            break;
                            
                        case 7:		// フレンド検索
                            // A search is rejected before the server status is read when the input
                            // is empty or flagged irregular; the input is cleared and phase 8
                            // shows the search error.
                            if (m_strInput == string.Empty || m_strInput == null || CTextInput.IsIrregularInput() == true) {
                                m_strInput = string.Empty;
                                Phase = 8;
                                break;
                            }

                            // A positive status with user details stores the nickname in m_strCode
                            // and goes to phase 7 for confirmation. A positive status without
                            // details means no user matched (phase 8). A failure reopens the input
                            // with the same text and back phase 2 so another search can be made.
                            if (CServerBridge.s_iServRet > 0) {
                            	if(GSYS.cgi_user_detal != null){
    								m_strCode = GSYS.cgi_user_detal.nickname;
                                	Phase = 7;
								} else {
                                	Phase =  8; // 該当ユーザーが見つかりませんでした
								}
                            }
                            else if (CServerBridge.s_iServRet < 0) {
                                SetInputArea(m_strInput,KEY_DIR_4);
                                m_iBackPhase = 2;
                                m_iWinCount = 0;	// スクロールメッセージウインドウ
                                Phase = KEY_DIR_SC_DN;
                            }
                            break;
                            
                        case 10:	// コードによるフレンド申請
                            // A code-based request shows the message window on success with back
                            // phase 10, which phase 43 maps back to the friend top.
                            if (CServerBridge.s_iServRet > 0) {
                                m_iBackPhase = 10;
                                m_iWinCount = 0;
                                Phase = KEY_DIR_31;
                            }
                            else if (CServerBridge.s_iServRet < 0) {
                                GoErrorDisp();
                            }
                            break;
                        
                        // Back phase 11 clears the shown code and returns to the invite screen
                        // without reading the server status.
                        case 11:
                            m_strCode = string.Empty;
                            Phase = 11;
                            break;
                    }
                    break;
                    
                case 12:	// 図鑑
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_CATALOGUE_TOP); // その他
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_CATALOGUE_TOP;
                    m_bNoData = false;	// フレンド未検索
                    _drawMode = 1;
                    Result = g.mdTapCtrl(ref _catalogueTop_tap);

                    switch (Result) {
                        case 10:	// アドベンチャー画面
                            // The adventure catalogue is rebuilt on each visit. For every world,
                            // each stage named in that world's stageArray has each of its quests
                            // matched against each cleared quest id. A cleared quest is kept only
                            // when it has a PARAM_QUEST entry and a start or end script, and its
                            // world is neither Chr nor EventOn.
                            m_WorldList = new List<int>();
                            m_StageList = new List<int>();
                            List<List<int>> tQuestLst = new List<List<int>>(); // クリア済みクエストをワールドで分けたリスト
                            foreach (ParamWorld pw in PARAM_WORLD.Values) {                                         // ワールド
                                foreach (ParamStage ps in PARAM_STAGE.Values) {                                     // ステージ
                                    if (pw.stageArray == null){ continue; }
                                    for (int ic = 0; ic < pw.stageArray.Length; ic++) {                             // 存在チェック
                                        if (ps.id != pw.stageArray[ic]){ continue; }                                // 非存在なら飛ばす
                                        if (ps.questArray == null){ continue; }                                     // クエストなし
                                        for (int jc = 0; jc < ps.questArray.Length; jc++) {                         // クエストと突合
                                            foreach (int id in g._workUser.questClear) {
                                                if (id == 999999999 || id == 1) continue;                           // 999999999と1番はスキップ
                                                if (ps.questArray[jc] == id              ){                         // クエストIDがマッチ
                                                    if (!ArrayExtension.IsAccess(PARAM_QUEST, id) ){ continue; } // INDEXエラー防止
                                                    if (PARAM_QUEST[id].startScriptId == "0" && 
                                                        PARAM_QUEST[id].endScriptId   == "0" ){continue;}       // スクリプトが無いものは飛ばす
                                                    if (pw.type == WorldType.Chr ||
                                                        pw.type == WorldType.EventOn){ continue; }              // 出現条件が「キャラ」と「イベント」なら飛ばす.
                                                    // The outer loop runs over worlds, so all kept
                                                    // quests of one world arrive together. The first
                                                    // kept quest adds the world id, a new bucket and its
                                                    // stage id, and every kept id goes into the last
                                                    // bucket, so bucket i always belongs to
                                                    // m_WorldList[i]. m_StageList receives only the
                                                    // stage of each world's first kept quest.
                                                    if (m_WorldList.Contains(pw.id) == false)                   // m_WorldListに対象がなければ
                                                    {	
                                                        m_WorldList.Add(pw.id);                                 // 追加
                                                        tQuestLst.Add(new List<int>());                         // ワールドで分けて格納
                                                        if (m_StageList.Contains(ps.id) == false) {             // ステージのリスト形成
                                                            m_StageList.Add(ps.id);
                                                        }
                                                    }
                                                    tQuestLst[tQuestLst.Count-1].Add(id);                      // 見つかったら入れる
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // With no qualifying world, m_bNoData is set and m_aAllAdvList is an
                            // empty array. Each final list is its bucket filtered again on the
                            // same script rule, so m_aAllAdvList[i] holds the quests of
                            // m_WorldList[i]. For example, two worlds give two lists, and picking
                            // world 1 in phase 14 opens m_aAllAdvList[1].
                            if(m_WorldList.Count == 0) m_bNoData = true;
                            m_aAllAdvList = new List<int>[ m_WorldList.Count ]; // 一覧用の最終格納
                            for (int ic = 0; ic < m_aAllAdvList.Length; ic++) {
                                m_aAllAdvList[ic] = new List<int>();
                                foreach (int id in tQuestLst[ic]){
                                    if ( ArrayExtension.IsAccess(PARAM_QUEST, id) ){
                                        if (PARAM_QUEST[id].startScriptId == "0" && 
                                            PARAM_QUEST[id].endScriptId   == "0" ){ continue; } // スクリプトが無いものはスキップ
                                            m_aAllAdvList[ic].Add(id);
                                    }
                                }
                            }
                            AdvTypeListBegin(m_WorldList);                                                           // リスト表示
                            Phase = 14;                                                                              // 次は一覧表示へ
                            break;
                        case 11:	// 魔法少女図鑑画面
                            // The girl catalogue lists released girls except the tutorial one,
                            // sorted by picture-book number. The comparator subtracts the numbers,
                            // so 3 against 7 gives -4 and 3 comes first.
                            m_GirlCtlgList = new List<ParamMagicGirl>();
                            foreach (ParamMagicGirl row in PARAM_MAGICGIRL.Values) {
                                if (row.id == CGameSetting.TutorialMagicGirlId) continue;
                                if (row.isRelease) m_GirlCtlgList.Add(row);
                            }
                            m_GirlCtlgList.Sort( (a, b) => a.pictureBookNo - b.pictureBookNo); // 図鑑番号順
                            MagicGirlBegin(m_GirlCtlgList);
                            Phase = KEY_DIR_5; // 待機
                            break;
                        case 12:	// 魔法図鑑画面
                            m_MagicCtlgList = new List<ParamAction>();
                            // フリー魔法の全データを取得
                            foreach (ParamAction row in PARAM_ACTION.Values) {
                                // Only free-magic actions with a non-zero picture-book number are
                                // listed, and this catalogue uses draw mode 2 instead of 1.
                                if (row.cat == ActionCategory.FreeMagick && row.pictureBookNo != 0) m_MagicCtlgList.Add(row);
                            }
                            m_MagicCtlgList.Sort( (a, b) => a.pictureBookNo - b.pictureBookNo); // 図鑑番号順
                            MagicBegin(m_MagicCtlgList);
                            _drawMode = 2;
                            Phase = KEY_DIR_7; // 魔法図鑑
                            break;
                        case 13:  // 月あり隕石画面
                            // モデルリスト表示
                            g._backGround.ChangeNormal(CBackGround.BG_ENEMY_LIB);
                            // Released enemy models with a positive picture-book number are listed
                            // once per number. The first model met in PARAM_ENEMY_MODEL order
                            // keeps the slot and later ones with the same number are skipped, so
                            // two models numbered 5 give one entry.
                            m_EnemyCtlgList = new List<EnemyModel>();
                            foreach (EnemyModel row in PARAM_ENEMY_MODEL.Values) {
                                if (row.isRelease) {
                                    bool _boolFlg = false;
                                    if (row.pictureBookNo <= 0) { continue; }
                                    foreach (EnemyModel emd in m_EnemyCtlgList) {
                                        if (emd.pictureBookNo == row.pictureBookNo) {
                                            _boolFlg = true;
                                            break;
                                        }
                                    }
                                    if (!_boolFlg) {
                                        m_EnemyCtlgList.Add(row);
                                    }
                                }
                            }
                            m_EnemyCtlgList.Sort((a, b) => a.pictureBookNo - b.pictureBookNo); // 図鑑番号順
                            EnemyListBegin(m_EnemyCtlgList);
                            Phase = KEY_DIR_9;
                            break;
                        default:
                            int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                            if (iRetV == KEY_DIR_7) {
                                Phase = 1; // 戻る
                            }
                            break;
                    }
                    break;

                case 14:	// アドベンチャー一覧
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_CATALOGUE_ADV_WORLD); // ワールド一覧選択
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_ADV_CATALOGUE;

                    // AdvTypeListRun returns true when a world is picked. Its Result indexes
                    // m_aAllAdvList, so it must stay below the world count built in phase 12.
                    if (AdvTypeListRun(2)) {
                        AdvListBegin(m_aAllAdvList[_advTypeList.Result], m_StageList);
                        Phase = KEY_DIR_3;
                    }
                    else {
                        int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                        if (iRetV == KEY_DIR_7) {
                            // Leaving the world list ends the list view first, then clears and
                            // drops the three lists so the next visit rebuilds them from the
                            // current clear data.
                            AdvTypeListEnd();
                            Phase = KEY_DIR_0;
                            m_WorldList.Clear();
                            m_WorldList = null;
                            m_StageList.Clear();
                            m_StageList = null;
                            foreach (List<int> l in m_aAllAdvList) { l.Clear(); }
                            m_aAllAdvList = null;
                        }
                    }
                    break;
                    
                case 15:	// アドベンチャー回想
                    if ( AdvListRun( 2 ) ) {
                    } 
                    else {
                        // While an adventure scene is playing the method returns at once, so
                        // neither the bottom text, the back button nor base.Run is processed on
                        // that frame.
                        if (_advList != null) {
                            if (_advList.IsPlayingAdv()) {
                                return;
                            }
                        }

                        // Once playback stops, the BGM request, bottom text and background-effect
                        // resume are repeated on every frame the scene list stays open.
                        g.mdSoundBgmReq(1); // BGM停止
                        g.mdShowBtmText(Msg.MSG.BTM_OTHER_CATALOGUE_ADV_SCENE); // シーン選択
                        g._backGround.EffectResume();
                        int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                        if (iRetV == KEY_DIR_7) {
                            AdvListEnd();
                            Phase = 14; // 戻る
                        }
                    }
                    break;

                case 17:	// 魔法少女図鑑
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_CATALOGUE_GIRL); // 魔法少女選択
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_GIRL_CATALOGUE;
                    // The picked girl's value is only stored in Result; no phase change follows
                    // from it here.
                    if (MagicGirlRun(2)) {
                        Result = MagicGirlResult();
                    }
                    else {
                        int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                        if (iRetV == KEY_DIR_7) {
                            MagicGirlEnd();
                            Phase = KEY_DIR_0; // 戻る
                        }
                    }
                    break;
                case 16: break; // none
                case 19:	// 魔法図鑑
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_CATALOGUE_MAGIC); // 魔法選択
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_MAGIC_CATALOGUE;
                    if (MagicListRun()) {
                        MagicEnd();
                        Phase = KEY_DIR_0; // 戻る
                    }
                    break;
                case 18:	// 魔法カタログ情報画面
                    // Phase 18 waits until m_MagicDetail is gone, then moves to KEY_DIR_0.
                    if (m_MagicDetail == null) { Phase = KEY_DIR_0; }
                    break;
                case 21:	// 月あり隕石画面一覧
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_CATALOGUE_ENEMY); // 隕石モデル選択
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_ENEMY_CATALOGUE;

                    if (EnemyListRun(2)) {
                        Result = _enemyResult;
                    }
                    else {
                        int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                        if (iRetV == KEY_DIR_7) {
                            EnemyListEnd();
                            // Opening the enemy list swapped the background, so leaving it
                            // restores the library background.
                            g._backGround.ChangeNormal(CBackGround.BG_LIBRARY);
                            Phase = KEY_DIR_0; // 戻る
                        }
                    }
                    break;
                case 20:  break; // none

                case 22:	// 引き継ぎ
                    // Takeover sets SilentGirl, records its own phase as the back phase and opens
                    // the scrolling window. The Yes/No phase then requests a takeover code (result
                    // 11) or returns to the top (result 10).
                    g.SilentGirl = true;
                    m_iBackPhase = this.Phase;
                    this.m_iWinCount = 0;
                    this.Phase = KEY_DIR_SC_DN;
                    break;

                case 23:	// 引き継ぎコード取得待ち
                    if (CServerBridge.s_iServRet > 0) {
                        // On success the code is read from GSYS, stored in _workUser.takeOverCode
                        // and saved before moving to KEY_DIR_13. m_strCode keeps it for display
                        // and for the clipboard copy offered under back phase 25.
                        m_strCode = GSYS.get_continue_code(); 
                        g._workUser.takeOverCode = m_strCode;   // 引継ぎコードをローカルに保管
                        CServerBridge.Save(false);
                        Phase = KEY_DIR_13; 
                    }
                    else if (CServerBridge.s_iServRet < 0) {
                        GoErrorDisp();
                    }
                    break;

                case 25:	// 引き継ぎコード表示
                    m_iBackPhase = this.Phase;
                    m_iWinCount = 0;
                    Phase = KEY_DIR_SC_DN;
                    break;

                case 26:	// X案内
                    // The X guide works like takeover; under back phase 26 a confirming answer
                    // opens Msg.MSG.url_twitter and any answer returns to the top.
                    g.SilentGirl = true;
                    m_iBackPhase = Phase;
                    m_iWinCount = 0;
                    Phase = KEY_DIR_SC_DN;
                    break;
                
                case 27:	// 利用規約
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_AGREEMENT); // 利用規約選択
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_AGREEMENT_TOP;
                    _drawMode = 1;
                    Result = g.mdTapCtrl(ref _agreementTop_tap);
                    
                    switch (Result) {
                        case 10:	// 個人情報の取り扱いについて
                            // Each document button opens a web view with its URL and matching
                            // title and sets KEY_DIR_15 as the back phase, so closing the web view
                            // in phase 37 returns to this list.
                            CWebView.Open(Msg.MSG.url_torrenia_hogo, 0, 71, 0, 0, CWebView.EZ_WEB_INIT.MODE_NORMAL);
                    		m_strWebViewTitle = Msg.MSG.msg_torrenia_hogo;
                            m_iBackPhase = KEY_DIR_15; // 利用規約へ戻る
                            Phase = KEY_DIR_25;
                            break;
                        case 11:	// 利用規約
                            CWebView.Open(Msg.MSG.url_torrenia_kiyaku, 0, 71, 0, 0, CWebView.EZ_WEB_INIT.MODE_NORMAL);
                            m_iBackPhase = KEY_DIR_15; // 利用規約へ戻る
                    		m_strWebViewTitle = Msg.MSG.msg_torrenia_kiyaku;
                            Phase = KEY_DIR_25; // Webviewへ
                            break;
                        case 12:	// 特定商取引に基づく表示
                            CWebView.Open(Msg.MSG.url_torrenia_shouhou, 0, 71, 0, 0, CWebView.EZ_WEB_INIT.MODE_NORMAL);
                            m_iBackPhase = KEY_DIR_15; // 利用規約へ戻る
                    		m_strWebViewTitle = Msg.MSG.msg_torrenia_syouhou;
                            Phase = KEY_DIR_25;
                            break;
                        case 13:	// 有料サービスに関する利用規約
                            CWebView.Open(Msg.MSG.url_torrenia_sikin, 0, 71, 0, 0, CWebView.EZ_WEB_INIT.MODE_NORMAL);
                            m_iBackPhase = KEY_DIR_15; // 利用規約へ戻る
                    		m_strWebViewTitle = Msg.MSG.msg_torrenia_sikin;
                            Phase = KEY_DIR_25;
                            break;
                        case 14:	// 魔石に関する利用規約
                            CWebView.Open(Msg.MSG.url_torrenia_maseki, 0, 71, 0, 0, CWebView.EZ_WEB_INIT.MODE_NORMAL);
                            m_iBackPhase = KEY_DIR_15; // 利用規約へ戻る
                    		m_strWebViewTitle = Msg.MSG.msg_torrenia_maseki;
                            Phase = KEY_DIR_25;
                            break;
                        default:
                            int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                            if (iRetV == KEY_DIR_7) {
                                Phase = 1;
                            }
                            break;
                    }
                    break;

                case 28:	// プロフィール
                    g.mdShowBtmText(Msg.MSG.BTM_OTHER_PROFILE_TOP);
                    m_strHeaderTitle = Msg.MSG.OTHER_HEADER_PROFILE_TOP;
                    _drawMode = 1;
                    Result = g.mdTapCtrl(ref _profileTop_tap);

                    switch (Result) {
                        case 10:	// 改名
                            // Phase is set to KEY_DIR_17 before m_iBackPhase copies it, so the
                            // back phase becomes KEY_DIR_17 rather than 28. The input is prefilled
                            // with the current name.
                            Phase = KEY_DIR_17;
                            m_strInput = string.Empty;
                            SetInputArea(g._workUser.name, 10);
                            m_iBackPhase = Phase;
                            m_iWinCount = 0;	// スクロールメッセージウインドウ
                            Phase = KEY_DIR_SC_DN;
                            break;
                        case 11:	// カスタムワード
                            // The custom word list is requested with the numeric form of
                            // GSYS.photon_my_id; int.Parse throws if that string is not an
                            // integer.
                            GSYS.get_message_list(int.Parse(GSYS.photon_my_id), 0);
                            Phase = KEY_DIR_20;
                            break;
                        default:
                            int iRetV = g.mdTapCtrl(ref _otherBtnBack_tap);
                            if (iRetV == KEY_DIR_7) {
                                Phase = 1;
                            }
                            break;
                    }
                    break;
                    
                case 29: 	// プロフィールの改名
                    // Phase 29 opens the rename input the same way and uses 29 as the back phase,
                    // which the Yes/No phase maps to change_name (11) or a return to the profile
                    // (10).
                    m_strInput = string.Empty;
                    SetInputArea(g._workUser.name, 10);
                    m_iBackPhase = Phase;
                    m_iWinCount = 0;	// スクロールメッセージウインドウ
                    Phase = KEY_DIR_SC_DN;
                    break;
                        
                case 30:	// 名付け改名の確認
                    // A rename is rejected locally for empty or irregular input and shown in the
                    // message window with back phase 30, which phase 43 maps back to the rename
                    // input.
                    if (m_strInput == string.Empty || m_strInput == null || CTextInput.IsIrregularInput() == true) {
                        m_iBackPhase = Phase;
                        m_iWinCount = 0;
                        Phase = KEY_DIR_31;
                        break;
                    }

                    // On success the input is released and the local name replaced and saved
                    // before returning to the profile; a server failure shows the message window
                    // instead.
                    if (CServerBridge.s_iServRet > 0) {
                        CTextInput.Release();
                        g._workUser.name = m_strInput;
                        CServerBridge.Save(false);
                        Phase = KEY_DIR_16;
                    }
                    else if (CServerBridge.s_iServRet < 0) {
                        m_iBackPhase = Phase;
                        m_iWinCount = 0;
                        Phase = KEY_DIR_31;
                    }
                    break;

                case 32:	// カスタムワード取得待ち
                    // message_cgi_wait is read like s_iServRet: positive goes on, negative shows
                    // the message window, zero waits another frame. Entry 11 of the returned list
                    // is taken, its id minus one becomes the local index, and literal backslash-n
                    // pairs are removed from the words, so "Hi\nyou" written with a real backslash
                    // becomes "Hiyou".
                    int iChr = GSYS.message_cgi_wait();
                    if (iChr > 0) {
                        int iId = 11;
                        m_SelectedWords = new WorkCustomWords(GSYS.cgi_chr_message_list[iId].id - 1, GSYS.cgi_chr_message_list[iId].words.Replace("\\n", string.Empty));
                        Phase = KEY_DIR_19;
                    }
                    else if (iChr < 0) {
                        m_iBackPhase = Phase;
                        m_iWinCount = 0;
                        Phase = KEY_DIR_31;
                    }
                    break;
                
                case 31:	// カスタムワード編集
                    m_strInput = string.Empty;
                    // The edit input is prefilled with the current words. Back phase 31 makes the
                    // Yes/No phase send set_message_list with iId + 1, undoing the minus one
                    // applied when the words were read.
                    SetInputArea(m_SelectedWords.strWords, KEY_DIR_8); // フッターにカスタムワードを表示
                    m_iBackPhase = Phase;
                    m_iWinCount = 0;	// スクロールメッセージウインドウ
                    Phase = KEY_DIR_SC_DN;
                    break;
                
                case 33:	// カスタムワード編集確認
                    // As with renaming, empty or irregular input goes to the message window with
                    // back phase 33 before the server status is read; phase 43 maps 33 back to the
                    // editor.
                    if (m_strInput == string.Empty || m_strInput == null || CTextInput.IsIrregularInput() == true) {
                        m_iBackPhase = Phase;
                        m_iWinCount = 0;
                        Phase = KEY_DIR_31;
                        break;
                    }

                    if (CServerBridge.s_iServRet > 0) {
                        CTextInput.Release();
                        m_SelectedWords.strWords = m_strInput;
                        // The local customWords array is grown to iId + 1 entries when the index
                        // is not accessible, so the write below fits. For example, iId 4 with a
                        // 2-entry array resizes it to 5, keeping the first two and leaving the new
                        // slots null.
                        if (!ArrayExtension.IsAccess(Renvitor.Wk.game_system._workUser.customWords, m_SelectedWords.iId)) {
                            System.Array.Resize(ref Renvitor.Wk.game_system._workUser.customWords, m_SelectedWords.iId + 1);
                        }
                        Renvitor.Wk.game_system._workUser.customWords[m_SelectedWords.iId] = m_SelectedWords.strWords;
                        CServerBridge.Save(false);
                        Phase = KEY_DIR_16;
                    }
                    else if (CServerBridge.s_iServRet < 0) {
                        m_iBackPhase = Phase;
                        m_iWinCount = 0;
                        Phase = KEY_DIR_31;
                    }
                    break;

                case 34:	// 表示設定
                    // Display settings only set SilentGirl, record back phase 34 and open the
                    // message window; the settings are applied in phase 43.
                    g.SilentGirl = true;
                    m_iBackPhase = Phase;
                    m_iWinCount = 0;
                    Phase = KEY_DIR_31;
                    break;

                case 35:	// シリアル入力要求
                    // Serial input clears any earlier web-view message before opening the page and
                    // uses KEY_DIR_23 as the back phase, which phase 37 treats specially.
                    m_strWebViewMsg = string.Empty;
                    CWebView.Open(Msg.MSG.url_req_sirial, 0, 71, 0, 0, CWebView.EZ_WEB_INIT.MODE_NORMAL);
    				m_strWebViewTitle = Msg.MSG.msg_req_sirial;
                    m_iBackPhase = KEY_DIR_23;
                    Phase = KEY_DIR_25;
                    break;
                case 36:	// クレジット

                    // Credits return to the top screen (back phase 1) when the web view closes.
                    CWebView.Open(Msg.MSG.url_credit, 0, 71, 0, 0, CWebView.EZ_WEB_INIT.MODE_NORMAL);
    				m_strWebViewTitle = Msg.MSG.msg_credit;

                    m_iBackPhase = 1; // その他TOP
                    Phase = KEY_DIR_25;
                    break;
                case 37:	// WEBVIEW表示

                    // The web view's message text is copied on every frame. Any non-negative
                    // close-button value closes the view and returns to m_iBackPhase, except for
                    // serial input, which returns to the top. A non-empty message also closes the
                    // view: for serial input it opens the message window, otherwise it returns to
                    // the back phase.
                    m_strWebViewMsg = string.Empty;
                    if (CWebView.msgText != string.Empty) {
                        m_strWebViewMsg = CWebView.msgText;
                    }

					if(g.mdTapCtrl(ref _webClose_tap) >= 0) {
                        CWebView.Close();
	    				switch(m_iBackPhase){
                            case KEY_DIR_23:	// シリアル入力
                                Phase = 1;
	    						break;
							default:
                                Phase = m_iBackPhase;
							break;
						}
                    } else if(m_strWebViewMsg != string.Empty) {
                        CWebView.Close();
						switch(m_iBackPhase){
                            case KEY_DIR_23:	// シリアル入力
                                if(m_strWebViewMsg != string.Empty) {
                                    m_iWinCount = 0;
                                    Phase = KEY_DIR_31; // エラー
                                }else{
                                    Phase = 1;
                                }
								break;
							default:
	                            Phase = m_iBackPhase;
							break;
						}
                    }
                    break;

                case 43:	// エラー＆OK
                    g.mdHideBtmText(false);
                    Result = g.mdTapCtrl(ref _otherOK_tap);
                    // The OK button is reset each frame to y 384 and label "確認", or to y 416 and
                    // "決定" when the back phase is KEY_DIR_22. These values are written after this
                    // frame's mdTapCtrl call.
                    _otherOK_tap[0].y = 384;
                    switch(m_iBackPhase) {
                        default:
                            _otherOK_tap[0].name[0] = "確認";
                            break;
                        case KEY_DIR_22: // 表示設定
                            _otherOK_tap[0].name[0] = "決定";
                            _otherOK_tap[0].y = 416;
                            break;
                    }
                    switch (Result) {
                        case 10:	// 確認
                            // Result 10 continues by back phase. 5 and 6 reload the pending list;
                            // 3 reloads the full list; 8, 9 and 10 return to the friend top; 30
                            // and 33 go back to their editors; 25 and 35 return to the top screen;
                            // any other back phase is returned to directly.
                            switch (this.m_iBackPhase) {
                                case 5:
                                case 6:		// フレンド一覧
                                    GSYS.friend_list_get(0);
                                    m_iNextPhase = KEY_DIR_28;
                                    WaitDisp(EWaitType.Response, "通信中", CServerBridge.FriendWait, CBNextPhase);
                                    break;
                                case 3:	// フレンド一覧
                                    GSYS.friend_list_get(2);
                                    m_iNextPhase = KEY_DIR_27;
                                    WaitDisp(EWaitType.Response, "通信中", CServerBridge.FriendWait, CBNextPhase);
                                    break;

                                case 8:		// フレンド申請エラーの確認
                                    m_iBackPhase = 8;
                                    Phase = 2;										// TOP画面へ
                                    break;
                                    
                                case 9:		// フレンド申請処理完了の確認 
                                    Phase = 2;										// TOP画面へ
                                    break;

                                case 10:	// コードによるフレンド申請エラー
                                    m_iBackPhase = 10;
                                    Phase = 2;										// TOP画面へ
                                    break;

                                case 30:	// 名付け改名
                                    Phase = KEY_DIR_17; // 改名入力へ
                                    break;

                                case 33:	// カスタムワード編集終了
                                    Phase = KEY_DIR_19; // カスタムワード編集へ
                                    break;
                            
                                case 34:	// 表示設定の終了
	                                    // Closing display settings copies every m_afVolume entry
	                                    // into _workUser.volume by index, so volume needs at least
	                                    // as many entries, then saves before returning to the top.
	                                    for (int i = 0; i < m_afVolume.Length; ++i) {
	                                       	g._workUser.volume[i] = m_afVolume[i];
	                                    }
	                                    CServerBridge.Save(false);
	                                Phase = 1;
	                                break;
                            
                                case 35:   // シリアル入力要求　フッターエラー戻る
                                case 25:   // 引き継ぎコード
                                    Phase = 1;
                                    break;

                                case 41:    // タイトルメッセージに戻る
                                    // The ! binds before ==, so the test reads "no error window,
                                    // or it is not active", and the top screen opens only once the
                                    // error window has closed.
                                    if (GSYS.error_window == null || !GSYS.error_window.IsActive() == true) {
                                        Phase = 1;
                                    }
                                    break;

                                default:
                                    Phase = m_iBackPhase; // 元へ戻る
                                    break;
                            }
                            break;
                    }

                    // Any positive result closes an open text input and clears the list overlay
                    // flag. With no result and back phase KEY_DIR_22, ExecOption runs on every
                    // frame the window stays open.
                    if (Result > 0) {
                        if (m_bDrawInput) {
                            m_bDrawInput = false;
                            CTextInput.SetActive(false);
                            CTextInput.Release();
                        }

                        m_bDrawList = false;
                    }
                    else {
                        if (this.m_iBackPhase == KEY_DIR_22) {
                            this.ExecOption();
                        }
                    }
                    break;

                case 45:	// Yes／No
                    g.mdHideBtmText(false);
                    Result = g.mdTapCtrl(ref _otherYesNo_tap);
                    // Result 10 takes the cancel paths named in the comments and returns to the
                    // screen that asked; 11 takes the confirming paths. A back phase with no
                    // branch leaves Phase unchanged.
                    switch (Result) {
                        case 10:
                            switch (this.m_iBackPhase) {
                                case 22:	// 引き継ぎキャンセル
                                case 25:	// 引き継ぎコードコピーキャンセル
                                case 26:	// 外部リンクキャンセル
                                case 35:	// シリアル入力キャンセル
                                    this.Phase = 1;
                                    break;
                                case 2:		// フレンド検索キャンセル
                                    Phase = 2;
                                    break;
                                case 3:		// フレンド一覧キャンセル
                                    Phase = 3;
                                    break;
                                case 5:
                                case 6:		// フレンド承認待ち一覧キャンセル
                                    Phase = 4;
                                    break;
                                case 7:
                                    Phase = 2;
                                    break;
                                case 29:	// プロフィールの改名
                                    Phase = KEY_DIR_16;
                                    break;
                                case 31:	// カスタムワード編集
                                    Phase = KEY_DIR_16; // プロフィールに戻る
                                    break;
                            }
                            break;
                        case 11:
                            switch (this.m_iBackPhase) {
                                case 22:	// 引き継ぎ
	                                GSYS.continue_code_req();
	                                this.m_iNextPhase = KEY_DIR_11; // WAIT
	                                this.WaitDisp(EWaitType.Response, "通信中", CServerBridge.GetSuccessionCode, this.CBNextPhase);		// バーを出す
                                    break;

                                case 25:	// 引き継ぎコードのコピー
                                	ClipCopyText(m_strCode);
    						        Phase = 1;
                                    break;

                                case 26:	// X案内
                                    Application.OpenURL(Msg.MSG.url_twitter);
                                    this.Phase = 1;
                                    break;

                                case 35:   // シリアル入力要求　フッターエラー戻る
                                    Phase = 1;
                                    break;

                                case 2:		// フレンド検索
                                	// The search text is read before validation. Empty or
                                	// irregular input skips the request and goes to KEY_DIR_26
                                	// with back phase 7, so the search error is shown without a
                                	// server call.
                                	m_strInput = CTextInput.GetString(); 
                                    if (m_strInput == string.Empty || m_strInput == null || CTextInput.IsIrregularInput() == true) {
                                        m_iBackPhase = 7;
                                        Phase = KEY_DIR_26;
                                        break;
                                    }
                                    GSYS.search_friend(m_strInput);
                                    m_iBackPhase = 7;
                                    m_iNextPhase = KEY_DIR_26;
                                    WaitDisp(EWaitType.Response, "通信中", CServerBridge.FriendSearchWait, CBNextPhase);
                                    break;
                                
                                case 3:		// フレンド削除
                                    // Delete, approve and reject send the selected friend's mid as
                                    // a string, with approve passing 1 and reject 2. All three
                                    // continue at KEY_DIR_26 with back phase 3, 5 or 6 still set
                                    // for the result handling.
                                    GSYS.friend_add_del(m_SelectedFriend.mid.ToString());
                                    m_iNextPhase = KEY_DIR_26;
                                    WaitDisp(EWaitType.Response, "通信中", CServerBridge.FriendWait, CBNextPhase);
                                    break;
                                    
                                case 5:	// 未承認一覧で承認
                                    GSYS.friend_add_apply(m_SelectedFriend.mid.ToString(), 1);
                                    m_iNextPhase = KEY_DIR_26;
                                    WaitDisp(EWaitType.Response, "通信中", CServerBridge.FriendWait, CBNextPhase);
                                    break;
                                
                                case 6:	// 未承認一覧で承認拒否
                                    GSYS.friend_add_apply(m_SelectedFriend.mid.ToString(), 2);
                                    m_iNextPhase = KEY_DIR_26;
                                    WaitDisp(EWaitType.Response, "通信中", CServerBridge.FriendWait, CBNextPhase);
                                    break;
                                        
                                case 7:
                                    // Confirming a found user (back phase 7) first requests the
                                    // list with 1 and continues in phase 9, which then sends the
                                    // friend request by code.
                                    GSYS.friend_list_get(1);
                                    m_iNextPhase = 9;
                                    WaitDisp(EWaitType.Response, "通信中", CServerBridge.FriendWait, CBNextPhase);
                                    break;
                                
                                case 29:	// プロフィールの改名
									// Invalid input skips change_name and goes straight to
									// KEY_DIR_18 without a request.
									m_strInput = CTextInput.GetString(); 
									if (m_strInput == string.Empty || m_strInput == null || CTextInput.IsIrregularInput() == true) {
										Phase = KEY_DIR_18;
										break;
									}
                                    
                                    GSYS.change_name(CTextInput.GetString());
                                    m_iNextPhase = KEY_DIR_18;
                                    WaitDisp(EWaitType.Response, "通信中", CServerBridge.ChangeNameWait, CBNextPhase);
                                    break;
                                
                                case 31:	// カスタムワード編集
									m_strInput = CTextInput.GetString(); 
									// Invalid custom words skip set_message_list and go straight
									// to KEY_DIR_21 without a request.
									if (m_strInput == string.Empty || m_strInput == null || CTextInput.IsIrregularInput() == true) {
										Phase = KEY_DIR_21;
										break;
									}
                                    GSYS.set_message_list((m_SelectedWords.iId + 1), CTextInput.GetString());
                                    m_iNextPhase = KEY_DIR_21;
                                    WaitDisp(EWaitType.Response, "通信中", CServerBridge.ChangeWordsWait, CBNextPhase);
                                    break;
                            }
                            break;
                    }
                    if (Result > 0) {
                        if (m_bDrawInput) {
							// When an input was shown, its text is read once more before release,
							// so m_strInput keeps the last typed value after CTextInput is
							// cleared.
							m_strInput = CTextInput.GetString();							
                            m_bDrawInput = false;
                            CTextInput.SetActive(false);
                            CTextInput.Release();
                        }

                        m_bDrawList = false;
                    }
                    break;

                case 41:	// タイトルメッセージに戻る
                    // Phase 41 waits for the error window with the same test as phase 43's branch
                    // for back phase 41.
                    if (GSYS.error_window == null || !GSYS.error_window.IsActive() == true) {
                        Phase = 1;
                    }
                    break;

                case 46:
                    // Phase 46 only forwards to KEY_DIR_ASTER.
                    Phase = KEY_DIR_ASTER;
                    break;

                case 47:
                    // Result is not set in this phase, so the menu request uses whatever value
                    // Result already holds when c turns true. The request repeats on each frame
                    // that c is true.
                    if (c) {
                        g._mdMenuTypeReq(Result, 1, false);
                    }
                    break;
            }

            // base.Run runs after the phase switch on every frame except the adventure-playback
            // return; the magic-detail path calls it earlier and returns.
            base.Run();
        }
    }
}
