/*
 * Plays one menu effect at a time, chosen by the type string: "GACYA", "MG_KAKUSEI", or any other
 * non-empty string, which goes to the gousei event routines. Init sets the type and prepares the
 * event, Start launches it, Run advances it each frame until the event's control routine returns
 * false, Draw paints it, and Exit ends it and clears the type. All state is static and shared by
 * every caller.
 */
using System;

public partial class gameSystem
{
	//	メニューから流す演出（ガチャ・融合・進化・覚醒）
	private class CMenuDirect
	{
		static gameSystem g { get { return Renvitor.Wk.game_system; } }
		static string _type = string.Empty;
		static bool _isRun;

		public static void Init(string aType)
		{
			_type = aType;
			_isRun = false;
			if (_type.Equals("GACYA"))
			{
				g.event_type = aType;
				g.event_alpha = 0f;
				g.line_event_init(0, false);
				g.eve_pha = 0;
			}
			else if (_type.Equals("MG_KAKUSEI"))
			{
				g.event_mg_kakusei_init();
			}
			else
			{
				g.event_mg_gousei_init(aType);
			}
		}

		//	ガチャは aParam = 連発なら SYS_KEY_BUTTON_ON + 一覧番号、それ以外は対象の番号
		public static void Start(int aParam, bool aIsForce)
		{
			// A start while running is ignored unless aIsForce is set.
			if (_isRun && !aIsForce) return;
			if (_type.Equals("GACYA"))
			{
				// The low 8 bits pick the entry in cgi_gacha_list. A multi draw requests set_num
				// pulls, a single draw requests 1.
				int no = aParam & 0xff;
				bool multi = aParam >= SYS_KEY_BUTTON_ON;
				GSYS.GACHA gacha = GSYS.cgi_gacha_list[no];
				GSYS.gacha_req(gacha.id, multi ? gacha.set_num : 1);
				g.md_script_fileSet("g-1");
				g.event_3d_init();
				g.ev_tap_wait_time = DateTime.Now;
				g.eve_pha = 1;
			}
			else if (_type.Equals("MG_KAKUSEI"))
			{
				g.event_mg_kakusei_start(aParam);
			}
			else
			{
				g.event_mg_gousei_start(aParam);
			}
			_isRun = true;
		}

		//	演出中なら true
		public static bool Run()
		{
			if (!_isRun) return false;
			// _isRun follows the event's control routine, so the effect stops the first frame it
			// returns false.
			if (_type.Equals("GACYA")) _isRun = g.event_gacya_ctrl();
			else if (_type.Equals("MG_KAKUSEI")) _isRun = g.event_mg_kakusei_ctrl();
			else _isRun = g.event_mg_gousei_ctrl(_type);
			return _isRun;
		}

		//	描いたら true（メニューは自分の絵を描かない）
		public static bool Draw()
		{
			if (!_isRun) return false;
			if (_type.Equals("GACYA")) return g.event_gacya_paint();
			if (_type.Equals("MG_KAKUSEI")) return g.event_mg_kakusei_paint();
			return g.event_mg_gousei_paint(_type);
		}

		public static void Exit()
		{
			if (_type.Equals("GACYA")) g.event_gacya_end();
			else if (_type.Equals("MG_KAKUSEI")) g.event_mg_kakusei_exit();
			else if (_type.Length > 0) g.event_mg_gousei_exit();
			_type = string.Empty;
			_isRun = false;
		}
	}

	//	gameSystem.CMenuWorld.StageQuest.cs の別名 gs が指す型（メンバーは使われていない）
	public static class CGameState
	{
	}
}
