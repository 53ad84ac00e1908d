using System;
using UnityEngine;

public partial class gameSystem
{
	/***********************************************/
	/* メニュー描画 : パターン番号で描くスプライト・文字・数字 */

	// パターン表 : 1 パターン 4 つ ( テクスチャ内の x, y, 幅, 高さ )。中身は mdSpriteEntry で
	// Resources の "<画像名>_ptn" ( カンマ区切りの数 ) から読む。大きさは次の画像の先頭番号まで。
	public short[] _sys00_ptn = new short[(300 - 40) * 4];
	public short[] _sys01_ptn = new short[(399 - 300) * 4];
	public short[] _sys02_ptn = new short[(612 - 399) * 4];
	public short[] _sys04_ptn = new short[(642 - 612) * 4];
	public short[] _sys05_ptn = new short[12 * 4];
	public short[] _sys06_ptn = new short[(694 - 642) * 4];
	public short[] _sys07_ptn = new short[(739 - 694) * 4];
	public short[] _sys08_ptn = new short[(817 - 739) * 4];
	public short[] _sys11_ptn = new short[(928 - 817) * 4];
	public short[] _sys16_ptn = new short[(1000 - 928) * 4];
	public short[] _sprite1_ptn = new short[(1075 - 1000) * 4];
	public short[] _sprite2_ptn = new short[(1095 - 1075) * 4];
	public short[] _sprite3_ptn = new short[(1124 - 1095) * 4];
	public short[] _chat_icon_ptn = new short[(1148 - 1124) * 4];
	public short[] _loading_ptn = new short[(1166 - 1148) * 4];
	public short[] _joutai_icon_ptn = new short[(1243 - 1166) * 4];

	public const int C4 = 4, C6 = 18, C8 = 8, C10 = 10, C11 = 11, C12 = 12, C16 = 16, C20 = 20, C28 = 28;
	public static readonly int COLOR_WHITE = -1;
	public static readonly int COLOR_TEXT_FG = -13172736;
	public static readonly int COLOR_MENU_LINE = -13172736;

	private const int MD_SPR_MAX = 256;

	/// <summary>One registered sprite sheet: its texture slot, pattern table and first pattern number.</summary>
	public class MdSpriteDef
	{
		public int tex = -1;
		public short[] ptn;
		public int top;
	}
	public static MdSpriteDef[] _mdSpriteDef;
	private int md_str_size = 20;
	private int md_str_col = -1;
	private int md_num_size = 20;
	private int[] md_mono_tex = { -1, -1, -1, -1 };

	private MdSpriteDef md_spr_def(int idx)
	{
		if (_mdSpriteDef == null) _mdSpriteDef = new MdSpriteDef[MD_SPR_MAX];
		if (idx < 0 || idx >= MD_SPR_MAX) return null;
		if (_mdSpriteDef[idx] == null) _mdSpriteDef[idx] = new MdSpriteDef();
		return _mdSpriteDef[idx];
	}

