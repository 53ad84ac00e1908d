/*
 * Drives timed battle moves, rotations and scale changes for characters and the camera, and also
 * picks animations and the default camera, answers small area and digit queries, and loads the
 * static parameter tables from CSV. Each set method writes a request into the first free row of a
 * fixed table on GameLib, where column 0 equal to -1 means free. Each call of the matching chk
 * method counts that row's wait down, then advances it one step and frees the row once its step
 * counter reaches the duration. Both the set methods and the chk methods set chr_move_flg to true
 * whenever a row is occupied. LoadParameterCsv clears each static dictionary and refills it
 * through ParameterLoad, whose data source depends on MdDebug.IsCsvEdit().
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Xml.Serialization;
using LitJson;

/////////////////////////////////////////////////////////
// ゲームシステム初期化
/////////////////////////////////////////////////////////
public partial class gameSystem
{
    /*
    //	キャラ移動・回転制御
    ---------------------------------------------
    @brief	キャラのトランスフォーム再生チェック・セット再生
    */
    private void btl_chr_trans_req_chk(GameLib app)
    {
        // Each row of btl_chr_trans_req is one request. Column 0 is the target index (-1 for
        // free), 1 the duration in steps, 2 the wait steps left, 3 the current step, 4 the target
        // field of view times 100, and 5 the per-step field-of-view change times 100.
        // btl_chr_trans_reqf holds the end position in column 0 and the start position in column
        // 1.
        int		cnt, a, b;
        int		oid = 0;
        float	wok_z, time;
        Vector3 work_v = new Vector3(0, 0, 0);

        for(cnt=0; cnt<KEY_DIR_18; cnt++){
            // Only occupied rows are processed, and each call either uses up one wait step or
            // advances the move by one step.
            if(app.btl_chr_trans_req[cnt, 0] != -1){
                app.chr_move_flg = true;

                if(app.btl_chr_trans_req[cnt, 2] == 0){

                    b = app.btl_chr_trans_req[cnt, 0];
                    // The index KEY_DIR_10 marks a camera request: it starts from kp_cam, writes
                    // _cam instead of an object transform, and also drives field_of_view.
                    if(b == KEY_DIR_10){
                        if(app.btl_chr_trans_req[cnt, 3] == 0){
                            app.btl_chr_trans_reqf[cnt, 1] = app.kp_cam;
                            // On step 0 the per-step FOV change is worked out in hundredths with
                            // integer division. For example, going from 60 to 40 over 4 steps
                            // gives (4000 - 6000) / 4 = -500, which is -0.05 per step. The
                            // remainder of an uneven split is dropped and made up by the final
                            // assignment.
                            app.btl_chr_trans_req[cnt, 5] = (Int16)((app.btl_chr_trans_req[cnt, 4] - field_of_view * 100) / app.btl_chr_trans_req[cnt, 1]);
                        }
                    }else{
                        // Player indices below btl_ply_max are looked up through scr_hensu to find
                        // the object slot, and other indices map to slots from 8 upward. For
                        // example, with btl_ply_max 3, index 4 gives slot 9.
                        if(b < app.btl_ply_max){
                            oid = 0 + app.scr_hensu[269 + b];
                        }else{
                            oid = 8 + b - app.btl_ply_max;
                        }
                        // The start position is captured once, on step 0, from wherever the object
                        // is when the wait ends, not when the request was set.
                        if(app.btl_chr_trans_req[cnt, 3] == 0 && GSYS.cobj_data_obj[oid] != null){
                            app.btl_chr_trans_reqf[cnt, 1] = GSYS.cobj_data_obj[oid].transform.position;
                        }
                    }

                    // This is an easing factor: for each finished step a it adds 1.5/T - a/T², so
                    // the increments shrink. With T = 4 the factor is 0, 0.375, 0.6875 and 0.9375
                    // on steps 0 to 3, and step 4 lands exactly on the target.
                    time = 1f / app.btl_chr_trans_req[cnt, 1];
                    wok_z = 0;
                    for(a=0; a<app.btl_chr_trans_req[cnt, 3]; a++){
                        wok_z += time * 1.5f - time * a / app.btl_chr_trans_req[cnt, 1];
                    }

                    // Vector3.Lerp clamps the factor to 1, so a sum that overshoots cannot move
                    // past the target.
                    work_v = Vector3.Lerp(app.btl_chr_trans_reqf[cnt, 1], app.btl_chr_trans_reqf[cnt, 0], wok_z);

                    // The FOV change is added on every active step, including step 0 and the last
                    // one, before the completion branch overwrites it with the exact target.
                    if(b == KEY_DIR_10){
                        if(app.btl_chr_trans_req[cnt, 5] != 0){
                            wok_z = app.btl_chr_trans_req[cnt, 5] / 100f;
                            field_of_view += wok_z;
                        }
                    }

                    // When the step counter reaches the duration, the exact end value replaces the
                    // interpolated one. The row is then freed by writing -1 to columns 0 to 3, so
                    // a set method can reuse it.
                    if(app.btl_chr_trans_req[cnt, 3] >= app.btl_chr_trans_req[cnt, 1]){
                        work_v = app.btl_chr_trans_reqf[cnt, 0];
                        if(b == KEY_DIR_10){
                            field_of_view = app.btl_chr_trans_req[cnt, 4] / 100f;
                        }
                        app.btl_chr_trans_req[cnt, 0] = -1;
                        app.btl_chr_trans_req[cnt, 1] = -1;
                        app.btl_chr_trans_req[cnt, 2] = -1;
                        app.btl_chr_trans_req[cnt, 3] = -1;
                        app.btl_chr_trans_reqf[cnt, 0].x = 0;
                        app.btl_chr_trans_reqf[cnt, 0].y = 0;
                        app.btl_chr_trans_reqf[cnt, 0].z = 0;
                        app.btl_chr_trans_reqf[cnt, 1].x = 0;
                        app.btl_chr_trans_reqf[cnt, 1].y = 0;
                        app.btl_chr_trans_reqf[cnt, 1].z = 0;
                    }else{
                        app.btl_chr_trans_req[cnt, 3]++;
                    }

                    // The result goes to _cam or to the object's transform. An empty object slot
                    // skips the write, but the request still advances and completes.
                    if(b == KEY_DIR_10){
                        _cam = work_v;
                    }else if(GSYS.cobj_data_obj[oid] != null){
                        GSYS.cobj_data_obj[oid].transform.position = work_v;
                    }
                }else{
                    // This is the wait countdown: a wait of 2 takes two calls to reach 0, and the
                    // move starts on the third call.
                    app.btl_chr_trans_req[cnt, 2]--;
                }
            }
        }
    }
    /*
    //	キャラ移動・回転制御
    ---------------------------------------------
    @brief	回転再生リクエストセット
    */
    private void btl_chr_rotate_req_set(GameLib app, int idx, Vector3 vec, int time, int wait){
        // Takes the first free row and stores the index, duration, wait and step 0. The end
        // rotation is built from Euler angles in degrees, and the start is filled in by
        // btl_chr_rotate_req_chk on step 0. If all KEY_DIR_18 rows are busy, the request is
        // dropped.
        int		cnt;

        for(cnt=0; cnt<KEY_DIR_18; cnt++){
            if(app.btl_chr_rotate_req[cnt, 0] == -1){
                // The narrowing casts keep only the low 16 bits, so the index, duration and wait
                // must stay within the Int16 range.
                app.btl_chr_rotate_req[cnt, 0] = (Int16)idx;
                app.btl_chr_rotate_req[cnt, 1] = (Int16)time;
                app.btl_chr_rotate_req[cnt, 2] = (Int16)wait;
                app.btl_chr_rotate_req[cnt, 3] = 0;
                app.btl_chr_rotate_reqf[cnt, 0] = Quaternion.Euler(vec);
                app.btl_chr_rotate_reqf[cnt, 1] = Quaternion.identity;
                app.chr_move_flg = true;
                break;
            }
        }
    }
    /*
    //	戦闘カメラ
    ---------------------------------------------
    @brief	戦闘カメラ
    */
    private int btl_default_cam_type_get(GameLib app, int mode){
        // Picks the default camera type by priority. A boss camera comes first. For enemies that
        // are not big, it is 0, or KEY_DIR_15 when back_cnt is 0 or below. Big enemies get the
        // floating camera KEY_DIR_26 when cam_fuyuu_flg is set, and KEY_DIR_0 otherwise.
        int		val;
        
        if(app.boss_cam_flg){
            val = KEY_DIR_14;
        }else if(!app.big_emy_flg){
            val = 0;
            if(app.back_cnt <= 0){
                val = KEY_DIR_15;
            }
        }else if(app.cam_fuyuu_flg){
            val = KEY_DIR_26;
        }else{
            val = KEY_DIR_0;
        }
        // The default pose is reloaded from btl_cam_dat row val only when the type changes and
        // mode is nonzero; columns 0-2 are the position and 3-5 the Euler angles. Because
        // now_def_cam_type is stored even when mode is 0, a later nonzero call for the same type
        // will not reload the pose.
        if(app.now_def_cam_type != val && mode != 0){
            def_cam_pos = new Vector3(btl_cam_dat[val, 0], btl_cam_dat[val, 1], btl_cam_dat[val, 2]);
            def_cam_rot = Quaternion.Euler(new Vector3(btl_cam_dat[val, 3], btl_cam_dat[val, 4], btl_cam_dat[val, 5]));
        }
        app.now_def_cam_type = val;
        
        return val;
    }
    /*
    //	オブジェクトのアニメーション制御
    ---------------------------------------------
    @brief	オブジェクトのアニメーション制御・直接制御
    */
    private void btl_obj_animation_req(int obj_idx, string ani_name, float fade_time, int mode){
        // Nothing happens, not even recording the name, when the object slot is empty. Mode 1 and
        // any unlisted mode fall through to CrossFade, and fade_time matters only for Blend and
        // CrossFade.
        if(GSYS.cobj_data_obj[obj_idx] != null){
            if(mode == 0){
                //	再生
                GSYS.cobj_data_obj[obj_idx].animation.Play(ani_name);
            }else if(mode == 2){
                //	予約再生
                GSYS.cobj_data_obj[obj_idx].animation.PlayQueued(ani_name, QueueMode.CompleteOthers);
            }else if(mode == 3){
                //	ブレンド再生
                GSYS.cobj_data_obj[obj_idx].animation.Blend(ani_name, 1.0f, fade_time);
            }else if(mode == 4){
                //	リワインドモード
                GSYS.cobj_data_obj[obj_idx].animation.Rewind(ani_name);
            }else{
                //	クロスフェードモード
                GSYS.cobj_data_obj[obj_idx].animation.CrossFade(ani_name, fade_time);
            }
            // The name is recorded for every mode, including Rewind, which does not itself start
            // the clip.
            GSYS.cobj_ply_motion_name[obj_idx] = ani_name;
        }
    }
    //	オブジェクトのアニメーション制御
    private void btl_obj_animation_req2(GameLib app, int obj_idx, string ani_name, float fade_time, int mode, int wait){
        // Stores the request in the first slot of btl_obj_ani_req whose obj_idx is -1; nothing is
        // played in this method. If all KEY_DIR_27 slots are taken, the request is dropped.
        int	cnt;

        for(cnt=0; cnt<KEY_DIR_27; cnt++){
            if(app.btl_obj_ani_req[cnt].obj_idx == -1){
                app.btl_obj_ani_req[cnt].obj_idx = obj_idx;
                app.btl_obj_ani_req[cnt].mode = mode;
                app.btl_obj_ani_req[cnt].wait = wait;
                app.btl_obj_ani_req[cnt].fade_time = fade_time;
                app.btl_obj_ani_req[cnt].ani_name = ani_name;
                break;
            }
        }
    }

    /*
    //	文字列操作
    ---------------------------------------------
    @brief	桁数取得
    */
    private int kazu_keta_get(GameLib app, int num){
        // Counts decimal digits by repeated division, so 1234 gives 4 and -50 gives 2. Zero is
        // answered up front with 1, because the loop would not run for it.
        int		ret = 0;
        if(num == 0){
            return 1;
        }
        // Negating int.MinValue leaves it negative, but truncating division still reaches 0, so it
        // counts 10 digits.
        if(num < 0){
            num *= -1;
        }
        while(num != 0){
            num /= 10;
            ret++;
        }
        return ret;
    }
    /*
    //	キャラ移動・回転制御
    ---------------------------------------------
    @brief	キャラの回転再生チェック
    */
    private void btl_chr_rotate_req_chk(GameLib app)
    {
        // Uses the same stepping, easing and wait countdown as btl_chr_trans_req_chk. Here
        // btl_chr_rotate_req uses columns 0-3 with the same meaning, and btl_chr_rotate_reqf holds
        // the end rotation in column 0 and the start in column 1.
        int		cnt, a, b;
        int		oid = 0;
        float	wok_z, time;
        Quaternion work_v = Quaternion.identity;

        for(cnt=0; cnt<KEY_DIR_18; cnt++){
            if(app.btl_chr_rotate_req[cnt, 0] != -1){
                app.chr_move_flg = true;

                if(app.btl_chr_rotate_req[cnt, 2] == 0){

                    b = app.btl_chr_rotate_req[cnt, 0];
                    if(b == KEY_DIR_10){
                        // Camera rotation requests start from kp_qua, and their result is written
                        // to _rot instead of an object.
                        if(app.btl_chr_rotate_req[cnt, 3] == 0){
                            app.btl_chr_rotate_reqf[cnt, 1] = app.kp_qua;
                        }
                    }else{
                        if(b < app.btl_ply_max){
                            oid = 0 + app.scr_hensu[269 + b];
                        }else{
                            oid = 8 + b - app.btl_ply_max;
                        }
                        if(app.btl_chr_rotate_req[cnt, 3] == 0 && GSYS.cobj_data_obj[oid] != null){
                            app.btl_chr_rotate_reqf[cnt, 1] = GSYS.cobj_data_obj[oid].transform.rotation;
                        }
                    }

                    // A duration of 0 leaves the factor at 0, and the very first active step
                    // already completes on the target.
                    time = 1f / app.btl_chr_rotate_req[cnt, 1];
                    wok_z = 0;
                    for(a=0; a<app.btl_chr_rotate_req[cnt, 3]; a++){
                        wok_z += time * 1.5f - time * a / app.btl_chr_rotate_req[cnt, 1];
                    }

                    // Quaternion.Lerp clamps the factor to 0..1, so the overshooting sum on the
                    // final step stays at the end rotation.
                    work_v = Quaternion.Lerp(app.btl_chr_rotate_reqf[cnt, 1], app.btl_chr_rotate_reqf[cnt, 0], wok_z);

                    // On completion the exact end rotation is used, and both quaternion slots go
                    // back to identity along with the freed row.
                    if(app.btl_chr_rotate_req[cnt, 3] >= app.btl_chr_rotate_req[cnt, 1]){
                        work_v = app.btl_chr_rotate_reqf[cnt, 0];
                        app.btl_chr_rotate_req[cnt, 0] = -1;
                        app.btl_chr_rotate_req[cnt, 1] = -1;
                        app.btl_chr_rotate_req[cnt, 2] = -1;
                        app.btl_chr_rotate_req[cnt, 3] = -1;
                        app.btl_chr_rotate_reqf[cnt, 0] = Quaternion.identity;
                        app.btl_chr_rotate_reqf[cnt, 1] = Quaternion.identity;
                    }else{
                        app.btl_chr_rotate_req[cnt, 3]++;
                    }

                    if(b == KEY_DIR_10){
                        _rot = work_v;
                    }else if(GSYS.cobj_data_obj[oid] != null){
                        GSYS.cobj_data_obj[oid].transform.rotation = work_v;
                    }
                }else{
                    app.btl_chr_rotate_req[cnt, 2]--;
                }
            }
        }
    }
    /*
    //	キャラ移動・回転制御
    ---------------------------------------------
    @brief	キャラのスケール再生リクエスト作成
    */
    private void btl_chr_scale_req_set(GameLib app, int idx, int scale, int time, int wait)
    {
        // Column 4 is the target scale in hundredths (150 means 1.5), and column 5 is the current
        // x scale from btl_chr_scale row idx, also in hundredths. The step size is therefore fixed
        // from the scale at set time, not at the end of the wait. Full tables drop the request.
        int cnt;

        for(cnt=0; cnt<KEY_DIR_18; cnt++){
            if(app.btl_chr_scale_req[cnt, 0] == -1){
                app.btl_chr_scale_req[cnt, 0] = (Int16)idx;
                app.btl_chr_scale_req[cnt, 1] = (Int16)time;
                app.btl_chr_scale_req[cnt, 2] = (Int16)wait;
                app.btl_chr_scale_req[cnt, 3] = 0;
                app.btl_chr_scale_req[cnt, 4] = (Int16)scale;
                app.btl_chr_scale_req[cnt, 5] = (Int16)(app.btl_chr_scale[idx, 0] * 100);
                app.chr_move_flg = true;
                break;
            }
        }
    }
    /*
    //	キャラ移動・回転制御
    ---------------------------------------------
    @brief	再生リクエストチェック
    */
    private void btl_chr_scale_req_chk(GameLib app)
    {
        // Unlike move and rotate, there is no camera branch. The base scale is read from
        // btl_chr_scale by request index b, while the object slot oid is found through scr_hensu
        // or from slot 8 as before.
        int		cnt, b;
        int		oid = 0;

        for(cnt=0; cnt<KEY_DIR_18; cnt++){
            if(app.btl_chr_scale_req[cnt, 0] != -1){
                app.chr_move_flg = true;

                if(app.btl_chr_scale_req[cnt, 2] == 0){
                    b = app.btl_chr_scale_req[cnt, 0];

                    if(b < app.btl_ply_max){
                        oid = 0 + app.scr_hensu[269 + b];
                    }else{
                        oid = 8 + b - app.btl_ply_max;
                    }

                    // This is the per-step change in scale units. For example, start 100, target
                    // 150 and time 5 give (150 - 100) / 5 / 100 = 0.1, so step 2 shows the base
                    // plus 0.2.
                    float wok_z = (float)(app.btl_chr_scale_req[cnt, 4] - app.btl_chr_scale_req[cnt, 5]) / (float)app.btl_chr_scale_req[cnt, 1] / 100;

                    // btl_chr_scale itself stays at the base until completion; during the steps
                    // the offset is only added in the M_postScale call.
                    float work_v = wok_z * app.btl_chr_scale_req[cnt, 3];

                    if(app.btl_chr_scale_req[cnt, 3] >= app.btl_chr_scale_req[cnt, 1]){
                        // At the end, the gap between the target and the stored x scale is added
                        // to all three axes, so y and z keep their offset from x. For example, x
                        // 1.0 and y 1.2 with target 150 become 1.5 and 1.7.
                        work_v = ((float)(app.btl_chr_scale_req[cnt, 4]) / 100) - app.btl_chr_scale[b, 0];
                        app.btl_chr_scale[b, 0] += work_v;
                        app.btl_chr_scale[b, 1] += work_v;
                        app.btl_chr_scale[b, 2] += work_v;
                        // work_v is zeroed so that the M_postScale call below applies the new
                        // stored scale and not stored scale plus offset.
                        work_v = 0;
                        app.btl_chr_scale_req[cnt, 0] = -1;
                        app.btl_chr_scale_req[cnt, 1] = -1;
                        app.btl_chr_scale_req[cnt, 2] = -1;
                        app.btl_chr_scale_req[cnt, 3] = -1;
                        app.btl_chr_scale_req[cnt, 4] = 0;
                        app.btl_chr_scale_req[cnt, 5] = 0;
                    }else{
                        app.btl_chr_scale_req[cnt, 3]++;
                    }
                    // The scale is pushed to the object on every active step, including step 0 and
                    // the completing step.
                    M_postScale(oid,
                                app.btl_chr_scale[b, 0] + work_v,
                                app.btl_chr_scale[b, 1] + work_v,
                                app.btl_chr_scale[b, 2] + work_v);
                    
                }else{
                    app.btl_chr_scale_req[cnt, 2]--;
                }
            }
        }
    }
    /*
    //	キャラ移動・回転制御
    ---------------------------------------------
    @brief	リクエストリセット
    */
    private void mov_rol_req_reset(GameLib app){
        // Frees every row of the translation table (all six columns) and the rotation table (four
        // columns), and zeroes their position and rotation pairs. The scale request table is not
        // touched here.
        int		cnt = 0, cnt2;
        
        for(; cnt<KEY_DIR_18; cnt++){
            cnt2 = 0;
            for(; cnt2<6; cnt2++){
                app.btl_chr_trans_req[cnt, cnt2] = -1;
            }
            cnt2 = 0;
            for(; cnt2<2; cnt2++){
                app.btl_chr_trans_reqf[cnt, cnt2].x = 0;
                app.btl_chr_trans_reqf[cnt, cnt2].y = 0;
                app.btl_chr_trans_reqf[cnt, cnt2].z = 0;
            }
        }
        cnt = 0;
        for(; cnt<KEY_DIR_18; cnt++){
            cnt2 = 0;
            for(; cnt2<4; cnt2++){
                app.btl_chr_rotate_req[cnt, cnt2] = -1;
            }
            cnt2 = 0;
            for(; cnt2<2; cnt2++){
                app.btl_chr_rotate_reqf[cnt, cnt2] = Quaternion.identity;
            }
        }
    }
    /*
    //	キャラ移動・回転制御
    ---------------------------------------------
    @brief	キャラのトランスフォーム再生リクエスト作成
    */
    private void btl_chr_trans_req_set(GameLib app, int idx, Vector3 vec, float fov, int time, int wait){
        // Takes the first free row and stores the index, duration, wait, target FOV in hundredths
        // (45.5 becomes 4550) and step 0. The start position is zeroed here and captured by
        // btl_chr_trans_req_chk on step 0. If every row is busy, the request is dropped.
        int		cnt;

        for(cnt=0; cnt<KEY_DIR_18; cnt++){
            if(app.btl_chr_trans_req[cnt, 0] == -1){
                app.btl_chr_trans_req[cnt, 0] = (Int16)idx;
                app.btl_chr_trans_req[cnt, 1] = (Int16)time;
                app.btl_chr_trans_req[cnt, 2] = (Int16)wait;
                app.btl_chr_trans_req[cnt, 4] = (Int16)(fov * 100);
                app.btl_chr_trans_req[cnt, 3] = 0;
                app.btl_chr_trans_reqf[cnt, 0] = vec;
                app.btl_chr_trans_reqf[cnt, 1].x = 0;
                app.btl_chr_trans_reqf[cnt, 1].y = 0;
                app.btl_chr_trans_reqf[cnt, 1].z = 0;
                app.chr_move_flg = true;
                break;
            }
        }
    }

    /*
    //	戦闘・このエリアにいるかどうかのチェック
    ---------------------------------------------
    @param	area	エリアの番号
    */
    private int	area_chr_chk(GameLib app, int area, int mode){
        // Areas 0-3 always give 1. Area 4 and above gives 1 only when area_emy_idx_tbl[area - 4]
        // is not -1, and 0 otherwise.
        int		ret = 0;
        
        if(area >= 4){
            if(app.area_emy_idx_tbl[area - 4] != -1){
                ret = 1;
            }
        }else{
            ret = 1;
        }
        
        return ret;
    }
    /*
    //	戦闘・エネミーインデックステーブルから指定エリアにいるエネミーのインデックスを返す。
    //　　　　もしくは権限のあるキャラクターの番号を返す
    ---------------------------------------------
    @param	area	エリアの番号
    */
    private int	area_emy_idx_get(GameLib app, int area){
        
        // Areas 4-9 return their enemy table entry, which may be -1. Areas below both 4 and
        // btl_ply_max return themselves. Anything else returns btl_ply_max, so with btl_ply_max 3
        // both area 3 and area 10 return 3.
        if(area >= 4 && area < 10){
            return app.area_emy_idx_tbl[area - 4];
        }else if(area < 4 && area < app.btl_ply_max){
            return area;
        }else{
            return app.btl_ply_max;
        }
    }

    //---------------------------------------------------

    public static Dictionary<int, ParamAction> GetActOrigin() { return PARAM_ACTION; }

    /// <summary>
    /// The result is exactly what PARAM_ITEM.IsAccess reports for aId.
    /// </summary>
    public static bool IsItemID(int aId) { if (PARAM_ITEM.IsAccess(aId)) return true; return false; }

    /// <summary>
    /// The static Get accessors return the live dictionaries themselves, so callers see their
    /// contents cleared and refilled by LoadParameterCsv.
    /// </summary>
    public static Dictionary<int, ParamMagicGirl> GetGirlOrigin() { return PARAM_MAGICGIRL; }
    /// <summary>
    /// Returns the girl's resource id when IsAccess accepts aGirlId, and aGirlId itself otherwise.
    /// </summary>
    public int GetMagickGirlResId(int aGirlId) { if (PARAM_MAGICGIRL.IsAccess(aGirlId)) return PARAM_MAGICGIRL[aGirlId].GetResId(); return aGirlId; }

    /// <summary>
    /// Each Add helper passes the list, the clear flag, one static table and that table's name
    /// conversion dictionary on to AddParameter.
    /// </summary>
    private void AddParamEnemyParameter(ArrayList aList, bool aIsClr)
    {
        this.AddParameter(aList, aIsClr, PARAM_ENEMY, ParamEnemyNameConvDic);
    }

    private void AddEnemyModelParameter(ArrayList aList, bool aIsClr)
    {
        this.AddParameter(aList, aIsClr, PARAM_ENEMY_MODEL, EnemyModelNameConvDic);
    }

    public static Dictionary<int, ParamStage> GetStageOrigin() { return PARAM_STAGE; }
    private void AddStageParameter(ArrayList aList, bool aIsClr)
    {
        this.AddParameter(aList, aIsClr, PARAM_STAGE, StageNameConvDic);
    }

    private void AddWorldParameter(ArrayList aList, bool aIsClr)
    {
        this.AddParameter(aList, aIsClr, PARAM_WORLD, WorldNameConvDic);
    }

    public static Dictionary<int, ParamSphereEff> GetSphereEffParam() { return PARAM_SPHERE_EFFECT; }

    public static Dictionary<int, ParamTips> GetTipsParam() { return PARAM_TIPS; }

    public static Dictionary<int, ParamL2D> GetL2DParam() { return PARAM_L2D; }

    /// <summary>
    /// パラメータの読み込みを行います。mode == -1の場合は全項目を読み込みます。
    /// </summary>
    public int LoadParameterCsv(int mode = -1)
    {
        // Mode -1 runs every section in the order written, and any other value runs only the
        // section whose number matches. The result is 1 when at least one section ran and 0 for a
        // mode that matches none.
        int returnProc = 0;

        if (mode == -1 || mode == 0)
        {
            // The static arrays are cleared before the BtlSet load, and its row callback does
            // nothing with the rows.
            CBattleSetting.ClrStaticAry();
            ParameterLoad<CBattleSetting>("BtlSet", true, (newObj) => { });
            returnProc = 1;
        }

        if (mode == -1 || mode == 1)
        {
            var jumbleList = new List<CBattleSetting.JumbleRate>();
            ParameterLoad<CBattleSetting.JumbleRate>("BtlSetJumbleRateES", true, (newObj) => { jumbleList.Add(newObj); });
            // The static array is replaced only when rows arrived, so an empty or failed load
            // keeps the previous JUMBLE_RATE; VOID_JUMBLE_RATE and VOID_TBL below work the same
            // way.
            if (jumbleList.GetCount() > 0)
            {
                CBattleSetting.JUMBLE_RATE = jumbleList.ToArray();
            }
            returnProc = 1;
        }

        if (mode == -1 || mode == 2)
        {
            var jumbleList = new List<CBattleSetting.JumbleRate>();
            ParameterLoad<CBattleSetting.JumbleRate>("BtlSetJumbleRateVoid", true, (newObj) => { jumbleList.Add(newObj); });
            if (jumbleList.GetCount() > 0)
            {
                CBattleSetting.VOID_JUMBLE_RATE = jumbleList.ToArray();
            }
            returnProc = 1;
        }

        if (mode == -1 || mode == 3)
        {
            var voidIDList = new List<CBattleSetting.VoidSpell>();
            ParameterLoad<CBattleSetting.VoidSpell>("BtlSetVoidID", true, (newObj) => { voidIDList.Add(newObj); });
            if (voidIDList.GetCount() > 0)
            {
                CBattleSetting.VOID_TBL = voidIDList.ToArray();
            }
            returnProc = 1;
        }

        if (mode == -1 || mode == 4)
        {
            // Each dictionary is cleared before loading and keyed by id, so a later row with a
            // repeated id replaces the earlier one.
            PARAM_L2D.Clear();
            ParameterLoad<ParamL2D>("L2DParam", true, (newObj) => { PARAM_L2D[newObj.id] = newObj; });
            returnProc = 1;
        }

        if (mode == -1 || mode == 5)
        {
            PARAM_ACTION.Clear();
            ParameterLoad<ParamAction>("ActionParam", true, (newObj) =>
            {
                PARAM_ACTION[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == 6)
        {
            PARAM_ITEM.Clear();
            ParameterLoad<ParamItem>("MateriaParam", true, (newObj) =>
            {
                PARAM_ITEM[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == 7)
        {
            PARAM_MAGICGIRL.Clear();
            ParameterLoad<ParamMagicGirl>("MagicGirlParam", true, (newObj) =>
            {
                PARAM_MAGICGIRL[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == 8)
        {
            PARAM_REWARD.Clear();
            // Tables loaded with aIsLocalData false are filled only in CSV edit mode. Otherwise
            // ParameterLoad skips them, and the dictionary stays empty after Clear.
            ParameterLoad<ParamReward>("RewardParam", false, (newObj) =>
            {
                PARAM_REWARD[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == 9)
        {
            PARAM_RAID_REWARD_SET.Clear();
            ParameterLoad<ParamRaidRewardSet>("RaidRewardSetParam", false, (newObj) =>
            {
                PARAM_RAID_REWARD_SET[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == 10)
        {
            PARAM_WORLD.Clear();
            ParameterLoad<ParamWorld>("WorldParam", true, (newObj) =>
            {
                PARAM_WORLD[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == 11)
        {
            PARAM_STAGE.Clear();
            ParameterLoad<ParamStage>("StageParam", true, (newObj) =>
            {
                PARAM_STAGE[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_0)
        {
            PARAM_QUEST.Clear();
            ParameterLoad<ParamQuest>("QuestParam", true, (newObj) =>
            {
                PARAM_QUEST[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_1)
        {
            PARAM_ENEMY_MODEL.Clear();
            ParameterLoad<EnemyModel>("EnemyModel", true, (newObj) =>
            {
                PARAM_ENEMY_MODEL[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == 14)
        {
            PARAM_ENEMY.Clear();
            ParameterLoad<ParamEnemy>("EnemyParam", true, (newObj) =>
            {
                PARAM_ENEMY[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_3)
        {
            PARAM_ENEMY_SET.Clear();
            ParameterLoad<EnemySet>("EnemySet", false, (newObj) =>
            {
                PARAM_ENEMY_SET[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_4)
        {
            PARAM_AI_ACTION.Clear();
            // AI actions are grouped first by id and then by serial, and rows sharing both keys
            // are kept in file order in one list.
            ParameterLoad<AIActionTbl>("AIAction", true, (newObj) =>
            {
                if (!PARAM_AI_ACTION.ContainsKey(newObj.id))
                {
                    PARAM_AI_ACTION[newObj.id] = new Dictionary<int, List<AIActionTbl>>();
                }
                if (!PARAM_AI_ACTION[newObj.id].ContainsKey(newObj.serial))
                {
                    PARAM_AI_ACTION[newObj.id][newObj.serial] = new List<AIActionTbl>();
                }
                PARAM_AI_ACTION[newObj.id][newObj.serial].Add(newObj);
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_5)
        {
            PARAM_AI_CONDITION.Clear();
            // AI conditions are grouped by id, and each list keeps the rows in file order.
            ParameterLoad<AIConditionTbl>("AICondition", true, (newObj) =>
            {
                if (!PARAM_AI_CONDITION.ContainsKey(newObj.id))
                {
                    PARAM_AI_CONDITION[newObj.id] = new List<AIConditionTbl>();
                }
                PARAM_AI_CONDITION[newObj.id].Add(newObj);
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_6)
        {
            PARAM_SHOP.Clear();
            ParameterLoad<ParamShop>("ShopParam", true, (newObj) =>
            {
                PARAM_SHOP[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_7)
        {
            PARAM_SPHERE_EFFECT.Clear();
            ParameterLoad<ParamSphereEff>("SphereEffectList", true, (newObj) =>
            {
                PARAM_SPHERE_EFFECT[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_8)
        {
            PARAM_MEMORYS_RECORD.Clear();
            ParameterLoad<ParamMemorysRecord>("MemorysRecordParam", false, (newObj) =>
            {
                PARAM_MEMORYS_RECORD[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_9)
        {
            PARAM_BUP_GIRL.Clear();
            ParameterLoad<ParamBupGirl>("BupGirlParam", true, (newObj) =>
            {
                PARAM_BUP_GIRL[newObj.id] = newObj;
            });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_10)
        {
            PARAM_TIPS.Clear();
            ParameterLoad<ParamTips>("TipsParam", true, (newObj) => { PARAM_TIPS[newObj.id] = newObj; });
            returnProc = 1;
        }

        if (mode == -1 || mode == KEY_DIR_13)
        {
            // Only in CSV edit mode, and when mode is -1 only after every other table has loaded,
            // ParameterCheck runs; a true result throws FormatException and ends the load.
            if(MdDebug.IsCsvEdit())
            {
                if(ParameterCheck() == true)
                {
                    throw new System.FormatException();
                }
            }
            returnProc = 1;
        }

        return returnProc;
    }

    private void ParameterLoad<T>(string aName, bool aIsLocalData, Action<T> aAct) where T : new()
    {
        // In normal mode the named CSV text comes from get_csv_data. Any exception is kept as text
        // in param_err, so loading goes on with the next section and rows already added stay in
        // place.
        if (!MdDebug.IsCsvEdit())
        {
            if (aIsLocalData)
            {
                try
                {
                    ParseCsvBase.LoadManualStr<T>(this.get_csv_data(aName), aAct);
                }
                catch (Exception e)
                {
                    param_err = e.ToString();
                }
            }
        }
        else
        {
            // CSV edit mode loads from the Parameter/ path whatever aIsLocalData says, and its
            // exceptions are not caught here.
            ParseCsvBase.LoadManual<T>(null, "Parameter/" + aName, aAct);
        }
    }
}
