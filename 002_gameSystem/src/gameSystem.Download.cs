using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The version check and the data download: the server's lists (download_file_ver_now: file number,
// version, ... three entries a file; download_file_csv_ver_now: sheet name, version), the versions
// on this device (download_file_ver: number, version; download_file_csv_ver: name, version), and
// the files fetched through GSYS's download (gsys_download_ctrl_req) into persistentDataPath.
public partial class gameSystem
{
	class DOWNLOAD_REQ
	{
		public int no;			// asset file number, -1 for a parameter sheet
		public string name;		// the sheet's name
		public string url;
		public string save;
		public string ver;
		public bool queued;		// handed to GSYS
	}

	public static int APL_SIZE_PAR;
	public static int WORKING_BUFFER_SIZE;
	public static string now_download_name;
	public static int version_info_get_flg;
	public static int csv_version_info_get_flg;
	public static int file_update_flg;			// a file update runs (file_update_wait)
	public static int file_update_cnt;			// files asked for, and done, since the last update began
	public static int file_update_finish_cnt;
	public static int file_kakin_list_get_flg;
	public static int csv_update_go;			// the parameter sheets are to be fetched when the assets are done
	public static int download_chk_mode;		// 1: download_file_req only counts (download_chk_mode_cnt)
	public static int download_chk_mode_cnt;
	public static int first_check_flg;
	public static int file_csv_update_flg;
	static List<DOWNLOAD_REQ> download_file;
	public static int download_error_flg;
	public static int download_action_end_cnt;
	public static int download_action_err_cnt;
	public static int download_action_req_cnt;
	public static DOWNLOAD_FILE_VER download_file_ver;
	public static DOWNLOAD_FILE_VER download_file_ver_now;
	public static DOWNLOAD_FILE_VER download_file_csv_ver;
	public static DOWNLOAD_FILE_VER download_file_csv_ver_now;
	public static int now_downloading;
	public static ArrayList system_AssetBundle;
	public static int draw_download_flg;
	public static int last_draw_download_flg;
	public static int md_menu_draw_download;
	public bool data_download_now;

	// pictures wanted from bundles (bundle_req_trans), made by bundle_req_trans_ctrl
	public static string[] bundle_img_req_name;
	public static string[] bundle_img_req_file_name;
	public static int[] bundle_img_req_no;
	public static int[] bundle_img_req_flg;
	public static int[] bundle_img_req_retry;
	public static int bundle_img_req_cnt;

	static string asset_ver_file { get { return Application.persistentDataPath + "/file_ver.txt"; } }
	static string csv_ver_file { get { return Application.persistentDataPath + "/csv_ver.txt"; } }

	// The bundle file of number no on this device (persistentDataPath/assets/assetsNNNNA.unity3d).
	public static string getBundleName(int no)
	{
		return Application.persistentDataPath + "/assets/" + string.Format("assets{0:0000}A.unity3d", no);
	}

	// The server's version of file no, or -1 when it is not on the server's list.
	public static int download_file_ver_check(int no)
	{
		int ver;
		if (download_file_ver_now == null || download_file_ver_now.file_ver_now == null) return -1;
		ArrayList l = download_file_ver_now.file_ver_now;
		for (int i = 0; i + 1 < l.Count; i += 3) {
			if (Convert.ToString(l[i]) == no.ToString()) {
				return int.TryParse(Convert.ToString(l[i + 1]), out ver) ? ver : -1;
			}
		}
		return -1;
	}

	// The version of entry key in a list of key, version pairs, or null.
	static string ver_find(DOWNLOAD_FILE_VER v, string key)
	{
		if (v == null || v.file_ver_now == null) return null;
		for (int i = 0; i + 1 < v.file_ver_now.Count; i += 2) {
			if (Convert.ToString(v.file_ver_now[i]) == key) return Convert.ToString(v.file_ver_now[i + 1]);
		}
		return null;
	}

