/*
 * Plays BGM, BGM intros, jingles, SEs and voices on six AudioSources attached to one GameObject,
 * which init creates lazily. Clips are looked up by bundle and name in a cache, loaded from an
 * AssetBundle, and taken from Resources when that fails. A BGM change is only recorded by bgm_req.
 * Each bgm_req_ctrl call then advances it one step: fade-out, wait frames, optional intro, then
 * the main track. snd_drv_ctrl restarts a finished BGM and applies volumes, se_ctrl resets the
 * once-per-frame SE filter, and pausing stops every channel and blocks play.
 */
using System.Collections.Generic;
using UnityEngine;

// サウンドドライバ：BGM・SE・ボイス・ジングルのチャンネルを AudioSource で鳴らす
//----------------------------------------------------
namespace Velroren
{
	public class SndDrv {
		public enum enmSEList {
			ClickNormal		= 301,
			ClickNormal2	= 302,
			ClickNormal3	= 303,
		}

		public static int init_flg;
		public static int sound_off_nowait_flg;		// 1: BGM の切り替えでフェードアウトを待たない
		public static float bgm_vol = 1f, se_vol = 1f, voice_vol = 1f;

		/// <summary>
		/// Every AudioTable channel number used here indexes src, so it has to be below CH_NUM;
		/// CH_VOICE is the last source.
		/// </summary>
		const int CH_VOICE = 5, CH_NUM = 6, BGM_FADE = 15;
		static GameObject obj;
		static AudioSource[] src;
		static readonly Dictionary<string, AudioClip> clip_tbl = new Dictionary<string, AudioClip>();
		static readonly List<int> se_frame = new List<int>();	// このフレームに鳴らした SE
		/// <summary>
		/// -1 means no BGM playing, no pending request, no intro, or no BGM to return to after a
		/// jingle.
		/// </summary>
		static int bgm_no = -1, bgm_req_no = -1, bgm_intro = -1, bgm_fade, bgm_fade_max, bgm_wait, jingle_bgm = -1;
		static bool paused;

		// 音源オブジェクトを作る（消されていれば作り直す）
		static void init()
		{
			if (obj != null) return;
			obj = new GameObject("SndDrv");
			src = new AudioSource[CH_NUM];
			for (int i = 0; i < CH_NUM; i++) {
				src[i] = obj.AddComponent<AudioSource>();
			}
			init_flg = 1;
		}

		// 設定(sys_save)で鳴らしてよいか：slot のチャンネルが on で、全体 off (KEY_DIR_8) でない
		static bool slot_on(int slot)
		{
			gameSystem g = Renvitor.Wk.game_system;
			// With no game system yet, sound is allowed. Otherwise the slot must be nonzero and
			// the KEY_DIR_8 entry zero, so a nonzero KEY_DIR_8 mutes every slot.
			return g == null || (g.gameLibWork.sys_save[slot] != 0 && g.gameLibWork.sys_save[gameSystem.KEY_DIR_8] == 0);
		}

		static AudioClip clip_get(string bundle, string name, string res)
		{
			string key = bundle + "/" + name;
			AudioClip c;
			// A cached clip is checked against null again because Unity reports destroyed objects
			// as null, and then it is reloaded.
			if (clip_tbl.TryGetValue(key, out c) && c != null) return c;
			c = voi_load_name(bundle, name);
			if (c != null) clip_tbl[key] = c;
			// Only clips found in a bundle are cached; the Resources fallback is loaded again on
			// every call.
			return c ?? voi_load_name(res);
		}

		static AudioClip bgm_clip(int no)
		{
			// A number outside sample_table becomes a path like "sound/bgm/BGM007" for 7, and the
			// bundle is searched for just "BGM007".
			string res = (0 <= no && no < Renvitor.GTbl.sample_table.Length) ? Renvitor.GTbl.sample_table[no].name : string.Format("sound/bgm/BGM{0:000}", no);
			return clip_get(Renvitor.Wk.game_system.get_bgm_bundle_name(no), System.IO.Path.GetFileName(res), res);
		}

