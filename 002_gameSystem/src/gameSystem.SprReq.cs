/*
 * Wraps the engine's drawing, texture, sound, save-file and string calls for the game code. Most
 * drawing helpers follow the same order: double the coordinates when draw_pos_bai_flg is set,
 * double the source rectangle when draw_cut_bai_flg is set, add shared_data.sys_2d_ofs_x/y, and
 * then call drawImage or a fill routine. Images are tracked in three layers: app.all_idx maps a
 * pattern to an image slot, shared_data.all_img maps that slot to a texture handle, and
 * app.all_ptn holds four cut values per pattern. The java_image_ptn_set_* loaders fill all three
 * layers, and Iimage_free releases a slot. Sprite tinting turns percent inputs into
 * UnityEngine.Color components between 0 and 1.
 */
using UnityEngine;
using com.ralsalin.za_world_ex6;
using System;
using System.IO;
using System.Text;
using Ionic.Zlib;
using Renvitor;

public partial class gameSystem {
	//====================================================================================================
	//
	//                              システム
	//
	//====================================================================================================

	//********* primitive controll *********
	//* 三角
	//* point: 座標
	//* point_cnt: 座標配列数
	//* deg: 角度
	//* col: 色
	//* col_cnt: 色配列数
	//* blend_mode: 合成モード 0:通常 1:半透明 2:加算
	void drawTriangle_col(int[] point, int point_cnt, int deg, int[] col, int col_cnt, int blend_mode)
	{
		// Only the first six entries of point (three x/y pairs) and col[0] are drawn. When
		// doubling is on, every one of the point_cnt entries is doubled in the caller's own array,
		// so the caller sees the scaled values afterwards.
		int i;
		int alpha = 100;

		int blend_flg = Def.SPR_BLEND_NORMAL;

		//座標({0から480}、{0から320})=>({0から960}、{0から640})座標値2倍
		if(draw_pos_bai_flg != 0){
			//座標指定値2倍
			for(i=0; i<point_cnt; i++){
				point[i] *= 2;
			}
		}

		//---------
		if(blend_mode == 1){
			// Semi-transparent mode takes its alpha percent from KEY_DIR_ANA_ALL, which is later
			// divided by 100 for the Color alpha.
			alpha = gameSystem.KEY_DIR_ANA_ALL;
		}
		else if(blend_mode == 2){
			blend_flg = Def.SPR_BLEND_ADD;
		}

		// The three channels are pulled out of col[0] by shift and mask and then scaled to the 0
		// to 1 range. For example, a green byte of 0x80 gives 128 / 255, about 0.502.
		float r = (((col[0]>>gameSystem.KEY_DIR_4) & 0xff) / 255.0f);
		float g = (((col[0]>>  8) & 0xff) / 255.0f);
		float b = (( col[0]     ) & 0xff) / 255.0f;

		UnityEngine.Color col0 = new UnityEngine.Color(r, g, b, (float)alpha/100.0f);
		// The same colour is passed for all three vertices, so the triangle is a flat fill with no
		// gradient.
		fillTriangle(point[0], point[1], point[2], point[3], point[4], point[5], blend_flg, col0, col0, col0);
		return;
	}

	/// <summary>
	/// Packs r, g and b into one int and hands it to the single-argument setColor. Each channel is
	/// masked to 8 bits first, so 300 for g becomes 44. The a argument plays no part in the result.
	/// </summary>
	void setColor(int r, int g, int b, int a)
	{
		setColor(((r & 0xff) << gameSystem.KEY_DIR_4) | ((g & 0xff) << 8) | (b & 0xff));
	}


	//********************************
	//ミリ秒を返す
	//********************************
	public long currentTimeMillis()
	{
		// realtimeSinceStartup is measured in seconds, so 12.3456 seconds becomes 12345 here; the
		// cast to long truncates the value instead of rounding it.
		return(long)(UnityEngine.Time.realtimeSinceStartup * 1000);
	}

	//フォント設定
	void setFont(int fno, int size)
	{
		// Only size is passed on; fno does not affect the font chosen.
		set_font_type2(size);
	}

	//========================================================
	//文字列設定
	//========================================================
	void _setSoftLabel(GameLib app, int mode, string msg)
	{
		// mode 0 sets the first soft label and any other mode sets the second. Each then looks the
		// text up among the first KEY_DIR_30 entries of sftKeyTbl. The index of the first exact
		// match is stored in c_menu_return; if nothing matches, the previous c_menu_return value
		// is kept.
		int i;
		if(mode == 0)
		{
			app.soft_label[0] = msg;

			for(i=0; i<gameSystem.KEY_DIR_30; i++)
			{
				if(msg == sftKeyTbl[i])
				{
					app.c_menu_return[0] = (sbyte)i;
					break;
				}
			}
		}
		else
		{
			app.soft_label[1] = msg;

			for(i=0; i<gameSystem.KEY_DIR_30; i++)
			{
				if(msg == sftKeyTbl[i])
				{
					app.c_menu_return[1] = (sbyte)i;
					break;
				}
			}
		}
	}

	//********************************
	//SE Play
	//********************************
	void snd_req_sub(GameLib app, int no, int ch)
	{
		// The on/off switch is picked by channel: the BGM channel is gated by sys_save[2] and
		// every other channel by sys_save[KEY_DIR_14]. In both cases sys_save[KEY_DIR_8] must be 0
		// before se_req is called.
		int snd_ch = 2;
		if(ch != Velroren.AudioTable.CH_BGM){
			snd_ch = gameSystem.KEY_DIR_14;
		}
		if(app.sys_save[snd_ch] != 0 && app.sys_save[gameSystem.KEY_DIR_8] == 0){
			Velroren.SndDrv.se_req(no, ch);
		}
	}

	//********************************
	//指定の位置を塗りつぶす
	//********************************
	public void fillRectRGB(int sx, int sy, int szx, int szy, int col, int pri, int buff_mode)
	{
		// A request for exactly 0,0,1136,640 is treated as a full-screen fill. When the screen has
		// an offset on an axis, the rectangle is moved to minus that offset and widened to the
		// real screen size, so the fill also covers the border.
		if(sx == 0 && sy == 0 && szx == 1136 && szy == 640){
			if(screen_ofx != 0){
				sx = -screen_ofx;
				szx = screen_width;
			}
			if(screen_ofy != 0){
				sy = -screen_ofy;
				szy = screen_height;
			}
		}

		//座標({0から480}、{0から320})=>({0から960}、{0から640})座標値2倍
		if(draw_pos_bai_flg != 0){
			//座標指定値2倍
			sx *= 2;
			sy *= 2;
			szx *= 2;
			szy *= 2;
		}

		// The offset is added after the doubling, so sys_2d_ofs_x/y are in output pixels and are
		// never doubled.
		sx += shared_data.sys_2d_ofs_x;
		sy += shared_data.sys_2d_ofs_y;

		if(shared_data.alpha_mode == 1){
			// col carries alpha in its top byte and RGB in the low 24 bits. For 0x80FF0000 the
			// fill gets RGB 0xFF0000 and alpha 128. The mask after the shift keeps the alpha
			// positive even though the int itself is negative.
			fillRect_halfRGB(sx, sy, szx, szy, col & 0x00ffffff, (col >> 24) & 0xff, Def.SPR_BLEND_ADD);
		}
		else{
			fillRect_halfRGB(sx, sy, szx, szy, col & 0x00ffffff, (col >> 24) & 0xff, Def.SPR_BLEND_NORMAL);
		}

	}


