using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class gameSystem
{
	/*****************************************************/
	/* アイコン : 魔法少女・魔法・アイテム・属性・ランク・マーク */

	// アイコン画像は Resources の "menu/icon/<名前>" ( chr_0012, magic_0003, item_0001, attr_1,
	// rare_3, mark_Lock, present_3 ...)。テクスチャ番号 ICON_TEX_TOP～ に読んで覚えておく。
	private const int ICON_TEX_TOP = 900;
	private const int ICON_SIZE = 100;	// 100% のアイコンの大きさ
	private Dictionary<string, int> md_icon_tbl = new Dictionary<string, int>();
	private HashSet<string> md_icon_used = new HashSet<string>();
	private int md_icon_max = TEX_MAX - ICON_TEX_TOP;
	private bool md_icon_batch;

	/// <summary>Starts the icon cache with room for max icons.</summary>
	public void mdIconInit(int max, int size)
	{
		mdIconExit();
		md_icon_max = Math.Min(max, TEX_MAX - ICON_TEX_TOP);
	}

	public void mdIconExit()
	{
		foreach (int no in md_icon_tbl.Values) deleteTexture2(no);
		md_icon_tbl.Clear();
		md_icon_used.Clear();
	}

	/// <summary>Icons drawn from here to mdIconDrawEnd are kept; the others are let go at the end.</summary>
	public void mdIconDrawBegin()
	{
		md_icon_used.Clear();
		md_icon_batch = true;
	}

	public void mdIconDrawEnd()
	{
		md_icon_batch = false;
		var drop = new List<string>();
		foreach (string k in md_icon_tbl.Keys) if (!md_icon_used.Contains(k)) drop.Add(k);
		foreach (string k in drop)
		{
			deleteTexture2(md_icon_tbl[k]);
			md_icon_tbl.Remove(k);
		}
	}

	/// <summary>The texture number of icon name, loaded on first use; -1 when there is no such image or no room.</summary>
	private int md_icon(string name)
	{
		int no;
		if (md_icon_batch) md_icon_used.Add(name);
		if (md_icon_tbl.TryGetValue(name, out no)) return no;
		if (md_icon_tbl.Count >= md_icon_max) return -1;
		for (no = ICON_TEX_TOP; no < TEX_MAX && tex_tbl[no] != null; no++) { }
		if (no >= TEX_MAX || makeTexture_png(no, "menu/icon/" + name, 1) == -1) return -1;
		md_icon_tbl[name] = no;
		return no;
	}

	/// <summary>Icon name at (x, y), size percent of its image, tinted rgb at alpha percent; false when it has no image.</summary>
	private bool md_icon_draw(string name, int x, int y, int size, int rgb, int alpha)
	{
		int no = md_icon(name);
		if (no == -1) return false;
		Color c = md_col(rgb, alpha);
		drawImage(no, x, y, 0, 0, tex_getWidth(no), tex_getHeight(no), size * ICON_SIZE / 100f / Math.Max(1, tex_getWidth(no)),
			size * ICON_SIZE / 100f / Math.Max(1, tex_getHeight(no)), 0, 0, 0, c, c, c, c, 0, 0);
		return true;
	}

	private static string md_icon_name(SIconCtrl.EType type, int id)
	{
		switch (type)
		{
			case SIconCtrl.EType.Chr: return string.Format("chr_{0:D4}", id);
			case SIconCtrl.EType.Magic: return string.Format("magic_{0:D4}", id);
			default: return string.Format("item_{0:D4}", id);
		}
	}

	/// <summary>
	/// The icon of a magic girl, magic or item with its rank frame and, if it has one, its
	/// attribute mark in the top-left corner; itemScale percent of 100 px.
	/// </summary>
	public void mdIconFullDraw(SIconCtrl.EType type, int id, int x, int y, RareType rare, MagickAttr attr, int itemScale = 100, int color = -1, int alpha = 100)
	{
		md_icon_draw(md_icon_name(type, id), x, y, itemScale, color, alpha);
		md_icon_draw("frame_" + (int)rare, x, y, itemScale, color, alpha);
		if (attr != MagickAttr.Nothing) mdAttrIconDraw(attr, x, y, itemScale * 40 / 100, color, alpha);
	}

	public void mdIconFullDraw(SIconCtrl.EType type, int id, int x, int y, int rare, int attr, int itemScale = 100, int color = -1, int alpha = 100)
	{
		mdIconFullDraw(type, id, x, y, (RareType)rare, (MagickAttr)attr, itemScale, color, alpha);
	}

	/// <summary>The "?" icon of a kind not yet known.</summary>
	public void mdIconFullDrawDummy(SIconCtrl.EType type, int x, int y, int scale, int color = -1, int alpha = 100)
	{
		md_icon_draw(md_icon_name(type, 0), x, y, scale, color, alpha);
	}

	public void mdIconMarkDraw(EIconMark mark, int x, int y, int scale, int color = -1, int alpha = 100)
	{
		md_icon_draw("mark_" + mark, x, y, scale, color, alpha);
	}

	/// <summary>The girl of the user's list entry index (or girl id when isId) with her rank frame; blend tints it.</summary>
	public void mdIconMagicGirl(int x, int y, int index, int id, bool isId, int scale, int blend)
	{
		if (!isId) id = _workUser.MagicGirlId(index);
		if (!PARAM_MAGICGIRL.IsAccess(id)) return;
		mdIconFullDraw(SIconCtrl.EType.Chr, id, x, y, PARAM_MAGICGIRL[id].rare, PARAM_MAGICGIRL[id].attr, scale, blend, 100);
	}

	public void mdRareIconDraw(RareType rare, int x, int y, int scale = 100, int color = -1, int alpha = 100)
	{
		md_icon_draw("rare_" + (int)rare, x, y, scale, color, alpha);
	}

	public void mdAttrIconDraw(MagickAttr attr, int x, int y, int scale, int rgb, int alpha)
	{
		md_icon_draw("attr_" + (int)attr, x, y, scale, rgb, alpha);
	}

	public void mdAttrIcon32Draw(MagickAttr attr, int x, int y, int scale, int rgb, int alpha)
	{
		mdAttrIconDraw(attr, x, y, scale * 32 / 100, rgb, alpha);
	}

	public void mdAttrIcon40Draw(MagickAttr attr, int x, int y, int scale, int rgb, int alpha)
	{
		mdAttrIconDraw(attr, x, y, scale * 40 / 100, rgb, alpha);
	}

	public string mdAttrString(MagickAttr attr)
	{
		switch (attr)
		{
			case MagickAttr.Fire: return Msg.MSG.ATTRIBUTE_FIRE;
			case MagickAttr.Water: return Msg.MSG.ATTRIBUTE_WATER;
			case MagickAttr.Wind: return Msg.MSG.ATTRIBUTE_WIND;
			case MagickAttr.Light: return Msg.MSG.ATTRIBUTE_LIGHT;
			case MagickAttr.Dark: return Msg.MSG.ATTRIBUTE_DARK;
			default: return Msg.MSG.ATTRIBUTE_NOTING;
		}
	}

	/// <summary>The state icon of the sheet menu/joutai_icon for b's effect; false when it has none.</summary>
	public bool mdConditionIconDraw(CBtlMenuCtrl.BuffFlgOrType b, int x, int y, int rgb, int alpha)
	{
		int no = 1166 + (int)b.type;
		if (mdGetSpriteW(no) == 0 && mdGetSpriteH(no) == 0) return false;
		mdSpriteDrawColor(no, x, y, rgb, alpha, 100, 100, false);
		return true;
	}

	/// <summary>The icon of a present (girl, magic, item or a currency); false when the kind has no icon.</summary>
	public bool mdPresentIconDraw(PresentType type, int id, int x, int y, int scale)
	{
		switch (type)
		{
			case PresentType.MagicGirl: return md_icon_draw(md_icon_name(SIconCtrl.EType.Chr, id), x, y, scale, -1, 100);
			case PresentType.Magic: return md_icon_draw(md_icon_name(SIconCtrl.EType.Magic, id), x, y, scale, -1, 100);
			case PresentType.Item: return md_icon_draw(md_icon_name(SIconCtrl.EType.Item, id), x, y, scale, -1, 100);
			case PresentType.Nil:
			case PresentType.Unknown: return false;
			default: return md_icon_draw("present_" + (int)type, x, y, scale, -1, 100);
		}
	}

	/// <summary>"Lv" and the level along the bottom of an icon of scale percent.</summary>
	public void mdDrawMagicIconLevel(int x, int y, int level, int scale, int color)
	{
		int s = ICON_SIZE * scale / 100;
		int save = md_str_size;
		md_str_size = Math.Max(10, 20 * scale / 100);
		mdStringDrawColor(Msg.MSG.SYMBOL_LEVEL + level, x + s - 4, y + s - md_str_size - 2, 2, color);
		md_str_size = save;
	}

	/// <summary>The equip mark on the icon of the user's magic idx while a girl has it equipped.</summary>
	public void mdDrawMagicIconEquip(int x, int y, int idx, int scale, int color = -1)
	{
		if (_workUser.MagicIsEquip(idx)) md_icon_draw("mark_" + EIconMark.Equip, x, y, scale, color, 100);
	}

	/// <summary>The name centred under an icon of scale percent.</summary>
	public void mdDrawMagicIconName(int x, int y, string name, int scale, bool shadow, int color, int size)
	{
		int s = ICON_SIZE * scale / 100;
		int save = md_str_size;
		md_str_size = size;
		if (shadow) mdStringDrawColor(name, x + s / 2 + 1, y + s + 3 + size / 2, 1, unchecked((int)0xff000000));
		mdStringDrawColor(name, x + s / 2, y + s + 2 + size / 2, 1, color);
		md_str_size = save;
	}

	/*****************/
	/* ゲージ・メダル */

	/// <summary>
	/// A 200 x 8 experience bar: exp of next filled, and when add is given the part gained drawn
	/// lighter, growing over the first 30 frames (drawCnt).
	/// </summary>
	public void mdDrawExpGauge(int x, int y, int exp, int next, int add, int drawCnt, int color)
	{
		const int W = 200, H = 8;
		fillRectRGB(x, y, W, H, unchecked((int)0xff303030));
		if (next <= 0) return;
		int w0 = (int)((long)Math.Min(exp, next) * W / next);
		int w1 = (int)((long)Math.Min(exp + add * Math.Min(drawCnt, 30) / 30, next) * W / next);
		if (w1 > w0) fillRectRGB(x + w0, y, w1 - w0, H, unchecked((int)0xffffff80));
		fillRectRGB(x, y, w0, H, color);
	}

	/// <summary>Experience from before to after against the level-up amount need (magic compose).</summary>
	public void mdDrawExpGage(int x, int y, int before, int need, int after, int drawCnt, int color)
	{
		mdDrawExpGauge(x, y, before, need, after, drawCnt, color);
	}

	/// <summary>The medal icon at (x, y) and num right-aligned shift px to its right, in size and color.</summary>
	private void md_medal(int x, int y, int num, int size, int color, int iconW, int dy)
	{
		md_icon_draw("medal", x, y, iconW, -1, 100);
		int save = md_str_size;
		md_str_size = size;
		mdStringDrawColor(string.Format("{0:#,0}", num), x + iconW, y + iconW / 2 + dy, 0, color);
		md_str_size = save;
	}

	public void mdDrawNeedMedal(int x, int y, int medal, int drawCnt, int size, int color, int iconW, int dy, int shift)
	{
		md_icon_draw("medal", x, y, iconW, -1, 100);
		int save = md_str_size;
		md_str_size = size;
		mdStringDrawColor(string.Format("{0:#,0}", medal), x + shift, y + iconW / 2 + dy, 2, color);
		md_str_size = save;
	}

	public void mdDrawUserMedal(int x, int y)
	{
		md_medal(x, y, _workUser.Medal, 20, md_str_col, 40, -10);
	}

	public void mdDrawUserMedal2(int x, int y, int size, int color, int iconW, int dy, int shift)
	{
		mdDrawNeedMedal(x, y, _workUser.Medal, 0, size, color, iconW, dy, shift);
	}

	/// <summary>The "not enough medals" message, with the medal icon in its gap.</summary>
	public void mdDrawNotEnoughMedal(int x, int y, int size, int color)
	{
		int save = md_str_size;
		md_str_size = size;
		mdStringDrawColor(Msg.MSG.COMPOSE_NOT_ENOUGH_MEDAL, x, y, 0, color);
		md_icon_draw("medal", x + size * 2, y, size * 2, -1, 100);
		md_str_size = save;
	}

	/*****************/
	/* ログインボーナス */

	/// <summary>The day number (0 based) of a login bonus stamp.</summary>
	public void mdDrawLoginDay(int day, int x, int y)
	{
		mdStringDrawColor(day.ToString(), x, y, 0, md_str_col);
	}

	public void mdDrawLoginMonth(int month, int x, int y, bool big)
	{
		int save = md_str_size;
		md_str_size = big ? 32 : 20;
		mdStringDrawColor(month + "月", x, y, 0, md_str_col);
		md_str_size = save;
	}

	/*****************/
	/* 文字列の細工 */

	/// <summary>Splits str into lines at '\n' and wherever a line grows past len full-width characters.</summary>
	public string[] mdStrLineSplit(string str, int len)
	{
		var lines = new List<string>();
		if (string.IsNullOrEmpty(str)) return lines.ToArray();
		foreach (string l in str.Replace("\r", "").Split('\n'))
		{
			var sb = new StringBuilder();
			int w = 0;
			foreach (char c in l)
			{
				int cw = (c < 0x100 || (c >= 0xff61 && c <= 0xff9f)) ? 1 : 2;
				if (w + cw > len * 2)
				{
					lines.Add(sb.ToString());
					sb.Length = 0;
					w = 0;
				}
				sb.Append(c);
				w += cw;
			}
			lines.Add(sb.ToString());
		}
		return lines.ToArray();
	}
}