	/// <summary>
	/// Registers the sheet fname in slot idx: its patterns are numbered from top in the order of
	/// ptn. A "fname_ptn" text in Resources fills ptn.
	/// </summary>
	public void mdSpriteEntry(int idx, string fname, short[] ptn, int top)
	{
		MdSpriteDef d = md_spr_def(idx);
		if (d == null) return;
		mdSpriteFree(idx);
		TextAsset t = Resources.Load(fname + "_ptn", typeof(TextAsset)) as TextAsset;
		if (t != null)
		{
			string[] v = t.text.Split(new char[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < v.Length && i < ptn.Length; i++) ptn[i] = short.Parse(v[i]);
		}
		d.tex = makeTexture_png(MD_TEX_TOP + idx, fname, 1);
		d.ptn = ptn;
		d.top = top;
	}

	/// <summary>Registers the whole w x h image fname as the single pattern top.</summary>
	public void mdSpriteEntry(int idx, string fname, short w, short h, int top)
	{
		mdSpriteEntry(idx, fname, new short[] { 0, 0, w, h }, top);
	}

	/// <summary>As mdSpriteEntry, with the image taken from the asset bundle file bundle_name.</summary>
	public void mdSpriteEntry_assets(int idx, string bundle_name, string fname, short[] ptn, int top)
	{
		MdSpriteDef d = md_spr_def(idx);
		if (d == null) return;
		mdSpriteFree(idx);
		Texture2D tex = null;
		try
		{
			AssetBundle ab = AssetBundle.CreateFromFile(bundle_name);
			tex = ab.Load(fname) as Texture2D;
			ab.Unload(false);
		}
		catch (Exception)
		{
		}
		d.tex = tex_set(MD_TEX_TOP + idx, tex);
		d.ptn = ptn;
		d.top = top;
	}

	public void mdSpriteFree(int idx)
	{
		MdSpriteDef d = md_spr_def(idx);
		if (d == null || d.tex == -1) return;
		deleteTexture2(d.tex);
		d.tex = -1;
		d.ptn = null;
	}

	/// <summary>The sheet holding pattern no and the index of its 4 numbers in that sheet's table.</summary>
	private MdSpriteDef md_spr_find(int no, out int ofs)
	{
		ofs = 0;
		if (_mdSpriteDef == null) return null;
		foreach (MdSpriteDef d in _mdSpriteDef)
		{
			if (d == null || d.tex == -1 || d.ptn == null) continue;
			int i = no - d.top;
			if (i >= 0 && i * 4 + 3 < d.ptn.Length)
			{
				ofs = i * 4;
				return d;
			}
		}
		return null;
	}

	/// <summary>
	/// The cut of pattern no in its sheet's texture; a pattern with no numbers in its table (0, 0,
	/// 0, 0) is the whole sheet. False when no registered sheet holds no.
	/// </summary>
	private bool md_ptn(int no, out MdSpriteDef d, out int cx, out int cy, out int w, out int h)
	{
		int o;
		d = md_spr_find(no, out o);
		cx = cy = w = h = 0;
		if (d == null) return false;
		cx = d.ptn[o]; cy = d.ptn[o + 1]; w = d.ptn[o + 2]; h = d.ptn[o + 3];
		if (cx == 0 && cy == 0 && w == 0 && h == 0)
		{
			w = tex_getWidth(d.tex);
			h = tex_getHeight(d.tex);
		}
		return true;
	}

	public int mdGetSpriteW(int no)
	{
		MdSpriteDef d; int cx, cy, w, h;
		md_ptn(no, out d, out cx, out cy, out w, out h);
		return w;
	}

	public int mdGetSpriteH(int no)
	{
		MdSpriteDef d; int cx, cy, w, h;
		md_ptn(no, out d, out cx, out cy, out w, out h);
		return h;
	}

	public int get_ptn_width(GameLib app, int no) { return mdGetSpriteW(no); }
	public int get_ptn_height(GameLib app, int no) { return mdGetSpriteH(no); }

	private static Color md_col(int rgb, int alpha)
	{
		return new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, alpha / 100f);
	}

	/// <summary>
	/// Draws the part (rx, ry, rw, rh) in pixels of pattern no with its top-left at (x, y), scaled
	/// by sx, sy percent and turned deg degrees about its middle.
	/// </summary>
	private void md_spr_draw(int no, int x, int y, float rx, float ry, float rw, float rh, int sx, int sy, float deg, Color col, bool flip)
	{
		MdSpriteDef d; int cx, cy, w, h;
		if (!md_ptn(no, out d, out cx, out cy, out w, out h)) return;
		drawImage(d.tex, x + rx * sx / 100f, y + ry * sy / 100f, cx + rx, cy + ry, rw, rh, sx / 100f, sy / 100f,
			deg, w / 2f - rx, h / 2f - ry, col, col, col, col, 0, flip ? 1 : 0);
	}

	public void mdSpriteDraw(int no, int x, int y, int sx = 100, int sy = 100, int z = 0)
	{
		mdSpriteDrawColor(no, x, y, -1, 100, sx, sy, false);
	}

	/// <summary>Pattern no tinted with rgb (0xRRGGBB) at alpha percent, mirrored when flip.</summary>
	public void mdSpriteDrawColor(int no, int x, int y, int rgb, int alpha, int sx, int sy, bool flip = false)
	{
		mdSpriteDrawRange(no, x, y, 100, 100, rgb, alpha, flip, sx, sy);
	}

