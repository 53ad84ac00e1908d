/*
 * Drawing helpers for the game system. CMagicGirlImage unloads its voice clips and defines face
 * kinds. CMagicGirlFace draws one of three two-pattern pairs, where the second pattern is picked
 * while _isTrans is set. CBackGround loads, draws and frees either a static two-half background or
 * a three-copy scrolling one. Both drawing classes reach the sprite API through the shared game
 * system returned by g. Release puts a background back in its empty state, so it can be made
 * again.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	#region 画像系
	public partial class CMagicGirlImage
	{
		#region 声
		// unload
		private void UnloadVoice()
		{
			// The null guard makes repeated calls harmless; each clip is unloaded and its slot
			// cleared before the array itself is dropped.
			if(_audioClip != null) {
				for(int i = 0 ; i < _audioClip.Length ; i++) {
					Resources.UnloadAsset(_audioClip[i]);
					_audioClip[i] = null;
				}
				_audioClip = null;
			}
		}
		#endregion	// 声

		#region 表情
		public enum EFace
		{
			Nil,
			Grad,
			Angry,
			Shy,
			Surpriz,
			Sad,
		}
		#endregion	// 表情
	}

	// 魔法少女画像系
	private class CMagicGirlFace
	{
		public CMagicGirlFace()
		{
			// -1 marks that no sprite is held, and Release checks for it before freeing.
			_imgIdx = -1;
			_ptnTop = -1;
			_isTrans = false;
			OffsetX = 0;
			OffsetY = 0;
		}
		private static gameSystem g => Renvitor.Wk.game_system;

		#region プロパティ
		public int OffsetX { get; set; }
		public int OffsetY { get; set; }
		#endregion

		public bool Make(int aId, int aImgIdx, int aPtnTop, bool aIsTrans = false)
		{
			return false;
		}
		public void Release()
		{
			if (_imgIdx != -1) {
				g.mdSpriteFree(_imgIdx);
			}
			_imgIdx = -1;
		}
		public void SetTrans(bool aIsTrans)
		{
			_isTrans = aIsTrans;
		}
		public void FlipTrans()
		{
			_isTrans = (_isTrans ? false : true);
		}

		// コックピット用
		public void DrawCockpit(int aX, int aY, int aRGB = -1, int aAlpha = 100, bool aIsAlphaAdd = false)
		{
			int x = aX + OffsetX;
			int y = aY + OffsetY;

			// Cockpit uses the pair at _ptnTop: with _ptnTop 10 it draws 10, or 11 while _isTrans
			// is set.
			int ptn = _ptnTop + (_isTrans ? 1 : 0);

			g.mdSpriteDrawColor(ptn, x, y, aRGB, aAlpha, 87, 87, aIsAlphaAdd);
		}

		// カットイン用
		public void DrawCutin(int aX, int aY, int aRGB = -1, int aAlpha = 100, bool aIsAlphaAdd = false)
		{
			int x = aX + OffsetX;
			int y = aY + OffsetY;

			// Cutin uses the pair two after _ptnTop: with _ptnTop 10 it draws 12, or 13 while
			// _isTrans is set.
			int ptn = _ptnTop + 2 + (_isTrans ? 1 : 0);

			g.mdSpriteDrawColor(ptn, x, y, aRGB, aAlpha, 115, 115, aIsAlphaAdd);
		}

		// ADVピクト用
		public void DrawAdvPict(int aX, int aY, int aRGB = -1, int aAlpha = 100, bool aIsAlphaAdd = false)
		{
			int x = aX + OffsetX;
			int y = aY + OffsetY;

			// ADV uses the pair at +4/+5, and aIsAlphaAdd is not passed on; false is always used.
			int ptn = _ptnTop + 4 + (_isTrans ? 1 : 0);

			g.mdSpriteDrawColor(ptn, x, y, aRGB, aAlpha, 100, 100, false);					// 立ち絵は加算合成しない！！
		}

		#region 内部変数
		private int _imgIdx;
		private int _ptnTop;
		private bool _isTrans;
		private static short[] _sprite_ptn = {
			 1,    1, 179, 94,		//	上画像
			 1, 119, 179, 94,		//	上画像反転

			36,    1, 117, 117,		//	中画像
			36  ,119,117, 117,		//	中画像反転

			 0,    0, 181, 97,		//	ADV立ち絵
			 0,  119, 181, 97,		//	ADV立ち絵反転
		};
		#endregion
	}
	#endregion	// 画像;

	#region 背景画像
	// 背景画像系
	private class CBackGround
	{
		public CBackGround()
		{
			// A new background starts empty: Nil type and _bgNo -1, the same state Release leaves
			// behind.
			Type = EType.Nil;
			OffsetX = 0;
			OffsetY = 0;
			_bgNo = -1;
			_scrollPos = 0;

			_efect = null;
			_efectReq = 0;
		}
		private static gameSystem g => Renvitor.Wk.game_system;

		#region プロパティ
		public EType Type { get; set; }
		public int OffsetX { get; set; }
		public int OffsetY { get; set; }
		#endregion

		#region 背景タイプ
		/// <summary>
		/// Background numbers for MakeNormal; only BG_DEFAULT raises an effect request.
		/// </summary>
		public static readonly int BG_DEFAULT = 0;

		public static readonly int BG_LIBRARY = 1;
		public static readonly int BG_GIRL = 2;
		public static readonly int BG_ALCHEMIST = 3;
		public static readonly int BG_ENEMY_LIB = 4;
		public static readonly int BG_BTL_RESULT = 5;
		public static readonly int BG_ARCHIVE = 6;
		public static readonly int BG_GACHA = 7;
		public static readonly int BG_GACHA_NORMAL = 8;
		#endregion

		public enum EType
		{
			Nil,

			Normal,		// 通常（背景のみ）画面
			Scroll,		// スクロール画面
		}

		public void MakeNormal(int aBgNo)
		{
			Type = EType.Normal;
			_bgNo = aBgNo;

			// D4 zero-pads to four digits: aBgNo 3 gives "menu/bg/bg_0003", loaded as "_A" into
			// mono slot 0 and "_B" into slot 1.
			string res = string.Format("menu/bg/bg_{0:D4}", aBgNo);

			g.mdSpriteMonoMake(0, res + "_A");
			g.mdSpriteMonoMake(1, res + "_B");

			_efectReq = 0;
			if(aBgNo == BG_DEFAULT){
				_efectReq = 301;
			}
		}
		public void ChangeNormal(int aBgNo)
		{
			// Rebuilds only when the type or number differs, so calling it every frame with the
			// same number does not reload.
			bool isChange = false;
			if (Type != EType.Normal) {
				isChange = true;
			} else if (_bgNo != aBgNo) {
				isChange = true;
			}

			if (isChange) {
				// Release comes first so the old mono slots are freed before MakeNormal fills them
				// again.
				Release();
				MakeNormal(aBgNo);
			}
		}

		#region mdMenu初画面用
		// BG_00：スクロール背景
		private static short[] _bg_00_ptn = {
			   0,   0,1024, 329,
			   0, 331, 112, 74,
		};

		public void MakeScroll()
		{
			Type = EType.Scroll;
			// Scroll uses mono slot 0 plus a sprite entry keyed by KEY_DIR_ANA_ALL4 built from
			// _bg_00_ptn.
			_bgNo = -1;
			_scrollPos = 0;

			g.mdSpriteMonoMake(0, "menu/bg/icon_menuBG");
			g.mdSpriteEntry(KEY_DIR_ANA_ALL4, "menu/bg/icon_menuON", _bg_00_ptn, 1244);
		}
		public void ChangeScroll()
		{

		}
		#endregion

		public void Release()
		{
			// Frees only what the current Type loaded; in Nil nothing is freed, but the fields are
			// still reset.
			switch (Type) {
			case EType.Normal:
				g.mdSpriteMonoFree(0);
				g.mdSpriteMonoFree(1);
				break;

			case EType.Scroll:
				g.mdSpriteMonoFree(0);
				g.mdSpriteFree(KEY_DIR_ANA_ALL4);
				break;
			}
			Type = EType.Nil;
			OffsetX = 0;
			OffsetY = 0;
			_bgNo = -1;
			_scrollPos = 0;
        }

        public void Draw(int aDrawCnt = 0, bool bCameraChange = true)
		{
			switch (Type) {
			case EType.Normal:
				g.mdSpriteMonoDraw(0, 0 + OffsetX, 0 + OffsetY, 100, 100);
				// The second half is placed SYS_KEY_BUTTON_MOVE_END to the right of the first.
				g.mdSpriteMonoDraw(1, SYS_KEY_BUTTON_MOVE_END + OffsetX, 0 + OffsetY, 100, 100);
				break;
			case EType.Scroll:
				// Three copies at x - W, x and x + W, with W = SYS_KEY_BUTTON_MOVE_END, keep the
				// tiled image covering the view as x grows.
				int x = (int)_scrollPos;
				int x0 = (int)(x - SYS_KEY_BUTTON_MOVE_END);
				int x1 = (int)(x);
				int x2 = (int)(x + SYS_KEY_BUTTON_MOVE_END);

				g.mdSpriteMonoDraw(0, x0 + OffsetX, 0 + OffsetY, 100, 100);
				g.mdSpriteMonoDraw(0, x1 + OffsetX, 0 + OffsetY, 100, 100);
				g.mdSpriteMonoDraw(0, x2 + OffsetX, 0 + OffsetY, 100, 100);

				g.mdSpriteDraw(1244, 0, 311, 100, 100, 0);
				g.mdSpriteDraw(1245, SYS_KEY_BUTTON_MOVE_END, 566, 100, 100, 0);

				// Advances 0.25 per Draw call, so after 4096 calls it reaches 1024 and wraps to 0.
				_scrollPos += 0.25f;
				if(_scrollPos >= 1024) {
					_scrollPos = 0;
				}
				break;
			}

			if (bCameraChange) {
				g.mdCameraChange(false);
			}
		}

		#region エフェクト
		public void EffectSuspend()
		{
			// The effect is killed only for a Normal BG_DEFAULT background, and only if one is
			// running.
			if (Type == EType.Normal) {
				if (_bgNo == BG_DEFAULT) {
					if (_efect != null) {
						g.mdMenuEffectKill(_efect);
						_efect = null;
					}
				}
			}
		}
		public void EffectResume()
		{
			if (Type == EType.Normal) {
				if (_bgNo == BG_DEFAULT) {
					// A new request is set only when no effect handle is held, so a running effect
					// is not requested twice.
					if (_efect == null) {
						_efectReq = 301;
					}
				}
			}
		}
		#endregion

		#region 内部変数
		private int _bgNo;
		private float _scrollPos;

		/// <summary>
		/// Effect handle passed to mdMenuEffectKill; null means none is running. _efectReq is a
		/// pending request value, 0 when none is pending.
		/// </summary>
		private string _efect;
		private int _efectReq;
		#endregion
	}
	#endregion
}
