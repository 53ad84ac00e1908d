/*
 * Holds the flags and counters GSYS shares for pausing, render waits, BGM return and resource
 * unloading. It also holds the 209-slot tables of 3D objects with their FBX and motion names, and
 * a few helpers that only pass text on to Unity's log.
 */
using System;
using UnityEngine;

// GSYS's frame, pause, render and resource state, read by Update and the pause messages.
public partial class GSYS {

	// 描画・一時停止
	public int pause_render_flg;
	public int render_wait_exec_flg;
	public int render_wait_flg;
	public int render_wait_flg_pre;
	public int focus_pause_snd_req;
	public int focus_pause;
	public int focus_pause_bgm_wait;
	public int next_bgm_fukki;
	public int gsys_first_font_init_flg;
	public int pause_draw_cnt;
	public int pause_draw_fill_cnt;
	public int back_bgm = -1;
	public int draw_pause;
	public int next_pause_on;
	public int sys_pause_flg;
	public int sys_pause_cnt;
	public int game_cnter;
	public int next_deleteGameObject_flg;
	public int game_init_wait;
	public int unresource_cnt;
	public int req_unload_flg;

	// 一フレームに一度だけ描くものの印 (Update が毎フレーム消す)
	public static int one_anime_draw;
	public static int draw_girl_cnt_flg;
	public static int res_unload_req_flg;
	public static int res_unload_dis_cnt;
	public static int not_render_cnt;
	public static int next_gc_flg;

	// 3D オブジェクトの型と実体
	public static GameObject[] gobj3d_tbl = new GameObject[209];
	public static GameObject[] cobj_data_obj = new GameObject[209];
	public static string[] keep_read_fbx_name = new string[209];
	public static string[] cobj_ply_motion_name = new string[209];
	public static bool emy_tex_png_flg;
	public static bool btl_release_tex_flg;
	public static bool btl_release_tex_flg2;
	public static bool game_btl_flg;

	public static gameSystem.CErrorWindow error_window;

	public const string ADID_ZUKAN = "zukan";

	// 次の Update を黒で埋めて描き終わりを待つ
	public void drender_wait() {
		// The counter is incremented, not set, so repeated calls add up instead of overwriting
		// each other.
		pause_render_flg++;
		render_wait_exec_flg = 1;
	}

	public static void LogFile(string str) {
		Debug.Log(str);
	}

	/// <summary>
	/// Both helpers only write to Unity's console log; LogFile creates no file of its own.
	/// </summary>
	public static void ErrorPut(string str) {
		Debug.LogError(str);
	}

	// 広告計測のイベント (計測 SDK は無いので記録だけ)
	public static void adjust_req(string event_id) {
		Debug.Log("adjust " + event_id);
	}
}
