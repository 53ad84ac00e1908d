/*
 * Draws the event screen each frame and runs several pieces of state that live on the partial
 * class: a renderer for strings with inline tags, the event paint pass with flash, fades, message
 * boxes, captions and scrolling text, a drag-and-drop puzzle, the branching scenario table, and
 * camera placement. line_event_paint wraps line_event_paint_sub, which steps its flash, fade and
 * colour-fade timers as it draws, so each extra call in a frame speeds them up. Drag input enters
 * through eve_drag_ctrl, which either picks up an item on touch or tracks the held item until
 * release, sharing line_eve_drag_now and line_eve_drop_now between the two steps. A scenario table
 * is started by eve_adv_tbl_req and then stepped by eve_adv_tbl_proc and eve_adv_tbl_select, which
 * move eve_adv_tbl_idx forward through adv_tbl_msg_req. Camera setup either tweens two helper
 * GameObjects with iTween or, for battle, sends move and rotate requests built from a row of
 * btl_cam_dat.
 */
using UnityEngine;
using System.Text;

public partial class gameSystem
{
	/**
	*	描画する
	*	@param app
	*	@param str 表示の文字列
	*	@param x 表示X座標
	*	@param y 表示Y座標
	*	@param flg フラグ
	*	@param dflg 描画フラグ
	*/
	private int col_drawString_sub( GameLib app, string str, int x, int y, int flg, bool dflg, int kaigyo_ofs )
	{
		int i;
		int col_bak = -1;
		int font_size_bak = 0;
		// Font size and colour on entry are kept so that the RET tag argument and the cleanup
		// after the loop can restore them.
		int font_size_def = font_size;
		int col_def = shared_data.now_col;

		StringBuilder buf = new StringBuilder();

		int start_x = x;

		// 文字列の表示コマンドを解析しながら表示する
		if( dflg )
		{
			// When drawing, the method first calls itself with dflg false to measure the text.
			// That pass also runs any X tag, so cdraw_x and cdraw_cen_flg hold the tag's position
			// before x is read back below.
			cdraw_x = x;
			if( ( flg & 1 ) != 0 )
			{	// 中央
				cdraw_cen_flg = true;
				flg &= ~1;
			}
			else
			{
				cdraw_cen_flg = false;
			}
			// Measuring starts from x = 0, so the returned value is a width. A newline resets x to
			// the start, so only the text after the last newline counts. For example, "ab\ncdef"
			// gives the width of "cdef".
			int w = col_drawString_sub( app, str, 0, 0, 0, false, kaigyo_ofs );
			x = cdraw_x;
			if( cdraw_cen_flg )
			{
				// Centring moves the start left by half the measured width. A width of 200 with
				// cdraw_x 568 starts drawing at 468.
				x -= ( w / 2 );
			}
		}
		for( i = 0; i < str.Length; )
		{
			// Text gathered before a tag is drawn and measured first, so a colour or font change
			// only affects what follows it.
			if( str[i].Equals( '<' ) && ( buf.Length > 0 ) )
			{
				// ここまでのバッファを表示して位置合わせを行う
				if( dflg )
				{
					drawString_sub( app, buf.ToString(), x, y, flg );
				}
				x += str_getWidth( buf.ToString() );
				buf.Length = 0;
			}

			if( str[i].Equals( '\n' ) )
			{
				// 改行コードが来た
				if( dflg )
				{
					drawString_sub( app, buf.ToString(), x, y, flg );
				}
				buf.Length = 0;
				x = start_x;
				// Line advance is the current font size plus kaigyo_ofs. A FNT tag earlier on the
				// line therefore changes the spacing of the next line.
				y += ( font_size + kaigyo_ofs );
				i++;
			}
			else if( str[i].Equals( '<' ) )
			{
				// 文字列の表示属性が来た、、、分解する
				string s0 = str.Substring( i, str.IndexOf( ">", i + 1 ) + 1 - i );
				string s1 = s0.Substring( 1, s0.Length - 2 );
				string[] s2 = s1.Split( new char[] { ',' } );
				if( s2[0].Equals( "COL" ) )
				{
					// COLコマンドを受け取ったら
					col_bak = shared_data.now_col;
					int col;
					if( s2[1].Equals( "RET" ) )
					{
						col = col_def;
					}
					else
					{
						col = get_eve_col( s2[1] );
					}
					__setColor( app, col );
				}
				else if( s2[0].Equals( "X" ) )
				{
					// Xコマンドを受け取ったら
					if( s2[1].Equals( "CEN" ) )
					{
						// X,CEN turns centring on at 568, which is half of the 1136 width filled
						// elsewhere in this file. Any other argument must parse as an integer
						// start x.
						cdraw_cen_flg = true;
						cdraw_x = 568;
					}
					else
					{
						cdraw_cen_flg = false;
						cdraw_x = int.Parse( s2[1] );
					}
				}
				else if( s2[0].Equals( "FNT" ) )
				{
					font_size_bak = font_size;
					int fs;
					if( s2[1].Equals( "RET" ) )
					{
						fs = font_size_def;
					}
					else
					{
						fs = int.Parse( s2[1] );
					}
					setFont( 0, fs );
					// y moves by the change in font_size across setFont. A font that grows from 20
					// to 26 is drawn 6 higher, which keeps the lines' bottoms level.
					y -= ( font_size - font_size_bak );
				}
				else if( s2[0].Equals( "USER_NAME" ) )
				{
					// <USER_NAME>主人公
					buf.Append( _workUser.name );
				}
				i += s0.Length;
			}
			else
			{
				buf.Append( str[i] );
				i++;
			}
		}

		// 残っているバッファを表示して位置合わせを行う
		if( dflg && ( buf.Length > 0 ) )
		{
			drawString_sub( app, buf.ToString(), x, y, flg );
		}
		// The width of the final segment is added even when not drawing. Without it the measuring
		// pass would return too small a width.
		x += str_getWidth( buf.ToString() );

		// Font and colour are reset only if a FNT or COL tag was seen, so callers see the same
		// state they passed in.
		if( font_size_bak != 0 )
		{
			setFont( 0, font_size_def );
		}
		if( col_bak != -1 )
		{
			__setColor( app, col_def );
		}

		return x;
	}

