using System;
using UnityEngine;

// GSYS's own download slots and the base URLs. The start sets base_download_urlw and
// base_download_csv_urlw to the server stand-in's folders; game_sys_init adds the version folder.
public partial class GSYS {

	public static string base_download_urlw = string.Empty;
	public static string base_download_csv_urlw = string.Empty;
	public static string base_download_url = string.Empty;
	public static string base_download_csv_url = string.Empty;
	public static string base_assets = string.Empty;

	public static long gsys_total_download;
	public static byte[] gsys_download_bytes;
	public static int gsys_now_download_flg;
	public static string[] gsys_download_exec_url = new string[20];
	public static string[] gsys_download_exec_save = new string[20];
	public static int[] gsys_download_exec_flg = new int[20];
	public static int[] gsys_download_exec_mode = new int[20];
	public static int[] gsys_download_exec_cnt = new int[20];

	// バージョン情報: 素材は 番号,版,大きさ の三つ組、CSV は 名前,版 の二つ組を並べた "list"
	public static void get_version_file() {
		cgi_url_req(cgi_version, base_download_url + "version.json", null, set_list);
	}
	public static void get_version_file_csv() {
		cgi_url_req(cgi_version, base_download_csv_url + "version.json", null, set_list);
	}
	public static int get_version_file_wait() { return cgi_version.ret; }

	public static void save_version_no(int version_no, int csv_version_no) {
		PlayerPrefs.SetInt("version_no", version_no);
		PlayerPrefs.SetInt("csv_version_no", csv_version_no);
		PlayerPrefs.Save();
	}
}
