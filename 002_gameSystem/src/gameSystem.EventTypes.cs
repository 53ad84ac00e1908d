/*
 * Data types for event scripts. EVE_IMG_TBL holds one on-screen image with a target position, an
 * alpha fade, a colour fade and a shake. Its draw_ctrl steps all of these by one frame and reports
 * in its return bits whether a fade or move is still running. CEveMsgCtrl counts the shown
 * characters for the typewriter effect. The other classes are plain records for speakers, choices,
 * scenario rows, drag items and drop targets.
 */
using System;
using System.Collections.Generic;

public partial class gameSystem
{
	//	イベント画面の画像（立ち絵・背景など）一枚分
	public class EVE_IMG_TBL
	{
		public string label = string.Empty;		// ラベル名
		public int enable;						// 表示中なら１
		public string name = string.Empty;		// 画像ファイル名
		public int img_num;						// 画像番号
		public int ptn_idx;						// パターン先頭番号
		/// <summary>
		/// Four values for each of seven faces.
		/// </summary>
		public short[] ptn_tbl = new short[7 * 4];
		/// <summary>
		/// An x,y draw offset for each of the seven faces; draw_ctrl clamps fno to 0–6 before
		/// indexing.
		/// </summary>
		public short[] ofs_tbl = new short[7 * 2];
		public int zoom_flg;
		public float alpha = 100f;
		public float alpha_spd;
		public float alpha_dest = 100f;
		public int hanten_flg;					// 左右反転
		public int spr_pri;						// 表示順
		public float x, y;
		public int fno;							// 表情番号
		public string[] cmd_tbl;				// 実行中のコマンドテーブル
		public int cmd_idx;
		float _dx, _dy, _mvSpd;
		int _color = 0xffffff, _colorDef = 0xffffff, _colorFrom, _colorTo, _colorTime, _colorCnt;
		int _shakeType, _shakeCnt;
		string _emotionParent = string.Empty;

		//	移動・フェードが終わったら次のコマンドを実行できる
		public bool cmd_chk { get { return _mvSpd == 0 && alpha == alpha_dest && _colorCnt >= _colorTime && _shakeCnt <= 0; } }