	// NPC表示
	private void line_event_paint_img()
	{
		int f = eve_img_ctrl();

		// line_eve_fade is cleared only when bit 0 of eve_img_ctrl's result is clear, the screen
		// fade countdown is 0 and event_chr_fade_flg is false. line_eve_move clears once bit 1 is
		// clear.
		if( line_eve_fade &&
			( f & 1 ) == 0 &&
			ev_screen_fade_flg == 0 &&
			!event_chr_fade_flg )
		{
			line_eve_fade = false;
		}
		if( line_eve_move &&
			( f & 2 ) == 0 )
		{
			line_eve_move = false;
		}
	}

	// シナリオ(欧州語版)⑭_ 開始
	// シナリオ(欧州語版)⑫_ 開始
	private void line_event_paint( int bx, int by, int sx, int sy, bool bActive = true, bool img_draw = true )
	{
		// The font kind is set to 0 both before and after the paint, so callers see kind 0
		// whatever the paint pass changed.
		set_font_kind( 0 );	// 固定幅フォントの場合は、ここを通らなくてもOKかも...
		line_event_paint_sub( bx, by, sx, sy, bActive, img_draw );
		set_font_kind( 0 );
		// シナリオ(欧州語版)⑭_ 終了
		// シナリオ(欧州語版)⑫_ 終了
	}

