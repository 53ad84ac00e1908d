using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using EasyJSONU;
using LitJson;
#if UNITY_5
using UnityEngine.SceneManagement;
#endif

public partial class gameSystem
{
    static gameSystem()
    {
        BFIXED = _KEY_DIR_0;
        SYS_TOUCH_MAX = 150;
        APL_SIZE_PAR = 1;
        max_chr_set_cnt = 0;
        sprite_hanten_flg = 0;
        now_download_name = "";
        debug_rate = 0;
        debug_frame = 0;
        debug_old_time = 0f;
        WORKING_BUFFER_SIZE = 65536;

        // download state
        version_info_get_flg = 0;
        csv_version_info_get_flg = 0;
        file_update_flg = 0;
        file_update_cnt = 0;
        file_update_finish_cnt = 0;
        file_kakin_list_get_flg = 0;
        csv_update_go = 0;
        download_chk_mode = 0;
        download_chk_mode_cnt = 0;
        first_check_flg = 0;
        s_iReqForceL2D = 0;
        file_csv_update_flg = 0;
        download_file = null;
        download_error_flg = 0;
        download_action_end_cnt = 0;
        download_action_err_cnt = 0;
        download_action_req_cnt = 0;
        download_file_ver = null;
        download_file_ver_now = null;
        download_file_csv_ver = null;
        download_file_csv_ver_now = null;
        deb_ver_str = "";

        // bundle image requests
        bundle_img_req_name = new string[10];
        bundle_img_req_file_name = new string[10];
        bundle_img_req_no = new int[10];
        bundle_img_req_flg = new int[10];
        bundle_img_req_retry = new int[10];
        bundle_img_req_cnt = 0;
        dynamic_recalc_flg = 0;

        // fonts
        first_font_init = 0;
        font_name_tbl = new string[] { "FOT-SkipStd-D1" };
        sys_draw_image_alpha_flg = 0;
        old_font_width = -1;
        old_font_height = -1;

        deb_kakin_req_tbl = new string[][]
        {
            new string[] { "torrenia_pmd_dev_pointpack_a", "スタンダード", "1", "120" },
            new string[] { "torrenia_pmd_dev_pointpack_b", "ちょっぴりお得セット6", "6", "600" },
            new string[] { "torrenia_pmd_dev_pointpack_c", "少しお得セット12", "12", "1080" },
            new string[] { "torrenia_pmd_dev_pointpack_d", "お得セット30", "30", "2400" },
            new string[] { "torrenia_pmd_dev_pointpack_e", "かなりお得セット60", "60", "4560" }
        };

        // touch buffers
        tuch_buff_idx = 0;
        tuch_buff_idx_old = 0;
        tuch_buff_stack_cnt = 0;
        tuch_buff_idx_st = 0;
        touch_buff_cnt = new int[KEY_DIR_ALL];
        touch_buff_idx_buff = new int[KEY_DIR_ALL];
        touch_buff_tx = new int[200];
        touch_buff_ty = new int[200];
        touch_buff = new Touch[200];
        touch_on1 = new bool[200];
        touch_on2 = new bool[200];
        touch_off1 = new bool[200];
        touch_off2 = new bool[200];
        touch_hold1 = new bool[200];
        touch_hold2 = new bool[200];
        touch_buff_x = new int[200];
        touch_buff_y = new int[200];
        LastTouchDate = DateTime.Now;
        now_downloading = 0;

        // keys
        ama_key = new string[] { "_ButtonUp", "_ButtonDown", "_ButtonRight", "_ButtonLeft", "AButton", "BButton", "XButton", "YButton", "RBButton", "LBButton", "LTButton", "RTButton", "HomeButton" };
        nor_ama_key = new string[] { "", "", "", "", "A", "B", "X", "Y", "R", "L", "P", "S", "H" };
        iphone_key_tbl = new int[] { -1, -1, 0, 1, 3, 2, 4, 5, 6, 7, 8, 9 };
        first_ms_chk = 0;
        sys_key_clr_time = 0;
        l2r2_flg = 0L;
        key_idx_flg_tbl = new long[]
        {
            1L, 65L, 129L, 8L, 72L, 136L, 64L, 128L, _KEY_DIR_SOFT1, 512L, _KEY_DIR_SELECT, _KEY_DIR_CANCEL,
            _KEY_DIR_0, _KEY_DIR_1, _KEY_DIR_2, _KEY_DIR_3, _KEY_DIR_4, _KEY_DIR_5, _KEY_DIR_6, _KEY_DIR_7, _KEY_DIR_8, _KEY_DIR_9,
            4194304L, 8388608L, 16777216L, 33554432L,
            _KEY_DIR_14, _KEY_DIR_15, _KEY_DIR_16, _KEY_DIR_17, _KEY_DIR_18, _KEY_DIR_19, _KEY_DIR_20, _KEY_DIR_21, _KEY_DIR_22, _KEY_DIR_23,
            _KEY_DIR_24, _KEY_DIR_25, _KEY_DIR_26, _KEY_DIR_27, _KEY_DIR_28, _KEY_DIR_29, 4398046511104L, _KEY_DIR_31,
            _KEY_DIR_SC_UP, _KEY_DIR_SC_DN, _KEY_DIR_MENU, _KEY_DIR_ASTER, _KEY_DIR_SHARP, _KEY_DIR_MOVE,
            _KEY_DIR_ANA_ALL, _KEY_DIR_ANA_ALL2, _KEY_DIR_ANA_ALL3, _KEY_DIR_ANA_ALL4, _KEY_SENSOR_INIT,
            0L, 0L, 0L, 0L
        };
        tuto_key_area_x = -1;
        tuto_key_area_y = -1;
        tuto_key_area_time = 0;
        J_DIR_4DIR = 566;
        J_DIR_8DIR = 458;
        E_DIR_4DIR = 607;
        E_DIR_8DIR = 417;
        TOUCH_CTRL_MAX = 3;
        touch_posi_work = new long[TOUCH_CTRL_MAX, 5];
        japan = true;
        old_key = 0L;
        gameWork = new GameWork();
        _katamuki_key_work = new KATAMUKI_KEY();
        _sys_katamuki = new KATAMUKI();
        _sys_now_katamuki = new KATAMUKI();
        sys_touch_on_buff = new int[2, SYS_TOUCH_MAX, 3];
        sys_touch_off_buff = new int[2, SYS_TOUCH_MAX, 3];
        sys_touch_on_cnt = new int[2];
        sys_touch_off_cnt = new int[2];
        key_reset_buff = new int[SYS_TOUCH_MAX];
        sys_on_key_buff = new long[2];
        sys_off_key_buff = new long[2];
        last_sys_key_buff = new long[2];
        up_sys_key_buff = new long[2];
        sys_button_key = new long[KEY_ALL_WORK_IDX, 10];
        sys_req_release_req = new long[KEY_ALL_WORK_IDX];
        sys_key_ana = new int[KEY_ALL_WORK_IDX, 2];
        sys_button_set_idx = new int[KEY_ALL_WORK_IDX];
        sys_button_set_move = new int[KEY_ALL_WORK_IDX, 3, 2];
        sys_buton_old_posi = new int[KEY_ALL_WORK_IDX, 3];
        sys_key_proc = new int[KEY_ALL_WORK_IDX];
        sys_key_draw_proc = new int[KEY_ALL_WORK_IDX];
        old_ev_time = 0L;
        key_newx = new int[3];
        key_newy = new int[3];
        key_newx_old = new int[3];
        key_newy_old = new int[3];
        key_newidx = new int[3];
        key_flgp = new int[3];
        sys_key_old_cnt = 0L;
        sys_key_old_cnt_w = 0L;
        sys_key_tap_efe_flg = false;
        key_up_down_flg = 0;

        // text tables
        num_keta_tbl = new int[] { 0, 10, 100, 1000, 10000, 100000, 1000000, 10000000 };
        mini_map_str = new string[] { "" };
        cgi_tbl = new string[] { "" };
        rendou_tbl_L = new short[] { 0, -1 };
        rendou_tbl_R = new short[] { 5, 6, 7, 8, 4, -1 };
        opt_dat_str = new string[][] { new string[] { "" } };
        sftKeyTbl = new string[]
        {
            "", "終了", "ﾒﾆｭｰ", "戻る", "やめる", "ﾏｯﾌﾟ", "ｵｰﾄ", "新着", "接続", "戻る",
            "決定", "1P飛", "限界使用", "単独使用", "入替", "整頓", "解除", "ｽｷｯﾌﾟ", "次へ", "未解決",
            "ｾｰﾌﾞ", "最強", "捨てる", "戦術", "削除", "全員", "ｶｰｴﾙﾛｳ", "全回復", "ｽｷﾙ", "一覧",
            "購入", "下へ", "売却", "一覧", "ｻﾌﾞ", "使用", "発動", "時支配", "初期値", "入会",
            "購入", "履歴"
        };
        ask_str = new string[] { "いいえ", "は\u3000い" };
        ask_str2 = new string[] { "は\u3000い", "いいえ" };
        esc_ask_str = new string[] { "離脱しない", "離脱する" };
        map_str = new string[] { "" };
        chr_name_tbl = new string[] { "" };
        item_nam_tbl = new string[] { "" };
        item_setumei_tbl = new string[] { "" };
        help_head = new string[] { "" };

        // sound
        DZ_BGM_VOLUME = new int[]
        {
            100, 140, 90, 150, 90, 90, 80, 80, 90, 100,
            90, 90, 90, 90, 150, 90, 90, 90, 150, 90,
            150, 100, 100, 90, 90, 90, 90, 100, 90, 90,
            90, 90, 90, 90, 90, 140, 140, 100, 140, KEY_ALL_WORK_IDX,
            100, KEY_ALL_WORK_IDX, 140, 140, 140, 140, 140, 140, 140, 140
        };
        never_sleep_flg = 0;
        never_sleep_flg_alway = 0;
        never_sleep_cnt = 0;
        never_sleep_flg_old = 0;
        sc_key_tbl = new long[]
        {
            _KEY_DIR_0, _KEY_DIR_1, _KEY_DIR_2, _KEY_DIR_3, _KEY_DIR_4, _KEY_DIR_5, _KEY_DIR_6, _KEY_DIR_7, _KEY_DIR_8, _KEY_DIR_9,
            4194304L, 8388608L, 16777216L, 33554432L,
            _KEY_DIR_14, _KEY_DIR_15, _KEY_DIR_16, _KEY_DIR_17, _KEY_DIR_18, _KEY_DIR_19, _KEY_DIR_20, _KEY_DIR_21, _KEY_DIR_22, _KEY_DIR_23,
            _KEY_DIR_24, _KEY_DIR_25, _KEY_DIR_26, _KEY_DIR_27, _KEY_DIR_28, _KEY_DIR_29, 4398046511104L, _KEY_DIR_31
        };

        // events
        eve_old_sw = 0;
        eve_old_sh = 0;
        call_event_no = 0;
        call_event_id = "m1-1";
        return_event_phase = 0;
        bup003_ptn = new short[] { 2, 2, 180, 327, 85, 303, 371, 2, 75, 68, 0, 0, 186, 2, 181, 273, 104, 249, 371, 74, 75, 68, 0, 0 };
        tap_cancel_timer = 0;
        next_init_tap_cancel = 1;

        // status effects
        EFE_ABI_TYPE_SETTING = new EffectAbilityTypeSetting[]
        {
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting(EffectAbilityType.HpPoison, 0, false, false, false, true, "HP継続ダメージ", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.HpRegene, 0, false, true, false, true, "HP継続回復", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MaMinus, 0, false, false, false, true, "MA-", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MaPlus, 0, false, true, false, true, "MA+", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MdMinus, 0, false, false, false, true, "MD-", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MdPlus, 0, false, true, false, true, "MD+", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.CritMinus, 0, false, false, false, true, "クリティカル率-", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.CritPlus, 0, false, true, false, true, "クリティカル率+", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.CritDmgMinus, 0, false, false, false, true, "クリティカルダメージ率-", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.CritDmgPlus, 0, false, true, false, true, "クリティカルダメージ率+", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DeCritMinus, 0, false, true, false, true, "被クリティカル率-", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DeCritPlus, 0, false, false, false, true, "被クリティカル率+", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DropCoinUp, 2, false, false, false, false, "獲得資金増加", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DropExpUp, 2, false, false, false, false, "獲得経験値増加", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DropRateUp, 2, false, false, false, false, "獲得アイテムドロップ率増加", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DropNumUp, 2, false, false, false, false, "獲得アイテムドロップ数増加", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DropRareUp, 2, false, false, false, false, "獲得アイテムレアリティアップ", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.TransTurnUp, 2, false, false, false, false, "超変身時の変身時間延長", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.NoBuff, 2, false, true, false, false, "状態変化防止", BuffFlg.NoBuff),
            new EffectAbilityTypeSetting(EffectAbilityType.Chinmoku, 1, false, false, false, false, "沈黙", BuffFlg.Chinmoku),
            new EffectAbilityTypeSetting(EffectAbilityType.Suimin, 1, false, false, false, false, "睡眠", BuffFlg.Suimin),
            new EffectAbilityTypeSetting(EffectAbilityType.Touketu, 1, false, false, false, false, "凍結", BuffFlg.Touketu),
            new EffectAbilityTypeSetting(EffectAbilityType.Konran, 1, false, false, false, false, "混乱", BuffFlg.Konran),
            new EffectAbilityTypeSetting(EffectAbilityType.NoHitDamage, 0, false, false, false, false, "与ダメージ0", BuffFlg.NoHitDamage),
            new EffectAbilityTypeSetting(EffectAbilityType.NoAttr, 0, true, false, false, false, "属性無視", BuffFlg.NoAttr),
            new EffectAbilityTypeSetting(EffectAbilityType.HealDamage, 1, true, false, false, false, "与ダメHP回復", BuffFlg.HealDamage),
            new EffectAbilityTypeSetting(EffectAbilityType.AddElement, 1, true, false, false, false, "エレメント追加", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DecElement, 1, true, false, false, false, "スティール", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.NoElement, 1, false, false, false, false, "ブレイク", BuffFlg.NoElement),
            new EffectAbilityTypeSetting(EffectAbilityType.DestElement, 1, false, false, false, false, "ディストラクション", BuffFlg.DestElement),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHeal, 1, true, false, false, false, "MP直接回復", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpDamage, 1, true, false, false, false, "MP直接ダメージ", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnAttackPlus, 0, false, true, false, true, "MP回復率+(通常攻撃)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnAttackMinus, 0, false, false, false, true, "MP回復率-(通常攻撃)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnEsPlus, 0, false, true, false, true, "MP回復率+(エレメントスペル)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnEsMinus, 0, false, false, false, true, "MP回復率-(エレメントスペル)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnVoidPlus, 0, false, true, false, true, "MP回復率+(ヴォイドスペル)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnVoidMinus, 0, false, false, false, true, "MP回復率-(ヴォイドスペル)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnWavePlus, 0, false, true, false, true, "MP回復率+(WAVE)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnWaveMinus, 0, false, false, false, true, "MP回復率-(WAVE)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnDamagePlus, 0, false, true, false, true, "MP回復率+(被ダメージ)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnDamageMinus, 0, false, false, false, true, "MP回復率-(被ダメージ)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnTurnPlus, 0, false, true, false, true, "MP回復率+(1ターン)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpHealOnTurnMinus, 0, false, false, false, true, "MP回復率-(1ターン)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.AddAttrDamage, 0, false, true, false, true, "属性威力アップ", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DeDmgRatePlus, 0, false, false, false, true, "被ダメージ+%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DeDmgRateMinus, 0, false, true, false, true, "被ダメージ-%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DmgRatePlus, 0, false, true, false, true, "与ダメージ+%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DmgRateMinus, 0, false, false, false, true, "与ダメージ-%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DeHealRatePlus, 0, false, true, false, true, "被回復量+%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DeHealRateMinus, 0, false, false, false, true, "被回復量-%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.HealRatePlus, 0, false, true, false, true, "与回復量+%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.HealRateMinus, 0, false, false, false, true, "与回復量-%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.Reflec, 0, false, true, false, false, "反射", BuffFlg.Reflec),
            new EffectAbilityTypeSetting(EffectAbilityType.IgnoreReflec, 0, true, false, false, false, "反射貫通", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.EffectCounter, 0, false, true, true, true, "付与カウンター", BuffFlg.EffectCounter),
            new EffectAbilityTypeSetting(EffectAbilityType.DeSpell, 1, true, false, false, false, "ディスペル", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.Clear, 1, true, false, false, false, "クリア", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.Absorption, 1, true, false, false, false, "吸収", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.StoneSkin, 1, false, true, false, false, "ストンスキン", BuffFlg.StoneSkin),
            new EffectAbilityTypeSetting(EffectAbilityType.NegativeHeal, 1, false, false, false, false, "回復不可/回復でダメージ", BuffFlg.NegativeHeal),
            new EffectAbilityTypeSetting(EffectAbilityType.FastCast, 0, false, true, false, true, "ファストキャスト", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.SlowCast, 0, false, false, false, true, "スロウキャスト", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.TargetLock, 1, false, false, false, false, "攻撃対象固定", BuffFlg.TargetLock),
            new EffectAbilityTypeSetting(EffectAbilityType.Mahi, 1, false, false, false, false, "麻痺", BuffFlg.Mahi),
            new EffectAbilityTypeSetting(EffectAbilityType.RebornEnemy, 1, true, false, false, false, "敵の復活", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.Konran2, 1, false, false, false, false, "新混乱", BuffFlg.Konran2),
            new EffectAbilityTypeSetting(EffectAbilityType.MaRateIfEffect, 0, false, true, false, false, "状態変化中MAに倍率", BuffFlg.MaRateIfEffect),
            new EffectAbilityTypeSetting(EffectAbilityType.MdRateIfEffect, 0, false, true, false, false, "状態変化中MDに倍率", BuffFlg.MdRateIfEffect),
            new EffectAbilityTypeSetting(EffectAbilityType.NegativeDamage, 1, false, true, false, false, "ダメージで回復", BuffFlg.NegativeDamage),
            new EffectAbilityTypeSetting(EffectAbilityType.ElementBonus, 1, false, true, false, false, "エレメントボーナス", BuffFlg.ElementBonus),
            new EffectAbilityTypeSetting(EffectAbilityType.BoostDamage, 1, true, false, false, false, "ためる(攻撃)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.BoostHeal, 1, true, false, false, false, "ためる(回復)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.DamageByVale, 0, true, false, false, false, "所持数でダメージ", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.WeakenedAbility, 2, false, false, true, false, "衰弱時効果", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpCostPlus, 0, false, false, false, true, "消費MPアップ", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpCostMinus, 0, false, true, false, true, "消費MPダウン", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.NoBuff2, 0, false, true, false, false, "状態変化防止2", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.HpToDamage, 0, true, false, false, false, "HPをダメージに変換", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.Doom, 1, false, false, false, false, "死の宣告", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.Death, 1, true, false, false, false, "デス", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.Charm, 1, false, false, false, false, "魅了", BuffFlg.Charm),
            new EffectAbilityTypeSetting(EffectAbilityType.AttrChange, 1, false, false, false, false, "属性変更", BuffFlg.AttrChange),
            new EffectAbilityTypeSetting(EffectAbilityType.AttrResistPlus, 0, false, true, false, true, "属性耐性アップ", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.AttrResistMinus, 0, false, false, false, true, "属性耐性ダウン", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.Baria, 1, false, true, false, false, "被ダメージ0", BuffFlg.Baria),
            new EffectAbilityTypeSetting(EffectAbilityType.AttrChain, 1, false, false, false, false, "被属性チェイン", BuffFlg.AttrChain),
            new EffectAbilityTypeSetting(EffectAbilityType.BoostByDamage, 1, false, true, false, false, "被ダメでたまる", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.TransGaugeMaxDown, 2, false, true, false, false, "超変身ゲージ上限減少", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.NativePowerPlus, 0, false, true, false, true, "固有魔法の魔法威力+%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.NativePowerMinus, 0, false, false, false, true, "固有魔法の魔法威力-%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.FreePowerPlus, 0, false, true, false, true, "フリー魔法の魔法威力+%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.FreePowerMinus, 0, false, false, false, true, "フリー魔法の魔法威力-%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.EsPowerPlus, 0, false, true, false, true, "ESの魔法威力+%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.EsPowerMinus, 0, false, false, false, true, "ESの魔法威力-%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.VsPowerPlus, 0, false, true, false, true, "ブランクスペルの魔法威力+%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.VsPowerMinus, 0, false, false, false, true, "ブランクスペルの魔法威力-%", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpPoison, 0, false, false, false, true, "MP継続ダメージ(ダメージ)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpRegene, 0, false, true, false, true, "MP継続回復(回復)", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.HpMaxPlus, 0, false, true, false, true, "最大HP+", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.HpMaxMinus, 0, false, false, false, true, "最大HP-", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpMaxPlus, 0, false, true, false, true, "最大MP+", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.MpMaxMinus, 0, false, false, false, true, "最大MP-", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.TransMaPlus, 0, false, true, false, true, "超変身時MA+", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.TransMaMinus, 0, false, false, false, true, "超変身時MA-", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.TransMdPlus, 0, false, true, false, true, "超変身時MD+", BuffFlg.Nil),
            new EffectAbilityTypeSetting(EffectAbilityType.TransMdMinus, 0, false, false, false, true, "超変身時MD-", BuffFlg.Nil),
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting(),
            new EffectAbilityTypeSetting()
        };

