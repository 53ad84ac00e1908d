/*
 * Implements two horizontally paged carousel lists nested in gameSystem. Each is a row of
 * equal-width item cells separated by a gap, and the user moves between cells by dragging, by
 * tapping arrows and, in CBannerList, by tapping a row of indicator circles; the list then eases
 * onto the chosen cell. A caller runs Init, then calls Run each frame to read input, CSlideList's
 * Draw to render, and Exit to release the lists. Run, adjustItemNo, NextItem and PrevItem share
 * _scrollPos, ItemNo, _prevItemNo and iTmpNo: a drag only updates the candidate iTmpNo, and the
 * next non-drag frame commits it to ItemNo and eases _scrollPos toward ItemNo * _step. Overlay
 * buttons sit in one list shared by all items, with a per-item hide flag for each button that
 * Run's tap hit test honours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
    private partial class CSlideList
    {
        /// <summary>
        /// The right arrow counts as active only once SetArrow has given it a non-negative pattern
        /// and ItemNo is not the last item; with 3 items it turns off at ItemNo 2.
        /// </summary>
        private bool isActiveArrowRight { get { return 0 <= _arrowRight.PtnNo && ItemNo < _itemCnt - 1; } }

        public int PushAnimeCnt { get; private set; }       // push時アニメのカウンタ
        public int PushAnimeMax { get; private set; }       // push時アニメのカウンタがこれに達したら0にする

        public int PushAnimeIndex { get { return _pushAnime; } }
        public bool IsPushAnime { get { return 0 <= _pushAnime; } }

        /// <summary>
        /// Pulse scale in percent for the push animation: the counter fraction runs over half a
        /// sine wave, peaking 8 above 100. With PushAnimeMax 8, count 0 gives 100, count 2 gives
        /// 100 + (int)(0.707 * 8) = 105, and count 4 gives 108.
        /// </summary>
        public int PushAnimeScale
        {
            get
            {
                float sc = (float)PushAnimeCnt / (float)PushAnimeMax;
                return 100 + (int)(System.Math.Sin(sc * 180.0f * System.Math.PI / 180.0d) * 8);
            }
        }

        /// <summary>
        /// When true, the first touch on an item cell in Run also requests sound 301; Init and Exit
        /// switch it off.
        /// </summary>
        public bool SeActive { get; set; }
        public int SeNum { get; set; }

        public int ButtonCount { get { return _btnList.Count; } }


        /// <summary>
        /// Sets the list's geometry and counts and resets all selection, input and animation state.
        /// It must run before Run, Draw or any button call, because it creates the drag controller,
        /// the button list and the per-item lists those calls use. aW is one cell's width and aGap
        /// the space between cells. aTrg is the input area id, and the arrows also take aTrg + 1
        /// and aTrg + 2.
        /// </summary>
        public void Init(int aX,  int aY,  int aW,  int aH,  int aGap, int aItemCnt, int aTrg, SlideListDraw aDrawProc )
        {
            // 座標
            _x = aX;            //処理エリア
            _y = aY;            //処理エリア
            _w = aW;            //処理エリア
            _h = aH;            //処理エリア

            // パラメータ設定
            _cx = aX + aW / 2;

            _gap = aGap;
            // One page of scroll is cell width plus gap, so item i rests at scroll position i *
            // _step; w 400 and gap 40 give 440.
            _step = _w + _gap;
            _itemCnt = aItemCnt;
            _trg = aTrg;
            _btnCnt = 0;
            // Long-press threshold in frames: 1000 ms divided by the frame time, which is about
            // one second of frames. SetLongTime can replace it.
            _btnMax = (int)(1000f / (1000f / Renvitor.Def.FPS));
            _scrollPos = 0;
            _scrollMax = 0;
            // With 3 items and step 440 the scroll range is 0 to 880. With one item or none it
            // stays 0, which makes IsScroll false and keeps Run from handling drags.
            if (1 < _itemCnt)
                _scrollMax = (_itemCnt - 1) * _step;
            _moveX = 0;
            _drawCnt = 0;
            _proc = aDrawProc;

            // 矢印
            _arrowLeft = new SButton(0, 0, 0, 0, -1, null, KEY_DIR_20, 100, 100, -13172736);      // ※DX9物
            // Both arrows start with pattern -1, so they stay inactive, neither drawn nor
            // hit-tested, until SetArrow gives them patterns and positions.
            _arrowRight = new SButton(0, 0, 0, 0, -1, null, KEY_DIR_20, 100, 100, -13172736);     // ※DX9物

            // 情報
            IsTrg = false;
            IsLongTap = false;
            ButtonResult = -1;
            IsTrgArrowLeft = false;
            IsTrgArrowRight = false;
            ItemNo = 0;
            _prevItemNo = 0;
            iTmpNo = 0;
            _selCount = 0;

            // push時アニメパラメータ
            PushAnimeCnt = 0;
            // The push pulse counts up in Draw until it reaches 8, then returns to 0.
            PushAnimeMax = 8;

            // クリッピング領域
            SetClipArea(_gap - _gap / 4, 0);

            // ドラッグ領域
            _dragX = _clipX;
            // The drag area copies the clip area set just above, which reaches _gap - _gap / 4
            // past each side of the window: gap 40 gives 30 pixels, so the width becomes w + 60.
            _dragY = _clipY;
            _dragWidth = _clipWidth;
            _dragHeight = _clipHeight;

            // ドラッグ制御
            _dragCtrl = new CDragCtrl();
            // The drag controller is created here and released in Exit; Run calls it on every
            // scroll frame.
            _dragCtrl.Init(_dragX, _dragY, _dragWidth, _dragHeight);

            // ボタンリスト
            _btnList = new List<SButton>();

            // 強制ボタン
            _btnHideList = new List<bool>[_itemCnt];
            // Both arrays hold one list per item, and AddButton grows every list by one entry per
            // button, so _btnHideList[item][button] lines up with the _btnList indices.
            BtnPosList = new List<Vector2>[_itemCnt];
            for (int i = 0; i < _itemCnt; ++i)
            {
                _btnHideList[i] = new List<bool>();
                BtnPosList[i] = new List<Vector2>();
            }

            // 効果音
            SeActive = false;
            SeNum = 301;

            // While IsStopCount stays false, Draw keeps advancing _selCount.
            IsStopCount = false;
        }

        /// <summary>
        /// Releases the drag controller and empties and drops the button and per-item lists. After
        /// this, Run and the button methods need Init again, since they read those lists. Each part
        /// is null-checked, so a second call skips them.
        /// </summary>
        public void Exit()
        {
            if (_dragCtrl != null)
            {
                _dragCtrl.Exit();
                _dragCtrl = null;
            }

            if (_btnList != null)
            {
                _btnList.Clear();
                _btnList = null;
            }

            if (_btnHideList != null)
            {
                for (int i = 0; i < _btnHideList.Length; ++i)
                {
                    _btnHideList[i].Clear();
                }

                _btnHideList = null;
            }

            if (BtnPosList != null)
            {
                for (int i = 0; i < BtnPosList.Length; ++i)
                {
                    BtnPosList[i].Clear();
                }

                BtnPosList = null;
            }

            SeActive = false;
        }

        // 戻り値…データ取得を行ったかどうか
        public bool Run()
        {
            // Per-frame update. It handles drag and snap scrolling first, then taps and long
            // presses on the cells, then arrow taps, and returns true if a tap, long tap or arrow
            // acted this frame. The result flags are cleared first, so IsTrg, IsLongTap,
            // ButtonResult and the arrow flags describe only the current frame and should be read
            // after this call.
            var isExec = false;
            IsDrag = false;
            IsTrg = false;
            IsLongTap = false;
            ButtonResult = -1;
            IsTrgArrowLeft = false;
            IsTrgArrowRight = false;

            // Scrolling only happens when there is more than one item.
            if (IsScroll)
            {
                // ドラッグ制御
                if (_dragCtrl.Run())
                {
                    // A frame where the drag controller reports motion, from a finger drag or from
                    // inertia: its MoveX is added straight to the scroll position.
                    _moveX = _dragCtrl.MoveX;
                    _scrollPos += _moveX;

                    // The scroll may overshoot either end by half a gap. Gap 40 with 3 items at
                    // step 440 allows -20 to 900, and hitting either limit cancels inertia so the
                    // list stops there.
                    int halfStep = _gap / 2;
                    if (_scrollPos < -halfStep)
                    {
                        _scrollPos = -halfStep;
                        _dragCtrl.CancelInertis();
                    }
                    if (_scrollPos > _scrollMax + halfStep)
                    {
                        _scrollPos = _scrollMax + halfStep;
                        _dragCtrl.CancelInertis();
                    }

                    // Only the candidate iTmpNo changes during a drag; ItemNo stays put until the
                    // drag ends. Because adjustItemNo looks only one step from ItemNo, one drag
                    // moves at most one item.
                    iTmpNo = adjustItemNo();

                    // Inertial motion does not count as dragging, so taps are still read while the
                    // list glides.
                    if (!_dragCtrl.IsInertis)
                        IsDrag = true;
                }
                else
                {
                    {
                        // First frame after the motion ends: the candidate becomes the selection
                        // and the old item is kept in _prevItemNo, which sends the list into the
                        // branch below that slides toward the new item.
                        if (iTmpNo != ItemNo)
                        {
                            _prevItemNo = ItemNo;
                            ItemNo = iTmpNo;
                            _selCount = 0;
                        }
                        int scrollToPos = 0;
                        // While ItemNo differs from _prevItemNo, the target is the new item's rest
                        // position. Once that position is reached the distance is 0 and nothing
                        // moves.
                        if (ItemNo != _prevItemNo)
                        {
                            int nextPos = ItemNo * _step;
                            if (_scrollPos != nextPos)
                                scrollToPos = nextPos - _scrollPos;
                        }
                        else
                        {
                            // No change of item: an overshoot past either end is pulled back, and
                            // a part-way position snaps to the nearest item. ItemNo is set to that
                            // end or item, with the old value kept in _prevItemNo.
                            if (_scrollPos < 0)
                            {
                                _prevItemNo = ItemNo;
                                ItemNo = 0;
                                scrollToPos = 0 - _scrollPos;
                            }
                            else if (_scrollMax < _scrollPos)
                            {
                                _prevItemNo = ItemNo;
                                ItemNo = _itemCnt - 1;
                                scrollToPos = _scrollMax - _scrollPos;
                            }
                            else if (_scrollPos % _step != 0)
                            {
                                _prevItemNo = ItemNo;
                                ItemNo = adjustItemNo();
                                scrollToPos = ItemNo * _step - _scrollPos;
                            }
                            _selCount = 0;
                        }
                        // Eases toward the target by a quarter of the remaining distance each
                        // frame, using integer division. From 100 away it moves 25, then 18, then
                        // 14, and so on. Once fewer than 4 pixels remain the quarter is 0, so the
                        // rest is taken at once.
                        if (scrollToPos != 0)
                        {
                            _moveX = scrollToPos / 4;
                            if (_moveX == 0)
                                _moveX = scrollToPos;
                            _scrollPos += _moveX;
                        }
                        else
                        {
                            _moveX = 0;
                        }
                    }
                }
            }

            // 入力チェック…ドラッグしてはいない
            if (!IsDrag)
            {
                // ボタンがあれば切り替えボタン類のチェックを行わない
                g.mdInputAreaReq(_trg, _x, _y, _w, _h);
                // The touch area is the cell window at _x, _y, _w, _h. Below, isBtn serves as the
                // held state that counts toward a long press.
                var isTrg = g.mdInputAreaIsTrg(_trg);
                var isBtn = g.mdInputAreaIsBtn(_trg);

                if (isTrg || isBtn)
                {
                    int px, py;
                    g.mdInputAreaGetPos(out px, out py);
                    // A negative position ends Run at once with false, skipping the arrow checks
                    // for this frame.
                    if (px < 0 || py < 0)
                        return false;

                    // Ｘ座標とＹ座標は、描画ありで取得（幅を超えたＸ座標は排除）
                    px -= _x;
                    // Maps the touch into one cell's local coordinates: subtract the window
                    // origin, add the scroll, and wrap by _step. With _x 100, scroll 440 and step
                    // 440, a touch at x 150 gives 50 + 440 = 490, which wraps to 50.
                    py -= _y;
                    px += _scrollPos;
                    px %= _step;

                    py %= _h;       //表示している高さを超えたタップ排除
                    // A remainder of _w or more lies in the gap, so touches between cells go to
                    // the else branch below.
                    if (px < _w)
                    {
                        // On the first touch frame the push pulse restarts at 1, and Draw counts
                        // it on from there.
                        if (g.mdInputAreaIsTrgOn(_trg))
                        {
                            PushAnimeCnt = 1;
                            if (SeActive)
                                Velroren.SndDrv.se_req_num(301);
                        }

                        if (isTrg)
                        {
                            isExec = true;
                            IsTrg = true;
                            _btnCnt = 0;

                            if (_btnList != null)
                            {
                                // Hit-tests the buttons in cell coordinates, skipping any flagged
                                // hidden for the current ItemNo. The first hit goes to
                                // ButtonResult and starts its press animation. With no hit,
                                // ButtonResult stays -1 while IsTrg is still true.
                                for (int i = 0; i < _btnList.Count; i++)
                                {
                                    if (!_btnHideList[ItemNo][i])
                                        if (_btnList[i].IsInside(px, py))
                                        {
                                            StartButtonAnime(i);
                                            ButtonResult = i;
                                            break;
                                        }
                                }
                            }
                        }
                        else if (isBtn)
                        {
                            // 長押し
                            _btnCnt++;
                            // Each held frame adds to _btnCnt. On reaching _btnMax the long tap
                            // fires if the touch is not on any button, and the counter restarts. A
                            // tap or a drag frame also resets it.
                            if (_btnMax <= _btnCnt)
                            {
                                bool isBtnZone = true;

                                // Unlike the tap test, this search ignores the per-item hide
                                // flags, so any button under the touch blocks the long tap.
                                int wkIdx = 0;
                                for (; wkIdx < _btnList.Count; wkIdx++)
                                {
                                    if (_btnList[wkIdx].IsInside(px, py))
                                    {
                                        isBtnZone = false;
                                        break;
                                    }
                                }

                                if (isBtnZone)
                                {
                                    //メニュー
                                    StartButtonAnime(wkIdx);

                                    isExec = true;
                                    IsLongTap = true;
                                    _btnCnt = 0;
                                }
                            }
                        }
                        else
                        {
                            // ここはマウスのドラックやフリックを除外した純粋な「無反応処理」のはず
                            g.CancelTutoTap(string.Empty);      //チュートリアル用の仕組みだよー
                            _btnCnt = 0;
                        }
                    }
                    else
                    {
                        // ここはマウスのドラックやフリックを除外した純粋な「無反応処理」のはず
                        g.CancelTutoTap(string.Empty);      //チュートリアル用の仕組みだよー
                    }
                }

            }
            else
            {
                // A drag frame restarts the long-press count, so a long press has to span non-drag
                // frames.
                _btnCnt = 0;
            }

            // 矢印…他の処理がなされいなければ
            if (!isExec)
            {
                // Arrows are checked only if nothing above acted, each in its own input area id. A
                // tap moves ItemNo one step through PrevItem or NextItem, plays sound 301 and
                // starts that arrow's press animation. The slide branch of later Run calls then
                // moves the list there.
                if (isActiveArrowLeft)
                {
                    g.mdInputAreaReq(_trg + 1, _arrowLeft.PosX, _arrowLeft.PosY, _arrowLeft.Width, _arrowLeft.Height);
                    IsTrgArrowLeft = g.mdInputAreaIsTrg(_trg + 1);
                    if (IsTrgArrowLeft)
                    {
                        PrevItem();
                        isExec = true;
                        SoundEffect(301);
                        _arrowLeft.AnimeCnt = 1;
                    }
                }
                if (isActiveArrowRight)
                {
                    g.mdInputAreaReq(_trg + 2, _arrowRight.PosX, _arrowRight.PosY, _arrowRight.Width, _arrowRight.Height);
                    IsTrgArrowRight = g.mdInputAreaIsTrg(_trg + 2);
                    if (IsTrgArrowRight)
                    {
                        NextItem();
                        isExec = true;
                        SoundEffect(301);
                        _arrowRight.AnimeCnt = 1;
                    }
                }
            }

            return isExec;
        }

        /// <summary>
        /// Picks whichever of ItemNo's two neighbours the scroll position lies within three
        /// quarters of a step of. On an exact rest position, or when neither neighbour qualifies,
        /// it returns ItemNo. With step 440 the limit is 330: ItemNo 1 at scroll 700 has item 2 at
        /// 880, 180 away, so it returns 2. At scroll 500 the neighbours are 500 and 380 away, so it
        /// stays 1.
        /// </summary>
        private int adjustItemNo()
        {
            int tmpNo = ItemNo;
            if (_scrollPos % _step != 0)
            {
                // 次を現在選択値とするかどうか
                int tmpPrev = tmpNo - 1;
                int tmpNext = tmpNo + 1;
                int tmpPrevPos = tmpPrev * _step;
                int tmpNextPos = tmpNext * _step;
                int tmpPrevAbs = System.Math.Abs(tmpPrevPos - _scrollPos);
                int tmpNextAbs = System.Math.Abs(tmpNextPos - _scrollPos);
                int tmpBit = 0;
                // A neighbour sits one step away, so being within 3/4 step of it means having
                // moved more than a quarter step from ItemNo: 110 pixels for step 440.
                if (tmpPrevAbs < _step * 3 / 4)
                    tmpBit |= 0b01;
                if (tmpNextAbs < _step * 3 / 4)
                    tmpBit |= 0b10;
                switch (tmpBit)
                {
                    case 0b01:
                        tmpNo = tmpPrev;
                        break;
                    case 0b10:
                        tmpNo = tmpNext;
                        break;
                    case 0b11:
                        tmpNo = tmpPrevAbs < tmpNextAbs ? tmpPrev : tmpNext;
                        break;
                }
                // Clamps the result into 0 to _itemCnt - 1, so a neighbour past either end is
                // never returned.
                if (tmpNo < 0)
                    tmpNo = 0;
                if (_itemCnt <= tmpNo)
                    tmpNo = _itemCnt - 1;
            }
            return tmpNo;
        }

        // 描画
        public void Draw()
        {
            // ボタン用アニメパラメータ
            if (0 < PushAnimeCnt)
            {
                // Per-frame rendering: advances the animation counters, draws the visible cells
                // through the draw callback inside the clip, then draws the arrows. Once started
                // at 1, the push pulse advances by one each frame and returns to 0 at
                // PushAnimeMax, so PushAnimeScale sees counts 1 to 7.
                ++PushAnimeCnt;
                if (PushAnimeMax <= PushAnimeCnt)
                    PushAnimeCnt = 0;
            }

            // 列挙描画
            g.mdClipBegin(_clipX, _clipY, _clipWidth, _clipHeight);
            {
                // Item i is drawn at x = _x + i * _step - _scrollPos, and only if its step-wide
                // span touches the clip range. With clip 70 to 530, _x 100 and scroll 880, item 0
                // at -780 ends at -340 and is skipped. Item 1 at -340 still reaches 100, so it is
                // drawn and clipped.
                int left = _clipX;
                int right = left + _clipWidth;
                int pos = _x - _scrollPos;
                for (int i = 0; i < _itemCnt; ++i)
                {
                    if ((pos <= right) && (left <= pos + _step))
                        _proc(i, pos, _y);

                    pos += _step;
                }

                // 解説用効果記述
                if (IsStopCount == false)
                {
                    // _selCount counts Draw frames since the selection was last reset, capped at
                    // DZ_SEL_TIME, and holds while IsStopCount is true.
                    if (++_selCount > DZ_SEL_TIME)
                        _selCount = DZ_SEL_TIME;
                }
            }
            g.mdClipEnd();

            // 矢印のアニメパラメータ
            _arrowLeft.UpdateAnime();
            _arrowRight.UpdateAnime();

            // 矢印
            int animeTime = (int)(500f / (1000f / Renvitor.Def.FPS));
            int animeDist = KEY_DIR_4;
            float animeSc = (float)(_drawCnt % animeTime) / (float)animeTime;
            int animeOfs = (int)(System.Math.Sin(animeSc * 180.0f * System.Math.PI / 180.0d) * animeDist);
            if (isActiveArrowLeft)
                DrawArrow(_arrowLeft.PtnNo, _arrowLeft.PosX - animeOfs, _arrowLeft.PosY, _arrowLeft.AnimeScale);
            if (isActiveArrowRight)
                DrawArrow(_arrowRight.PtnNo, _arrowRight.PosX + animeOfs, _arrowRight.PosY, _arrowRight.AnimeScale);

            // 矢印用アニメパラメータ
            ++_drawCnt;
        }

        /// <summary>
        /// Draws an arrow scaled about its centre: for any scale other than 100, the corner moves
        /// back by half the growth. A 62-wide pattern at scale 110 grows to 68, so x shifts left by
        /// 3.
        /// </summary>
        private void DrawArrow(int aPtnNo, int aX, int aY, int aAnimeScale)
        {
            if (aAnimeScale != 100)
            {
                var lib = g.gameLibWork;
                int ptnW = g.get_ptn_width(lib, aPtnNo);
                int ptnH = g.get_ptn_height(lib, aPtnNo);
                int tmpS;
                tmpS = ptnW * aAnimeScale / 100;
                tmpS -= ptnW;
                aX -= tmpS / 2;
                tmpS = ptnH * aAnimeScale / 100;
                tmpS -= ptnH;
                aY -= tmpS / 2;
            }

            g.mdSpriteDraw(aPtnNo, aX, aY, aAnimeScale, aAnimeScale, 0);
        }

        // ※DX9物
        public void SetArrow(int iOfs=64)
        {
            // Default arrows: fixed pattern numbers and a 62 by 104 hit box, placed 64 pixels
            // outside the window unless iOfs says otherwise.
            SetArrow(828, 827, 62, 104, iOfs);
        }

        // ※DX9物
        public void SetArrow(int aLeftPtn, int aRightPrn, int aWidth, int aHeight, int aOffset)
        {
            // Places the left arrow aWidth + aOffset left of the window and the right arrow
            // aOffset past its far edge, both centred on the window height. With _x 100, _w 400,
            // width 62 and offset 64, the left arrow starts at x -26 and the right at 564.
            int tmpX = _x - aWidth - aOffset;
            int tmpY = _y + (_h / 2) - (aHeight / 2);
            _arrowLeft.Init(tmpX, tmpY, aWidth, aHeight, aLeftPtn, null, KEY_DIR_20, 100, 100);     // ※DX9物

            tmpX = _x + _w + aOffset;
            _arrowRight.Init(tmpX, tmpY, aWidth, aHeight, aRightPrn, null, KEY_DIR_20, 100, 100);   // ※DX9物
        }

        /// <summary>
        /// Steps the selection one item right unless it is already last, and returns false at the
        /// end. The old item goes to _prevItemNo so Run slides to the new one, and iTmpNo is synced
        /// so Run does not restore a stale candidate.
        /// </summary>
        public bool NextItem()
        {
            if (ItemNo < _itemCnt - 1)
            {
                _prevItemNo = ItemNo;
                ++ItemNo;
                iTmpNo = ItemNo;
                _selCount = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of NextItem toward item 0; returns false when already at 0.
        /// </summary>
        public bool PrevItem()
        {
            if (0 < ItemNo)
            {
                _prevItemNo = ItemNo;
                --ItemNo;
                iTmpNo = ItemNo;
                _selCount = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects item 0. With aIsDirect the scroll jumps to 0 at once; otherwise _prevItemNo
        /// keeps the old item so Run slides back.
        /// </summary>
        public void ResetItem(bool aIsDirect)
        {
            if (aIsDirect)
            {
                _scrollPos = 0;
                _prevItemNo = 0;
            }
            else
            {
                _prevItemNo = ItemNo;
            }
            ItemNo = 0;
            _selCount = 0;
        }

        /// <summary>
        /// Jumps straight to a valid item with no slide, setting scroll, candidate and previous
        /// item together so Run finds nothing to move. An out-of-range number changes nothing.
        /// </summary>
        public void SetItem(int aItemNo)
        {
            if (0 <= aItemNo && aItemNo < _itemCnt)
            {
                ItemNo = aItemNo;
                iTmpNo = aItemNo;
                _prevItemNo = ItemNo;
                _scrollPos = ItemNo * _step;
                _selCount = 0;
            }
        }

        /// <summary>
        /// Moves only the window origin, rounded to whole pixels. The clip and drag areas and the
        /// arrows keep their old positions until SetClipArea, SetDragArea or SetArrow runs again.
        /// </summary>
        public void SetPos(float fX, float fY)
        {
            // エリアを変更
            _x = Mathf.RoundToInt(fX);
            _y = Mathf.RoundToInt(fY);
        }

        /// <summary>
        /// The clip rectangle is the window widened by aOffsetX on each side and by aOffsetY at top
        /// and bottom. It does not change the drag area.
        /// </summary>
        public void SetClipArea(int aOffsetX, int aOffsetY)
        {
            _clipX = _x - aOffsetX;
            _clipY = _y - aOffsetY;
            _clipWidth = _w + aOffsetX * 2;
            _clipHeight = _h + aOffsetY * 2;
        }

        /// <summary>
        /// Widens the drag area the same way and also passes it to the drag controller when one
        /// exists.
        /// </summary>
        public void SetDragArea(int aOffsetX, int aOffsetY)
        {
            _dragX = _x - aOffsetX;
            _dragY = _y - aOffsetY;
            _dragWidth = _w + aOffsetX * 2;
            _dragHeight = _h + aOffsetY * 2;

            if (_dragCtrl != null)
                _dragCtrl.SetArea(_dragX, _dragY, _dragWidth, _dragHeight);
        }

        /// <summary>
        /// Sets the long-press time in milliseconds, converted to frames; at 60 FPS, 500 ms gives
        /// about 30. Zero or a negative value keeps the current threshold.
        /// </summary>
        public void SetLongTime(float aTime)
        {
            if (0.0f < aTime)
                _btnMax = (int)(aTime / (1000f / Renvitor.Def.FPS));
        }

        /// <summary>
        /// Appends a button to the list shared by all items, and adds to every item a visible hide
        /// flag and a copy of the button's current position. This keeps each button index valid in
        /// every per-item list.
        /// </summary>
        public void AddButton(SButton aButton)
        {
            if (_btnList != null)
                _btnList.Add(aButton);

            if (_btnHideList != null)
            {
                for (int i = 0; i < _btnHideList.Length; ++i)
                {
                    _btnHideList[i].Add(false);
                }
            }

            if (BtnPosList != null)
            {
                for (int i = 0; i < BtnPosList.Length; ++i)
                {
                    BtnPosList[i].Add(new Vector2(aButton.PosX, aButton.PosY));
                }
            }
        }

        /// <summary>
        /// Empties the button list and every per-item list together so the indices stay aligned;
        /// the per-item arrays stay sized to _itemCnt.
        /// </summary>
        public void ClearButton()
        {
            if (_btnList != null)
                _btnList.Clear();

            if (_btnHideList != null)
            {
                for (int i = 0; i < _btnHideList.Length; ++i)
                {
                    _btnHideList[i].Clear();
                }
            }

            if (BtnPosList != null)
            {
                for (int i = 0; i < BtnPosList.Length; ++i)
                {
                    BtnPosList[i].Clear();
                }
            }
        }

        /// <summary>
        /// Moves the SButton itself; the stored entries in BtnPosList are left as they are.
        /// </summary>
        public void SetButtonPos(int iIndex, int iX, int iY)
        {
            if (0 <= iIndex && iIndex < _btnList.Count)
            {
                SButton btn = _btnList[iIndex];
                btn.SetButtonPos(iX, iY);
            }
        }

        /// <summary>
        /// Like SetButtonPos and SetButtonFontSize, ignores any index outside the button list.
        /// </summary>
        public void SetButtonScale(int iIndex, int iX, int iY)
        {
            if (0 <= iIndex && iIndex < _btnList.Count)
            {
                SButton btn = _btnList[iIndex];
                btn.SetButtonScale(iX, iY);
            }
        }

        public void SetButtonFontSize(int iIndex, int iSize)
        {
            if (0 <= iIndex && iIndex < _btnList.Count)
            {
                SButton btn = _btnList[iIndex];
                btn.SetFontSize(iSize);
            }
        }

        /// <summary>
        /// Sets the button's own hidden state, which DrawButton uses. When iIdx names a valid item,
        /// it also sets that item's hide flag, which Run's tap hit test uses. With the default iIdx
        /// -1 only the drawing side changes.
        /// </summary>
        public void HideButton(int iIndex, bool bHide = true, int iIdx = -1)
        {
            if (0 <= iIndex && iIndex < _btnList.Count)
            {
                SButton btn = _btnList[iIndex];
                btn.SetButtonHide(bHide);

                //固有番号
                if (iIdx != -1 && 0 <= iIdx && iIdx < _itemCnt)
                    _btnHideList[iIdx][iIndex] = bHide;
            }
        }

        /// <summary>
        /// Passes iIdx -1, so it changes drawing only and leaves the per-item hide flags alone.
        /// </summary>
        public void HideButtonAll(bool bHide = true)
        {
            for (int i = 0; i < _btnList.Count; ++i)
            {
                HideButton(i, bHide);
            }
        }

        /// <summary>
        /// An index outside the list reads as hidden.
        /// </summary>
        public bool IsHiddenButton(int iIndex)
        {
            if (0 <= iIndex && iIndex < _btnList.Count)
            {
                SButton btn = _btnList[iIndex];
                return (_btnList[iIndex].IsHidden);
            }
            return true;
        }

        /// <summary>
        /// Swaps the button pattern between the two given. With a valid iIdx, a disabled button is
        /// also flagged hidden for that item, so Run's tap test skips it while DrawButton still
        /// draws it.
        /// </summary>
        public void EnableButton(int iIndex, bool bEnable, int aEnablePtn, int aDisablePtn, int iIdx = -1)
        {
            if (0 <= iIndex && iIndex < _btnList.Count)
            {
                SButton btn = _btnList[iIndex];
                btn.SetButtonPtn(bEnable ? aEnablePtn : aDisablePtn);

                //固有番号
                if (iIdx != -1 && 0 <= iIdx && iIdx < _itemCnt)
                    _btnHideList[iIdx][iIndex] = !bEnable;      //非表示…
            }
        }

        /// <summary>
        /// Starts the button's press animation at count 1 with a limit of 10. DrawButton calls
        /// UpdateAnime on each visible button every frame.
        /// </summary>
        public void StartButtonAnime(int iIndex)
        {
            if (0 <= iIndex && iIndex < _btnList.Count)
            {
                SButton btn = _btnList[iIndex];
                btn.AnimeCnt = 1;
                btn.AnimeMax = 10;
            }
        }

        public void StopButtonAnime(int iIndex)
        {
            if (0 <= iIndex && iIndex < _btnList.Count)
            {
                SButton btn = _btnList[iIndex];
                btn.AnimeCnt = 0;
            }
        }

        /// <summary>
        /// A button counts as animating while its counter is above 0; an out-of-range index reports
        /// false.
        /// </summary>
        public bool IsButtonAnime(int iIndex)
        {
            if (0 <= iIndex && iIndex < _btnList.Count)
            {
                SButton btn = _btnList[iIndex];
                return (0 < btn.AnimeCnt);
            }
            return false;
        }

        /// <summary>
        /// True if any button in the list is still animating.
        /// </summary>
        public bool IsButtonAnimeAll()
        {
            for (int i = 0; i < _btnList.Count; ++i)
            {
                if (IsButtonAnime(i))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Draws every visible button offset by aX, aY, choosing the call by what the button has. A
        /// name and pattern use the system button, a name only uses a common red button of its
        /// Width, and a pattern only is drawn as a sprite. A button with neither draws nothing.
        /// </summary>
        public void DrawButton(int aX, int aY)
        {
            if (_btnList != null)
            {
                Action<SButton> drawButton = (SButton aBtn) =>
                {
                    if (!aBtn.IsHidden)
                    {
                        if (aBtn.Name != null)
                        {
                            if (0 <= aBtn.PtnNo)
                            {
                                // The patterns listed below get the colour argument -13172736;
                                // every other pattern gets -1.
                                switch (aBtn.PtnNo)
                                {
                                    case 744:
                                    case 747:
                                    case 748:
                                    case 752:
                                    case 754:
                                    case 740:
                                    case 810:
                                        g.mdButtonSystemZAutoPos(aBtn.PtnNo, aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Name, aBtn.AnimeScale - 100, aBtn.FontSize, -1, 100, aBtn.ScaleX, aBtn.ScaleY, -13172736, 0);
                                        break;
                                    default:
                                        g.mdButtonSystemZAutoPos(aBtn.PtnNo, aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Name, aBtn.AnimeScale - 100, aBtn.FontSize, -1, 100, aBtn.ScaleX, aBtn.ScaleY, -1, 0);
                                        break;
                                }
                            }
                            else
                            {
                                g.mdButtonCommon(aX + aBtn.PosX, aY + aBtn.PosY, aBtn.Width, aBtn.Name, aBtn.FontSize, -1, EZ_CMN_BTN.RED, -1);
                            }
                        }
                        else if (0 <= aBtn.PtnNo)
                        {
                            g.mdSpriteDraw(aBtn.PtnNo, aX + aBtn.PosX, aY + aBtn.PosY, aBtn.ScaleX, aBtn.ScaleY, 0);
                        }

                        // Only visible buttons get UpdateAnime, so a hidden button's animation
                        // counter is not advanced.
                        aBtn.UpdateAnime();
                    }

                    return;
                };

                _btnList.ForEach((SButton btn) =>
                {
                    drawButton(btn);
                });

            }
        }

        /// <summary>
        /// Renames a button; an index outside the list is ignored.
        /// </summary>
        public void SetBtnText(int iIndex, string strText)
        {
            int iCount = _btnList.Count;
            if (0 <= iIndex && iIndex < iCount)
            {
                SButton btn = _btnList[iIndex];

                btn.SetButtonName(strText);
            }
        }

        /// <summary>
        /// Requests a sound effect by number from the sound driver.
        /// </summary>
        private void SoundEffect(int aSeNo)
        {
            Velroren.SndDrv.se_req_num(aSeNo);
        }
    }

    private partial class CBannerList
    {
        //SetDrawList に渡される
        protected int _x;
        protected int _y;
        protected int _w;
        protected int _h;
        protected int _cx;                  //中心Ｘ

        //他（クリップエリア、ドラッグエリア）
        protected int _clipX;
        protected int _clipY;
        protected int _clipWidth;
        protected int _clipHeight;
        protected int _dragX;
        protected int _dragY;
        protected int _dragWidth;
        protected int _dragHeight;

        protected int _gap;
        /// <summary>
        /// _step is cell width plus gap, and item i rests at _scrollPos i * _step.
        /// </summary>
        protected int _step;
        protected int _itemCnt;
        protected int _prevItemNo;
        protected int _trg;
        protected int _btnCnt;                  //長押し
        protected int _btnMax;                  //長押し対象になる回数
        /// <summary>
        /// _scrollPos runs from 0 to _scrollMax, which is (_itemCnt - 1) * _step; this class's Run
        /// allows no overshoot.
        /// </summary>
        protected int _scrollPos;               //座標
        protected int _scrollMax;               //座標
        protected int _moveX;                   //引く移動値

        protected int _drawCnt;
        protected SButton _arrowLeft;
        protected SButton _arrowRight;
        protected BannerListDraw _proc;
        protected CDragCtrl _dragCtrl;

        protected List<SButton> _btnList;

        /// <summary>
        /// Indexed [item][button]; Init creates one list per item, and Run's tap test reads the
        /// entry for ItemNo.
        /// </summary>
        public List<bool>[] _btnHideList;               //左描画の強制ボタン非描画
        public List<Vector2>[] BtnPosList;            //左描画の強制ボタン座標保持

        /// <summary>
        /// Circle indicator geometry and patterns. Init zeroes them, and Run reads the size,
        /// spacing and offset to hit-test the circle row.
        /// </summary>
        protected int _iCircleOffsetY;
        protected int _iCircleW;
        protected int _iCircleH;
        protected int _iCirclePad;
        protected int _iCirclePtnOn;
        protected int _iCirclePtnOff;

        /// <summary>
        /// Candidate item found during a drag, committed to ItemNo on the next non-drag frame.
        /// </summary>
        protected int iTmpNo;
        protected int _pushAnime;

        /// <summary>
        /// Resolves the game system instance each time it is read.
        /// </summary>
        private static gameSystem g => Renvitor.Wk.game_system;

        /// <summary>
        /// Run hit-tests the circle row only when both flags are true; Init clears both.
        /// </summary>
        public bool CircleEnable { get; set; }
        public bool CirclePushEnable { get; set; }

        /// <summary>
        /// Scrolling needs at least two items, since _scrollMax stays 0 otherwise.
        /// </summary>
        public bool IsScroll { get { return 0 < _scrollMax; } }

        public bool IsDrag { get; private set; }       //ドラッグした
        /// <summary>
        /// Reads false once Exit has dropped the drag controller.
        /// </summary>
        public bool IsInertis { get { if (_dragCtrl != null) return _dragCtrl.IsInertis; return false; } }
        public bool IsTrg { get; private set; }
        public bool IsLongTap { get; private set; }
        public int ButtonResult { get; private set; }

        public bool IsTrgArrowLeft { get; private set; }
        public bool IsTrgArrowRight { get; private set; }

        public int ItemNo { get; private set; }       //今の番号

        /// <summary>
        /// An arrow is active only once its pattern is set and there is an item on that side.
        /// </summary>
        private bool isActiveArrowLeft { get { return 0 <= _arrowLeft.PtnNo && 0 < ItemNo; } }
        private bool isActiveArrowRight { get { return 0 <= _arrowRight.PtnNo && ItemNo < _itemCnt - 1; } }

        public int PushAnimeCnt { get; private set; }       // push時アニメのカウンタ
        public int PushAnimeMax { get; private set; }       // push時アニメのカウンタがこれに達したら0にする

        public int PushAnimeIndex { get { return _pushAnime; } }
        public bool IsPushAnime { get { return 0 <= _pushAnime; } }

        public int PushAnimeScale
        {
            get
            {
                float sc = (float)PushAnimeCnt / (float)PushAnimeMax;
                return 100 + (int)(System.Math.Sin(sc * 180.0f * System.Math.PI / 180.0d) * 8);
            }
        }

        /// <summary>
        /// Same setup as CSlideList.Init, plus zeroed circle settings. Input area ids aTrg to aTrg
        /// + 3 are used, the last one for the circle row.
        /// </summary>
        public void Init(int aX, int aY, int aW, int aH, int aGap, int aItemCnt, int aTrg, BannerListDraw aDrawProc)
        {
            // 座標
            _x = aX;            //処理エリア
            _y = aY;            //処理エリア
            _w = aW;            //処理エリア
            _h = aH;            //処理エリア

            // パラメータ設定
            _cx = aX + aW / 2;

            _gap = aGap;
            _step = _w + _gap;
            _itemCnt = aItemCnt;
            _trg = aTrg;
            _btnCnt = 0;
            _btnMax = (int)(1000f / (1000f / Renvitor.Def.FPS));
            _scrollPos = 0;
            _scrollMax = 0;
            if (1 < _itemCnt)
                _scrollMax = (_itemCnt - 1) * _step;
            _moveX = 0;
            _drawCnt = 0;
            _proc = aDrawProc;

            // 矢印
            _arrowLeft = new SButton(0, 0, 0, 0, -1, null, KEY_DIR_20, 100, 100, -13172736);      // ※DX9物
            _arrowRight = new SButton(0, 0, 0, 0, -1, null, KEY_DIR_20, 100, 100, -13172736);     // ※DX9物

            // 情報
            IsTrg = false;
            IsLongTap = false;
            ButtonResult = -1;
            IsTrgArrowLeft = false;
            IsTrgArrowRight = false;
            ItemNo = 0;
            _prevItemNo = 0;
            iTmpNo = 0;

            // push時アニメパラメータ
            PushAnimeCnt = 0;
            PushAnimeMax = 8;

            // クリッピング領域
            SetClipArea(_gap - _gap / 4, 0);

            // ドラッグ領域
            _dragX = _clipX;
            _dragY = _clipY;
            _dragWidth = _clipWidth;
            _dragHeight = _clipHeight;

            // ドラッグ制御
            _dragCtrl = new CDragCtrl();
            _dragCtrl.Init(_dragX, _dragY, _dragWidth, _dragHeight);

            // ボタンリスト
            _btnList = new List<SButton>();

            // 強制ボタン
            _btnHideList = new List<bool>[_itemCnt];
            BtnPosList = new List<Vector2>[_itemCnt];
            for (int i = 0; i < _itemCnt; ++i)
            {
                _btnHideList[i] = new List<bool>();
                BtnPosList[i] = new List<Vector2>();
            }

            CircleEnable = false;
            CirclePushEnable = false;
            _iCircleOffsetY = 0;
            _iCircleW = 0;
            _iCircleH = 0;
            _iCirclePad = 0;
            _iCirclePtnOn = 0;
            _iCirclePtnOff = 0;
        }

        /// <summary>
        /// Releases the drag controller and lists as CSlideList.Exit does; Init is needed again
        /// before further use.
        /// </summary>
        public void Exit()
        {
            if (_dragCtrl != null)
            {
                _dragCtrl.Exit();
                _dragCtrl = null;
            }

            if (_btnList != null)
            {
                _btnList.Clear();
                _btnList = null;
            }

            if (_btnHideList != null)
            {
                for (int i = 0; i < _btnHideList.Length; ++i)
                {
                    _btnHideList[i].Clear();
                }

                _btnHideList = null;
            }

            if (BtnPosList != null)
            {
                for (int i = 0; i < BtnPosList.Length; ++i)
                {
                    BtnPosList[i].Clear();
                }

                BtnPosList = null;
            }
        }

        // 戻り値…データ取得を行ったかどうか
        public bool Run()
        {
            // Per-frame input like CSlideList.Run, with three differences: no overshoot past
            // either end, inertia dropped while dragging, and a tap that plays sound 301 itself
            // without starting a button animation. It also lets a tap on the circle row jump
            // several items. It returns true when a tap, long tap, arrow or circle tap acted.
            var isExec = false;
            IsDrag = false;
            IsTrg = false;
            IsLongTap = false;
            ButtonResult = -1;
            IsTrgArrowLeft = false;
            IsTrgArrowRight = false;

            if (IsScroll)
            {
                // ドラッグ制御
                if (_dragCtrl.Run())
                {
                    _moveX = _dragCtrl.MoveX;
                    _scrollPos += _moveX;

                    // halfStep 0 clamps the scroll to exactly 0 to _scrollMax while dragging.
                    int halfStep = 0;
                    if (_scrollPos < -halfStep)
                    {
                        _scrollPos = -halfStep;
                        _dragCtrl.CancelInertis();
                    }
                    if (_scrollPos > _scrollMax + halfStep)
                    {
                        _scrollPos = _scrollMax + halfStep;
                        _dragCtrl.CancelInertis();
                    }

                    iTmpNo = adjustItemNo();

                    if (!_dragCtrl.IsInertis)
                        IsDrag = true;

                    // Inertia is cancelled on every frame the drag controller moves the list, so
                    // any glide it starts is dropped at once.
                    _dragCtrl.CancelInertis();
                }
                else
                {
                    {
                        // Commits the candidate; unlike CSlideList, this branch keeps no selection
                        // counter.
                        if (iTmpNo != ItemNo)
                        {
                            _prevItemNo = ItemNo;
                            ItemNo = iTmpNo;
                        }
                        int scrollToPos = 0;
                        if (ItemNo != _prevItemNo)
                        {
                            int nextPos = ItemNo * _step;
                            if (_scrollPos != nextPos)
                                scrollToPos = nextPos - _scrollPos;
                        }
                        else
                        {
                            if (_scrollPos < 0)
                            {
                                ItemNo = 0;
                                scrollToPos = 0 - _scrollPos;
                            }
                            else if (_scrollMax < _scrollPos)
                            {
                                ItemNo = _itemCnt - 1;
                                scrollToPos = _scrollMax - _scrollPos;
                            }
                            else if (_scrollPos % _step != 0)
                            {
                                ItemNo = adjustItemNo();
                                scrollToPos = ItemNo * _step - _scrollPos;
                            }
                            // Because _prevItemNo is synced on every settle frame, a snap to an
                            // end or to the nearest item is eased toward directly in this branch.
                            _prevItemNo = ItemNo;
                        }
                        if (scrollToPos != 0)
                        {
                            _moveX = scrollToPos / 4;
                            if (_moveX == 0)
                                _moveX = scrollToPos;
                            _scrollPos += _moveX;
                        }
                        else
                        {
                            _moveX = 0;
                        }
                    }
                }
            }

            // 入力チェック…ドラッグしてはいない
            if (!IsDrag)
            {
                // ボタンがあれば切り替えボタン類のチェックを行わない
                g.mdInputAreaReq(_trg, _x, _y, _w, _h);
                var isTrg = g.mdInputAreaIsTrg(_trg);
                var isBtn = g.mdInputAreaIsBtn(_trg);

                if (isTrg || isBtn)
                {
                    int px, py;
                    g.mdInputAreaGetPos(out px, out py);
                    if (px < 0 || py < 0)
                        return false;

                    // Ｘ座標とＹ座標は、描画ありで取得（幅を超えたＸ座標は排除）
                    px -= _x;
                    py -= _y;
                    px += _scrollPos;
                    px %= _step;

                    py %= _h;       //表示している高さを超えたタップ排除
                    if (px < _w)
                    {
                        if (g.mdInputAreaIsTrgOn(_trg))
                        {
                            // The first touch sets the push counter to 0 and starts no pulse.
                            PushAnimeCnt = 0;
                        }

                        if (isTrg)
                        {
                            isExec = true;
                            IsTrg = true;
                            _btnCnt = 0;

                            if (_btnList != null)
                            {
                                for (int i = 0; i < _btnList.Count; i++)
                                {
                                    // Uses the same per-item hidden test as the slide list; the
                                    // matching index goes to ButtonResult, and sound 301 plays for
                                    // any tap on a cell.
                                    if (!_btnHideList[ItemNo][i])
                                        if (_btnList[i].IsInside(px, py))
                                        {
                                            ButtonResult = i;
                                            break;
                                        }
                                }
                            }
                            SoundEffect(301);
                        }
                        else if (isBtn)
                        {
                            // 長押し
                            _btnCnt++;
                            if (_btnMax <= _btnCnt)
                            {
                                bool isBtnZone = true;

                                for (int i = 0; i < _btnList.Count; i++)
                                {
                                    if (_btnList[i].IsInside(px, py))
                                    {
                                        isBtnZone = false;
                                        break;
                                    }
                                }

                                if (isBtnZone)
                                {
                                    //メニュー
                                    isExec = true;
                                    IsLongTap = true;
                                    _btnCnt = 0;
                                }
                            }
                        }
                        else
                        {
                            // ここはマウスのドラックやフリックを除外した純粋な「無反応処理」のはず
                            g.CancelTutoTap(string.Empty);      //チュートリアル用の仕組みだよー
                            _btnCnt = 0;
                        }
                    }
                    else
                    {
                        // ここはマウスのドラックやフリックを除外した純粋な「無反応処理」のはず
                        g.CancelTutoTap(string.Empty);      //チュートリアル用の仕組みだよー
                    }
                }

            }
            else
            {
                _btnCnt = 0;
            }

            // 矢印…他の処理がなされいなければ
            if (!isExec)
            {
                // Arrows work as in the slide list, using ids _trg + 1 and _trg + 2.
                if (isActiveArrowLeft)
                {
                    g.mdInputAreaReq(_trg + 1, _arrowLeft.PosX, _arrowLeft.PosY, _arrowLeft.Width, _arrowLeft.Height);
                    IsTrgArrowLeft = g.mdInputAreaIsTrg(_trg + 1);
                    if (IsTrgArrowLeft)
                    {
                        PrevItem();
                        isExec = true;
                        SoundEffect(301);
                        _arrowLeft.AnimeCnt = 1;
                    }
                }
                if (isActiveArrowRight)
                {
                    g.mdInputAreaReq(_trg + 2, _arrowRight.PosX, _arrowRight.PosY, _arrowRight.Width, _arrowRight.Height);
                    IsTrgArrowRight = g.mdInputAreaIsTrg(_trg + 2);
                    if (IsTrgArrowRight)
                    {
                        NextItem();
                        isExec = true;
                        SoundEffect(301);
                        _arrowRight.AnimeCnt = 1;
                    }
                }

                // 丸…丸追加
                if (CircleEnable && CirclePushEnable)
                {
                    // The circle row is _itemCnt circles of width _iCircleW, spaced _iCirclePad
                    // apart, centred under the window and _iCircleOffsetY below it. With 5
                    // circles, width 20 and pad 10, the row is 5 * 20 + 4 * 10 = 140 wide and
                    // starts 70 left of the centre.
                    int tmpCx = _x + _w / 2;
                    int tmpY = _y + _h + _iCircleOffsetY;
                    int tmpCount = _itemCnt;
                    int tmpWidth = (tmpCount * _iCircleW) + ((tmpCount - 1) * _iCirclePad);
                    int tmpX = tmpCx - (tmpWidth / 2);
                    int tmpHeight = _iCircleOffsetY + _iCircleH;
                    // Unset circle sizes give a width of 0, which skips the circle check.
                    if (0 < tmpWidth)
                    {
                        g.mdInputAreaReq(_trg + 3, tmpX, tmpY, tmpWidth, tmpHeight);
                        var isTrg = g.mdInputAreaIsTrg(_trg + 3);
                        if (isTrg)
                        {
                            int pX, pY;
                            g.mdInputAreaGetPos(out pX, out pY);
                            // Rechecks the touch against the row bounds in row coordinates before
                            // choosing a circle.
                            if ((0 <= pX) && (0 <= pY))
                            {
                                pX -= tmpX;
                                pY -= tmpY;
                                if ((0 <= pX) && (pX < tmpWidth) &&
                                    (0 <= pY) && (pY < tmpHeight))
                                {
                                    SoundEffect(301);
                                    // The circle index is the touch x divided by circle width plus
                                    // pad, so a touch in the pad after a circle counts for that
                                    // circle: x 65 with width 20 and pad 10 gives 65 / 30 = 2. The
                                    // selection then steps one item at a time through PrevItem or
                                    // NextItem until it reaches that index, and later Run calls
                                    // slide the list there. The sound plays even when the current
                                    // item's circle is tapped.
                                    int tmpZ = pX / (_iCircleW + _iCirclePad);
                                    if (tmpZ < ItemNo)
                                    {
                                        int tmpNum = ItemNo - tmpZ;
                                        for (int i = 0; i < tmpNum; ++i)
                                        {
                                            PrevItem();
                                            isExec = true;
                                        }
                                    }
                                    else if (ItemNo < tmpZ)
                                    {
                                        int tmpNum = tmpZ - ItemNo;
                                        for (int i = 0; i < tmpNum; ++i)
                                        {
                                            NextItem();
                                            isExec = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return isExec;
        }
    }
}