	private void line_event_paint_sub( int bx, int by, int sx, int sy, bool bActive = true, bool img_draw = true )
	{
		int kbn = 0;
		GameLib app = gameLibWork;
		// ev_screen_fade_flg counts down once per paint. The RGBA fade below sets it back to 3
		// while any channel is still moving, so it reaches 0 three paints after the fade settles.
		if (ev_screen_fade_flg > 0)
		{
			ev_screen_fade_flg--;
		}

		if (line_eve_bg_col_flg)
		{	// 画面を塗りつぶす
			__setColor(app, line_eve_bg_col);
			_fillRect(0, 0, 1136, 640);
		}

		__setColor(app, 0xffffff);

		// 背景の画像の表示
		if (line_eve_ptn != -1)
		{
			draw_ptn(app, line_eve_ptn, line_eve_ptn_x, line_eve_ptn_y);
		}

		// Callers pass img_draw false when the NPCs were already drawn this frame, so they are not
		// drawn twice.
		if (img_draw)
		{	// NPC表示(セリフにかからない場合、2重draw防止用に引数で受け取る)
			line_event_paint_img();
		}

		// The flash runs for timer values 0 to 10, then stops at -1. Timers 0–2 read kt forward,
		// 8–10 read kt backward as 10 - timer, and 3–7 use 80. For example, timer 9 uses kt[1].
		if (line_eve_flash_timer >= 0)
		{	// フラッシュ
			int[] kt = { KEY_DIR_8, KEY_DIR_28, 60 };
			int spd = 80;
			__setColor(app, line_eve_flash_col);
			if (line_eve_flash_timer < kt.Length)
			{
				spd = kt[line_eve_flash_timer];
			}
			else if ((10 - line_eve_flash_timer) < kt.Length)
			{
				spd = kt[10 - line_eve_flash_timer];
			}
			fillRect_half(0, 0, 1136, 488, spd);
			if (line_eve_flash_timer == 10)
			{
				line_eve_flash_timer = -1;
			}
			else
			{
				line_eve_flash_timer++;
			}
		}

		// Mode 2 raises the cover from 0 to 100 and mode 1 lowers it. With max 20 and timer 5,
		// mode 2 draws 25 and mode 1 draws 75. Only mode 1 resets itself to 0 at the end, so a
		// mode 2 cover stays until something else clears it.
		if (line_eve_fade_mode != 0)
		{	// 簡単なフェード
			__setColor(app, line_eve_fade_col);
			if (line_eve_fade_mode == 2)
			{
				fillRect_half(bx, by, sx, sy, 100 * line_eve_fade_timer / line_eve_fade_max);
			}
			else
			{
				fillRect_half(bx, by, sx, sy, 100 * (line_eve_fade_max - line_eve_fade_timer) / line_eve_fade_max);
			}
			if (line_eve_fade_timer < line_eve_fade_max)
			{
				line_eve_fade_timer++;
			}
			else if (line_eve_fade_mode == 1)
			{	// フェードアウト完了
				line_eve_fade_mode = 0;
			}
		}

		__setColor(app, 0xffffff);

		// Tutorial runs switch the camera with false here and back with true at the end of this
		// method. The method has no early return, which keeps the two calls paired.
		if (CMenuTutorial.IsRun || CBtlTutorial.IsRun)
		{
			mdCameraChange( false );
		}

		// メッセージ関連
		if (line_eve_msg_mode == 1)
		{	// メッセージを表示しない場合
			if (line_eve_bg_col_flg && screen_ofy != 0)
			{
				__setColor(app, line_eve_bg_col);
				// スクロール可能なので、スクロール分に塗りつぶす単色を配置する
				_fillRect(0, -screen_ofy, 1136, screen_ofy);
				// The area below 640 down to screen_height is filled as well, so a scrolled screen
				// shows no gap.
				_fillRect(0, 640, 1136, screen_height - 640);
			}
		}
		else
		{	// TIPS表示なら
			if (m_iMsgMode != 2)
			{
				if (!eve_tuto_chk())
				{
					mdSpriteDraw(1243, bx, by, 100, 100, 0);
				}

				// メッセージ送りキーを使用可能に
				if (line_eve_key &&
					(app.joyTrg & _KEY_DIR_SELECT) == 0 &&
					bActive)
				{	// 選択肢発生直前の会話でキー操作を読んでしまう
					// _KEY_DIR_SELECTは返答室内部でline_eve_keyをfalseにしている
					sys_key_req(10, 0, 80, 1136, 560, 1, 2);
				}

				// 地の文
				setFont(0, KEY_DIR_20);

				// NPCの会話
				if (line_eve_name != string.Empty)
				{
					// The name is drawn centred (flag 1) half of wid past the name plate's x,
					// using a temporary font_size that is restored right after.
					int wid = 360;

					mdSpriteDraw(88, bx + KEY_DIR_8, by - KEY_DIR_8, 100, 100, 0);

					__setColor(app, 0xffffff);
					int font_size_b = font_size;
					font_size = KEY_DIR_14;
					col_drawString_sub(app, line_eve_name, bx + KEY_DIR_8 + wid / 2, by - KEY_DIR_8 + 4 + 3, 1, true, 8);
					font_size = font_size_b;
				}
			}
			// 一番外側の余白(初音ミク版（半分）)
			bx += KEY_DIR_SHARP;
			by += KEY_DIR_20;

			if (m_dialog_on == 0 &&
				m_iMsgMode == 0)
			{	// 会話
				__setColor(app, 0xffffff);

				eve_msg_ctrl.calc();

				eve_msg_ctrl.draw(app, line_eve_msg, line_eve_msg_idx, bx, by, KEY_DIR_SHARP, 0, true, 8);
				// kbn becomes 1 when the conversation drew text, which stops the caption branch
				// below from drawing the same message again.
				if (eve_msg_ctrl.getWidth(line_eve_msg) > 0)
				{
					kbn = 1;
				}

				if (line_eve_key)
				{
					if (!eve_msg_ctrl.now())
					{
						int total = KEY_DIR_0;
						// The offset follows |sin| of a phase that repeats with m_iCount mod 60,
						// so the sprite bounces between 0 and total pixels. The counter only
						// advances while bActive, so an inactive paint freezes the bounce.
						float angle = ((float)(m_iCount % 60) / (float)total);
						int mv = (int)System.Math.Abs(System.Math.Sin(angle * 72 * System.Math.PI / 180.0f) * total);
						mdSpriteDraw(82, bx + SYS_KEY_BUTTON_MOVE_END, by + 96 + mv, 100, 100, 0);
						if (bActive)
						{
							m_iCount++;
						}
					}
				}
			}
		}

		// Each of the four channels steps toward its target by its own speed and is clamped once
		// it passes the target. For example, at 250 with target 255 and speed 10 the channel
		// reaches 260 and is set to 255. The sign of the difference is taken before the step so
		// that the clamp checks the right side.
		float r_sa = obj_ev_fade_r - ev_fade_r;
		if (r_sa != 0)
		{
			ev_screen_fade_flg = 3;
			ev_fade_r += obj_ev_fade_r_spd;
		}
		if (r_sa < 0)
		{
			if (ev_fade_r < obj_ev_fade_r)
			{
				ev_fade_r = obj_ev_fade_r;
			}
		}
		else if (r_sa > 0)
		{
			if (ev_fade_r > obj_ev_fade_r)
			{
				ev_fade_r = obj_ev_fade_r;
			}
		}
		float g_sa = obj_ev_fade_g - ev_fade_g;
		if (g_sa != 0)
		{
			ev_screen_fade_flg = 3;
			ev_fade_g += obj_ev_fade_g_spd;
		}
		if (g_sa < 0)
		{
			if (ev_fade_g < obj_ev_fade_g)
			{
				ev_fade_g = obj_ev_fade_g;
			}
		}
		else if (g_sa > 0)
		{
			if (ev_fade_g > obj_ev_fade_g)
			{
				ev_fade_g = obj_ev_fade_g;
			}
		}
		float b_sa = obj_ev_fade_b - ev_fade_b;
		if (b_sa != 0)
		{
			ev_screen_fade_flg = 3;
			ev_fade_b += obj_ev_fade_b_spd;
		}
		if (b_sa < 0)
		{
			if (ev_fade_b < obj_ev_fade_b)
			{
				ev_fade_b = obj_ev_fade_b;
			}
		}
		else if (b_sa > 0)
		{
			if (ev_fade_b > obj_ev_fade_b)
			{
				ev_fade_b = obj_ev_fade_b;
			}
		}
		float a_sa = obj_ev_fade_a - ev_fade_a;
		if (a_sa != 0)
		{
			ev_screen_fade_flg = 3;
			ev_fade_a += obj_ev_fade_a_spd;
		}
		if (a_sa < 0)
		{
			if (ev_fade_a < obj_ev_fade_a)
			{
				ev_fade_a = obj_ev_fade_a;
			}
		}
		else if (a_sa > 0)
		{
			if (ev_fade_a > obj_ev_fade_a)
			{
				ev_fade_a = obj_ev_fade_a;
			}
		}
		if (ev_fade_a > 0)
		{
			// Channels are packed as ARGB: blue in the low byte, then green, red, and alpha in the
			// top byte. The overlay is drawn only while alpha is above 0.
			fillRectRGB( 0, 0, 1136, 640, (int)ev_fade_b & 0xff | ( ( (int)ev_fade_g & 0xff ) << 8 ) | ( ( (int)ev_fade_r & 0xff ) << 16 ) | ( ( (int)ev_fade_a & 0xff ) << 24 ), 0, 1 );
		}

		if (m_iMsgMode == 1 ||
			(m_dialog_on != 0 && m_iMsgMode != 2))
		{	// 会話枠表示
			int sx_pos = m_iCapPosX;
			int sy_pos = m_iCapPosY;
			int nx = bx + SYS_KEY_BUTTON_MOVE_END;
			int ny = by + 96;
			if (m_bDialog)
			{	// 吹き出し表示
				setFont(0, m_iCapFontSize);

				// ダイアログ関連
				int x, y;
				int w, h;
				int sw;
				int sh;

				// When a dialog is open but the message is empty, the last measured size is reused
				// so the balloon keeps its shape. Otherwise the new size is cached in eve_old_sw
				// and eve_old_sh.
				if (m_dialog_on != 0 &&
					eve_msg_ctrl.getWidth(line_eve_msg) <= 0)
				{
					sw = eve_old_sw;
					sh = eve_old_sh;
				}
				else
				{
					sw = eve_old_sw = eve_msg_ctrl.getWidth(line_eve_msg);
					sh = eve_old_sh = eve_msg_ctrl.getHeight(
								line_eve_msg,
								m_iCapFontSize,
								m_iCapKaigyoOfs, m_iCapLineCnt);
				}
				if (sw > 0)
				{
					w = 1088;
					// The box is a fixed 1088 wide and as tall as the text plus a margin top and
					// bottom. When bit 0 of m_iDialogDsType is set, m_iDialogX/Y is the centre:
					// with sh 60 and a margin of 20, h is 100 and y moves up by 50.
					h = sh + m_iDialogMsgOfY * 2;
					x = m_iDialogX;
					y = m_iDialogY;
					if ((m_iDialogDsType & 1) != 0)
					{
						x -= w / 2;
						y -= h / 2;
					}
					sx_pos = x + m_iDialogMsgOfX;
					sy_pos = y + m_iDialogMsgOfY;

					if ((m_iCapDsType & 1) != 0)
					{
						sx_pos = x + w / 2;
					}
					MdWinDrawParts wp = new MdWinDrawParts(EWinType.WinO, int.MinValue);
					mdWindowDraw(x, y, w, h, ref wp, -1, 100);
					int kind = 82;
					// The advance sprite (82) is placed at the box's bottom-right corner, inset by
					// its own size plus 8.
					nx = x + w - (ptn_getWidth(kind) + 8);
					ny = y + h - (ptn_getHeight(kind) + 8);
				}
			}
			else if( m_iCapFontSizeSet )
			{
				setFont(0, m_iCapFontSize);
				// When bit 0 of m_iCapDsType is clear, the caption x is moved left by half the
				// message width.
				if ( (m_iCapDsType & 1) == 0 )
				{
					int mx = eve_msg_ctrl.getWidth(line_eve_msg);
					sx_pos -= mx / 2;
				}
			}

			__setColor(app, 0xffffff);
			eve_msg_ctrl.calc();

			if (m_bOneShot)
			{
				// m_bOneShot is cleared right after end(), so it acts on a single paint only.
				eve_msg_ctrl.end();
				m_bOneShot = false;
			}

			if (kbn == 0)
			{
				eve_msg_ctrl.draw(app, line_eve_msg, line_eve_msg_idx, sx_pos, sy_pos, m_iCapFontSize, m_iCapDsType, true, m_iCapKaigyoOfs);
			}

			if (line_eve_key)
			{
				if (!eve_msg_ctrl.now())
				{
					int total = KEY_DIR_0;
					float angle = ((float)(m_iCount % 60) / (float)total);
					// sinで上下にはねるイメージ
					int mv = (int)System.Math.Abs(System.Math.Sin(angle * 72 * System.Math.PI / 180.0f) * total);
					mdSpriteDraw(82, nx, ny + mv, 100, 100, 0);
					if (bActive)
					{
						m_iCount++;
					}
				}
			}
		}
		else if (m_iMsgMode == 2)
		{	// スクロール
			int msgy = 0;
			int cap_ofs = 0;
			if( m_iInterval != -1 )
			{
				// Line spacing is the text size plus m_iInterval. When the interval is -1, it is
				// the size times 1.25, rounded, so size 20 gives 25.
				cap_ofs = m_iScrSize + m_iInterval;
			}
			else
			{
				cap_ofs = Mathf.RoundToInt(m_iScrSize * 1.25f);
			}
			mdStringSize( m_iScrSize );
			int lcnt = 0;
			for (int i = 0; i < m_ScrollText.Count; i++)
			{
				System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("<.*?>", System.Text.RegularExpressions.RegexOptions.Singleline);

				System.Text.RegularExpressions.MatchCollection matches = reg.Matches(m_ScrollText[i]);
				int size = -1;
				int colprm = -1;
				for (int mcnt = 0; mcnt < matches.Count; mcnt++)
				{
					string tag = matches[mcnt].Value;
					tag = tag.Replace("<", string.Empty);
					tag = tag.Replace(">", string.Empty);

					// Tags take the form NAME=value. SIZE needs an integer, and COL maps a colour
					// name to one of the codes get_eve_col takes. An unknown name keeps "WHI".
					string[] pms2 = tag.Split(new char[] { '=' });

					if (pms2[0].Equals("SIZE"))
					{
						size = int.Parse(pms2[1]);
					}
					else if (pms2[0].Equals("COL"))
					{
						string col = "WHI";
						switch (pms2[1])
						{
							case "白":
								col = "WHI";
								break;
							case "黒":
								col = "BLK";
								break;

							case "赤":
								col = "RED";
								break;
							case "緑":
								col = "GRE";
								break;
							case "青":
								col = "BLU";
								break;
							case "水":
								col = "MIZ";
								break;
							case "黄":
								col = "YEL";
								break;
							case "紫":
								col = "PUR";
								break;
						}

						colprm = get_eve_col(col);
					}
				}

				string text = reg.Replace(m_ScrollText[i], string.Empty);

				// Each line sits below 640 by the scroll offset plus its index times spacing. lcnt
				// adds the extra height of every enlarged line before it.
				msgy = 640 + Mathf.FloorToInt(m_fScrOfs) + cap_ofs * i + lcnt;

				if (colprm != -1)
				{
					mdStringColor(colprm);
				}
				if (size != -1)
				{
					mdStringSize(size);
					lcnt += size - m_iScrSize;
				}

				mdStringDraw(text, 568, msgy, 1);

				// Size and colour go back to the defaults after each line, so a tag affects only
				// its own line.
				mdStringSize( m_iScrSize );
				mdStringColor( 0xffffff );
				
			}
			// msgy now holds the last line's y, so the pause ends once that line has scrolled more
			// than half a size above the top. With no lines, msgy stays 0 and the pause is not
			// cleared here.
			if (msgy < -(m_iScrSize * 0.5f))
			{
				line_eve_pause = false;
			}
			m_fScrOfs -= m_fScrSpd;
		}
		if (CMenuTutorial.IsRun || CBtlTutorial.IsRun)
		{
			mdCameraChange( true );
		}

	}