	//指定の位置をグラデーションする
	void fillRectGradationRGB(int sx, int sy, int szx, int szy, int rgb0, int rgb1, int alpha0, int alpha1, int vec)
	{
		//座標({0から480}、{0から320})=>({0から960}、{0から640})座標値2倍
		if(draw_pos_bai_flg != 0){
			//座標指定値2倍
			sx *= 2;
			sy *= 2;
			szx *= 2;
			szy *= 2;
		}

		// Same doubling and offset order as fillRectRGB. shared_data.alpha_mode 1 chooses additive
		// blending, and vec is passed through to fill_gradation.
		sx += shared_data.sys_2d_ofs_x;
		sy += shared_data.sys_2d_ofs_y;

		if(shared_data.alpha_mode == 1){
			fill_gradation(sx, sy, szx, szy, rgb0, rgb1, alpha0, alpha1, Def.SPR_BLEND_ADD, vec);
		}
		else{
			fill_gradation(sx, sy, szx, szy, rgb0, rgb1, alpha0, alpha1, Def.SPR_BLEND_NORMAL, vec);
		}
	}


	void java_string_field_get(string field_name, int static_flg, string data) {}


	//********************************
	//SE Stop
	//********************************
	void snd_stop(GameLib app, int ch)
	{
		// The fade argument -1 is passed as-is; bgm_stop uses the same call with a caller-chosen
		// fade time.
		Velroren.SndDrv.se_stop(ch, -1);
	}


	//********************************
	//BGM Play
	//********************************
	void bgm_req(GameLib app, int no)
	{
		// Playback needs the BGM switch sys_save[2] on and sys_save[KEY_DIR_8] at 0.
		// shared_data.bgm_no is updated even when playback is skipped, so it always holds the last
		// track requested.
		if(app.sys_save[2] != 0 && app.sys_save[gameSystem.KEY_DIR_8] == 0){
			Velroren.SndDrv.bgm_req(no);
		}
		shared_data.bgm_no = no;
	}

	/// <summary>
	/// Same gating and bgm_no bookkeeping as bgm_req, but it calls the driver's start variant.
	/// </summary>
	void bgm_req_start(GameLib app, int no)
	{
		if(app.sys_save[2] != 0 && app.sys_save[gameSystem.KEY_DIR_8] == 0){
			Velroren.SndDrv.bgm_req_start(no);
		}
		shared_data.bgm_no = no;
	}

	/// <summary>
	/// Same gating as bgm_req. wait and intro are passed to the driver unchanged, and bgm_no is
	/// recorded whether or not the track plays.
	/// </summary>
	void bgm_req_start_intro(GameLib app, int no, float wait, int intro){
		if(app.sys_save[2] != 0 && app.sys_save[gameSystem.KEY_DIR_8] == 0){
			Velroren.SndDrv.bgm_req_start_intro(no, wait, intro);
		}
		shared_data.bgm_no = no;
	}


	//********************************
	//JINGLE 演奏チェック
	//********************************
	void jingle_play_chk()
	{
		// Uses the same switches as non-BGM sounds in snd_req_sub, sys_save[KEY_DIR_14] and
		// sys_save[KEY_DIR_8], but reads them from gameLibWork rather than from a passed-in app.
		if(gameLibWork.sys_save[gameSystem.KEY_DIR_14] != 0 && gameLibWork.sys_save[gameSystem.KEY_DIR_8] == 0){
			Velroren.SndDrv.jingle_play_chk();
		}
	}


	//********************************
	//Voice Global
	//********************************
	void voi_stop(GameLib app) { Velroren.SndDrv.voice_stop(); }

	void voice_req_trans(string name, int no) {}

	void voice_play_chk() {}

	/// <summary>
	/// Returns -1 for every boss index.
	/// </summary>
	int boss_voi_tbl_idx_get(int boss_idx){
		return -1;
	}
	void voice_req(int no) {}

	void btl_voi_all_release() {}

	void btl_voi_data_set(GameLib app, int btl_no){}

	/// <summary>
	/// Always reports that no voice is playing.
	/// </summary>
	bool voice_isplay(){
		return false;
	}


	//********************************
	//指定の位置に文字
	void _drawString(string str, int x, int y)
	{
		//座標(480×320)=>(960×640)座標値2倍
		if(draw_pos_bai_flg != 0) {
			//座標指定値2倍
			x *= 2;
			y *= 2;
		}

		// The 2D offset is added after doubling, matching the fill and sprite helpers.
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;
		drawString(str, x, y);
	}

	//********************************
	//指定の位置に文字
	void drawStringCenter(string str, int x, int y)
	{
		//座標(480×320)=>(960×640)座標値2倍
		if(draw_pos_bai_flg != 0) {
			//座標指定値2倍
			x *= 2;
			y *= 2;
		}

		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;
		// Uses the same scaling and offset steps as _drawString, then calls the centring draw
		// routine.
		_drawStringCenter(str, x, y);
	}

	//********************************
	//文字列リストのクリア
	//********************************
	void str_canvas_flush(){}

	//********************************
	//乱数ルーチン
	//********************************
	int srnd(GameLib app)
	{
	    long t;

		// A xorshift-style generator over four state words held on app (srnd_x to srnd_w). Each
		// call mixes the oldest word into t, shifts the words down by one and builds a new srnd_w
		// from the old srnd_w and t. The state must be seeded with something other than all zeros,
		// because all-zero state only ever produces zeros.
		t = app.srnd_x ^ (app.srnd_x << 11);

		app.srnd_x = app.srnd_y;
		app.srnd_y = app.srnd_z;
		app.srnd_z = app.srnd_w;
		app.srnd_w = app.srnd_w ^ (app.srnd_w >> gameSystem.KEY_DIR_7) ^ (t ^ (t >> 8));

		// Masking off bit 31 makes the result non-negative, from 0 to 2147483647, so callers can
		// use % on it directly.
		return (int)(( app.srnd_w & 0x7fffffff ));
	}

