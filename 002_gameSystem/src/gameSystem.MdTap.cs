using System;
using UnityEngine;

public partial class gameSystem
{
	/**********************************************/
	/* タップ領域 ( sys_key_req の領域番号 ) とタップボタン */

	private int md_frame;
	private int[] md_area_frame = new int[KEY_ALL_WORK_IDX];
	private const int TAP_ZOOM_TIME = 6;	// 押した時に大きく見せるフレーム数

	/// <summary>
	/// Makes the w x h box at (x, y) (game coordinates) input area idx for this frame and the
	/// next; all four -1 releases it.
	/// </summary>
	public void mdInputAreaReq(int idx, int x, int y, int w, int h)
	{
		if (idx < 0 || idx >= KEY_ALL_WORK_IDX) return;
		sys_key_req(idx, x, y, w, h, 0, 0);
		md_area_frame[idx] = (x == -1 && y == -1 && w == -1 && h == -1) ? -2 : md_frame;
	}

	private long md_area_bit(int idx)
	{
		if (idx < 0 || idx >= KEY_ALL_WORK_IDX || idx >= key_idx_flg_tbl.Length) return 0;
		return md_frame - md_area_frame[idx] <= 1 ? key_idx_flg_tbl[idx] : 0;
	}

	/// <summary>True on the frame a touch that began in area idx is let go inside it (a tap).</summary>
	public bool mdInputAreaIsTrg(int idx)
	{
		return (gameLibWork.joyTrg & md_area_bit(idx)) != 0;
	}

	/// <summary>True on the frame area idx is first touched.</summary>
	public bool mdInputAreaIsTrgOn(int idx)
	{
		return (gameLibWork.joyNowTrg & md_area_bit(idx)) != 0;
	}

	/// <summary>True while area idx is held.</summary>
	public bool mdInputAreaIsBtn(int idx)
	{
		return (gameLibWork.joy & md_area_bit(idx)) != 0;
	}

	/// <summary>Where the first touch is, in game coordinates.</summary>
	public void mdInputAreaGetPos(out int x, out int y)
	{
		x = key_newx[0] - (int)draw_ofx;
		y = key_newy[0] - (int)draw_ofy;
	}

	/// <summary>A hidden button is neither drawn nor tappable.</summary>
	public void mdSetTapHide(ref MdTapTbl tap, bool hide)
	{
		tap.isActive = !hide;
	}

	/// <summary>
	/// The result of the first shown button of tbl tapped this frame (its sound is played and it
	/// swells for a moment), or -1.
	/// </summary>
	public int mdTapCtrl(ref MdTapTbl[] tbl)
	{
		for (int i = 0; i < tbl.Length; i++)
		{
			if (!tbl[i].isActive || !mdInputAreaIsTrg(tbl[i].trg_idx)) continue;
			tbl[i].tap_zoom_timer = TAP_ZOOM_TIME;
			tbl[i].tap_result = tbl[i].result;
			if (tbl[i].se_num >= 0) snd_req_sub(gameLibWork, tbl[i].se_num, Velroren.AudioTable.CH_SE);
			return tbl[i].result;
		}
		return -1;
	}

	/// <summary>
	/// Draws the shown buttons of tbl and, when isTap, makes them this frame's input areas;
	/// otherwise they are drawn dark and cannot be tapped. color and fontColor other than -1
	/// replace the buttons' own; sx, sy scale them (percent). Menu buttons slide in from the
	/// right after their wait.
	/// </summary>
	public void mdTapDraw(ref MdTapTbl[] tbl, bool isTap = true, int color = -1, int fontColor = -1, int sx = 100, int sy = 100)
	{
		for (int i = 0; i < tbl.Length; i++)
		{
			if (!tbl[i].isActive) continue;
			int x = tbl[i].x, y = tbl[i].y;
			if (tbl[i].type == ETapDraw.Menu)
			{
				md_tap_slide(ref tbl[i]);
				x = (int)tbl[i].vTmpPos.x;
			}
			int w = tbl[i].w, h = tbl[i].h;
			if (tbl[i].ptn_num >= 0 && w == 0 && h == 0)
			{
				w = mdGetSpriteW(tbl[i].ptn_num);
				h = mdGetSpriteH(tbl[i].ptn_num);
			}
			w = w * sx / 100;
			h = h * sy / 100;
			int zoom = 100;
			if (tbl[i].tap_zoom_timer > 0 && tbl[i].type != ETapDraw.NoAnim)
			{
				zoom = 110;
				tbl[i].tap_zoom_timer--;
			}
			int bc = color != -1 ? color : tbl[i].color;
			int fc = fontColor != -1 ? fontColor : tbl[i].fontColor;
			if (!isTap) bc = unchecked((int)0xff808080);
			int dx = x - (w * zoom / 100 - w) / 2, dy = y - (h * zoom / 100 - h) / 2;

			if (tbl[i].ptn_num >= 0)
			{
				mdSpriteDrawColor(tbl[i].ptn_num, dx, dy, bc, 100, sx * zoom / 100, sy * zoom / 100, false);
			}
			else if (tbl[i].type == ETapDraw.RCol)
			{
				fillCirclePoly(w / 2, h / 2, x + w / 2, y + h / 2, 0, bc, 0, 360, 0);
			}
			else
			{
				fillRectRGB(dx, dy, w * zoom / 100, h * zoom / 100, unchecked((int)0xc0000000) | (bc & 0xffffff));
				__setColor(gameLibWork, unchecked((int)0xff606060));
				drawRect((float)dx, (float)dy, (float)(w * zoom / 100), (float)(h * zoom / 100), req_col2);
			}
			md_tap_label(ref tbl[i], x + w / 2, y + h / 2, fc);

			if (tbl[i].trg_idx >= 0 && isTap)
			{
				mdInputAreaReq(tbl[i].trg_idx, x, y, w, h);
			}
		}
	}

	/// <summary>Label lines name[0] (fontSize) and name[1] (fontSize2) centred on (cx, cy).</summary>
	private void md_tap_label(ref MdTapTbl t, int cx, int cy, int fc)
	{
		if (t.name == null) return;
		string n0 = t.name[0], n1 = t.name.Length > 1 ? t.name[1] : null;
		int save = md_str_size;
		if (n0 != null && n1 != null)
		{
			md_str_size = t.fontSize;
			mdStringDrawColor(n0, cx, cy - t.fontSize / 2, 1, fc);
			md_str_size = t.fontSize2;
			mdStringDrawColor(n1, cx, cy + t.fontSize2 / 2, 1, fc);
		}
		else if (n0 != null)
		{
			md_str_size = t.fontSize;
			mdStringDrawColor(n0, cx, cy, 1, fc);
		}
		md_str_size = save;
	}

	/// <summary>One frame of a menu button sliding from vTmpPos.x to x: a quarter of the way at a time.</summary>
	private void md_tap_slide(ref MdTapTbl t)
	{
		if (t.isMoveEnd) return;
		if (t.iWaitFrame > 0)
		{
			t.iWaitFrame--;
			return;
		}
		float d = (t.vTmpPos.x - t.x) / 4;
		if (Math.Abs(d) < 1)
		{
			t.vTmpPos = new Vector2(t.x, t.y);
			t.isMoveEnd = true;
		}
		else
		{
			t.vTmpPos = new Vector2(t.vTmpPos.x - d, t.y);
		}
		t.vFntPos = t.vTmpPos;
	}
}