        // parameter tables
        PARAM_ACTION = new Dictionary<int, ParamAction>();
        PARAM_ITEM = new Dictionary<int, ParamItem>();
        PARAM_MAGICGIRL = new Dictionary<int, ParamMagicGirl>();
        PARAM_ENEMY = new Dictionary<int, ParamEnemy>();
        PARAM_ENEMY_MODEL = new Dictionary<int, EnemyModel>();
        PARAM_ENEMY_SET = new Dictionary<int, EnemySet>();
        PARAM_AI_ACTION = new Dictionary<int, Dictionary<int, List<AIActionTbl>>>();
        PARAM_AI_CONDITION = new Dictionary<int, List<AIConditionTbl>>();

        Predicate<string> zeroIgnore = new Predicate<string>(ZeroIgnorePred);

        ParamEnemyNameConvDic = new Dictionary<string, ParamConvData>();
        for (int i = 1; i <= 10; i++)
        {
            ParamEnemyNameConvDic.Add("magic_id_" + i, new ParamConvData("magicArray[]", zeroIgnore, i == 1));
        }
        for (int i = 1; i <= 10; i++)
        {
            ParamEnemyNameConvDic.Add("magic_iconEff_" + i, new ParamConvData("magicIconEffArray[]", zeroIgnore, i == 1));
        }

