/*
 * Runs tutorial script commands and the tutorial phase sequence, plus shared math, color and 2D
 * drawing helpers. Script commands found in tuto_cmd_tbl are either handled here, passed to the
 * Live2D camera, or forwarded to the battle or menu tutorial controllers. Wait commands store the
 * pending command in eve_tuto_act_wait_str and eve_tuto_act_wait_para for later polling. Phases
 * run in order: TutorialPhaseChangeCheck picks the first unfinished table entry,
 * TutorialPhaseChangeCtrl moves through download, wait and boot steps or starts a script event,
 * and TutorialPhaseChangeReturn records the clear flag and saves. The drawing wrappers double
 * coordinates when draw_pos_bai_flg is set, then add shared_data offsets.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    //==========================================================================
    // チュートリアル制御
    //==========================================================================
    //--------------------------------------------------------------------------
    // チュートリアル
    //--------------------------------------------------------------------------
    private void event_tutorial_cmd_req(string cmd, string[] param) {
        // "終了" is checked before the table search, so its camera reset also runs when the table
        // has no entry for it. The table loop below still runs afterwards.
        if (cmd.Equals("終了")) {
            //操作表示のみON
            gameLibWork.not_flip_cnt = 2;
            L2DCam.SetAlpha(1.0f);
            L2DCam.SetInteractive(true);
            L2DCam.SetIdleMotion(true);
        }
        // Linear search by command string. Only the first matching entry is handled because of the
        // break at the end. A string that matches no entry is ignored here.
        for (int i = 0; i < tuto_cmd_tbl.Length; i++) {
            TUTO_CMD_TBL tbl = tuto_cmd_tbl[i];
            if(cmd.Equals(tbl.cmdStr)) {
                // The wait commands only record the command and its parameters; nothing in this
                // method clears them. The same five-branch pattern repeats for each wait kind.
                if (cmd.Equals("ボタン待ち")) {
                    eve_tuto_act_wait_str = cmd;
                    eve_tuto_act_wait_para = param;
                }
                else if (cmd.Equals("ターン待ち")) {
                    eve_tuto_act_wait_str = cmd;
                    eve_tuto_act_wait_para = param;
                    // "ターン待ち" needs at least two parameters, or param[1] throws. If the second
                    // parameter is anything other than "0", a 2-second timer is also armed.
                    if (!param[1].Equals("0")) {
                        timer_set(ref eve_tuto_act_wait_timer, 2.0f);
                    }
                }
                else if(cmd.Equals("超変身待ち")){
                    eve_tuto_act_wait_str = cmd;
                    eve_tuto_act_wait_para = param;
                }
                else if(cmd.Equals("通信待ち")){
                    eve_tuto_act_wait_str = cmd;
                    eve_tuto_act_wait_para = param;
                }
                else if(cmd.Equals("成長盤移動待ち")){
                    eve_tuto_act_wait_str = cmd;
                    eve_tuto_act_wait_para = param;
                }
                else if(cmd.Equals("ゲージ座標")){
                    // Needs two parameters. An optional third parameter enables lock_wait only
                    // when it is exactly "1".
                    if (param.Length > 1) {
                        bool lock_wait = false;
                        if(param.Length > 2){
                            lock_wait = param[2].Equals("1");
                        }
                        CBtlTutorial.GaugeJump(int_Parse(param[0]), float_Parse(param[1]), lock_wait);
                    }
                }
                else if(cmd.Equals("ゲージロック")){
                    if (param.Length > 0) {
                        // The lock is applied in the battle tutorial and mirrored in the local
                        // lock bits, so both stay in step. Unlock below undoes both the same way.
                        int weg = int_Parse(param[0]);
                        CBtlTutorial.GaugeLock(weg);
                        eve_gauge_lock_bit_lock(weg);
                    }
                }
                else if(cmd.Equals("ゲージアンロック")){
                    if (param.Length > 0) {
                        int weg = int_Parse(param[0]);
                        CBtlTutorial.GaugeUnlock(weg);
                        eve_gauge_lock_bit_unlock(weg);
                    }
                }
                else if(cmd.Equals("超魔法ゲージ")){
                    if (param.Length > 0) {
                        CBtlTutorial.SuperGaugeSet(int_Parse(param[0]));
                    }
                }
                else if(cmd.Equals("モーション")){
                    if (param.Length > 1) {
                        CBtlTutorial.SetAnimation(int_Parse(param[0]), int_Parse(param[1]));
                    }
                }
                else if(cmd.Equals("オート")){
                    if (param.Length > 0) {
                        // "オート" passes manual=false and "オート解除" passes manual=true, so the flag is
                        // inverted relative to the command name.
                        CBtlTutorial.SetManual(int_Parse(param[0]), false);
                    }
                }
                else if(cmd.Equals("オート解除")){
                    if (param.Length > 0) {
                        CBtlTutorial.SetManual(int_Parse(param[0]), true);
                    }
                }
                else if(cmd.Equals("魔法発動")){
                    if (param.Length > 2) {
                        CBtlTutorial.SelectMagic(int_Parse(param[0]), int_Parse(param[1]), int_Parse(param[2]));
                    }
                }
                else if(cmd.Equals("超変身発動")){
                    if (param.Length > 0) {
                        CBtlTutorial.SelectTrans(int_Parse(param[0]));
                    }
                }
                else if(cmd.Equals("エレメントスペル発動")){
                    // Uses the three-argument overload of SelectTrans, unlike "超変身発動", which
                    // passes one argument.
                    if (param.Length > 2) {
                        CBtlTutorial.SelectTrans(int_Parse(param[0]), int_Parse(param[1]), int_Parse(param[2]));
                    }
                }
                else if(cmd.Equals("無敵")){
                    if (param.Length > 0) {
                        CBtlTutorial.SetInvincible(int_Parse(param[0]), true);
                    }
                }
                else if(cmd.Equals("無敵解除")){
                    if (param.Length > 0) {
                        CBtlTutorial.SetInvincible(int_Parse(param[0]), false);
                    }
                }
                else if(cmd.Equals("超変身ゲージ")){
                    if (param.Length > 0) {
                        // The target slot is fixed at 0; only the gauge value comes from the
                        // script.
                        CBtlTutorial.SetTransGauge(0, int_Parse(param[0]));
                    }
                }
                else if(cmd.Equals("エレメント追加")){
                    // With three parameters, param[0] is the target. With only two, the target
                    // defaults to 0 and the parameters shift left, e.g. ["1","2"] becomes
                    // AddElement(0, 1, 2).
                    if (param.Length > 2) {
                        CBtlTutorial.AddElement(int_Parse(param[0]), int_Parse(param[1]), int_Parse(param[2]));
                    }
                    else if (param.Length > 1) {
                        CBtlTutorial.AddElement(0, int_Parse(param[0]), int_Parse(param[1]));
                    }
                }
                else if(cmd.Equals("エレメントリセット")) {
                    CBtlTutorial.ClearElement(0);
                }
                else if(cmd.Equals("状態異常付与")){
                    if (param.Length > 1) {
                        // These branches call int.Parse directly instead of int_Parse, so
                        // non-numeric text throws FormatException. Conditions 1 to 8 map to a key.
                        // Conditions 1 and 4 also set param_cond=1, meaning they need an extra
                        // float value. Any other number leaves cond_key at 0 and nothing is
                        // applied.
                        int target = int.Parse(param[0]);
                        int condition = int.Parse(param[1]);
                        int cond_key = 0;
                        int param_cond = 0;
                        switch (condition) {
                        case 1: cond_key = (1); param_cond = 1; break;
                        case 2: cond_key = (KEY_DIR_8); break;
                        case 3: cond_key = (KEY_DIR_9); break;
                        case 4: cond_key = (KEY_DIR_10);param_cond = 1; break;
                        case 5: cond_key = (KEY_DIR_11); break;
                        case 6: cond_key = (KEY_DIR_12); break;
                        case 7: cond_key = (KEY_DIR_17); break;
                        case 8: cond_key = (KEY_DIR_18); break;
                        }
                        // The required length is 3 for plain conditions and 4 for valued ones. For
                        // example, ["0","4","2","1.5"] selects KEY_DIR_10 with level 2 and value
                        // 1.5.
                        if (cond_key != 0 && param.Length > (2 + param_cond)) {
                            int lv = int.Parse(param[2]);//レベル
    				        float value = 0.0f;

                            switch (param_cond) {
                            case 0:	//1固定パラメータ
    					        CBtlTutorial.ForceSetCondition(target, cond_key, lv, 0.0f, 0.0f, 0.0f, 0.0f);
                                break;
                            case 1:	//2固定パラメータ
                                value = float.Parse(param[3]);
    					        CBtlTutorial.ForceSetCondition(target, cond_key, lv, value, 0.0f, 0.0f, 0.0f);
                                break;
                            }
                        }
                    }
                }
                else if(cmd.Equals("状態異常解除")){
                    // Uses the same 1 to 8 mapping as the apply branch. An unmapped number leaves
                    // condition at 0, and ForceClrCondition is still called with it.
                    if (param.Length > 1) {
                        int target = int.Parse(param[0]);
                        int condition = 0;
                        switch (int.Parse(param[1])) {
                        case 1: condition = 1; break;
                        case 2: condition = (KEY_DIR_8); break;
                        case 3: condition = (KEY_DIR_9); break;
                        case 4: condition = (KEY_DIR_10); break;
                        case 5: condition = (KEY_DIR_11); break;
                        case 6: condition = (KEY_DIR_12); break;
                        case 7: condition = (KEY_DIR_17); break;
                        case 8: condition = (KEY_DIR_18); break;
                        }
                        CBtlTutorial.ForceClrCondition(target, condition);
                    }
                }
                else if(cmd.Equals("クリティカル無効")){
                    if (param.Length > 0) {
                        // "無効" (disable) passes true and "有効" passes false, because the callee
                        // takes a disable flag.
                        CBtlTutorial.SetCritDisable(int.Parse(param[0]), true);
                    }
                }
                else if(cmd.Equals("クリティカル有効")){
                    if (param.Length > 0) {
                        CBtlTutorial.SetCritDisable(int.Parse(param[0]), false);
                    }
                }
                else if(cmd.Equals("サブエレメント有効")){
                    if (param.Length > 0) {
    				    // This is also a disable flag, so "有効" (enable) passes false.
    				    CBtlTutorial.SetSubMagazineDisable(int.Parse(param[0]), false);
                    }
                }
                else if(cmd.Equals("サブエレメント無効")){
                    if (param.Length > 0) {
    				    CBtlTutorial.SetSubMagazineDisable(int.Parse(param[0]), true);
                    }
                }
                else if(cmd.Equals("サブエレメント追加")){
                    if (param.Length > 2) {
    				    CBtlTutorial.AddSubElement(int.Parse(param[0]), int.Parse(param[1]), int.Parse(param[2]));
                    }
                }
                else if(cmd.Equals("超変身解除")){
                    if (param.Length > 0) {
    				    CBtlTutorial.SetDeTrans(int.Parse(param[0]));
                    }
                }
                else if(cmd.Equals("チャットクローズ")){
                    CBtlTutorial.CloseChat();
                }
                else if(cmd.Equals("ウェーブ表示")){
                    CBtlTutorial.WaveDispStart();
                }
                else if(cmd.Equals("LIVE2D")){
                    if (param.Length > 0) {
                        OrderL2D(param);
                    }
                }
                else if(event_type.IndexOf("TUTO_MENU_") >= 0){
                    CMenuTutorial.CmdSend(tbl.cmdMenu, param);
                }
                else{
                    CBtlTutorial.CmdSend(tbl.cmdBtl, param);
                }
                break;
            }
        }
    }

    //■命令処理
    //===========================================================================
    // Live2D
    //===========================================================================
    private void OrderL2D(string[] aParam) {
        // Every Live2D subcommand is ignored while no camera exists. aParam[0] selects the
        // subcommand and later entries are its arguments.
        if(L2DCam == null) {
            return;
        }
        
        switch (aParam[0]) {
        //---表示関係
        case "表示":
        {
            // Showing the model also calls SetNormal, while hiding only toggles visibility.
            L2DCam.SetL2DVisible(true);
            L2DCam.SetNormal();
        }
        break;
        case "非表示":
        {
            L2DCam.SetL2DVisible(false);
        }
        break;
        case "カメラデフォルト":
        {
            // Each preset sets a fixed depth; "カメラ優先セット" takes any depth from aParam[1].
            L2DCam.SetDepth(18f);
        }
        break;
        case "カメラ最前面":
        {
            L2DCam.SetDepth(22f);
        }
        break;
        case "カメラ優先セット":
        {
            if (aParam.Length > 1) {
                L2DCam.SetDepth(float.Parse(aParam[1]));
            }
        }
        break;
        //--------位置関連
        case "座標セット":
        {
            if (aParam.Length > 2) {
                // Both coordinates must be present. float.Parse throws on text it cannot read.
                Vector2 pos = new Vector2(float.Parse(aParam[1]), float.Parse(aParam[2]));
                L2DCam.SetPos(pos);
            }
        }
        break;
        case "スケールセット":
        {
            if (aParam.Length > 1) {
                L2DCam.SetScale(float.Parse(aParam[1]));
            }
        }
        break;
        //--------いろいろ
        case "アルファセット":
        {
            if (aParam.Length > 1) {
                L2DCam.SetAlpha(float.Parse(aParam[1]));
            }
        }
        break;
        //--------フェードイン・アウト
        case "フェードイン":
        {
            if (aParam.Length > 1) {
                // The integer argument is passed straight to StartFade. The bool picks fade-in
                // (true) or fade-out (false).
                L2DCam.StartFade(int.Parse(aParam[1]), true);
            }
        }
        break;
        case "フェードアウト":
        {
            if (aParam.Length > 1) {
                L2DCam.StartFade(int.Parse(aParam[1]), false);
            }
        }
        break;
        //--------モーション
        case "モーション":
        {
            // The motion index comes from aParam[1] and always uses the "script" group.
            if (aParam.Length > 1) {
                //優先度を固定にしておく
                L2DCam.StartMotion("script", int.Parse(aParam[1]), 3);
            }
        }
        break;
        case "待機モーションオン":
        {
            L2DCam.SetIdleMotion(true);
        }
        break;
        case "待機モーションオフ":
        {
            L2DCam.SetIdleMotion(false);
        }
        break;
        case "操作モーションオン":
        {
            L2DCam.SetInteractive(true);
        }
        break;
        case "操作モーションオフ":
        {
            L2DCam.SetInteractive(false);
        }
        break;
        // Unlike the outer wait commands, these two also set eve_tuto_cmd_wait and
        // eve_img_cmd_break. The subcommand name itself becomes the wait string.
        case "フェード待ち":
        case "モーション待ち":
        {
            eve_tuto_act_wait_str = aParam[0];
            eve_tuto_act_wait_para = aParam;
            eve_tuto_cmd_wait = true;
            eve_img_cmd_break = true;
        }
        break;
        }
    }



    /// <summary>
    /// True while either the menu or the battle tutorial controller reports IsRun.
    /// </summary>
    private bool eve_tuto_chk() {
        bool ret = false;
        if (CMenuTutorial.IsRun || CBtlTutorial.IsRun) {
		    ret = true;
        }
        return ret;
    }


    /// <summary>
    /// -1 and a zero timer mean nothing is reserved.
    /// </summary>
    private void eve_snd_wait_init() {
        eve_snd_wait_no = -1;
        eve_snd_wait = 0.0f;
    }

    //■BGMの再生予約　※予約は一つのみの仕様
    //no :BGM再生No
    //wait :BGM再生までの秒数
    private void eve_snd_wait_req(int no, float wait) {
        // A second request overwrites the first, because only one reservation is kept.
        eve_snd_wait_no = no;
        eve_snd_wait = wait;
    }

    /// <summary>
    /// sound_off_nowait_flg is set to 1 only around the BGM request and then reset to 0. Only this
    /// reserved playback is affected by it.
    /// </summary>
    private void eve_snd_wait_ctrl() {
        //タイマーが1以上の間は処理しない。
        if (timer_now(ref eve_snd_wait) && !timer_chk(ref eve_snd_wait)) {
            Velroren.SndDrv.sound_off_nowait_flg = 1;	//■OFF処理（次にonが来ても待たない）
            mdSoundBgmReq(eve_snd_wait_no);
            Velroren.SndDrv.sound_off_nowait_flg = 0;
        }
    }


    /// <summary>
    /// Three named aliases map to fixed SE numbers, and the gacha alias picks between two of them
    /// by rank. Any other text is parsed as an SE number through int_Parse.
    /// </summary>
    private int eve_se_num_get(string aSeStr) {
        int ret = 0;
		//SE番号かSE別名かを判定する。
		if (aSeStr.Equals("ガチャ演出"))	{
			//ガチャのランク判定
			if (gacya_rank_text.Equals("M") ||
				gacya_rank_text.Equals("S") ||
				gacya_rank_text.Equals("A"))	{
                ret = 319;
			}else{
                ret = 320;
			}
		}else if(aSeStr.Equals("覚醒演出")){
            ret = 321;
		}else if(aSeStr.Equals("リザルト演出")){
            ret = 322;
		}else{
			//SE番号を指定していると考える。
			ret = int_Parse(aSeStr);
		}
        return ret;
    }

    //ドラムロール演出タップからスキップできるかの判定
    private bool IsGacyaTapOK() {
        
        // ドラムロールの開始からタップでスキップOKになるまで
        // 猶予時間があるならガチャ演出を飛ばすことはできない
        if (System.DateTime.Compare(ev_tap_wait_time, System.DateTime.Now) > 0) {
            return false;
        }
        // 連打して既にキャンセル済みの場合
        if (isSkipCancel) {
            return false;
        }
        // Skipping is allowed only after the grace time has passed and no earlier cancel has been
        // recorded.
        return true;
    }
    
    /// <summary>
    /// Returns the index of the first entry whose clearFlg equals aClearFlg, or -1 when no entry
    /// matches.
    /// </summary>
    int GetIdxTutorialPhaseChange(GameClearFlg aClearFlg) {
        TutorialClearCheckTable tbl;
        int _ret = -1;
        for (int i = 0; i < this._tutorialClearCheckTable.Length; i++) {
            tbl = this._tutorialClearCheckTable[i];
            if (tbl.clearFlg == aClearFlg) {
                _ret = i;
                break;
            }
        }
        return _ret;
    }

    // aClearFlg : 打ち切られた MSG 
    // aCheckFlg : CheckTable の対象 MSG
    // workUser.clearFlg からビットが OFF かどうか
    // CheckTable の対象 MSG が開始と一致しているか
    // CheckTable の対象 MSG
    bool IsTutorialPhaseChange(GameClearFlg aClearFlg, GameClearFlg aCheckFlg) {
        // When an entry has a separate checkFlg, that prerequisite bit must already be set in the
        // user's clearFlg. Then the entry qualifies only if its own clearFlg bits are still clear.
        // Example, entry clear=B check=A: a user holding only A qualifies; a user holding neither,
        // or both, does not.
        if ((aClearFlg != aCheckFlg) && ((this._workUser.clearFlg & aCheckFlg) == 0)) {
            return false;
        }
        return ((this._workUser.clearFlg & aClearFlg) == 0);
    }

    /// <summary>
    /// チュートリアル　クリアチェック
    /// </summary>
    void TutorialPhaseChangeCheck() {
        GameLib lib = this.gameLibWork;
        TutorialClearCheckTable table;

        bool tbl_idx_max_check = false;

        // Phase 402 is stored as the phase to return to when no tutorial runs or when the sequence
        // ends.
        this._gamPhaMem = 402;
        this._tutorialClearCheckTableIdx = -1;

        // Entries are scanned in table order and the first qualifying one wins. Its index is kept
        // for the Ctrl and Return steps, and the equipment call is made before breaking out.
        for (int i = 0; i < this._tutorialClearCheckTable.Length; i++) {
            table = this._tutorialClearCheckTable[i];

            if (IsTutorialPhaseChange(table.clearFlg, table.checkFlg)) {
                this._tutorialClearCheckTableIdx = i;
                this._workUser.ForceEquipMagicOn(0, 0, 0);
                tbl_idx_max_check = true;
                break;
            }
        }
        // Phase 416 is set only when an entry was found; otherwise play goes straight back to the
        // stored phase.
        if (tbl_idx_max_check) {
            lib.gamPha = 416;
        }
        else {
            lib.gamPha = this._gamPhaMem;
        }
    }

    
    // ADV or BATTLE へ
    void TutorialPhaseChangeCtrl() {
        GameLib lib = this.gameLibWork;
        // Each call runs one step. BATTLE entries advance through _tutorialPhaseChangeCtrlPha:
        // step 0 requests the wave data and sets 1, step 1 polls until the data arrives and sets
        // 2, and step 2 builds the battle and switches to phase 404. This method must be called
        // repeatedly.
        if (this._tutorialClearCheckTableIdx != -1) {
            TutorialClearCheckTable table = this._tutorialClearCheckTable[this._tutorialClearCheckTableIdx];
            if (table.type.Equals("BATTLE")) {
                if (this._tutorialPhaseChangeCtrlPha == 0) {
                    DownloadTutorialBattle(table);
                }
                else if (this._tutorialPhaseChangeCtrlPha == 1) {
                    WaitDownLoadTutorialBattle(table);
                }
                else if (this._tutorialPhaseChangeCtrlPha == 2) {
                    BootTutorialBattle(table);
                    lib.gamPha = 404;  // バトルシーンへ
                }
                else if (this._tutorialPhaseChangeCtrlPha == 3) {
                    lib.gamPha = this._gamPhaMem;
                }
            }
            else if (table.type.Equals("ADV")) {
                // ADV entries start the script event named by table.mode; gamPha is not changed
                // here.
                this.mdScriptEventStart(table.mode, 0x1a1);
            }
        }
        else {
            lib.gamPha = this._gamPhaMem;
        }
    }

    void TutorialPhaseChangeReturn() {
        GameLib lib = this.gameLibWork;
        // Adding the entry's clearFlg bits makes IsTutorialPhaseChange reject this entry from now
        // on. That is why the next check moves on to the following entry, and the save request
        // stores the change.
        if (this._tutorialClearCheckTableIdx != -1) {
            TutorialClearCheckTable table = this._tutorialClearCheckTable[this._tutorialClearCheckTableIdx];
            this._workUser.clearFlg |= table.clearFlg;
            GSYS.www_save_req();

            if (table.type.Equals("BATTLE")) {
                this._mdMenuBtlRetClear();
            }
            lib.gamPha = 0x19f;
        }
        else {
            lib.gamPha = this._gamPhaMem;
        }
    }


    void DownloadTutorialBattle(TutorialClearCheckTable aTbl) {
        // Requests the wave data for the entry's world, stage and quest, passing the data for four
        // magic girl slots. The step counter then moves to waiting.
        CServerBridge.WaveStart(aTbl.worldId, aTbl.stageId, aTbl.questId, 0, this.mdBattleMagicGirlGetExt(0), this.mdBattleMagicGirlGetExt(1), this.mdBattleMagicGirlGetExt(2), this.mdBattleMagicGirlGetExt(3), -1);
        this._tutorialPhaseChangeCtrlPha = 1;
    }

    void WaitDownLoadTutorialBattle(TutorialClearCheckTable aTbl) {
        // Stays at step 1 until wave_list_get_chk returns a non-zero value.
        if (GSYS.wave_list_get_chk() != 0) {
            this._tutorialPhaseChangeCtrlPha = 2;
        }
    }
    void BootTutorialBattle(TutorialClearCheckTable aTbl) {
        this._mdMenuBtlRetSet(aTbl.worldId, aTbl.stageId, aTbl.questId, aTbl.girlId, false);
        WorkQuest work = new WorkQuest();
 		int usePoint = -1;   //消費ポイント
        
		// On EventRaid stages the stage's point cost is charged through RaidClear, and its result
		// becomes usePoint. On other stages usePoint stays -1.
		if (this.mdWorkGetStageScene(aTbl.worldId, aTbl.stageId) == EStageScene.EventRaid) {
			int costVp = PARAM_STAGE[aTbl.stageId].usePoint;
			usePoint = this._workUser.RaidClear(costVp);
		}
        PhotonBridgeBattleInitData summonerInitData = new PhotonBridgeBattleInitData();

		summonerInitData.Init(this._workUser.id, this._workUser.name, aTbl.worldId, aTbl.stageId, aTbl.questId, usePoint);
		GSYS.WAVE[] waveList = GSYS.wave_set.wave_tbl;
		// In CSV edit debug mode the wave table is not passed, so MakeData receives null in place
		// of the loaded waves.
		if (MdDebug.IsCsvEdit()) {
			waveList = null;
		}
        work.MakeData(aTbl.worldId, aTbl.stageId, aTbl.questId, usePoint, summonerInitData.__Rx, summonerInitData.__Ry, summonerInitData.__Rz, summonerInitData.__Rw, waveList, ParseCsvBase.Field2ArrayList(GSYS.wave_param_tbl), ParseCsvBase.Field2ArrayList(GSYS.wave_model_tbl));
        work.MagicGirlClear();
        // Party slots 0 to girlCnt-1 of the entry's party are read. A negative slot index or a
        // null build result skips that slot. Each girl that is added queues two resource downloads
        // at fixed offsets from her resource id.
        for (int i = 0; i < aTbl.girlCnt; i++) {
            int girl_index = this._workUser.PartyMemberMagicGirlIndex(aTbl.partyNo, i);
            if (0 <= girl_index) {
                PhotonBridgeMagickGirlData magicgirlData = mdWorkMakeBattleMagicGirlTuto(girl_index, i, aTbl.girlId, aTbl.superMagicId, aTbl.superMagicLevel);
                if (magicgirlData != null) {
                    work.MagicGirlAdd(magicgirlData);
                    download_file_req(magicgirlData.GetResId() + 1000, 0);  // MG再生用
                    download_file_req(magicgirlData.GetResId() + 5000, 99);  // 変身アニメ
                }
            }
        }
        this.mdBattleInitDataSet(work);
    }

    PhotonBridgeMagickGirlData mdWorkMakeBattleMagicGirlTuto(int aGirlIndex, int aMemberIdx, int aGirlId, int aSpuerId, int aSuperLv) {
        // Returns null when aGirlIndex is outside the owned list or aGirlId is not a valid
        // PARAM_MAGICGIRL index. The base parameters and id come from aGirlId. Level, stat
        // bonuses, magic, abilities and equipment come from the owned girl at aGirlIndex, and the
        // super magic comes from the arguments.
        if ((0 <= aGirlIndex) && (aGirlIndex < _workUser.MagicGirlCnt)) {
            WorkMagicGirl work = _workUser.magicGirlList[aGirlIndex];
            int id = aGirlId;
            if (ArrayExtension.IsAccess<int, ParamMagicGirl>(PARAM_MAGICGIRL, id)) {
                PhotonBridgeMagickGirlData paramData = new PhotonBridgeMagickGirlData();
                paramData.Init(id, _workUser.MagicGirlRank(aGirlIndex), work.level, 
                                work.GetEquipAdd(EffectTarget2.Hp, (PARAM_MAGICGIRL[id].hp + work.hpAdd + work.autoUpHp)),
                                work.GetEquipAdd(EffectTarget2.Mp, (PARAM_MAGICGIRL[id].mp + work.mpAdd + work.autoUpMp)),
                                work.GetEquipAdd(EffectTarget2.Ma, (PARAM_MAGICGIRL[id].ma + work.maAdd)),
                                work.GetEquipAdd(EffectTarget2.Md, (PARAM_MAGICGIRL[id].md + work.mdAdd)),
                                0, PARAM_MAGICGIRL[id].attack, PARAM_MAGICGIRL[id].magic, work.attackLv, work.magicLv, (int)work.GetEquipVal(EffectAbilityType.DropCoinUp, 0), (int)work.GetEquipVal(EffectAbilityType.DropExpUp, 0), (int)work.GetEquipVal(EffectAbilityType.DropRateUp, 0), (int)work.GetEquipVal(EffectAbilityType.DropNumUp, 0), (int)work.GetEquipVal(EffectAbilityType.DropRareUp, 0), _workUser.customWords);
                for (int i = 0; i < work.GetFreeMagicMax; i++) {
                    paramData.SetMagic(i, _workUser.FreeMagicId(aGirlIndex, i), _workUser.FreeMagicLevel(aGirlIndex, i));
                }
                paramData.SetSuper(aSpuerId, aSuperLv);
                for (int i = 0; i < work.ability.Length; i++) {
                    paramData.SetAbility(i, work.ability[i], work.abilityLv[i]);
                }
                // Only member slot 0 is flagged as leader.
                paramData.SetLeaderHelper((aMemberIdx == 0), false);
                return paramData;
            }
        }
        return null;
    }
    
    // === 固定小数点計算ルーチン
	public int fix_div(int x, int y){
        // Scales x by _KEY_DIR_0 before dividing, so the quotient keeps the fixed-point fraction.
        return (int)(x * _KEY_DIR_0 / y);
    }
	public int fix_mul(int x, int y){
        // The product is formed in 64 bits before dividing by BFIXED, so the intermediate x*y does
        // not overflow int.
        return (int)((long)x * (long)y / BFIXED);
    }

    //--------------アークタンジェント
	public int _atan(int x){
        
        int i, sign_s, ret, A;
		// PI and ONE_LSH_N are on the same scale: ONE_LSH_N (4096) is 1.0, and 12867/4096 is about
		// 3.1414.
		const int PI = 12867; 
		const int ONE_LSH_N = 4096; 
		const int ONE_RSH = 1 << KEY_DIR_0; 
        
        //引数を絶対値の1以下の値(sign_s)に直して計算。
        //大きな値を扱うため。
        if ((x) > ONE_LSH_N) {sign_s = 1; x = fix_div(ONE_LSH_N,x);}
        else if ((x) < (-1 * ONE_LSH_N)) {sign_s = -1;x = fix_div(ONE_LSH_N,x);}
        else {sign_s = 0;}
        
        //これでxは ＋－１でわった値となった。
        //テイラー展開で求める。三角関数の合成は上式のような関係
        //tan-1(x)=x-x^3/3+X^5/5-X^7/7 ・・・・・-1<=x<=1
        ret=0; //和（初期化）
        // Evaluates a truncated continued fraction from the innermost term outwards: i=3 gives
        // 9x²/7, i=2 gives 4x²/(5+ret), and i=1 gives x²/(3+ret). The final step is x/(1+ret).
        for (i=3;i>=1;i--){
            A=fix_mul(i*ONE_RSH,i*ONE_RSH); //初項
            A=fix_mul(A,x); //初項
            A=fix_mul(A,x); //初項
            A = fix_div(A,(i*(2*ONE_RSH))+ONE_RSH+ret); //初項
            ret = A;
        }
        if(sign_s > 0){return fix_div(PI,ONE_LSH_N*2) - 1*fix_div(x,ONE_LSH_N+ret);}
        else if (sign_s < 0){return -fix_div(PI,ONE_LSH_N*2) - 1*fix_div(x,ONE_LSH_N+ret);}
        else{return fix_div(x,ONE_LSH_N+ret);}
    }


    
    public int _atan2(int y,int x) {
        
        int wk_r = 0;
		const int PI = 12867 ; 
        
        //大きな値が入ると扱えないので、適度な値まで落とさないといけない。x=0,y=0でエラー
        //０と０の場合は０返す
        //ｘ＝０でｙがプラスはPI/2ｘ＝０でｙがマイナスはー°PI/2
        //ｙ＝０でｘがマイナスはPI、ｙ＝０でｘがプラスは０
        if (x==0 && y==0){wk_r = 0;}
        else if (x==0){
            if (y>0){wk_r = PI/2;}
            else {wk_r = -PI/2;}
        }
        else if(y==0 && x<0){wk_r = PI;}
        else {
            // In the second quadrant the ratio is negative, so adding PI gives a value between
            // PI/2 and PI. The third quadrant works out to atan(k) − PI.
            int wk_k = fix_div(y,x);
            if (y>0 && x>0){wk_r = _atan(wk_k);}
            else if(y>0 && x<0){wk_r = _atan(wk_k) + PI;}
            else if(y<0 && x<0){wk_r = -(_atan(-wk_k) + PI);}
            else {wk_r = -_atan(-wk_k);}
        }
        return wk_r;
    }
    
    //■敵とプレイヤーのとの方向を計算する関数
    //※最初にsearch_enemyを呼んでからじゃないと機能しない。
    public int search_deg4096(int x1,int y1,int x2,int y2) {
        int deg; //結果
        int tmp;
        int _tilt = 100;	//傾き
        int div_360deg = (search_fixpi * _tilt / 128 / KEY_DIR_4); //角度刻み
    	// The deltas are multiplied by 10 before atan2. Negative angles are then wrapped into the
    	// 0 to 2·search_fixpi range, so deg is never negative.
    	tmp = _atan2((y2-y1)*10, (x2-x1)*10);	//方向を求める
        if(tmp < 0){tmp = search_fixpi * 2 + tmp;}	//0～bai_PAI*2にするため
    	// Adding half a step before dividing rounds to the nearest step instead of truncating.
    	deg = ((tmp * _tilt) + (div_360deg/2))/div_360deg;	//丸め込んで方向を出す
    	if(deg >= 4096){deg = 4095;}	//0～4096°になったとき、4095°に戻したほうがいい事がわかった
        return deg;
    }  
    
	//=== 距離の取得
	public int get_distance(int x1, int y1, int x2, int y2) {
		int r=0;
        // Returns the truncated integer length of the offset between the two points, computed with
        // get_sqrt.
        r = get_sqrt((x1-x2)*(x1-x2) + (y1-y2)*(y1-y2));
    	return r;
    }
    
    // 平方根の計算
	public int get_sqrt(long r) {
		long r2;
        // This is an integer Newton iteration that stops as soon as the estimate no longer
        // decreases. Example r=10: r2=9, and the estimate goes 10 → 5 → 3 → 3, so it returns 3.
        // Inputs of 1 or less skip the loop and are returned unchanged.
        r2 = r - 1;
		if(r2 > 0){
            while (true)
			{
				{
				    long r1;
				    r1 = r;
				    r = (r2 / r1 + r1) / 2;
                
				    if(r1 <= r){ break; }
				}
			}
		}
        return (int)r;
    }
    //■エフェクト系変数初期化
	private void effect_work_init(){
    }
    
    //■カラーパレット変換
    private int col_par_cnv(int col,int par,int mode){
        // Mode 1 adds KEY_DIR_ANA_ALL to the percentage before scaling.
        if(mode == 1){
            par = par + KEY_DIR_ANA_ALL;
        }
        int i, c, k;
    	int ret=0;
        
        // Each of the three low bytes is scaled by par/100 and clamped to 0 to 255. For example
        // 0x80 becomes 64 at par 50, 192 at par 150, and 255 at par 250 (320 clamped). The top
        // byte of col is dropped.
        for(i=0; i<3; i++){
            c = (i>0) ? col >> (i*8) : col;
            c &= 0xFF;
            k=c*par/100;
        
            if(k>255){k=255;}
            else if(k<0){k=0;}
        
            ret |= ((i>0) ? k<<((i*8) & KEY_DIR_19) : k);
        }
        return ret;
    }
    
    //■カラーパレットの数値を取得する共通関数
    private int col_par_get(){
        int[] tbl = {
            100,87,75,62,50,50,62,75,87,100
        };
        // game_timer steps through the ten entries, so the brightness falls from 100% to 50% and
        // back over ten ticks.
        return tbl[game_timer % tbl.Length];
    }
    
    //文字に使う
    private int fnt_col_get(){
        int[] tbl = {
            0xffffff,0xe0e0e0,0xc0c0c0,0xa0a0a0,0x808080
           ,0x808080,0xa0a0a0,0xc0c0c0,0xe0e0e0,0xffffff
        };
        // The same ten-step cycle as col_par_get, given as grey RGB values for text.
        return tbl[game_timer % tbl.Length];
    }
    
    private void _setColor(int col) {
        setColor(col);
    }    


    //■数字画像描画
    private void java__drawImageNum(int idx,int x,int y){
        // The position is doubled before the offset is added, so the offset is not scaled. An
        // image slot holding -1 is skipped. The whole texture is drawn with a white tint.
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (shared_data.all_img[idx] != -1) {
            Color c = new Color(1f, 1f, 1f, 1f);
            drawImage(shared_data.all_img[idx], x, y, 0, 0, tex_getWidth(shared_data.all_img[idx]), tex_getHeight(shared_data.all_img[idx]), 1, 1, 0, 0, 0, c, c, c, c, 0, gameSystem.sprite_hanten_flg);
        }
    }

    //角丸の長方形
    private void fillRoundRect(int x, int y, int sx, int sy, int aw, int ah) {
    }
    
    //■ノーマルの四角※camは無視
    private void fillRect(int x1,int y1,int sx,int dankai_sz) {
        // Unlike _fillRect, this skips the screen expansion, the doubling and the offsets.
        __fillRect(x1, y1, sx, dankai_sz);
    }
    
    //■フリップ関係　コサイン結果を返す
    private int cos_get(int ang) {
        // Uses cos(a) = sin(90 − a), with one wrap into 0 to 359.
        ang = 90 - ang;
        if (ang < 0) {
            ang += 360;
        }
        return sin_get(ang);
    }
    
    //■フリップ関係　サイン波
    //※サイン度から結果をだす
    private int sin_get(int ang){
        int flg = 1;
        
        // Only one wrap is applied, so input must lie between -360 and 719. Angles above 180 are
        // folded back by 180 with the sign flipped, and the 90-degree table is read symmetrically.
        // For example, 270 gives -sin90_tbl[90] and 135 gives sin90_tbl[45].
        if      (ang <    0){ang += 360;}
        else if (ang >= 360){ang -= 360;}
        if(ang > 180){ang-=180;flg = -1;}
        
        if     (ang <= 90 ){flg *= sin90_tbl[ang               ];}
        else if(ang <= 180){flg *= sin90_tbl[180-ang           ];}
        
        return flg;
    }
    
    //■直線矩形
    private void drawRectLine(int x,int y,int w,int h,int lin) {
        // The line width is capped at half the width and half the height, with a minimum of 1. For
        // example, w=10, h=4, lin=5 becomes 2. The four bars then draw the top, left, bottom and
        // right edges.
        if(lin>w/2){lin=w/2;}
        if(lin>h/2){lin=h/2;}
        if(lin<= 0){lin= 1 ;}
        _fillRect(x   , y         , w, lin);
        _fillRect(x   , y         , lin, h);
        _fillRect(x   , y+h-lin   , w, lin);
        _fillRect(x+w-lin     , y , lin, h);
    }
    
    //■四角形描画メソッド
    private void _fillRect(int x, int y, int sx, int sy) {
        // A rectangle at the origin sized exactly 1136×640 is treated as full-screen. It is
        // stretched to the real screen size, shifted back by each non-zero screen offset, and only
        // then doubled and offset.
        if(x == 0 && y == 0 && sx == 1136 && sy == 640){
            if (screen_ofx != 0){
                x = -screen_ofx;
                sx = screen_width;
            }
            if (screen_ofy != 0){
                y = -screen_ofy;
                sy = screen_height;
            }
        }
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
            sx *= 2;
            sy *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        __fillRect(x, y, sx, sy);
    }
    
    
    //線描画
    private void _drawLine(int sx, int sy, int ex, int ey) {
        drawLine(sx, sy, ex, ey);
    }

    //■ファイル読み込み
    private int file_read(string fname, sbyte[] data, int sta_idx, int data_size) {
		int f_size;
        byte[] buf = sysFile.fread_buff(fname, out f_size);
		// A size of 0 is treated as a missing file.
		if(f_size == 0) return -1;   //■ファイルが見つからなかった

		// At most the file size is copied. Buffer.BlockCopy counts in bytes, which match sbyte
		// indices, so the return value is the number of bytes copied.
		if(data_size > f_size) data_size = f_size;
        System.Buffer.BlockCopy(buf, 0, data, sta_idx, data_size);
        buf = null;
        return data_size;
    }
    
    //センター描画
    private int _drawStringWidthCenter(string str, int x, int y) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        _drawStringCenter(str, x, y);
        // Always returns 0.
        return 0;
    }

    //■文字描画
    private void _drawStringWidth(string str, int x, int y) {
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        drawString(str, x, y);
    }
    
    //■絵の描画(描画先：通信バッファ)
    private void drawAtPointMapBuff_Write(int tex_idx,int x,int y,int wx,int wy,int szx,int szy,int mode){
        // The destination position and the source rectangle are doubled by separate flags. The
        // shared offsets, including offwidth and offheight, are added only when mode is non-zero.
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        if (draw_cut_bai_flg != 0) {
            wx *= 2;
            wy *= 2;
            szx *= 2;
            szy *= 2;
        }
        
        if(mode != 0){
            x += shared_data.sys_2d_ofs_x + shared_data.offwidth;
            y += shared_data.sys_2d_ofs_y + shared_data.offheight;
        }
        if (tex_idx != -1) {
            Color c = new Color(1f, 1f, 1f, 1f);
            drawImage(tex_idx, x, y, wx, wy, szx, szy, 1, 1, 0, 0, 0, c, c, c, c, 0, 0);
        }
    }

    //■拡大率付き、絵の描画(描画先：通信バッファ)
    private void drawAtPointMapBuff_WriteScale(int tex_idx,int x,int y,int wx,int wy,int szx,int szy,int dsx,int dsy,int mode){
        if (draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        if (draw_cut_bai_flg != 0) {
            wx *= 2;
            wy *= 2;
            szx *= 2;
            szy *= 2;
        }
        
        if(mode != 0){
            x += shared_data.sys_2d_ofs_x + shared_data.offwidth;
            y += shared_data.sys_2d_ofs_y + shared_data.offheight;
        }
        if (tex_idx != -1) {
            float bai_w,bai_h;
            Color c;

            bai_w = bai_h = 1;
            // The scale is the destination size divided by the source size after any source
            // doubling. For example, szx=32 and dsx=64 give 2.0, but with draw_cut_bai_flg set szx
            // becomes 64 and the scale becomes 1.0.
            if (szx != dsx || szy != dsy) {
                bai_w = (float)dsx / (float)szx;
                bai_h = (float)dsy / (float)szy;
            }
            c = new Color(1f, 1f, 1f, 1f);
            drawImage(tex_idx, x, y, wx, wy, szx, szy, bai_w, bai_h, 0, 0, 0, c, c, c, c, 0, 0);
        }
    }

    //角丸の長方形（マップバッファ渡し）
    private void drawRoundRect(int x, int y, int sx, int sy, int aw, int ah){
        // The arguments are reordered for drawRoundRectPoly and use the current shared color.
        drawRoundRectPoly(sx, sy, aw, ah, x, y, 0, shared_data.now_col, 1);
    }

    //■ポリゴン描画(四角用)
    private void fillRectPolyAng(int x, int y, int z, int wh, int ht, int color, int flg, int ang){
        // Only the low 24 bits of color are kept. flg 1 sets the alpha byte to 0x80. flg 2 sets it
        // to 0xFF and turns on alpha_mode only for this draw. Any other flg draws nothing.
        if(flg == 1){
            fillRectRGB(x, y, wh, ht, (color & 0xFF & 0xFF) | (((color >> 8 & 0xFF) & 0xFF) << 8) | (((color >> 16 & 0xFF) & 0xFF) << 16) | unchecked((int)0x80000000), 0, 1);
        }else if(flg == 2){
            shared_data.alpha_mode = 1;
            fillRectRGB(x, y, wh, ht, (color & 0xFF & 0xFF) | (((color >> 8 & 0xFF) & 0xFF) << 8) | (((color >> 16 & 0xFF) & 0xFF) << 16) | unchecked((int)0xFF000000), 0, 1);
            shared_data.alpha_mode = 0;
        }
    }

    //■線用その他ポリゴン描画
    private void drawPoly_col(
        int x,
        int y,
        int szx,
        int szy,
        int deg,
        int[] col,
        int col_cnt,
        int blend_mode)
    {
        // Only col[0] is used. The blend modes work as in fillRectPolyAng: 1 gives alpha 0x80, 2
        // gives opaque with alpha_mode on for the draw, and other values draw nothing.
        if (blend_mode == 1) {
            fillRectRGB(x, y, szx, szy, (col[0] & 0xFF & 0xFF) | (((col[0] >> 8 & 0xFF) & 0xFF) << 8) | (((col[0] >> 16 & 0xFF) & 0xFF) << 16) | unchecked((int)0x80000000), 0, 1);
        }
        else if (blend_mode == 2) {
            shared_data.alpha_mode = 1;
            fillRectRGB(x, y, szx, szy, (col[0] & 0xFF & 0xFF) | (((col[0] >> 8 & 0xFF) & 0xFF) << 8) | (((col[0] >> 16 & 0xFF) & 0xFF) << 16) | unchecked((int)0xFF000000), 0, 1);
            shared_data.alpha_mode = 0;
        }
    }
}