	// 背景色をクリアする
	private void eve_bg_col_clr()
	{
		line_eve_bg_col_flg = false;
		line_eve_bg_col = 0;
	}

	// ドロップエリアの有効チェック
	private void drop_box_act_chk( EVE_DROP drop )
	{
		// An area is turned off when any active drag item already sits exactly on its position.
		bool act = true;
		for ( int i = 0; i < line_eve_drag_idx; i++ )
		{
			EVE_DRAG eve_drag = line_eve_drag[i];
			if ( ( eve_drag.act ) &&
				( eve_drag.x == drop.x ) &&
				( eve_drag.y == drop.y ) )
			{	// 位置が同じなので、無効
				act = false;
				break;
			}
		}
		drop.act = act;
	}

	// シナリオ(欧州語版)⑦_ 開始
	// ドロップエリアの表示状態を設定する
	private void drop_box_act_set( EVE_DRAG drag, bool act )
	{
		// The first drop area at the same position as the item gets act. Picking an item up passes
		// true, which frees the slot it is leaving.
		for ( int i = 0; i < line_eve_drop_idx; i++ )
		{
			EVE_DROP eve_drag = line_eve_drop[i];
			if ( ( eve_drag.x == drag.x ) &&
				 ( eve_drag.y == drag.y ) )
			{	// 位置が同じなので、行き先と設定や
				eve_drag.act = act;
				break;
			}
		}
	}
	// シナリオ(欧州語版)⑦_ 終了