	static void ver_set(DOWNLOAD_FILE_VER v, object key, object ver)
	{
		for (int i = 0; i + 1 < v.file_ver_now.Count; i += 2) {
			if (Convert.ToString(v.file_ver_now[i]) == Convert.ToString(key)) {
				v.file_ver_now[i + 1] = ver;
				return;
			}
		}
		v.file_ver_now.Add(key);
		v.file_ver_now.Add(ver);
	}

	// File no is to be fetched: mode 1 always, 99 when it is not here, 0 also when its version is old.
	static bool asset_need(int no, int mode)
	{
		int ver = download_file_ver_check(no);
		if (ver < 0) return false;
		return mode == 1 || !File.Exists(getBundleName(no)) || (mode == 0 && ver_find(download_file_ver, no.ToString()) != ver.ToString());
	}

	// Sheet name is to be fetched: it is not here or its version is old.
	static bool csv_need(string name)
	{
		int ver = chk_csv_version_num(name);
		return ver >= 0 && (!File.Exists(Application.persistentDataPath + "/" + name + ".csv") || ver_find(download_file_csv_ver, name) != ver.ToString());
	}

	static void download_req_add(DOWNLOAD_REQ req)
	{
		if (download_file == null) download_file = new List<DOWNLOAD_REQ>();
		if (download_file.Exists(r => r.save == req.save)) return;
		if (file_update_flg == 0) file_update_cnt = file_update_finish_cnt = 0;
		download_file.Add(req);
		download_action_req_cnt++;
		file_update_cnt++;
		file_update_flg = 1;
	}

	// Asks for asset file no (mode as asset_need); in download_chk_mode it is only counted.
	public static void download_file_req(int no, int mode)
	{
		if (!asset_need(no, mode)) return;
		if (download_chk_mode != 0) {
			download_chk_mode_cnt++;
			return;
		}
		string save = getBundleName(no);
		download_req_add(new DOWNLOAD_REQ { no = no, url = GSYS.base_download_url + Path.GetFileName(save), save = save, ver = download_file_ver_check(no).ToString() });
	}

	// Asks for the parameter sheet fname (<name>.csv) from url, kept in persistentDataPath.
	private void download_file_csv_req(string url, string fname)
	{
		string name = Path.GetFileNameWithoutExtension(fname);
		download_req_add(new DOWNLOAD_REQ { no = -1, name = name, url = url, save = Application.persistentDataPath + "/" + fname, ver = chk_csv_version_num(name).ToString() });
	}

	// The files still to come.
	public static int download_action_cnt_get()
	{
		return (download_file != null) ? download_file.Count : 0;
	}

	private void download_init()
	{
		GSYS.gsys_download_ctrl_init();
		download_file = new List<DOWNLOAD_REQ>();
		download_action_req_cnt = download_action_end_cnt = download_action_err_cnt = 0;
		download_error_flg = 0;
		now_download_name = "";
		download_version_init(0);
	}

	// Each frame: hands the requests to GSYS, keeps what it fetched and records the versions.
	// The number of files still to come.
	private int download_ctrl()
	{
		if (download_file == null) return 0;
		for (int i = download_file.Count - 1; i >= 0; i--) {
			DOWNLOAD_REQ req = download_file[i];
			if (!req.queued) {
				req.queued = GSYS.gsys_download_ctrl_req(req.url, req.save, 0) != 0;
				continue;
			}
			int st = GSYS.gsys_download_exec_chk(req.url);
			if (st == 1) {
				now_download_name = Path.GetFileName(req.save);
				continue;
			}
			if (st == 0) {
				// GSYS keeps what it fetched (and its slot) until it is written here.
				int slot = Array.IndexOf(GSYS.gsys_download_exec_url, req.url);
				if (slot >= 0) {
					byte[] data = GSYS.gsys_download_bytes;
					GSYS.gsys_download_bytes = null;
					GSYS.gsys_download_exec_url[slot] = null;
					if (data == null || fwrite_nonstatic(req.save, data, data.Length) <= 0) {
						req.queued = false;
						continue;
					}
				}
				int k = system_AssetBundle.IndexOf(req.save);
				if (k >= 0) {
					((AssetBundle)system_AssetBundle[k + 1]).Unload(false);
					system_AssetBundle.RemoveRange(k, 2);
				}
				if (req.no >= 0) {
					ver_set(download_file_ver, req.no, int.Parse(req.ver));
				} else {
					ver_set(download_file_csv_ver, req.name, req.ver);
				}
				download_file_ver_save();
				download_action_end_cnt++;
				file_update_finish_cnt++;
			} else {
				GSYS.gsys_download_clear();
				download_action_err_cnt++;
				download_error_flg = 1;
			}
			download_file.RemoveAt(i);
		}
		return download_file.Count;
	}