		public void cmd_tbl_set(string[] aTbl, int aIdx)
		{
			cmd_tbl = aTbl;
			cmd_idx = aIdx;
		}
		public void cmd_tbl_clr()
		{
			cmd_tbl = null;
			cmd_idx = 0;
		}
		public void color_set(int aCol)
		{
			// Current and target colours are both set and the timers zeroed, so a running colour
			// fade stops at once. _colorDef is white, so color_revert goes back to 0xffffff.
			_color = _colorTo = aCol & 0xffffff;
			_colorTime = _colorCnt = 0;
		}
		public void color_revert()
		{
			color_set(_colorDef);
		}
		public void color_fade(int aR, int aG, int aB, int aTime)
		{
			_colorFrom = _color;
			// Each channel is masked to a byte: (255, 128, 0) gives 0xff8000. The fade takes at
			// least one frame.
			_colorTo = ((aR & 0xff) << 16) | ((aG & 0xff) << 8) | (aB & 0xff);
			_colorTime = Math.Max(aTime, 1);
			_colorCnt = 0;
		}
		public void SetEmotionParent(string aLabel)
		{
			_emotionParent = aLabel ?? string.Empty;
		}
		public void image_hanten_set(int aFlg)
		{
			hanten_flg = aFlg;
		}
		public void image_pri_set(int aPri)
		{
			spr_pri = aPri;
		}
		public void image_pri_add(int aAdd)
		{
			spr_pri += aAdd;
		}
		public void shake_set(int aType, float aTime)
		{
			_shakeType = aType;
			// Seconds become whole frames, truncated: 0.5 s at 30 FPS is 15 frames.
			_shakeCnt = (int)(aTime * Renvitor.Def.FPS);
		}
		//	-9999 は指定なし（今の値のまま）
		public void draw(int aFno, int aX, int aY, int aMvSpd, float aAlpha, float aAlphaSpd)
		{
			// x and y are taken directly only while the image is hidden. Showing it without an
			// alpha resets the alpha to 100.
			if (enable == 0)
			{
				if (aX != -9999) x = aX;
				if (aY != -9999) y = aY;
				if (aAlpha == -9999f) alpha = 100f;
			}
			enable = 1;
			if (aFno != -9999) fno = aFno;
			if (aX != -9999) _dx = aX;
			if (aY != -9999) _dy = aY;
			// A move happens only with a speed above 0 and a target that differs from the current
			// position; otherwise the image snaps to the target.
			_mvSpd = (aMvSpd > 0 && (_dx != x || _dy != y)) ? aMvSpd : 0;
			if (_mvSpd == 0) { x = _dx; y = _dy; }
			// With an alpha speed, only the fade target changes and draw_ctrl fades towards it.
			// Without one, an alpha given is applied at once.
			if (aAlphaSpd != -9999f)
			{
				alpha_dest = (aAlpha == -9999f) ? alpha_dest : aAlpha;
				alpha_spd = aAlphaSpd;
			}
			else if (aAlpha != -9999f)
			{
				alpha = alpha_dest = aAlpha;
			}
		}
		public void undraw()
		{
			enable = 0;
			_mvSpd = 0;
			cmd_tbl_clr();
		}
		//	一フレーム分動かして描く。戻り値 bit1:フェード中 bit2:移動中
		public int draw_ctrl(gameSystem g)
		{
			int ret = 0;
			if (_mvSpd > 0)
			{
				// Moves _mvSpd pixels per frame in a straight line. From (0,0) to (30,40) at speed
				// 10, the length is 50, so each frame adds (6,8). The last frame, once 10 or less
				// remains, snaps to the target.
				float ddx = _dx - x, ddy = _dy - y;
				float len = (float)Math.Sqrt(ddx * ddx + ddy * ddy);
				if (len <= _mvSpd) { x = _dx; y = _dy; _mvSpd = 0; }
				else { x += ddx * _mvSpd / len; y += ddy * _mvSpd / len; ret |= 2; }
			}
			if (alpha != alpha_dest)
			{
				// The remaining distance is divided by alpha_spd, which drops by one each frame,
				// so the fade ends in about alpha_spd frames. 0 to 100 with speed 4 steps 25 each
				// frame over 4 frames. Speed 0 jumps by 100.
				float step = (alpha_spd > 0) ? Math.Abs(alpha_dest - alpha) / alpha_spd : 100f;
				step = Math.Max(step, 1f);
				alpha = (alpha < alpha_dest) ? Math.Min(alpha + step, alpha_dest) : Math.Max(alpha - step, alpha_dest);
				if (alpha_spd > 0) alpha_spd--;
				ret |= 1;
			}
			if (_colorCnt < _colorTime)
			{
				_colorCnt++;
				int r0 = (_colorFrom >> 16) & 0xff, g0 = (_colorFrom >> 8) & 0xff, b0 = _colorFrom & 0xff;
				int r1 = (_colorTo >> 16) & 0xff, g1 = (_colorTo >> 8) & 0xff, b1 = _colorTo & 0xff;
				// Integer per-channel interpolation: 0x000000 to 0xff0000 over 2 frames gives red
				// 127, then 255.
				_color = ((r0 + (r1 - r0) * _colorCnt / _colorTime) << 16) | ((g0 + (g1 - g0) * _colorCnt / _colorTime) << 8) | (b0 + (b1 - b0) * _colorCnt / _colorTime);
				ret |= 1;
			}
			int sx = 0;
			if (_shakeCnt > 0)
			{
				_shakeCnt--;
				// The sign flips every frame with amplitude (type+1)*4, so type 0 jitters ±4
				// pixels.
				sx = ((_shakeCnt & 1) == 0 ? 1 : -1) * (_shakeType + 1) * 4;
			}
			int face = Math.Max(0, Math.Min(fno, 6));
			// Only the red byte of _color is scaled to 0–100 for the rgb argument, so 0xff0000 and
			// 0xffffff both give 100.
			int rgb = ((_color >> 16) & 0xff) * 100 / 255;
			// sprite_hanten_flg is static on gameSystem, so it is set just for this draw and reset
			// to 0 afterwards.
			sprite_hanten_flg = (hanten_flg != 0) ? 1 : 0;
			g.draw_ptn_sub2(g.gameLibWork, ptn_idx + face, (int)x + sx + ofs_tbl[face * 2], (int)y + ofs_tbl[face * 2 + 1], 100, 100, 0, (int)alpha, rgb, 0, 0, 0, 0, 0, spr_pri);
			sprite_hanten_flg = 0;
			return ret;
		}
	}