	void bgm_stop(GameLib app, int iFadeTime = -1)
	{
		// The BGM is stopped through the sound-effect stop call on the BGM channel, and bgm_no is
		// set to -1 to mark that nothing is playing.
		Velroren.SndDrv.se_stop(Velroren.AudioTable.CH_BGM, iFadeTime);
		shared_data.bgm_no = -1;
	}


	int get_str_width(string str){
		return str_getWidth(str);
	}

	int get_sqrt(GameLib app, long r){
		return get_sqrt(r);
	}

	/// <summary>
	/// Copies size bytes from sbuf starting at sofs into dbuf starting at dofs. No bounds are
	/// checked, so both ranges must fit in their arrays.
	/// </summary>
	void data_move_byte2byte(sbyte[] dbuf, sbyte[] sbuf, int dofs, int sofs, int size){
		int bp = dofs;
		for (int i = sofs; i < sofs + size; i++)
		{
			dbuf[bp++] = sbuf[i];
		}
	}
	/// <summary>
	/// Writes each short as two bytes, low byte first. 0x1234 becomes 0x34 then 0x12, so bbuf needs
	/// 2 * size bytes from bofs.
	/// </summary>
	void data_move_short2byte(sbyte[] bbuf, short[] sbuf, int bofs, int sofs, int size){
		int bp = bofs;
		for (int i = sofs; i < sofs + size; i++)
		{
			bbuf[bp++] = (sbyte)(sbuf[i] & 0xff);
			bbuf[bp++] = (sbyte)((sbuf[i] >> 8) & 0xff);
		}
	}
	void data_move_byte2short(short[] sbuf, sbyte[] bbuf, int sofs, int bofs, int size){
		int bp = bofs;
		for (int i = sofs; i < sofs + size; i++)
		{
			// The C# left-to-right evaluation order reads the low byte before the high byte. Bytes
			// 0x34, 0x12 give 0x34 + 0x12 * 256 = 0x1234. Sums of 32768 or more wrap to negative
			// when cast to short.
			sbuf[i] = (short)((bbuf[bp++] & 0xff) + (bbuf[bp++] & 0xff) * 256);
		}
	}

	//========================================================
	//リザルトフラグ
	//========================================================

	int setRecordWait(){
		// Returns the flag that setRecord sets to 0 at the start of each save.
		return setRecord_wait_flg;
	}

	int setRecord(GameLib app, int num, sbyte[] data, int len)
	{
		FileStream fs = null;
		// The signed input bytes are copied into an unsigned array with BlockCopy, which keeps the
		// bit patterns unchanged, because the packer takes byte[].
		byte[] wk = new byte[len];
		string fname = string.Format("savedata{0}", num);

		//write_buff.  Copy of the buffer
		System.Buffer.BlockCopy(data, 0, wk, 0, len);

		setRecord_wait_flg = 0;

		// Only record number 1 goes further. It is zlib-packed by ZLB.pack, the packed bytes are
		// read as a UTF-8 string, that string is encrypted with GSYS.API_KEY, and the result is
		// handed to GSYS.www_save_data. Every number still returns len.
		if(num == 1)
		{
			byte[] packed	= gameSystem.ZLB.pack(wk);
			if(packed != null)
			{
				string json_base64	= System.Text.Encoding.UTF8.GetString(packed);
				string key = CryptAES.getEncryptStringKey(json_base64, GSYS.API_KEY );

			    GSYS.www_save_data(key);
			}
		}
		return len;
	}

	int getRecord(GameLib app, int num, sbyte[] data, int len)
	{
		string fname;

		FileStream fstream = null;
		byte[] wk = null;

		fname = string.Format("savedata{0}", num);
		int i;

		// Makes up to five attempts to open mem_path + "savedataN" and read the whole file. The
		// inner loop keeps calling Read until every byte has arrived, because one Read call may
		// return fewer bytes than asked for.
		for(i=0; i<5; i++)
		{
			bool err = false;
			try{
				fstream = new FileStream( mem_path + fname, FileMode.Open, FileAccess.Read );

				int size = (int)(fstream.Length);
				if(wk != null) wk = null;

				wk = new byte[size];

				int ofs = 0;
				while(size > 0)
				{
					int red	= fstream.Read( wk, ofs, size );
					ofs		+= red;
					size	-= red;
				}
			}
			catch(Exception)
			{
				err = true;
			}
			finally{
				// The finally block closes the stream after each attempt, whether or not the read
				// failed.
				if(fstream != null){ fstream.Close(); fstream.Dispose(); }
			}
			if(!err){
				break;
			}
		}
		// i only reaches 5 when all five attempts failed, and in that case the caller gets -1 and
		// data is not touched.
		if(i >= 5){
			return(-1);
		}

		//write_buff.  Copy of the buffer

		if(len > wk.Length){
			len = wk.Length;
		}

		System.Buffer.BlockCopy(wk, 0, data, 0, len);

		return len;
	}


	//********************************
	//Get the custom
	//********************************
	int java_get_bar_data(GameLib app, int name, sbyte[] buff, int pack, int ofs){
		// Always returns 0 and leaves buff unchanged.
		return 0;
	}

	//========================================================
	//文字列を数値で表示
	//========================================================
	string StrKeta(GameLib app, string str, int keta)
	{
		// A keta of 10 or more means left-align with a width of keta % 10; otherwise the text is
		// right-aligned to keta. For example "ab" with 13 becomes "ab " and "ab" with 3 becomes "
		// ab". A string already at the width or longer is returned as it is.
		int minus_flg = 0;
		if(keta >= 10)
		{
			minus_flg = 1;
			keta %= 10;
		}
		while(str.Length < keta)
		{
			if(minus_flg != 0){
				str += " ";
			}else{
				str = " " + str;
			}
		}
		return str;
	}

	string NumKeta(GameLib app, int num, int keta)
	{
		int minus_flg = 0;
		// As in StrKeta, a keta of 10 or more selects the second branch with keta % 10 as the
		// width.
		if(keta >= 10)
		{
			minus_flg = 1;
			keta %= 10;
		}

		string str;
		if(minus_flg == 0)
		{
			// For a negative number the absolute value is formatted one digit shorter, and the
			// first character of the result is then replaced with "-", so the sign takes one of
			// the keta positions.
			if(num < 0)
			{
				num *= -1;

				//extra digit
				keta--;

				str = "" + Convert.ToString(num + num_keta_tbl[keta]);
				str = "-" + str.Substring(1);
			} else{
				// The number is offset by num_keta_tbl[keta] and the first character of the text
				// is dropped, except when keta is 0, where the text is kept whole.
				str = "" + Convert.ToString(num + num_keta_tbl[keta]);
                if (keta != 0){
					str = str.Substring(1);
				}
			}
		} else {
			if(num < 0){
				//extra digit
				keta--;
			}
			// num is appended to the nums prefix and the first 9 - keta characters are dropped. A
			// negative num first lowers keta by one, which keeps one more character.
			str = nums + num;
			str = str.Substring(9-keta);
		}
		return str;
	}