	// Reads the versions on this device; -1 when the server's list has not come.
	private int download_version_init(int mode)
	{
		download_file_ver = new DOWNLOAD_FILE_VER();
		download_file_csv_ver = new DOWNLOAD_FILE_VER();
		if (File.Exists(asset_ver_file)) {
			foreach (string line in File.ReadAllLines(asset_ver_file)) {
				string[] p = line.Split('\t');
				if (p.Length == 2) ver_set(download_file_ver, int.Parse(p[0]), int.Parse(p[1]));
			}
		}
		if (File.Exists(csv_ver_file)) {
			foreach (string line in File.ReadAllLines(csv_ver_file)) {
				string[] p = line.Split('\t');
				if (p.Length == 2) ver_set(download_file_csv_ver, p[0], p[1]);
			}
		}
		return (download_file_ver_now == null || download_file_ver_now.file_ver_now == null || download_file_csv_ver_now == null || download_file_csv_ver_now.file_ver_now == null) ? -1 : 0;
	}

	static void download_file_ver_save()
	{
		List<string> a = new List<string>(), c = new List<string>();
		for (int i = 0; i + 1 < download_file_ver.file_ver_now.Count; i += 2) a.Add(download_file_ver.file_ver_now[i] + "\t" + download_file_ver.file_ver_now[i + 1]);
		for (int i = 0; i + 1 < download_file_csv_ver.file_ver_now.Count; i += 2) c.Add(download_file_csv_ver.file_ver_now[i] + "\t" + download_file_csv_ver.file_ver_now[i + 1]);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(asset_ver_file, a);
		File.WriteAllLines(csv_ver_file, c);
	}

	// Drops the versions of files the server no longer lists, and keeps the rest on this device.
	private void download_file_ver_fix_req()
	{
		for (int i = download_file_ver.file_ver_now.Count - 2; i >= 0; i -= 2) {
			if (download_file_ver_check((int)download_file_ver.file_ver_now[i]) < 0) download_file_ver.file_ver_now.RemoveRange(i, 2);
		}
		download_file_ver_save();
	}

	// Asks for asset no when it is missing or old (aIsReq); true when it is.
	private bool CheckMustDLAsset(int no, bool aIsReq)
	{
		bool need = asset_need(no, 0);
		if (need && aIsReq) download_file_req(no, 0);
		return need;
	}

	// When sheet aName is missing or old, all the sheets are to be updated (aIsReq); true when it is.
	private bool CheckMustDLParam(string aName, bool aIsReq)
	{
		bool need = csv_need(aName);
		if (need && aIsReq) {
			if (download_chk_mode != 0) download_chk_mode_cnt++;
			else csv_update_go = 1;
		}
		return need;
	}

	// Asks for the sheets that are missing or old (all of them when mode is not 0).
	private void file_csv_update_download(int mode)
	{
		if (download_file_csv_ver_now == null) return;
		ArrayList l = download_file_csv_ver_now.file_ver_now;
		for (int i = 0; i + 1 < l.Count; i += 2) {
			string name = Convert.ToString(l[i]);
			if (mode != 0 || csv_need(name)) {
				if (download_chk_mode != 0) download_chk_mode_cnt++;
				else download_file_csv_req(GSYS.base_download_csv_url + name + ".csv", name + ".csv");
			}
		}
		if (download_chk_mode == 0) {
			csv_update_go = 0;
			file_csv_update_flg = 1;
		}
	}