        EnemyModelNameConvDic = new Dictionary<string, ParamConvData>();
        EnemyModelNameConvDic.Add("attackMotion_move", new ParamConvData("attackMotion.move", null, false));
        EnemyModelNameConvDic.Add("attackMotion_no", new ParamConvData("attackMotion.no", null, false));
        for (int i = 1; i <= 10; i++)
        {
            EnemyModelNameConvDic.Add("move_" + i, new ParamConvData("magicMotionArray[].move", null, i == 1));
            EnemyModelNameConvDic.Add("no_" + i, new ParamConvData("magicMotionArray[].no", null, false));
        }

        PARAM_REWARD = new Dictionary<int, ParamReward>();
        PARAM_RAID_REWARD_SET = new Dictionary<int, ParamRaidRewardSet>();
        PARAM_QUEST = new Dictionary<int, ParamQuest>();
        PARAM_STAGE = new Dictionary<int, ParamStage>();

        StageNameConvDic = new Dictionary<string, ParamConvData>();
        StageNameConvDic.Add("id", new ParamConvData("id", null, false));
        StageNameConvDic.Add("name", new ParamConvData("name", null, false));
        StageNameConvDic.Add("is_release", new ParamConvData("isRelease", null, false));

        PARAM_WORLD = new Dictionary<int, ParamWorld>();

