using System;
using UnityEngine;

public partial class gameSystem
{
	/*************************************************/
	/* ボタン・パーティ窓・魔法少女詳細・ミラー ( メニュー部品 ) */

	private const int CMN_BTN_H = 72;	// 共通ボタンの高さ

	/// <summary>
	/// Sprite button ptn at (x, y) scaled sx, sy percent and tinted btnColor, with name (lines
	/// split at '\n') centred on it in fontSize and fontColor.
	/// </summary>
	public void mdButtonSystem(int ptn, int x, int y, string name, int fontSize, int btnColor, int alpha, int sx, int sy, int fontColor)
	{
		mdSpriteDrawColor(ptn, x, y, btnColor, alpha, sx, sy, false);
		md_btn_label(name, x + mdGetSpriteW(ptn) * sx / 200, y + mdGetSpriteH(ptn) * sy / 200, fontSize, fontColor);
	}

	/// <summary>As mdButtonSystem, grown by zoom percent about the button's middle (the press pulse).</summary>
	public void mdButtonSystemZAutoPos(int ptn, int x, int y, string name, int zoom, int fontSize, int btnColor, int alpha, int sx, int sy, int fontColor, int z)
	{
		int w = mdGetSpriteW(ptn) * sx / 100, h = mdGetSpriteH(ptn) * sy / 100;
		sx = sx * (100 + zoom) / 100;
		sy = sy * (100 + zoom) / 100;
		mdButtonSystem(ptn, x - (w * (100 + zoom) / 100 - w) / 2, y - (h * (100 + zoom) / 100 - h) / 2, name, fontSize, btnColor, alpha, sx, sy, fontColor);
	}

	/// <summary>The plain w-wide button of kind (normal white, red, blue) with name centred on it.</summary>
	public void mdButtonCommon(int x, int y, int w, string name, int fontSize, int fontColor, EZ_CMN_BTN kind, int btnColor = -1)
	{
		int col = kind == EZ_CMN_BTN.RED ? unchecked((int)0xffc03030) : kind == EZ_CMN_BTN.BLUE ? unchecked((int)0xff3050c0) : unchecked((int)0xfff0f0f0);
		if (btnColor != -1) col = btnColor;
		fillRectRGB(x, y, w, CMN_BTN_H, col);
		__setColor(gameLibWork, unchecked((int)0xff606060));
		drawRect((float)x, (float)y, (float)w, (float)CMN_BTN_H, req_col2);
		md_btn_label(name, x + w / 2, y + CMN_BTN_H / 2, fontSize, fontColor);
	}

	private void md_btn_label(string name, int cx, int cy, int fontSize, int fontColor)
	{
		if (string.IsNullOrEmpty(name)) return;
		string[] l = name.Split('\n');
		int save = md_str_size;
		md_str_size = fontSize;
		for (int i = 0; i < l.Length; i++) mdStringDrawColor(l[i], cx, cy + (i * 2 - (l.Length - 1)) * fontSize / 2, 1, fontColor);
		md_str_size = save;
	}

	/// <summary>"MP cost" text of magic p at level, or null when it costs no MP.</summary>
	public string mdMagicCostString(ParamAction p, int level)
	{
		return p.mp > 0 ? p.mp.ToString() : null;
	}

	/*************/
	/* パーティ */

	public void mdDrawPartyHeader(int x, int y, int partyNo)
	{
		int save = md_str_size;
		md_str_size = 28;
		mdStringDrawColor(string.Format(Msg.MSG.GIRL_PARTY_HEADER, partyNo + 1, CGameSetting.PartyMax), x + CLayoutSetting.Party.WinW / 2, y + 24, 1, COLOR_TEXT_FG);
		md_str_size = save;
	}