	// ドロップエリアの有効チェック
	private bool drop_dest_chk()
	{
		// Returns true only when no area is both a destination and still active, meaning every
		// destination has been filled. With no areas it returns true.
		bool ret = true;
		for ( int i = 0; i < line_eve_drop_idx; i++ )
		{
			EVE_DROP eve_drag = line_eve_drop[i];
			if ( ( eve_drag.dest ) &&
				( eve_drag.act ) )
			{	// ここのエリアが有効だったら、クリアしていない
				ret = false;
			}
		}
		return ret;
	}

	private void eve_pos_clr()
	{
	}

	private void eve_pos_set_init( int pos_num, int x, int y )
	{
	}

	private void eve_pos_set( int pos_num, int x, int y )
	{
	}


	// ドラッグを行い、
	// 終了したらtrueを返し、
	// ドラッグの終了処理
	private bool eve_drag_ctrl()
	{
		bool ret = false;
		// A held item (index other than -1) is tracked until release. Otherwise a new touch may
		// pick one up.
		if ( line_eve_drag_now != -1 )
		{	// ドラッグ処理
			ret = eve_drag_drop_ctrl(); 
		}
		else
		{	// タッチで吸う
			eve_drag_start_ctrl();
		}
		return ret;
	}

	// ドラッグ処理
	// アイテムをタッチした瞬間に移動開始位置を計算する
	private void eve_drag_start_ctrl()
	{
		// タッチした座標をとる
		if ( ( touch_pos_x[0] >= 0 ) &&
			( touch_pos_y[0] >= 0 ) )
		{	// タッチしていたら
			int i;
			// スクリーン座標に変換して処理を行う
			int x = touch_pos_x[0] - screen_ofx;
			int y = touch_pos_y[0] - screen_ofy;

			for ( i = 0; i < line_eve_drag_idx; i++ )
			{
				EVE_DRAG eve_drag = line_eve_drag[i];
				// 有効な範囲で、指定位置内に入っているかどうかを見る
				if ( ( eve_drag.act ) &&
					( eve_drag.x <= x ) &&
					( eve_drag.x + eve_drag.w >= x ) &&
					( eve_drag.y <= y ) &&
					( eve_drag.y + eve_drag.h >= y ) )
				{	// 位置内に入っていたら、ドラッグ開始
					line_eve_drag_now = i;
					eve_drag.fx = x;
					eve_drag.fy = y;

					// シナリオ(欧州語版)⑦_ 開始
					drop_box_act_set( eve_drag, true );
					// シナリオ(欧州語版)⑦_ 終了
					break;
				}
			}
		}

	}

	// ドラッグ処理
	// ドラッグ中
	private bool eve_drag_drop_ctrl()
	{
		bool ret = false;

		// ドラッグ中のアイテムを取り得る
		EVE_DRAG eve_drag = line_eve_drag[line_eve_drag_now];

		// タッチした座標を取得する
		if ( ( touch_pos_x[0] >= 0 ) &&
			( touch_pos_y[0] >= 0 ) )
		{	// スクリーン座標に変換する
			int x = touch_pos_x[0] - screen_ofx;

			int y = touch_pos_y[0] - screen_ofy;

			// 移動先の現在位置を計算する
			int mx = eve_drag.x + ( x - eve_drag.fx );
			// The item's display position is its resting position plus the finger's travel since
			// the grab.
			int my = eve_drag.y + ( y - eve_drag.fy );
			// どれもすぐ移動できる様にしておく
			eve_pos_set( eve_drag.pos_num, mx, my );

			// ドロップエリアに入っているかどうかを見る
			line_eve_drop_now = -1;
			for ( int i = 0; i < line_eve_drop_idx; i++ )
			{
				EVE_DROP eve_drop = line_eve_drop[i];
				// 有効な範囲で、指定位置内に入っているかどうかを見る
				if ( ( eve_drop.act ) &&
					( eve_drop.x <= x ) &&
					( eve_drop.x + eve_drop.w >= x ) &&
					( eve_drop.y <= y ) &&
					( eve_drop.y + eve_drop.h >= y ) )
				{	// 位置内に入っていたら、ドロップ抽出
					line_eve_drop_now = i;
				}
			}
		}
		else
		{	// ドロップ
			if ( line_eve_drop_now != -1 )
			{
				// 移動先の現在位置を変更する
				EVE_DROP drop = line_eve_drop[line_eve_drop_now];

				// On release over an area, that area is closed and the item's resting position
				// becomes the area's position. The return value says whether the puzzle is now
				// complete.
				drop.act = false;
				eve_drag.x = drop.x;
				eve_drag.y = drop.y;
				eve_pos_set( eve_drag.pos_num, drop.x, drop.y );

				ret = drop_dest_chk();
			}
			else
			{	// ドロップしていないので、元の位置に戻す
				eve_pos_set( eve_drag.pos_num, eve_drag.x, eve_drag.y );
			}
			// Both indices are reset, so the next touch starts a new pickup.
			line_eve_drag_now = line_eve_drop_now = -1;
		}
		return ret;
	}

