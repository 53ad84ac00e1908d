/*
 * Queues 2D drawing work as numbered requests and drives a per-layer 3D camera for the game's
 * renderer. Each queuing method fills the slot at req_cnt in the parallel arrays req_vert,
 * req_col, req_vcnt and req_flg, then increments req_cnt, so slot order is submission order. Text
 * is the exception: draw_dynamic_str_tex only reserves a slot and records a FontStrReqPos, and
 * dynamic_font_pos_recalc later fills vertices, UVs and texture numbers once the font textures
 * hold the glyphs. The 3D calls are bracketed by draw3d_start, which flushes pending requests and
 * selects the camera and objects for cam_layer, and draw3d_end, which flushes again and returns to
 * 2D setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	/*******************/
	/* グラフィクス関数 */

	private void fillTriangle( float x0, float y0, float x1, float y1, float x2, float y2, int flg, Color col0, Color col1, Color col2 )
	{
		// An additive-blend request is stored as the KEY_DIR_4 value; every other flag is stored
		// as given.
		if ( flg == Renvitor.Def.SPR_BLEND_ADD ) flg = KEY_DIR_4;

		// The fourth corner is passed as 0,0 and ignored, because req_vcnt is set to 3 for this
		// slot.
		set_vert( req_vert[ req_cnt ], x0, y0, x1, y1, x2, y2, 0, 0 );
		req_col[ req_cnt ][ 0 ] = col0;
		req_col[ req_cnt ][ 1 ] = col1;
		req_col[ req_cnt ][ 2 ] = col2;
		req_vcnt[ req_cnt ] = 3;
		req_flg[ req_cnt ] = flg |= 0;
		// Every queuing method writes slot req_cnt and then advances it, so the slot index is the
		// draw order.
		req_cnt++;
	}

	/// <summary>
	/// Draws an outline of three one-pixel lines that share the colour and the remapped blend flag.
	/// </summary>
	private void drawTriangle( float x0, float y0, float x1, float y1, float x2, float y2, int flg, Color col )
	{
		if ( flg == Renvitor.Def.SPR_BLEND_ADD ) flg = KEY_DIR_4;

		drawLine( x0, y0, x1, y1, col, 1, flg );
		drawLine( x1, y1, x2, y2, col, 1, flg );
		drawLine( x0, y0, x2, y2, col, 1, flg );
	}

	/*----------------------------------------------------------------------*/

	private void drawLine( float x0, float y0, float x1, float y1, Color col, float h, int flg )
	{
		x0 = x0;
		x1 = x1;
		// Moves the line up by half its thickness less half a pixel so the line is centred on its
		// endpoints. For h = 1 the shift is 0; for h = 3 it is 1.
		y0 -= h / 2 - 0.5f;
		y1 -= h / 2 - 0.5f;

		int  i;

		// Length is the endpoint distance plus 1.4. For example, (0,0) to (3,4) gives 5 + 1.4 =
		// 6.4. The quad is built horizontally from the start point with this length.
		float l = ( float )Math.Sqrt( ( x1 - x0 ) * ( x1 - x0 ) + ( y1 - y0 ) * ( y1 - y0 ) ) + 1.4f;
		float x = x0 + l, y = y0 + h;

		// Angle in degrees with y negated because screen y grows downward. Both y values were
		// shifted equally above, so the difference is unaffected. A horizontal line gives k = 0
		// and skips the rotation; (0,0) to (0,10) gives -90.
		float k = ( float )( Math.Atan2( y0 - y1, x1 - x0 ) / ( Math.PI / 180.0f ) );

		set_vert( req_vert[ req_cnt ], x0, y0, x, y0, x, y, x0, y );

		// Rotates the four corners about the start point, half a pixel in and at mid-thickness.
		if ( k != 0 ) roll_vert( req_vert[ req_cnt ], k, x0 + 0.5f, y0 + h / 2 );

		for ( i = 0; i < 4; i++ ) req_col[ req_cnt ][ i ] = col;

		req_vcnt[ req_cnt ] = 4;
		req_flg[ req_cnt ] = flg |= 0;
		req_cnt++;
	}

	/*----------------------------------------------------------------------*/

	private void drawLine( float x0, float y0, float x1, float y1, Color col )
	{
		// Uses a thickness of one pixel and flag 0.
		drawLine( x0, y0, x1, y1, col, 1, 0 );
	}

	/*----------------------------------------------------------------------*/

	private void setClip( int x, int y, int sx, int sy )
	{
		// Clamps the left and top edges to the negative screen offset and shrinks the size by the
		// amount cut off. With screen_ofx = 16, x = -20 and sx = 100, the result is x = -16 and sx
		// = 96.
		if ( x < -screen_ofx ) { sx += ( x - -screen_ofx ); x = -screen_ofx; }
		if ( y < -screen_ofy ) { sy += ( y - -screen_ofy ); y = -screen_ofy; }

		// The right and bottom edges are clamped to screen_width and screen_height.
		if ( x + sx > screen_width ) sx = screen_width - x;
		if ( y + sy > screen_height ) sy = screen_height - y;

		clip_x = x;
		clip_y = y;
		clip_w = sx;
		clip_h = sy;
	}

	/*----------------------------------------------------------------------*/

	private void setClip2( int x, int y, int sx, int sy )
	{
		// Stores the rectangle exactly as given, with none of the clamping that setClip applies.
		clip_x = x;
		clip_y = y;
		clip_w = sx;
		clip_h = sy;
	}

	/*----------------------------------------------------------------------*/

	private void setClipPush()
	{
		// Saves the current clip rectangle on the save_clip stack. Each push must be matched by a
		// setClipPop.
		save_clip[ save_clip_idx ][ 0 ] = clip_x;
		save_clip[ save_clip_idx ][ 1 ] = clip_y;
		save_clip[ save_clip_idx ][ 2 ] = clip_w;
		save_clip[ save_clip_idx ][ 3 ] = clip_h;

		save_clip_idx++;
	}

	private void setClipPop()
	{
		// Restores the last pushed rectangle through setClip, so it is clamped again against the
		// current screen bounds.
		save_clip_idx--;

		setClip(
			save_clip[ save_clip_idx ][ 0 ],
			save_clip[ save_clip_idx ][ 1 ],
			save_clip[ save_clip_idx ][ 2 ],
			save_clip[ save_clip_idx ][ 3 ] );
	}

	/*-----------------------------*/
	/* リクエストの終了をマーキング */

	public void req_end()
	{
		// Records the camera layer reached, stepping back one when above 1: cam_layer 3 gives 2,
		// while 1 and 0 stay as they are.
		int i = cam_layer;
		if ( i > 1 ) i--;

		end_cam_layer = i;
	}

	/*----------------------------------------------------------------------*/

	private void setColor( int rgb )
	{
		// Splits a 0xRRGGBB integer into 0..1 channels with full alpha. For example, 0xFF8000
		// gives (1, 0.502, 0, 1). req_col2 is the colour that the int-based fill, line and text
		// helpers use.
		req_col2 = new Color( ( float )( ( rgb >> 16 ) & 0xff ) / 255.0f,
								  ( float )( ( rgb >> 8 ) & 0xff ) / 255.0f,
								  ( float )( rgb & 0xff ) / 255.0f,
								  1 );
	}

	/*----------------------------------------------------------------------*/

	private void setColor( int rgb, int a )
	{
		// Same as above, but alpha comes from a, on a 0..255 scale.
		req_col2 = new Color( ( float )( ( rgb >> 16 ) & 0xff ) / 255.0f,
								  ( float )( ( rgb >> 8 ) & 0xff ) / 255.0f,
								  ( float )( rgb & 0xff ) / 255.0f,
								  ( float )a / 255.0f );
	}

	/*----------------------------------------------------------------------*/

	private int ptn_getWidth( int num )
	{
		int ui;
		int wk = 0;

		// all_ptn holds four values per pattern: x, y, width and height, as _drawImage_f reads
		// them. Pattern 10 gives width index 42. Any index of 5464 or more yields 0.
		ui = num * 4 + 2;
		if ( ui < 5464 ) wk = gameLibWork.all_ptn[ ui ];

		return wk;
	}

	/*----------------------------------------------------------------------*/

	private int ptn_getHeight( int num )
	{
		int ui;
		int wk = 0;

		// Height is the fourth value of the pattern's group of four.
		ui = num * 4 + 3;
		if ( ui < 5464 ) wk = gameLibWork.all_ptn[ ui ];

		return wk;
	}

	/*------------------------------------*/

	private void _drawImage_f( int num, int x, int y, float perx, float pery, float alpha, float rgb_alpha )
	{
		int     imgno;
		float    srcx, srcy, srcw, srch;

		// Numbers of 200 and above select pattern num - 200, whose texture is found through
		// all_idx and whose source rectangle is read from all_ptn. For example, 205 reads indices
		// 20 to 23.
		if ( num >= 200 )		// 通常画像
		{
			num -= 200;
			imgno = shared_data.all_img[ ( int )gameLibWork.all_idx[ num ] ];
			srcw = ( float )gameLibWork.all_ptn[ num * 4 + 2 ];
			srch = ( float )gameLibWork.all_ptn[ num * 4 + 3 ];
			srcx = ( float )gameLibWork.all_ptn[ num * 4 + 0 ];
			srcy = ( float )gameLibWork.all_ptn[ num * 4 + 1 ];
		}
		else	// ゲーム専用画像
		{
			// Lower numbers are used directly as the texture number. The source starts at 0,0 and
			// takes its size from pattern num.
			imgno = num;
			srcw = ( float )ptn_getWidth( num );
			srch = ( float )ptn_getHeight( num );
			srcx = 0;
			srcy = 0;
		}

		// rgb_alpha darkens all three channels equally, while alpha sets the transparency.
		Color c = new Color( rgb_alpha, rgb_alpha, rgb_alpha, alpha );

		drawImage( imgno, x, y, srcx, srcy, srcw, srch, perx, pery, 0, 0, 0, c, c, c, c, 0, 0 );
	}

	/*------------------------------------*/

	private void _drawImage( int num, int x, int y, int perx, int pery, int alpha, int rgb_alpha )
	{
		// Converts percentages to factors: 50 becomes 0.5 for scale, alpha and brightness alike.
		_drawImage_f( num, x, y, ( float )perx / 100, ( float )pery / 100, ( float )alpha / 100, ( float )rgb_alpha / 100 );
	}

	/*----------------------------------------------------------------------*/

	private void _drawImage( int num, int x, int y, int perx, int pery  )
	{
		// Defaults to full opacity and full brightness.
		_drawImage( num, x, y, perx, pery, 100, 100 );
	}

	/*----------------------------------------------------------------------*/

	private void _drawImage( int num, int x, int y )
	{
		// Defaults to 100 percent scale on both axes.
		_drawImage( num, x, y, 100, 100 );
	}

	/*----------------------------------------------------------------------*/

	private void _drawImageCenter( int num, int x, int y )
	{
		// Centres horizontally only. It subtracts half the width of the same pattern that
		// _drawImage_f will draw, and y is left unchanged.
		x -= ptn_getWidth( num >= 200 ? num - 200 : num ) / 2;

		_drawImage( num, x, y );
	}

	/*----------------------------------------------------------------------*/

	private void fillRect( int x, int y, int w, int h, int flg )
	{
		// All four corners use the current req_col2 colour.
		fillRect( ( float )x, ( float )y, ( float )w, ( float )h, flg, req_col2, req_col2, req_col2, req_col2 );
	}

	/*----------------------------------------------------------------------*/

	private void __fillRect( int x, int y, int w, int h )
	{
		fillRect( x, y, w, h, 0 );
	}

	/*----------------------------------------------------------------------*/

	private void fillRect_half( int x, int y, int w, int h, int alpha )
	{
		// Keeps the current colour and replaces its alpha with a percentage from 0 to 100.
		Color rect_col = new Color( req_col2.r, req_col2.g, req_col2.b, ( float )alpha / 100 );

		fillRect( ( float )x, ( float )y, ( float )w, ( float )h, 0, rect_col, rect_col, rect_col, rect_col );
	}

	/*----------------------------------------------------------------------*/

	private void fillRect_halfRGB( int x, int y, int w, int h, int rgb, int alpha, int blend )
	{
		float r = ( float )( ( rgb >> 16 ) & 0xff ) / 255.0f;
		float g = ( float )( ( rgb >> 8 ) & 0xff ) / 255.0f;
		float b = ( float )( rgb & 0xff ) / 255.0f;
		// Unlike fillRect_half, alpha here is on a 0..255 scale: 128 gives about 0.5.
		Color rect_col = new Color( r, g, b, ( float )alpha / 255 );
		int fill_rect_blend = 0;

		// Only the additive-blend value changes the flag; any other blend value fills with flag 0.
		if ( blend == Renvitor.Def.SPR_BLEND_ADD ) fill_rect_blend = KEY_DIR_4;

		fillRect( ( float )x, ( float )y, ( float )w, ( float )h, fill_rect_blend, rect_col, rect_col, rect_col, rect_col );
	}

	/*----------------------------------------------------------------------*/

	private void fill_gradation( int x, int y, int w, int h, int rgb0, int rgb1, int alpha0, int alpha1, int blend, int vec )
	{
		// Both alphas are percentages from 0 to 100, while colours are 0xRRGGBB.
		Color col0 = new Color( ( float )( ( rgb0 >> 16 ) & 0xff ) / 255.0f, ( float )( ( rgb0 >> 8 ) & 0xff ) / 255.0f, ( float )( rgb0 & 0xff ) / 255.0f, ( float )alpha0 / 100 );
		Color col1 = new Color( ( float )( ( rgb1 >> 16 ) & 0xff ) / 255.0f, ( float )( ( rgb1 >> 8 ) & 0xff ) / 255.0f, ( float )( rgb1 & 0xff ) / 255.0f, ( float )alpha1 / 100 );
		int fill_rect_blend = 0;

		if ( blend == Renvitor.Def.SPR_BLEND_ADD ) fill_rect_blend = KEY_DIR_4;

		// With vec == 0, the first two corners get col0 and the last two get col1. Otherwise the
		// first and last corners get col0 and the middle two get col1.
		if ( vec == 0 )
		{
			fillRect( ( float )x, ( float )y, ( float )w, ( float )h, fill_rect_blend, col0, col0, col1, col1 );
		}
		else
		{
			fillRect( ( float )x, ( float )y, ( float )w, ( float )h, fill_rect_blend, col0, col1, col1, col0 );
		}
	}

	/*----------------------------------------------------------------------*/

	private void drawRect( int x, int y, int w, int h )
	{
		drawRect(	( float )x, ( float )y, ( float )w, ( float )h, req_col2 );
	}

	/*----------------------------------------------------------------------*/

	private void drawLine( int x0, int y0, int x1, int y1 )
	{
		drawLine( ( float )x0, ( float )y0, ( float )x1, ( float )y1, req_col2 );
	}

	/*----------------------------------------------------------------------*/

	private void drawLineWidth( int x, int y, int w )
	{
		// The end point is x + w - 1, so w = 5 at x = 10 spans 10 to 14. drawLine's +1.4 length
		// covers the end pixel.
		drawLine( x, y, x + w - 1, y );
	}

	/*----------------------------------------------------------------------*/

	private void drawLineHeight( int x, int y, int h )
	{
		// Vertical counterpart: h = 5 at y = 20 spans 20 to 24.
		drawLine( x, y, x, y + h - 1 );
	}

	// -----------------------------------
	// 字

	private void font_init()
	{
		set_font_type( 0 );
	}

	/*-----------------------*/
	/* 通常フォントタイプ設定 */

	private void set_font_type( int type )
	{
		// Only types 0 and 1 are handled; any other type leaves font_size unchanged. The size
		// chosen depends on the japan flag.
		switch ( type )
		{
			case 0:	// 普通
				if ( japan == true ) font_size = KEY_DIR_8;
				else font_size = KEY_DIR_6;
				break;

			case 1:	// ふり・和訳
				if ( japan == true ) font_size = 14;
				else font_size = KEY_DIR_1;
				break;
		}
	}

	/*----------------------------*/
	/* 通常フォントタイプ設定・英語 */

	private void set_font_type_eng( int size )
	{
		// Takes effect only when japan is false.
		if ( japan == false ) font_size = size;
	}

	/*--------------------------------*/
	/* ビューア用フォントサイズ設定　 */

	private void set_font_type2( int size )
	{
		font_size = size;
	}

	/*------------------------*/
	/* ディフォルトフォント種類 */

	private void set_font_kind( int kind )
	{
		// Only a kind below 1 is accepted; larger values are ignored and font_kind keeps its
		// value.
		if ( kind < 1 ) font_kind = kind;
	}

	/*--------------*/
	/* 共通メイン処理 */

	private int drawString_sub( string str, int x, int y, bool write_flg, int moji_max )
	{
		int i;
		string s = string.Empty;
		int moji_cnt = 0;

		Color save_col = req_col2;

		// A null string returns 0 rather than the starting x.
		if ( str == null ) return 0;

		// Copies at most moji_max characters. For example, "ABCDE" with moji_max 3 yields "ABC",
		// and moji_max 0 leaves s empty so x returns unchanged.
		for ( i = 0; i < str.Length; i++ )
		{
			Char ch = str[ i ];

			if ( moji_cnt >= moji_max ) break;
			else
			{
				s = s + ch;

				moji_cnt++;
			}

			if ( moji_cnt >= moji_max ) break;
		}

		if ( s != string.Empty )
		{
			if ( write_flg == true ) drawString_wt( s, x, y );
			// The returned x is the start plus the width of the copied text, whether or not it was
			// drawn, so callers can measure or chain strings.
			x += str_getWidth( s );
		}

		// req_col2 is put back to its value on entry.
		req_col2 = save_col;

		return x;
	}

	/*------------------*/
	/* 文字列を表示　   */

	private void drawString( string str, int x, int y )
	{
		// Strings are capped at 255 characters.
		drawString_sub( str, x, y, true, 255 );
	}

	/*------------------*/
	/* 文字列を表示　   */

	private void drawString_wt( string str, int x, int y )
	{
		// In outline mode, four copies in bold_col (0xRRGGBB, opaque) are queued one pixel left,
		// right, up and down. The main text in req_col2 is queued after them.
		if ( bold_flg == true && bold_type == 1 )	// フチ付き
		{
			Color col = new Color( ( float )( ( bold_col >> 16 ) & 0xff ) / 255.0f, ( float )( ( bold_col >> 8 ) & 0xff ) / 255.0f, ( float )( bold_col & 0xff ) / 255.0f, 1.0f );
			tex_font_req( str, x - 1, y, col );
			tex_font_req( str, x + 1, y, col );
			tex_font_req( str, x, y - 1, col );
			tex_font_req( str, x, y + 1, col );
		}

		tex_font_req( str, x, y, req_col2 );
	}

	/*----------------------------------------------------------------------*/

	private void _drawStringCenter( string str, int x, int y )
	{
		// Shifts left by half the measured width, so x becomes the centre of the text.
		x -= str_getWidth( str ) / 2;
		drawString( str, x, y );
	}

	/*----------------------------------------------------------------------*/

	private void drawStringRight( string str, int x, int y )
	{
		// Shifts left by the full width, so x becomes the right edge.
		x -= str_getWidth( str );
		drawString( str, x, y );
	}

	/*--------------------------------------*/
	/* まとめて書くため、ここで座標を定める */

	private void draw_dynamic_str_tex( int tno, float x, float y, float sx, float sy, Color col, int flg, CharacterInfo cinfo, int font_idx )
	{
		float x0, y0;

		float   half = 0.5f;

		float    vx, vy, vw, vh;
		bool flipped;

		vx = cinfo.vert.x;
		vy = cinfo.vert.y;
		vw = cinfo.width;
		vh = 32;

		Rect uv = cinfo.uv;
		Rect vert = cinfo.vert;
		flipped = cinfo.flipped;

		// Places the glyph from its CharacterInfo vert rectangle scaled by sx and sy. Left is x +
		// vert.x·sx, top is y - vert.y·sy, and the opposite edges add width·sx and subtract
		// height·sy.
		x = x + ( vert.x * sx );
		y = y - ( vert.y * sy );

		x0 = x + ( vert.width * sx );
		y0 = y - ( vert.height * sy );

		// Skips glyphs lying wholly outside the current clip rectangle; no slot is reserved for
		// them.
		if ( x > clip_x + clip_w || y > clip_y + clip_h || x0 < clip_x || y0 < clip_y ) return;

		var fstr = new FontStrReqPos();
		fstr.x = x;
		fstr.y = y;
		fstr.r = x0;
		fstr.b = y0;
		fstr.col = col;
		fstr.flg = flg;
		// Each request holds one character, taken from the glyph's index.
		fstr.str = (( Char )cinfo.index).ToString();

		// The clip rectangle is copied now because clipping is applied later in
		// dynamic_font_pos_recalc, when clip_x and the other clip fields may have changed.
		fstr.cx = clip_x;
		fstr.cy = clip_y;
		fstr.cw = clip_w;
		fstr.ch = clip_h;

		fstr.font_idx = font_idx;

		fstr.sx = sx;
		fstr.sy = sy;
		// Keyed by the current req_cnt, which reserves this draw slot. Vertices, UVs and texture
		// number are written into the slot later by dynamic_font_pos_recalc.
		font_str_req_dict.Add( req_cnt, fstr );

		req_cnt++;
	}

	/*--------------------------------------*/
	/* フォントの文字列テクスチャを初期化　 */

	public void StringFontInit( int mode = 0 )
	{
	}

	/*--------------------------------------*/
	/* テクスチャ座標を再計算及びバッチ本体 */

	private void dynamic_font_pos_recalc()
	{
		CharacterInfo ch;
		float    cc_x, cc_y, cc_r, cc_b, cc_h;
		float    half = 0.5f;
		int     i;

		// Every pending character is requested before any GetCharacterInfo lookup. A request can
		// rebuild the font texture, which would change UVs read earlier.
		if ( font_render_flg == 0 )
		{
			// リクエスト処理
			foreach ( FontStrReqPos fstr in font_str_req_dict.Values )
			{
				tex_font_res[ fstr.font_idx ].RequestCharactersInTexture( fstr.str );
			}
		}

		foreach ( int key in font_str_req_dict.Keys )
		{
			FontStrReqPos fstr = font_str_req_dict[ key ];

			// A character the font cannot supply leaves its reserved slot unwritten.
			if ( tex_font_res[ fstr.font_idx ].GetCharacterInfo( fstr.str[ 0 ], out ch ) )
			{
				Rect s = ch.uv;

				cc_h = half;
				cc_b = 0;
				cc_y = 0;
				cc_r = 0;
				cc_x = 0;
				// Trims each edge to the stored clip rectangle and records the cut in glyph units,
				// dividing by the scale. For example, x = 95, cx = 100 and sx = 2 give cc_x = 2.5
				// and x = 100.
				if ( fstr.x < fstr.cx )
				{
					cc_x = ( fstr.cx - fstr.x ) / fstr.sx;
					fstr.x = fstr.cx;
				}

				if ( fstr.y < fstr.cy )
				{
					cc_y = ( fstr.cy - fstr.y ) / fstr.sy;
					fstr.y = fstr.cy;
				}

				if ( fstr.r > fstr.cx + fstr.cw )
				{
					cc_r = ( fstr.r - ( fstr.cx + fstr.cw ) ) / fstr.sx;
					fstr.r = fstr.cx + fstr.cw;
				}

				if ( fstr.b > fstr.cy + fstr.ch )
				{
					cc_b = ( fstr.b - ( fstr.cy + fstr.ch ) ) / fstr.sy;
					fstr.b = fstr.cy + fstr.ch;
				}

				// 送り情報にセット
				int tno = 599 + fstr.font_idx;
				req_tno[ key ] = tno;
				// The bottom edge is extended by half a pixel (cc_h), matched by a half-pixel UV
				// offset below.
				set_vert( req_vert[ key ], fstr.x, fstr.y, fstr.r, fstr.y, fstr.r, fstr.b + cc_h, fstr.x, fstr.b + cc_h );

				if ( ch.flipped )
				{
					// For flipped glyphs, horizontal cuts are divided by texture height and
					// vertical cuts by width, because the glyph lies rotated in the texture.
					cc_h /= tex_tbl[ tno ].width;
					if ( cc_x != 0 ) cc_x /= tex_tbl[ tno ].height;
					if ( cc_y != 0 ) cc_y /= tex_tbl[ tno ].width;
					if ( cc_r != 0 ) cc_r /= tex_tbl[ tno ].height;
					if ( cc_b != 0 ) cc_b /= tex_tbl[ tno ].width;

					// UVをしょうがなく回転（逆じゃないと読めない）
					req_uv[ key ][ 0 ] = new Vector2( s.x + s.width - cc_y, s.y - cc_x );
					req_uv[ key ][ 1 ] = new Vector2( s.x + s.width - cc_y, s.y + s.height + cc_r );
					req_uv[ key ][ 2 ] = new Vector2( s.x - cc_h + cc_b, s.y + s.height + cc_r );
					req_uv[ key ][ 3 ] = new Vector2( s.x - cc_h + cc_b, s.y - cc_x );
				}
				else
				{
					// Converts the pixel cuts to UV units by dividing by the texture size. For
					// example, a 2.5 cut on a 256-wide texture is about 0.0098.
					cc_h /= ( float )tex_tbl[ tno ].height;
					if ( cc_x != 0 ) cc_x /= ( float )tex_tbl[ tno ].width;
					if ( cc_y != 0 ) cc_y /= ( float )tex_tbl[ tno ].height;
					if ( cc_r != 0 ) cc_r /= ( float )tex_tbl[ tno ].width;
					if ( cc_b != 0 ) cc_b /= ( float )tex_tbl[ tno ].height;

					req_uv[ key ][ 0 ] = new Vector2( s.x + cc_x, s.y + s.height + cc_y );
					req_uv[ key ][ 1 ] = new Vector2( s.x + s.width - cc_r, s.y + s.height + cc_y );
					req_uv[ key ][ 2 ] = new Vector2( s.x + s.width - cc_r, s.y + cc_h - cc_b );
					req_uv[ key ][ 3 ] = new Vector2( s.x + cc_x, s.y + cc_h - cc_b );
				}

				for ( i = 0; i < 4; i++ ) req_col[ key ][ i ] = fstr.col;

				req_vcnt[ key ] = 4;
				// Sets the lowest flag bit on text quads.
				req_flg[ key ] = fstr.flg |= 1;
			}
		}
		// Empties the pending list so each glyph request is resolved once.
		font_str_req_dict.Clear();

		// A change in the size of font texture 599 since the last call increments not_flip_cnt.
		if ( tex_tbl[ 599 ].width != old_font_width || tex_tbl[ 599 ].height != old_font_height )
		{
			gameLibWork.not_flip_cnt++;
		}

		old_font_width = tex_tbl[ 599 ].width;
		old_font_height = tex_tbl[ 599 ].height;
	}

	/*----------------------- */

	private void tex_rebuild_call()
	{
		// ２回フリップ・初回から２回はあり得るので２にし、３に増える時は++もします　（一瞬ちらつけば、それ以上はいい）
		if ( gameLibWork.not_flip_cnt <= 1 ) gameLibWork.not_flip_cnt += 2;
	}

	/*******************/
	/* グラ３Ｄシステム */

	private void g3d_init()
	{
	}

	/*----------------------------------------------------------------------*/

	private void g3d_camera_init( float x, float y, float w, float h, float near, float far )
	{
		// Higher layers get a larger depth, so their cameras render later. The culling mask makes
		// the camera see only objects on layer cam_layer, which g3d_req assigns.
		gcam.camera.depth = cam_layer * 10;
		gcam.camera.cullingMask = 1 << cam_layer;
		// The pixel rectangle is normalised by the main camera's pixel size.
		gcam.camera.rect = new UnityEngine.Rect(
			x / camera.pixelWidth,
			y / camera.pixelHeight,
			w / camera.pixelWidth,
			h / camera.pixelHeight );
		gcam.camera.orthographic = false;
		gcam.camera.near = near;
		gcam.camera.far = far;
		gcam.camera.transform.position = new Vector3( 0, 0, 0 );
		gcam.camera.transform.rotation = new Quaternion( 0, 0, 0, 0 );

	}

	/*----------------------------------------------------------------------*/
	/* カメラワークを生成 */

	private void g3d_req_init( float x, float y, float w, float h, float near, float far )
	{
		// Selects the camera and 2D object belonging to the current layer; later 3D calls act on
		// gcam.
		gcam = gcam_tbl[ cam_layer ];
		gobj2d = gobj2d_tbl[ cam_layer ];

		// Flips y from top-down screen coordinates to bottom-up viewport coordinates. With
		// screen_height 480, y = 40 and h = 100, y becomes 340.
		y = screen_height - ( y + h );

		// Applies view_scale and the view_x/view_y offset to reach pixel coordinates in the main
		// camera.
		g3d_camera_init( view_x + x * view_scale, view_y + y * view_scale, w * view_scale, h * view_scale, near, far );

		gcam.SetActiveRecursively( true );
		gobj2d.SetActiveRecursively( true );
	}

	/*----------------------------------------------------------------------*/

	private void set_vert(
		Vector3[] vert,
		float x0, float y0, float z0,
		float x1, float y1, float z1,
		float x2, float y2, float z2,
		float x3, float y3, float z3 )
	{
		// Writes all four corners with explicit depth, for quads given in 3D coordinates.
		vert[ 0 ] = new Vector3( x0, y0, z0 );
		vert[ 1 ] = new Vector3( x1, y1, z1 );
		vert[ 2 ] = new Vector3( x2, y2, z2 );
		vert[ 3 ] = new Vector3( x3, y3, z3 );
	}

	/*----------------------------------------------------------------------*/
	/* ３Ｄの矩形を描く：ビルボードの時は ver に原点を指定しとくと良い */

	private void fillRect( Vector3 ver0,
							   Vector3 ver1,
							   Vector3 ver2,
							   Vector3 ver3,
							   int flg,
							   Color col0,
							   Color col1,
							   Color col2,
							   Color col3 )
	{
		// Same slot layout as the 2D fills: four corners, four colours, a vertex count of 4 and
		// the flag.
		set_vert( req_vert[ req_cnt ],
			ver0.x, ver0.y, ver0.z,
			ver1.x, ver1.y, ver1.z,
			ver2.x, ver2.y, ver2.z,
			ver3.x, ver3.y, ver3.z );

		req_col[ req_cnt ][ 0 ] = col0;
		req_col[ req_cnt ][ 1 ] = col1;
		req_col[ req_cnt ][ 2 ] = col2;
		req_col[ req_cnt ][ 3 ] = col3;

		req_vcnt[ req_cnt ] = 4;
		req_flg[ req_cnt ] = flg |= 0;
		req_cnt++;
	}

	/*----------------------------------------------------------------------*/
	/* ３Ｄの三角形を c0 c1 ( 一周した方へ )c2 の順に描く */

	private void fillTriangle( Vector3 ver0,
							   Vector3 ver1,
							   Vector3 ver2,
							   int flg,
							   Color col0,
							   Color col1,
							   Color col2 )
	{
		// Writes the three corners plus a zero fourth corner; req_vcnt 3 limits use to the first
		// three.
		set_vert( req_vert[ req_cnt ],
			ver0.x, ver0.y, ver0.z,
			ver1.x, ver1.y, ver1.z,
			ver2.x, ver2.y, ver2.z,
			0, 0, 0 );

		req_col[ req_cnt ][ 0 ] = col0;
		req_col[ req_cnt ][ 1 ] = col1;
		req_col[ req_cnt ][ 2 ] = col2;

		req_vcnt[ req_cnt ] = 3;
		req_flg[ req_cnt ] = flg |= 0;
		req_cnt++;
	}

	/*----------------------------------------------------------------------*/
	/* ３Ｄの線をを描く★スクリーン座標にピッタリ対応してない為にじむ */

	private void drawLine( Vector3 ver0, Vector3 ver1, Color col0, Color col1, float h )
	{
		// スクリーン座標変換
		ver0 = gcam.camera.WorldToViewportPoint( ver0 );
		// WorldToViewportPoint returns a z that is the distance from the camera. The code keeps it
		// so each end can be returned to its own depth.
		ver1 = gcam.camera.WorldToViewportPoint( ver1 );

		float x0, y0, x1, y1;
		// Converts to screen pixels with y flipped, matching the top-down coordinates that the 2D
		// drawLine uses.
		x0 = ( ver0.x * screen_width );
		y0 = ( 1 - ver0.y ) * screen_height;
		x1 = ( ver1.x * screen_width );
		y1 = ( 1 - ver1.y ) * screen_height;

		// 基本画面で呼び出すやり方の移植
		x0 -= 0.5f;
		x1 -= 0.5f;
		y0 -= h / 2;
		y1 -= h / 2;

		// Builds the same rotated screen quad as the 2D drawLine, but with +1.0 length and a
		// half-pixel left shift.
		float l = ( float )Math.Sqrt( ( x1 - x0 ) * ( x1 - x0 ) + ( y1 - y0 ) * ( y1 - y0 ) ) + 1.0f;
		float x = x0 + l, y = y0 + h;

		float k = ( float )( Math.Atan2( y0 - y1, x1 - x0 ) / ( Math.PI / 180.0f ) );

		set_vert( req_vert[ req_cnt ], x0, y0, x, y0, x, y, x0, y );

		if ( k != 0 ) roll_vert( req_vert[ req_cnt ], k, x0 + 0.5f, y0 + h / 2 );

		// 線はスクリーン座標で作ったものをワールド座標にすればOKなので少し戻す
		req_vert[ req_cnt ][ 0 ] = gcam.camera.ViewportToWorldPoint( new Vector3( req_vert[ req_cnt ][ 0 ].x / screen_width, 1 - req_vert[ req_cnt ][ 0 ].y / screen_height, ver0.z ) );
		req_vert[ req_cnt ][ 1 ] = gcam.camera.ViewportToWorldPoint( new Vector3( req_vert[ req_cnt ][ 1 ].x / screen_width, 1 - req_vert[ req_cnt ][ 1 ].y / screen_height, ver1.z ) );
		req_vert[ req_cnt ][ 2 ] = gcam.camera.ViewportToWorldPoint( new Vector3( req_vert[ req_cnt ][ 2 ].x / screen_width, 1 - req_vert[ req_cnt ][ 2 ].y / screen_height, ver1.z ) );
		req_vert[ req_cnt ][ 3 ] = gcam.camera.ViewportToWorldPoint( new Vector3( req_vert[ req_cnt ][ 3 ].x / screen_width, 1 - req_vert[ req_cnt ][ 3 ].y / screen_height, ver0.z ) );

		req_col[ req_cnt ][ 0 ] = req_col[ req_cnt ][ 3 ] = col0;
		req_col[ req_cnt ][ 1 ] = req_col[ req_cnt ][ 2 ] = col1;

		req_vcnt[ req_cnt ] = 4;
		req_flg[ req_cnt ] = 0;
		req_cnt++;
	}

	/*----------------------------------------------------------------------*/
	/* ３Ｄ描画要求 ( 使うオブジェクトには shadow setting に Hard Shadows を入れる ) */

	private void g3d_req( GameObject gobj )
	{
		if ( gobj != null )
		{
			// The object and every descendant move to cam_layer, so only the current layer's
			// camera, with its culling mask, renders them.
			gobj.layer = cam_layer;

			int i, j, a;
			Transform[] c;

			c = gobj.GetComponentsInChildren<Transform>();
			a = c.Length;
			for ( i = 0; i < a; i++ )
			{
				c[ i ].gameObject.layer = cam_layer;
			}

			Renderer[] r;
			r = gobj.GetComponentsInChildren<Renderer>();

			for ( i = 0; i < r.Length; i++ )
			{
				// Each call assigns the next render queue value, so objects requested later get a
				// higher queue. Renderer.materials hands out per-renderer instances, so the change
				// affects only this object.
				for ( j = 0; j < r[ i ].materials.Length; j++ ) r[ i ].materials[ j ].renderQueue = g3d_req_cnt;
			}

			g3d_req_cnt++;
		}
	}

	/*-----------------*/
	/* ３Ｄ表示消去要求 */

	private void g3d_del_req( GameObject gobj )
	{
		if ( gobj != null )
		{
			// Moves the object and its children to the KEY_DIR_8 layer and resets their render
			// queues to 200.
			gobj.layer = KEY_DIR_8;

			int i, j, a;
			Transform[] c;

			c = gobj.GetComponentsInChildren<Transform>();
			a = c.Length;
			for ( i = 0; i < a; i++ )
			{
				c[ i ].gameObject.layer = KEY_DIR_8;
			}

			Renderer[] r;
			r = gobj.GetComponentsInChildren<Renderer>();

			for ( i = 0; i < r.Length; i++ )
			{
				for ( j = 0; j < r[ i ].materials.Length; j++ ) r[ i ].materials[ j ].renderQueue = 200;
			}
		}
	}

	/*----------------------------------*/
	/* ３Ｄキャラの演出 */

	private void g3d_col_set_chr( GameLib app, int chr_idx, float r, float g, float b, float a, int max_ofs )
	{
		g3d_col_set_chr_sub( app, chr_idx, r, g, b, a, max_ofs, -1 );
	}

	private void g3d_col_set_chr_sub( GameLib app, int chr_idx, float r, float g, float b, float a, int max_ofs, int hako_idx )
	{
	}

	/*----------------------------------*/
	/* ３Ｄキャラの演出２ */

	private void g3d_col_set( int gobj_idx, Color col )
	{
		// Looks the object up in GSYS.cobj_data_obj; a null entry is ignored by the helper.
		g3d_col_set_sub( GSYS.cobj_data_obj[ gobj_idx ], col );
	}

	private void g3d_col_set_sub( GameObject obj, Color col )
	{
		// col は 0～1.0 の４次元（１行４列）

		if ( obj != null )
		{
			int i, j, a, b;

			Renderer[] r;
			r = obj.GetComponentsInChildren<Renderer>();
			a = r.Length;
			for ( i = 0; i < a; i++ )
			{
				b = r[ i ].materials.Length;
				// Sets the same colour on every material of every renderer under the object.
				for ( j = 0; j < b; j++ ) r[ i ].materials[ j ].color = col;
			}
		}
	}

	/*----------------*/
	/* ３Ｄアニメ描画 */

	private void g3d_animation( GameObject gobj, float time, bool loop )
	{
		if ( gobj != null )
		{
			// Uses the default clip of the Animation component. Looping wraps time by the clip
			// length: 5.3 s on a 2.0 s clip gives 1.3 s. Without looping, the time is passed
			// through unchanged.
			if ( loop == true ) time %= gobj.animation[ gobj.animation.clip.name ].length;

			gobj.animation[ gobj.animation.clip.name ].time = time;
		}
	}

	/*--------------------*/
	/* ３Ｄアニメーション */

	private void M_animate2( int cobj_num )
	{
		// The frame is the start frame plus the timer.
		int ani_wk = cobj_ani_tim[ cobj_num ] + cobj_ani_st[ cobj_num ];

		// With the stop flag set, the frame is clamped at the end frame. For example, start 10,
		// timer 50 and end 40 give 40.
		if ( cobj_ani_st[ cobj_num ] + cobj_ani_tim[ cobj_num ] >= cobj_ani_ed[ cobj_num ] && cobj_ani_stop[ cobj_num ] != 0 ) ani_wk = cobj_ani_ed[ cobj_num ];

		M_animate2_sub( cobj_num, ani_wk, cobj_ani_loop_flg[ cobj_num ] );
	}

	private void M_animate2_sub( int cobj_num, int time, bool loop )
	{
		// Converts frames to seconds at 30 per second, so 45 frames become 1.5 s.
		float tmp_time = ( float )time / 30.0f;

		g3d_animation( GSYS.cobj_data_obj[ cobj_num ], tmp_time, loop );
	}

	/*------------*/
	/* ３D描画系 */

	private void draw3d_start_sub( int x, int y, int w, int h, float c_near, float c_far )
	{
		// Flushes queued requests before the camera switches to the 3D viewport.
		req_flush( 1 );

		if ( _disp_turn_flg ) { }

		g3d_req_init( x, y, w, h, c_near, c_far );
	}

	/*-------------*/
	/* ３D描画開始 */

	private void draw3d_start( int x, int y, int w, int h )
	{
		// Uses a near plane of 0.1 and a far plane of 1000.
		draw3d_start_sub( x, y, w, h, 0.1f, 1000f );
	}

	/*-------------*/
	/* ３D描画終了 */

	private void draw3d_end()
	{
		// Flushes the 3D-phase requests, then resets 2D request setup.
		req_flush( 1 );
		g2d_req_init( 1.0f );
	}

	/*----------------------------*/
	/* カメラ位置の情報 ( x,y,z ) */

	private Vector3 draw3d_camera_pos_get()
	{
		return gcam.camera.transform.position;
	}

	/*--------------*/
	/* 回転の情報   */

	private Quaternion draw3d_camera_rot_get()
	{
		return gcam.camera.transform.rotation;
	}

	/*----------------------------------------------*/
	/* 画面を揺らすとき用 */

	private Vector3 shake_cam_chk( Vector3 cam_vec )
	{
		if ( cam_shake_flg == true )
		{
			// Steps through k = 0,0,1,1,2,2,3,3 as the timer advances. k 0 lifts y by 0.1, k 2
			// moves x +0.2 and y -0.1, and k 1 and 3 leave the vector as is. Offsets apply to the
			// passed vector only, so they never accumulate.
			int k = ( cam_shake_time / 2 ) & ( 4 - 1 );

			switch ( k )
			{
				case 0: cam_vec.y += 0.1f; break;
				case 2: cam_vec.x += 0.2f; cam_vec.y -= 0.1f; break;
			}

			cam_shake_time++;
		}

		return cam_vec;
	}

	/*----------------------------------------------*/
	/* アスペクト比の補正 */

	private void cam_aspect_chk()
	{
		float scr_asp, cam_asp;

		scr_asp = ( float )screen_height / ( float )screen_width;

		// Resets to the full rectangle first, so pixelWidth and pixelHeight report the whole
		// target.
		gcam.camera.rect = new Rect( 0f, 0f, 1f, 1f );

		cam_asp = (float)gcam.camera.pixelHeight / (float)gcam.camera.pixelWidth;

		// Letterboxes to the screen aspect. For a 640×480 screen on a 1920×1080 camera, 0.75 >
		// 0.5625, so f = 0.75 and the rect is x 0.125, width 0.75, giving bars at the sides.
		if ( scr_asp > cam_asp )
		{
			float f = cam_asp / scr_asp;
			gcam.camera.rect = new Rect( ( 1f - f ) * 0.5f, 0f, f, 1f );
		}
		else
		{
			float f = scr_asp / cam_asp;
			gcam.camera.rect = new Rect( 0f, ( 1f - f ) * 0.5f, 1f, f );
		}
	}

	/*------------------*/
	/* ３Ｄカメラ初期化 */

	private void draw3d_camera2(
		Vector3 cam
		, Quaternion rot
		, Vector3 up
		, float fov
	)
	{
		// The position passes through shake_cam_chk, so the shake offset applies only here.
		gcam.camera.transform.position = shake_cam_chk( cam );

		gcam.camera.transform.up = up;
		gcam.camera.transform.rotation = rot;

		gcam.camera.fieldOfView = fov;

		// Replaces any viewport set earlier, such as the one from g3d_req_init, with the full,
		// letterboxed rectangle.
		cam_aspect_chk();
	}

	/*--------------------*/
	/* ３Ｄカメラ初期化２ */

	private void draw3d_camera( Vector3 cam,
							    Vector3 look,
							    Vector3 up )
	{
		gcam.camera.transform.position = cam;
		gcam.camera.transform.up = up;

		gcam.camera.transform.LookAt( look );
	}

	/*-----------------*/
	/* カメラ座標を指定 */

	private void draw3d_camera( Matrix4x4 mat )
	{
		// Once worldToCameraMatrix is set, Unity keeps using it instead of the transform until
		// ResetWorldToCameraMatrix is called.
		gcam.camera.worldToCameraMatrix = mat;
	}

	/*--------------------*/
	/* ３Dカメラレイヤー設定 */

	private void draw3d_camera_viewport_set( float xf, float yf, float wf, float hf )
	{
		gcam.camera.rect = new Rect( xf, yf, wf, hf );
	}

	/*------------------------------------*/
	/* ３Dカメラレイヤー設定 ( dot 指定 ) */

	private void draw3d_camera_viewport_set_dot( int x, int y, int w, int h )
	{
		// Adds the screen offsets but not view_x/view_y, unlike g3d_req_init.
		x += screen_ofx;
		y += screen_ofy;

		float wx = ( float )( w ) * view_scale / camera.pixelWidth;
		float wy = ( float )( h ) * view_scale / camera.pixelHeight;
		float xx = ( float )( x ) * view_scale / camera.pixelWidth;
		// Flips y to a bottom-up viewport. With offsets 0, scale 2 and a 1280×960 camera, x 0, y
		// 0, w 320 and h 240 give the rect (0, 0.5, 0.5, 0.5): the top-left quarter.
		float yy = 1f - ( ( y + h ) * view_scale / camera.pixelHeight );

		gcam.camera.rect = new Rect( xx, yy, wx, wy );
	}

	// ----------------------------------------
	// 回転など指定

	private void M_postTranslate2( int cobj_num, float x, float y, float z )
	{
		if ( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			// Sets an absolute world position.
			GSYS.cobj_data_obj[ cobj_num ].transform.position = new Vector3( x, y, z );
		}
	}

	/*------------------*/
	/* ３Ｄ回転 */

	private void M_postRotate2( int cobj_num, float x, float y, float z )
	{
		Vector3 rot = new Vector3( x, y, z );

		if ( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			// Rotate adds these Euler angles to the current orientation, so repeated calls
			// accumulate.
			GSYS.cobj_data_obj[ cobj_num ].transform.Rotate( rot );
		}
	}

	/*--------*/
	/* ３Ｄ回転 */

	private void M_postRotate( int cobj_num, float x, float y, float z )
	{
		Vector3 rot = new Vector3( x, y, z );

		if ( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			// Replaces the orientation outright with these Euler angles, unlike M_postRotate2.
			GSYS.cobj_data_obj[ cobj_num ].transform.rotation = Quaternion.Euler( rot );
		}
	}

	/*------*/
	/* ３Ｄ */

	private void M_postScale( int cobj_num, float x, float y, float z )
	{
		Vector3 scale = new Vector3( x, y, z );

		// Sets scale relative to the parent.
		if ( GSYS.cobj_data_obj[ cobj_num ] != null ) GSYS.cobj_data_obj[ cobj_num ].transform.localScale = scale;
	}

	/*------------------*/
	/* ３Ｄアニメコントローラー設定 */

	private int M_setControllerF( int cobj_num, String ctrl_file_name )
	{
		int result = 0;

		// Returns 0 when the object has no Animator.
		Animator animator = GSYS.cobj_data_obj[ cobj_num ].GetComponent<Animator>();

		if ( animator != null )
		{
			// 別のが設定されていたら消しておく
			if ( animator.runtimeAnimatorController != null )
			{
				// The old controller is cleared before loading, so a failed load leaves the
				// Animator with none.
				animator.runtimeAnimatorController = null;
			}

			// リソースでロードして参照する
			try
			{
				// Instantiates a copy of the loaded controller. If the resource is missing or not
				// a controller, Instantiate receives null and throws, which yields 0.
				animator.runtimeAnimatorController = GameObject.Instantiate( Resources.Load( ctrl_file_name ) as RuntimeAnimatorController ) as RuntimeAnimatorController;
				result = 1;
			}
			catch ( Exception )
			{
				result = 0;
			}
		}

		animator = null;
		return result;
	}

	/*--------------------------*/
	/* 何度も呼ぶので呪文を短縮 */

	private void keep_read_tex_name_reset()
	{
		// Clears all 600 entries to empty strings.
		for ( int i = 0; i < 600; i++ ) keep_read_tex_name[ i ] = string.Empty;
	}
}