        WorldNameConvDic = new Dictionary<string, ParamConvData>();
        WorldNameConvDic.Add("id", new ParamConvData("id", null, false));
        WorldNameConvDic.Add("name", new ParamConvData("name", null, false));
        WorldNameConvDic.Add("is_release", new ParamConvData("isRelease", null, false));
        WorldNameConvDic.Add("world_type", new ParamConvData("type", null, false));
        WorldNameConvDic.Add("start_time", new ParamConvData("startDate", null, false));
        WorldNameConvDic.Add("end_time", new ParamConvData("endDate", null, false));
        WorldNameConvDic.Add("thumb_no", new ParamConvData("thumbNo", null, false));
        for (int i = 1; i <= 20; i++)
        {
            WorldNameConvDic.Add("stage_id_" + i, new ParamConvData("stageArray[]", zeroIgnore, i == 1));
        }

        PARAM_SHOP = new Dictionary<int, ParamShop>();
        PARAM_SPHERE_EFFECT = new Dictionary<int, ParamSphereEff>();
        PARAM_MEMORYS_RECORD = new Dictionary<int, ParamMemorysRecord>();
        PARAM_BUP_GIRL = new Dictionary<int, ParamBupGirl>();
        PARAM_GACYA = new Dictionary<int, ParamGacya>();
        PARAM_TIPS = new Dictionary<int, ParamTips>();
        PARAM_L2D = new Dictionary<int, ParamL2D>();
        _mdSpriteDef = null;

