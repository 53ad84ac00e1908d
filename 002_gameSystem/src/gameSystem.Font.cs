using System;
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
	/*************/
	/* フォント・文字 */

	public static bool japan;
	public static int first_font_init;
	public static string[] font_name_tbl;
	public static int old_font_width;
	public static int old_font_height;

	public int font_size = 20;
	public int font_kind;
	public bool bold_flg;
	public int bold_type;
	public int bold_col;
	public int font_render_flg;
	public Font[] tex_font_res;
	public Dictionary<int, FontStrReqPos> font_str_req_dict = new Dictionary<int, FontStrReqPos>();
	public Dictionary<int, char> uni = new Dictionary<int, char>();
	public string nums = "         ";
	// 全角英字 Ａ～Ｚ ( str_hankaku_conv で A～Z にする )
	public char[] zen_char_tbl = "ＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺ".ToCharArray();

	/// <summary>One glyph queued for the font atlas pass (dynamic_font_pos_recalc).</summary>
	public class FontStrReqPos
	{
		public float x, y, r, b;
		public float cx, cy, cw, ch;
		public float sx, sy;
		public Color col;
		public int flg;
		public string str;
		public int font_idx;
	}

	/// <summary>Loads the fonts named in font_name_tbl; text is drawn with the first.</summary>
	public void tex_font_init()
	{
		tex_font_res = new Font[font_name_tbl.Length];
		for (int i = 0; i < font_name_tbl.Length; i++)
		{
			tex_font_res[i] = Resources.Load(font_name_tbl[i], typeof(Font)) as Font;
		}
		first_font_init = 1;
	}

	/// <summary>
	/// Queues str with its top-left at (x, y) in the current font size and colour col, as one text
	/// request. A string wholly outside the clip rectangle is dropped.
	/// </summary>
	private void tex_font_req(string str, int x, int y, Color col)
	{
		if (string.IsNullOrEmpty(str) || req_cnt >= REQ_MAX) return;
		int w = str_getWidth(str);
		int h = font_size * (str.Split('\n').Length);
		if (clip_enable_flg && (x + w < clip_x || y + h < clip_y || x > clip_x + clip_w || y > clip_y + clip_h)) return;
		set_vert(req_vert[req_cnt], x, y, x + w, y, x + w, y + h, x, y + h);
		for (int i = 0; i < 4; i++) req_col[req_cnt][i] = col;
		req_str[req_cnt] = str;
		req_fsize[req_cnt] = font_size;
		req_tno[req_cnt] = -1;
		req_vcnt[req_cnt] = 4;
		req_flg[req_cnt] = 1;
		req_cnt++;
	}

	/// <summary>
	/// Width in pixels of str in the current font size: full-width characters take the font size,
	/// half-width ones (ASCII, half-width kana) half of it; the widest line counts.
	/// </summary>
	private int str_getWidth(string str)
	{
		if (str == null) return 0;
		int w = 0, max = 0;
		foreach (char c in str)
		{
			if (c == '\n') { w = 0; continue; }
			w += (c < 0x100 || (c >= 0xff61 && c <= 0xff9f)) ? font_size / 2 : font_size;
			if (w > max) max = w;
		}
		return max;
	}

	/// <summary>
	/// Draws str at (x, y) in game coordinates (see _drawString); flg bit 0 centres it on x and
	/// bit 1 puts its right end at x.
	/// </summary>
	private void drawString_sub(GameLib app, string str, int x, int y, int flg)
	{
		if ((flg & 1) != 0) x -= str_getWidth(str) / 2;
		else if ((flg & 2) != 0) x -= str_getWidth(str);
		_drawString(str, x, y);
	}
}
