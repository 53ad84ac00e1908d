using UnityEngine;

public partial class gameSystem {

	// The fields of a tap button (the constructors and setters are in gameSystem.MdWinDrawParts.cs).
	public partial struct MdTapTbl {
		public int			x;
		public int			y;
		public int			w;
		public int			h;
		public int			ofs_typ;		// 0: x,y is the top left
		public int			trg_idx;		// input area number
		public int			result;			// what mdTapCtrl answers when it is tapped
		public int			ptn_num;		// sprite pattern, -1: none
		public ETapDraw		type;
		public string[]		name;			// label lines
		public int			fontSize;
		public int			fontSize2;
		public int			fontColor;
		public int			color;
		public int			tap_result;
		public int			tap_ptn_flg;
		public int			tap_zoom_idx;
		public int			tap_zoom_timer;
		public int			tap_btn_trg_flg;
		public int			tap_trgflg;
		public int			tap_zoom_timer_cnter;
		public int			se_num;			// -1: no sound
		public Vector2		vTmpPos;		// position while sliding in
		public Vector2		vFntPos;
		public int			iWaitFrame;		// frames to wait before sliding in
		public bool			isMoveEnd;
		public bool			isActive;

		// The menu top buttons: a picture button of the menu that slides in from the right.
		public MdTapTbl(EZ_MENU_TYPE menu, int x, int y, int trg_idx, int result, int ptn_num)
			: this(x, y, trg_idx, result, null, ptn_num)
		{
			type = ETapDraw.Menu;
			ResetTmpPos();
		}

		// A picture button with its own hit size.
		public MdTapTbl(int x, int y, int w, int h, int trg_idx, int result, int ptn_num)
			: this(x, y, trg_idx, result, null, ptn_num)
		{
			this.w = w;
			this.h = h;
			type = ETapDraw.Sprite;
		}

		// The constructor with the new styles, for callers that name their arguments.
		public MdTapTbl(int LT_X, int LT_Y, int L, int ST_W, ETapNew ST_H, ETapNewState ST_TYPE, string MSG, int fps, int GUIDE_X, string MSG2 = null)
			: this(LT_X, LT_Y, L, ST_W, ST_H, ST_TYPE, MSG, MSG2, fps, GUIDE_X)
		{
		}
	}
}