        // screen
        DZ_MIRROR_W = 720;
        DZ_MIRROR_H = 434;
        MIRROR_NUM_MAX = KEY_DIR_4;
        tap_fade = 0;
        tap_fade_num = 0;
        DZ_TO9_OFS = 1136;
        global_tap_anime_non = 0;
        system_AssetBundle = new ArrayList();
        DZ_JUST_CHECK_TIME = 300;
        DZ_LAST_CHECK_TIME = KEY_DIR_18;
        mdTimeUpdate_free = 0;
        logo_put_cnt = 0;
        logo_timer = DateTime.Now;
        tittle_on = 0;
        draw_download_flg = 0;
        last_draw_download_flg = 0;
        button_fade_tbl = new int[]
        {
            100, 95, 90, 85, 80, 75, 70, 65, 60, KEY_DIR_ALL, KEY_DIR_ANA_ALL, KEY_DIR_SC_DN, KEY_DIR_28,
            KEY_DIR_SC_DN, KEY_DIR_ANA_ALL, KEY_DIR_ALL, 60, 65, 70, 75, 80, 85, 90, 95, -1
        };
        button_fade_idx = 0;

        // tips
        TipsList = null;
        TipsIndex = 0;
        OldTipsList = new List<int>();
        TipsCount = -1f;
        TipsFontCount = 0f;
        md_menu_draw_download = 0;
        deb_old_type = -1;
        md_menu_downlaod_flg = 0;
        NoticeBegin_flg = 0;
        ms_bFirstIn = false;
        ms_iCircleCount = 0;
        ms_LastLogInDate = DateTime.Now;
        DZ_BTM_MENU_OFS = 210;
        DZ_BTM_MENU_WIDTH = 119;