	//	会話する人物
	public class EVE_ACOUNT
	{
		public string name;
		public int img;
		public int face;
		public int speed;
		public int x;
		public int y;
		public int flg;
		public EVE_ACOUNT(string aName, int aImg, int aFace, int aSpeed, int aX, int aY, int aFlg)
		{
			name = aName; img = aImg; face = aFace; speed = aSpeed; x = aX; y = aY; flg = aFlg;
		}
	}

	//	選択肢
	public class EVE_SEL
	{
		public string name;
		public string label;
		public int idx;
		public EVE_SEL(string aName, string aLabel, int aIdx)
		{
			name = aName; label = aLabel; idx = aIdx;
		}
	}

	//	シナリオテーブルの一行
	public class EVE_ADV
	{
		/// <summary>
		/// Every field is kept as text; the defaults stand for level 1, branch "-" and point 0.
		/// </summary>
		public string level = "1";
		public string branch = "-";
		public string category = string.Empty;	// NPC / SELSTR / SELECT
		public string sel_num = string.Empty;
		public string point = "0";
		public string cha_name = string.Empty;
		public string[] area_talk = new string[] { string.Empty };
	}

	//	ドラッグできるアイテム
	public class EVE_DRAG
	{
		public bool act;
		public int x, y, w, h;
		public int fx, fy;
		public int pos_num;
	}

	//	ドロップ先
	public class EVE_DROP
	{
		public bool act;
		public bool dest;
		public int x, y, w, h;
	}

	//	メッセージの一文字ずつ表示
	public class CEveMsgCtrl
	{
		/// <summary>
		/// _cnt is the number of characters shown so far. _len is the total, which is set only by
		/// draw.
		/// </summary>
		int _cnt;
		int _len;
		bool _end;
		public void clear()
		{
			_cnt = 0;
			_len = 0;
			_end = false;
		}
		public void calc()
		{
			// Advances one character per call until end is called.
			if (!_end) _cnt++;
		}
		public void end()
		{
			_end = true;
		}
		//	表示途中なら true
		public bool now()
		{
			// False before the first draw, since _len is still 0 then.
			return !_end && _cnt < _len;
		}
		static int _total(string[] aMsg)
		{
			int n = 0;
			foreach (string s in aMsg) if (s != null) n += s.Length;
			return n;
		}
		public int getWidth(string[] aMsg)
		{
			int w = 0;
			foreach (string s in aMsg) if (s != null) w = Math.Max(w, s.Length);
			// The longest row's character count times the current font size.
			return w * Renvitor.Wk.game_system.font_size;
		}
		public int getHeight(string[] aMsg, int aSize, int aKaigyo, int aLineCnt)
		{
			int lines = 0;
			foreach (string s in aMsg) if (!string.IsNullOrEmpty(s)) lines++;
			// Counts non-empty rows, with aLineCnt as the minimum: two rows, size 24, spacing 8
			// and aLineCnt 3 give 3 × 32 = 96.
			lines = Math.Max(lines, aLineCnt);
			return lines * (aSize + aKaigyo);
		}
		public void draw(GameLib app, string[] aMsg, int aIdx, int aX, int aY, int aSize, int aDsType, bool aFlg, int aKaigyo)
		{
			gameSystem g = Renvitor.Wk.game_system;
			_len = _total(aMsg);
			// Once ended, every character is shown.
			int rest = _end ? _len : _cnt;
			g.mdStringSize(aSize);
			int y = aY;
			// Draws from row aIdx, cutting the text at the shown count: rows "abc" and "de" with 4
			// shown draw "abc" and "d". The y position steps by size plus spacing even for empty
			// rows.
			for (int i = aIdx; i < aMsg.Length && rest > 0; i++)
			{
				string s = aMsg[i] ?? string.Empty;
				string part = (s.Length <= rest) ? s : s.Substring(0, rest);
				rest -= part.Length;
				if (part.Length > 0) g.mdStringDraw(part, aX, y, aDsType & 1);
				y += aSize + aKaigyo;
			}
		}
	}
}
