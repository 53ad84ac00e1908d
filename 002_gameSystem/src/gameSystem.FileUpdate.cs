/*
 * Supplies the game system's drawing helpers, binary and Shift-JIS text conversion, a sliding
 * notification banner, screen capture, zlib unpacking and the bookkeeping for downloading assets
 * and CSV parameter files. The drawing helpers turn pattern tables, rectangles, rounded rectangles
 * and ellipses into sprite, polygon and line requests, and they pick a blend flag from
 * shared_data.alpha_mode. Text decoding goes through the uni table, and sjis_tbl_set must fill
 * that table before sjis_to_unicode can return any characters. The download methods read version
 * lists stored by the two version wait methods, queue files by number through download_file_req,
 * and count the queued work with download_action_cnt_get.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Text;
using Ionic.Zlib;
using ExitGames.Client.Photon.LoadBalancing;
using LitJson;

public partial class gameSystem
{
	/// <summary>
	/// Finds the texture slot for pattern ptn through all_idx and draws only when that slot holds
	/// an image, not -1. Each pattern takes four ints in all_ptn: the first two plus ofx/ofy are
	/// the source position, and the last two plus ofw/ofh are the size passed to SprReqSubF. For
	/// example, ptn 5 reads all_ptn[20] to all_ptn[23].
	/// </summary>
	private void 	draw_ptn_sub2f( GameLib _p_app , int ptn, int x, int y, float zoomx, float zoomy, int flg, int alpha, int rgb_alpha,
						  int ofx,int ofy,int ofw,int ofh, int deg, int pri ) { //ptnパターン番号
		int ofs,tno;
		int cgx,cgy;
		
		tno = _p_app.all_idx[ptn];
		
		if ( shared_data.all_img[tno] != -1 ) {
			ofs = ptn*4;
			cgx = _p_app.all_ptn[ofs+0]+ofx;
			cgy = _p_app.all_ptn[ofs+1]+ofy;
			SprReqSubF( shared_data.all_img[tno], x,y, cgx,cgy, _p_app.all_ptn[ofs+2]+ofw,_p_app.all_ptn[ofs+3]+ofh, 0,0,zoomx,zoomy,deg, pri, flg,alpha,rgb_alpha);
		}
	}

	/// <summary>
	/// Fills the two slots idx and idx+1 from the files fname+"0" and fname+"1", freeing any
	/// texture already in a slot first. The id passed to makeTexture_png rises with the slot,
	/// 342+idx.
	/// </summary>
	private void    bg_req(int idx,string fname) {
		int i;
		
		for ( i = 0; i < 2; i++ ) {
			if ( shared_data.sys_tex_font[idx] != -1 ) {
				deleteTexture2( shared_data.sys_tex_font[idx] );
				shared_data.sys_tex_font[idx] = -1;
			}
			if ( shared_data.sys_tex_font[idx] == -1 ) {
				shared_data.sys_tex_font[idx] = makeTexture_png( 342 + idx , fname + i , 1 );
			}
			
			idx++;
		}
	}

	/// <summary>
	/// Draws the two slots filled by bg_req side by side. When bit 1 of flg is set, x and y are
	/// moved back by half the screen, so they give the centre rather than the top-left.
	/// </summary>
	private void    draw_bg(int idx,int x,int y,int flg) {
		int i;
		// 1 で 中心位置
		if ( (flg & (1)) != 0) {
			x -= (x_max / 2);
			y -= (y_max / 2);
		}
		
		for ( i = 0; i < 2; i++ ) {
			if ( shared_data.sys_tex_font[idx] != -1 ) {
				// For i = 0 no shift is added, so the second image lands SYS_KEY_BUTTON_MOVE_END
				// to the right of the first.
				x += SYS_KEY_BUTTON_MOVE_END * i;
				SprReq( shared_data.sys_tex_font[idx], x, y, -1,-1,-1,-1, 0,0,100,100, 0, -1, 0 );
			}
			
			idx++;
		}
	}

	/// <summary>
	/// Maps alpha_mode 0 to polygon flag 1 and mode 1 to flag 2; any other mode uses flag 3.
	/// </summary>
	private void    fillRectHalfAng(int x, int y, int z, int wh, int ht, int color, int ang) {
		if ( shared_data.alpha_mode == 0 ) {
			fillRectPolyAng( x, y, z, wh, ht, color, 1, ang );
		}
		else if ( shared_data.alpha_mode == 1 ) {
			fillRectPolyAng( x, y, z, wh, ht, color, 2, ang );
		}
		else {
			fillRectPolyAng( x, y, z, wh, ht, color, 3, ang );
		}
	}

	private void drawRectHalf(int x, int y, int z, int w, int h, int color, int ang) {
		drawRectPolyAng(x, y, z, w, h, color, 1, ang);
	}

	/// <summary>
	/// Scales a unit square by w and h and moves it to x,y. This gives the corners in the order
	/// top-left, top-right, bottom-right, bottom-left, which can then be rotated about the integer
	/// centre (x+w/2, y+h/2). Four edges are drawn, the last one closing back to the first corner.
	/// Example: x=10, y=20, w=4, h=6 gives (10,20) (14,20) (14,26) (10,26).
	/// </summary>
	private	void    drawRectPolyAng(int x, int y, int z, int w, int h, int color, int flg, int ang ) {
		int i;
		int[] pos = new int [8] {
			0  ,0  ,
			+1 ,0,
			+1 ,+1,
			0  ,+1 };

		for ( i = 0; i < 8; i += 2 ) {
			pos[i+0] = pos[i+0]*(w) + x;
			pos[i+1] = pos[i+1]*(h) + y;
		}
		if ( ang != 0 ) {
			// Brings the angle into 0..359 before the sine and cosine lookups; for example, -90
			// becomes 270 and 450 becomes 90.
			while( ang >= 360 ) { ang -= 360; }
			while( ang <    0 ) { ang += 360; }
			
			// e_pos carries one corner at a time through spr_rotate2, which rewrites it in place,
			// and the result is copied back into pos.
			e_pos[0] = pos[0];
			e_pos[1] = pos[1];
			spr_rotate2( ang, x+(w>>1),y+(h>>1),e_pos );
			pos[0] = e_pos[0];
			pos[1] = e_pos[1];
			
			e_pos[0] = pos[2];
			e_pos[1] = pos[3];
			spr_rotate2( ang, x+(w>>1),y+(h>>1),e_pos );
			pos[2] = e_pos[0];
			pos[3] = e_pos[1];
			
			e_pos[0] = pos[4];
			e_pos[1] = pos[5];
			spr_rotate2( ang, x+(w>>1),y+(h>>1),e_pos );
			pos[4] = e_pos[0];
			pos[5] = e_pos[1];
			
			e_pos[0] = pos[6];
			e_pos[1] = pos[7];
			spr_rotate2( ang, x+(w>>1),y+(h>>1),e_pos );
			pos[6] = e_pos[0];
			pos[7] = e_pos[1];
		}
		drawLinePoly( pos[0],pos[1], pos[2],pos[3], z, color, flg );
		drawLinePoly( pos[2],pos[3], pos[4],pos[5], z, color, flg );
		drawLinePoly( pos[4],pos[5], pos[6],pos[7], z, color, flg );
		drawLinePoly( pos[6],pos[7], pos[0],pos[1], z, color, flg );
	}

	/// <summary>
	/// Only alpha_mode 0 (flag 1) and alpha_mode 1 (flag 2) draw anything; any other mode draws
	/// nothing.
	/// </summary>
	private    void fillCircleHalf(int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max) {
		if ( shared_data.alpha_mode == 0 ) {
			fillCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 1);
		}
		else if ( shared_data.alpha_mode == 1 ) {
			fillCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 2);
		}
	}

	/// <summary>
	/// Turns a centre and two radii into a bounding box whose corner arcs span the whole box, so
	/// the rounded rectangle becomes an ellipse. Example: x=50, rx=10 gives left 40 and width 20.
	/// </summary>
	private void _fillCircle(int x, int y, int rx, int ry) {
		fillRoundRect(x-rx, y-ry, rx*2, ry*2, rx*2, ry*2);
	}

	private    void drawCircleHalf(int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max) {
		if ( shared_data.alpha_mode == 0 ) {
			drawCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 1);
		}
		else if ( shared_data.alpha_mode == 1 ) {
			drawCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 2);
		}
	}

	private void _drawCircle(int x, int y, int rx, int ry) {
		drawRoundRect(x-rx, y-ry, rx*2, ry*2, rx*2, ry*2);
	}

	private    void fillRoundRectHalf(int w, int h, int rw, int rh, int x, int y, int z, int color) {
		fillRoundRectPoly(w, h, rw, rh, x, y, z, color, 1);
	}

	/// <summary>
	/// Clamps the corner size to the rectangle, then fills three bands and four quarter ellipses.
	/// The bands are the top strip between the corners, the full-width middle and the bottom strip.
	/// The quarters use 180-269 at top-left, 270-359 at top-right, 0-89 at bottom-right and 90-179
	/// at bottom-left. Example: w=100, h=40, rw=rh=20 gives rx=ry=10, a top strip at x+10 that is
	/// 80 wide and 10 high, and a middle band at y+10 that is 20 high.
	/// </summary>
	private    void fillRoundRectPoly(int w, int h, int rw, int rh, int x, int y, int z, int color, int flg) {
		if (rw > w) rw = w;
		if (rh > h) rh = h;
		int rx = rw / 2;
		int ry = rh / 2;
		fillRectPoly(x+rx, y, z, w-rw, ry, color, flg);
		fillRectPoly(x, y+ry, z, w, h-rh, color, flg);
		fillRectPoly(x+rx, y+h-ry, z, w-rw, ry, color, flg);
		fillCirclePoly(rx, ry, x+rx	 , y+ry      , z, color, 180, 269, flg);
		fillCirclePoly(rx, ry, x+w-rx, y+ry	     , z, color, 270, 359, flg);
		fillCirclePoly(rx, ry, x+w-rx, y+h-ry-1, z, color,   0,  89, flg);
		fillCirclePoly(rx, ry, x+rx	 , y+h-ry-1  , z, color,  90, 179, flg);
	}

	private    void drawRoundRectHalf(int w, int h, int rw, int rh, int x, int y, int z, int color) {
		drawRoundRectPoly(w, h, rw, rh, x, y, z, color, 1);
	}

	/// <summary>
	/// Outline version of fillRoundRectPoly: four straight edges run between the corner arcs, and
	/// the arcs use the same angle ranges and the same clamping.
	/// </summary>
	private    void drawRoundRectPoly(int w, int h, int rw, int rh, int x, int y, int z, int color, int flg) {
		if (rw > w) rw = w;
		if (rh > h) rh = h;
		int rx = rw / 2;
		int ry = rh / 2;
		drawLinePoly(x+rx, y, x+w-rx, y, z, color, flg);
		drawLinePoly(x+w, y+ry, x+w, y+h-ry, z, color, flg);
		drawLinePoly(x+w-rx, y+h, x+rx, y+h, z, color, flg);
		drawLinePoly(x, y+h-ry, x, y+ry, z, color, flg);
		drawCirclePoly(rx, ry, x+rx	 , y+ry      , z, color, 180, 269, flg);
		drawCirclePoly(rx, ry, x+w-rx, y+ry	     , z, color, 270, 359, flg);
		drawCirclePoly(rx, ry, x+w-rx, y+h-ry-1, z, color,   0,  89, flg);
		drawCirclePoly(rx, ry, x+rx	 , y+h-ry-1  , z, color,  90, 179, flg);
	}

	/// <summary>
	/// Splits a 0xRRGGBB int into float channels; for example, 0xFF8000 becomes (1, 0.502, 0). Mode
	/// 0 draws at half opacity with normal blending; every other mode draws fully opaque with
	/// additive blending.
	/// </summary>
	private    void drawLineHalf(int x, int y, int x2, int y2, int z, int color) {
		if ( shared_data.alpha_mode == 0 ) {
			drawLine(x, y, x2, y2, new Color(((color >> 16) & 0xff)/255.0f,((color >> 8) & 0xff)/255.0f,(color & 0xff)/255.0f, 0.5f),1f, Renvitor.Def.SPR_BLEND_NORMAL);
		}
		else {
			drawLine(x, y, x2, y2, new Color(((color >> 16) & 0xff)/255.0f,((color >> 8) & 0xff)/255.0f,(color & 0xff)/255.0f),1f, Renvitor.Def.SPR_BLEND_ADD);
		}
	}

	/// <summary>
	/// When draw_pos_bai_flg is set, position and size are doubled before the 2D offset is added,
	/// so the offset itself is never doubled. Example: x=10 with offset 5 gives 25.
	/// </summary>
	private void    drawRect(float x, float y, float w, float h) {
		if (draw_pos_bai_flg != 0) {
			x *= 2f;
			y *= 2f;
			w *= 2f;
			h *= 2f;
		}
		x = x + shared_data.sys_2d_ofs_x;
		y = y + shared_data.sys_2d_ofs_y;

		drawRect(x, y, w, h, req_col2);
	}
	/*
	 * バイナリデータ変換
	 */
	private    short get_s_data_buff(byte[] buff, int pos) {
		// Reads a little-endian 16-bit value. The cast to short restores the sign, so bytes 0x34
		// 0x12 give 0x1234 and 0xFF 0xFF give -1.
		return (short)((buff[pos + 0] & 0xff) + (buff[pos + 1] << 8));
	}
	/// <summary>
	/// Writes the low 16 bits of data little-endian; higher bits are dropped.
	/// </summary>
	private    void set_s_data_buff(int data, byte[] buff, int pos) {
		int i;
		for ( i = 0; i < 2; i++ ) {
			buff[pos + i] = (byte)((data >> (8*i)) & 0xff);
		}
	}
	private    int get_i_data_buff(byte[] buff, int pos) {
		// Reads a little-endian 32-bit int; bytes 01 00 00 80 give -2147483647.
		return (int)((buff[pos + 0] & 0xff) + ((buff[pos + 1] & 0xff) << 8) | (buff[pos + 2] & 0xff) << 16 | buff[pos + 3] << 24);
	}
	private    void set_i_data_buff(int data, byte[] buff, int pos) {
		int i;
		for ( i = 0; i < 4; i++ ) {
			buff[pos + i] = (byte)((data >> (8*i)) & 0xff);
		}
	}

	//# 度数法からラジアンに変換
	private    float	toRadians(float f) {
		// Example: 180 gives pi and 90 gives about 1.5708.
		return (float)((double)f * Math.PI / 180.0);
	}

	// 絶対値を求める
	private    int j_abs ( int num ) {
		if ( num < 0 ) {
			num *= -1;
		}
		return num;
	}
	/// <summary>
	/// Reads the "sjis" file as text tokens separated by tab, CR or LF. The tokens alternate
	/// between a hex key and a hex character, and each pair goes into uni. For example, "41\t41\n"
	/// maps key 0x41 to 'A'. Runs of separators are skipped because empty tokens are ignored.
	/// </summary>
	public    void sjis_tbl_set() {
		int i;
		int get_posision = 0;
		int size;
		var list = sysFile.fread_buff("sjis",out size);
		var	sb = new StringBuilder ();
		int f_code = 0;
		char code = '\0';

		for (i = 0; i < size; i++) {
			if (list[i] != '\t' && list[i] != '\r' && list[i] != '\n') {
				sb.Append((char)(list[i]));
			} else if (sb.Length > 0) {
				if (get_posision == 0) {
					f_code = Convert.ToInt32(sb.ToString(), 16);
					get_posision = 1;
				} else {
					code = (char)Convert.ToInt32(sb.ToString(), 16);
					uni.Add(f_code, code);
					get_posision = 0;
				}
				sb.Length = 0;
			}
		}
		// A value at the very end of the file with no separator after it is still paired with the
		// last key read.
		if (sb.Length > 0) {
			code = (char)Convert.ToInt32(sb.ToString(), 16);
			uni.Add(f_code, code);			
		}
	}
	//ShiftJIS-->UTF-16
	public    string sjis_to_unicode(sbyte[] buff, int start, int length) {
		int i, code;
		byte sjis_code1, sjis_code2;
		var chars = new StringBuilder();
		for (i = 0; i < length && start + i < buff.Length; i++) {
			// The cast turns negative sbytes back into 128-255, so the lead-byte range test works
			// the same as in the byte overload.
			sjis_code1 = (byte)buff[start + i];
			if (sjis_code1 >= 128 && !((sjis_code1 >= 160 && sjis_code1 < 224))) {
				sjis_code2 = (byte)buff[start + i + 1];
				i++;
				code = sjis_code1 << 8 | sjis_code2;
				if (uni.ContainsKey(code)) {
					char uniChar = (char)uni[code];
					chars.Append(uniChar);
				}
			} else {
				code = sjis_code1;
				if (uni.ContainsKey(code)) {
					chars.Append(uni[code]);
				}
			}
		}
		return chars.ToString();
	}
	//ShiftJIS-->UTF-16
	public    string sjis_to_unicode(byte[] buff, int start, int length) {
		int i, code;
		byte sjis_code1, sjis_code2;
		var chars = new StringBuilder();
		for (i = 0; i < length && start + i < buff.Length; i++) {
			sjis_code1 = buff[start + i];
			if (sjis_code1 >= 128 && !((sjis_code1 >= 160 && sjis_code1 < 224))) {
				sjis_code2 = buff[start + i + 1];
				i++;
				code = sjis_code1 << 8 | sjis_code2;
				if (uni.ContainsKey(code)) {
					char uniChar = (char)uni[code];
					chars.Append(uniChar);
				}
			} else {
				code = sjis_code1;
				if (uni.ContainsKey(code)) {
					chars.Append(uni[code]);
				}
			}
		}
		return chars.ToString();
	}
	private    void draw_end_dialog(GameLib app) {
	}
	public    void set_draw_pofs(float _pofs) {
		draw_pofs = _pofs;
	}
	/// <summary>
	/// Clears the whole screen with colour 0.
	/// </summary>
	public    void init_start_draw() {
		__setColor( gameLibWork , 0 );
		_fillRect( 0,0, x_max,y_max);
	}
	/// <summary>
	/// Frees texture slot 9 and raises GSYS.res_unload_req_flg to ask for a resource unload.
	/// </summary>
	public    void init_start_end() {
		deleteTexture2( shared_data.sys_tex_font[9] );
		shared_data.sys_tex_font[9] = -1;
		
		GSYS.res_unload_req_flg = 1;
	}
	/// <summary>
	/// mv_nexus_flg selects the scaling: 0 uses AspectFill and any other value stretches with Fill.
	/// CancelOnInput lets a touch end playback.
	/// </summary>
	public    void play_movie( string fname ) {
		Renvitor.Wk.mv_req_flg = 1;

		if ( Renvitor.Wk.mv_nexus_flg == 0 ) {
			Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
			Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
		} else {
			Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);
			Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);
		}
	}
	/// <summary>
	/// Copies the camera-sized area of the active render target into a new ARGB32 texture and keeps
	/// it in tex_tbl[598]. Apply uploads the read pixels so the texture can be drawn.
	/// </summary>
	public    void screen_capture() {
		Texture2D tex;
		
		tex = new Texture2D((int)(camera.pixelWidth), (int)(camera.pixelHeight), TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), 0, 0);
		tex.Apply();
		tex_tbl[598] = tex;
	}

	/// <summary>
	/// Makes gcam cover the full viewport with an orthographic size of half the pixel height,
	/// centred so one unit equals one pixel. Clipping is widened to the full screen.
	/// capture_draw_end restores the normal view.
	/// </summary>
	public    void capture_draw_start() {
		gcam.camera.rect = new Rect(0,0,1,1);
		gcam.camera.orthographicSize = camera.pixelHeight/2;
		gcam.camera.transform.position = new Vector3(camera.pixelWidth/2,camera.pixelHeight/2,2000);
		setClip2(0,0, (int)camera.pixelWidth,(int)camera.pixelHeight);
	}
	public    void capture_draw_end() {
		float zw, zh;
		int zx;
		float left, top;
		zx = 0;
		// Queued draws are flushed before the camera changes, so they still render at pixel scale.
		req_flush(1);
		g2d_req_init(layer_zoom[cam_layer]);
		// Centres a screen_width by screen_height view scaled by view_scale. Example: a 2000x1080
		// camera with a 960x540 screen at scale 2 gives left 40, so the rect x is 0.02.
		zw = screen_width*view_scale;
		zh = screen_height*view_scale;
		left = (camera.pixelWidth-zw)/2;
		top = (camera.pixelHeight-zh)/2;
		gcam.camera.rect = new Rect(left/camera.pixelWidth,top/camera.pixelHeight,
		                            zw/camera.pixelWidth,zh/camera.pixelHeight);
		gcam.camera.orthographicSize = screen_height/2;
		gcam.camera.transform.position = new Vector3(screen_width/2, screen_height/2, 2000);
		setClip(zx,0, screen_width,screen_height);
	}
	public void screen_capture_delete() {
		tex_tbl[598] = null;
	}

	private    int	crack_chk() {
		return 0;
	}
	private    int xplay_chk() {
		int ret = 0;
		return ret;
	}

	private    int xplay_key_chk() {
		int ret = 0;
		return ret;
	}

	/// <summary>
	/// Mode 0 asks Binding.netWorkCheck and caches the answer in network_act; other modes return
	/// the cached value.
	/// </summary>
	private bool network_act_chk(int mode){
		if (mode == 0) {
			network_act = Binding.netWorkCheck ();
		}
		return network_act;
	}
	private    void notify_ctrl_init() {
		int i;
		for ( i = 0; i < notify_mess_max; i++ ) {
			notify_tit[i] = null;
			notify_mes[i] = null;
		}
		notify_draw_idx = 0;
		notify_req_idx = 0;
		notify_req_cnt = 0;
		notify_pha = 0;
	}
	/// <summary>
	/// Stores into a ring of notify_mess_max slots and wraps the write index. The pending count is
	/// not capped, so more pending entries than slots overwrite ones not yet shown.
	/// </summary>
	private    void notify_req(string tit,string mes) {
		notify_tit[notify_req_idx] = tit;
		notify_mes[notify_req_idx] = mes;
		notify_req_cnt++;
		notify_req_idx++;
		if ( notify_req_idx >= notify_mess_max ) {
			notify_req_idx = 0;
		}
	}
	/// <summary>
	/// Each call steps a banner state machine and draws it. Phase 0 is idle, 1 loads the next
	/// message, 2 slides down, 3 waits and 4 slides up. Phase 1 switches to 2 before the switch, so
	/// movement starts on the same call.
	/// </summary>
	private    void notify_ctrl() {
		var app = gameLibWork;
		if ( notify_pha == 0 && notify_req_cnt != 0 ) {
			notify_pha = 1;
		}
		if ( notify_pha == 1 ) {
			notify_draw_tit = notify_tit[notify_draw_idx];
			notify_draw_mes = notify_mes[notify_draw_idx];
			notify_draw_idx++;
			if ( notify_draw_idx >= notify_mess_max ) {
				notify_draw_idx = 0;
			}
			// Title and message are measured in their own fonts. The banner width is the wider one
			// plus KEY_DIR_20, and the font is left at KEY_DIR_20 afterwards.
			setFont( 0, KEY_DIR_16 );
			var x1 = get_str_width( notify_draw_tit );
			setFont( 0, KEY_DIR_12 );
			var x2 = get_str_width( notify_draw_mes );
			setFont( 0, KEY_DIR_20 );
			if ( x2 < x1 ) {
				x2 = x1;
			}
			notify_w = x2 + KEY_DIR_20;
			notify_th = KEY_DIR_MENU;
			notify_mh = KEY_DIR_22;
			notify_h = notify_th + notify_mh;
			n_icon_w = 0;
			n_icon_x = (x_max - (n_icon_w + notify_w))/2;
			notify_x = n_icon_x + n_icon_w;
			// Starts fully above the top edge and slides down by notify_spd until it reaches
			// notify_dy.
			notify_y = 0 - notify_h;
			notify_dy = KEY_DIR_8;
			notify_spd = KEY_DIR_8;
			notify_wait = KEY_DIR_ANA_ALL;
			notify_pha = 2;
		}
		switch( notify_pha ) {
		case 2:
			notify_y += notify_spd;
			if ( notify_y >= notify_dy ) {
				notify_y = notify_dy;
				notify_pha = 3;
			}
			break;
		case 3:
			notify_wait--;
			if ( notify_wait <= 0 ) {
				notify_wait = 0;
				notify_req_cnt--;
				// While more messages are pending, phase 1 swaps the text in place; the banner
				// stays down and does not slide away.
				if ( notify_req_cnt > 0 ) {
					notify_pha = 1;
				}
				else {
					notify_pha = 4;
				}
			}
			break;
		case 4:
			notify_y -= notify_spd;
			if ( notify_y <= 0 - notify_h ) {
				notify_y = 0 - notify_h;
				notify_pha = 0;
			}
			break;
		}
		
		// Draws the title band, the message band below it and an outline, then centres each string
		// vertically in its band.
		if ( notify_pha != 0 ) {
			__setColor( app,0xC0C0C0 );
			_fillRect( notify_x,notify_y, notify_w,notify_th );
			
			__setColor( app,0xF0F0F0 );
			_fillRect( notify_x,notify_y + notify_th, notify_w,notify_mh );

			__setColor( app,0x606060 );
			_drawRect( n_icon_x,notify_y, n_icon_w + notify_w,notify_h );
			
			__setColor( app,0x0 );
			setFont( 0, KEY_DIR_16 );
			drawStringCenter(notify_draw_tit, notify_x + notify_w/2,notify_y + (notify_th - KEY_DIR_20)/2);
			setFont( 0, KEY_DIR_12 );
			drawStringCenter(notify_draw_mes, notify_x + notify_w/2,notify_y + notify_th + (notify_mh - KEY_DIR_12)/2);
			setFont( 0, KEY_DIR_20 );
		}
	}
	
	private    void frame_time_draw_f( GameLib app ) {
		float temp;
		
		// Phase 99 shows no rate and does not count frames.
		if ( app.gamPha == 99 ) {
			return;
		}
		
		debug_frame++;
		
		temp = Time.realtimeSinceStartup - debug_old_time;
		// The rate is recomputed once at least a second has passed; for example, 58 frames over
		// 1.02 s gives 56.
		if ( temp >= 1.0f ) {
			debug_rate = (int)(debug_frame / temp);
			debug_old_time = Time.realtimeSinceStartup;
			debug_frame = 0;
		}
		
		set_font_type2(KEY_DIR_4);
		__setColor(app, -0x100);
		drawString_sub( app, String.Format("{0}.fps",debug_rate), 0, 0, 4 );
	}

	/// <summary>
	/// Rotates the point in pos[0], pos[1] about (cx, cy) with the sin_get and cos_get lookups.
	/// Each product is divided by _KEY_DIR_4, so the lookups are fixed-point. Each term is
	/// truncated on its own before the centre is added back.
	/// </summary>
	private	void	spr_rotate2(int rt, int cx, int cy, int[] pos) {
		int ang;
		int sin_ang, cos_ang;
		ang = rt;
		sin_ang = (int)(sin_get(ang));
		cos_ang = (int)(cos_get(ang));
		int dx1 = pos[0] - cx;
		int dy1 = pos[1] - cy;
		pos[0] = (int)((dx1*cos_ang/_KEY_DIR_4 - dy1*sin_ang/_KEY_DIR_4) + cx);
		pos[1] = (int)((dx1*sin_ang/_KEY_DIR_4 + dy1*cos_ang/_KEY_DIR_4) + cy);
	}

	/// <summary>
	/// Moves pos past each "/" in turn; the loop stops once IndexOf finds none, because pos_d then
	/// differs from pos. Example: "a/b/c.png" gives pos 2, then 4, and returns "c.png". With no
	/// slash, dir is returned unchanged, and a trailing slash gives "".
	/// </summary>
	public static string get_file_name(string dir) {
		int pos;
		int pos_d;
		string ret;
		
		ret = dir;
		
		pos = 0;
		do {
			pos_d = dir.IndexOf( "/",pos );
			if ( pos_d >= 0 ) {
				pos_d += "/".Length;
				pos = pos_d;
			}
		} while( pos == pos_d );
		if ( pos > 0 ) {
			ret = dir.Substring( pos,dir.Length - pos );
		}
		
		return ret;
	}
	public    string _get_file_name(string dir) {
		return get_file_name(dir);
	}
	public    int _get_num_from_fname(string dir) {
		return get_num_from_fname(dir);
	}
	/// <summary>
	/// Starts after the "/assetes"+GSYS.base_assets marker or after "/assets/", or at index 0 if
	/// neither is present. Returns the first run of digits as a number, or -1 if none is found.
	/// Example: ".../assets/chr123_a.png" returns 123.
	/// </summary>
	public static int get_num_from_fname(string dir) {
		int ret = 0;
		int temp,pos,pos2 = -1;
		int i;
		string str;
		
		string obb_name= "/assetes" + GSYS.base_assets;
		
		temp = dir.IndexOf(obb_name);
		if (temp < 0) {
			obb_name = "/assets/";
			temp = dir.IndexOf(obb_name);
		}
		if ( temp < 0 ) {
			temp = 0;
		} else {
			temp += obb_name.Length;
		}

		try {
			pos = pos2 = -1;
			for (i = temp; i < dir.Length && pos2 == -1 ; i++) {
				try {
					// Each character is tested by parsing it alone. The FormatException from a
					// non-digit ends the run once one has begun.
					ret = int.Parse (dir.Substring (i, 1));
					if (pos == -1) {
						pos = i;
					}
				} catch (System.FormatException e0) {
					if (pos != -1){
						pos2 = i;
						break;
					}
				}
			}
			// A digit run that reaches the end of the string ends at dir.Length.
			if(pos2 == -1){
				pos2 = i;
			}
			if( pos != -1 && pos2 != -1){
				try {
					str = dir.Substring (pos, pos2 - pos);
					// A run too long for int throws OverflowException, which the outer catch turns
					// into -1.
					ret = int.Parse (str);
					return ret;
				} catch (System.FormatException e1) {
				}
			}
		} catch (Exception e2) {
		}
		return -1;
	}

	/// <summary>
	/// Deletes any existing output, then streams the compressed file in WORKING_BUFFER_SIZE chunks
	/// through a zlib decompressor that writes to out_file. Returns the number of compressed bytes
	/// read, not the unpacked size, or -1 if anything throws. For example, a 10 KB input that
	/// unpacks to 40 KB returns 10240.
	/// </summary>
	private    int file_unpack(string fname, string out_file) {
		//圧縮ファイル解凍
		
		int c	= 0;
		
		string b = out_file;
		
		try {
			if ( File.Exists( b ) ) {
				File.Delete( b );
			}

			c = 0;
			using( var input = File.OpenRead( fname ) ){
				using( var ostream = File.Create( b ) ){
					// In Decompress mode this stream inflates data written to it; disposing it
					// flushes the remaining output before the file closes.
					using( Stream output = new ZlibStream(ostream, CompressionMode.Decompress, CompressionLevel.BestSpeed  ) ){
						byte[] rbuf = new byte[WORKING_BUFFER_SIZE];
						int n;
						while( 0 != (n = input.Read( rbuf, 0, rbuf.Length )) ){
							c += n;
							output.Write( rbuf, 0, n );
						}
					}
					ostream.Close();
				}
				input.Close();
			}
		} catch ( Exception ex ) {
			c = -1;
		}

		return c;
	}
	public    int file_unpack_nonstatic(byte[] data, int len, string out_file) {
		return file_unpack( data, len, out_file );
	}
	/// <summary>
	/// Same unpacking as the file overload, but it reads the compressed bytes from memory.
	/// </summary>
	public static int file_unpack(byte[] data, int len, string out_file) {
		//圧縮ファイル解凍
		
		int c	= 0;
		
		string b = out_file;
		
		try {
			if ( File.Exists( b ) ) {
				File.Delete( b );
			}
			
			c = 0;
			
			using( var input = new MemoryStream(data) ){
				using( var ostream = File.Create( b ) ){
					using( Stream output = new ZlibStream(ostream, CompressionMode.Decompress, CompressionLevel.BestSpeed  ) ){
						byte[] rbuf = new byte[WORKING_BUFFER_SIZE];
						int n;
						while( 0 != (n = input.Read( rbuf, 0, rbuf.Length )) ){
							c += n;
							output.Write( rbuf, 0, n );
						}
					}
					ostream.Close();
				}
				input.Close();
			}
			
		} catch ( Exception ex ) {
			c = -1;
		}
		
		return c;
	}
	/// <summary>
	/// Mode 0 asks for the asset version list and any other mode for the CSV list. The matching
	/// wait method must then be polled.
	/// </summary>
	public    void version_info_get_req(int mode = 0) {

		if ( mode == 0 ) {
			version_info_get_flg = 1;
			GSYS.get_version_file();
		} else {
			csv_version_info_get_flg = 1;
			GSYS.get_version_file_csv();
		}
	}

	/// <summary>
	/// Returns 1 while the request is pending. Any nonzero result from get_version_file_wait ends
	/// the wait, stores the parsed list in download_file_ver_now and returns 0. It also returns 0
	/// when nothing was requested.
	/// </summary>
	public    int version_info_get_wait() {
		int	res_s = 0;

		if ( version_info_get_flg != 0) {
			res_s = GSYS.get_version_file_wait();
			if ( res_s != 0) {
				version_info_get_flg = 0;
				if ( download_file_ver_now == null ) {
					download_file_ver_now = new DOWNLOAD_FILE_VER();
				}
				download_file_ver_now.file_ver_now = null;
				GSYS.cgi_ret_list = GSYS.cgi_list_get_string_nor();
				download_file_ver_now.file_ver_now = GSYS.cgi_get_list_array();
				res_s = 0;
			} else if (res_s < 0) {
				res_s = 0;
			}
			else{
				res_s = 1;
			}
		}
		return res_s;
	}
	/// <summary>
	/// CSV counterpart of version_info_get_wait; it fills download_file_csv_ver_now instead.
	/// </summary>
	public    int version_csv_info_get_wait() {
		int	res_s = 0;
		
		if ( csv_version_info_get_flg != 0) {
			res_s = GSYS.get_version_file_wait();
			if ( res_s != 0) {
				csv_version_info_get_flg = 0;
				if ( download_file_csv_ver_now == null ) {
					download_file_csv_ver_now = new DOWNLOAD_FILE_VER();
				}
				download_file_csv_ver_now.file_ver_now = null;
				GSYS.cgi_ret_list = GSYS.cgi_list_get_string_nor();
				download_file_csv_ver_now.file_ver_now = GSYS.cgi_get_list_array();
				res_s = 0;
			} else if (res_s < 0) {
				res_s = 0;
			}
			else{
				res_s = 1;
			}

		}
		return res_s;
	}

	public static void file_bundle_delete(int bno) {
		File.Delete( getBundleName( bno ) );
	}

	/// <summary>
	/// Returns 1 when the bundle file for bno exists, else 0.
	/// </summary>
	public static int file_bundle_chk(int bno) {
		if ( File.Exists( getBundleName( bno ) ) ) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Reports the finished and total counts from file_update_finish_cnt and file_update_cnt.
	/// </summary>
	private    void get_download_info(int cnt,int max,out int downloadCnt, out int downloadMax) {
		downloadCnt = file_update_finish_cnt;
		downloadMax = file_update_cnt;
	}

	/// <summary>
	/// Runs file_update_download in counting mode, flg 1. It returns download_chk_mode_cnt, which
	/// file_update_download zeroes at its start.
	/// </summary>
	public    int file_update_download_cnt_chk(int mode) {//mode2はフルダウンロード
		file_update_download( mode , 1 );
		return download_chk_mode_cnt;
	}

	/// <summary>
	/// The asset list holds triples whose first entry is the file number as a string. Returns 1 if
	/// no is listed, -1 if not. The list must already be filled by version_info_get_wait.
	/// </summary>
	public static int download_file_list_chk(int no) {
		for (int i = 0; i < download_file_ver_now.file_ver_now.Count; i += 3) {
			if (download_file_ver_now.file_ver_now [i] != null) {
				int num = int.Parse ((string)download_file_ver_now.file_ver_now [i]);
				if (num == no) {
					return 1;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Queues downloads for mode 0 (startup checks), 1 (full set plus changed files and character
	/// sets) or 2 (every listed file). Returns the number of queued actions. When flg is nonzero,
	/// download_chk_mode is 1 during the call and is reset to 0 before returning.
	/// </summary>
	public int file_update_download(int mode,int flg = 0) {
		int i,cnt = 0;
		int err_cnt = 0,dc;
		download_chk_mode_cnt = 0;

		if ( flg != 0 ) {
			//ダウンロード数チェック
			download_chk_mode = 1;
		}
		else {
			download_chk_mode = 0;
		}
		
		if ( download_version_init( 0 ) != 0) {
			cnt = 1;
			err_cnt = 1;
		}
		
		// Mode 0 only checks fixed required asset numbers and named parameter files; every other
		// mode queues a fixed base set with flag 0.
		if ( mode == 0 ) {//通常起動ダウンロード設定
			CheckMustDLAsset(1,true);
			CheckMustDLAsset(2,true);
			CheckMustDLAsset(100,true);
			CheckMustDLAsset(102,true);
			CheckMustDLAsset(110,true);
			CheckMustDLParam("GlobalParam",true);
			CheckMustDLParam("TipsParam",true);
			CheckMustDLParam("L2DParam",true);
		}
		else {
			download_file_req( 102, 0 );
			download_file_req( 100, 0 );
			download_file_req( 110, 0 );
			download_file_req( 1, 0 );
			download_file_req( 2, 0 );
			download_file_req( KEY_DIR_8, 0 );
			download_file_req( KEY_DIR_9, 0 );
		}

		if ( mode == 1 ) {//全ファイル取得設定
			csv_update_go = 1;

			download_file_req( 9000, 0 );
			download_file_req( 9400, 0 );
			download_file_req( 9401, 0 );
			download_file_req( 9402, 0 );
			download_file_req( 9403, 0 );

			download_file_req( 3, 0 );
			download_file_req( 2001, 0 );
			if (s_iReqForceL2D!=0){
				download_file_req( 2000+s_iReqForceL2D, 0 );
			}
			download_file_req( 10, 0 );
			download_file_req( 9990, 0 );
			download_file_req( 9991, 0 );
			download_file_req( 9992, 0 );
			download_file_req( 9993, 0 );

			// The stored list holds pairs of (number, version). Any number whose version differs
			// from download_file_ver_check is queued with flag 1 before the versions are fixed.
			if ( download_file_ver != null ) {
				for ( i = 0; i < download_file_ver.file_ver_now.Count; i +=2 ) {
					if ( download_file_ver.file_ver_now[i] != null ) {
						int sno = (int)download_file_ver.file_ver_now[i];
						int temp = download_file_ver_check( (int)download_file_ver.file_ver_now[i] );
						if ((int)download_file_ver.file_ver_now[i+1] != temp) {//dlchkなら
							//dl対象にする
							download_file_req( (int)download_file_ver.file_ver_now[i],1 );
						}
					}
				}
				download_file_ver_fix_req();
			}
			// Takes the highest number in 1000-1999 minus 1000, and the highest offset above
			// KEY_DIR_8 below KEY_DIR_28. Example: listed numbers 1000 and 1003 give
			// max_chr_set_cnt 3.
			max_chr_set_cnt = 0; // 初期化
			int max_asset_chr_set_cnt = 0;
			for ( i = 0; i < download_file_ver_now.file_ver_now.Count; i+=3 ) { // max_chr_set_cntを再計算
				if(	download_file_ver_now.file_ver_now[i] != null){
					int no = int.Parse((string)download_file_ver_now.file_ver_now[i]);
					if( 1000 <= no && no < 2000) {
						if( max_chr_set_cnt < (no - 1000) ) {
							max_chr_set_cnt = (no - 1000);
						}
					} else if (KEY_DIR_8 <= no && no < KEY_DIR_28 && max_asset_chr_set_cnt < (no - KEY_DIR_8)){
						max_asset_chr_set_cnt = (no - KEY_DIR_8);
					}
				}
			}
			for(i = 0; i <= max_asset_chr_set_cnt;i++){				
				download_file_req( KEY_DIR_8 + i, 99 );
			}
			download_file_req( 104, 99 );
			download_file_req( 103, 99 );
			download_file_req( 102, 99 );
			download_file_req( 101, 99 );
			download_file_req( 100, 99 );
			download_file_req( 110, 99 );

			//全キャラモーション
			for (i=0;i<=max_chr_set_cnt;i++) {
				if (download_file_list_chk(7000 + i) != -1) {//キャラセットがなければバインドしない。
					if (download_file_list_chk(7000 + i) != -1) {
						download_file_req(7000 + i, 0);
					}
					if (download_file_list_chk(8000 + i) != -1) {
						download_file_req(8000 + i, 0);
					}
				}
			}
			
		}
		if ( mode == 2 ) {//全ファイル取得設定
			for ( i = 0; i < download_file_ver_now.file_ver_now.Count; i+=3 ) {
				if(	download_file_ver_now.file_ver_now[i] != null){
					int no = int.Parse((string)download_file_ver_now.file_ver_now[i]);
					download_file_req( no, 0 );
				}
			}
		}
		// With downloads set up, the CSV update runs only if csv_update_go is set and no asset
		// action is queued, and the count is then refreshed. Without them, it runs whenever
		// csv_update_go is set.
		if(download_file != null){
			cnt = download_action_cnt_get();
			if( csv_update_go != 0 && cnt == 0)
			{
				file_csv_update_download( mode );
				cnt = download_action_cnt_get();
			}
		}else{
			if( csv_update_go != 0)
			{
				file_csv_update_download( mode );
			}
			cnt = download_action_cnt_get();
		}
		
		download_chk_mode = 0;
		
		return cnt;
	}
	
	/// <summary>
	/// Queues every number in the asset list with flag 1.
	/// </summary>
	public void ForceDLAllAsset() {
		for ( int i = 0; i < download_file_ver_now.file_ver_now.Count; i+=3 ) {
			if(	download_file_ver_now.file_ver_now[i] != null){
				int no = int.Parse((string)download_file_ver_now.file_ver_now[i]);
				download_file_req( no, 1 );
			}
		}
	}
	
	/// <summary>
	/// The CSV list holds pairs of (name, version). The counters are zeroed before each request to
	/// base_download_csv_url+name+".csv". If downloads are set up, the queued actions are then
	/// counted and file_csv_update_flg is raised.
	/// </summary>
	public void ForceDLAllParam() {
		for ( int i = 0; i < download_file_csv_ver_now.file_ver_now.Count; i+=2 ) {
			if(	download_file_csv_ver_now.file_ver_now[i] != null){
				string fname = (string)download_file_csv_ver_now.file_ver_now[i];
				
				file_update_cnt = 0;
				file_update_finish_cnt = 0;
				download_file_csv_req( GSYS.base_download_csv_url + fname + ".csv", fname + ".csv" );
			}
		}
		if(download_file != null){
			download_action_cnt_get();
			file_csv_update_flg = 1;
		}
	}
		
	/// <summary>
	/// Saves the versions listed under entry 99999 in both the asset list and the CSV list.
	/// </summary>
	public static void save_file_vertion() {
		int version_no = download_file_ver_check( 99999 );
		int csv_version_no = chk_csv_version_num( "99999" );
		GSYS.save_version_no(version_no,csv_version_no);
	}

	/// <summary>
	/// Returns the version paired with name in the CSV list, parsed as an int, or -1 when the list
	/// is null or the name is absent.
	/// </summary>
	public static int chk_csv_version_num(string name) {
		int i;
		int ret = -1;
		string str;

		if ( download_file_csv_ver_now !=null ) {
			for ( i = 0; i < download_file_csv_ver_now.file_ver_now.Count; i+=2 ) {
				if(	download_file_csv_ver_now.file_ver_now[i] != null){
					if ( (string)download_file_csv_ver_now.file_ver_now[i] == name ) {
						str = (string)download_file_csv_ver_now.file_ver_now[i+1];
						return int.Parse(str);
					}
				}
			}
		}
		return ret;
	}
}