        // online
        online_change_main = 0;
        online_change_main_old = 0;
        online_change_main_req = 0;
        online_join_player_cnt = 0;
        online_join_player_hp = new int[4];
        online_change_child = new int[4];
        online_change_child_time = new DateTime[4];
        battle_online_wait_cnt = 0;
        main_waveout_init_cnt = 0;
        game_sys_continue_wait = 0L;
        draw_continue_wait = 0;
        battle_multi_end_wait = 0;
        scr_cb = null;
        scr_cb_para = 0;
        event_tex_no_tbl = new int[KEY_DIR_ANA_ALL2];

        // gacha
        gacha_camera_init = 0;
        gs_iPublishNo = 0;
        EventGacyaListMax = 4;
        col_gacya_list = -1122902;
        font_col_gacya_list = -1;
        font_size_gacya_list = KEY_DIR_14;
        ds_type_gacya_list = 0;
        pos_gacya_result_header = new Pos2Int(0, KEY_DIR_20);
        pos_gacya_win_scroll_bar_gap = new Pos2Int(-64, 0);
        rect_gacya_win_base = new RectInt(102, 190, 934, 400);
        rect_gacya_win_scroll_ofs = new RectInt(KEY_DIR_4, KEY_DIR_4, -32, -32);
        rect_gacya_list = new RectInt(KEY_DIR_28, KEY_DIR_8, 824, 118);
        pos_gacya_list_ofs = new Pos2Int(0, 4);
        pos_gacya_list_icon = new Pos2Int(0, 0);
        pos_gacya_list_name = new Pos2Int(KEY_ALL_WORK_IDX, KEY_DIR_16);
        pos_gacya_list_name_zoku = new Pos2Int(KEY_ALL_WORK_IDX, 68);
        pos_gacya_list_name_mag = new Pos2Int(432, KEY_DIR_16);
        pos_gacya_list_name_mag_sp = new Pos2Int(432, 68);
        pos_gacya_list_icon_mag = new Pos2Int(392, KEY_DIR_12);
        pos_gacya_list_icon_mag_sp = new Pos2Int(392, USER_KEY_BUTTON_MAX);
        rect_gacya_list_btn_lock = new RectInt(728, 8, 128, 74);
        pos_gacya_list_icon_new = new Pos2Int(SYS_KEY_BUTTON_OFF, USER_KEY_BUTTON_MAX);
        pos_gacya_list_setumei_mag = new Pos2Int(408, KEY_DIR_16);
        pos_gacya_list_header_mp = new Pos2Int(408, 68);