	/// <summary>As mdSpriteDrawColor, grown by anim percent about the pattern's middle.</summary>
	public void mdSpriteDrawColorAnime(int no, int x, int y, int rgb, int alpha, int sx, int sy, bool flip, int anim)
	{
		int w = mdGetSpriteW(no) * sx / 100, h = mdGetSpriteH(no) * sy / 100;
		mdSpriteDrawColor(no, x - (w * anim / 100 - w) / 2, y - (h * anim / 100 - h) / 2, rgb, alpha, sx * anim / 100, sy * anim / 100, flip);
	}

	/// <summary>The left rw percent and top rh percent of pattern no (a gauge).</summary>
	public void mdSpriteDrawRange(int no, int x, int y, int rw, int rh, int rgb, int alpha, bool flip, int sx = 100, int sy = 100)
	{
		int w = mdGetSpriteW(no), h = mdGetSpriteH(no);
		md_spr_draw(no, x, y, 0, 0, w * rw / 100, h * rh / 100, sx, sy, 0, md_col(rgb, alpha), flip);
	}

	/// <summary>The right rw percent of pattern no, kept where it lies in the whole pattern.</summary>
	public void mdSpriteDrawRangeR(int no, int x, int y, int rw, int rh, int rgb, int alpha, bool flip)
	{
		int w = mdGetSpriteW(no), h = mdGetSpriteH(no);
		int cw = w * rw / 100;
		md_spr_draw(no, x, y, w - cw, 0, cw, h * rh / 100, 100, 100, 0, md_col(rgb, alpha), flip);
	}

	/// <summary>The top-left w x h pixels of pattern no, tinted with argb's colour.</summary>
	public void mdSpriteDrawRangeG(int no, int x, int y, int w, int h, int argb, int alpha, bool flip)
	{
		md_spr_draw(no, x, y, 0, 0, Math.Min(w, mdGetSpriteW(no)), Math.Min(h, mdGetSpriteH(no)), 100, 100, 0, md_col(argb, alpha), flip);
	}

	/// <summary>Pattern no turned deg degrees about its middle.</summary>
	public void mdSpriteDrawRot(int no, int x, int y, int deg, int sx, int sy, int alpha, bool flip)
	{
		md_spr_draw(no, x, y, 0, 0, mdGetSpriteW(no), mdGetSpriteH(no), sx, sy, deg, md_col(0xffffff, alpha), flip);
	}

	/// <summary>Draws the menu background (both halves or the scroll).</summary>
	private void mdSpriteBGDraw()
	{
		if (_backGround != null) _backGround.Draw();
	}

	/// <summary>Loads the whole image fname into mono slot idx (background halves).</summary>
	public void mdSpriteMonoMake(int idx, string fname)
	{
		mdSpriteMonoFree(idx);
		md_mono_tex[idx] = makeTexture_png(MD_TEX_TOP + MD_SPR_MAX + idx, fname, 1);
	}

	public void mdSpriteMonoFree(int idx)
	{
		if (md_mono_tex[idx] == -1) return;
		deleteTexture2(md_mono_tex[idx]);
		md_mono_tex[idx] = -1;
	}

	public void mdSpriteMonoDraw(int idx, int x, int y, int sx, int sy)
	{
		int no = md_mono_tex[idx];
		if (no == -1) return;
		Color c = Color.white;
		drawImage(no, x, y, 0, 0, tex_getWidth(no), tex_getHeight(no), sx / 100f, sy / 100f, 0, 0, 0, c, c, c, c, 0, 0);
	}

	/*******/
	/* 文字 */

	public void mdStringSize(float size)
	{
		md_str_size = (int)size;
	}

	/// <summary>Text colour as 0xAARRGGBB.</summary>
	public void mdStringColor(int argb)
	{
		md_str_col = argb;
	}

	/// <summary>str at (x, y): align 0 starts at x, 1 centres on (x, y), 2 ends at x.</summary>
	public void mdStringDraw(string str, int x, int y, int align = 0)
	{
		mdStringDrawColor(str, x, y, align, md_str_col);
	}

	public void mdStringDrawColor(string str, int x, int y, int align, int argb)
	{
		if (string.IsNullOrEmpty(str)) return;
		int save = font_size;
		font_size = md_str_size;
		int w = str_getWidth(str);
		if (align == 1) { x -= w / 2; y -= md_str_size / 2; }
		else if (align == 2) x -= w;
		tex_font_req(str, x, y, new Color(((argb >> 16) & 0xff) / 255f, ((argb >> 8) & 0xff) / 255f, (argb & 0xff) / 255f, ((argb >> 24) & 0xff) / 255f));
		font_size = save;
	}