	// シナリオ(欧州語版)⑥_ 開始
	// シナリオ(欧州語版)⑤_ 開始
	// シナリオテーブルを要求する
	private void eve_adv_tbl_req( int num, int area )
	{
		// The scan restarts at row 0 at level 1 with branch "-". Rows for level 1 are expected to
		// carry that branch.
		eve_adv_tbl_idx = 0;
		eve_adv_level = 1;
		eve_adv_ans = "-";
		eve_adv_tbl = line_eve_adv_tbl[num];
		eve_adv_area = area;
	}
	// シナリオテーブルの次の行を探して発言を行う
	private void eve_adv_tbl_proc()
	{
		int level;
		EVE_ADV adv;
		if( eve_adv_tbl_idx < eve_adv_tbl.Length )
		{
			adv = eve_adv_tbl[eve_adv_tbl_idx];
			level = int.Parse( adv.level );
			// Rows are skipped until one matches the current level and the answer chosen last.
			// Rows with level 10 or more are always accepted. int.Parse throws if a level is not
			// numeric.
			while( ( level < 10 ) &&
				( ( level != eve_adv_level ) || ( !adv.branch.Equals( eve_adv_ans ) ) ))
			{	// 全然対応していないので、受け取ったらダメ
				eve_adv_tbl_idx++;
				if ( eve_adv_tbl_idx < eve_adv_tbl.Length )
				{
					adv = eve_adv_tbl[eve_adv_tbl_idx];
					level = int.Parse( adv.level );
				}
				else
				{
					break;
				}
			}
		}
		if (eve_adv_tbl_idx < eve_adv_tbl.Length)
		{
			adv = eve_adv_tbl[eve_adv_tbl_idx];
			level = int.Parse(adv.level);
			if ( adv.category.Equals( "NPC" ) )
			{	// 発言があったら、次の会話を出す
				adv_tbl_msg_req( adv, true );
			}
			else if ( adv.category.Equals( "SELSTR" ) )
			{	// メッセージを表示するだけの選択肢
				// adv_tbl_msg_req moves the table index on. line_eve_idx is then rewound so that
				// the script repeats this step and the next SELSTR row can be read.
				int num = eve_sel_str_idx_get();
				if ( num >= 0 )
				{
					line_eve_key_sel_str = true;
					line_eve_sel_str_now = num;
				}

				adv_tbl_msg_req(adv, false);

				// 同一の行を何度も読むので、シナリオテーブルのポインタを戻しておく
				line_eve_idx--;
			}
			else if ( adv.category.Equals( "SELECT" ) )
			{	// 選択肢
				int sel_num;

				string name = "回答" + line_eve_sel_cnt;
				// 発言する
				line_eve_sel_ans[line_eve_sel_cnt] = str_hankaku_conv( adv.sel_num );

				// The answer label is built from the running count line_eve_sel_cnt. A match
				// records the choice index and the points it will add.
				sel_num = eve_sel_idx_get( name, string.Empty );
				if (sel_num >= 0)
				{	// 正しい選択肢を発見した
					line_eve_key_sel = true;
					line_eve_sel_now = sel_num;
					// 選択肢の加算値を保存する
					eve_sel_point[sel_num] = int.Parse( adv.point );
				}

				adv_tbl_msg_req(adv, false);

				// 選択肢はキー処理が下の方で動いており、
				// 要求する会話帳がなくなるのが正しく反応しないので、
				// フォローしている。
				if (eve_adv_tbl[eve_adv_tbl_idx].category.Equals("SELECT"))
				{	// 同一の行を何度も読むので、シナリオテーブルのポインタを戻しておく
					line_eve_idx--;
				}
				else
				{	// ここにリングしてくる前にキー処理を行おうとする
					line_eve_key = true;
				}
			}
		}

	}

	// シナリオテーブルの選択肢での次の行を探す
	private void eve_adv_tbl_select( string ans )
	{
		// Choosing moves one level deeper and adds the selected choice's points to the "評価"
		// variable before searching.
		eve_adv_level++;

		int level;
		EVE_ADV adv;
		int points = eve_sel_point[line_eve_sel_idx];
		eve_hensu_add( "評価", points );

		while (eve_adv_tbl_idx < eve_adv_tbl.Length)
		{
			adv = eve_adv_tbl[ eve_adv_tbl_idx ];
			level = int.Parse( adv.level );
			string adv_branch = str_hankaku_conv( adv.branch );
			// The search goes forward from the current row and stops at the first row at the new
			// level whose converted branch equals ans. Reaching a deeper level first means there
			// is no matching row, and nothing is said. Storing ans makes eve_adv_tbl_proc follow
			// only this branch.
			if ( ( level == eve_adv_level ) && ( adv_branch.Equals( ans ) ) )
			{	// 発見した
				adv_tbl_msg_req( adv, true );
				eve_adv_ans = ans;
				break;
			}
			else if ( level > eve_adv_level )
			{	// 存在しなかった
				break;
			}
			eve_adv_tbl_idx++;
		}
	}

