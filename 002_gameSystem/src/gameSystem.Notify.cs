using System;
using UnityEngine;

public partial class gameSystem
{
	/*****************************************/
	/* お知らせバナー ( notify_ctrl ) ・バッジ */

	private int notify_mess_max = 8;
	private string[] notify_tit = new string[8];
	private string[] notify_mes = new string[8];
	private int notify_draw_idx;
	private int notify_req_idx;
	private int notify_req_cnt;
	private int notify_pha;
	private string notify_draw_tit;
	private string notify_draw_mes;
	private int notify_x, notify_y, notify_w, notify_h, notify_th, notify_mh, notify_dy, notify_spd, notify_wait;
	private int n_icon_x, n_icon_w;

	/// <summary>
	/// A red round badge with count in white, its top-left at (x, y), on an icon; nothing for a
	/// count of 0 or less. Counts over 99 show as 99+.
	/// </summary>
	public void mdShowBadge(int x, int y, int count)
	{
		if (count <= 0) return;
		string s = count > 99 ? "99+" : count.ToString();
		int save = font_size;
		font_size = 20;
		int w = Math.Max(32, str_getWidth(s) + 16);
		Color red = new Color(0.88f, 0, 0, 1);
		fillCirclePoly(16, 16, x + 16, y + 16, 0, 0xe00000, 90, 270, 0);
		fillCirclePoly(16, 16, x + w - 16, y + 16, 0, 0xe00000, -90, 90, 0);
		fillRect(x + 16, y, w - 32, 32, 0, red, red, red, red);
		tex_font_req(s, x + (w - str_getWidth(s)) / 2, y + 6, Color.white);
		font_size = save;
	}
}
