/*
 * Runs line-based scenario scripts. md_script_fileSet loads a text resource into line_eve_script
 * and moves each %CMDTBL% block into eve_img_cmd_tbl. line_event_code is then called once per
 * frame: it runs the image command tables first, and returns early while any wait is pending
 * (frame count, timer, tutorial, download, pause, image table, a message awaiting a tap, a fade or
 * a move). Otherwise it executes lines, and line_eve_exec_line hands each %...% command to
 * line_eve_cmd, falling back to eve_img_cmd_calc. It stops at the first line that leaves dialogue
 * text, which line_eve_msg_set shows and then waits on. Script variables live in _eveHensu and
 * read as 0 when unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	イベント（シナリオスクリプト）の状態と命令
public partial class gameSystem
{
	//	スクリプトの行。一行は「%命令,引数,...%」の並びと、その後ろのセリフ。
	//	「%LABEL,名前%」がジャンプ先、セリフは「名前|一行目/二行目/三行目」。
	private string[] line_eve_script = new string[0];
	/// <summary>
	/// One string array per %CMDTBL% ... %CMDTBL_END% block, in file order, filled by
	/// md_script_fileSet.
	/// </summary>
	private string[][] eve_img_cmd_tbl = new string[0][];
	private EVE_ADV[][] line_eve_adv_tbl = new EVE_ADV[0][];

	private int eve_pha;
	private int event_step;
	private string event_type = string.Empty;
	private float event_alpha;
	private bool event_bg_draw;
	private int event_sel_idx;
	private int event_sel_id;
	private int event_gacya_sel_idx;
	private int event_kakusei_sel_idx = -1;
	private Pos2Int event_kakusei_sel_pos;
	private int event_compose_level = -1;
	private float event_cam_fview = 30f;
	private bool event_chr_fade_flg;
	private string eve_ease_type = "linear";
	private int eve_old_bgm_no = -1;
	/// <summary>
	/// These fields are static, so every gameSystem instance shares them.
	/// </summary>
	private static int eve_old_sw;
	private static int eve_old_sh;
	private static int[] event_tex_no_tbl;
	private static EasyJSONU.CHR_DAT_TBL[] event_chr_dat_tbl;
	private static string[] event_lank_text_tbl;
	private string gacya_rank_text = string.Empty;

	private int adv_def_bgm_wait;
	private int adv_def_bgm = -1;
	private string m_sScriptId = string.Empty;
	private string[] m_aStrAdv;

	private int line_eve_num;
	private int line_eve_msg_mode;
	private int line_eve_end_pha = -1;
	private bool line_event_scrl_lock;
	private int line_eve_bgm = -1;
	private int line_eve_key_mode;
	private int line_eve_idx;
	private int line_eve_wait;
	private float line_eve_waitf;
	private bool line_eve_exit;
	private bool line_eve_pause;
	private bool line_eve_drag_wait;
	private bool line_eve_key_sel;
	private bool line_eve_key_sel_str;
	private int line_eve_key_sel_after;
	private string[] line_eve_sel_fmsg;
	private bool line_eve_key;
	private bool line_eve_move;
	private bool line_eve_fade;
	private int line_eve_key_wait;
	private int line_eve_key_act;
	private bool eve_result_wait;
	private bool eve_img_cmd_tbl_wait;
	private bool eve_img_cmd_tbl_act;
	private string eve_img_cmd_tbl_label = string.Empty;
	private bool eve_img_cmd_break;
	private bool eve_tuto_cmd_wait;
	private bool eve_data_cmd_wait;
	private string eve_data_cmd_type = string.Empty;

	private int line_eve_flash_timer = -1;
	private int line_eve_flash_col = 0xffffff;
	private int line_eve_fade_mode;
	private int line_eve_fade_col;
	private int line_eve_fade_timer;
	private int line_eve_fade_max = 1;
	private int line_eve_ptn = -1;
	private int line_eve_ptn_x;
	private int line_eve_ptn_y;
	private string line_eve_name = string.Empty;
	private bool line_eve_bg_col_flg;
	private int line_eve_bg_col;

	//	立ち絵の位置（左・中・右）
	private string[] line_eve_bup_s_pos = { "左", "中", "右" };
	private int[] line_eve_bup_muki = { 0, 0, 1 };
	/// <summary>
	/// Default x centres of the three stand slots on the 1136-wide screen: a quarter, half and
	/// three quarters of the width (284, 568, 852).
	/// </summary>
	private int[] line_eve_bup_def_cx = { 284, 568, 852 };
	private int[] line_eve_bup_def_cy = { 460, 460, 460 };
	private int[] line_eve_bup_num = new int[3];
	private int[] line_eve_bup_cx = new int[3];
	private int[] line_eve_bup_cy = new int[3];
	private int[] line_eve_bup_ox = new int[3];
	private int[] line_eve_bup_oy = new int[3];
	private int[] line_eve_bup_nx = new int[3];
	private int[] line_eve_bup_ny = new int[3];
	private int[] line_eve_bup_mmax = new int[3];
	private int[] line_eve_bup_mtimer = new int[3];
	private int[] line_eve_bup_taiki = new int[3];
	private int[] line_eve_bup_movt_taiki = new int[3];
	private int[] line_eve_bup_movt_idx = new int[3];
	private int[] line_eve_bup_movt_num = new int[3];
	private int[] line_eve_fuki_num = new int[3];
	//	動き方 [種類][段階] = { 移動X, 移動Y, フレーム数 }
	private int[][][] line_eve_bup_movt = {
		new int[][] { new int[] { 0, 0, 1 } },
		new int[][] { new int[] { 0, -16, 4 }, new int[] { 0, 16, 4 } },
		new int[][] { new int[] { -16, 0, 3 }, new int[] { 32, 0, 3 }, new int[] { -16, 0, 3 } },
	};
	private int[] line_eve_bup_ptbl_num = new int[0];
	private short[][] line_eve_bup_ptbl = new short[0][];
	private bool line_eve_tex_flg;
	//	色の名前
	private string[] line_eve_s_col = { "WHI", "BLK", "RED", "GRE", "BLU", "MIZ", "YEL", "PUR" };
	/// <summary>
	/// Parallel to line_eve_s_col: the name at index i pairs with the 0xRRGGBB value at index i.
	/// </summary>
	private int[] line_eve_col = { 0xffffff, 0x000000, 0xff3030, 0x30ff30, 0x3060ff, 0x60ffff, 0xffff40, 0xc040ff };

	/// <summary>
	/// Three display rows, matching the three '/'-separated rows that line_eve_msg_set fills; any
	/// further rows are not shown.
	/// </summary>
	private string[] line_eve_msg = { string.Empty, string.Empty, string.Empty };
	private string[] line_eve_msg_old = { string.Empty, string.Empty, string.Empty };
	private int line_eve_msg_idx;
	private CEveMsgCtrl eve_msg_ctrl = new CEveMsgCtrl();
	private EVE_ACOUNT[] line_eve_acount = new EVE_ACOUNT[10];
	private int line_eve_acount_now;
	/// <summary>
	/// _newImgTbl fills all 32 entries, so callers can index the table without null checks.
	/// </summary>
	private EVE_IMG_TBL[] line_eve_img_tbl = _newImgTbl();
	private int eve_img_hanten_flg_set = -1;

	/// <summary>
	/// eve_sel_idx_get scans these ten slots by name.
	/// </summary>
	private EVE_SEL[] line_eve_sel = new EVE_SEL[10];
	private int line_eve_sel_now = -1;
	private int line_eve_sel_cnt;
	private int line_eve_sel_idx;
	private int line_eve_sel_str_now = -1;
	private string[] line_eve_sel_ans = new string[10];
	private int[] eve_sel_point = new int[10];
	private List<string> eve_sel_str = new List<string>();

	private EVE_DRAG[] line_eve_drag = new EVE_DRAG[8];
	private int line_eve_drag_idx;
	private int line_eve_drag_now = -1;
	private EVE_DROP[] line_eve_drop = new EVE_DROP[8];
	private int line_eve_drop_idx;
	private int line_eve_drop_now = -1;
	private EVE_ADV[] eve_adv_tbl = new EVE_ADV[0];
	private int eve_adv_tbl_idx;
	private int eve_adv_level;
	private string eve_adv_ans = "-";
	private int eve_adv_area;

	private int m_dialog_on;
	private List<string> m_MsgList;
	private List<string> m_NameList;
	private List<string> m_ScrollText;
	private int m_iCount;
	private int m_iMsgMode;
	private bool m_bOneShot;
	private bool m_bDialog;
	private int m_iDialogX;
	private int m_iDialogY;
	private int m_iDialogDsType;
	private int m_iDialogMsgOfX = 32;
	private int m_iDialogMsgOfY = 32;
	private int m_iCapPosX;
	private int m_iCapPosY;
	private int m_iCapFontSize = 24;
	private bool m_iCapFontSizeSet;
	private int m_iCapDsType;
	private int m_iCapLineCnt;
	private int m_iCapKaigyoOfs = 8;
	//	流れる文字（m_iMsgMode 2）
	private int m_iScrSize = 24;
	private int m_iInterval = -1;
	private float m_fScrOfs;
	private float m_fScrSpd = 1f;

	//	画面フェード（event_gacya_fade_start）
	private float ev_fade_r, ev_fade_g, ev_fade_b, ev_fade_a;
	private float obj_ev_fade_r, obj_ev_fade_g, obj_ev_fade_b, obj_ev_fade_a;
	private float obj_ev_fade_spd = 1f;
	private float obj_ev_fade_r_spd, obj_ev_fade_g_spd, obj_ev_fade_b_spd, obj_ev_fade_a_spd;
	private int ev_screen_fade_flg;

	/// <summary>
	/// Script variables keyed by name. HENSU sets them, and eve_hensu_get reads a missing name as
	/// 0.
	/// </summary>
	private Dictionary<string, int> _eveHensu = new Dictionary<string, int>();
	private int eve_loop_cnt;
	private int[] eve_img_num = new int[4];
	private int eve_snd_wait_no = -1;
	private float eve_snd_wait;
	private GameObject[] eve_para_win_gobj = new GameObject[8];
	private int eve_gauge_lock_bit;
	private bool eve_gauge_lock_flg;
	private DateTime ev_tap_wait_time;
	private bool isSkipCancel;

	/// <summary>
	/// Builds a 32-entry table with every slot already constructed.
	/// </summary>
	private static EVE_IMG_TBL[] _newImgTbl()
	{
		EVE_IMG_TBL[] tbl = new EVE_IMG_TBL[32];
		for (int i = 0; i < tbl.Length; i++) tbl[i] = new EVE_IMG_TBL();
		return tbl;
	}

	//	スクリプトファイルを読む（Resources/script/<id>.txt）
	private void md_script_fileSet(string aScrId)
	{
		// Resources.Load returns null for a missing asset, which sends control to the else branch
		// below.
		TextAsset asset = Resources.Load<TextAsset>("script/" + aScrId);
		List<string> lines = new List<string>();
		List<string[]> tbls = new List<string[]>();
		if (asset != null)
		{
			List<string> tbl = null;
			// Carriage returns are stripped so CRLF and LF files split the same way. Each line is
			// trimmed, and blank lines and lines starting with // are dropped.
			foreach (string raw in asset.text.Replace("\r", string.Empty).Split('\n'))
			{
				string s = raw.Trim();
				if (s.Length == 0 || s.StartsWith("//")) continue;
				//	「%CMDTBL%」から「%CMDTBL_END%」までは CTBL 命令で動かすコマンドテーブル
				if (s == "%CMDTBL%") { tbl = new List<string>(); continue; }
				// A stray %CMDTBL_END% with no open table is ignored. Lines after a %CMDTBL% that
				// is never closed stay in tbl and are never added to either array.
				if (s == "%CMDTBL_END%") { if (tbl != null) tbls.Add(tbl.ToArray()); tbl = null; continue; }
				if (tbl != null) tbl.Add(s); else lines.Add(s);
			}
		}
		else
		{
			MdDebug.Log("script not found: " + aScrId);
			// A missing script becomes the single line %END%, so line_event_now is true until the
			// first line_event_code runs it.
			lines.Add("%END%");
		}
		line_eve_script = lines.ToArray();
		eve_img_cmd_tbl = tbls.ToArray();
		// Only the read position and the exit flag are reset here; the wait flags keep their
		// values.
		line_eve_idx = 0;
		line_eve_exit = false;
	}

	//	イベントが動いているか
	private bool line_event_now()
	{
		// An empty script counts as not running, even when line_eve_exit is false.
		return !line_eve_exit && line_eve_script.Length > 0;
	}

	/// <summary>
	/// Clears every wait that line_event_code checks except eve_img_cmd_tbl_wait, line_eve_fade and
	/// line_eve_move, and ends the typewriter so the message shows in full.
	/// </summary>
	private void line_event_wait_clr()
	{
		line_eve_wait = 0;
		timer_set(ref line_eve_waitf, 0);
		line_eve_key = false;
		line_eve_pause = false;
		eve_tuto_cmd_wait = false;
		eve_data_cmd_wait = false;
		eve_msg_ctrl.end();
	}

	/// <summary>
	/// Returns the first line at or after aStart that starts with %LABEL,name%, or -1. The closing
	/// % is part of the key, so the label "A" does not match "%LABEL,AB%". With duplicate labels,
	/// the earliest one wins.
	/// </summary>
	private int line_eve_label_idx_get(string aLabel, int aStart)
	{
		string key = "%LABEL," + aLabel + "%";
		for (int i = Math.Max(aStart, 0); i < line_eve_script.Length; i++)
		{
			if (line_eve_script[i].StartsWith(key)) return i;
		}
		return -1;
	}

	/// <summary>
	/// An unknown label leaves line_eve_idx unchanged, so the script continues with the line after
	/// the GOTO.
	/// </summary>
	private void line_eve_label_go(string aLabel)
	{
		int idx = line_eve_label_idx_get(aLabel, 0);
		if (idx != -1)
		{
			line_eve_idx = idx;
			eve_msg_next();
		}
	}

	//	一フレーム分スクリプトを進める
	private void line_event_code()
	{
		// The image command tables run before any wait check, so they keep moving while the script
		// waits and even after it has exited.
		eve_img_cmd_tbl_ctrl();
		if (line_eve_exit) return;
		// Each frame with a counter above zero uses up one frame of the wait and runs nothing
		// else.
		if (line_eve_wait > 0) { line_eve_wait--; return; }
		if (timer_now(ref line_eve_waitf)) { timer_chk(ref line_eve_waitf); return; }
		//	TUTO_WAIT: チュートリアルの待ち（ボタン・ターン・モーションなど）が終わるまで
		if (eve_tuto_cmd_wait)
		{
			if (event_tutorial_act_chk()) return;
			eve_tuto_cmd_wait = false;
		}
		//	DATA_WAIT: ダウンロードが終わるまで
		if (eve_data_cmd_wait)
		{
			// Execution stays here for as long as data_download_chk returns 1.
			if (data_download_chk() == 1) return;
			eve_data_cmd_wait = false;
		}
		if (line_eve_pause) return;
		if (eve_img_cmd_tbl_wait)
		{
			if (eve_img_cmd_tbl_act) return;
			eve_img_cmd_tbl_wait = false;
		}
		// While a message is up, only a frame whose joyTrg has the _KEY_DIR_SELECT bit goes on.
		// The first tap during the typewriter shows the full text, and the next tap moves on.
		if (line_eve_key)
		{
			//	セリフ表示中：タップで全文表示、全文ならタップで次へ
			if ((gameLibWork.joyTrg & _KEY_DIR_SELECT) == 0) return;
			if (eve_msg_ctrl.now()) { eve_msg_ctrl.end(); return; }
			line_eve_key = false;
			eve_msg_next();
		}
		// An image fade or move blocks further lines, but only after the tap handling above.
		if (line_eve_fade || line_eve_move) return;

		// Lines with only commands run back to back in one frame. "%BGM,3%%SE,1%" yields no text,
		// so the next line runs too; "%NAME,A%Hi" stops here with "Hi".
		while (line_eve_idx < line_eve_script.Length && !line_eve_exit)
		{
			// The index is advanced before the line runs, so a GOTO that sets line_eve_idx decides
			// which line comes next.
			string line = line_eve_script[line_eve_idx++];
			// Cleared for each line; GOTO and image commands set it to stop the loop after their
			// own line.
			eve_img_cmd_break = false;
			string msg = line_eve_exec_line(line);
			if (msg.Length > 0)
			{
				line_eve_msg_set(msg);
				break;
			}
			// Any wait set by this line ends the loop, and the next frames pick it up at the
			// checks above.
			if (eve_img_cmd_break || line_eve_wait > 0 || timer_now(ref line_eve_waitf) || eve_tuto_cmd_wait || eve_data_cmd_wait || line_eve_pause)
			{
				break;
			}
		}
		// The script exits only once the last line is passed and no message is waiting, so a final
		// dialogue line still waits for its tap.
		if (line_eve_idx >= line_eve_script.Length && !line_eve_key) line_eve_exit = true;
	}

	//	行の中の命令を全部実行し、残りのセリフを返す
	private string line_eve_exec_line(string aLine)
	{
		// Text outside %...% pairs is joined and trimmed. "%NAME,Ann%Hi %SE,1%there" runs NAME and
		// SE and returns "Hi there". A % with no partner keeps the remainder as text, so "50% off"
		// comes back unchanged.
		string rest = string.Empty;
		int i = 0;
		while (i < aLine.Length)
		{
			int s = aLine.IndexOf('%', i);
			if (s < 0) { rest += aLine.Substring(i); break; }
			int e = aLine.IndexOf('%', s + 1);
			if (e < 0) { rest += aLine.Substring(i); break; }
			rest += aLine.Substring(i, s - i);
			// Arguments are split on commas, so no argument can contain one.
			string[] p = aLine.Substring(s + 1, e - s - 1).Split(',');
			// Any command not handled in line_eve_cmd is passed on to the image command handler.
			if (!line_eve_cmd(p))
			{
				eve_img_cmd_calc(p);
			}
			i = e + 1;
			// After END, the rest of the line is neither run nor returned.
			if (line_eve_exit) break;
		}
		return rest.Trim();
	}

	//	スクリプト本体の命令（画像などの命令は eve_img_cmd_calc）
	private bool line_eve_cmd(string[] p)
	{
		// Split always gives at least one element, so "%%" reaches the default and is passed on as
		// an empty command.
		switch (p[0])
		{
		case "LABEL":
			return true;
		case "END":
			line_eve_exit = true;
			return true;
		case "GOTO":
			if (1 < p.Length) line_eve_label_go(p[1]);
			// The loop breaks even when the label is not found.
			eve_img_cmd_break = true;
			return true;
		case "HENSU":
			if (2 < p.Length) eve_hensu_set(p[1], int_Parse(p[2]));
			return true;
		case "NAME":
			line_eve_name = (1 < p.Length) ? p[1] : string.Empty;
			return true;
		case "BGM":
			if (1 < p.Length)
			{
				line_eve_bgm = int_Parse(p[1]);
				// With a third argument, the BGM goes through eve_snd_wait_req with that float;
				// without it, it is requested at once.
				if (2 < p.Length) eve_snd_wait_req(line_eve_bgm, float_Parse(p[2]));
				else mdSoundBgmReq(line_eve_bgm);
			}
			return true;
		case "SE":
			if (1 < p.Length) Velroren.SndDrv.se_req_num(eve_se_num_get(p[1]));
			return true;
		case "BG_COL":
			if (1 < p.Length) line_event_bg_col_set(get_eve_col(p[1]));
			return true;
		case "BG_CLR":
			eve_bg_col_clr();
			return true;
		case "FLASH":
			line_eve_flash_col = (1 < p.Length) ? get_eve_col(p[1]) : 0xffffff;
			// Setting the timer to 0 starts the flash.
			line_eve_flash_timer = 0;
			return true;
		case "FADE":
			//	%FADE,モード(1:明ける 2:暗くなる),フレーム数,色%
			line_eve_fade_mode = (1 < p.Length) ? int_Parse(p[1]) : 1;
			// Defaults to 30 frames and never goes below 1. "%FADE,2%" gives mode 2, 30 frames and
			// colour 0.
			line_eve_fade_max = Math.Max((2 < p.Length) ? int_Parse(p[2]) : 30, 1);
			line_eve_fade_col = (3 < p.Length) ? get_eve_col(p[3]) : 0;
			line_eve_fade_timer = 0;
			line_eve_fade = true;
			//	画面全体も同じ色から明ける・同じ色へ暗くなる（c・e・m のスクリプトは暗い画面から始まる）
			event_gacya_fade_start((line_eve_fade_col >> 16) & 0xff, (line_eve_fade_col >> 8) & 0xff, line_eve_fade_col & 0xff, (line_eve_fade_mode == 2) ? 255 : 0, line_eve_fade_max);
			return true;
		case "MSG_MODE":
			m_iMsgMode = (1 < p.Length) ? int_Parse(p[1]) : 0;
			return true;
		case "SCROLL":
			//	%SCROLL,文字の大きさ,速さ,一行目/二行目/...% 下から上へ流し終わるまで止まる
			m_iMsgMode = 2;
			m_iScrSize = (1 < p.Length) ? int_Parse(p[1]) : 24;
			m_fScrSpd = (2 < p.Length) ? float_Parse(p[2]) : 1f;
			// Rows are split on '/'. With no third argument the list is empty.
			m_ScrollText = new List<string>((3 < p.Length) ? p[3].Split('/') : new string[0]);
			m_fScrOfs = 0f;
			// The script stays paused until line_eve_pause is cleared, for example by
			// line_event_wait_clr.
			line_eve_pause = true;
			return true;
		case "SEL":
			//	%SEL,答え1,答え2,...% 次の行以降「%LABEL,答え%」へ分かれる
			eve_sel_str_clr();
			// Answers are kept in order. "%SEL%" with none leaves line_eve_key_sel_str false.
			for (int i = 1; i < p.Length; i++) eve_sel_str.Add(p[i]);
			line_eve_key_sel_str = eve_sel_str.Count > 0;
			line_eve_sel_str_now = 0;
			return true;
		}
		// false hands the command to eve_img_cmd_calc.
		return false;
	}

	//	セリフを表示してタップ待ちにする
	private void line_eve_msg_set(string aMsg)
	{
		eve_msg_clr();
		// Text before the first '|' becomes the speaker name. Without '|', the previous name
		// stays. "Ann|Hi/there" sets name Ann and rows "Hi", "there", "".
		int bar = aMsg.IndexOf('|');
		if (bar >= 0)
		{
			line_eve_name = aMsg.Substring(0, bar);
			aMsg = aMsg.Substring(bar + 1);
		}
		string[] rows = aMsg.Split('/');
		for (int i = 0; i < line_eve_msg.Length; i++)
		{
			line_eve_msg[i] = (i < rows.Length) ? rows[i] : string.Empty;
		}
		// The log keeps the whole message with slashes removed, including rows past the third. It
		// is written only when the lists exist.
		if (m_MsgList != null) m_MsgList.Add(aMsg.Replace("/", string.Empty));
		if (m_NameList != null) m_NameList.Add(line_eve_name);
		line_eve_key = true;
		line_eve_key_wait = 110;
		m_iCount = 0;
	}

	//	スクリプト変数
	private void eve_hensu_clr()
	{
		_eveHensu.Clear();
	}
	private int eve_hensu_get(string aName)
	{
		int v;
		// An unset name reads as 0, so eve_hensu_add on a new name starts from 0.
		return _eveHensu.TryGetValue(aName, out v) ? v : 0;
	}
	private void eve_hensu_set(string aName, int aValue)
	{
		_eveHensu[aName] = aValue;
	}
	private void eve_hensu_add(string aName, int aValue)
	{
		eve_hensu_set(aName, eve_hensu_get(aName) + aValue);
	}

	//	メッセージだけの選択肢
	private void eve_sel_str_clr()
	{
		// Clears the answers and marks no answer as current (-1).
		eve_sel_str.Clear();
		line_eve_key_sel_str = false;
		line_eve_sel_str_now = -1;
	}
	private int eve_sel_str_idx_get()
	{
		return (eve_sel_str.Count > 0) ? 0 : -1;
	}
	//	選択肢の空き枠（同じ名前があればそこ）を返す
	private int eve_sel_idx_get(string aName, string aLabel)
	{
		// Returns the slot already holding aName, keeping its old label. Otherwise it fills the
		// first slot with an empty name and counts it. Returns -1 when all ten are taken.
		int empty = -1;
		for (int i = 0; i < line_eve_sel.Length; i++)
		{
			if (line_eve_sel[i].name.Equals(aName)) return i;
			if (empty == -1 && line_eve_sel[i].name.Length == 0) empty = i;
		}
		if (empty != -1)
		{
			line_eve_sel[empty] = new EVE_SEL(aName, aLabel, empty);
			line_eve_sel_cnt++;
		}
		return empty;
	}

	private void event_work_clr()
	{
		event_step = 0;
		event_bg_draw = false;
		event_chr_fade_flg = false;
		line_eve_drag_idx = line_eve_drop_idx = 0;
		line_eve_drag_now = line_eve_drop_now = -1;
		// Fresh entries are made so every drag and drop slot is non-null after this.
		for (int i = 0; i < line_eve_drag.Length; i++) line_eve_drag[i] = new EVE_DRAG();
		for (int i = 0; i < line_eve_drop.Length; i++) line_eve_drop[i] = new EVE_DROP();
		ev_fade_r = ev_fade_g = ev_fade_b = ev_fade_a = 0;
		obj_ev_fade_r = obj_ev_fade_g = obj_ev_fade_b = obj_ev_fade_a = 0;
		_eveOverlay.Clear();
	}

	private void eve_img_num_clr()
	{
		// -1 in all four slots means no IDs are set.
		for (int i = 0; i < eve_img_num.Length; i++) eve_img_num[i] = -1;
	}
	//	演出の主役のID（魔法少女・魔法）
	private void eve_img_num_set(int aId)
	{
		// Slot 0 and the script variable "ID" are kept in step; eve_para_win_req shows "ID".
		eve_img_num[0] = aId;
		eve_hensu_set("ID", aId);
	}

	private void eve_loop_clr()
	{
		eve_loop_cnt = 0;
	}
	private void eve_loop_set(string aCnt)
	{
		eve_loop_cnt = int_Parse(aCnt);
	}
	private void eve_loop_calc(string aAdd)
	{
		eve_loop_cnt += int_Parse(aAdd);
	}

	//	%RESULT,名前% 演出の結果を返す
	private void event_result(string aName)
	{
		// The result is parsed to an int and stored under the variable "結果" for the script to
		// read.
		eve_result_wait = true;
		eve_hensu_set("結果", int_Parse(aName));
	}
	/// <summary>
	/// Ends the wait and the script together.
	/// </summary>
	private void event_result_end()
	{
		eve_result_wait = false;
		line_eve_exit = true;
	}
}