	//********************************
	//********* key controll *********
	//********************************
	void key_make(GameLib app)
	{
	}

	/// <summary>
	/// pri and buff_mode do not affect the output. The text goes through the same doubling and
	/// offset as _drawString.
	/// </summary>
	void drawString(string str, int x, int y, int pri, int buff_mode)
	{
		//座標(480×320)=>(960×640)座標値2倍
		if(draw_pos_bai_flg != 0) {
			//座標指定値2倍
			x *= 2;
			y *= 2;
		}

		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;
		drawString(str, x, y);
	}

	public void image_set_tbl(int idx)
	{
		// The texture id is 342 + idx. An empty name in texture_tbl sets the slot to -1 instead of
		// loading anything, and entry 9 has "1" appended to its file name.
		string fname = texture_tbl[idx];
		if( !fname.Equals(string.Empty) )
		{
			if ( idx == 9 ) fname = fname + "1";
			shared_data.sys_tex_font[idx] = makeTexture_png( 342+idx, fname, 1 );
		}
		else
		{
			shared_data.sys_tex_font[idx] = -1;
		}
	}

	//イメージのロード
	void app_image_load() {
		// Loads only entries 0 to 8 of texture_tbl, so the entry-9 name change in image_set_tbl is
		// not reached from this loop.
		for (int i = 0; i < 9; i++){
			image_set_tbl(i);
		}
	}
	//イメージの削除
	void app_image_delate(GameLib app) {
		// Releases the nine textures loaded by app_image_load, sets each slot to -1 and raises
		// GSYS.res_unload_req_flg.
		for (int i = 0; i < 9; i++)
		{
			deleteTexture2( shared_data.sys_tex_font[i] );
			shared_data.sys_tex_font[i] = -1;
			GSYS.res_unload_req_flg = 1;
		}
	}

	//********************************
	//フォントリクエスト
	//********************************
	int FontReq
	(
		int idx
	)
	{
	    int     i;
		int		sts = -1;

		// Searches texture ids 342 to 597 for the first free tex_tbl entry and loads
		// texture_tbl[idx] into it. If all 256 ids are taken, the texture is not loaded and the
		// result is -1.
		for(i = 342; i < 598; i++)
		{
			if(tex_tbl[i] == null)
			{
				break;
			}
		}
		if(i < 598)
		{
			sts = makeTexture(i, texture_tbl[idx], 1);
		}

		return sts;
	}

	void FontFree(int no){
		// Frees the texture id returned by FontReq.
		deleteTexture(no);
	}

	//********************************
	//旧仕様のﾏｯﾌﾟﾊﾟﾀｰﾝの描く処理
	//********************************
	void drawTex3D_old(
		GameLib _p_app,
	    int img_idx,
	    int x,
	    int y,
	    int z,
	    int alpha_flg,
	    int size,
	    int ang,
	    int hanten,
	    int pri
	)
	{
	   	int ptn;
	    int tex_idx;

	   	int alpha = 100;
	    int flg = 0;

		// alpha_flg 1 uses the KEY_DIR_ANA_ALL alpha, and alpha_flg 2 sets flag 0x1000 (4096),
		// which SprReqSub turns into its 0x10 draw flag.
		ptn = img_idx*4;
		tex_idx = _p_app.all_idx[img_idx];	//インデックス

		if(alpha_flg == 1) {
			alpha = gameSystem.KEY_DIR_ANA_ALL;
		}

		if(alpha_flg == 2) {
			flg |= 0x1000;
		}

		// sprite_hanten_flg is shared state read by every sprite call, so it is set only for this
		// one draw and cleared right after it. If the clear step were removed, later sprites would
		// be flipped too.
		if(hanten != 0){
			sprite_hanten_flg = 1;
		}

		// size is used as a percent zoom on both axes, and rgb_alpha 100 means the colour is left
		// unchanged.
		draw_ptn_sub2(_p_app, img_idx, x, y, size, size, flg, alpha, 100, 0, 0, 0, 0, ang, pri);

		if(hanten != 0){
			sprite_hanten_flg = 0;
		}
	}


	//********************************
	//マップパターンの描く処理
	//********************************
	void draw_ptn_sub2(
		GameLib _p_app,
	    int ptn, //文字を画像から取得するオフセット
	    int x,
	    int y,
	    int zoomx,
	    int zoomy,
	    int flg,
	    int alpha, //100,
	    int rgb_alpha, //color add.  100:normal 0-99:brightness down.

	    int ofx, //大抵は0
	    int ofy, //大抵は0
	    int ofw, //大抵は0
	    int ofh, //大抵は0
	    int deg,
		int pri
	)
	{
	    int j,p;
	   	int d,e,f,g;
	    int tex_idx;

		// Resolves the pattern through all_idx to an image slot, and through all_img to a texture
		// handle. A slot that holds -1 has no texture, so nothing is drawn.
		tex_idx = _p_app.all_idx[ptn];	//インデックス

		if(shared_data.all_img[tex_idx] != -1)
		{
			// Each pattern has four entries in all_ptn: cut x, cut y, width and height. Pattern 3
			// reads entries 12 to 15, and the of* arguments are added to each of them.
			p = ptn*4;

		    //	flip
			f = 1;

			//patern data.
			d =	_p_app.all_ptn[p+0] + ofx;
			e =	_p_app.all_ptn[p+1] + ofy;
			g =	_p_app.all_ptn[p+2] + ofw;
			j =	_p_app.all_ptn[p+3] + ofh;

			SprReqSub(shared_data.all_img[tex_idx], x, y, d, e, g, j, 0, 0, zoomx * f, zoomy * f, deg, pri, flg, alpha, rgb_alpha);
		}
	}

	//********************************
	//パターンからマッピングバッファにｗｒｉｔｅする処理	//id 指定型
	//C++化
	//********************************
	void drawAtPointMapBuff_Write_id
	(
	    int	tex_idx,
	    int x,
	    int y,
	    int wx,
	    int wy,
	    int szx,
	    int szy,
		int mode
	)
	{
		// Screen position and cut size are doubled separately, by the two flags, because they
		// measure different things.
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}

		//384×240を設計して，480×320で表示できるよう座標補正
		if(draw_cut_bai_flg != 0){
			wx *= 2;
			wy *= 2;
			szx *= 2;
			szy *= 2;
		}