	// Nonzero while a file update (file_update_download) still has files to come.
	public int file_update_wait(int mode)
	{
		return (file_update_flg != 0) ? Math.Max(download_action_cnt_get(), 1) : 0;
	}

	// Each frame: when the assets are in, the sheets follow; when all is in, the update ends.
	private void file_update_wait_ctrl()
	{
		if (file_update_flg == 0 || download_action_cnt_get() != 0) return;
		if (csv_update_go != 0) {
			file_csv_update_download(0);
			if (download_action_cnt_get() != 0) return;
		}
		file_update_flg = 0;
		file_csv_update_flg = 0;
		if (download_file_ver != null && download_file_ver_now != null) {
			download_file_ver_fix_req();
			save_file_vertion();
		}
	}

	// 1 while data is being fetched or saved (a script may not be skipped then).
	private int data_download_chk()
	{
		return (data_download_now || now_downloading != 0 || download_action_cnt_get() != 0) ? 1 : 0;
	}

	// The downloading sign: mode 1 with a tip below it (unless aIsNoTips), aIsFillBlack darkens the screen.
	public void draw_download(int mode, bool aIsFillBlack, bool aIsNoTips)
	{
		string[] msg = { Msg.MSG.MENU_LOADING_1, Msg.MSG.MENU_LOADING_2, Msg.MSG.MENU_LOADING_3 };
		draw_download_flg = 1;
		if (aIsFillBlack) fillRectRGB(0, 0, 1136, 640, 0x7F000000, 0, 1);
		mdStringSize(KEY_DIR_12);
		mdStringColor(-1);
		mdStringDraw(msg[game_timer / 20 % 3], 1100, 600, 2);
		if (mode == 1 && !aIsNoTips && PARAM_TIPS.Count > 0) {
			if (TipsList == null || TipsList.Count != PARAM_TIPS.Count) {
				TipsList = new List<int>(PARAM_TIPS.Keys);
				TipsCount = -1f;
			}
			if (TipsCount < 0f || Time.realtimeSinceStartup - TipsCount > 5f) {
				TipsIndex = (TipsIndex + 1) % TipsList.Count;
				TipsCount = Time.realtimeSinceStartup;
			}
			mdStringDraw(PARAM_TIPS[TipsList[TipsIndex]].text, 568, 550, 1);
		}
	}

	// A picture of a bundle for image slot no: made by bundle_req_trans_ctrl once the bundle is here.
	private void bundle_req_trans(string bundle_name, string file, int no)
	{
		int i = Array.IndexOf(bundle_img_req_flg, 0);
		if (i < 0) return;
		bundle_img_req_name[i] = bundle_name;
		bundle_img_req_file_name[i] = file;
		bundle_img_req_no[i] = no;
		bundle_img_req_retry[i] = 0;
		bundle_img_req_flg[i] = 1;
		bundle_img_req_cnt++;
	}

	private void bundle_req_trans_ctrl_init()
	{
		for (int i = 0; i < bundle_img_req_flg.Length; i++) bundle_img_req_flg[i] = 0;
		bundle_img_req_cnt = 0;
	}

	// Makes the pictures whose bundle is here; one whose bundle is still coming waits, else it is given up.
	private void bundle_req_trans_ctrl()
	{
		for (int i = 0; i < bundle_img_req_flg.Length; i++) {
			if (bundle_img_req_flg[i] == 0) continue;
			AssetBundle ab = get_AssetsBundle(bundle_img_req_name[i]);
			Texture2D tex = (ab != null) ? ab.Load(Path.GetFileNameWithoutExtension(bundle_img_req_file_name[i]), typeof(Texture2D)) as Texture2D : null;
			if (tex == null) {
				string name = bundle_img_req_name[i];
				if ((download_file != null && download_file.Exists(r => r.save == name)) || ++bundle_img_req_retry[i] < 3) continue;
			} else {
				shared_data.all_img[bundle_img_req_no[i]] = makeTexture(bundle_img_req_no[i], tex, 1);
			}
			bundle_img_req_flg[i] = 0;
			bundle_img_req_cnt--;
		}
	}
}
