/*
 * Resets and drives the per-event state of a scripted scene: bust-up slots, message lines, fades,
 * counters and a fixed table of labelled event images. line_event_init clears all of it; unless
 * mode is -1 it then creates new message and name lists and registers the emotion images.
 * line_event_num_set clears a smaller set when the event number changes. line_image_tbl_set places
 * an image in line_eve_img_tbl under its label and derives its image and pattern indices from the
 * slot; eve_img_req later loads that image if its shared slot is empty, then draws or hides it.
 * eve_chk and eve_chk2 report whether waits, fades, balloons or bust-up movements are still
 * running.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class gameSystem : MonoBehaviour {

	private void line_event_init(int mode, bool aChangeBgm = true)
	{
        // A default BGM with a wait of 10 is set only when a BGM change is requested and the
        // tutorial is finished. Otherwise the wait is 0 and the BGM is -1. The same condition at
        // the end of the method stops the current BGM, so the two checks must stay the same.
        if (aChangeBgm && (gameSystem.CMenuTutorial.IsFinishTutorial()))
        {
            adv_def_bgm_wait = 10;
            adv_def_bgm = KEY_DIR_11;
        }
        else
        {
            adv_def_bgm_wait = 0;
            adv_def_bgm = -1;
        }
		line_eve_msg_mode = mode;
		line_eve_end_pha = -1;
		line_event_scrl_lock = false;
		line_eve_bgm = -1;
		line_eve_flash_timer = -1;
		line_eve_fade_mode = 0;
		line_eve_ptn = -1;
		line_eve_name = string.Empty;
		// The bound comes from line_eve_bup_s_pos, so every per-slot array indexed here must be at
		// least that long. Each slot goes back to its default position, and its balloon, movement
		// and wait values are cleared.
		for (int i = 0; i < line_eve_bup_s_pos.Length; i++) {
			line_eve_bup_num[i] = -1;
			line_eve_bup_cx[i] = line_eve_bup_def_cx[i];
			line_eve_bup_cy[i] = line_eve_bup_def_cy[i];
			line_eve_bup_mmax[i] = 0;
			line_eve_bup_taiki[i] = 0;
			line_eve_bup_movt_taiki[i] = 0;
			line_eve_bup_movt_idx[i] = 0;
			line_eve_fuki_num[i] = -1;
		}
		
		// This must run before InitEmotion below. It empties every label and frees images 292 to
		// 323, and the emotion entries are registered again only after that.
		line_image_tbl_clr();				// 汎用IMAGE管理テーブルクリア
		
		eve_ctrl_clr();
		eve_hensu_clr();
		eve_msg_clr();
		eve_sel_clr();
		eve_sel_str_clr();
		eve_acount_clr();
		eve_pos_clr();
		eve_bg_col_clr();
		event_work_clr();
		
		eve_img_num_clr();
		eve_loop_clr();
		// 20140703start adv対応
		m_dialog_on = 0;
		// The lists are always dropped here and rebuilt below only when mode is not -1. For mode
		// -1 they stay null, which is why eve_ctrl_clr checks for null before calling Clear.
		if (m_MsgList != null) {
			m_MsgList = null;
		}
		if (m_NameList != null) {
			m_NameList = null;
		}
		if (m_ScrollText != null) {
			m_ScrollText = null;
		}
		
		// 無記名イベント以外初期化
		if (mode != -1) {
			// 20140715start scroll対応
			m_MsgList = new List<string>();
			m_NameList = new List<string>();
			// 20140703end adv対応
			m_iCount = 0;
			m_iMsgMode = 0;
			m_bOneShot = false;
			m_iCapPosY = 0;
			
			// 20140722start 感情表現対応
			InitEmotion();
			// 20140722end
			
		}
        // This is the same condition as at the top, so the BGM is stopped only after all the state
        // has been cleared.
        if (aChangeBgm && (gameSystem.CMenuTutorial.IsFinishTutorial()))
        {
            mdSoundBgmStop(-1);
        }
	}
	
	/// <summary>
	/// Used by both line_event_init and line_event_num_set. It sets the script index, waits, input
	/// flags and fade colours back to their start values.
	/// </summary>
	private void eve_ctrl_clr()
	{
		line_eve_key_mode = 0;
		m_dialog_on = 0;
		
		line_eve_idx = 0;
		line_eve_wait = 0;
		// A timer of 0 makes timer_now false, so eve_chk no longer reports this wait.
		timer_set(ref line_eve_waitf,0);
		line_eve_exit = false;
		
		line_eve_pause = false;
		line_eve_drag_wait = false;
		line_eve_key_sel = false;
		line_eve_key_sel_str = false;
		line_eve_key_sel_after = 0;
		line_eve_sel_fmsg = null;
		line_eve_key = false;
		line_eve_move = false;
		line_eve_fade = false;
		line_eve_key_wait = 0;
		line_eve_key_act = 0;
		
		eve_pha = 0;
		eve_result_wait = false;
		
		// 202140703start ticket#7260 画面内同時動画再生時に画像が表示されない対応（暫定対応）
		eve_img_cmd_tbl_wait = false;
		eve_img_cmd_tbl_act = false;
		eve_img_cmd_tbl_label = string.Empty;
		eve_img_cmd_break = false;
		eve_tuto_cmd_wait = false;
		// 20140703end ticket#7260 画面内同時動画再生時に画像が表示されない対応（暫定対応）
		
		// 20140711start Player保存画像表示
		eve_data_cmd_wait = false;
		eve_data_cmd_type = string.Empty;
		// 20140711end Player保存画像表示
		
		// FADE初期化
        ev_fade_r = 0;
        ev_fade_g = 0;
        ev_fade_b = 0;
        ev_fade_a = 0;

        // Script ids that start with 'c', 'e' or 'm' begin fully faded (alpha 255). Any other id,
        // or an empty or null one, begins at alpha 0. For example, "e01" gives 255 and "b01" gives
        // 0.
        if (m_sScriptId != null && m_sScriptId.Length > 0)
        {  
            switch (m_sScriptId[0])
            {
                case 'c':
                case 'e':
                case 'm':
                    ev_fade_a = 255f;
                    break;
            }
        }
		obj_ev_fade_r = 0;
		obj_ev_fade_g = 0;
		obj_ev_fade_b = 0;
		obj_ev_fade_a = 0;
		obj_ev_fade_spd = 0;
		obj_ev_fade_r_spd = 0;
		obj_ev_fade_g_spd = 0;
		obj_ev_fade_b_spd = 0;
		obj_ev_fade_a_spd = 0;
		ev_screen_fade_flg = 0;
		
		// 20140703start adv対応
		if (m_MsgList != null) {
			m_MsgList.Clear();
		}
		if (m_NameList != null) {
			m_NameList.Clear();
		}
		m_iCount = 0;
		m_iMsgMode = 0;
		m_bOneShot = false;
		m_iCapPosY = 0;
		// 20140703end adv対応
	}
	
	/// <summary>
	/// Switches the event number without touching images, bust-up slots or BGM. Only the control,
	/// message, selection and counter state is cleared.
	/// </summary>
	private void line_event_num_set(int num)
	{
		line_eve_num = num;
		eve_ctrl_clr();
		eve_msg_clr();
		eve_sel_clr();
		eve_sel_str_clr();
		eve_acount_clr();
	}
	
	// 20140703start adv対応
	private void line_event_adv_set(string[] aStr)
	{
		// Copies the elements into a new array, so later writes to the caller's array do not reach
		// m_aStrAdv.
		m_aStrAdv = new string[aStr.Length];
		for (int idx = 0; idx < aStr.Length; idx++) {
			m_aStrAdv[idx] = aStr[idx];
		}
	}
	// 20140703end adv対応
	
	// 20140703start adv対応
	private void line_event_adv_clr()
	{
		m_aStrAdv = null;
	}
	// 20140703end adv対応
	
	private void line_event_bg_col_set(int col)
	{
		line_eve_bg_col_flg = true;
		line_eve_bg_col = col;
	}
	
	private void line_event_end_pha_set(int pha)
	{
		line_eve_end_pha = pha;
	}

	/// <summary>
	/// A name that is not found returns 0, the same result as the first slot. A wrong name
	/// therefore silently uses slot 0.
	/// </summary>
	private int get_bup_pos(string str)
	{
		int i;
		int ret=0;
		for (i = 0;i < line_eve_bup_s_pos.Length;i++) {
			if (str.Equals(line_eve_bup_s_pos[i])) {
				ret = i;
				break;
			}
		}
		return(ret);
	}
	
	/// <summary>
	/// A stored direction of -1 means it is derived from the x position. For example, cx 300 gives
	/// 1 and cx 600 gives 0, with 568 as the split point.
	/// </summary>
	private int get_bup_muki(int i)
	{
		int ret=line_eve_bup_muki[i];
		if (ret == -1) {
			if (line_eve_bup_cx[i] < 568) {
				ret = 1;
			} else {
				ret = 0;
			}
		}
		return(ret);
	}
	
	/// <summary>
	/// An unknown colour name returns 0.
	/// </summary>
	private int get_eve_col(string str)
    {
		int i;
		int ret = 0;
		for (i = 0;i < line_eve_s_col.Length;i++) {
			if (str.Equals(line_eve_s_col[i])) {
				ret = line_eve_col[i];
				break;
			}
		}
		return(ret);
	}
	
	/// <summary>
	/// Loads step k of movement pattern i for this slot. The target is the current position plus
	/// the step's offset, and mmax is the step length. If mmax is 0 it becomes 1, so it stays
	/// positive, and eve_chk2 reads a positive mmax as movement still in progress.
	/// </summary>
	private void set_movt(int pos)
	{
		int i,k;
		i = line_eve_bup_movt_num[pos];
		k = line_eve_bup_movt_idx[pos];
		line_eve_bup_ox[pos] = line_eve_bup_cx[pos];
		line_eve_bup_oy[pos] = line_eve_bup_cy[pos];
		line_eve_bup_nx[pos] = line_eve_bup_cx[pos] + line_eve_bup_movt[i][k][0];
		line_eve_bup_ny[pos] = line_eve_bup_cy[pos] + line_eve_bup_movt[i][k][1];
		line_eve_bup_mmax[pos] = line_eve_bup_movt[i][k][2];
		if (line_eve_bup_mmax[pos] == 0) {
			/* ゼロは１にセット */
			line_eve_bup_mmax[pos] = 1;
		}
		line_eve_bup_mtimer[pos] = 0;
		/* 待機セット */
		line_eve_bup_taiki[pos] = line_eve_bup_movt_taiki[pos];
		/* 次のﾃﾞｰﾀｾｯﾄ */
		line_eve_bup_movt_idx[pos]++;
		// After the last step the index wraps to 0 and the pattern wait is cleared. For a pattern
		// with three steps, the index goes 1, 2, then back to 0.
		if (line_eve_bup_movt_idx[pos] == (line_eve_bup_movt[i].Length)) {
			line_eve_bup_movt_idx[pos] = 0;
			/* 待機クリア */
			line_eve_bup_movt_taiki[pos] = 0;
		}
	}
	  
	private int get_ev_st_num()
	{
		// 0:実行する
		// 1:実行しない
		int ret = 0;
		return(ret);
	}

	private void eve_bg_res_make()
	{}


	private void eve_bg_paint(int bg_cnt,int ofx,int ofy,int timer)
    {
    	
    }

	// 20140717start バトル画像共通化対応
	private void line_bup_res_make(int num, int type, int pos)
	{
		GameLib gl = gameLibWork;
		int i,work;
		work = 0;
		// If num is not in line_eve_bup_ptbl_num, entry 0 is used. The flags set after the loop
		// are cleared again once image_ptn_set_name returns. For pos 2, the values are cut_cen_idx
		// 40, image 272 and pattern 607.
		for (i = 0;i < line_eve_bup_ptbl_num.Length;i++) {
			if (line_eve_bup_ptbl_num[i] == num) {
				work = i;
				break;
			}
		}
        gl.cut_cen_data_flg = true;
        line_eve_tex_flg = true;
        shared_data.cut_cen_idx = (short)(pos * 10 * 2);

		image_ptn_set_name(
				gl,	//	gameLibクラス
				"set",	//	実際にはファイル名として使用
				(270 + pos),
				line_eve_bup_ptbl[work],	//	文字列定義ヘッダから参照
				(587 + pos * 10),
				(0 + num),
				KEY_ALL_WORK_IDX);
        line_eve_tex_flg = false;
        gl.cut_cen_data_flg = false;

	}
	// 20140717end バトル画像共通化対応

	private void line_bup_res_free(int pos)
	{
		// Frees image 270 + pos, the same index that line_bup_res_make loads into.
		Iimage_free(pos + 270);
	}

	/// <summary>
	/// Returns true while any wait is pending. That covers the wait counter, the wait timer, a
	/// flash, an unfinished fade, a visible balloon, or a slot wait. Bust-up movement is checked
	/// separately by eve_chk2.
	/// </summary>
	private bool eve_chk()
	{
		if ((line_eve_wait > 0)||
			(timer_now(ref line_eve_waitf))||
			(line_eve_flash_timer != -1)||
			((line_eve_fade_mode != 0)&&(line_eve_fade_timer < line_eve_fade_max))) {
			return(true);
		} else {
			int i;
			for (i = 0;i < line_eve_bup_s_pos.Length;i++) {
				if (line_eve_fuki_num[i] != -1) {
					return(true);
				}
				if ((line_eve_bup_taiki[i] > 0)||
					(line_eve_bup_movt_taiki[i] > 0)) {
					return(true);
				}
			}
		}
		return(false);
	}

	/// <summary>
	/// Returns true while a slot has a step running or is partway through a movement pattern.
	/// </summary>
	private bool eve_chk2()
	{
		int i;
		for (i = 0;i < line_eve_bup_s_pos.Length;i++) {
			if ((line_eve_bup_mmax[i] > 0)||
				(line_eve_bup_movt_idx[i] > 0)) {
				return(true);
			}
		}
		return(false);
	}

	private void eve_msg_next()
	{
    	eve_msg_clr();
    }

	/// <summary>
	/// Saves the three current lines into line_eve_msg_old before blanking them, so the previous
	/// message stays readable.
	/// </summary>
	private void eve_msg_clr()
	{
		int i;
		for (i = 0;i < 3;i ++) {
			line_eve_msg_old[i] = line_eve_msg[i];
			line_eve_msg[i] = string.Empty;
		}
		line_eve_msg_idx = 0;
		eve_msg_ctrl.clear();
    }

	/// <summary>
	/// Resets all ten counters. An empty name marks a counter as free, which eve_acount_idx_get
	/// relies on.
	/// </summary>
	private void eve_acount_clr()
	{
		int i;
		for (i = 0;i < 10;i++) {
			line_eve_acount[i] = new EVE_ACOUNT(string.Empty,-1,-1,10,0,0,0);
		}
		line_eve_acount_now = 0;
	}

	/// <summary>
	/// Returns the index of the counter with this name. If there is none, it returns the first free
	/// entry, or -1 if all ten are in use. For example, with slot 0 free and slot 3 named "x",
	/// asking for "x" returns 3. Only when no name matches (i reaches 10) does the name get
	/// assigned through dat, the entry read from ret.
	/// </summary>
	private int eve_acount_idx_get(string name)
	{
		EVE_ACOUNT dat;
		int i;
		int ret = -1;
		for (i = 0;i < 10;i++) {
			dat = line_eve_acount[i];
			if ((ret == -1)&&(dat.name.Equals(string.Empty))) {
				ret = i;
			} else if (dat.name.Equals(name)) {
				ret = i;
				break;
			}
		}
		if ((i >= 10)&&(ret != -1)) {
			dat = line_eve_acount[ret];
			dat.name = name;
		}
		return(ret);
	}

	/// <summary>
	/// Returns -1 when no entry has the label.
	/// </summary>
	private int eve_img_tbl_idx_get(string label)
	{
		EVE_IMG_TBL dat;
		int i;
		int ret = -1;
		for (i = 0;i < line_eve_img_tbl.Length;i++) {
			dat = line_eve_img_tbl[i];
			if (dat.label.Equals(label)) {
				ret = i;
				break;
			}
		}
		return(ret);
	}

	/// <summary>
	/// Empties every label so set_line_image_tbl treats each slot as free. It rebuilds the
	/// KEY_DIR_20 pattern entries as 7 rows of four zeros, frees images 292 to 323, and resets the
	/// pending flip flag to -1.
	/// </summary>
	private void line_image_tbl_clr()
	{
		int i;
		for (i = 0;i < line_eve_img_tbl.Length;i++) {
			line_eve_img_tbl[i].label = string.Empty;		// ラベル名
			line_eve_img_tbl[i].enable = 0;					// 有効データならば１（0なら未使用）
			line_eve_img_tbl[i].color_revert();
            line_eve_img_tbl[i].SetEmotionParent(string.Empty);
		}
		for (i = 0;i < KEY_DIR_20;i++) {
			line_image_ptn_tbl[i] = null;
			line_image_ptn_tbl[i] = new short[7][];
			for (int j = 0; j < 7; j++ )
            {
				line_image_ptn_tbl[i][j] = null;
				line_image_ptn_tbl[i][j] = new short[4];
				line_image_ptn_tbl[i][j][0] = 0;
                line_image_ptn_tbl[i][j][1] = 0;
                line_image_ptn_tbl[i][j][2] = 0;
                line_image_ptn_tbl[i][j][3] = 0;
			}
		}

		// 20140722start 感情表現対応
		for (i = 292;i < 324;i++) {
			Iimage_free(i);
		}
		// 20140722end 感情表現対応

		eve_img_hanten_flg_set = -1;
	}
	/*
	* @memo: line_eve_img_tbl.label からコンテンツを探し、リターンする
	* */
	private int get_line_image_tbl(string img_id)
	{
        // String == compares values here. An empty img_id matches the first free slot.
        for (int i = 0; i < line_eve_img_tbl.Length; i++) {
			if (line_eve_img_tbl[i].label == img_id){
				return i;
			}
		}
		return -1;
	}
	/*
	* @memo: 未使用（ラベルが空）の領域を探してリターンする
	*/
	private int set_line_image_tbl(string id)
	{
		int i;
		
		// The id is not used. The method returns the first slot with an empty label, or -1 when
		// the table is full.
		for (i = 0;i < line_eve_img_tbl.Length;i++) {
			if (line_eve_img_tbl[i].label == string.Empty) {
				return(i);
			}
		}
		return(-1);	// 空き領域を発見できず
	}

	// 20140722start 感情表現対応
	private void InitEmotion()
	{
		string imgid = string.Empty;
		string fname = "menu/sys05";
		int fileNum = 0;
		
		// Registers KEY_DIR_0 entries named EMOTION_0 and upward from menu/sys05. The two halves
		// of six pattern rows are swapped: idx 2 reads row 8 and idx 7 reads row 1. Each row is
		// four values of _sys05_ptn starting at fileNum*4.
		for (int idx = 0; idx < KEY_DIR_0; idx++)
		{
			fileNum = (idx < 6) ? (idx + 6) : (idx - 6);
			imgid = "EMOTION_" + idx;

			line_image_tbl_set(
					imgid,
					fname,
					0,
					_sys05_ptn[fileNum*4 + 0],
					_sys05_ptn[fileNum*4 + 1],
					_sys05_ptn[fileNum*4 + 2],
					_sys05_ptn[fileNum*4 + 3],
					0,
					0,
					0,
					0.0f
			);
		}
	}
	// 20140722end 感情表現対応

	// 拡大はconstructorでカットサイズの大きさにするなら必要なし
	/*
	 * @param imgid 例: "CHARACTER_PLAYER_A_1"
	 * @param fname 例: "player/Player_Up_A_0001"
	 * */
	private void line_image_tbl_set(string imgid, string fname, int face_no, int cx, int cy,
	                               int csx, int csy, int ofsx, int ofsy, int zoom_flg, float alpha)
	{	// バストアップをDLさせるようにする
		int i;
		// 20140623 DLと読み込みタイミングが重なると画像が表示されずバグるので対応
		// 20140623 バストアップのファイルアップロード＋DL要求を先行させるように修正
		i = get_line_image_tbl(imgid);
		// An existing label keeps its slot. If the label is new and the table is full, i stays -1
		// and the call does nothing.
		if (i == -1) {
			i = set_line_image_tbl(imgid);			// 画像格納用の最初の配列の番号代入
		}
		
		if (i != -1) {
			// Setting enable to 0 lets eve_img_req load the image again when its shared slot is
			// empty.
			line_eve_img_tbl[i].enable = 0;
			line_eve_img_tbl[i].label = imgid;
			line_eve_img_tbl[i].name = fname;
			// Indices come from the slot number. For example, slot 3 gives img_num 295 and ptn_idx
			// 1287, since each slot has a block of 7 pattern rows.
			int img_num = 292 + i;
			line_eve_img_tbl[i].img_num = img_num;
			line_eve_img_tbl[i].ptn_idx = 1266 + (i*7);
			
			// ptn_tbl プレイヤー画像がパターンによって変わるときの対応
			line_eve_img_tbl[i].ptn_tbl[face_no * 4 + 0] = (short)cx;
			line_eve_img_tbl[i].ptn_tbl[face_no * 4 + 1] = (short)cy;
			line_eve_img_tbl[i].ptn_tbl[face_no * 4 + 2] = (short)csx;
			line_eve_img_tbl[i].ptn_tbl[face_no * 4 + 3] = (short)csy;
			line_eve_img_tbl[i].ofs_tbl[face_no * 2 + 0] = (short)ofsx;
			line_eve_img_tbl[i].ofs_tbl[face_no * 2 + 1] = (short)ofsy;
			line_eve_img_tbl[i].zoom_flg = zoom_flg;
			line_eve_img_tbl[i].alpha = alpha;
			line_eve_img_tbl[i].alpha_spd = alpha;
			line_eve_img_tbl[i].alpha_dest = alpha;
			line_eve_img_tbl[i].hanten_flg = 0;

			// Downloads are requested here, at registration, with the same offsets eve_img_req
			// later uses for bundle names. For example, a Player name numbered 3 that contains
			// "_A_" requests 7003, which matches assets7003A.unity3d.
			if (fname.IndexOf("Player") >= 0 || fname.IndexOf("player") >= 0)
            {				
				if(fname.IndexOf("_A_") >=0) {
					download_file_req(get_num_from_fname(fname) + 7000,0);
				} else {
					download_file_req(get_num_from_fname(fname) + 8000,0);
				}			
				download_file_req(get_num_from_fname(fname) + 5000,99);
			}
			else if (fname.IndexOf("Back") >= 0 || fname.IndexOf("back") >= 0)
            {
				download_file_req(get_num_from_fname(fname) + 9200,0);
				line_eve_img_tbl[i].spr_pri = 0;
			}
		}
	}

	/// <summary>
	/// Gives the labelled image the new priority. Every other non-EMOTION entry whose spr_pri is
	/// above the image's old priority moves down by one. For example, with an old priority of 2,
	/// entries at 3 and 5 become 2 and 4. An unknown label changes nothing.
	/// </summary>
	private void eve_img_pri(string label, int pri)
{
		EVE_IMG_TBL dat;
		int i,k;
		GameLib gl = gameLibWork;
		i = get_line_image_tbl(label);

		// 20140722start 感情表現対応
		int as_num = (i >= 0) ? line_eve_img_tbl[i].spr_pri : 0;
		// 20140722end 感情表現対応

		if (i >= 0) {

			// 20140722start 感情表現対応
			for (k = 0; k < line_eve_img_tbl.Length; k++) {
				if (k == i) {
					line_eve_img_tbl[k].image_pri_set(pri);
				} else if (line_eve_img_tbl[k].spr_pri > as_num) {
					if (line_eve_img_tbl[k].label.Contains("EMOTION") == false) {
						line_eve_img_tbl[k].image_pri_add(-1);
					}
				}
			}
			// 20140722end 感情表現対応			
		}
	}
	
	/*
	*@param label 
	*@param fno 
	*
	* @memo: 使用可能な物を使用して、さらにラベル文字列でテーブルを回す
	* 		最初に画像が必要
	*/
	private void eve_img_req(string label,int fno,int x,int y,int mv_spd,int enable,float alpha,float alpha_spd)
{
		EVE_IMG_TBL dat;
		int i,k;

        GameLib gl = gameLibWork;
		i = get_line_image_tbl(label);
		if (i >= 0) {
            dat = line_eve_img_tbl[i];
			// The image is loaded only while the entry is disabled and its shared slot in all_img
			// is -1. An image that is already loaded is reused.
			if (dat.enable == 0) {
				// 20140623 キャッシュ増加対応の為連続画像がimg_bumpクリアで消されないように対応
				if (gl.not_flip_cnt == 0) {
					gl.not_flip_cnt = 1;
				}
				if (shared_data.all_img[line_eve_img_tbl[i].img_num] == -1) {

					int figureNum;
					figureNum = get_num_from_fname(line_eve_img_tbl[i].name);
					string fileName;
					string tmpName = line_eve_img_tbl[i].name;
					fileName = string.Empty;
					
					// 20140623 ファイルパスは互換性のためbundle化前のファイルパスを使用
					// 20140623 bundle内に同じファイルパスがあるかチェックして
					// ファイルがあればそっち使ってなければ従来のファイルから使うようにする。
					// モブキャラ
					if (tmpName.IndexOf("mob_bustup") >= 0) {
						
						// Mob names use offset 9800, 9850 or 9900 for _E_, _F_ or _M_. A mob name
						// with none of these leaves fileName empty and falls through to the plain
						// PNG load below.
						if (tmpName.IndexOf("_E_") >= 0) {
							fileName = string.Format("assets{0:0000}A.unity3d", get_num_from_fname(tmpName)+9800);		// mob_bustup/mob_bustup_1_E_xxx.pngの場合、mobCharacterEList格納のバンドルが対象
						} else if (tmpName.IndexOf("_F_") >= 0) {
							fileName = string.Format("assets{0:0000}A.unity3d", get_num_from_fname(tmpName)+9850);		// mob_bustup/mob_bustup_1_F_xxx.pngの場合、mobCharacterFList格納のバンドルが対象
						} else if (tmpName.IndexOf("_M_") >= 0) {
							fileName = string.Format("assets{0:0000}A.unity3d", get_num_from_fname(tmpName)+9900);		// mob_bustup/mob_bustup_1_M_xxx.pngの場合、mobCharacterMList格納のバンドルが対象
						}
					}
					// プレイヤーキャラ
					else if (tmpName.IndexOf("Player") >= 0 || tmpName.IndexOf("player") >= 0) {
						if( tmpName.IndexOf("_A_") >= 0) {
							fileName = string.Format("assets{0:0000}A.unity3d", get_num_from_fname(tmpName) + 7000);		// "player/Player_服装_ボタンタイプ_物事_感情_0003.png"の場合、mainCharacterList格納のバンドルが対象
						} else {
							fileName = string.Format("assets{0:0000}A.unity3d", get_num_from_fname(tmpName) + 8000);		// "player/Player_服装_ボタンタイプ_物事_感情_0003.png"の場合、mainCharacterList格納のバンドルが対象
						}
					}
					// 背景
					else if (tmpName.IndexOf("Back") >= 0 || tmpName.IndexOf("back") >= 0) {
						// The name is first rewritten to "back" plus four digits. The bundle
						// number is then taken from that new name plus 9200. For example, number 3
						// gives back0003 and bundle 9203.
						tmpName = string.Format("back{0:0000}", get_num_from_fname(tmpName));
						fileName = string.Format("assets{0:0000}A.unity3d", get_num_from_fname(tmpName) + 9200);			// "back/back_0003.png"の場合、backGroundList格納
					}
					// そのファイルがbundle内にあればそっちを使用する。



					if(fileName != string.Empty) {	// アセットバンドル内バージョン
						// Bundle files are read from the assets folder under
						// Application.persistentDataPath.
						fileName = Application.persistentDataPath + "/assets/" + fileName;
						image_ptn_set_name_png_assets(gl,
													  fileName,
													  get_file_name(tmpName),
													  line_eve_img_tbl[i].img_num,
													  line_eve_img_tbl[i].ptn_tbl,
													  line_eve_img_tbl[i].ptn_idx,
													  -1,
													  KEY_ALL_WORK_IDX);

					} else {
						// menu/sys05 images come from bundle 2. Any other name is loaded as a PNG
						// by its own path.
						if (tmpName.IndexOf("menu/sys05") >= 0) {
							image_ptn_set_name_png_assets(gl,
							                              getBundleName(2),
							                              get_file_name(tmpName),
							                              line_eve_img_tbl[i].img_num,
							                              line_eve_img_tbl[i].ptn_tbl,
							                              line_eve_img_tbl[i].ptn_idx,
							                              -1,
							                              KEY_ALL_WORK_IDX);
						} else {
							image_ptn_set_name_png(gl,
													tmpName,
													line_eve_img_tbl[i].img_num,
													line_eve_img_tbl[i].ptn_tbl,
													line_eve_img_tbl[i].ptn_idx,
													-1,
													KEY_ALL_WORK_IDX);
						}
					}
					if (gl.not_flip_cnt == 0) {
						gl.not_flip_cnt = 1;
					}
				}
			}
			// A pending flip value is applied to this image only, then reset to -1 so the next
			// image is not affected.
			if (eve_img_hanten_flg_set != -1) {
				line_eve_img_tbl[i].image_hanten_set(eve_img_hanten_flg_set);
				eve_img_hanten_flg_set = -1;
			}

			// A nonzero enable draws the image with the given frame, position, speed and alpha.
			// Zero hides it. A label that is not in the table is ignored.
			if (enable != 0) {
				line_eve_img_tbl[i].draw(fno, x, y, mv_spd, alpha, alpha_spd);
			} else {
				line_eve_img_tbl[i].undraw();
			}
		}
	}
}