		// mode 0 draws at the raw scaled position. Any other mode adds both the 2D offset and
		// shared_data.offwidth/offheight.
		if(mode != 0){
			x += shared_data.sys_2d_ofs_x + shared_data.offwidth;
			y += shared_data.sys_2d_ofs_y + shared_data.offheight;
		}

		// A tex_idx of -1 draws nothing. Otherwise the cut is drawn at scale 1 in white, with no
		// rotation.
		if(tex_idx != -1){
			UnityEngine.Color col0 = new UnityEngine.Color(1, 1, 1, 1);
			drawImage (tex_idx, x, y, wx, wy, szx, szy, 1, 1, 0, 0, 0, col0, col0, col0, col0, 0, 0);
		}
	}


	//********************************
	//指定の位置に四角を書く
	//********************************
	void _drawRect(int x, int y, int sx, int sy)
	{
		//座標({0から480}、{0から320})=>({0から960}、{0から640})座標値2倍
		if(draw_pos_bai_flg != 0){
			//座標指定値2倍
			x *= 2;
			y *= 2;
			sx *= 2;
			sy *= 2;
		}

		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;
		// Uses the same doubling and offset as the fill helpers, then draws the rectangle outline.
		drawRect(x, y, sx, sy);
	}

	//java版のI_image_free
	void Iimage_free(int num)
	{
		// The delete call must match how the slot was loaded: img_load_type 1 (set by the PNG
		// loaders) uses deleteTexture2 and anything else uses deleteTexture. After freeing, the
		// slot goes back to -1 and type 0, and GSYS.res_unload_req_flg is raised.
		if(shared_data.all_img[num] != -1){
			if(img_load_type[num] == 1){
				deleteTexture2(shared_data.all_img[num]);
			} else {
				deleteTexture(shared_data.all_img[num]);
			}
			shared_data.all_img[num] = -1;
			img_load_type[num] = 0;
			GSYS.res_unload_req_flg = 1;
		}
	}

	//********************************
	//フォントリクエスト開始
	//********************************
	void spr_req_font_set(int no){}

	//********************************
	//テクスチャのポジションオフセット設定
	//********************************
	void set_tex_pofs(float _pofs)
	{
		// Stores the offset in pofs and does nothing else.
		pofs = _pofs;
	}


	//********************************
	//テクスチャリクエスト開始
	//********************************
	void tex_req_start(int num)
	{
	}

	//********************************
	//テクスチャリクエスト終了
	//********************************
	void tex_req_end()
	{
	}

	//********************************
	//JAVAイメージリソースの画像ポインタセット
	//********************************
	void java_image_ptn_set_sub(
		GameLib app,
	    int name,
		int imgIdx,
	    short[] ptnTbl,
	    int ptnIdx,
	    int num,
	    int pal,
		int pat_cnt,
		int cen_flg
	){}

	//********************************
	//JAVAイメージリソースの画像ポインタセット
	//********************************
	int java_image_set(sbyte[] buf, int imgIdx, int size)
	{
		// Frees any texture already in the slot first, so reloading the same imgIdx does not leave
		// the old texture behind.
		Iimage_free(imgIdx);

		byte[] buf2 = new byte[size];
		// BlockCopy turns the signed buffer into the byte[] that makeTexture takes, keeping the
		// bit patterns.
		System.Buffer.BlockCopy(buf, 0, buf2, 0, size);
		shared_data.all_img[imgIdx] = makeTexture(imgIdx, buf2, 1 );
		return (int)shared_data.all_img[imgIdx];
	}

	//********************************
	//テクスチャのサイズを求めて返す
	//********************************
	int Iget_image_width(int no)
	{
		// A -1 handle means no texture and gives a width of 0; the same rule applies to the
		// height.
		if(no != -1){
			return tex_getWidth(no);
		} else {
			return 0;
		}
	}

	//********************************
	//テクスチャのサイズを求めて返す
	//********************************
	int Iget_image_height(int no)
	{
		if(no != -1){
			return tex_getHeight(no);
		} else {
			return 0;
		}
	}

	//********************************
	//スプライトリクエスト	//ID形式
	//********************************
	public void SprReq(
	    int no,		// スプライトのリストNO
	    int x,		// X座標
	    int y,		// Y座標
		int cutx, // 切り出し座標X
		int cuty, // 切り出し座標Y
		int sizex, // 切り出し幅
		int sizey, // 切り出し高さ
	    int cenx,	// 中心X座標
	    int ceny,	// 中心Y座標
	    int zoomx,	// Ｘ方向の拡大率[%]－100%原寸
	    int zoomy,	// Ｙ方向の拡大率[%]－100%原寸
		int turn, // 回転[度]
		int pri,	// Ｚ軸上の表示順序（０が手前）
		int flg)	// 描画方法[ESPR_?]
	{
		// A cutx of -1 means the whole texture: the cut starts at 0,0 and takes the texture's own
		// size. That size is read before the cut doubling, so a doubled cut also covers twice the
		// texture size.
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		if(no != -1) {
			if(cutx == -1){
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}

			//384×240を設計して，480×320で表示できるよう座標補正
			if(draw_cut_bai_flg != 0){
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;

				cenx *= 2;
				ceny *= 2;
			}
			Color col0 = new UnityEngine.Color(1, 1, 1, 1);
			// zoom is in percent, so 150 becomes a scale of 1.5. This call always draws in white,
			// with no rotation and no pivot offset.
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx/100f, zoomy/100f, 0, 0, 0, col0, col0, col0, col0, 0, sprite_hanten_flg);
		}
    }


	//********************************
	//スプライトリクエスト	//ID形式
	//********************************
	public void SprReqSub(
	    int no,		// スプライトのリストNO
	    int x,		// X座標
	    int y,		// Y座標
		int cutx, // 切り出し座標X
		int cuty, // 切り出し座標Y
		int sizex, // 切り出し幅
		int sizey, // 切り出し高さ
	    int cenx,	// 中心X座標
	    int ceny,	// 中心Y座標
	    int zoomx,	// Ｘ方向の拡大率[%]－100%原寸
	    int zoomy,	// Ｙ方向の拡大率[%]－100%原寸
		int turn, // 回転[度]
		int pri,	// Ｚ軸上の表示順序（０が手前）
		int flg, // 描画方法[ESPR_?]
		int alpha,
		int rgb_alpha
	)
	{
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		if(no != -1) {
			if(cutx == -1){
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}

			//384×240を設計して，480×320で表示できるよう座標補正
			if(draw_cut_bai_flg != 0){
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;

				cenx *= 2;
				ceny *= 2;
			}

			// The tint begins as opaque white. rgb_alpha 50 gives 0.5 on all three channels, which
			// dims the sprite to half brightness, and alpha 50 gives 0.5 opacity.
			float alph = 1f;
			float blue_g = 255/255f;
			float red_g = 255/255f;
			float green_g = 255/255f;

			if(rgb_alpha != 100){
				float rgb_alpha_f = (rgb_alpha/100.0f);
				red_g = rgb_alpha_f;
				green_g = rgb_alpha_f;
				blue_g = rgb_alpha_f;
			}
			if(alpha != 100){
				alph = alpha / 100f;
			}
			// Only two flag values are kept. 4096 becomes draw flag 0x10, and 8192 sets the colour
			// to 0.3 on all channels, replacing any rgb_alpha dimming. Every other value becomes
			// 0, and 8192 itself is passed on unchanged.
			if(flg == 4096){
				flg = 0x10;
			} else if(flg == 8192){
				float flg_down = 0.3f;
				red_g = flg_down;
				green_g = flg_down;
				blue_g = flg_down;
			} else{
				flg = 0;
			}

			UnityEngine.Color col0 = new UnityEngine.Color(red_g, green_g, blue_g, alph);
			// The pivot is half the possibly doubled cut size, so rotation by turn degrees happens
			// around the centre of the cut.
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx/100f, zoomy/100f, turn, sizex/2, sizey/2, col0, col0, col0, col0, flg, sprite_hanten_flg);
		}
    }

	//********************************
	//ズーム用
	//********************************
	public void SprReqSubF(
	    int no,		// スプライトのリストNO
	    int x,		// X座標
	    int y,		// Y座標
		int cutx, // 切り出し座標X
		int cuty, // 切り出し座標Y
		int sizex, // 切り出し幅
		int sizey, // 切り出し高さ
	    int cenx,	// 中心X座標
	    int ceny,	// 中心Y座標
		float zoomx,	// Ｘ方向の拡大率
		float zoomy,	// Ｙ方向の拡大率
		int turn, // 回転[度]
		int pri,	// Ｚ軸上の表示順序（０が手前）
		int flg, // 描画方法[ESPR_?]
		int alpha,
		int rgb_alpha
	)
	{
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		if(no != -1) {
			if(cutx == -1){
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}

			//384×240を設計して，480×320で表示できるよう座標補正
			if(draw_cut_bai_flg != 0){
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;

				cenx *= 2;
				ceny *= 2;
			}

			// Unlike SprReqSub, the flag mapping runs only when alpha is 100. With any other
			// alpha, flg goes to drawImage unchanged and 8192 does not darken the sprite.
			float alph = 1f;
			float blue_g = 255/255f;
			float red_g = 255/255f;
			float green_g = 255/255f;

			if(rgb_alpha != 100){
				float rgb_alpha_f = (rgb_alpha/100.0f);
				red_g = rgb_alpha_f;
				green_g = rgb_alpha_f;
				blue_g = rgb_alpha_f;
			}
			if(alpha != 100){
				alph = alpha / 100f;
			} else{
				if(flg == 4096){
					flg = 0x10;
				} else if(flg == 8192){
					float flg_down = 0.3f;
					red_g = flg_down;
					green_g = flg_down;
					blue_g = flg_down;
				} else{
					flg = 0;
				}
			}

			UnityEngine.Color col0 = new UnityEngine.Color(red_g, green_g, blue_g, alph);
			// zoomx and zoomy are used as scale factors directly, so 1.5f means 150%. They are not
			// divided by 100 here.
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx, zoomy, turn, sizex/2, sizey/2, col0, col0, col0, col0, flg, sprite_hanten_flg);
		}
    }


	//カラー指定で色つけ
	public void SprReqSubRGB(
	    int no,		// スプライトのリストNO
	    int x,		// X座標
	    int y,		// Y座標
		int cutx, // 切り出し座標X
		int cuty, // 切り出し座標Y
		int sizex, // 切り出し幅
		int sizey, // 切り出し高さ
	    int cenx,	// 中心X座標
	    int ceny,	// 中心Y座標
		float zoomx,	// Ｘ方向の拡大率[%]－100%原寸
		float zoomy,	// Ｙ方向の拡大率[%]－100%原寸
		int turn, // 回転[度]
		int pri,	// Ｚ軸上の表示順序（０が手前）
		int flg, // 描画方法[ESPR_?]
		int alpha,
		int rgb
	)
	{
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		if(no != -1) {
			if(cutx == -1){
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}

			//384×240を設計して，480×320で表示できるよう座標補正
			if(draw_cut_bai_flg != 0){
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;

				cenx *= 2;
				ceny *= 2;
			}

			float alph = 1f;
			// The tint comes from a packed 0xRRGGBB value. 0xFF8000 gives red 1.0, green about
			// 0.502 and blue 0.
			float red = ((rgb>>16) & 255)/255.0f;
			float green = ((rgb>>8) & 255)/255.0f;
			float blue_g = (rgb & 255)/255.0f;

			// The flag mapping runs only when alpha is 100: 4096 becomes 0x10 and everything else
			// becomes 0. This method has no 8192 darkening.
			if(alpha != 100){
				alph = alpha / 100f;
			}else{
				if(flg == 4096){
					flg = 0x10;
				} else{
					flg = 0;
				}
			}

			UnityEngine.Color col0 = new UnityEngine.Color(red, green, blue_g, alph);
			// Even though the zoom arguments are floats, they are still divided by 100 here, so
			// 150f means 1.5.
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx/100f, zoomy/100f, turn, sizex/2, sizey/2, col0, col0, col0, col0, flg, sprite_hanten_flg);
		}
    }

	//４点設定
	public void SprReqSubGrad(
	    int no,		// スプライトのリストNO
	    int x,		// X座標
	    int y,		// Y座標
		int cutx, // 切り出し座標X
		int cuty, // 切り出し座標Y
		int sizex, // 切り出し幅
		int sizey, // 切り出し高さ
	    int cenx,	// 中心X座標
	    int ceny,	// 中心Y座標
	    int zoomx,	// Ｘ方向の拡大率[%]－100%原寸
	    int zoomy,	// Ｙ方向の拡大率[%]－100%原寸
		int turn, // 回転[度]
		int pri,	// Ｚ軸上の表示順序（０が手前）
		int flg, // 描画方法[ESPR_?]
		int alpha,
		int alpha2,
		int rgb_alpha,
		int rgb_alpha2
	)
	{
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		if(no != -1) {
			if(cutx == -1){
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}

			//384×240を設計して，480×320で表示できるよう座標補正
			if(draw_cut_bai_flg != 0){
				cutx *= 2;
				cuty *= 2;
				sizex *= 2;
				sizey *= 2;

				cenx *= 2;
				ceny *= 2;
			}

			Color col0;
			Color col1;
			float alph = 1f;
			float alph2 = 1f;
			float blue_g = 255/255f;
			float red_g = 255/255f;
			float green_g = 255/255f;
			float blue_g2 = 255/255f;
			float red_g2 = 255/255f;
			float green_g2 = 255/255f;

			// Two tints are built: one from rgb_alpha and alpha, and one from rgb_alpha2 and
			// alpha2. The 8192 darkening applies to both.
			if(rgb_alpha != 100){
				float rgb_alpha_f = (rgb_alpha/100.0f);
				red_g = rgb_alpha_f;
				green_g = rgb_alpha_f;
				blue_g = rgb_alpha_f;
			}
			if(rgb_alpha2 != 100){
				float rgb_alpha_f = (rgb_alpha2/100.0f);
				red_g2 = rgb_alpha_f;
				green_g2 = rgb_alpha_f;
				blue_g2 = rgb_alpha_f;
			}
			if(alpha != 100){
				alph = alpha / 100f;
				// alpha2 is used only when alpha is not 100. When alpha is 100, both alphas stay
				// at 1.
				alph2 = alpha2 / 100f;
			} else{
				if(flg == 4096){
					flg = 0x10;
				} else if(flg == 8192){
					float flg_down = 0.3f;
					red_g = flg_down;
					green_g = flg_down;
					blue_g = flg_down;
					red_g2 = flg_down;
					green_g2 = flg_down;
					blue_g2 = flg_down;
				} else{
					flg = 0;
				}
			}

			col0 = new UnityEngine.Color(red_g, green_g, blue_g, alph);
			col1 = new UnityEngine.Color(red_g2, green_g2, blue_g2, alph2);
			// The first two corner colours passed to drawImage get col0 and the last two get col1,
			// giving a two-tone gradient across the sprite.
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx/100f, zoomy/100f, turn, sizex/2, sizey/2, col0, col0, col1, col1, flg, sprite_hanten_flg);
		}
    }


	//パターン抽出して描画
	void IdrawImageNumCut(
	    int num,
	    int x,
	    int y,
		int px,
		int py,
		int sx,
		int sy
	)
	{
		int	a;
		int	hosei_x;
		int	hosei_y;
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}

		//384×240を設計して，480×320で表示できるよう座標補正
		if(draw_cut_bai_flg != 0){
			px *= 2;
			py *= 2;
			sx *= 2;
			sy *= 2;
		}

		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		hosei_x = 0;
		hosei_y = 0;

		// The low two bits of trans_mode select a rotation of 0, 90, 180 or 270 degrees. Any
		// rotation also puts the pivot at the centre of the cut, at half of sx and sy.
		a = gameLibWork.trans_mode&3;
		if(a != 0){
			a *= 90;
			hosei_x = sx/2;
			hosei_y = sy/2;
		}

		if(shared_data.all_img[num] != -1){
			UnityEngine.Color col0 = new UnityEngine.Color(1, 1, 1, 1);

			// When chr_draw_scale_half_flg is set, the image is drawn at half scale on both axes.
			float _chr_draw_scale_half = 1;
			if(chr_draw_scale_half_flg!=0){
				_chr_draw_scale_half = 0.5f;
			}

			drawImage(shared_data.all_img[num], x, y, px, py, sx, sy,
				_chr_draw_scale_half, _chr_draw_scale_half, a, hosei_x, hosei_y, col0, col0, col0, col0, 0, sprite_hanten_flg);
		}
	}

    //********************************
    //JAVAイメージリソースの画像ポインタセット
    //C++化
    //********************************
    void java_image_ptn_set_file(
        GameLib app,
        string file,
		int imgIdx,
        short[] ptnTbl,
        int ptnIdx,
        int pal,
		int cen_flg
    )
    {
        int i;
        int pat_cnt;
		// The start index for efe_tex_center comes from shared_data.cut_cen_idx. This method
		// advances only its local copy, so the shared index is left unchanged.
		int idx = shared_data.cut_cen_idx;

		// Any exception while loading or copying is caught and ignored. The slot may then stay
		// freed, or hold a texture with only part of its patterns copied.
		try
		{
	        Iimage_free(imgIdx);

            int buff_size;
            byte[] wk = sysFile.fread_buff(file, out buff_size);
            if (buff_size > 0) {
                // When pal differs from KEY_ALL_WORK_IDX, a palette file named from 9999 + pal is
                // read, so pal 1 gives "set_10000". Its bytes overwrite the image buffer starting
                // at offset KEY_DIR_29.
                if (pal != KEY_ALL_WORK_IDX) {
                    string fname = string.Format("set_{0:D3}", 9999 + pal);
                    byte[] wk_plt = sysFile.fread_buff(fname, out buff_size);
                    if (buff_size > 0){
                        for (i = 0; i < buff_size; i++) {
                            wk[KEY_DIR_29 + i] = wk_plt[i];
                        }
                    }
                }
                // img_load_type is not set here, so it keeps the 0 that Iimage_free left, and a
                // later free uses deleteTexture.
                shared_data.all_img[imgIdx] = makeTexture(imgIdx, wk, 1 );

                //指定のパターンへコピー ここから
                if (shared_data.all_img[imgIdx] != -1) {
                    if (ptnTbl != null) {
                        if (ptnIdx != -1) {
                            if (ptnIdx < 1366){
                                int idx10;
                                int idx11;
                                idx10 = ptnIdx;
                                idx11 = ptnIdx * 4;

                                pat_cnt = ptnTbl.Length;

                                // With cen_flg set, ptnTbl is read in groups of six: four cut
                                // values go to all_ptn and two values are halved into
                                // efe_tex_center. Without cen_flg, it is read in groups of four.
                                // Each group adds one all_idx entry that points at imgIdx. For
                                // example, 12 entries with cen_flg set fill patterns ptnIdx and
                                // ptnIdx+1 and two centre pairs.
                                for (i = 0; i < pat_cnt; i++) {
	                               	if(cen_flg != 0){
	                                	if(i%6 == 0){
	                                    	app.all_idx[idx10++] = (short)imgIdx;
	                                	}
	                                	if(i%6 < 4){
	                                    	app.all_ptn[idx11++] = ptnTbl[i];
	                                	}
	                                	else{
		                                	shared_data.efe_tex_center[idx++] = (short)(ptnTbl[i]/2);
	                                	}
									}
	                                else{
	                                	if(i%4 == 0){
	                                    	app.all_idx[idx10++] = (short)imgIdx;
	                                	}
	                                	app.all_ptn[idx11++] = ptnTbl[i];
	                              	}
                                }
                            }
                        }
                    }
                }
                //ここまで
            }
		} catch(Exception) {

		}

    }

	//********************************
	//JAVAイメージリソースの画像ポインタセット
	//C++化
	//********************************
	void java_image_ptn_set_file_png(
		GameLib app,
	    string file,
		int imgIdx,
	    short[] ptnTbl,
	    int ptnIdx,
		int pal,
		int cen_flg
	)
	{
	    int pat_cnt;
		int idx = shared_data.cut_cen_idx;
		int i;

		try
		{
	        // Clears the slot before loading the PNG, as the other loaders do.
	        Iimage_free(imgIdx);

			//	create texture.
			shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, file, 1 );
			// The slot is marked as type 1 so that Iimage_free later releases it with
			// deleteTexture2.
			img_load_type[imgIdx] = 1;	//APP_IMAGE_PNG

	        //指定のパターンへコピー ここから
			if(shared_data.all_img[imgIdx] != -1)
			{
		        if(ptnTbl != null){
		        	if(ptnIdx != -1){
		        		if(ptnIdx < 1366){
		                    int idx10;
		                    int idx11;
		                    idx10 = ptnIdx;
		                    idx11 = ptnIdx*4;

		                    pat_cnt = ptnTbl.Length;
		                    // The pattern copy uses the same group-of-six or group-of-four layout
		                    // as java_image_ptn_set_file.
		                    for(i=0; i<pat_cnt; i++){
		                      	if(cen_flg != 0){
		                        	if(i%6 == 0){
		                          	app.all_idx[idx10++] = (short)imgIdx;
		                        	}
		                        	if(i%6 < 4){
		                          	app.all_ptn[idx11++] = ptnTbl[i];
									}
		                        	else{
									shared_data.efe_tex_center[idx++] = (short)(ptnTbl[i]/2);
									}
								} else {
		                        	if(i%4 == 0){
		                          	app.all_idx[idx10++] = (short)imgIdx;
		                        	}
		                        	app.all_ptn[idx11++] = ptnTbl[i];
								}
							}
						}
					}
				}
		        //ここまで
			}
		} catch(Exception) {

		}
	}

	//********************************
	//assets対象
	//C++化
	//********************************
	void java_image_ptn_set_file_png_assets(
		GameLib app,
		string bundle_name,
		string file,
		int imgIdx,
	    short[] ptnTbl,
	    int ptnIdx,
	    int pal,
		int cen_flg
	)
	{
	    int pat_cnt;
		int idx = shared_data.cut_cen_idx;
		int i;

		try
		{
	        Iimage_free(imgIdx);

			UnityEngine.AssetBundle ab = null;
			// When the bundle file is missing from disk, the slot first gets a texture made from
			// the name "null".
			if(!System.IO.File.Exists(bundle_name)){
				shared_data.all_img[imgIdx] = makeTexture_png(imgIdx, "null", 1 );
			}
			//	create texture.
			bundle_req_trans(bundle_name, file, imgIdx);

			//	読み出し開始
			bundle_req_trans_ctrl();
			// bundle_req_trans_ctrl is called twice in a row after the request is queued, and then
			// the slot is marked as PNG type for freeing.
			bundle_req_trans_ctrl();
			img_load_type[imgIdx] = 1;	//APP_IMAGE_PNG

	        //指定のパターンへコピー ここから
			if(shared_data.all_img[imgIdx] != -1)
			{
		        if(ptnTbl != null){
		        	if(ptnIdx != -1){
		        		if(ptnIdx < 1366){
		                    int idx10;
		                    int idx11;
		                    idx10 = ptnIdx;
		                    idx11 = ptnIdx*4;

		                    pat_cnt = ptnTbl.Length;
		                    // Patterns are copied only when the slot holds a texture handle (not
		                    // -1), and they use the same layout as the other loaders.
		                    for(i=0; i<pat_cnt; i++){
		                      	if(cen_flg != 0){
		                        	if(i%6 == 0){
		                          	app.all_idx[idx10++] = (short)imgIdx;
		                        	}
		                        	if(i%6 < 4){
		                          	app.all_ptn[idx11++] = ptnTbl[i];
									}
		                        	else{
									shared_data.efe_tex_center[idx++] = (short)(ptnTbl[i]/2);
									}
								} else {
		                        	if(i%4 == 0){
		                          	app.all_idx[idx10++] = (short)imgIdx;
		                        	}
		                        	app.all_ptn[idx11++] = ptnTbl[i];
								}
							}
						}
					}
				}
		        //ここまで
			}
		} catch(Exception) {

		}

	}

	//****************************************************
	//* データファイル read
	//****************************************************
	public string get_data_bundle_name(string fname){
		string wk_pack_name;

    	// 外部
    	if(storage_mode == 1)
    	{
    		wk_pack_name = sdcard_path;
    	} else
    	{
			// 本体
			wk_pack_name = mem_path;
    	}
		// Returns null for either storage mode.
		return null;
	}

	public string get_bgm_bundle_name(int no)
	{
		string fname;
		string fname2;

		// The track number is offset by 100 and zero-padded to four digits, so BGM 5 becomes
		// "assets0105A.unity3d" under persistentDataPath/assets/.
		fname = string.Format("assets{0:0000}A.unity3d", 100 + no);
		fname2 = Application.persistentDataPath + "/assets/";

		return fname2 + fname;
	}

	public string get_se_bundle_name()
	{
		string fname;
		string fname2;

		// The sound-effect bundle uses the fixed number 110, which gives "assets0110A.unity3d" in
		// the same folder as the BGM bundles.
		fname = string.Format("assets{0:0000}A.unity3d", 110);
		fname2 = Application.persistentDataPath + "/assets/";

		return fname2 + fname;
	}

	//****************************************************
	//* バックグラウンド ボイスファイル read
	//****************************************************
	public string get_bvoice_bundle_name()
	{
		string wk_path;
		string wk_pack_name;

       	// The name is "data" followed by KEY_DIR_6 padded to at least two digits, plus ".bin". It
       	// goes under the SD card path when storage_mode is 1 and under mem_path otherwise.
       	wk_pack_name = string.Format("{0}{1:D2}.bin", "data", KEY_DIR_6);

    	// 外部
    	if(storage_mode == 1)
    	{
    		wk_path = sdcard_path;
    	} else
    	{
			// 本体
			wk_path = mem_path;
    	}
		return wk_path + wk_pack_name;
	}

	void vib_set() {
		// Sets gameLibWork.vib_cnt to 1.
		gameLibWork.vib_cnt = 1;
	}

	//********************************
	//スプライトソート
	//********************************
	void SprReqSort(int st, int ed){}

	//********************************
	//セットアップ
	//********************************
	void SprReqTrans(int st, int ed, int mode){}

	bool drawAtPointMapBuff_Write_id_init(){
		// Always returns true.
		return true;
	}

	void drawAtPointMapBuff_Write_id_end(){
	}
}
