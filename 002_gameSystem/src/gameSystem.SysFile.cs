using System;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;
using com.ralsalin.za_world_ex6;

// The game's files on this device: the system files it reads by name, the save records
// (savedata<N>) and the user's data under mem_path, and the files the downloads write.
public partial class gameSystem
{
	// The system files (Resources/<name>), read whole.
	public class SysFile
	{
		public byte[] fread_buff(string aName, out int aSize)
		{
			TextAsset ta = Resources.Load(aName, typeof(TextAsset)) as TextAsset;
			byte[] ret = (ta != null) ? ta.bytes : null;
			aSize = (ret != null) ? ret.Length : 0;
			return ret;
		}
	}

	public SysFile sysFile = new SysFile();
	public string sdcard_path;
	public string pack_name;
	public int storage_mode;
	public int setRecord_wait_flg;
	public int game_q_save_data;
	public int game_q_save_flg;
	public string ver_str;
	public string[] keep_read_tex_name = new string[600];	// the textures read for the 3D materials, by slot

	// The app's own folder as the plug-in gives it; without the plug-in, persistentDataPath.
	private string _mem_path;
	public string mem_path
	{
		get { return _mem_path ?? Application.persistentDataPath + "/"; }
		set { _mem_path = value; }
	}

	// Writes len bytes of data to fname (its folder made if need be); len, or -1 when it cannot.
	public int fwrite_nonstatic(string fname, byte[] data, int len)
	{
		try {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fname)));
			using (FileStream fs = new FileStream(fname, FileMode.Create, FileAccess.Write)) {
				fs.Write(data, 0, len);
			}
			return len;
		} catch (Exception) {
			return -1;
		}
	}

	// As fwrite_nonstatic, the data kept in the save format's AES (CryptAES with the API key).
	public int fwrite_nonstatic_CryptAES(string fname, byte[] data, int len)
	{
		byte[] enc = Encoding.UTF8.GetBytes(CryptAES.getEncryptStringKey(Convert.ToBase64String(data, 0, len), GSYS.API_KEY));
		return (fwrite_nonstatic(fname, enc, enc.Length) > 0) ? len : -1;
	}

	// Record idx (savedata<idx>): data[ofs..ofs+size) written; size, or -1.
	private int data_idx_save(GameLib app, sbyte[] data, int idx, int ofs, int size)
	{
		byte[] wk = new byte[size];
		Buffer.BlockCopy(data, ofs, wk, 0, size);
		return fwrite_nonstatic(mem_path + string.Format("savedata{0}", idx), wk, size);
	}

	// Record idx read into data (at most size bytes); the bytes read, or -1 when there is none.
	private int data_idx_load(GameLib app, sbyte[] data, int idx, int size)
	{
		return getRecord(app, idx, data, size);
	}

	// As data_idx_load, into shorts stored low byte first; size counts bytes.
	private int data_idx_load_short(GameLib app, short[] data, int idx, int size)
	{
		sbyte[] wk = new sbyte[size];
		int len = getRecord(app, idx, wk, size);
		if (len > 0) {
			data_move_byte2short(data, wk, 0, 0, len / 2);
		}
		return len;
	}

	// The save folder; error 1 when it cannot be made, 2 when the disk is too full to save.
	private void _initRecordStore(GameLib app)
	{
		try {
			Directory.CreateDirectory(mem_path);
		} catch (Exception) {
			shared_data.err_code = 1;
			return;
		}
		if (check_free_size(app, 409600) == 0) {
			shared_data.err_code = 2;
		}
	}

	// 1 when aSize bytes are free where the saves go, else 0.
	private int check_free_size(GameLib app, long aSize)
	{
		return (file_free_size(app) >= aSize) ? 1 : 0;
	}

	// The bytes free on the disk of the save folder (0 when it cannot be told).
	private long file_free_size(GameLib app)
	{
		try {
			string dir = Path.GetFullPath(mem_path);
			return new DriveInfo(Directory.Exists(dir) ? dir : Path.GetPathRoot(dir)).AvailableFreeSpace;
		} catch (Exception) {
			return 0;
		}
	}

	// The user's data kept on this device (user.json in mem_path): read at LoadStart, written at each Save.
	static readonly JsonSerializerOptions user_json_opt = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

	public void user_local_save()
	{
		byte[] json = JsonSerializer.SerializeToUtf8Bytes(_workUser, user_json_opt);
		fwrite_nonstatic(mem_path + "user.json", json, json.Length);
	}

	public void user_local_load()
	{
		string fname = mem_path + "user.json";
		if (File.Exists(fname)) {
			_workUser = JsonSerializer.Deserialize<WorkUser>(File.ReadAllText(fname), user_json_opt);
			return;
		}
		_workUser = new WorkUser(Msg.MSG.DUMMY_STRING_4, 0);
		_workUser.partyArray[0].Init(_workUser.MagicGirlAdd(CGameSetting.StarterMagicGirlId, 0, DateTime.Now) + 1, 0, 0);
		_workUser.AddGirlCatalogue(PARAM_MAGICGIRL[CGameSetting.StarterMagicGirlId].pictureBookNo);
	}
}