	// シナリオテーブルの会話を要求する
	private void adv_tbl_msg_req( EVE_ADV adv, bool key )
	{
		// An empty or "-" name keeps the current speaker. An unknown name also leaves it
		// unchanged.
		if ( ( !adv.cha_name.Equals( string.Empty ) ) &&
			( !adv.cha_name.Equals( "-" ) ) )
		{	// キャラクターを探す
			int num = eve_acount_idx_get( adv.cha_name );
			if ( num >= 0 )
			{
				line_eve_acount_now = num;
			}
		}
		// エリア設定
		int a = eve_adv_area;
		// When the text for the requested area is empty, area 0 is used.
		if( adv.area_talk[a].Equals( string.Empty ) )
		{
			a = 0;
		}
		line_eve_msg[0] = adv.area_talk[a];
		// The current level is taken from the row itself, so a row at level 10 or more moves the
		// scan to that level.
		eve_adv_level = int.Parse( adv.level );
		line_eve_key = key;

		if ( key )
		{
			// イベント会話開始時のデフォ値
			line_eve_key_wait = 110;
		}
		eve_adv_tbl_idx++;
	}
	// シナリオ(欧州語版)⑤_ 終了
	// シナリオ(欧州語版)⑥_ 終了

	/*
	*	基本枠の表示
	*	@param app ゲームの表示情報
	*	@param wh 幅
	*	@param ht 高さ
	*	@param mode 表示パターン
	*	0:通常表示 1:色つき表示 2:塗りつぶし表示 4:細い枠 8:太い枠
	*/
	private void base_window_draw( GameLib app, int x, int y, int wh, int ht, int mode )
	{
		base_window_draw( app, x, y, wh, ht, mode, 100, 100 );
	}

	private void base_window_draw( GameLib app, int x, int y, int wh, int ht, int mode, int alpha, int rgb_alpha )
	{
		int p_max;
		int p_hren;

		if ((mode & 1) != 0)
		{	// 矩形
			p_max = (wh - 8) * 65535 / 4;
			p_hren = (ht - 8) * 65535 / 4;

			p_max = (p_max * 100 + 58982) / 65535;
			p_hren = ((p_hren * 100) + 58982) / 65535;
		}
		else
		{
			int ofs;
			int div;
			if ((mode & 4) != 0)
			{	// 細い
				div = 4;
				ofs = KEY_DIR_17;

				p_max = (wh - (ofs * 2)) * 65535 / div;
				p_hren = (ht - (ofs * 2)) * 65535 / div;

				p_max = (p_max * 100 + 58982) / 65535;
				p_hren = ((p_hren * 100) + 58982) / 65535;

				p_max = (wh - (ofs * 2)) * 65535 / div;
				p_hren = (ht - (ofs * 2)) * 65535 / div;

				p_max = (p_max * 100 + 58982) / 65535;
				p_hren = ((p_hren * 100) + 58982) / 65535;
			}
			else if ((mode & 8) != 0)
			{	// 太い
				div = 4;
				ofs = KEY_DIR_17;

				p_max = (wh - (ofs * 2)) * 65535 / div;
				p_hren = (ht - (ofs * 2)) * 65535 / div;

				p_max = (p_max * 100 + 58982) / 65535;
				p_hren = ((p_hren * 100) + 58982) / 65535;

				p_max = (wh - (ofs * 2)) * 65535 / div;
				p_hren = (ht - (ofs * 2)) * 65535 / div;

				p_max = (p_max * 100 + 58982) / 65535;
				p_hren = ((p_hren * 100) + 58982) / 65535;
			}
		}
	}

	private void msg_win_draw(int x, int y, int wh, int ht, int mode)
	{
		msg_win_draw( x, y, wh, ht, mode, 100, 100 );
	}

	private void msg_win_draw(int x, int y, int wh, int ht, int mode, int alp, int rgb)
	{
		GameLib app = gameLibWork;
		// Mode 0 draws the pattern near the right edge: wh - tai_w - 4 - 8, so wh 300 and tai_w 20
		// put it at x + 268. Any other mode moves the window right by tai_w, uses frame value 8
		// and draws the pattern at x + KEY_DIR_0.
		int 枠taipeフラグ = 4;

		int tai_w = get_ptn_width(app, 0);
		int tai_x = 0;
		int tai_y = 0;

		// 吹き出しの矢印が画面外に出ちゃう対策
		int ofs_x = wh - tai_w - 枠taipeフラグ - 8;

		if (mode != 0)
		{	// mode1の時、矢印が表示されず半透明になってしまう問題修正
			枠taipeフラグ = 8;	// 適当
			tai_x = 0;
			tai_y = tai_w;
			ofs_x = KEY_DIR_0;	// 適当
		}

		base_window_draw(app, x + tai_y, y, wh - tai_w, ht, 枠taipeフラグ, alp, rgb);
		draw_ptn_sub2(app, tai_x, x + ofs_x, y + 8 - 3, 100, 100, 0, alp, rgb, 0, 0, 0, 0, 0, 0);
	}

	// 3Dカメラのパラメータセット
	private void set_3d_camera( Vector3 pos, Vector3 rot, float fview, float time, float wait, string easeType = "easeOutExpo")
	{
		Vector3 _fov = new Vector3( fview, 0, 0 );

		// The two helper objects are created on first use and reused after that. camera_view
		// carries the field of view in its position x, so iTween can animate it like a position.
		if ( camera_move == null ) {
			camera_move = new GameObject ( "CameraMove" );
		}
		if ( camera_view == null ) {
			camera_view = new GameObject ( "CameraView" );
		}

		// A zero time sets both transforms and the cached _cam, _rot and field_of_view at once.
		// The tweens below are still started.
		if ( time == 0 )
		{
			camera_move.transform.position = _cam = pos;
			camera_move.transform.rotation = _rot = Quaternion.Euler( rot.x, rot.y, rot.z );
			camera_view.transform.position = _fov;
			field_of_view = _fov.x;
		}
		iTween.MoveTo(
			camera_move,
			iTween.Hash(
				"x", pos.x , "y", pos.y, "z", pos.z,
				"easetype", easeType,
				"time", time)
		);
		iTween.RotateTo(
			camera_move, 
			iTween.Hash(
				"x", rot.x, "y", rot.y, "z", rot.z,
				"easetype", easeType,
				"time", time)
		);

		iTween.MoveTo(
			camera_view, 
			iTween.Hash(
				"x", _fov.x,
				"easetype", easeType,
				"time", time)
		);
	}