	/*******/
	/* 数字 */

	public void mdNumSize(int size)
	{
		md_num_size = size;
	}

	/// <summary>num in a field keta digits wide from x: align 0 at its left, 1 at its right.</summary>
	public void mdNumDraw(int num, int x, int y, int keta, int align, int argb = -1)
	{
		string s = num.ToString();
		int save = md_str_size;
		md_str_size = md_num_size;
		if (align == 1) x += keta * md_num_size / 2;
		mdStringDrawColor(s, x, y, align == 1 ? 2 : 0, argb);
		md_str_size = save;
	}

	public void mdRightNumDraw(int num, int x, int y, int size)
	{
		int save = md_str_size;
		md_str_size = size;
		mdStringDrawColor(num.ToString(), x, y, 2, md_str_col);
		md_str_size = save;
	}

	public void mdRightNumDraw(int num, int x, int y)
	{
		mdRightNumDraw(num, x, y, md_num_size);
	}

	/// <summary>
	/// num in digit patterns top+0 .. top+9, scaled by scale, gap pixels apart; anchor 0 puts its
	/// left end at x, 0.5 its middle, 1 its right end.
	/// </summary>
	public void mdNumDrawPtn(int num, int x, int y, int gap, int top, float scale, float anchor)
	{
		string s = num.ToString();
		int w = 0;
		foreach (char c in s) if (c >= '0' && c <= '9') w += (int)(mdGetSpriteW(top + (c - '0')) * scale) + gap;
		x -= (int)((w - gap) * anchor);
		foreach (char c in s)
		{
			if (c < '0' || c > '9') continue;
			int no = top + (c - '0');
			mdSpriteDraw(no, x, y, (int)(scale * 100), (int)(scale * 100));
			x += (int)(mdGetSpriteW(no) * scale) + gap;
		}
	}

	/*************/
	/* 画面・クリップ */

	/// <summary>Darkens the whole screen with black at alpha (0-255).</summary>
	public void mdFadeDraw(int alpha = 127)
	{
		fillRectRGB(0, 0, 1136, 640, (alpha & 0xff) << 24, 0, 1);
	}

	/// <summary>Goes on to a new 2D layer, so what follows is drawn over the models and Live2D drawn so far.</summary>
	public void mdCameraChange(bool aIsEnd)
	{
		req_flush(2);
		g2d_req_init(layer_zoom[cam_layer]);
		set_draw_ofs(screen_ofx, screen_ofy);
	}

	/// <summary>Limits drawing to the w x h box at (x, y) until mdClipEnd.</summary>
	public void mdClipBegin(int x, int y, int w, int h)
	{
		setClipPush();
		int x1 = Math.Min(x + w, clip_x + clip_w), y1 = Math.Min(y + h, clip_y + clip_h);
		x = Math.Max(x, clip_x);
		y = Math.Max(y, clip_y);
		setClip2(x, y, Math.Max(0, x1 - x), Math.Max(0, y1 - y));
	}

	/// <summary>Clips to the w x h area at (x, y), as _drawWindowWall passes it; false, with nothing to end, when it is empty.</summary>
	public bool mdClipOverBegin(int x, int y, int w, int h)
	{
		mdClipBegin(x, y, w, h);
		if (clip_w > 0 && clip_h > 0) return true;
		mdClipEnd();
		return false;
	}

	public void mdClipEnd()
	{
		if (save_clip_idx > 0) setClipPop();
	}

	/*******************/
	/* 塗り ( ARGB 指定 ) */

	public void fillRectRGB(int x, int y, int w, int h, int argb)
	{
		fillRectRGB(x, y, w, h, argb, 0, 1);
	}

	/// <summary>A gradation from argb0 to argb1 (top to bottom), their alphas taken from the top bytes.</summary>
	public void fillRectGradationRGB(int x, int y, int w, int h, int argb0, int argb1)
	{
		fillRectGradationRGB(x, y, w, h, argb0 & 0xffffff, argb1 & 0xffffff, ((argb0 >> 24) & 0xff) * 100 / 255, ((argb1 >> 24) & 0xff) * 100 / 255, 0);
	}
}
