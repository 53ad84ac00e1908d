/*
 * Drives scrollable grids of items laid out in rows and columns, along with the small buttons
 * drawn inside each item. CScrollList.Init sets the grid geometry, computes the scroll limit and
 * creates a CDragCtrl, so it must run before Run or Draw. Run handles input: dragging and inertia
 * move _scrollPos, auto-scroll brings it back to a row boundary, and a tap or hold becomes an item
 * index (Result or LongResult) and a button index. Draw clips to the list, slides rows in, calls
 * the draw delegate for each visible item and adds a scroll bar. Exit releases the drag control
 * and the button list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

public partial class gameSystem {
	public partial class CDragCtrl {
		/// <summary>
		/// Stores the rectangle and registers it with g.drag_area_set as drag area slot 0; the
		/// trailing arguments are passed as zeros.
		/// </summary>
		public void SetArea(int aX, int aY, int aW, int aH) {
			_x = aX;
			_y = aY;
			_w = aW;
			_h = aH;
			g.drag_area_set(0, _x, _y, _w, _h, 0, 0, 0, 0, 0, 0, 0, 0);
		}
	}

	/// <summary>
	/// A rectangle positioned relative to its item's origin, with a pattern number, label, font and
	/// scale. AnimeCnt and AnimeMax drive a short size pulse.
	/// </summary>
	public class SButton {
		private int _x = 0;
		private int _y = 0;
		private int _w = 0;
		private int _h = 0;
		private int _ptn = 0;
		private int _btnColor = 0;
		private string _name = null;
		private int _fontSize = 0;
		private int _fontColor = 0;
		private bool _hidden = false;
		private int _scaleX = 0;
		private int _scaleY = 0;

		/// <summary>
		/// Length of the pulse, counted in UpdateAnime calls.
		/// </summary>
		private static readonly int DZ_ANIM_TIME = 5;
		public System.DateTime NowDate;

		/// <summary>
		/// A pattern of -1 together with a name makes DrawButton use the common NORMAL button.
		/// _btnColor always starts at -1.
		/// </summary>
		public SButton(int aX, int aY, int aW, int aH, int aPtnNo = -1, string aName = null, int aFontSize = 32, int aScaleX = 100, int aScaleY = 100, int aFontColor = -13172736) {
			_x = aX;
			_y = aY;
			_w = aW;
			_h = aH;
			_ptn = aPtnNo;
			_btnColor = -1;
			_name = aName;
			_fontSize = aFontSize;
			_fontColor = aFontColor;
			_hidden = false;
			_scaleX = aScaleX;
			_scaleY = aScaleY;
			AnimeCnt = 0;
			AnimeMax = DZ_ANIM_TIME;
			NowDate = System.DateTime.Now;
		}
		/// <summary>
		/// With no pattern argument, _ptn is -1, so a named button draws as the common NORMAL style
		/// and font colour is -1.
		/// </summary>
		public SButton(int aX, int aY, int aW, int aH, string aName, int aFontSize = 32, int aScaleX = 100, int aScaleY = 100) {
			_x = aX;
			_y = aY;
			_w = aW;
			_h = aH;
			_ptn = -1;
			_btnColor = -1;
			_name = aName;
			_fontSize = aFontSize;
			_fontColor = -1;
			_hidden = false;
			_scaleX = aScaleX;
			_scaleY = aScaleY;
			AnimeCnt = 0;
			AnimeMax = DZ_ANIM_TIME;
		}

		public int PosX { get { return _x; } }
		public int PosY { get { return _y; } }
		public int Width { get { return _w; } }
		public int Height { get { return _h; } }
		public int PtnNo { get { return _ptn; } }
		public int BtnColor { get { return _btnColor; } }
		public string Name { get { return _name; } }
		public int FontSize { get { return _fontSize; } }
		public int FontColor { get { return _fontColor; } }
		public bool IsHidden { get { return _hidden; } }
		public int ScaleX { get { return _scaleX; } }
		public int ScaleY { get { return _scaleY; } }


		public int AnimeCnt { get; set; }
		public int AnimeMax { get; set; }

		/// <summary>
		/// Percent scale that rises and falls over the pulse, because fAnm*180*PI/180 reduces to
		/// fAnm*PI. For example, AnimeCnt 2 and AnimeMax 5 give 0.4, sin(0.4π)≈0.951, and so 107.
		/// At idle the value is 100.
		/// </summary>
		public int AnimeScale {
			get {
				if (0 < AnimeCnt) {
					float fAnm = (float)AnimeCnt / (float)AnimeMax;
					return 100 + (int)(Math.Sin((fAnm * 180 * Math.PI / 180)) * 8);

				}
				else {
					return 100;
				}
			}
		}

		/// <summary>
		/// Resets the layout and the pulse the same way the constructor does, but leaves the
		/// current font colour unchanged.
		/// </summary>
		public void Init(int aX, int aY, int aW, int aH, int aPtnNo = -1, string aName = null, int aFontSize = 32, int aScaleX = 100, int aScaleY = 100){
			_x = aX;
			_y = aY;
			_w = aW;
			_h = aH;
			_ptn = aPtnNo;
			_btnColor = -1;
			_name = aName;
			_fontSize = aFontSize;
			_hidden = false;
			_scaleX = aScaleX;
			_scaleY = aScaleY;
			AnimeCnt = 0;
			AnimeMax = DZ_ANIM_TIME;
		}

		public void Init(int aX, int aY, int aW, int aH, string aName, int aFontSize = 32, int aScaleX = 100, int aScaleY = 100){
			_x = aX;
			_y = aY;
			_w = aW;
			_h = aH;
			_ptn = -1;
			_btnColor = -1;
			_name = aName;
			_fontSize = aFontSize;
			_hidden = false;
			_scaleX = aScaleX;
			_scaleY = aScaleY;
			AnimeCnt = 0;
			AnimeMax = DZ_ANIM_TIME;
		}

		/// <summary>
		/// Half-open test in item-local coordinates. With _x 10 and _w 20, x values 10 to 29 are
		/// inside and 30 is not.
		/// </summary>
		public bool IsInside(int aX, int aY) {
			if ((_x <= aX && aX < _x + _w) && (_y <= aY && aY < _y + _h)) {
				return true;
			}
			return false;
		}

		public void SetButtonPos(int iPosX, int iPosY) {
			_x = iPosX;
			_y = iPosY;
		}

		public void SetButtonScale(int iScaleX, int iScaleY) {
			_scaleX = iScaleX;
			_scaleY = iScaleY;
		}

		public void SetButtonHide(bool bHide = true) {
			_hidden = bHide;
		}
		
		public void SetButtonName(string strName) {
			_name = strName;
		}

		public void SetFontSize(int iSize) {
			_fontSize = iSize;
		}

		public void SetFontColor(int iColor) {
			_fontColor = iColor;
		}

		public void SetButtonPtn(int iPtn) {
			_ptn = iPtn;
		}

		public void SetButtonColor(int iColor) {
			_btnColor = iColor;
		}

		/// <summary>
		/// Advances only after something outside this method has set AnimeCnt above 0. With
		/// AnimeMax 5 it steps through 1 to 4 and returns to 0 when it reaches 5.
		/// </summary>
		public void UpdateAnime() {
			if (0 < AnimeCnt) {
				++AnimeCnt;
				if (AnimeMax <= AnimeCnt) {
					AnimeCnt = 0;
				}
			}
		}
	}

	public class CScrollList {
		protected int _x;
		protected int _y;
		protected int _w;
		protected int _h;
		protected int _offset;
		/// <summary>
		/// Vertical position used for the input area and the drag area. Drawing and hit-test
		/// arithmetic use _y instead.
		/// </summary>
		protected int _altY;
		protected Vector2 vTmp;

		protected bool bAnimActive;
		/// <summary>
		/// Per-row X positions for the slide-in animation. They are indexed by row even though they
		/// are sized by item count.
		/// </summary>
		protected float[] afTmp;
		/// <summary>
		/// Per-row delay in Draw calls before that row starts easing in. A value of 0 means it is
		/// easing, and -1 means the row was outside the clip.
		/// </summary>
		protected int[] aiWaitCount;

		/// <summary>
		/// Distance to the right of _x at which every row starts its slide-in.
		/// </summary>
		public static readonly int DZ_DEF_OFS_X = 1136;
		/// <summary>
		/// Frames between successive rows starting to slide. It is also the cap for _selCount.
		/// </summary>
		public static readonly int DZ_SEL_TIME = 6;

		protected int _itemWidth;
		protected int _itemHeight;
		protected int _altItemW;
		protected int _altItemH;

		protected int _itemCnt;
		protected int _itemCntX;
		protected int _itemCntY;

		protected bool _isScrBarDisp;
		protected int _scrBarGap;
		protected int _scrBarGapY;
		protected int _scrBarSize;
		protected bool _barInside;

		protected int _inputWidth;
		protected int _inputHeight;
		/// <summary>
		/// Input-area id passed to every g.mdInputArea* call.
		/// </summary>
		protected int _trg;
		protected int _btnIdx;
		/// <summary>
		/// Hold time in seconds needed for a long tap. _btnDelta builds up toward it while _btnIdx
		/// stays on the same item.
		/// </summary>
		protected float _btnLongTime;
		protected float _btnDelta;

		protected gameSystem.ScrollListDraw _proc;

		protected bool _isSnap;

		/// <summary>
		/// Pixel offset of the content top. While dragging it can range from -_itemHeight/2 to
		/// _scrollMax+_itemHeight/2.
		/// </summary>
		protected int _scrollPos;
		protected int _scrollMax;
		protected int _moveY;
		protected int _select;
		protected int _oldSelect;
		protected int _selCount;

		public enum ESelect {
			Normal,
			Top,
		}
		protected ESelect _mode;

		protected gameSystem.CDragCtrl _dragCtrl = null;
		protected List<gameSystem.SButton> _btnList;
		/// <summary>
		/// Index of the item playing the press animation, or -1 when none is.
		/// </summary>
		protected int _pushAnime;

		protected static gameSystem g => Renvitor.Wk.game_system;
		public CScrollList() { }
		public int PosX { get { return _x; } }
		public int PosY { get { return _y; } }
		public int Width { get { return _w; } }
		public int Height { get { return _h; } }

		public bool IsSnap { get {return _isSnap;}}
		/// <summary>
		/// False when all rows fit, so Run skips all drag and auto-scroll handling.
		/// </summary>
		public bool IsScroll { get { return 0 < _scrollMax; } }
		public int ScrollPos { get { return _scrollPos; } set { _scrollPos = value; } }
		public bool IsDrag{get; private set;}
		/// <summary>
		/// Reports false when no drag control exists, for example after Exit.
		/// </summary>
		public bool IsInertis { get { if (_dragCtrl != null) { return _dragCtrl.IsInertis; } else { return false; } } }
		public bool IsSleep {get; private set;}
		public bool IsStopCount {get; set;}
		public void Sleep() { IsSleep = true; }
		public void Wake() { IsSleep = false; }

		public int Result{get; private set;}
		public int LongResult{get; private set;}
		public int ButtonResult{get; private set;}
		public int PushAnimeCnt{get; private set;}
		public int PushAnimeMax{get; private set;}
		public int PushAnimeIndex{get{ return _pushAnime;}}
		public bool IsPushAnime{get{ return 0 <= _pushAnime;}}
		public bool SeActive { get; set; }
		/// <summary>
		/// Percent scale for the pressed item, peaking at 116. At PushAnimeCnt 4 out of 8,
		/// sin(π/2)=1 gives 116.
		/// </summary>
		public int PushAnimeScale {
			get {
				int scale;
				float per = (float)PushAnimeCnt / (float)PushAnimeMax;
				scale = (100 + (int)(Math.Sin((per *180 * Math.PI / 180)) * 16));

				return scale;
			}
		}

		public int ItemCnt { get { return _itemCnt; } }
		public int Select {
			get { return _select; }
			set {
				// Out-of-range values are ignored silently. Deselect writes -1 directly to get
				// around this check.
				if (0 <= value && value < _itemCnt) {
					_select = value;
				}
			}
		}
		public int OldSelect { get { return _oldSelect; } }
		public int SelCount { get { return _selCount; } }

		/// <summary>
		/// Rounds the scroll position to the nearest row and clamps it to the last row. With
		/// _itemHeight 100, a scroll of 149 gives row 1 and 150 gives row 2.
		/// </summary>
		public int TopItemY {
			get {
				int iItemY = (_scrollPos + (_itemHeight / 2)) / _itemHeight;
				if (_itemCntY <= iItemY) {
					iItemY = _itemCntY - 1;
				}
				return iItemY;
			}
		}
		// 選択中の項目を解除する
		public void Deselect() {
			_select = -1;
		}

		public bool IsLongTap {get; set;}
		public int ClipX {get; set;}
		public int ClipY {get; set;}
		public int ClipWidth {get; set;}
		public int ClipHeight {get; set;}
		public int DrawCnt { get; private set; }
		public List<gameSystem.SButton> ButtonList { get { return _btnList; } }

		public void SetOfs(int iOfs) {
			_offset = iOfs;
		}

		public void SetAnimActive(bool bActive) {
			bAnimActive = bActive;
		}

		/// <summary>
		/// Reports true when slide-in is off or every row's wait counter is 0. A row that Draw
		/// found outside the clip holds -1, which also counts as not ended.
		/// </summary>
		public bool IsAnimEnd() {
			bool bEnd = true;
			if (bAnimActive) {
				for (int i = 0; i < aiWaitCount.Length; ++i) {
					if (aiWaitCount[i] != 0) {
						bEnd = false;
						break;
					}
				}
			}
			return bEnd;
		}

		/// <summary>
		/// aItemWidth must be positive and no larger than aW; otherwise _itemCntX is 0 and the row
		/// count divides by zero.
		/// </summary>
		public void Init(
		int aX
		, int aY
		, int aW
		, int aH
		, int aItemWidth
		, int aItemHeight
		, int aItemCnt
		, int aTrg
		, gameSystem.ScrollListDraw aDrawProc
		, bool bBottom = false) {
			_x = aX;
			_y = aY;
			_w = aW;
			_h = aH;
			_offset = 0;
			_altY = _y;

			vTmp = new Vector2(aX + DZ_DEF_OFS_X, aY);
			bAnimActive = false;
			_itemWidth = aItemWidth;
			_itemHeight = aItemHeight;
			_altItemW = aItemWidth;
			_altItemH = aItemHeight;

			_itemCnt = aItemCnt;
			_itemCntX = aW / aItemWidth;
			// Rounds the row count up. With aW 600 and width 200 there are 3 columns, and 7 items
			// give (7+2)/3 = 3 rows.
			_itemCntY = (aItemCnt + (_itemCntX - 1)) / _itemCntX;

			// アニメーション対応
			afTmp = new float[aItemCnt];
			aiWaitCount = new int[aItemCnt];
			for (int i = 0; i < aItemCnt; ++i) {
				afTmp[i] = aX + DZ_DEF_OFS_X;
				// Staggers the rows so that row i waits i*6 Draw calls. Row 0 eases in at once and
				// row 2 after 12 calls.
				aiWaitCount[i] = i * DZ_SEL_TIME;
			}

			_isScrBarDisp = false;
			_scrBarGap = 0;
			_scrBarGapY = 0;
			// The scroll bar track defaults to the list height until SetScrollBar gives a positive
			// size.
			_scrBarSize = _h;
			// The tappable part of each cell defaults to the whole cell.
			_inputWidth = aItemWidth;
			_inputHeight = aItemHeight;

			_trg = aTrg;
			_proc = aDrawProc;

			DrawCnt = 0;

			// 作成時のポジションを指定する
			_scrollPos = 0;
			_moveY = 0;
			Deselect();
			Result = -1;
			LongResult = -1;
			ButtonResult = -1;
			_btnIdx = -1;
			_btnLongTime = 0.8f;
			_btnDelta = 0.0f;
			_pushAnime = -1;
			PushAnimeCnt = 0;
			PushAnimeMax = 8;


			IsSleep = false;

			// Computes _scrollMax for the first time, so it must come after the item counts and _h
			// are set. SetSelectMode then recomputes it for Normal.
			SetSnap(true);
			SetSelectMode (ESelect.Normal);
			ClipX = _x;
			ClipY = _y;
			ClipWidth = _w;
			ClipHeight = _h;
			IsLongTap = false;
			// A fresh drag control is created each Init, covering the list rectangle at _y.
			_dragCtrl = new CDragCtrl ();
			_dragCtrl.Init (_x, _y, _w, _h);
			_btnList = new List<SButton> ();
			// Relies on the _scrollMax just computed by SetSnap and SetSelectMode to start at the
			// last scroll position.
			if(bBottom){
				_scrollPos = _scrollMax;
			}
			_barInside = false;

			_select = -1;
			_oldSelect = -1;
			_selCount = 0;
			SeActive = true;
			IsStopCount = false;
		}

		/// <summary>
		/// Uses the CLayoutSetting friend-list values for the rectangle, passing FriendListClipX
		/// and FriendListClipY in the item width and height positions.
		/// </summary>
		public void Init(
				int aItemCnt
				, int aTrg
				, gameSystem.ScrollListDraw aDrawProc
				, bool bBottom = false
				){
			Init(
				CLayoutSetting.FriendListX
				, CLayoutSetting.FriendListY
				, CLayoutSetting.FriendListW
				, CLayoutSetting.FriendListH
				, CLayoutSetting.FriendListClipX
				, CLayoutSetting.FriendListClipY
				, aItemCnt
				, aTrg
				, aDrawProc
				, bBottom
			);
		}

		/// <summary>
		/// Moves only the input area and the drag area, not the drawing. The drag control is
		/// re-initialised at the new Y, so it must not be null, which means this is called after
		/// Init and before Exit.
		/// </summary>
		public void SetAltY(int iY) {
			_altY = iY;
			_dragCtrl.Exit();
			_dragCtrl.Init(_x, _altY, _w, _h);
		}

		/// <summary>
		/// Used only by Top-mode hit testing. The selected item uses iH as its tappable height, and
		/// other items are shifted left by the item width minus iW.
		/// </summary>
		public void SetAltItemSize(int iW, int iH) {
			_altItemW = iW;
			_altItemH = iH;
		}

		public void SetDragFriction(float fFriction) {
			if(_dragCtrl != null) {
				_dragCtrl.Friction = fFriction;
			}
		}

		/// <summary>
		/// Converts a row index to pixels without clamping. Row 3 at height 120 gives 360. If the
		/// list scrolls and the value is past _scrollMax, Run's auto-scroll pulls it back.
		/// </summary>
		public void SetScrollPos(int iIdx) {

			int y = iIdx * _itemHeight;

			_scrollPos = y;

		}
		

		/// <summary>
		/// A size of 0 or less keeps the previous track size, which is the list height by default.
		/// </summary>
		public void SetScrollBar(bool aIsScrBarDisp, int aScrollBarGap = 0, int aScrollBarSize = 0, bool bInside = false, int aScrollBarGapY = 0) {
			_isScrBarDisp = aIsScrBarDisp;
			_scrBarGap = aScrollBarGap;
			if (0 < aScrollBarSize) {
				_scrBarSize = aScrollBarSize;
			}
			_scrBarGapY = aScrollBarGapY;
			_barInside = bInside;
		}

		/// <summary>
		/// Recomputes the scroll limit, because snapping checks that the last row's input height is
		/// reachable.
		/// </summary>
		public void SetInputArea(int aInputWidth, int aInputHeight) {
			_inputWidth = aInputWidth;
			_inputHeight = aInputHeight;
			_setScrollInfo();
		}

		public void SetSnap(bool aIsSnap) {
			_isSnap = aIsSnap;
			_setScrollInfo();
		}

		public void SetSelectMode(ESelect aMode) {
			_mode = aMode;
			_setScrollInfo();
		}

		/// <summary>
		/// Takes milliseconds. A value of 500 becomes 0.5 s, and non-positive values keep the
		/// current time (0.8 s after Init).
		/// </summary>
		public void SetLongTime(float aTime) {
			if (0<aTime) {
				_btnLongTime = aTime/1000.0f;
			}
		}
		public void AddButton(gameSystem.SButton aButton) {
			if (_btnList != null) {
				_btnList.Add(aButton);
			}
		}

		public void ClearButton() {
			if (_btnList != null) {
				_btnList.Clear();
				}
		}

		/// <summary>
		/// Out-of-range indexes are ignored, but the button list must exist.
		/// </summary>
		public void HideButton(int iIndex, bool bHide = true){
			if (0 <= iIndex && iIndex < _btnList.Count) {
				gameSystem.SButton btn = _btnList[iIndex];
				btn.SetButtonHide (bHide);
			}
		}

		public void HideButtonAll(bool bHide = true) {

			for (int i = 0; i < _btnList.Count; ++i){
				HideButton(i, bHide);
			}
		}

		/// <summary>
		/// No range check here or in the other Change* methods, so the index must be valid.
		/// </summary>
		public void ChangeBtnPtn(int iIndex, int iPtn) {
			gameSystem.SButton btn = _btnList[iIndex];
			btn.SetButtonPtn (iPtn);
		}

		public void ChangeBtnName(int iIndex, string sName, int iFontSize = 22) {
			gameSystem.SButton btn = _btnList[iIndex];
			btn.SetButtonName(sName);
			btn.SetFontSize (iFontSize);
		}

		public void ChangeFontColor(int iIndex, int iColor) {
			gameSystem.SButton btn = _btnList[iIndex];
			btn.SetFontColor (iColor);
		}

		public void ChangeBtnColor(int iIndex, int iColor) {
			gameSystem.SButton btn = _btnList[iIndex];
			btn.SetButtonColor (iColor);
		}

		/// <summary>
		/// aX and aY are the item origin, and each button is offset from it. When iIndex is valid,
		/// only buttons whose Name equals that button's Name are drawn, so buttons that share a
		/// name are drawn together.
		/// </summary>
		public void DrawButton(int aX, int aY, int iIndex = -1) {
			if (_btnList != null) {
				Action<gameSystem.SButton> drawButton = (gameSystem.SButton aBtn) => {
					if (!aBtn.IsHidden) {

						if (0 <= iIndex && iIndex < _btnList.Count && _btnList[iIndex].Name != aBtn.Name) {
							return;
						}
						if (aBtn.Name != null) {
							// Named buttons with a pattern of 0 or more use mdButtonSystem. The
							// listed patterns pulse with AnimeScale, and all others use their
							// fixed ScaleX and ScaleY.
							if(0 <= aBtn.PtnNo) {
								switch(aBtn.PtnNo) {
									case 744:
									case 748:
									case 751:
									case 752:
									case 753:
									case 754:
									case 740:
									case 810:
										g.mdButtonSystem(aBtn.PtnNo, aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Name, aBtn.FontSize, aBtn.BtnColor, 100, aBtn.AnimeScale , aBtn.AnimeScale, aBtn.FontColor);
										break;

									default:
										g.mdButtonSystem(aBtn.PtnNo, aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Name, aBtn.FontSize, aBtn.BtnColor, 100, aBtn.ScaleX , aBtn.ScaleY, aBtn.FontColor);
										break;
								}
							}
							else {
								// Negative patterns choose the common button colour: -1 NORMAL, -2
								// RED, -3 BLUE. Any other negative pattern draws nothing.
								switch(aBtn.PtnNo) {
								case -1:
									g.mdButtonCommon(aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Width, aBtn.Name, aBtn.FontSize
										, -1
										, gameSystem.EZ_CMN_BTN.NORMAL
										, -1);
									break;
								case -2:
									g.mdButtonCommon(aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Width, aBtn.Name, aBtn.FontSize
										, -1
										, gameSystem.EZ_CMN_BTN.RED
										, -1);
									break;
								case -3:
									g.mdButtonCommon(aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Width, aBtn.Name, aBtn.FontSize
										, -1
										, gameSystem.EZ_CMN_BTN.BLUE
										, -1);
									break;
								}
							}
						}
						else {
							// An unnamed button is drawn as a plain sprite only when it has a
							// pattern.
							if(0 <= aBtn.PtnNo) {
								g.mdSpriteDraw(aBtn.PtnNo, aX + aBtn.PosX, aY + aBtn.PosY, aBtn.ScaleX, aBtn.ScaleY);
							}
						}
						// Each visible button's pulse advances once per DrawButton call, even when
						// nothing was drawn for it.
						aBtn.UpdateAnime();
					}
				};
				_btnList.ForEach((btn) => {
					drawButton(btn);
				});
			}
		}

		private void _setScrollInfo() {
			switch (_mode) {
				case ESelect.Normal: {
					// Normal mode scrolls until the content bottom meets the list bottom. For
					// example, 7 rows of 100 with _h 450 give 250.
					_scrollMax = (_itemCntY * _itemHeight) - _h;
					if (_scrollMax < 0) { _scrollMax = 0; }
					// Snapping trims the limit to a row multiple, then adds one row if the last
					// row's input area would be cut off. In the example, 250 is trimmed to 200,
					// the bottom of the last input is 600+100=700, and 200+450=650 is less than
					// 700, so the limit becomes 300.
					if (_isSnap == true && 0 < _scrollMax) {
						int iMod = _scrollMax % _itemHeight;
						if (0 < iMod) {
							_scrollMax -= iMod;
							int iBottom = (_itemHeight * (_itemCntY - 1) + _inputHeight);
							if (_scrollMax + _h < iBottom) {
								_scrollMax += _itemHeight;
							}
						}
					}
					break;
				}
				case ESelect.Top: {
					// Top mode allows every row, including the last, to reach the top edge.
					_scrollMax = (_itemCntY -1) * _itemHeight;
					if (_scrollMax < 0) { _scrollMax = 0; }
					break;
				}
			}
		}

		/// <summary>
		/// After this call, Run must not be used on a scrolling list, because it calls _dragCtrl
		/// unconditionally.
		/// </summary>
		public void Exit() {
			if (_dragCtrl != null) { 
				_dragCtrl.Exit();
				_dragCtrl = null;
			}
			if (_btnList != null) { 
				_btnList.Clear();
				_btnList = null;
			}
			SeActive = false;
		}
		public bool Run() {
			bool bActive = false;
			IsDrag = false;

			// Results are cleared on every call, so they are valid only for the call that set
			// them.
			Result = -1;
			LongResult = -1;
			ButtonResult = -1;
			// While sleeping, no input area is requested and nothing is reported.
			if (IsSleep) { return bActive; }
			g.mdInputAreaReq(_trg, _x, _altY, _w, _h);
			if (IsScroll) { 
				// ドラッグ
				if (_dragCtrl.Run() == true) { 
					_moveY = _dragCtrl.MoveY;
					_scrollPos += _moveY;
					int iAdjust = _itemHeight / 2;
					// Overscroll is limited to half a row at either end, and inertia stops when it
					// hits that limit.
					if (_scrollPos < -iAdjust) { 
						_scrollPos = -iAdjust;
						_dragCtrl.CancelInertis();
					}
					if (_scrollPos > _scrollMax + iAdjust) { 
						_scrollPos = _scrollMax + iAdjust;
						_dragCtrl.CancelInertis();
					}
					// Only direct dragging blocks taps. While gliding under inertia, taps are
					// still hit-tested below.
					if (_dragCtrl.IsInertis == false) { 
						IsDrag = true;
					}
				}
				else {
					// Without drag input, the code finds the distance back inside the bounds or to
					// the nearest row boundary. This row snap happens whether or not _isSnap is
					// set.
					int iYDist = 0;
					if (_scrollPos < 0) {
						iYDist = 0 - _scrollPos;
					}
					else if (_scrollMax < _scrollPos) {
						iYDist = _scrollMax - _scrollPos;
					}
					else {
						if ((_scrollPos % _itemHeight) != 0) {
							int iItemY = adjustItemY();
							iYDist = (iItemY * _itemHeight) - _scrollPos;
						}
					}
					// オートスクロール
					if (iYDist != 0) { 
						// Moves a quarter of the distance each call, and once that rounds to 0 it
						// moves the rest. A distance of 10 steps by 2, 2, 1, 1, 1 and then 3.
						int moveY = iYDist / 4;
						if (moveY == 0) {
							moveY = iYDist;
						}
						_scrollPos += moveY;
						if (moveY == 0) {
							_moveY = 0;
						}
					}
				}
			}
			if (IsDrag == false) { 
				bool bTrg = g.mdInputAreaIsTrg(_trg);
				bool bBtn = g.mdInputAreaIsBtn(_trg);

				if (bTrg || bBtn) { 
					int iPointX;
					int iPointY;
					// Negative coordinates return false early, with the results already cleared.
					g.mdInputAreaGetPos(out iPointX, out iPointY);
					if (iPointX < 0 || iPointY < 0) {
						return false;
					}
					// Converts the point to content coordinates. For example, with 200×100 cells
					// in 3 columns, scroll 100 and a point at (450,130), y becomes 230, so the
					// index is 2*3+2=8, and the cell-local point is (50,30).
					iPointX -= _x;
					iPointY -= _y;
					iPointY += _scrollPos;
					int iIndex = iPointY / _itemHeight * _itemCntX + iPointX / _itemWidth;
					// Rejects points past the grid's right edge or below the last row. Without
					// this, the index would wrap into another row.
					bool bActiveX = iPointX < _itemCntX * _itemWidth && iPointY < _itemCntY * _itemHeight;
					iPointX %= _itemWidth;
					iPointY %= _itemHeight;
					int iInputX = iPointX;
					int iInputY = _inputHeight;
					switch (_mode) {
					case ESelect.Normal: {
						break;
					}
					// In Top mode the selected item is tappable to _altItemH, while any other item
					// accepts only the rightmost _altItemW pixels, because iInputX must stay at 0
					// or above.
					case ESelect.Top: {
						if (iIndex == Select) {
							iInputY = _altItemH;
						}
						else {
							iInputX -= _itemWidth - _altItemW;
						}
						break;
					}
					}
					if (iPointX < _inputWidth && iPointY < iInputY && 0 <= iPointY && 0 <= iInputX && iIndex < _itemCnt && bActiveX) {
						// The press animation starts on the item under the point at the moment of
						// touch-down.
						if (g.mdInputAreaIsTrgOn(_trg) == true) { 
							_pushAnime = iIndex;
							PushAnimeCnt = 0;
						}
						// On release, the cell-local point is tested against each button, and the
						// first button that contains it sets ButtonResult.
						if (bTrg) { 
							switch (_mode) {
								case ESelect.Normal: {
									Result = iIndex;
									bActive = true;
									break;
								}
								case ESelect.Top: {
									Result = iIndex;
									bActive = true;
									break;
								}
							}
							_cencelLong();
							if (bActive) { 
								if (_btnList != null) { 
										for (int i = 0; i < _btnList.Count; ++i) { 
											if (_btnList[i].IsInside(iPointX, iPointY)) { 
												ButtonResult = i;
												break;
											}
										}
									}
								if(SeActive) {
									SoundEffect((int)SND_SE.SYS_301);
								}
							}
							else {
								g.CancelTutoTap();
							}
						}
						else if(bBtn) { 
							// A long tap needs IsLongTap set and no running menu tutorial. Moving
							// to another item restarts the timer.
							if (IsLongTap && !CMenuTutorial.IsRun) { 
								switch (_mode) {
									case ESelect.Normal: {
										if (iIndex == _btnIdx) { 
											_btnDelta += Time.deltaTime;
											if (_btnLongTime <= _btnDelta) { 
												// After the timer fires it is cleared, so a
												// continued hold fires again after each further
												// _btnLongTime.
												LongResult = iIndex;
												_cencelLong();
												bActive = true;
											}
										}
										else {
											_btnIdx = iIndex;
											_btnDelta = 0;
										}
										break;
									}
									case ESelect.Top: {
										if (iIndex == _btnIdx) { 
											_btnDelta += Time.deltaTime;
											if (_btnLongTime <= _btnDelta) { 
												LongResult = iIndex;
												_cencelLong();
												bActive = true;
											}
										}
										else {
											_btnIdx = iIndex;
											_btnDelta = 0;
										}
										break;
									}
								}
							}
						}
						else{
							// Any other input state inside the area, or any input outside it,
							// cancels the tutorial tap and the long-tap timer.
							g.CancelTutoTap();
							_cencelLong();
						}
					}
					else {
						g.CancelTutoTap();
						_cencelLong();
					}
				}
			}
			else {
				// Dragging cancels any long tap in progress.
				_cencelLong();
			}
			if (_mode == ESelect.Top) {
				// In Top mode the selection follows the row nearest the top. It is capped so it
				// cannot pass len-1; with one column that is the last item.
				int iItemY = (_scrollPos + (_itemHeight / 2)) / _itemHeight;
				// 上段時の選択位置対応
				int len = _itemCntY * _itemCntX - (_itemCntX - 1);
				if(_itemCnt < len) {
					len = _itemCnt;
				}
				if (len <= iItemY) {
					iItemY = len - 1;
				}
				
				// 選択が変更されたかチェックする
				if(Select != iItemY) {
					// 選択位置が変わるのでSelectCountを初期化
					_oldSelect = Select;
					// Changing the selection keeps the previous one and restarts _selCount, which
					// Draw counts up to DZ_SEL_TIME.
					Select = iItemY;
					_selCount = 0;
				}
			}

			return bActive;
		}


		private void _cencelLong() { 
			_btnIdx = -1;
			_btnDelta = 0.0f;
		}

		/// <summary>
		/// Picks the row before or after the current one when it lies within half a row. For
		/// positive positions the row before is always a full row or more away, so this rounds to
		/// the nearest row: with height 100, 130 gives row 1 and 160 gives row 2.
		/// </summary>
		private int adjustItemY() { 
			int iItemY = _scrollPos / _itemHeight;
			if ((_scrollPos % _itemHeight) != 0) {
				int iHeadY = iItemY - 1;
				int iEndY = iItemY + 1;
				int iHeadPos = iHeadY * _itemHeight;
				int iEndPos = iEndY * _itemHeight;
				int iHeadDist = Math.Abs(iHeadPos - _scrollPos);
				int iEndDist = Math.Abs(iEndPos - _scrollPos);
				int iAdjust = 0;
				if (iHeadDist < _itemHeight / 2) {
					iAdjust += 1;
				}
				if (iEndDist < _itemHeight / 2) {
					iAdjust += 2;
				}
				switch (iAdjust) {
					case 1: { iItemY = iHeadY; break;}
					case 2: { iItemY = iEndY; break;}
					case 3: { iItemY = iHeadDist < iEndDist ? iHeadY : iEndY; break;}
				}
				if (iItemY < 0) { iItemY = 0; }
				// The clamp uses the item count, not the row count.
				if (_itemCnt <= iItemY) { iItemY = _itemCnt - 1; }
			}
			return iItemY;
		}

		public void Draw() {
			if (IsSleep) { return; }

			// The press animation advances once per Draw and clears itself after PushAnimeMax (8)
			// frames.
			if(0 <= _pushAnime) {
				PushAnimeCnt++;
				if(PushAnimeMax <= PushAnimeCnt) {
					_pushAnime = -1;
					PushAnimeCnt = 0;
				}
			}

			g.mdClipBegin(ClipX, ClipY, ClipWidth, ClipHeight);
			int iItemIdx = 0;
			int iPosY = _y - _scrollPos;
			int iClipHead = ClipY;
			int iClipEnd = ClipY + ClipHeight;
			Vector2 vDest = new Vector2(_x, _y);
			float fDest = _x;
			vTmp = Vector2.Lerp(vTmp, vDest, 0.2f);

			for (int iY = 0; iY < _itemCntY && iItemIdx < _itemCnt; ++iY) {
				// A row is drawn if any part of it touches the clip span. A skipped row still
				// advances the item index by one full row of columns.
				if (iPosY <= iClipEnd && iClipHead <= iPosY + _itemHeight) {

					int iPosX;
					if (!bAnimActive) {
						iPosX = _x;
					} else {
						// A row with a positive wait holds its starting X, a row at 0 eases 20%
						// toward _x, and a row that was outside the clip (-1) jumps straight to _x
						// so it reappears in place.
						if(aiWaitCount[iY] == 0) {
							afTmp[iY] = Mathf.Lerp(afTmp[iY] , fDest , 0.2f);
						} else if(aiWaitCount[iY] < 0) {
							afTmp[iY] = fDest;
						}
						iPosX = Mathf.RoundToInt(afTmp[iY]);
                        aiWaitCount[iY] -= 1;
                        if(aiWaitCount[iY] < 0) { aiWaitCount[iY] = 0; }
					}
					for (int iX = 0; iX < _itemCntX && iItemIdx < _itemCnt; ++iItemIdx, ++iX) {
						// The delegate receives the item index, its top-left position, and whether
						// it is the current selection.
						_proc(iItemIdx, iPosX, iPosY, iItemIdx == Select);
						iPosX += _itemWidth;
					}
				}
				else {
					// アニメーション 待ち状態 なお、待ちの時は（-1になって）足されるため、表示されない
					aiWaitCount[iY] = -1;
					iItemIdx += _itemCntX;
				}
				iPosY += _itemHeight;
				
			}
			// _selCount stops at DZ_SEL_TIME, so callers can use it as a 0 to 6 ramp after each
			// selection change.
			if (IsStopCount == false) { 
				if ((_selCount += 1) > DZ_SEL_TIME) {
					_selCount = DZ_SEL_TIME;
				}
			}
			g.mdClipEnd();
			if (IsScroll && _isScrBarDisp) {
				int iBarX;
				if (!bAnimActive) {
					iBarX = _x;
				}
				else {
					iBarX = _x;
				}
				// Outside placement puts a non-negative gap to the right of the list, while a
				// negative gap shifts the bar left of _x. Inside placement insets from the right
				// edge, or from the left edge for a negative gap.
				if (_barInside == false) { 
					if (0 <= _scrBarGap) {
						iBarX += _w + _scrBarGap;
					}
					else if (_scrBarGap < 0) {
						iBarX += _scrBarGap;
					}
				}
				else {
					if (0 <= _scrBarGap) {
						iBarX += _w - _scrBarGap;
					}
					else if (_scrBarGap < 0) {
						iBarX += -_scrBarGap;
					}
				}
				int iBarY = _y + _offset;
				iBarY += _scrBarGapY;
				DrawScrollBar(iBarX, iBarY, _scrBarSize, _h, _scrollPos, _scrollMax);
			}
			// Counts only the Draw calls that were not skipped by sleep.
			DrawCnt ++;
		}


		public static void DrawScrollBar(int aX, int aY, int aSize, int aHeight, int aScrollPos, int aScrollMax) {
			// The thumb is scaled by visible over total length. For example, with hHeight 400 and
			// aScrollMax 400 the ratio is 0.5, the thumb is 200, and a scroll of 100 puts it 50
			// down.
			int hHeight = aSize + KEY_DIR_4;
			float fAnim = (float)hHeight / (float)(aScrollMax + hHeight);
			int iHeight = (int)(hHeight * fAnim);
			int iScroll = (int)(aScrollPos * fAnim);
			// Overscroll above the top shrinks the thumb instead of moving it. The steps after
			// this keep it inside the track and at least KEY_DIR_MAX long.
			if (iScroll < 0) {
				iHeight += iScroll;
				iScroll = 0;
			}
			if (hHeight < iScroll + iHeight) { 
				iHeight = hHeight - iScroll;
			}
			if (iHeight < KEY_DIR_MAX) {
				iHeight = KEY_DIR_MAX;
			}
			if (hHeight - KEY_DIR_MAX < iScroll) {
				iScroll = hHeight - KEY_DIR_MAX;
			}

			int iBarX = aX;
			int iBarY = aY + iScroll - 4;

			int distance = 0;
			// When the track is shorter than the list, both the track and the thumb are centred
			// vertically.
			if (aSize < aHeight) {
				distance = (aHeight - aSize)/2;
			}
			iBarY += distance;
			
			int iMidHeight;
			int iMidScale;
			// Both the track and the thumb are drawn as a top cap, a vertically stretched middle,
			// and a bottom cap.
			CalcScrollBar(KEY_DIR_4, aSize, out iMidHeight, out iMidScale);
			g.mdSpriteDraw(729, aX + 6, aY + distance);
			if (0 < iMidScale) {
				g.mdSpriteDraw(730, aX + 6, aY + KEY_DIR_4 + distance, 100, iMidScale);
			}
			g.mdSpriteDraw(731, aX + 6, aY + KEY_DIR_4 + iMidHeight + distance);
			CalcScrollBar(KEY_DIR_14, iHeight, out iMidHeight, out iMidScale);
			g.mdSpriteDraw(726, iBarX, iBarY);
			if (0 < iMidScale) {
				g.mdSpriteDraw(727, iBarX, iBarY + KEY_DIR_14, 100, iMidScale);
			}
			g.mdSpriteDraw(728, iBarX, iBarY + KEY_DIR_14 + iMidHeight);
		}

		/// <summary>
		/// The middle length is the height minus two caps, expressed as a percentage of the cap
		/// size. A cap of 10 and a height of 100 give a middle of 80 and a scale of 800. When the
		/// result is not positive, the callers skip drawing the middle.
		/// </summary>
		public static void CalcScrollBar(int aSize, int aHeight, out int aMidHeight, out int aMidScale) {
			aMidHeight = aHeight - (aSize + aSize);
			aMidScale = aMidHeight * 100 / aSize;
		}
		
		/// <summary>
		/// Requests the sound effect by number through the sound driver.
		/// </summary>
		private void SoundEffect(int aSeNo) {
			Velroren.SndDrv.se_req_num(aSeNo);
		}
	}

	private partial class CSlideList {
		public CSlideList() { }
		private static gameSystem g => Renvitor.Wk.game_system;
		public static readonly int DZ_SEL_TIME = 6;

		protected int _x;
		protected int _y;
		protected int _w;
		protected int _h;
		protected int _cx;
		protected int _clipX;
		protected int _clipY;
		protected int _clipWidth;
		protected int _clipHeight;
		protected int _dragX;
		protected int _dragY;
		protected int _dragWidth;
		protected int _dragHeight;
		protected int _gap;
		protected int _step;
		protected int _itemCnt;
		protected int _prevItemNo;
		protected int _trg;
		protected int _btnCnt;
		protected int _btnMax;
		protected int _scrollPos;
		protected int _scrollMax;
		protected int _moveX;
		protected int _drawCnt;
		protected int _select;
		protected int _oldSelect;
		protected int _selCount;
		protected gameSystem.SButton _arrowLeft;
		protected gameSystem.SButton _arrowRight;
		protected gameSystem.SlideListDraw _proc;
		protected gameSystem.CDragCtrl _dragCtrl;
		protected List<gameSystem.SButton> _btnList;
		/// <summary>
		/// One list of hidden flags per array slot.
		/// </summary>
		public List<bool>[] _btnHideList;
		/// <summary>
		/// One list of button positions per array slot.
		/// </summary>
		public List<Vector2>[] BtnPosList;
		protected int _pushAnime;

		public bool IsScroll { get { return 0 < _scrollMax; } }
		public bool IsDrag { get; private set; }
		public bool IsStopCount{ get; set; }
		public bool IsInertis {get{ if (_dragCtrl != null){return _dragCtrl.IsInertis;}else{return false;}}}
		public bool IsTrg {get; private set;}
		public bool IsLongTap {get; private set;}
		public int ButtonResult {get; private set;}
		public bool IsTrgArrowLeft {get; private set;}
		public bool IsTrgArrowRight {get; private set;}
		public int ItemNo {get; private set;}
		public int OldItem { get { return _prevItemNo; } }
		public int SelCount { get { return _selCount; } }
		/// <summary>
		/// The left arrow counts as active only when it has a pattern and the list is past item 0.
		/// </summary>
		private bool isActiveArrowLeft { get { return 0 <= _arrowLeft.PtnNo && 0 < ItemNo; } }
		private int iTmpNo;
	}
}
