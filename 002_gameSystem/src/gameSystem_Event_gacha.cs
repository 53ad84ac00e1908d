/*
 * Runs the gacha result event as a phase machine on eve_pha. event_gacya_ctrl advances the phases
 * each frame: it waits for the draw result and the save, plays a movie picked by rarity and result
 * count, runs a white fade, reveals each character, then shows the scroll list and any bonus
 * dialogs before teardown. event_gacya_paint draws from the same eve_pha and reads the offset,
 * alpha and scale fields that the reveal coroutines write. The coroutines are wrapped in
 * CCoroutine and stepped by hand through Exec, and the callbacks they run rewrite eve_pha.
 * event_gacya_result_init must run before any phase that uses m_GacyaResultList, and
 * event_gacya_result_exit releases what init created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Renvitor;

// イベント処理
public partial class gameSystem : MonoBehaviour {

	/// <summary>
	/// Per-frame update for the gacha event; returns false only when eve_pha matches no case, true
	/// otherwise.
	/// </summary>
	private bool event_gacya_ctrl()
	{
		bool ret = true;

		// Stepped before the switch, so a fade callback that rewrites eve_pha is seen by the
		// switch in the same frame. It is null until init runs in phase 3 and again after exit.
		if (m_GacyaResultFadeCor != null) {
			m_GacyaResultFadeCor.Exec();
		}

		switch (eve_pha) {
		case 1:
			eve_old_bgm_no = -1;
			// A result of 0 means still waiting. A positive result saves and moves on. A negative
			// result tears down and ends the event without showing anything.
			int n = GSYS.gacha_result_wait();
			if (n != 0) {
				if (n > 0) {
					event_gacya_save();
					eve_pha = 2;
				} else {
					event_gacya_result_exit();
					event_result_end();
					eve_pha = KEY_DIR_0;
				}
			}
			break;
			
		case 2:
			// ガチャセーブ待ち
			if(GSYS.cgi_end_chk() == 1 && GSYS.www_save_load_ctrl_flg == 0) {
				// Reached only once the CGI request has finished and no save/load is running.
				data_download_now = false;
				eve_pha = 3;
			}
			break;

		case 3:
			// Picks the movie by result: a rare result with a single entry uses KEY_DIR_10,
			// several non-rare entries use KEY_DIR_9.
			event_gacya_result_init();
			if (m_moviePlayer != null) {
				int movieIdx = KEY_DIR_8;
				if (m_GacyaResultList.HaveRare()) {
					movieIdx = (m_GacyaResultList.GetList().Count == 1) ? KEY_DIR_10 : KEY_DIR_11 ;
				} else {
					movieIdx = (m_GacyaResultList.GetList().Count == 1) ? KEY_DIR_8 : KEY_DIR_9;
				}
				// {0:00} pads to two digits, so an index of 9 gives "09.mp4". The end callback
				// moves to phase 5, and goto case 4 checks the skip tap in this same frame.
				if (m_moviePlayer.Play(string.Format("{0:00}.mp4", movieIdx), false, () => {
					eve_pha = 5;
				})) {
					eve_pha = 4;
					goto case 4;
				}
			} else {
				// Without a movie player the fade starts at once through goto case 5.
				eve_pha = 5;
				goto case 5;
			}
			break;

		case 4:
			// Phase 4 ends either through the movie's end callback or through this skip tap.
			if ( mdTapCtrl(ref event_skip_tap) == event_skip_tap[0].result ) {
				// すろーおちまい
				eve_pha = 5;
			}
			break;

		case 5:
			{
				// startAct runs at the fade midpoint at full colour, endAct after the fade back
				// out. With a girl among the results, the reveal coroutine starts after the fade
				// and finishes by setting phase 9; without one, the list opens at the midpoint.
				Action startAct = null;
				Action endAct = null;
				if (m_GacyaResultList.HaveGirl()) {
					// 魔女いた
					endAct = () => {
						eve_pha = 7;
						m_GacyaResultCor.Set(event_gacya_char_disp(9), true);
					};
				} else {
					// 魔女いない
					startAct = () => {
						eve_pha = 9;
					};
				}
				if(m_moviePlayer != null) {
					// += on a null delegate yields just the added action, so the movie still stops
					// when no startAct was built.
					startAct += () => {
						m_moviePlayer.Stop();
						m_moviePlayer.Hide();
					};
				}
				
				m_GacyaResultFadeCor.Set(event_gacya_result_fade(255, 255, 255, 255, eve_hensu_get("ガチャフェード時間"), startAct, endAct), true);
				// Phase 6 only idles; the fade callbacks choose the next phase.
				eve_pha = 6;
				break;
			}
		case 6:
			// フェード待ち
			break;

		case 7:
			// 獲得キャラ演出
			if ( string.IsNullOrEmpty(m_GacyaResultMenuEfeName) ) {
				// The menu effect is made once on entering phase 7 and killed on entering phase 9
				// or in exit.
				m_GacyaResultMenuEfeName = mdMenuEffectMake(301, 0, 320, 0, 1);
			}
			// Steps event_gacya_char_disp, which sets eve_pha to 9 after the last result.
			m_GacyaResultCor.Exec();
			if ( mdTapCtrl(ref event_all_skip_tap) == event_all_skip_tap[0].result ) {
				// 全体すろー
				touch_particle_draw_req();
				// The all-skip stops the halo and fades to the list at the midpoint. Phase 8 no
				// longer steps m_GacyaResultCor, so the reveal coroutine is abandoned.
				event_gacya_stop_halo();
				m_GacyaResultFadeCor.Set(event_gacya_result_fade(255, 255, 255, 255, eve_hensu_get("ガチャフェード時間"), () => {
					eve_pha = 9;
				}), true);
				eve_pha = 8;
			} else if ( mdTapCtrl(ref event_skip_tap) == event_skip_tap[0].result && IsGacyaTapOK() ) {
				// 個別演出すろー
				touch_particle_draw_req();
				// Setting m_GacyaNextTrg ends the current character's intro loop in
				// event_gacya_char_disp. The single skip is only checked when the all-skip tap did
				// not fire.
				if (event_gacya_idx < m_GacyaResultList.GetList().GetCount()) {
					m_GacyaNextTrg = true;
				}
			}
			break;
			
		case 8:
			// フェード待ち
			break;

		case 9:
			// ガチャ一覧
			if ( !string.IsNullOrEmpty(m_GacyaResultMenuEfeName) ) {
				mdMenuEffectKill(m_GacyaResultMenuEfeName);
				m_GacyaResultMenuEfeName = null;
			}
			event_gacya_result_ctrl();
			break;

		case 11:
			// Shows the bonus dialogs one at a time, advancing on each OK tap. With two bonuses,
			// taps at index 0 and 1 bring m_iCurBonus to 2, and 2 >= 2 moves to phase 10.
			if (m_iCurBonus >= m_GacyaResultList.GetBonus().Count) {
				eve_pha = 10;
				break;
			}
			if (mdTapCtrl(ref bonus_ok_tap) > 0) {
				m_iBonusWinCount = 0;
				++m_iCurBonus;
			}
			break;
		case 10:
			// Same teardown as the negative wait result in phase 1.
			eve_old_bgm_no = -1;
			event_gacya_result_exit();
			event_result_end();
			eve_pha = KEY_DIR_0;
			break;
		case 12:
			event_gacya_end();
			eve_pha = 0;
			break;
		default:
			ret = false;
			break;
		}

		// Runs in every phase, so event_alpha keeps moving toward the target set by time_dest_req
		// in init.
		eve_snd_wait_ctrl();
		time_dest_calc( ref event_alpha );
		return ret;
	}

	/// <summary>
	/// Draws only while line_event_now() is true and returns that same value.
	/// </summary>
	private bool event_gacya_paint()
	{
		bool ret = line_event_now();

		GSYS.PreClearSet();

		if( ret ){
			isSkipCancel = false;

			line_event_code();
			line_event_paint_img();

			mdSpriteBGDraw();

			if (m_GacyaResultWinCam != null) {
				// Disabled each frame; phase 7 turns it back on only when a character is shown.
				m_GacyaResultWinCam.enabled = false;	// とりあえずオフに
			}
			switch ( eve_pha ) {

			case 4:
				mdTapDraw(ref event_skip_tap, true, -1, -1, 100, 100);
				break;
			case 7:
				// 獲得キャラ演出
				if (m_GacyaResultObiPtnA > 0 && m_GacyaResultObiPtnB > 0) {
					// The band height follows its scale: at scale 50, customy is 61, so both bands
					// are drawn at y 259. Nothing is drawn while the patterns are still -1 from
					// the reset in event_gacya_char_disp.
					int customy = (int)(123 * m_GacyaResultObiScale / 100);
					mdSpriteDraw(m_GacyaResultObiPtnA, (0 + m_GacyaResultObiOffsetX), (320 - customy), 100, (int)m_GacyaResultObiScale, 0);
					mdSpriteDraw(m_GacyaResultObiPtnB, (SYS_KEY_BUTTON_MOVE_END + m_GacyaResultObiOffsetX), (320 - customy), 100, (int)m_GacyaResultObiScale, 0);
				}
				event_3d_ctrl(0);	// ３Ｄ描画制御
				m_GacyaResultGirlImage.Draw(eve_hensu_get("獲得キャラ魔法少女位置X"), eve_hensu_get("獲得キャラ魔法少女位置Y"), -1, (int)m_GacyaResultCharAlpha, 100, 100, false);
				List<ParamGacyaResult> list = m_GacyaResultList.GetList();
				if (event_gacya_idx < list.GetCount()) {
					int offsetX = eve_hensu_get("獲得キャラ情報ウィンドウ位置X") + m_GacyaResultCharWinOffsetX;
					int offsetY = eve_hensu_get("獲得キャラ情報ウィンドウ位置Y");
					int g_id = list[event_gacya_idx].id;
					ParamMagicGirl mg = PARAM_MAGICGIRL.SafeGet(g_id, null);
					bool isNew = list[event_gacya_idx].new_flg;
					if (mg != null) {
						if (m_GacyaResultWinCam != null) {
							Vector3 camPos = m_GacyaResultWinCam.transform.position;
							camPos.x = -3.0f + m_GacyaResultCharEfeOffsetX;
							m_GacyaResultWinCam.transform.position = camPos;
							// Uses the same 50 threshold as the attribute and name text, so the 3D
							// window and its text appear together.
							m_GacyaResultWinCam.enabled = m_GacyaResultCharEfeEnable && m_GacyaResultWinAlpha >= 50;	// 3D描画する
						}
						int rareOffsetX = offsetX + 162 + KEY_DIR_SHARP;
						int rareOffsetY = offsetY + 2 + KEY_DIR_SHARP;
						// Shifts the rank icon up and left by 48 scaled: at scale 150 it moves 72
						// px, and the shift shrinks as the scale eases back to 100.
						rareOffsetX -= (int)(48 * m_GacyaResultRankScale / 100);
						rareOffsetY -= (int)(48 * m_GacyaResultRankScale / 100);
						int a = (int)m_GacyaResultRankAlpha;
						mdRareIconDraw(mg.rare, rareOffsetX, rareOffsetY, (int)m_GacyaResultRankScale, -1, a);
						a = (int)m_GacyaResultWinAlpha;
						mdAttrIcon32Draw(mg.attr, offsetX + 148, offsetY + 145, 100, -1, a);
						if (m_GacyaResultWinAlpha >= 50) {
							mdStringSize(KEY_DIR_8);
						    mdStringDraw(mdAttrString(mg.attr), offsetX + 195, offsetY + 150, 0);
						}
						if (m_GacyaResultWinAlpha >= 50) {
							mdStringSize(KEY_DIR_18);
						    mdStringDraw(mg.name, offsetX + 209, offsetY + 122, 1);
						}
						if (isNew) {
							int frame = (int)(2000f / (1000f / Def.FPS));
							// t cycles from 0 to 1 every two seconds, so s swings between 20 and
							// 100. At t = 0.25 s is 100, and with a window alpha of 50 it becomes
							// 50.
							float t = Time.time % 2f / 2f;
							int s = 60 + (int)(Math.Sin(t * 360f * Math.PI / 180d) * 40);
							s = (int)(s * m_GacyaResultWinAlpha / 100);
							mdSpriteDrawColor(146, offsetX + KEY_DIR_28, offsetY + KEY_DIR_13, -1, s, 100, 100, false);
						}
					}
				}

				mdTapDraw(ref event_all_skip_tap, true, -1, -1, 100, 100);
				mdTapDraw(ref event_skip_tap, true, -1, -1, 100, 100);
				break;
			case 9:
			case 10:
			case 11:
				// ガチャ一覧
				Pos2Int headerPos = pos_gacya_result_header;
				RectInt baseUvRect = rect_gacya_win_base;
				// In phase 11 the back button is drawn disabled, and a dimming layer plus the
				// current bonus dialog cover the list.
				bool hide = (eve_pha == 11);
				// event_alpha is the 0 to 1 value eased by time_dest_calc, scaled here to a
				// percentage for the window.
				int alphaPer = (int)(event_alpha * 100);
				int headerAlpha = (alphaPer * (SYS_KEY_BUTTON_ON) / 100);
				if (headerAlpha > 255) {
					headerAlpha = 255;
				}
				_mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_RESULT_GACYA);

				MdWinDrawParts wdpc = new MdWinDrawParts(EWinType.WinZ3, EWinWall.Dark);
				mdWindowDraw(CLayoutSetting.FriendListFrmX, CLayoutSetting.FriendListFrmY, CLayoutSetting.FriendListFrmW, CLayoutSetting.FriendListFrmH, ref wdpc, -1, alphaPer);
				mdTapDraw(ref event_back_tap, !hide, -1, -1, 100, 100);

				_gacyaResultScrollList.Draw();
				if (hide) {
					mdFadeDraw(127);
					DrawBonusDialog(m_iCurBonus);
				}

				break;
			}

			event_3d_ctrl( 1 );	// ３Ｄ描画制御
			line_event_paint( 0, (320 + 140), 1136, 180, true );
		}
		return ret;
	}

	// フェード開始
	private void event_gacya_fade_start( float aR, float aG, float aB, float aA, float aSpd )
	{
		// Current and target RGB are set equal, so only alpha gets a new speed. Speed is the
		// difference divided by aSpd: alpha 0 to 255 over 255 gives 1 per step. A channel with no
		// difference keeps its previous speed.
		obj_ev_fade_r = ev_fade_r = aR;
		obj_ev_fade_g = ev_fade_g = aG;
		obj_ev_fade_b = ev_fade_b = aB;
		obj_ev_fade_a = aA;
		obj_ev_fade_spd = aSpd;
		float sa;
		sa = obj_ev_fade_r - ev_fade_r;
		if( sa != 0.0f ){
			obj_ev_fade_r_spd = sa * (1.0f/obj_ev_fade_spd); 
		}
		sa = obj_ev_fade_g - ev_fade_g;
		if( sa != 0.0f ){
			obj_ev_fade_g_spd = sa * (1.0f/obj_ev_fade_spd); 
		}
		sa = obj_ev_fade_b - ev_fade_b;
		if( sa != 0.0f ){
			obj_ev_fade_b_spd = sa * (1.0f/obj_ev_fade_spd); 
		}
		sa = obj_ev_fade_a - ev_fade_a;
		if( sa != 0.0f ){
			obj_ev_fade_a_spd = sa * (1.0f/obj_ev_fade_spd); 
		}
		// event_gacya_result_fade waits for this flag to return to 0.
		ev_screen_fade_flg = 2;	// フラグ
	}

	private void event_gacya_chr3D(int aNum, float aX, float aY, float aZ, float aRot = 0, float aSca = 1, int aCtrlIdx = 0, int aLayer = 0)
	{
		// Does nothing for -1 or when event_chr_idx_get finds no index.
		if (aNum != -1)
		{
			int cidx = event_chr_idx_get(aNum);
			if (cidx != -1)
			{
				Vector3 pos = event_chr_pos_get(aX, aY, aZ);
				Vector3 rot = event_chr_rot_get(aRot);
				Vector3 sca = event_chr_sca_get(aSca);
				event_chr_make(cidx, aNum, pos, rot, sca, 0, aCtrlIdx, aLayer);
			}
		}
	}

	/// <summary>
	/// Splits aSpd between the two legs: 1000 gives 500 to fade in to aA and 500 to fade back to 0.
	/// aCenterAct runs at the peak, aEndAct after the fade out.
	/// </summary>
	private IEnumerator event_gacya_result_fade(float aR, float aG, float aB, float aA, float aSpd, Action aCenterAct = null, Action aEndAct = null)
	{
		// 召喚フェードイン開始
		event_gacya_fade_start(aR, aG, aB, aA, aSpd / 2f);

		// フェードイン終わるの待ち
		while (ev_screen_fade_flg != 0) {
			yield return null;
		}

		if (aCenterAct != null) {
			aCenterAct();
		}

		// 召喚フェードアウト開始
		event_gacya_fade_start(aR, aG, aB, 0, aSpd / 2f);
		
		// フェードアウト終わるの待ち
		while (ev_screen_fade_flg != 0) {
			yield return null;
		}

		if (aEndAct != null) {
			aEndAct();
		}
	}

	private void event_gacya_result_init()
	{
		// プレビュー用の時間リセット
		time_dest_req(ref event_alpha, 1f, 0.5f);

		// Everything phase 3 onward uses is created here. event_gacya_char_disp reads this list
		// through event_gacya_idx.
		m_GacyaResultList = new CZGacyaResultList();
		m_GacyaResultList.Init();
		_gacyaResultScrollList = new CScrollList();
		m_GacyaResultGirlImage = new CMagicGirlImage();
		m_GacyaResultFadeCor = new CCoroutine(null);
		m_GacyaResultCor = new CCoroutine(null);

		// Reuses an existing "MovieCamera" object, otherwise instantiates the prefab and gives it
		// that name so later Find calls hit it.
		m_moviePlayerObj = GameObject.Find("MovieCamera");
		if (m_moviePlayerObj == null) {
			m_moviePlayerObj = Instantiate(Resources.Load("Prefabs/MovieCamera")) as GameObject;
			m_moviePlayerObj.name = "MovieCamera";
		}
		if (m_moviePlayerObj != null) {
			m_moviePlayer = m_moviePlayerObj.GetComponent<MoviePlayer>();
		}

		m_GacyaResultWinObj = Instantiate(Resources.Load("data/efe/ef366")) as GameObject;
		if (m_GacyaResultWinObj != null) {
			m_GacyaResultWinCam = m_GacyaResultWinObj.GetComponentInChildren<Camera>();
			if (m_GacyaResultWinCam) {
				// Kept off until phase 7 paint enables it.
				m_GacyaResultWinCam.enabled = false;
			}
		}
		m_GacyaResultMenuEfeName = null;

		_backGround.ChangeNormal(CBackGround.BG_GACHA);

		ShowGacyaResultList();
	}

	private void event_gacya_result_exit()
	{
		// SafeCall guards the cleanup calls; the fields are then nulled so later phases rebuild
		// them through init.
		m_GacyaResultList.SafeCall( list => {list.Exit(false);} );
		_gacyaResultScrollList.SafeCall(list => {list.Exit();});
		_gacyaResultScrollList = null;
		m_GacyaResultGirlImage.SafeCall( img => {img.Release();} );
		m_GacyaResultGirlImage = null;
		m_GacyaResultFadeCor = null;
		m_GacyaResultCor = null;
		m_moviePlayer = null;
		Destroy(m_moviePlayerObj);
		m_moviePlayerObj = null;

		m_GacyaResultWinCam = null;
		Destroy(m_GacyaResultWinObj);
		m_GacyaResultWinObj = null;
		if ( !string.IsNullOrEmpty(m_GacyaResultMenuEfeName) ) {
			mdMenuEffectKill(m_GacyaResultMenuEfeName);
			m_GacyaResultMenuEfeName = null;
		}

		_backGround.ChangeNormal(CBackGround.BG_GACHA_NORMAL);
	}

	/// <summary>
	/// Walks the results from the current event_gacya_idx, which is not reset here; only entries
	/// with mode 1 get a reveal.
	/// </summary>
	private IEnumerator event_gacya_char_disp(int aNextPha)
	{
		List<ParamGacyaResult> list = m_GacyaResultList.GetList();
		if (event_gacya_idx < list.GetCount()) {

			// タップ後時間
			ev_tap_wait_time = DateTime.Now.AddSeconds(0.5f);

			while (event_gacya_idx < list.GetCount()) {
				if (list[event_gacya_idx].mode == 1) {
					m_GacyaNextTrg = false;
					RareType rareType = list[event_gacya_idx].rareType;

					// Resets the fields to the hidden, off-screen start before the band coroutine
					// chains the later steps.
					m_GacyaResultGirlImage.Make(list[event_gacya_idx].id, false, KEY_DIR_26, 1218, 252, 164, 0);
					m_GacyaResultCharAlpha = 0;
					m_GacyaResultCharWinOffsetX = -5000;
					m_GacyaResultCharEfeOffsetX = 11;
					m_GacyaResultCharEfeEnable = false;
					m_GacyaResultRankAlpha = 0;
					m_GacyaResultRankScale = 100;
					m_GacyaResultWinAlpha = 100;
					m_GacyaResultObiPtnA = -1;
					m_GacyaResultObiPtnB = -1;
					m_GacyaResultObiOffsetX = 1136;
					m_GacyaResultObiScale = 100;
					LinkedList<CCoroutine> colList = new LinkedList<CCoroutine>();
					colList.AddLast(new CCoroutine(event_gacya_obi_move(colList, rareType)));
					// The coroutines append new nodes to colList while it is being walked. Walking
					// by Next reaches them in the same frame. The intro runs until a skip tap sets
					// m_GacyaNextTrg.
					while (!m_GacyaNextTrg) {
						LinkedListNode<CCoroutine> co = colList.First;
						while (co != null) {
							co.Value.Exec();
							co = co.Next;
						}
						yield return null;
					}
					colList.Clear();

					// フェードアウトスキップならヒダリーに移動
					bool isFadeOutSkip = (m_GacyaResultGirlImage.OffsetX != 0);
					m_GacyaResultGirlImage.OffsetX = 0;
					m_GacyaResultCharAlpha = 100;
					m_GacyaResultCharWinOffsetX = 0;
					m_GacyaResultCharEfeOffsetX = 0;
					m_GacyaResultCharEfeEnable = true;
					m_GacyaResultRankAlpha = 100;
					m_GacyaResultRankScale = 100;
					m_GacyaResultWinAlpha = 100;
					m_GacyaResultObiOffsetX = 0;
					m_GacyaResultObiScale = 100;
					event_gacya_stop_halo();

					if (!isFadeOutSkip) {
						colList.AddLast(new CCoroutine(event_gacya_obi_close(colList)));
						colList.AddLast(new CCoroutine(event_gacya_char_alpha(colList, false, () => m_GacyaResultCharAlpha, val => {m_GacyaResultCharAlpha = val;})));
						colList.AddLast(new CCoroutine(event_gacya_char_alpha(colList, false, () => m_GacyaResultRankAlpha, val => {m_GacyaResultRankAlpha = val;}))); 
						colList.AddLast(new CCoroutine(event_gacya_char_alpha(colList, false, () => m_GacyaResultWinAlpha, val => {m_GacyaResultWinAlpha = val;})));
						// Fades the band, character, rank and window in parallel; the loop ends on
						// the first frame where every Exec returns false.
						while (true) {
							bool isNotEnd = false;
							LinkedListNode<CCoroutine> co = colList.First;
							while (co != null) {
								isNotEnd |= co.Value.Exec();
								co = co.Next;
							}
							if (!isNotEnd) {
								break;
							}
							yield return null;
						}
						colList.Clear();
					}
				}
				++event_gacya_idx;
			}
		}

		eve_pha = aNextPha;
		yield return null;
	}

	/// <summary>
	/// Eases from start to end slowly at first, then fast. With start 150, end 100 and value 0.5 it
	/// gives 150 + 50 × (0.866 − 1) ≈ 143.3. Callers clamp value to at most 1.
	/// </summary>
	private float event_gacya_easeInCirc(float start, float end, float value) {
		end -= start;
		return (-end * (Mathf.Sqrt(1f - value * value) - 1) + start);
	}

	private float event_gacya_linear(float start, float end, float value) {
		return Mathf.Lerp(start, end, value);
	}

	// 帯出現
	private IEnumerator event_gacya_obi_move(LinkedList<CCoroutine> aColList, RareType aRare)
	{
		// 帯移動
		float initScale = eve_hensu_get("獲得キャラ帯初期スケール");
		float slideTime = eve_hensu_get("獲得キャラ帯スライド時間");
		float openTime = eve_hensu_get("獲得キャラ帯オープン時間");
		// SR, SSR/UR, and every other rarity each get their own pair of band sprites.
		if (aRare == RareType.SR) {
			m_GacyaResultObiPtnA = 959;
			m_GacyaResultObiPtnB = 960;
		} else if (aRare == RareType.SSR || aRare == RareType.UR) {
			m_GacyaResultObiPtnA = 957;
			m_GacyaResultObiPtnB = 958;
		} else {
			m_GacyaResultObiPtnA = 961;
			m_GacyaResultObiPtnB = 962;
		}
		m_GacyaResultObiOffsetX = 1136;
		m_GacyaResultObiScale = initScale;
		yield return null;
		float offsetValue = 0;
		while( m_GacyaResultObiOffsetX != 0 ) {
			// Progress grows by deltaTime × 1000 / slideTime, so slideTime is in milliseconds. At
			// progress 0.5 the offset is 568, and at 1 it reaches 0, which ends the loop.
			offsetValue += Time.deltaTime * 1000 / slideTime;
			if( offsetValue > 1f ) {
				offsetValue = 1f;
			}
			m_GacyaResultObiOffsetX = (int)event_gacya_linear(1136, 0, offsetValue);
			yield return null;
		}

		// 帯開き途中で止まる
		float waitSec = eve_hensu_get("獲得キャラ帯待ち時間") / 1000f;
		if (waitSec > 0) {
			yield return CCoroutine.Seconds(waitSec);
		}
		// 帯開く
		offsetValue = 0;
		// The band opens from initScale to 100; at value 1 the ease returns the end value.
		while( m_GacyaResultObiScale < 100f ) {
			offsetValue += Time.deltaTime * 1000 / openTime;
			if( offsetValue > 1f ) {
				offsetValue = 1f;
			}
			m_GacyaResultObiScale = event_gacya_easeInCirc(initScale, 100f, offsetValue);
			yield return null;
		}

		// Chains the character slide and its fade-in into the same list that event_gacya_char_disp
		// is stepping.
		aColList.AddLast(new CCoroutine(event_gacya_char_move(aColList, aRare)));
		aColList.AddLast(new CCoroutine(event_gacya_char_alpha(aColList, true, () => m_GacyaResultCharAlpha, val => {m_GacyaResultCharAlpha = val;})));
		yield break;
	}

	// 魔法少女移動
	private IEnumerator event_gacya_char_move(LinkedList<CCoroutine> aColList, RareType aRare)
	{
		// 魔法少女とか
		int offsetX = eve_hensu_get("獲得キャラ魔法少女初期オフセットX");
		float offsetTime = eve_hensu_get("獲得キャラ魔法少女出現時間");
		int winOffsetX = eve_hensu_get("獲得キャラ情報ウィンドウ初期オフセットX");
		int efeOffsetX = 11;
		float val = 0f;
		m_GacyaResultGirlImage.OffsetX = offsetX;
		m_GacyaResultCharWinOffsetX = winOffsetX;
		m_GacyaResultCharEfeOffsetX = efeOffsetX;
		m_GacyaResultCharEfeEnable = true;
		// One shared progress value moves the girl, the window and the 3D effect offsets together.
		while( m_GacyaResultGirlImage.OffsetX != 0 || m_GacyaResultCharWinOffsetX != 0) {
			val += Time.deltaTime * 1000 / offsetTime;
			if( val > 1f ) {
				val = 1f;
			}
			m_GacyaResultGirlImage.OffsetX = (int)event_gacya_easeInCirc(offsetX, 0, val);
			m_GacyaResultCharWinOffsetX = (int)event_gacya_easeInCirc(winOffsetX, 0, val);
			m_GacyaResultCharEfeOffsetX = (int)event_gacya_easeInCirc(efeOffsetX, 0, val);
			yield return null;
		}

		event_gacya_play_halo(aRare);

		// 待ち
		float waitSec = eve_hensu_get("獲得キャラランク出現待ち") / 1000.0f;
		if (waitSec > 0f) {
			yield return CCoroutine.Seconds(waitSec);
		}

		// ランク出現
		if (aRare == RareType.SSR || aRare == RareType.UR) {
			aColList.AddLast(new CCoroutine(event_gacya_rank_scale_s()));
		} else {
			aColList.AddLast(new CCoroutine(event_gacya_rank_scale_a()));
		}
		yield break;
	}

	private IEnumerator event_gacya_rank_scale_a()
	{
		m_GacyaResultRankScale = 100;
		m_GacyaResultRankAlpha = 0;
		yield return null;
		
		// Fades the rank icon in from 0 to 100 over this many milliseconds.
		int time = eve_hensu_get("獲得キャラAランクフェードイン時間");
		float val = 0;
		while( m_GacyaResultRankAlpha < 100 ) {
			val += Time.deltaTime * 1000 / time;
			if( val > 1f ) {
				val = 1f;
			}
			m_GacyaResultRankAlpha = event_gacya_easeInCirc(0, 100, val);
			yield return null;
		}
		m_GacyaResultRankAlpha = 100;
		yield return null;
	}

	private IEnumerator event_gacya_rank_scale_s()
	{
		float startScale = eve_hensu_get("獲得キャラSランク縮小前スケール");
		m_GacyaResultRankScale = startScale;
		m_GacyaResultRankAlpha = 100;
		yield return null;

		mdSoundSeReq(1, KEY_DIR_14);
		// Plays the SE and pushes ev_tap_wait_time 1.8 seconds ahead while the enlarged rank
		// shrinks back to 100.
		ev_tap_wait_time = DateTime.Now.AddSeconds(1.8f);
		int time = eve_hensu_get("獲得キャラSランク縮小時間");
		float val = 0;
		while( m_GacyaResultRankScale > 100 ) {
			val += Time.deltaTime * 1000 / time;
			if( val > 1f ) {
				val = 1f;
			}
			m_GacyaResultRankScale = event_gacya_easeInCirc(startScale, 100, val);
			yield return null;
		}
		m_GacyaResultRankScale = 100;
		yield return null;
	}

	private void event_gacya_play_halo(RareType aRare)
	{
		event_gacya_stop_halo();
		
		// Rarities other than SSR, UR and SR leave efeNum at 0, so no halo plays.
		int efeNum = 0;
		if (aRare == RareType.SSR || aRare == RareType.UR) {
			efeNum = eve_hensu_get("獲得キャラSエフェクト番号");
		} else if (aRare == RareType.SR) {
			efeNum = eve_hensu_get("獲得キャラAエフェクト番号");
		} else {
		}
		if (efeNum != 0) {
			m_GacyaResultCharEfeName = CBtlEffect.Play(efeNum, eve_hensu_get("獲得キャラエフェクト位置X"), eve_hensu_get("獲得キャラエフェクト位置Y"));
		}
	}

	private void event_gacya_stop_halo()
	{
		if (!string.IsNullOrEmpty(m_GacyaResultCharEfeName)) {
			CBtlEffect.Stop(m_GacyaResultCharEfeName);
			// Cleared so a second stop call does nothing.
			m_GacyaResultCharEfeName = string.Empty;
		}
	}

	private IEnumerator event_gacya_char_alpha(LinkedList<CCoroutine> aColList, bool aIsAlphaUp, Func<float> aGeter, Action<float> aSeter)
	{
		// 魔法少女とか
		float fadeInTime = eve_hensu_get("獲得キャラ魔法少女フェード時間");
		if (aIsAlphaUp) {
			while (true) {
				float alpha = aGeter();
				// Changes alpha linearly by 100 per fadeInTime ms: 500 ms at a deltaTime of 0.016
				// adds 3.2 per frame. The getter and setter let one routine drive any alpha field.
				alpha += 100f * Time.deltaTime * 1000 / fadeInTime;
				if (alpha >= 100) {
					alpha = 100;
				}
				aSeter(alpha);
				if (alpha >= 100) {
					break;
				}
				yield return null;
			}
		} else {
			while (true) {
				float alpha = aGeter();
				alpha -= 100f * Time.deltaTime * 1000 / fadeInTime;
				if (alpha <= 0) {
					alpha = 0;
				}
				aSeter(alpha);
				if (alpha <= 0) {
					break;
				}
				yield return null;
			}
		}
		yield break;
	}

	private IEnumerator event_gacya_obi_close(LinkedList<CCoroutine> aColList)
	{
		// 帯閉じる
		float fadeInTime = eve_hensu_get("獲得キャラ魔法少女フェード時間");
		float val = 0f;
		m_GacyaResultObiOffsetX = 0;
		m_GacyaResultObiScale = 100;
		while (m_GacyaResultObiScale > 0f) {
			val += Time.deltaTime * 1000 / fadeInTime;
			if( val > 1f ) {
				val = 1f;
			}
			// easeInCirc(100, 0, 1) returns exactly 0, so the loop ends.
			m_GacyaResultObiScale = event_gacya_easeInCirc(100f, 0f, val);
			yield return null;
		}
	}

	private void event_gacya_result_ctrl()
	{
		// Run returning true means an entry was picked. An in-range pick with ButtonResult 0
		// applies the lock change and reads the lock state back into the entry.
		if (_gacyaResultScrollList.Run()) {
			int result = _gacyaResultScrollList.Result;
			if (0 <= result && result < m_GacyaResultList.GetList().Count &&
				 _gacyaResultScrollList.ButtonResult == 0) {
				m_CheckGacyaResult = m_GacyaResultList.GetList()[result];
				gacya_item_lock_set(m_CheckGacyaResult.mode, m_CheckGacyaResult.idx);
				m_CheckGacyaResult.lock_flg = gacya_item_lock_chk(m_CheckGacyaResult.mode, m_CheckGacyaResult.idx);
			}
		} else if ( mdTapCtrl(ref event_back_tap) == event_back_tap[0].result ) {
			touch_particle_draw_req();
			// Goes to the bonus dialogs only when there are bonuses; otherwise it goes straight to
			// teardown.
			eve_pha = m_GacyaResultList.GetBonus().Count > 0 ? 11 : 10;
		}
	}
}