		static AudioClip se_clip(int no)
		{
			string name = string.Format("SE{0:0000}", no);
			return clip_get(Renvitor.Wk.game_system.get_se_bundle_name(), name, "sound/se/" + name);
		}

		static void play(int ch, AudioClip c, float vol)
		{
			init();
			// init runs first so src exists; while paused, or with no clip, the request is
			// dropped, not queued.
			if (paused || c == null) return;
			src[ch].clip = c;
			src[ch].volume = vol;
			src[ch].Play();
		}

		// 番号の SE をチャンネル ch で鳴らす（CH_BGM ならBGM、CH_ZIN ならジングル：BGM を止めて終わったら戻す）
		public static void se_req(int no, int ch)
		{
			if (ch == AudioTable.CH_BGM) {
				bgm_req(no);
			} else if (ch == AudioTable.CH_ZIN) {
				// bgm_no is saved before se_stop clears it to -1; in the other order
				// jingle_play_chk would have no BGM to return to.
				jingle_bgm = bgm_no;
				se_stop(AudioTable.CH_BGM, -1);
				play(ch, bgm_clip(no), bgm_vol);
			} else {
				// The number is recorded even if play then drops the sound, so it cannot retry
				// until se_ctrl clears the list.
				if (se_frame.Contains(no)) return;
				se_frame.Add(no);
				play(ch, se_clip(no), se_vol);
			}
		}

		public static void se_req_num(int no)
		{
			if (slot_on(gameSystem.KEY_DIR_14)) se_req(no, AudioTable.CH_SE);
		}

		public static void se_req_clip(AudioClip clip)
		{
			// Clip SEs use the channel after CH_SE so they do not cut off a numbered SE.
			if (slot_on(gameSystem.KEY_DIR_14)) play(AudioTable.CH_SE + 1, clip, se_vol);
		}

		public static void voice_req_clip(AudioClip clip)
		{
			if (slot_on(gameSystem.KEY_DIR_14)) play(CH_VOICE, clip, voice_vol);
		}

		public static void voice_stop()
		{
			se_stop(CH_VOICE, -1);
		}

		// ch を止める。BGM は fade フレームで消えていく（-1 ですぐ）
		public static void se_stop(int ch, int fade)
		{
			init();
			if (ch == AudioTable.CH_BGM) {
				// With a positive fade and a BGM playing, the sources keep running and
				// bgm_req_ctrl fades CH_BGM out; otherwise both BGM channels stop at once.
				bool on = bgm_no >= 0;
				bgm_req_no = -1;
				bgm_no = -1;
				if (fade > 0 && on) {
					bgm_fade = bgm_fade_max = fade;
					return;
				}
				src[AudioTable.CH_BGM_I].Stop();
			}
			src[ch].Stop();
		}

		public static void bgm_req(int no)
		{
			init();
			// Asking again for the playing BGM with nothing pending does nothing. A 15-step fade
			// is only set when a BGM is playing and sound_off_nowait_flg is 0.
			if (no == bgm_no && bgm_req_no < 0) return;
			bgm_req_no = no;
			bgm_intro = -1;
			bgm_wait = 0;
			bgm_fade = bgm_fade_max = (sound_off_nowait_flg == 0 && bgm_no >= 0) ? BGM_FADE : 0;
		}

		public static void bgm_req_start(int no)
		{
			bgm_req(no);
			// Clearing the fade and running the controller at once starts the track in this call,
			// unless it is paused or an intro is still playing.
			bgm_fade = 0;
			bgm_req_ctrl();
		}

		// wait 秒後にイントロ intro を鳴らし、終わったら BGM no をループさせる
		public static void bgm_req_start_intro(int no, float wait, int intro)
		{
			bgm_req(no);
			bgm_fade = 0;
			bgm_intro = intro;
			// If FPS were 30, a wait of 0.5 would give 15 frames; the int cast drops any fraction.
			bgm_wait = (int)(wait * Renvitor.Def.FPS);
		}