	/// <summary>
	/// One party: its number, the members' icons with their levels and the support slot last,
	/// tinted helperColor, marked as a friend or still to be chosen.
	/// </summary>
	public void mdDrawPartyWindow(int x, int y, int idx, int[] girls, int[] levels, int helperColor, bool helperFriend, bool helperRequest)
	{
		int save = md_str_size;
		md_str_size = 20;
		mdStringDrawColor(string.Format(Msg.MSG.GIRL_PARTY_HEADER, idx + 1, CGameSetting.PartyMax), x + 16, y + 8, 0, COLOR_TEXT_FG);
		mdStringDrawColor(Msg.MSG.PARTY_HEAD_MEMBER, x + 16, y + 36, 0, COLOR_TEXT_FG);
		for (int i = 0; i < girls.Length; i++)
		{
			int ix = x + 16 + i * 96, iy = y + 60;
			bool helper = i == girls.Length - 1;
			if (helper) mdStringDrawColor(Msg.MSG.PARTY_HEAD_GUEST, ix, y + 36, 0, COLOR_TEXT_FG);
			if (girls[i] > 0 && PARAM_MAGICGIRL.IsAccess(girls[i]))
			{
				mdIconFullDraw(SIconCtrl.EType.Chr, girls[i], ix, iy, PARAM_MAGICGIRL[girls[i]].rare, PARAM_MAGICGIRL[girls[i]].attr, 86, helper ? helperColor : -1);
				mdDrawMagicIconLevel(ix, iy, levels[i], 86, -1);
			}
			else if (helper && helperRequest)
			{
				mdIconFullDrawDummy(SIconCtrl.EType.Chr, ix, iy, 86, helperColor);
			}
			if (helper && helperFriend) mdStringDrawColor(Msg.MSG.HELPER_INFO_FRIEND, ix, iy + 90, 0, COLOR_TEXT_FG);
		}
		md_str_size = save;
	}

	/// <summary>
	/// The left side of a girl's detail: name, rank, attribute and, with showLevel, the level of
	/// the user's girl girlIndex.
	/// </summary>
	public void mdDrawGirlDetailLeft(int girlId, int girlIndex, int x, int y, bool showLevel)
	{
		if (!PARAM_MAGICGIRL.IsAccess(girlId)) return;
		int save = md_str_size;
		md_str_size = 28;
		mdStringDrawColor(PARAM_MAGICGIRL[girlId].name, x + 40, y + 96, 0, -1);
		mdRareIconDraw(PARAM_MAGICGIRL[girlId].rare, x + 40, y + 136);
		mdAttrIcon40Draw(PARAM_MAGICGIRL[girlId].attr, x + 40, y + 176, 100, -1, 100);
		md_str_size = 20;
		mdStringDrawColor(mdAttrString(PARAM_MAGICGIRL[girlId].attr), x + 88, y + 184, 0, -1);
		if (showLevel && girlIndex >= 0) mdStringDrawColor(Msg.MSG.SYMBOL_LEVEL_DOT + _workUser.MagicGirlLevel(girlIndex), x + 40, y + 224, 0, -1);
		md_str_size = save;
	}

	/*********************************************/
	/* ミラー : 部屋の他プレイヤー ( 3D ) を映す窓 */

	private GameObject md_mirror;

	/// <summary>A camera showing what is on layer 31 (models put there) in the w x h box at (x, y), until mdMirrorDrawExit.</summary>
	public void mdMirrorDrawInit(int x, int y, int w, int h)
	{
		mdMirrorDrawExit();
		md_mirror = new GameObject("Mirror");
		Camera cam = md_mirror.AddComponent<Camera>();
		cam.depth = (LAYER_MAX - 1) * 10;
		cam.cullingMask = 1 << (LAYER_MAX - 1);
		cam.clearFlags = CameraClearFlags.Depth;
		cam.rect = new Rect((view_x + (x + draw_ofx) * view_scale) / disp_width, 1 - (view_y + (y + h + draw_ofy) * view_scale) / disp_height,
			w * view_scale / disp_width, h * view_scale / disp_height);
	}

	public void mdMirrorDrawExit()
	{
		if (md_mirror != null) UnityEngine.Object.Destroy(md_mirror);
		md_mirror = null;
	}
}
