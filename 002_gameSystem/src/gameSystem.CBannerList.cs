public partial class gameSystem {
    private partial class CBannerList {
        /// <summary>
        /// Picks the item the scroll position is closest to. If _scrollPos is an exact multiple of
        /// _step, ItemNo is returned unchanged. Otherwise only the neighbours ItemNo-1 and ItemNo+1
        /// are tested, and each qualifies when its slot lies within three quarters of a step of
        /// _scrollPos. Example: _step 100, ItemNo 3, _scrollPos 230; the previous slot at 200 is 30
        /// away (under 75), and the next slot at 400 is 170 away, so the result is 2. If neither
        /// neighbour qualifies, ItemNo is kept.
        /// </summary>
        private int adjustItemNo() {
            int iRt = ItemNo;
            if ((_scrollPos % _step) != 0) {
                int iPrev = iRt - 1;
                int iNext = iRt + 1;
                int iPrevPos = iPrev * _step;
                int iNextPos = iNext * _step;
                int iPrevDiffPos = System.Math.Abs(iPrevPos - _scrollPos);
                int iNextDiffPos = System.Math.Abs(iNextPos - _scrollPos);
                int iBit = 0;
                // Integer arithmetic: the product is divided after multiplying, so a _step of 10
                // gives a threshold of 7 and a _step of 100 gives 75.
                if (iPrevDiffPos < _step * 3 / 4) {
                    iBit = iBit | 0x1;
                }
                if (iNextDiffPos < _step * 3 / 4) {
                    iBit = iBit | 0x2;
                }
                switch (iBit) {
                    case 0x1:
                        iRt = iPrev;
                        break;
                    case 0x2:
                        iRt = iNext;
                        break;
                    case 0x3:
                        // When both neighbours qualify, the nearer one wins, and an exact tie goes
                        // to iNext.
                        iRt = (iPrevDiffPos < iNextDiffPos ? iPrev : iNext);
                        break;
                }
                // The clamping runs only in the unaligned branch and keeps the result within
                // 0.._itemCnt-1. With _itemCnt at 0, the second clamp leaves -1.
                if (iRt < 0) {
                    iRt = 0;
                }
                if (_itemCnt <= iRt) {
                    iRt = _itemCnt - 1;
                }
            }
            return iRt;
        }
        /// <summary>
        /// Advances one frame of the banner. It steps the push animation, draws the items through
        /// _proc inside the clip rectangle, then draws the pulsing arrows and the page indicator
        /// circles, and finally counts the frame in _drawCnt.
        /// </summary>
        public void Draw() {
            //	ボタン更新
            if (0 < PushAnimeCnt) {
                // PushAnimeCnt stays at 0 until something sets it positive. From then on it counts
                // up once per Draw and drops back to 0 on reaching PushAnimeMax.
                PushAnimeCnt++;
                if (PushAnimeMax <= PushAnimeCnt) {
                    PushAnimeCnt = 0;
                }
            }

            // Everything _proc draws is clipped to the rectangle set by SetClipArea, and the clip
            // is closed again before the arrows and circles are drawn.
            g.mdClipBegin(_clipX, _clipY, _clipWidth, _clipHeight);

            int iClipL = _clipX;
            int iClipR = iClipL + _clipWidth;
            // Item i starts at _x - _scrollPos + i * _step. When _scrollPos equals ItemNo * _step,
            // the current item sits exactly at _x. Example: _x 100, _step 300, _scrollPos 600 puts
            // item 2 at 100 and item 0 at -500.
            int x = _x - _scrollPos;
            for (int i = 0; i < _itemCnt; ++i) {
                // _proc is called for every item whose span overlaps [iClipL, iClipR], and also
                // for every item lying wholly left of the clip. Only items starting beyond iClipR
                // are skipped. The loop visits all _itemCnt items.
                if (((x <= iClipR) && (iClipL <= (x + _step))) 
                    || ((x + _step) < iClipL)) {
                    _proc(i, x, _y);
                }
                x += _step;
            }

            g.mdClipEnd();

            _arrowLeft.UpdateAnime();
            _arrowRight.UpdateAnime();

            // iTri is the number of frames in 500 ms. At 60 FPS a frame lasts about 16.67 ms, so
            // iTri is 30. fRt climbs from 0 toward 1 over that cycle.
            int iTri = (int)(500.0f / (1000.0f / Renvitor.Def.FPS));
            int iWid = KEY_DIR_4;
            float fRt = (float)(_drawCnt % iTri) / (float)iTri;
            // The factors of 180 cancel, so this is fRt * π in radians. The sine therefore rises
            // from 0 to 1 and falls back, and iOfs swings between 0 and KEY_DIR_4 twice a second
            // at 60 FPS.
            double fDeg = fRt * 180.0f * System.Math.PI / 180.0;
            int iOfs = (int)(System.Math.Sin(fDeg) * iWid);
            // The left arrow is pushed further left and the right arrow further right by the same
            // offset, so the two pulse outward together.
            if (isActiveArrowLeft) {
                DrawArrow(_arrowLeft.PtnNo, _arrowLeft.PosX - iOfs, _arrowLeft.PosY, _arrowLeft.AnimeScale);
            }
            if (isActiveArrowRight) {
                DrawArrow(_arrowRight.PtnNo, _arrowRight.PosX + iOfs, _arrowRight.PosY, _arrowRight.AnimeScale);
            }

            DrawCircle();

            _drawCnt++;
        }
        /// <summary>
        /// Keeps a scaled arrow centred on its unscaled position. Example: a width of 62 at scale
        /// 120 becomes 74, which is 12 wider, so aX moves 6 to the left; the height is handled the
        /// same way. At scale 100 the pattern size is not looked up at all.
        /// </summary>
        private void DrawArrow(int aPtnNo, int aX, int aY, int aAnimeScale) {
            if (aAnimeScale != 100) {
                var gl = g.gameLibWork;
                int w = g.get_ptn_width(gl, aPtnNo);
                int h = g.get_ptn_height(gl, aPtnNo);
                int xl = (w * aAnimeScale / 100);
                xl = xl - w;
                aX -= (xl / 2);
                int yl = (h * aAnimeScale / 100);
                yl = yl - h;
                aY -= (yl / 2);
            }
            g.mdSpriteDraw(aPtnNo, aX, aY, aAnimeScale, aAnimeScale);
        }
        public void SetArrow(int iOfs = 64) {
            // Forwards fixed pattern numbers and a fixed 62 x 104 size to the full overload, with
            // only the horizontal gap left to the caller.
            SetArrow(828, 827, 62, 104, iOfs);
        }
        public void SetArrow(int aLeftPtn, int aRightPrn, int aWidth, int aHeight, int aOffset) {
            // Both arrows take their places from the current _x, _y, _w and _h, so SetPos must
            // already have run. The left arrow's right edge lands aOffset before _x, and the right
            // arrow starts aOffset past the banner's right edge.
            int x = _x - aWidth - aOffset;
            // Centres the arrows vertically on the banner. Example: _y 100, _h 200 and aHeight 104
            // give 100 + 100 - 52 = 148.
            int y = _y + (_h / 2) - (aHeight / 2);
            _arrowLeft.Init(x, y, aWidth, aHeight, aLeftPtn, null, KEY_DIR_20);
            x = _x + _w + aOffset;
            _arrowRight.Init(x, y, aWidth, aHeight, aRightPrn, null, KEY_DIR_20);
        }
        /// <summary>
        /// Moves the selection one item forward without touching _scrollPos. The old index is
        /// remembered in _prevItemNo and the new one is mirrored into iTmpNo. On the last item it
        /// returns false and nothing changes, because there is no wrap-around.
        /// </summary>
        public bool NextItem() {
            if (ItemNo < (_itemCnt - 1)) {
                _prevItemNo = ItemNo;
                ItemNo = ItemNo + 1;
                iTmpNo = ItemNo;
                return true;
            }
            return false;
        }
        /// <summary>
        /// The mirror of NextItem: at item 0 it returns false and leaves the state alone.
        /// </summary>
        public bool PrevItem() {
            if (0 < ItemNo) {
                _prevItemNo = ItemNo;
                ItemNo = ItemNo - 1;
                iTmpNo = ItemNo;
                return true;
            }
            return false;
        }
        /// <summary>
        /// A direct reset also zeroes the scroll position and the previous index, so the banner
        /// jumps straight to item 0. Otherwise _scrollPos is left as it is and the item being left
        /// is kept in _prevItemNo.
        /// </summary>
        public void ResetItem(bool aIsDirect) {
            if (aIsDirect == true) {
                _scrollPos = 0;
                _prevItemNo = 0;
            }
            else {
                _prevItemNo = ItemNo;
            }
            ItemNo = 0;
        }
        /// <summary>
        /// Jumps to an item with no scrolling: _scrollPos becomes an exact multiple of _step, so
        /// adjustItemNo then returns ItemNo unchanged. Example: item 2 with a _step of 300 gives
        /// _scrollPos 600. An index outside 0.._itemCnt-1 is silently ignored.
        /// </summary>
        public void SetItem(int aItemNo) {
            if ((0 <= aItemNo) && (aItemNo < _itemCnt)) {
                ItemNo = aItemNo;
                _prevItemNo = ItemNo;
                _scrollPos = (ItemNo * _step);
            }
        }
        public void SetPos(float fX, float fY) {
            // Only the origin changes. The clip, drag and arrow rectangles were computed from _x
            // and _y when they were set, so call them again after moving.
            _x = UnityEngine.Mathf.RoundToInt(fX);
            _y = UnityEngine.Mathf.RoundToInt(fY);
        }
        public void SetClipArea(int aOffsetX, int aOffsetY) {
            // Grows the banner rectangle by the offset on every side. Example: _x 100, _w 400 and
            // an offset of 20 give _clipX 80 and _clipWidth 440.
            _clipX = _x - aOffsetX;
            _clipY = _y - aOffsetY;
            _clipWidth = _w + (aOffsetX * 2);
            _clipHeight = _h + (aOffsetY * 2);
        }
        public void SetDragArea(int aOffsetX, int aOffsetY) {
            _dragX = _x - aOffsetX;
            _dragY = _y - aOffsetY;
            _dragWidth = _w + (aOffsetX * 2);
            _dragHeight = _h + (aOffsetY * 2);
            // Without a drag controller the area is only stored; when one exists it receives the
            // same rectangle.
            if (_dragCtrl != null) {
                _dragCtrl.SetArea(_dragX, _dragY, _dragWidth, _dragHeight);
            }
        }
        public void SetLongTime(float aTime) {
            if (0.0f < aTime) {
                // Treats aTime as milliseconds and converts it to whole frames, truncating.
                // Example: 500 at 60 FPS gives 30 and 100 gives 6. Zero or negative times leave
                // _btnMax unchanged.
                _btnMax = (int)(aTime / (1000.0f / Renvitor.Def.FPS));
            }
        }
        /// <summary>
        /// Keeps parallel lists aligned. The button goes into _btnList, and every per-item list in
        /// _btnHideList and BtnPosList gains an entry at the same index: false (not hidden) and the
        /// button's starting position.
        /// </summary>
        public void AddButton(SButton aButton) {
            if (_btnList != null) {
                _btnList.Add(aButton);
            }
            if (_btnHideList != null) {
                for (int i = 0; i < _btnHideList.Length; i++)
                    _btnHideList[i].Add(false);
            }
            if (BtnPosList != null) {
                for (int i = 0; i < BtnPosList.Length; i++)
                    BtnPosList[i].Add(new UnityEngine.Vector2(aButton.PosX, aButton.PosY));
            }
        }
        /// <summary>
        /// Clears the button list and every per-item cache together, so the indices shared by
        /// AddButton stay consistent.
        /// </summary>
        public void ClearButton() {
            if (_btnList != null) {
                _btnList.Clear();
            }
            if (_btnHideList != null) {
                for (int i = 0; i < _btnHideList.Length; i++)
                    _btnHideList[i].Clear();
            }
            if (BtnPosList != null) {
                for (int i = 0; i < BtnPosList.Length; i++)
                    BtnPosList[i].Clear();
            }
        }

        public void SetButtonPos(int iIndex, int iX, int iY) {
            if ((0 <= iIndex) && (iIndex < _btnList.Count)) {
                // The element is read into a local, changed and written back at the same index,
                // which keeps the change in the list even if SButton is a value type. The other
                // per-button setters follow the same pattern.
                SButton btn = _btnList[iIndex];
                btn.SetButtonPos(iX, iY);
                _btnList[iIndex] = btn;
            }
        }
        public void SetButtonScale(int iIndex, int iX, int iY) {
            if ((0 <= iIndex) && (iIndex < _btnList.Count)) {
                SButton btn = _btnList[iIndex];
                btn.SetButtonScale(iX, iY);
                _btnList[iIndex] = btn;
            }
        }
        public void SetButtonFontSize(int iIndex, int iSize) {
            if ((0 <= iIndex) && (iIndex < _btnList.Count)) {
                SButton btn = _btnList[iIndex];
                btn.SetFontSize(iSize);
                _btnList[iIndex] = btn;
            }
        }
        /// <summary>
        /// Changes the hidden flag on the button itself. The per-item cache in _btnHideList is only
        /// written when iIdx names a valid item, and the default of -1 leaves the cache untouched.
        /// </summary>
        public void HideButton(int iIndex, bool bHide = true, int iIdx = -1) {
            if ((0 <= iIndex) && (iIndex < _btnList.Count)) {
                SButton btn = _btnList[iIndex];
                btn.SetButtonHide(bHide);
                _btnList[iIndex] = btn;
                // cacheを書き換えるようにする
                if (iIdx != -1 && iIdx >= 0 && iIdx < _itemCnt)
                    _btnHideList[iIdx][iIndex] = bHide;
            }
        }
        public void HideButtonAll(bool bHide = true) {
            // Passes no item index, so only the buttons change and the _btnHideList caches keep
            // their old values.
            for (int i = 0; i < _btnList.Count; i++)
                HideButton(i, bHide);
        }
        /// <summary>
        /// Draws every non-hidden button offset by (aX, aY), choosing a renderer by what the button
        /// carries. A name with a pattern of 0 or more uses mdButtonSystem. A name with a negative
        /// pattern uses mdButtonCommon with the button width and the RED style. A pattern with no
        /// name is a plain sprite. A button with neither draws nothing.
        /// </summary>
        public void DrawButton(int aX, int aY) {
            if (_btnList != null) {
                var drawButton = new System.Action<SButton>((SButton aBtn) => {
                    if (!aBtn.IsHidden) {
                        if (aBtn.Name != null) {
                            if (0 <= aBtn.PtnNo) {
                                // The five listed pattern numbers pass -13172736 as the final
                                // argument to mdButtonSystem, while every other pattern passes -1.
                                switch (aBtn.PtnNo) {
                                    case 740:
                                    case 744:
                                    case 748:
                                    case 752:
                                    case 810:
                                        g.mdButtonSystem(aBtn.PtnNo, aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Name, aBtn.FontSize, -1, 100, aBtn.ScaleX, aBtn.ScaleY, -13172736);
                                        break;
                                    default:
                                        g.mdButtonSystem(aBtn.PtnNo, aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Name, aBtn.FontSize, -1, 100, aBtn.ScaleX, aBtn.ScaleY, -1);
                                        break;
                                }
                            }
                            else {
                                g.mdButtonCommon(aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Width, aBtn.Name, aBtn.FontSize, -1, EZ_CMN_BTN.RED);
                            }
                        }
                        else {
                            if (0 <= aBtn.PtnNo) {
                                g.mdSpriteDraw(aBtn.PtnNo, aX + aBtn.PosX, aY + aBtn.PosY, aBtn.ScaleX, aBtn.ScaleY);
                            }
                        }
                    }
                });
                _btnList.ForEach((btn) => {
                    drawButton(btn);
                });
            }
        }
        public void SetBtnText(int iIndex, string strText) {
            // Out-of-range indices are ignored, as in the other per-button setters.
            int count = _btnList.Count;
            if ((0 <= iIndex) && (iIndex < count)) {
                SButton btn = _btnList[iIndex];
                btn.SetButtonName(strText);
                _btnList[iIndex] = btn;
            }
        }
        private void SoundEffect(int aSeNo) {
            Velroren.SndDrv.se_req_num(aSeNo);
        }

        // 丸表示
        public void SetCircle(bool aEnable, bool aIsPush, int aOffsetY, int aW, int aH, int aPad, int aPtnOn, int aPtnOff) {
            // Only stores the settings; DrawCircle reads them on every Draw. aIsPush is kept in
            // CirclePushEnable and is not read by any code here.
            CircleEnable = aEnable;
            CirclePushEnable = aIsPush;
            _iCircleOffsetY = aOffsetY;
            _iCircleW = aW;
            _iCircleH = aH;
            _iCirclePad = aPad;
            _iCirclePtnOn = aPtnOn;        
            _iCirclePtnOff = aPtnOff;
        }

        /// <summary>
        /// Draws one indicator per item in a row centred under the banner, with the current ItemNo
        /// using the "on" pattern. Example: 5 items, each 20 wide with a gap of 10, give a row 140
        /// wide, starting 70 left of the banner's centre.
        /// </summary>
        private void DrawCircle() {
            if (CircleEnable) {
                int x = _x + (_w / 2);
                int y = _y + _h + _iCircleOffsetY;
                int num = _itemCnt;
                int w = num * _iCircleW + (num - 1) * _iCirclePad;
                int xx = x - (w / 2);
                for (int i = 0; i < num; ++i) {
                    int ptn = (ItemNo == i) ? _iCirclePtnOn : _iCirclePtnOff;
                    // The scale is a percentage of the sprite's own size. Example: a 40-pixel-wide
                    // sprite drawn at _iCircleW 20 gets an X scale of 50.
                    g.mdSpriteDraw(ptn, xx, y, _iCircleW * 100 / g.mdGetSpriteW(ptn), _iCircleH * 100 / g.mdGetSpriteH(ptn));
                    xx += _iCircleW + _iCirclePad;
                }
            }
        }
    }
    /// <summary>
    /// A drawable element with a small state machine. Move* calls record a target and start a tween
    /// from the current value, but only while Idle. MoveStart switches to Move. Run, called once
    /// per frame, advances the tween, snaps to the target at the end and handles area input. Draw
    /// hands the position, alpha and frame counter to the draw callback unless the widget is
    /// hidden.
    /// </summary>
    private class CWidget {
        public enum EState {
            Idle
            , Move
            , Hide
            , Detail
        }
        public CWidget(WidgetDraw aDrawProc, int aX, int aY, int aW, int aH, float aAlpha = 1.0f) {
            _state = EState.Idle;
            _execCnt = 0;
            _x = aX;
            _y = aY;
            _w = aW;
            _h = aH;
            _alpha = aAlpha;
            _ix = aX;
            _iy = aY;
            _ia = aAlpha;
            // Targets start equal to the current values, so MoveStart does nothing until a MoveX,
            // MoveY or MoveAlpha call sets a different target.
            _tx = _x;
            _ty = _y;
            _ta = _alpha;
            _xMove = new SMoveTarget();
            _yMove = new SMoveTarget();
            _alphaMove = new SMoveTarget();
            _proc = aDrawProc;
            _trg = 0;
            IsInput = false;
            InputX = 0;
            InputY = 0;
        }

        public EState State {
            get { return _state; }
        }
        public int X {
            get { return _x; }
        }
        public int Y {
            get { return _y; }
        }
        public float Alpha {
            get { return _alpha; }
        }
        public int InitX {
            get { return _ix; }
        }
        public int InitY {
            get { return _iy; }
        }
        public float InitAlpha {
            get { return _ia; }
        }
        public bool IsInput { get; private set; }
        public int InputX { get; private set; }
        public int InputY { get; private set; }
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }

        /// <summary>
        /// Restores the constructor's position and alpha only. The state and the stored targets are
        /// not touched, and during Move the next Run overwrites the position from the tweens.
        /// </summary>
        public void Reset() {
            _x = _ix;
            _y = _iy;
            _alpha = _ia;
        }

        public void MoveXY(int aX, int aY, SMoveTarget.EMove aType = SMoveTarget.EMove.Linear) {
            MoveX(aX, aType);
            MoveY(aY, aType);
        }
        public void MoveX(int aX, SMoveTarget.EMove aType = SMoveTarget.EMove.Linear) {
            // Ignored unless Idle and the target differs from the current _x. The tween starts
            // from the current value, but nothing moves until MoveStart.
            if ((_state == EState.Idle) && (_x != aX)) {
                _tx = aX;
                _xMove.Init(_x, aType);
            }
        }
        public void MoveY(int aY, SMoveTarget.EMove aType = SMoveTarget.EMove.Linear) {
            if ((_state == EState.Idle) && (_y != aY)) {
                _ty = aY;
                _yMove.Init(_y, aType);
            }
        }
        public void MoveAlpha(float aAlpha, SMoveTarget.EMove aType = SMoveTarget.EMove.Linear) {
            if ((_state == EState.Idle) && (_alpha != aAlpha)) {
                _ta = aAlpha;
                _alphaMove.Init(_alpha, aType);
            }
        }
        /// <summary>
        /// Each channel whose target differs from its current value receives the move time. The
        /// state becomes Move if at least one channel differs; otherwise the widget stays Idle.
        /// </summary>
        public void MoveStart(float aMoveTime = 1.0f) {
            if (_state == EState.Idle) {
                if (_x != _tx) {
                    _xMove.MoveTime(aMoveTime);
                    _state = EState.Move;
                }
                if (_y != _ty) {
                    _yMove.MoveTime(aMoveTime);
                    _state = EState.Move;
                }
                if (_alpha != _ta) {
                    _alphaMove.MoveTime(aMoveTime);
                    _state = EState.Move;
                }
            }
        }
        /// <summary>
        /// Ends a move at once: the values snap to their targets, the state returns to Idle and the
        /// tweens are cleared. Outside Move it does nothing.
        /// </summary>
        public void MoveSkip() {
            if (_state == EState.Move) {
                _x = _tx;
                _y = _ty;
                _alpha = _ta;
                _state = EState.Idle;
                _xMove.Clear();
                _yMove.Clear();
                _alphaMove.Clear();
            }
        }
        /// <summary>
        /// Works only while Idle. An alpha outside 0..1, including the default -1, leaves the
        /// current alpha as it is. The targets are not updated.
        /// </summary>
        public void SetDisp(int aX, int aY, float aAlpha = -1.0f) {
            if (_state == EState.Idle) {
                _x = aX;
                _y = aY;
                if ((0.0f <= aAlpha) && (aAlpha <= 1.0f)) {
                    _alpha = aAlpha;
                }
            }
        }

        /// <summary>
        /// Can interrupt a move. While hidden, Run does not advance the tweens, and Show returns to
        /// Idle from wherever the values stopped.
        /// </summary>
        public void Hide() {
            if (_state != EState.Hide) {
                _state = EState.Hide;
            }
        }
        public void Show() {
            if (_state == EState.Hide) {
                _state = EState.Idle;
            }
        }
        public void Detail() {
            if (_state != EState.Detail) {
                _state = EState.Detail;
            }
        }
        public bool IsState(EState aState) {
            return _state == aState;
        }
        public void SetState(EState eState) {
            if (_state != eState) {
                _state = eState;
            }
        }
        public void InputTrg(int aTrg) {
            // Trigger codes outside KEY_DIR_0..KEY_DIR_31 are stored as 0, and Run skips all input
            // handling while the trigger is 0.
            if ((KEY_DIR_0 <= aTrg) && (aTrg <= KEY_DIR_31)) {
                _trg = aTrg;
            }
            else {
                _trg = 0;
            }
        }

        /// <summary>
        /// Returns true once the widget has settled (Idle, Detail or Hide) and false while it is
        /// still moving. IsInput is cleared at the start of every call, so it reports only this
        /// frame's touch.
        /// </summary>
        public bool Run() {
            bool fRt = false;
            IsInput = false;
            switch (_state) {
            case EState.Idle:
            case EState.Detail:
                if (_trg != 0) {
                    // The input area follows the drawn position, including OffsetX and OffsetY,
                    // and is requested again on every Run while the trigger is set.
                    g.mdInputAreaReq(_trg, _x + OffsetX, _y + OffsetY, _w, _h);
                    if (g.mdInputAreaIsTrg(_trg)) {
                        int x;
                        int y;
                        g.mdInputAreaGetPos(out x, out y);
                        // A negative coordinate means there is no usable position. The break skips
                        // the assignment of true, so Run returns false even though the widget is
                        // Idle.
                        if ((x < 0) || (y < 0)) {
                            IsInput = false;
                            fRt = false;
                            break;
                        }
                        // The input position is measured from _x and _y without the offset.
                        // Example: _x 100, OffsetX 20 and a touch at 130 give InputX 30, although
                        // the touch is 10 pixels inside the drawn area.
                        InputX = x - _x;
                        InputY = y - _y;
                        IsInput = true;

                    }
                }
                fRt = true;
                break;
            case EState.Hide:
                fRt = true;
                break;
            case EState.Move:
                // Each tween is stepped toward its target once per Run. The positions are
                // truncated to int, while alpha stays a float.
                _x = (int)_xMove.Move(_tx);
                _y = (int)_yMove.Move(_ty);
                _alpha = _alphaMove.Move(_ta);
                if ((_xMove.IsMove == false)
                    && (_yMove.IsMove == false)
                    && (_alphaMove.IsMove == false)) {
                    MoveSkip();
                    // After snapping to the targets, control falls into the Idle handling, so the
                    // frame a move finishes also checks input and returns true.
                    goto case EState.Idle;
                }
                break;
            }

            // _execCnt counts every Run in every state and is passed to the draw callback as its
            // frame counter.
            _execCnt++;

            return fRt;
        }

        public void Draw() {
            // Idle, Move and Detail all draw the same way, at the offset position; only Hide draws
            // nothing.
            switch (_state) {
            case EState.Idle:
                _proc(this, _x + OffsetX, _y + OffsetY, _alpha, _execCnt);
                break;
            case EState.Move:
                _proc(this, _x + OffsetX, _y + OffsetY, _alpha, _execCnt);
                break;
            case EState.Hide:
                break;
            case EState.Detail:
                _proc(this, _x + OffsetX, _y + OffsetY, _alpha, _execCnt);
                break;
            }
        }

        private EState _state;
        private int _execCnt;
        private int _x;
        private int _y;
        private int _w;
        private int _h;
        private float _alpha;
        private int _ix;
        private int _iy;
        private float _ia;
        private int _tx;
        private int _ty;
        private float _ta;
        private SMoveTarget _xMove;
        private SMoveTarget _yMove;
        private SMoveTarget _alphaMove;
        private WidgetDraw _proc;
        private int _trg;

        /// <summary>
        /// Resolves the game system on every access instead of caching it.
        /// </summary>
        static private gameSystem g => Renvitor.Wk.game_system;
    }
    /// <summary>
    /// Steps an IEnumerator by hand, one Exec call per frame. The inner enumerator is wrapped by
    /// _coExec, which reads its yielded CoReturn* objects, or a Unity WaitForSeconds, as wait
    /// commands. Any other yielded value, including null, simply costs one step.
    /// </summary>
    public class CCoroutine {
        private System.Collections.IEnumerator mIe;
        public CCoroutine(System.Collections.IEnumerator aIe = null) {
            // With the default null, the wrapper finishes at once and Exec returns false.
            Set(aIe, true);
        }

        /// <summary>
        /// Replaces any current coroutine. Iterator bodies only run on MoveNext, so with aIsExec
        /// false the inner code does not start until the first Exec. With true, its first step runs
        /// here.
        /// </summary>
        public void Set(System.Collections.IEnumerator aIe, bool aIsExec = true) {
            mIe = _coExec(aIe);
            if (aIsExec == true) {
                mIe.MoveNext();
            }
        }

        // ture == 実行中
        public bool Exec() {
            // Each call advances one step. It returns false once the wrapped coroutine has ended,
            // or if none was set.
            if (mIe != null) {
                return mIe.MoveNext();
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Runs the inner enumerator and turns each yielded command into a number of null yields.
        /// Whatever was yielded, one more null follows at the end of each loop pass, so every inner
        /// step costs at least one Exec call.
        /// </summary>
        private System.Collections.IEnumerator _coExec(System.Collections.IEnumerator aIe) {
            if (aIe != null) {
                while (aIe.MoveNext() == true) {
                    var obj = aIe.Current;

                    if (obj != null) {
                        var tp = obj.GetType();

                        //	一定フレーム待つ
                        if (tp == typeof(CoReturnWaitForFrames)) {
                            int iWaitFrame = ((CoReturnWaitForFrames)obj).WaitFrame;
                            // Combined with the trailing yield, Wait(n) costs n + 1 Exec calls.
                            // Example: for Wait(3), the call in which the inner code yielded
                            // returns first, then three more calls pass, and the inner code
                            // resumes on the fourth call after that. Wait(0) resumes on the very
                            // next call.
                            while (0 < iWaitFrame--) {
                                yield return null;
                            }
                        }
                        else if (tp == typeof(CoReturnWaitForSeconds)) {
                            var secObj = (CoReturnWaitForSeconds)obj;
                            float fWait = secObj.WaitSeconds;
                            var del = secObj.Delg;
                            var op = secObj.Op;
                            // The delegate counts as already satisfied when the operator is Nil or
                            // no delegate was given. Otherwise it is polled once now and again on
                            // each new frame until it first returns true, after which the result
                            // sticks. And needs both the time and the delegate, Or needs either,
                            // and Nil needs the time only. With Or and no delegate the wait ends
                            // at once.
                            bool delResult = (op == EOp.Nil || del == null);
                            if (!delResult && del != null) {
                                delResult |= del();
                            }
                            while (true) {
                                if (op == EOp.And) {
                                    if (fWait <= 0.0f && delResult) {
                                        break;
                                    }
                                }
                                else if (op == EOp.Or) {
                                    if (fWait <= 0.0f || delResult) {
                                        break;
                                    }
                                }
                                else {
                                    if (fWait <= 0.0f) {
                                        break;
                                    }
                                }
                                float t = UnityEngine.Time.frameCount;
                                yield return null;
                                // Time is subtracted only when Unity's frame counter has advanced,
                                // so extra Exec calls within one engine frame do not shorten the
                                // wait.
                                if (UnityEngine.Time.frameCount > t) {
                                    if (!delResult && del != null) {
                                        delResult |= del();
                                    }
                                    fWait -= UnityEngine.Time.deltaTime;
                                }
                            }
                        }
                        else if (tp == typeof(UnityEngine.WaitForSeconds)) {
                            //	時間待ち
                            UnityEngine.WaitForSeconds wfs = (UnityEngine.WaitForSeconds)obj;
                            // Reads the duration from WaitForSeconds through reflection on its
                            // non-public instance field "m_Seconds", then counts it down by
                            // deltaTime, advancing only once per engine frame as above.
                            var accessor = typeof(UnityEngine.WaitForSeconds).GetField("m_Seconds", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.NonPublic);
                            var fValue = (float)accessor.GetValue(wfs);

                            while (0.0f < fValue) {
                                float t = UnityEngine.Time.frameCount;
                                yield return null;
                                if (UnityEngine.Time.frameCount > t) {
                                    fValue -= UnityEngine.Time.deltaTime;
                                }
                            }
                        }

                        //	条件が成立するまで待つ
                        else if (tp == typeof(CoReturnWaitTrue)) {
                            System.Func<bool> adelg = ((CoReturnWaitTrue)obj).Delg;
                            // The condition is tested straight away. If it is already true, only
                            // the trailing yield is spent; otherwise one null is yielded per false
                            // result.
                            while (adelg() == false) {
                                yield return null;
                            }
                        }

                        //	条件が成立しなくなるまで待つ
                        else if (tp == typeof(CoReturnWaitFalse)) {
                            System.Func<bool> bdelg = ((CoReturnWaitFalse)obj).Delg;
                            while (bdelg() == true) {
                                yield return null;
                            }
                        }

                        //	別のCoroutineの実行開始
                        else if (tp == typeof(CoReturnStartCoroutine)) {
                            // The child goes through _coExec as well, so its own wait commands are
                            // honoured, and the parent yields once for each child step. Any Change
                            // issued inside the child assigns mIe and so replaces the whole
                            // top-level coroutine.
                            System.Collections.IEnumerator cCol = _coExec(((CoReturnStartCoroutine)obj).Enum);
                            while (cCol.MoveNext() == true) {
                                yield return null;
                            }
                        }

                        //	実行中のCoroutineを書き換え
                        else if (tp == typeof(CoReturnChangeCoroutine)) {
                            // The running iterator is abandoned: this call still reaches the
                            // trailing yield and Exec returns true, and the next Exec starts the
                            // new coroutine from its beginning.
                            mIe = _coExec(((CoReturnChangeCoroutine)obj).Enum);
                        }
                    }

                    yield return null;
                }
            }
        }
        public static CoReturnWaitForFrames Wait(int aWaitFrame = 0) {
            return new CoReturnWaitForFrames() {
                WaitFrame = aWaitFrame
            };
        }
        public static CoReturnWaitForFrames WaitSeconds(float aWaitSeconds = 0.0f) {
            return new CoReturnWaitForFrames() {
                WaitFrame = (int)(aWaitSeconds * 60.0f)
            };
        }
        public static CoReturnWaitForSeconds Seconds(float aWaitSeconds = 0.0f, System.Func<bool> aDelg = null, EOp aOp = EOp.Nil) {
            return new CoReturnWaitForSeconds() {
                WaitSeconds = aWaitSeconds,
                Delg = aDelg,
                Op = aOp
            };
        }
        public static CoReturnWaitTrue WaitTrue(System.Func<bool> aDelg) {
            return new CoReturnWaitTrue() {
                Delg = aDelg
            };
        }
        public static CoReturnWaitFalse WaitFalse(System.Func<bool> aDelg) {
            return new CoReturnWaitFalse() {
                Delg = aDelg
            };
        }
        public static CoReturnStartCoroutine Start(System.Collections.IEnumerator aEnum) {
            return new CoReturnStartCoroutine() {
                Enum = aEnum
            };
        }
        public static CoReturnChangeCoroutine Change(System.Collections.IEnumerator aEnum) {
            return new CoReturnChangeCoroutine() {
                Enum = aEnum
            };
        }
        /// <summary>
        /// _coExec matches these commands by exact runtime type, so an instance of a subclass is
        /// treated as an unknown value and costs a single step.
        /// </summary>
        public class CoReturnWaitForFrames {
            public int WaitFrame { get; set; }
            public CoReturnWaitForFrames() {
            }
        }
        public class CoReturnWaitForSeconds {
            public float WaitSeconds { get; set; }
            public System.Func<bool> Delg { get; set; }
            public EOp Op { get; set; }
            public CoReturnWaitForSeconds() {
            }
        }
        public class CoReturnWaitTrue {
            public System.Func<bool> Delg { get; set; }
            public CoReturnWaitTrue() {
            }
        }
        public class CoReturnWaitFalse {
            public System.Func<bool> Delg { get; set; }
            public CoReturnWaitFalse() {
            }
        }
        public class CoReturnStartCoroutine {
            public System.Collections.IEnumerator Enum { get; set; }
            public CoReturnStartCoroutine() {
            }
        }
        public class CoReturnChangeCoroutine {
            public System.Collections.IEnumerator Enum { get; set; }
            public CoReturnChangeCoroutine() {
            }
        }
        public enum EOp {
            Nil
            , And
            , Or
        }
    }

    [System.Serializable]
    public class CDebugDispRec {
        /// <summary>
        /// Public fields of a [Serializable] class, so Unity can store one named entry holding an
        /// on/off flag and an int, float and string value.
        /// </summary>
        public string name;
        public bool active;        
        public int intVal;
        public float floatVal;
        public string strVal;
    }

    public class CDebugDisp : UnityEngine.MonoBehaviour {
        public CDebugDisp() {
        }

        public static void Create() {
        }

        public static void SetDispFlg(bool aDispFlg) {
        }

        public static void Set(int aLine, string aStr) {
        }

        public static void SetFreePos(int aKey, UnityEngine.Color aCol, string aStr, float aX, float aY, float aW = 0.0f, float aH = 0.0f) {
        }

        public static void Clr() {
        }

        public static void SetButton(int aKey, string aTitle, System.Action aAction = null, UnityEngine.Rect? aRect = null) {
        }

        public static void AddChild(UnityEngine.GameObject aChild) {
        }
    }

    /// <summary>
    /// One text field drawn with immediate-mode GUI. All of its settings and the entered text live
    /// in static fields, and the single instance sits on a GameObject made by Create. Layout is
    /// given in a 1136 x 640 reference space and scaled to the real screen.
    /// </summary>
    public class CTextInput : UnityEngine.MonoBehaviour {
        public static void Create(int aX, int aY, int aW, int aH, int aLength, string aInput, int aFontSize = 32, int aR = 55, int aG = 31, int aB = 31) {
            // Only the first call has any effect. Later calls ignore every argument, including new
            // text, until Release clears the instance. Colour components arrive as 0..255 and are
            // stored as 0..1, so 55 becomes about 0.216.
            if (_instance == null) {
                //	システムの作成
                _obj = new UnityEngine.GameObject("CTextInput");
                _instance = _obj.AddComponent<CTextInput>();
                _style = new UnityEngine.GUIStyle();
                _style.font = UnityEngine.Resources.Load<UnityEngine.Font>("font/FOT-SkipStd-D");

                _x = aX;
                _y = aY;
                _w = aW;
                _h = aH;
                _length = aLength;
                _input = aInput;
                _fontSize = aFontSize;
                _r = aR / 255.0f;
                _g = aG / 255.0f;
                _b = aB / 255.0f;
            }
            return;
        }

        /// <summary>
        /// Destroys the component and its GameObject, which also runs OnDestroy. The static text
        /// stays in _input, but GetString returns null from then on.
        /// </summary>
        public static void Release() {
            if (_instance != null) {
                _style = null;
                UnityEngine.Object.Destroy(_instance);
                _instance = null;
                UnityEngine.Object.Destroy(_obj);
                _obj = null;
            }
            return;
        }

        public static string GetString() {
            if (_instance != null) {
                return _input;
            }
            else {
                return null;
            }
        }

        public static void SetString(string aInput) {
            if (_instance != null) {
                _input = aInput;
            }
            return;
        }

        public static void SetActive(bool aIsActive) {
            if (_instance != null) {
                _obj.SetActiveRecursively(aIsActive);
            }
            return;
        }

        public static void SetSize(int aSize) {
            // Unlike Create, these setters need no instance. SetColor expects components already
            // in 0..1, not the 0..255 that Create takes.
            _fontSize = aSize;
        }

        public static void SetColor(float aR, float aG, float aB) {
            _r = aR;
            _g = aG;
            _b = aB;
        }
        public static bool IsExist() {
            return _instance != null;
        }

        //二重変換文字(サロゲートペア)のチェック。
        //二重変換文字が入力されていたら、Trueを返す。
        public static bool IsIrregularInput() {
            // Returns false for null text. It also returns true for any backslash, besides the
            // surrogate code units noted above.
            if (_input == null) {
                return false;
            }
            for (int idx = 0; idx < _input.Length; ++idx) {
                if (char.IsSurrogate(_input[idx])) {
                    return true;
                }
                if (_input[idx] == '\\') {
                    return true;
                }
            }
            return false;
        }

        private CTextInput() {
        }

        private void Start() {
            // Runs the scale calculation once before the first OnGUI, so the field is never laid
            // out with zero scale.
            Update();
        }

        private void Update() {
            // Example: a 2272 x 1280 screen gives a scale of 2.0 on both axes.
            _scaleX = UnityEngine.Screen.width / 1136f;
            _scaleY = UnityEngine.Screen.height / 640f;
        }

        private void OnGUI() {
            // The font size follows only the horizontal scale: 32 at a scale of 2.0 becomes 64.
            _style.fontSize = (int)(_fontSize * _scaleX);

            var gUIStyleState = new UnityEngine.GUIStyleState();
            gUIStyleState.textColor = new UnityEngine.Color(_r, _g, _b);
            _style.normal = gUIStyleState;
            _style.fixedHeight = 24;

            var textRect = new UnityEngine.Rect(_x * _scaleX, _y * _scaleY, _w * _scaleX, _h * _scaleY);
            // Setting yMax keeps the top edge and trims the height so the box ends half a font
            // size below the rect's centre. Example: y 100, height 40 and font 32 at scale 1 give
            // a centre at 120 and a box spanning 100..136.
            textRect.yMax = textRect.center.y + (_style.fontSize * 0.5f);

            // The entered text is limited to _length characters. It replaces _input on every GUI
            // event, and carriage returns and line feeds are then stripped so the value stays on a
            // single line.
            _input = UnityEngine.GUI.TextField(textRect, _input, _length, _style);

            _input = _input.Replace("\r", string.Empty).Replace("\n", string.Empty);

            // Deactivates the field whenever the error window is showing. Nothing here turns it
            // back on; only SetActive(true) does.
            if (GSYS.error_window != null && GSYS.error_window.IsActive()) {
                SetActive(false);
            }
        }

        void OnDestroy() {
            // Every time the component is destroyed, including through Release, it sets
            // GSYS.res_unload_req_flg to 1 and GSYS.res_unload_dis_cnt to 3.
            GSYS.res_unload_req_flg = 1;
			GSYS.res_unload_dis_cnt = 3;
        }

        private static int _x = 0;
        private static int _y;
        private static int _w;
        private static int _h;
        private static int _length;
        private static string _input;
        private static int _fontSize;

        private static float _r;
        private static float _g;
        private static float _b;

        private static CTextInput _instance;
        private static UnityEngine.GameObject _obj;
        private static UnityEngine.GUIStyle _style;

        /// <summary>
        /// Unlike the static settings, the scale factors belong to the instance and are refreshed
        /// on every Update.
        /// </summary>
        private float _scaleX;
        private float _scaleY;
    }

    public partial class CWebView : UnityEngine.MonoBehaviour {
        public static string msgText = string.Empty;

        private CWebView() {
        }

        private void Start() {
            Update();
        }

        private void Update() {
            return;
        }

        private static string _url;
        private static int _ml;
        private static int _mt;
        private static int _mr;
        private static int _mb;

        private static CWebView _instance;
        private static WebViewObject _webView;
        private static UnityEngine.GameObject _obj;

        private static float _scaleX;
        private static float _scaleY;

        public static int web_view_active = 0;

        private static System.Action<string> ss;
        private static System.Action<string> su;

    }
}