		// BGM の切り替え（フェードアウト → 待ち → イントロ → 本体）
		public static void bgm_req_ctrl()
		{
			init();
			if (paused) return;
			if (bgm_fade > 0) {
				bgm_fade--;
				// Volume falls linearly: with a maximum of 15 it is 14/15 after the first call,
				// and at 0 the track stops and the new request is handled in the same call.
				src[AudioTable.CH_BGM].volume = bgm_vol * bgm_fade / bgm_fade_max;
				if (bgm_fade > 0) return;
				src[AudioTable.CH_BGM].Stop();
			}
			if (bgm_req_no < 0) return;
			if (bgm_wait > 0) {
				bgm_wait--;
				return;
			}
			if (bgm_intro >= 0) {
				play(AudioTable.CH_BGM_I, bgm_clip(bgm_intro), bgm_vol);
				bgm_intro = -1;
			}
			// While the intro plays, each call returns here with the request kept, so the main
			// track starts on the first call after the intro ends.
			if (src[AudioTable.CH_BGM_I].isPlaying) return;
			bgm_no = bgm_req_no;
			bgm_req_no = -1;
			play(AudioTable.CH_BGM, bgm_clip(bgm_no), bgm_vol);
		}

		// 毎フレーム：設定した音量を反映し、終わった BGM を頭から鳴らし直す（ループ）
		public static void snd_drv_ctrl()
		{
			init();
			// Looping works by restarting a stopped track, not through AudioSource.loop; it is
			// skipped during a fade so a faded track stays stopped.
			if (bgm_no >= 0 && bgm_fade == 0 && !paused && !src[AudioTable.CH_BGM].isPlaying) src[AudioTable.CH_BGM].Play();
			// During a fade, the fade owns the CH_BGM volume, so the setting is not reapplied.
			if (bgm_fade == 0) src[AudioTable.CH_BGM].volume = src[AudioTable.CH_BGM_I].volume = src[AudioTable.CH_ZIN].volume = bgm_vol;
			src[AudioTable.CH_SE].volume = src[AudioTable.CH_SE + 1].volume = se_vol;
			src[CH_VOICE].volume = voice_vol;
		}

		// 毎フレーム：同じ SE をフレームに一度だけにする
		public static void se_ctrl()
		{
			se_frame.Clear();
		}

		// ジングルが終わっていたら止めた BGM に戻す
		public static void jingle_play_chk()
		{
			init();
			if (jingle_bgm >= 0 && !src[AudioTable.CH_ZIN].isPlaying) {
				bgm_req(jingle_bgm);
				jingle_bgm = -1;
			}
		}

		public static void vol_set(float bgm, float se, float voice)
		{
			bgm_vol = bgm;
			se_vol = se;
			voice_vol = voice;
		}

		// flg != 0 で全チャンネルを止めて受け付けない、0 で再開
		public static void snd_drv_pause(int flg)
		{
			init();
			paused = flg != 0;
			if (paused) {
				foreach (AudioSource s in src) s.Stop();
				// Clearing bgm_no keeps snd_drv_ctrl from restarting the track; snd_resume brings
				// a BGM back by number.
				bgm_no = -1;
			}
		}

		// 復帰後 wait フレームで BGM no を鳴らし直す
		public static void snd_resume(int no, int wait)
		{
			paused = false;
			if (!slot_on(2)) return;
			bgm_req(no);
			bgm_fade = 0;
			bgm_wait = wait;
		}

		// 音源と読み込んだクリップを作り直す（ダウンロードしたバンドルから読み直す）
		public static void snd_table_trans()
		{
			// Emptying the cache makes the next play reload every clip; init only rebuilds the
			// sources if the object is gone.
			clip_tbl.Clear();
			init();
		}

		public static AudioClip voi_load_name(string name)
		{
			return Resources.Load(name, typeof(AudioClip)) as AudioClip;
		}

		public static AudioClip voi_load_name(string bundle, string name)
		{
			return voi_trans_name_bundle(gameSystem.get_AssetsBundle(bundle), name);
		}

		public static AudioClip voi_trans_name_bundle(AssetBundle bundle, string name)
		{
			// A null bundle yields null, which sends clip_get to the Resources path.
			return bundle != null ? bundle.Load(name, typeof(AudioClip)) as AudioClip : null;
		}
	}
}