	private void set_3d_camera( GameLib app, int type, int mode, int time, int wait )
	{
		set_3d_camera_sub( app, type, mode, time, wait, Vector3.zero );
	}

	private void set_3d_camera_sub( GameLib app, int type, int mode, int time, int wait, Vector3 ofs_tvec )
	{
		// Nothing happens when the type is already active. The type is stored at the end, so
		// repeating a call with the same type does nothing.
		if( app.btl_gcam_type != type )
		{	// カメラ位置を指定する
			int i;
			int ln_ofs = 0;
			int rn_ofs = 0;
			float ofs_y = 0;
			float ofs_z = 0;
			float ofs_x = 0;

			if( mode == 0 )
			{	// ゲーム中

				// 即設定
				_cam = new Vector3( btl_cam_dat[type, 0] + ofs_x, btl_cam_dat[type, 1] + ofs_y, btl_cam_dat[type, 2] + ofs_z );
				_rot = Quaternion.Euler( btl_cam_dat[type, 3], btl_cam_dat[type, 4], btl_cam_dat[type, 5] );
				field_of_view = btl_cam_dat[type, 6];

				mov_rol_req_reset( app );
			}
			else if( mode == 2 )
			{	// 移動時
				// The move is relative to the first character in the action queue: its x and z
				// from btl_chr_pos_dat, plus the table row and ofs_tvec.
				btl_chr_trans_req_set(
					app,
					KEY_DIR_10,
					new Vector3(
						app.btl_chr_pos_dat[(int)app.btl_act_que_tbl[0], 0] + btl_cam_dat[type, 0] + ofs_tvec.x,
						btl_cam_dat[type, 1] + ofs_tvec.y,
						app.btl_chr_pos_dat[(int)app.btl_act_que_tbl[0], 2] + btl_cam_dat[type, 2] + ofs_tvec.z
					),
                    btl_cam_dat[type, 6],
                    time,
                    wait
				);

				btl_chr_rotate_req_set(
					app,
					KEY_DIR_10,
					new Vector3( btl_cam_dat[type, 3], btl_cam_dat[type, 4], btl_cam_dat[type, 5] ),
					time,
					wait
				);
			}
			else
			{	// 戦闘中

				if( type == 2 && app.forward_cnt != 3 && app.back_cnt != 3)
				{	// 最前列の位置を調整
					if((app.btl_chr_flg2[(int)app.btl_ply_max] & (1<<26) ) == 0 )
					{
						// Columns 0–2 are scanned from each end for a living enemy in area 4+i or
						// 7+i, and the first hit gives an offset of i-1 (-1, 0 or 1). If no living
						// enemy is found, both offsets stay 0.
						for( i = 0; i < 3; i++ )
						{
							if( ( ( area_chr_chk( app, ( 4 + i ), 1 ) != 0 && app.btl_chr_hp[area_emy_idx_get( app, ( 4 + i ) )] > 0 ) ||
								( area_chr_chk( app, ( 7 + i ), 1 ) != 0 && app.btl_chr_hp[area_emy_idx_get( app, ( 7 + i ) )] > 0 ) )
								)
							{	// 左端を発見
								ln_ofs = i - 1;
								break;
							}
						}
						for( i = 2; i >= 0; i-- )
						{
							if( ( ( area_chr_chk( app, ( 4 + i ), 1 ) != 0 && app.btl_chr_hp[area_emy_idx_get( app, ( 4 + i ) )] > 0 ) ||
								( area_chr_chk( app, ( 7 + i ), 1 ) != 0 && app.btl_chr_hp[area_emy_idx_get( app, ( 7 + i ) )] > 0 ) )
								)
							{	// 右端を発見
								rn_ofs = i - 1;
								break;
							}
						}

						if( app.back_cnt == 0 )
						{
							ofs_x = 0.03f;
							ofs_y = 0.6f;
							ofs_z = 2.3f;
						}
					}
					else
					{	// 前列逃走無効のタイプ
						ofs_x = -0.4f;
						ofs_z = 1.0f;
					}
				}

				// The sum of both offsets shifts the camera. Enemies only in column 2 give 1+1=2,
				// so x +1.2, y -0.2, z -0.2. Enemies in columns 0 and 2 give -1+1=0 and no shift.
				if( ln_ofs + rn_ofs != 0 )
				{
					btl_chr_trans_req_set(
						app,
						KEY_DIR_10,
						new Vector3(
                            btl_cam_dat[type, 0] + ( 0.6f * ( ln_ofs + rn_ofs ) ) + ofs_x,
                            btl_cam_dat[type, 1] + ( -0.1f * ( ln_ofs + rn_ofs ) ) + ofs_y,
                            btl_cam_dat[type, 2] + ( -0.1f * ( ln_ofs + rn_ofs ) ) + ofs_z
						),
						btl_cam_dat[type, 6],
						time,
						wait
					);
				}
				else
				{
					btl_chr_trans_req_set(
						app,
						KEY_DIR_10,
						new Vector3(
							btl_cam_dat[type, 0] + ofs_x,
							btl_cam_dat[type, 1] + ofs_y,
							btl_cam_dat[type, 2] + ofs_z
						),
						btl_cam_dat[type, 6],
						time,
						wait
					);
				}
				btl_chr_rotate_req_set(
					app,
					KEY_DIR_10,
					new Vector3( btl_cam_dat[type, 3], btl_cam_dat[type, 4], btl_cam_dat[type, 5] ),
					time,
					wait
				);
			}
			app.btl_gcam_type = type;
		}
	}
}
