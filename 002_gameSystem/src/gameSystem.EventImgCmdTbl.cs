/*
 * Runs image command tables for event scenes. A request looks up a table by its numeric name and
 * hands it to the line image entry for a label. Each control pass then runs one command string for
 * every ready entry and advances that entry's index.
 */
using UnityEngine;
using System;
using UnityEngine.Experimental.Networking;
using UnityEngine.SceneManagement;	//更新

using System.Xml.Serialization;
using LitJson;
using Ionic.Zlib;


public partial class gameSystem {
	void eve_img_cmd_tbl_req(string label, string tbl_name, bool wait) {
		GameLib gl = gameLibWork;
		int idx = get_line_image_tbl(label);
		if (idx >= 0) {
			// tbl_name must parse as an integer index, otherwise int.Parse throws.
			int tidx = int.Parse(tbl_name);
			string[] t = eve_img_cmd_tbl[tidx];
			line_eve_img_tbl[idx].cmd_tbl_set(t, 0);

			if (wait) {
				eve_img_cmd_tbl_wait = wait;
			}
		}
	}
	
	void eve_img_cmd_tbl_ctrl() {
		bool wait = false;
		for (int i = 0, len = line_eve_img_tbl.Length; i < len; i++) {
			EVE_IMG_TBL img_tbl = line_eve_img_tbl[i];
			if (null != img_tbl.cmd_tbl) {
				if ((0 == line_eve_wait) && 
					(!timer_now(ref line_eve_waitf)) && 
					(img_tbl.cmd_chk)) {
					if (img_tbl.cmd_idx < img_tbl.cmd_tbl.Length) {
						eve_img_cmd_tbl_label = img_tbl.label;
						eve_img_cmd_tbl_exec(img_tbl);
						img_tbl.cmd_idx++;
						wait = true;
					}
					else {
						img_tbl.cmd_tbl_clr();
					}
				}
				else {
					// An entry that is not ready still counts as pending, so eve_img_cmd_tbl_act
					// stays true.
					wait = true;
				}
			}
		}
		eve_img_cmd_tbl_act = wait;
		eve_img_cmd_tbl_label = string.Empty;
	}

	void eve_img_cmd_tbl_exec(EVE_IMG_TBL img_tbl) {
		if (img_tbl.cmd_idx < img_tbl.cmd_tbl.Length) {
			string str = img_tbl.cmd_tbl[img_tbl.cmd_idx];
			for (int i = 0;i < str.Length;i++) {
				char src = str[i];
				if (src.Equals('%')) {
					// Takes the text from this '%' through the next one, so "%a,b%" gives fs =
					// {"a","b"}.
					string flag = str.Substring(i, (str.IndexOf("%", i + 1) + 1) - i);
					string flag_tmp = flag.Substring(1, flag.Length - 2);
					string[] fs = flag_tmp.Split(',');
					eve_img_cmd_calc(fs);
					// Skips past the closing '%'.
					i += flag.Length - 1;
				}
			}
		}
	}

	/// <summary>
	/// Returns bit flags, so "BOLD SHADOW" gives 2|8 = 10.
	/// </summary>
	int eve_ds_type_get(string str) {
		int type = 0;
		if (str.IndexOf("CENTER") >= 0) {
			type |= 1;
		}
		if (str.IndexOf("BOLD") >= 0) {
			type |= 2;
		}
		if (str.IndexOf("EDGE") >= 0) {
			type |= 4;
		}
		if (str.IndexOf("SHADOW") >= 0) {
			type |= 8;
		}
		return type;
	}

	string eve_img_label_get(string label) {
		// An empty label resolves to the entry being run, which is set only during
		// eve_img_cmd_tbl_ctrl.
		if (label.Equals(string.Empty)) {
			label = eve_img_cmd_tbl_label;
		}
		return label;
	}
}