        event_chr_dat_tbl = new CHR_DAT_TBL[]
        {
            new CHR_DAT_TBL("錬金術師", 1),
            new CHR_DAT_TBL("3D背景", 2),
            new CHR_DAT_TBL("魔方陣", 3),
            new CHR_DAT_TBL("水面モデル", 4),
            new CHR_DAT_TBL("水の竜巻", 5),
            new CHR_DAT_TBL("後光", 6),
            new CHR_DAT_TBL("ランク", 7),
            new CHR_DAT_TBL("ランク＋NEW", 8),
            new CHR_DAT_TBL("ダイヤ", 9),
            new CHR_DAT_TBL("ダイヤ魔法", 11),
            new CHR_DAT_TBL("ダイヤ白", KEY_DIR_0),
            new CHR_DAT_TBL("ミラー", KEY_DIR_1),
            new CHR_DAT_TBL("ミラー白", 14),
            new CHR_DAT_TBL("EVE16", KEY_DIR_5),
            new CHR_DAT_TBL("EVE17", KEY_DIR_6),
            new CHR_DAT_TBL("EVE18", KEY_DIR_7),
            new CHR_DAT_TBL("EVE19", KEY_DIR_8),
            new CHR_DAT_TBL("EVE20", KEY_DIR_9),
            new CHR_DAT_TBL("EVE21", KEY_DIR_10),
            new CHR_DAT_TBL("EVE22", KEY_DIR_11),
            new CHR_DAT_TBL("EVE23", KEY_DIR_12),
            new CHR_DAT_TBL("EVE24", KEY_DIR_13),
            new CHR_DAT_TBL("EVE25", KEY_DIR_14),
            new CHR_DAT_TBL("EVE26", KEY_DIR_15),
            new CHR_DAT_TBL("EVE27", KEY_DIR_16),
            new CHR_DAT_TBL("EVE28", KEY_DIR_17),
            new CHR_DAT_TBL("EVE29", KEY_DIR_18),
            new CHR_DAT_TBL("EVE30", KEY_DIR_19),
            new CHR_DAT_TBL("EVE31", KEY_DIR_20),
            new CHR_DAT_TBL("EVE32", KEY_DIR_21),
            new CHR_DAT_TBL("EVE33", KEY_DIR_22),
            new CHR_DAT_TBL("EVE34", KEY_DIR_23),
            new CHR_DAT_TBL("EVE35", KEY_DIR_24),
            new CHR_DAT_TBL("EVE36", KEY_DIR_27),
            new CHR_DAT_TBL("EVE37", KEY_DIR_28),
            new CHR_DAT_TBL("EVE38", KEY_DIR_29),
            new CHR_DAT_TBL("EVE39", KEY_DIR_30),
            new CHR_DAT_TBL("EVE40", KEY_DIR_31),
            new CHR_DAT_TBL("EVE41", KEY_DIR_SC_UP),
            new CHR_DAT_TBL("EVE42", KEY_DIR_SC_DN)
        };
        chr_renkin_anim_tbl = new ANIM_TBL[]
        {
            new ANIM_TBL("wait00", 0, 1, 1f),
            new ANIM_TBL("wait01", 4, 1, 1f),
            new ANIM_TBL("wait02", 6, 1, 1f),
            new ANIM_TBL("wait03", 8, 1, 1f),
            new ANIM_TBL("wait04", 10, 1, 1f),
            new ANIM_TBL("wait05", 11, 1, 1f),
            new ANIM_TBL("wait06", KEY_DIR_0, 1, 1f),
            new ANIM_TBL("act00", 3, 0, 1f),
            new ANIM_TBL("act01", 5, 0, 1f),
            new ANIM_TBL("act02", 7, 0, 1f),
            new ANIM_TBL("act03", 9, 0, 1f),
            new ANIM_TBL("act04", 1, 0, 1f),
            new ANIM_TBL("wait07", 2, 1, 1f),
            new ANIM_TBL("act05", 3, 0, 1f)
        };
        event_lank_text_tbl = new string[] { "M", "S", "A", "B", "C", "D" };
        EventChrRotAddY = 180f;
    }
}
