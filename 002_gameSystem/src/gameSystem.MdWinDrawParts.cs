/*
 * Builds the parameter records that the game system's UI code uses for tap buttons and window
 * frames, plus two small per-frame controllers: one for a full-screen colour fade and one for drag
 * scrolling with inertia. MdTapTbl constructors pick a drawing style, a sprite pattern number and
 * a hit size from their arguments, and its setters change those fields afterwards. MdWinDrawParts
 * constructors fill a fixed set of frame-part numbers and one or two colours, chosen by window
 * type or colour enum. CFadeCtrl is driven by Init, then Run and Draw each frame, and reaches the
 * drawing routines through the global game system. CDragCtrl is driven by Init, then Run each
 * frame; it reads drag area 0 of that same global game system and turns the movement into MoveX
 * and MoveY.
 */
using System;
using UnityEngine;

public partial class gameSystem {

    public partial struct MdTapTbl {
        ///////////////////////////////////
        //// コンストラクタ
        ///////////////////////////////////
        // type一致のstyleのみ使用できる
        public MdTapTbl(
            int x, int y, int trg_idx, int result, string name, int ptn_num, int fontSize = 32, int color = -1)
        {
            // Position is stored as given, and w and h start at 0. Only the pattern numbers listed
            // in the switch below give a hit size, so any other ptn_num leaves a 0 by 0 area.
            this.x			 = x;
            this.y			 = y;
            w = 0;
            h = 0;
            // Example: ptn_num 308 gives w 96 and h USER_KEY_BUTTON_MAX, while ptn_num 1002 falls
            // through the grouped cases to w 75 and h 76.
            switch(ptn_num)
            {
            // Patterns 76, 494 and 364 take one dimension from a named constant (KEY_DIR_ANA_ALL,
            // KEY_DIR_SHARP, SYS_KEY_BUTTON_ON) instead of a literal.
            case 76:
                w = 140; h = KEY_DIR_ANA_ALL;
                break;  // shine
            case 304:
                w = 128; h = USER_KEY_BUTTON_MAX;
                break;      // 契約で出てくる「黒い方」
            case 308:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break; // 婚約ボタン
            case 329:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break; // 離散ボタン
            case 330:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break; // 破棄ボタン
            case 332:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break; // NG
            case 494: // 属性で強制でかくする
                w = 112; h = KEY_DIR_SHARP;
                break;
            case 305:
                w = 128; h = USER_KEY_BUTTON_MAX;
                break;           // 契約で出てくる「白い方」
            case 192: // 設置場所アイコン用
                w = 80; h = 80;
                break;
            case 540:
                w = 128; h = USER_KEY_BUTTON_MAX;
                break;
            case 541:
                w = 128; h = USER_KEY_BUTTON_MAX;
                break;
            case 542:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 543:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 544:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 545:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 271: // 攻撃は盤面で画像が切り替わるのでテーブルからのGW設定をなしにしておく
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 364: // B
                w = SYS_KEY_BUTTON_ON; h = 96;
                break;
            case 758: // DNA
                w = 138; h = 101;
                break;
            case 759: // マモン
                w = 103; h = 74;
                break;
            case 1001://ルパ
            case 1002://クト
            case 1003://バン
            case 1073://オス
            case 1074://ガス
                w = 75; h = 76;
                break;
            case 835://フィ
            case 836://トン
                w = 77; h = 76;
                break;
            case 918://創
            case 919://紅
            case 923://獄
                w = 162; h = 90;
                break;
            case 920://螺
            case 921://惑
                w = 134; h = 76;
                break;
            }
            // Every remaining field is assigned here because a struct constructor must assign all
            // fields before it returns. type is set to ETapDraw.System whatever the pattern is.
            this.ofs_typ     = 0;             // 左上基準
            this.trg_idx     = trg_idx;
            this.result		 = result;
            this.ptn_num	 = ptn_num;
            type			 = ETapDraw.System;
            this.name        = new string[2];
            this.name[0]     = name;
            this.name[1]     = null;          //第二は使用しない
            // fontSize2 mirrors fontSize. fontColor stays -1 regardless of the color argument,
            // which goes to the separate color field.
            this.fontSize    = fontSize;
            this.fontSize2   = fontSize;      //通常はサイズ同じ
            this.fontColor   = -1;            // テキストカラー
            this.color       = color;
            this.tap_result  = -1;            //タップ結果
            this.tap_ptn_flg = 0;
            this.tap_zoom_idx= 0;
            this.tap_zoom_timer = 0;

            this.tap_btn_trg_flg   = 0;    // ボタンを使用するかどうか フラグコントロール用
            this.tap_trgflg        = 0;    // タップ有無フラグ

            this.tap_zoom_timer_cnter = 0; // ボタン押し判定ズームタイマー(0:なし, 1以上:あり)
            this.se_num      = -1;            //再生するSEの番号 -1でなし

            this.vTmpPos     = Vector2.zero;  // 一時停止位置保存用
            this.vFntPos     = Vector2.zero;
            this.iWaitFrame  = 0;             // 動かない状態の経過フレーム記録用
            this.isMoveEnd   = false;         // 強制終了時用
            this.isActive    = true;          //触れるならTrue
            // Pattern 759 is the only one this constructor gives a sound effect; every other
            // pattern keeps se_num at -1.
            if(this.ptn_num == 759)
            {
                this.se_num = 302;
            }
        }
        //-----------------------------------//
        // type一致のstyleのみ使用できる
        public MdTapTbl(
            int x, int y,  int trg_idx, int result, string name1, string name2, int ptn_num, int fontSize = 32, int color = -1)
        {
            // Same size table as the single-name constructor, but this switch has no cases for
            // 758, 759 or the grouped patterns from 835 upward, so those keep a 0 by 0 area here.
            this.x			 = x;
            this.y			 = y;
            w = 0;
            h = 0;
            switch(ptn_num)
            {
            case 76:
                w = 140; h = KEY_DIR_ANA_ALL;
                break;  // shine
            case 304:
                w = 128; h = USER_KEY_BUTTON_MAX;
                break;      // 契約で出てくる「黒い方」
            case 308:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break; // 婚約ボタン
            case 329:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break; // 離散ボタン
            case 330:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break; // 破棄ボタン
            case 332:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break; // NG
            case 494: // 属性で強制でかくする
                w = 112; h = KEY_DIR_SHARP;
                break;
            case 305:
                w = 128; h = USER_KEY_BUTTON_MAX;
                break;           // 契約で出てくる「白い方」
            case 192: // 設置場所アイコン用
                w = 80; h = 80;
                break;
            case 540:
                w = 128; h = USER_KEY_BUTTON_MAX;
                break;
            case 541:
                w = 128; h = USER_KEY_BUTTON_MAX;
                break;
            case 542:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 543:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 544:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 545:
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 271: // 攻撃は盤面で画像が切り替わるのでテーブルからのGW設定をなしにしておく
                w = 96; h = USER_KEY_BUTTON_MAX;
                break;
            case 364: // B
                w = SYS_KEY_BUTTON_ON; h = 96;
                break;
            }
            this.ofs_typ     = 0;             // 左上基準
            this.trg_idx     = trg_idx;
            this.result		 = result;
            this.ptn_num	 = ptn_num;
            type			 = ETapDraw.System;
            // Both strings are kept, with name2 in name[1]. Unlike the single-name constructor, no
            // pattern gets a preset sound effect.
            name        = new string[2];
            name[0]     = name1;
            name[1]     = name2;          
            this.fontSize    = fontSize;
            this.fontSize2   = fontSize;      //通常はサイズ同じ
            this.fontColor   = -1;            // テキストカラー
            this.color       = color;
            this.tap_result  = -1;            //タップ結果
            this.tap_ptn_flg = 0;
            this.tap_zoom_idx= 0;
            this.tap_zoom_timer = 0;

            this.tap_btn_trg_flg   = 0;    // ボタンを使用するかどうか フラグコントロール用
            this.tap_trgflg        = 0;    // タップ有無フラグ

            this.tap_zoom_timer_cnter = 0; // ボタン押し判定ズームタイマー(0:なし, 1以上:あり)
            this.se_num      = -1;            //再生するSEの番号 -1でなし

            this.vTmpPos     = Vector2.zero;  // 一時停止位置保存用
            this.vFntPos     = Vector2.zero;
            this.iWaitFrame  = 0;             // 動かない状態の経過フレーム記録用
            this.isMoveEnd   = false;         // 強制終了時用
            this.isActive    = true;          //触れるならTrue
        }
        //-----------------------------------//
        public MdTapTbl(
            int x, int y, int w, int h, int trg_idx, int result, string name0, string name1=null, int fontSize=32, int color=-1 )
        {
            // The caller supplies the hit size directly, so no pattern table is consulted.
            this.x			 = x;
            this.y			 = y;
            this.w			 = w;
            this.h			 = h;
            this.ofs_typ     = 0;             // 左上基準
            this.trg_idx     = trg_idx;
            this.result		 = result;
            this.ptn_num	 = -1;		// 画像ptnが設定されていないことを表すため、type+w+hの限定的なもののみとした。
            type			 = ETapDraw.WinI;
            name        = new string[2];
            name[0]     = name0;
            name[1]     = name1;          
            this.fontSize    = fontSize;
            this.fontSize2   = fontSize;      //通常はサイズ同じ
            this.fontColor   = -1;            // テキストカラー
            this.color       = color;
            this.tap_result  = -1;            //タップ結果
            this.tap_ptn_flg = 0;
            this.tap_zoom_idx= 0;
            this.tap_zoom_timer = 0;

            this.tap_btn_trg_flg   = 0;    // ボタンを使用するかどうか フラグコントロール用
            this.tap_trgflg        = 0;    // タップ有無フラグ

            this.tap_zoom_timer_cnter = 0; // ボタン押し判定ズームタイマー(0:なし, 1以上:あり)
            this.se_num      = -1;            //再生するSEの番号 -1でなし

            this.vTmpPos     = Vector2.zero;  // 一時停止位置保存用
            this.vFntPos     = Vector2.zero;
            this.iWaitFrame  = 0;             // 動かない状態の経過フレーム記録用
            this.isMoveEnd   = false;         // 強制終了時用
            this.isActive    = true;          //触れるならTrue
        }
        //-----------------------------------//
        public MdTapTbl(
            ETapColor    tap_color,
            int x, int y, int trg_idx, int result,
            int font_ptn,
            string sName = null,
            int    iSize = 22
            )
        {
            this.x			 = x;
            this.y			 = y;
            // Every colour starts from a 160 by 160 hit area; only ETapColor.Square replaces it
            // with 240 by 104.
            this.w			 = 160;
            this.h			 = 160;
            this.ofs_typ     = 0;             // 左上基準
            this.trg_idx     = trg_idx;
            this.result		 = result;
            this.ptn_num	 = -1;		// 画像ptnは使用しない type：rCol で指定
            // Red maps to pattern 585 and Blue to 586. An ETapColor value not listed leaves
            // ptn_num at -1 with the 160 by 160 size.
            switch( tap_color )
            {
            case ETapColor.Red:
                this.ptn_num = 585; break;
            case ETapColor.Blue:
                this.ptn_num = 586; break;
            case ETapColor.Square:
                this.ptn_num = 595;
                this.w = 240;
                this.h = 104;
                break;
            }
            this.type			 = ETapDraw.RCol;
            this.name        = new string[2];
            this.name[0]     = sName;
            this.name[1]     = string.Empty;
            // font_ptn is stored as the font size by default. When a label string is given, iSize
            // (22 unless passed) replaces fontSize, while fontSize2 keeps font_ptn. Example:
            // font_ptn 5, sName "OK" and iSize 30 give fontSize 30 and fontSize2 5.
            this.fontSize    = font_ptn;
            if( this.name[0] != null ){ // 文字を入れられた場合はフォントサイズも指定可能
                this.fontSize = iSize;
            }
            this.fontSize2   = font_ptn;      //通常はサイズ同じ
            this.fontColor   = -1;            // テキストカラー
            // This overload takes no colour arguments: color and fontColor are both -1, and
            // name[1] is an empty string rather than null.
            this.color       = -1;
            this.tap_result  = -1;            //タップ結果
            this.tap_ptn_flg = 0;
            this.tap_zoom_idx= 0;
            this.tap_zoom_timer = 0;

            this.tap_btn_trg_flg   = 0;    // ボタンを使用するかどうか フラグコントロール用
            this.tap_trgflg        = 0;    // タップ有無フラグ

            this.tap_zoom_timer_cnter = 0; // ボタン押し判定ズームタイマー(0:なし, 1以上:あり)
            this.se_num            = -1;   //再生するSEの番号 -1でなし
            // Both saved positions start at x plus DZ_TO9_OFS. This matches what ResetTmpPos
            // computes when called with no x, so a freshly built entry needs no reset.
            this.vTmpPos           = new UnityEngine.Vector2( x+ DZ_TO9_OFS, y );  // 一時停止位置保存用
            this.vFntPos           = new UnityEngine.Vector2( x+ DZ_TO9_OFS, y );
            this.iWaitFrame        = 0;    // 動かない状態の経過フレーム記録用
            this.isMoveEnd         = false;         // 強制終了時用
            this.isActive          = true; //触れるならTrue
        }
        //-----------------------------------//
        public MdTapTbl(
            int    x, int    y, int    trg_idx, int       result,
            ETapNew     type, ETapNewState state,
            string name1, string name2 = null, int fontSize=32, int fontSize2=0,int  color=-1)
        {
            this.x			 = x;
            this.y			 = y;
            // w, h and ptn_num are placeholders; SetPtnNo at the end of this constructor replaces
            // them from the shape and state.
            this.w			 = 0;
            this.h			 = 0;
            this.ofs_typ     = 0;             // 左上基準
            this.trg_idx     = trg_idx;
            this.result		 = result;
            this.ptn_num	 = -1;		
            this.type        = ETapDraw.NewCom; //styleは共通
            this.name        = new string[2];
            this.name[0]     = name1;
            this.name[1]     = name2;          
            this.fontSize    = fontSize;
            // A fontSize2 of 0, the default, means the second size follows fontSize; any non-zero
            // value is kept. Example: fontSize 28 with fontSize2 0 gives 28 for both.
            this.fontSize2   = fontSize2;
            if( this.fontSize2 == 0 )
            {
                this.fontSize2 = fontSize;     //通常はサイズ同じ
            }
            this.fontColor   = -1;            // テキストカラー
            this.color       = color;
            this.tap_result  = -1;            //タップ結果
            this.tap_ptn_flg = 0;
            this.tap_zoom_idx= 0;
            this.tap_zoom_timer = 0;

            this.tap_btn_trg_flg   = 0;    // ボタンを使用するかどうか フラグコントロール用
            this.tap_trgflg        = 0;    // タップ有無フラグ

            this.tap_zoom_timer_cnter = 0; // ボタン押し判定ズームタイマー(0:なし, 1以上:あり)
            this.se_num      = -1;            //再生するSEの番号 -1でなし

            this.vTmpPos     = Vector2.zero;  // 一時停止位置保存用
            this.vFntPos     = Vector2.zero;
            this.iWaitFrame  = 0;             // 動かない状態の経過フレーム記録用
            this.isMoveEnd   = false;         // 強制終了時用
            this.isActive    = true;          //触れるならTrue
            
            // This call must stay last. It sets fontColor and se_num, which the lines above reset
            // to -1, and as an instance method it may only run once every field of the struct is
            // assigned.
            SetPtnNo( type, state ); // ここで入れて置かないとタップ面サイズON ボタン判定が謎にズレる
        }
        //-----------------------------------//
        public void  Set( int aX,    int aY,   int aTrg,   int aResult,
                                              int aPtnNo,   string aName,
                          int aFontSize = 32, int aColor = -1,    int aFontCol = unchecked((int)0xFF370000)
         )
        {
            // Set overwrites position, trigger index, result, pattern, first label and colours. It
            // leaves w, h, type, name[1], fontSize2 and the tap state untouched, so a pattern
            // change here does not resize the hit area.
            x       = aX;
            y       = aY;
            trg_idx = aTrg;
            result  = aResult;
            ptn_num = aPtnNo;
            // name must already hold an array, as every constructor ensures; on a
            // default-initialised struct this line throws NullReferenceException.
            name[0] = aName;

  
            this.fontSize  = aFontSize;
            this.color     = aColor;
            // The constructors leave fontColor at -1, but Set defaults it to 0xFF370000 when the
            // caller gives none.
            this.fontColor = aFontCol;
        }
        //-----------------------------------//
        public void  SetPtnNo(       int aPtnNo, bool bChangeWH=false )
        {
            // Without bChangeWH only the pattern number changes, and the old hit size stays.
            ptn_num = aPtnNo;
            if( bChangeWH )
            { // WとHも変更する場合
                // With bChangeWH, the hit size is taken from the width and height the global game
                // system reports for the new pattern's sprite.
                this.w = Renvitor.Wk.game_system.mdGetSpriteW( aPtnNo );
                this.h = Renvitor.Wk.game_system.mdGetSpriteH( aPtnNo );
            }               
            return;
        }
        //-----------------------------------//
        public void SetPtnNo(ETapNew type, ETapNewState state)
        {
            // Each shape fixes w and h, then the state picks one of four consecutive pattern
            // numbers in the order Positive, Negative, Disable, Other. Example: Square with
            // Negative gives 200 by 80, pattern 748 and sound 302.
            switch(type)
            {
                // A shape not handled leaves every field as it was. A state not handled still
                // changes w and h but keeps the old pattern, font colour and sound.
                case ETapNew.Circle:
                    this.w   = 136;
                    this.h   = 136;
                    // Positive and Other play sound 301, Negative plays 302 and Disable plays 303.
                    // Only Disable sets fontColor to -1; every other state uses 0xFF370000.
                    switch( state )
                    {
                        case ETapNewState.Positive:
                            this.ptn_num  = 739;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                        case ETapNewState.Negative:
                            this.ptn_num  = 740;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 302;
                            break;
                        case ETapNewState.Disable:
                            this.ptn_num  = 741;
                            this.fontColor = -1;
                            this.se_num = 303;
                            break;
                        case ETapNewState.Other:
                            this.ptn_num  = 742;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                    }
                    break;
                case ETapNew.SquareL:
                    this.w   = 270;
                    this.h   = 85 ;
                    switch( state )
                    {
                        case ETapNewState.Positive:
                            this.ptn_num  = 743;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                        case ETapNewState.Negative:
                            this.ptn_num  = 744;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 302;
                            break;
                        case ETapNewState.Disable:
                            this.ptn_num  = 745;
                            this.fontColor = -1;
                            this.se_num = 303;
                            break;
                        case ETapNewState.Other:
                            this.ptn_num  = 746;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                    }
                    break;
                case ETapNew.Square:
                    this.w   = 200;
                    this.h   = 80 ;
                    switch( state )
                    {
                        case ETapNewState.Positive:
                            this.ptn_num  = 747;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                        case ETapNewState.Negative:
                            this.ptn_num  = 748;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 302;
                            break;
                        case ETapNewState.Disable:
                            this.ptn_num  = 749;
                            this.fontColor = -1;
                            this.se_num = 303;
                            break;
                        case ETapNewState.Other:
                            this.ptn_num  = 750;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                    }
                    break;
                case ETapNew.Diamond:
                    this.w   = 134;
                    this.h   = 70 ;
                    switch( state )
                    {
                        case ETapNewState.Positive:
                            this.ptn_num  = 751;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                        case ETapNewState.Negative:
                            this.ptn_num  = 752;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 302;
                            break;
                        case ETapNewState.Disable:
                            this.ptn_num  = 753;
                            this.fontColor = -1;
                            this.se_num = 303;
                            break;
                        case ETapNewState.Other:
                            this.ptn_num  = 754;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                    }
                    break;
                case ETapNew.DiaMini:
                    this.w   = 114;
                    // DiaMini is the only shape whose height comes from the constant
                    // USER_KEY_BUTTON_MAX rather than a literal.
                    this.h   = USER_KEY_BUTTON_MAX;
                    switch( state )
                    {
                        case ETapNewState.Positive:
                            this.ptn_num  = 794;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                        case ETapNewState.Negative:
                            this.ptn_num  = 795;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 302;
                            break;
                        case ETapNewState.Disable:
                            this.ptn_num  = 796;
                            this.fontColor = -1;
                            this.se_num = 303;
                            break;
                        case ETapNewState.Other:
                            this.ptn_num  = 797;
                            this.fontColor = unchecked((int)0xFF370000);
                            this.se_num = 301;
                            break;
                    }
                    break;
            }
            return;
	    }
        //-----------------------------------//
        public void  SetFont( string sName, int iSize = 20 )
	    {
            // SetFont changes only the first label and fontSize; fontSize2 and name[1] keep their
            // values. iSize falls back to 20, not the constructors' 32.
            this.name[0]     = sName;
            this.fontSize    = iSize;
	    }
        //-----------------------------------//
    	public void  SetFontSize(   int iSize  )
	    {
            this.fontSize = iSize;
    	}
	    //-----------------------------------//
    	public void  SetColor( int aColor )
	    {
            this.color    = aColor;
	    }
        //-----------------------------------//
        public void  SetFontColor( int aColor )
        {
            this.fontColor = aColor;
        }
        //-----------------------------------//
        public void SetSe( int    se )
	    {
        	this.se_num = se;
    	}
	  
     	//-----------------------------------//
        public void  SetType( ETapDraw eType )
	    {
            // Changing type alone does not recompute w, h or ptn_num, which the constructor chose
            // for the original type.
            this.type = eType;
	    }

        //-----------------------------------//
        public void ResetTmpPos( int?  iPosX=null, int iFrame = 0 )
        {
            // A null iPosX means the default start, x plus DZ_TO9_OFS; a given value is used as it
            // is. Example: x 100 with iPosX null gives an X of 100 + DZ_TO9_OFS, while iPosX 40
            // gives 40.
            int iX = iPosX == null ? x + DZ_TO9_OFS : (int)iPosX;
            Vector2 v = new Vector2( iX, y );
            // vTmpPos and vFntPos are both set to the same point, with y unchanged.
            vTmpPos = v;
            vFntPos = v;
            // The wait counter takes iFrame, which is 0 unless given, and isMoveEnd is cleared so
            // the entry is no longer marked as force-ended.
            iWaitFrame =iFrame;
            isMoveEnd = false;
            return;
        }
    }

	//================================
	//	描画コマンドのパラメータ
	//================================
	public struct	MdWinDrawParts{

		/// <summary>
		/// type selects the frame layout and back how the inside is filled. Several constructors
		/// turn an unknown colour or window type into EWinType.Nil with zeroed parts and colours.
		/// </summary>
		public EWinType	type;
		public EWinBack	back;

		/// <summary>
		/// lu through m hold nine pattern numbers; each constructor writes 0 into the ones its
		/// layout does not fill.
		/// </summary>
		public short	lu;
		public short	ru;
		public short	ld;
		public short	rd;
		public short	u;
		public short	r;
		public short	d;
		public short	l;
		public short	m;
		/// <summary>
		/// uk, dk, lk and rk are extra pattern slots. Only the Decorate constructor sets all four,
		/// while the colour and EWinWall constructors use rk alone.
		/// </summary>
		public short	uk;
		public short	dk;
		public short	lk;
		public short	rk;

		/// <summary>
		/// c1 and c2 hold packed int colours written with unchecked casts from hex literals.
		/// Gradation constructors set both, and Fill constructors use only c1.
		/// </summary>
		public int		c1;
		public int		c2;
		public int      iCount;    // アニメ用

        /// <summary>
        /// DZ_ANIM_TIME is the ceiling at which CountUp holds iCount.
        /// </summary>
        public static readonly int DZ_ANIM_TIME = 30; // アニメーション用

        public int CountUp() // カウント一を進める。非アニメなら初期化もできる
        {
            // iCount rises by one per call and sticks at DZ_ANIM_TIME: 29 becomes 30, and 30
            // becomes 31 and is clamped back to 30. Because this is a struct, the call only
            // advances the copy it is made on, so a copy taken from a list or a local must be
            // stored back to keep the count.
            ++ iCount;
            if( iCount > DZ_ANIM_TIME )
            {
                iCount = DZ_ANIM_TIME;
            }

            return iCount;
        }

	    public MdWinDrawParts(	short	lu, short	ru, short	ld, short	rd,
						    short	u,	short	r,	short	d,	short	l,	short	m )
	    {
		    // Nine explicit parts with no background: type Normal, back Nil, and colours and extra
		    // slots cleared.
		    type		= EWinType.Normal;
		    back		= EWinBack.Nil;

    		this.lu		= lu;
		    this.ru		= ru;
		    this.ld		= ld;
		    this.rd		= rd;
		    this.u		= u;
		    this.r		= r;
		    this.d		= d;
		    this.l		= l;
		    this.m		= m;
		    uk		    = 0;
		    dk		    = 0;
		    lk		    = 0;
		    rk		    = 0;
		    c1		    = 0;
		    c2		    = 0;
		    iCount		= 0;
	    }

    	public MdWinDrawParts(	short	lu, short ru, short	ld, short rd,
				    short	u,	short r,	short	d,	short	l,	int c1,	int c2 )
	    {
		    // Eight edge and corner parts with back Gradation using c1 and c2; the middle part m
		    // is left at 0.
		    type = EWinType.Normal;
		    back = EWinBack.Gradation;

		    this.lu		= lu;
		    this.ru		= ru;
		    this.ld		= ld;
		    this.rd		= rd;
		    this.u		= u;
		    this.r		= r;
		    this.d		= d;
		    this.l		= l;
		    m		    = 0;
		    uk		    = 0;
		    dk		    = 0;
		    lk		    = 0;
		    rk		    = 0;
		    this.c1		= c1;
		    this.c2		= c2;
		    iCount		= 0;
	    }

	    public MdWinDrawParts(	short	lu,	short	ru, short	ld,	short	rd,
            short	u,	short	r,	short	d,	short	l,	short	uk,	short	dk,
			    short	lk,	short	rk,	int		c1, int     c2 )
	    {
		    // Decorate adds the four extra slots uk to rk to an eight-part frame, with a gradation
		    // background and no middle part.
		    type = EWinType.Decorate;
		    back = EWinBack.Gradation;

		    this.lu		= lu;
		    this.ru		= ru;
		    this.ld		= ld;
		    this.rd		= rd;
		    this.u		= u;
		    this.r		= r;
		    this.d		= d;
		    this.l		= l;
		    m		    = 0;
		    this.uk	    = uk;
		    this.dk	    = dk;
		    this.lk	    = lk;
		    this.rk	    = rk;
		    this.c1		= c1;
		    this.c2		= c2;
		    iCount	    = 0;
	    }

	    //-----------------------------------//
	    //	横ウィンドウ
	    //-----------------------------------//
	    public MdWinDrawParts(	short	l,	short	m,	short	r )
	    {
            // Single-row layout: only l, m and r are set, and every other slot is 0.
            type = EWinType.LeftRight;
            back = EWinBack.Nil;

            lu = 0;
            ru = 0;
            ld = 0;
            rd = 0;
            u = 0;
            this.r = r;
            d = 0;
            this.l = l;
            this.m = m;
            uk = 0;
            dk = 0;
            lk = 0;
            rk = 0;
            c1 = 0;
            c2 = 0;
            iCount = 0;
	    }

	    public MdWinDrawParts(	short	l,	short	m,	short	r, int c1, int c2 )
	    {
		    // Same three-part row as above, with a gradation background from c1 and c2.
		    type = EWinType.LeftRight;
		    back = EWinBack.Gradation;

		    lu = 0;
		    ru = 0;
		    ld = 0;
		    rd = 0;
		    u = 0;
		    this.r = r;
		    d = 0;
		    this.l = l;
		    this.m = m;
		    uk = 0;
		    dk = 0;
		    lk = 0;
		    rk = 0;
		    this.c1 = c1;
		    this.c2 = c2;
		    iCount = 0;
	    }

	    //-----------------------------------//
	    //	EWinColorAB	色指定済みのウインドウ
	    //-----------------------------------//
	    public MdWinDrawParts(	EWinType type, EWinColorAB color )
	    {
		    // The passed type is kept, but the nine part numbers are fixed regardless of it; only
		    // the colour choice varies the result.
		    this.type	= type;
		    back		= EWinBack.Gradation;
		    lu		    = 91;
		    ru		    = 92;
		    ld		    = 94;
		    rd		    = 93;
		    u		    = 95;
		    r		    = 98;
		    d		    = 96;
		    l		    = 97;
		    m		    = 111;
		    uk		    = 0;
		    dk		    = 0;
		    lk		    = 0;
		    rk		    = 0;
		    iCount	    = 0;

		    // WineRed, Blue and Gray share rk 267 and differ only in their two colours. RedCross
		    // uses rk 203 with both colours 0, and BlackHalf sets c1 alone, leaving rk at 0. Any
		    // other value turns the window into EWinType.Nil.
		    switch( color ){
		    case EWinColorAB.WineRed:		
			    rk = 267;
			    c1 = unchecked((int)0xFF870037);
			    c2 = unchecked((int)0xFF370015);
			    break;
		    case EWinColorAB.Blue:
			    rk = 267;
			    c1 = unchecked((int)0xFF004487);
			    c2 = unchecked((int)0xFF001A35);
			    break;
		    case EWinColorAB.Gray:
			    rk = 267;
			    c1 = unchecked((int)0xFF464646);
			    c2 = unchecked((int)0xFF171717);
			    break;
		    case EWinColorAB.RedCross:
			    rk = 203;
			    c1 = 0;
			    c2 = 0;
			    break;
		    case EWinColorAB.BlackHalf:
			    c1 = unchecked((int)0x7f000000);
			    c2 = 0;
			    break;
            default://入力ミス	
			    this.type = EWinType.Nil;
			    c1 = 0;
			    c2 = 0;
			    break;
		    }
	    }

	    //-----------------------------------//
	    //	ワイドウィンドウ各種
	    //-----------------------------------//
	    public MdWinDrawParts(	EWinType type, int color = unchecked((int)0x80000000) )
        {
            // color is used only by WinC and WinD, the two Fill cases, where it becomes c1; all
            // other types ignore it. The default 0x80000000 applies when no colour is passed.
            this.type = type;
            // Each case fills all nine part slots. WinC, WinM and WinN set only l, m and r, and
            // several types leave m at 0. An unlisted type becomes EWinType.Nil with every slot
            // and colour zeroed.
            switch (type)
            {
                case EWinType.WinC:
                    back = EWinBack.Fill;
                    lu = 0;
                    ru = 0;
                    ld = 0;
                    rd = 0;
                    u = 0;
                    r = 101;
                    d = 0;
                    l = 99;
                    m = 100;
                    c1 = color;
                    c2 = 0;
                    break;
                case EWinType.WinD:
                    back = EWinBack.Fill;
                    lu = 102;
                    ru = 103;
                    ld = 105;
                    rd = 104;
                    u = 106;
                    r = 109;
                    d = 107;
                    l = 108;
                    m = 0;
                    c1 = color;
                    c2 = 0;
                    break;
                case EWinType.WinF:
                    back = EWinBack.Nil;
                    lu = 123;
                    ru = 124;
                    ld = 126;
                    rd = 125;
                    u = 127;
                    r = 130;
                    d = 128;
                    l = 129;
                    m = 148;
                    c1 = 0;
                    c2 = 0;
                    break;
                case EWinType.WinG:
                    back = EWinBack.Nil;
                    lu = 151;
                    ru = 152;
                    ld = 154;
                    rd = 153;
                    u = 155;
                    r = 158;
                    d = 156;
                    l = 157;
                    m = 0;
                    c1 = 0;
                    c2 = 0;
                    break;
                case EWinType.WinI:
                    back = EWinBack.Nil;
                    lu = 161;
                    ru = 162;
                    ld = 164;
                    rd = 163;
                    u = 165;
                    r = 168;
                    d = 166;
                    l = 167;
                    m = 0;
                    c1 = 0;
                    c2 = 0;
                    break;
                case EWinType.WinJ:
                    back = EWinBack.Nil;
                    lu = 177;
                    ru = 178;
                    ld = 180;
                    rd = 179;
                    u = 181;
                    r = 182;
                    d = 183;
                    l = 184;
                    m = 185;
                    c1 = 0;
                    c2 = 0;
                    break;
                case EWinType.WinK:
                    back = EWinBack.Nil;
                    lu = 194;
                    ru = 195;
                    ld = 197;
                    rd = 196;
                    u = 198;
                    r = 199;
                    d = 200;
                    l = 201;
                    m = 0;
                    c1 = 0;
                    c2 = 0;
                    break;
                case EWinType.WinL:		// 小（ぼせつ・こんやく）
                    back = EWinBack.Nil;
                    lu = 370;
                    ru = 371;
                    ld = 373;
                    rd = 372;
                    u = 376;
                    r = 375;
                    d = 377;
                    l = 374;
                    m = 378;
                    c1 = 0;
                    c2 = 0;
                    break;
                // WinM keeps WinL's middle part 378 but uses its own l and r, with no corners and
                // no u or d part.
                case EWinType.WinM:		// 右なしの小（シンネを実装の際に）
                    back = EWinBack.Nil;
                    lu = 0;
                    ru = 0;
                    ld = 0;
                    rd = 0;
                    u = 0;
                    r = 382;
                    d = 0;
                    l = 381;
                    m = 378;
                    c1 = 0;
                    c2 = 0;
                    break;
                case EWinType.WinN:		// カードのレイヤー（左右だけ表示）主にウォリスの小太鼓の実装の際に
                    back = EWinBack.Nil;
                    lu = 0;
                    ru = 0;
                    ld = 0;
                    rd = 0;
                    u = 0;
                    r = 217;
                    d = 0;
                    l = 215;
                    m = 216;
                    c1 = 0;
                    c2 = 0;
                    break;
                case EWinType.WinO:
                    back = EWinBack.Nil;
                    lu = 225;
                    ru = 226;
                    ld = 228;
                    rd = 227;
                    u = 229;
                    r = 230;
                    d = 231;
                    l = 232;
                    m = 233;
                    c1 = 0;
                    c2 = 0;
                    break;
                case EWinType.WinP:
                    back = EWinBack.Nil;
                    lu = 234;
                    ru = 235;
                    ld = 237;
                    rd = 236;
                    u = 238;
                    r = 239;
                    d = 240;
                    l = 241;
                    m = 0;
                    c1 = 0;
                    c2 = 0;
                    break;
                case EWinType.WinQ:
                    back = EWinBack.Nil;
                    lu = 242;
                    ru = 243;
                    ld = 245;
                    rd = 244;
                    u = 246;
                    r = 247;
                    d = 248;
                    l = 249;
                    m = 0;
                    c1 = 0;
                    c2 = 0;
                    break;
                // WinR shares its lu, rd, r, l and m numbers with WinL, but it has its own ru and
                // ld and no u or d part.
                case EWinType.WinR:        // 小（ぼせつ・魔王・根性 右小）                    
                    back = EWinBack.Nil;
                    lu = 370;
                    ru = 393;
                    ld = 394;
                    rd = 372;
                    u = 0;
                    r = 375;
                    d = 0;
                    l = 374;
                    m = 378;
                    c1 = 0;
                    c2 = 0;
                    break;
    		    default:
                    this.type = EWinType.Nil;
                    back = EWinBack.Nil;
                    lu = 0;
                    ru = 0;
                    ld = 0;
                    rd = 0;
                    u = 0;
                    r = 0;
                    d = 0;
                    l = 0;
                    m = 0;
                    c1 = 0;
                    c2 = 0;
                    break;
    		}
    		// The extra slots and the animation counter are cleared after the switch because no
    		// case sets them.
    		uk = 0;
    		dk = 0;
    		lk = 0;
    		rk = 0;
    		iCount = 0;
        }

	    //-----------------------------------//
	    //	ワイド 枠入り (灰色)
	    //-----------------------------------//
	    public MdWinDrawParts(	EWinColorE color )
        {
            // The part numbers are fixed for WinE, with d taken from the constant KEY_ALL_WORK_IDX
            // rather than a literal; the colour enum picks c1 and c2 below.
            this.type = EWinType.WinE;
            this.back = EWinBack.Gradation;
            this.lu = 115;
            this.ru = 116;
            this.ld = 118;
            this.rd = 117;
            this.u = 119;
            this.r = 122;
            this.d = KEY_ALL_WORK_IDX;
            this.l = 121;
            this.m = 0;
            this.uk = 0;
            this.dk = 0;
            this.lk = 0;
            this.rk = 0;
            this.iCount = 0;
            
            // BlueTrans uses the same low three bytes as Blue but 0xCC as the top byte. An unknown
            // colour turns the window into EWinType.Nil.
            switch( color ){
            case EWinColorE.Blue:		
                c1 = unchecked((int)0xFF184E64);
                c2 = unchecked((int)0xFF071C24);
                break;
            case EWinColorE.WineRed:
                c1 = unchecked((int)0xFF710729);
                c2 = unchecked((int)0xFF29020F);
                break;
            case EWinColorE.BlueTrans:		
                c1 = unchecked((int)0xCC184E64);
                c2 = unchecked((int)0xCC071C24);
                break;
            case EWinColorE.LightBlue:		
                c1 = unchecked((int)0xFF001F65);
                c2 = unchecked((int)0xFF000E2D);
                break;
            default://入力ミス	
                this.type = EWinType.Nil;
                c1 = 0;
                c2 = 0;
                break;
            }
        }

	    //-----------------------------------//
	    //	EWinColorBJK 	色指定済みのバトル画面用ウインドウ
	    //-----------------------------------//
	    public MdWinDrawParts(	MagickAttr attr0, MagickAttr attr1, int color = unchecked((int)0x80000000) )
	    {
		    // WinH always uses a Fill background, with c1 taken from color. The two attribute
		    // values are stored as shorts in ld and rd, beside fixed numbers in ru, r, l and m.
		    type	    = EWinType.WinH;
		    back	    = EWinBack.Fill;
		    lu		    = 0;
		    ru		    = 159;
		    ld		    = (short)attr0;
		    rd		    = (short)attr1;
		    u		    = 0;	
		    r		    = 101;
		    d		    = 0;
		    l		    = 99;
		    m		    = 100;
		    c1		    = color;
		    c2		    = 0;
		    uk		    = 0;
		    dk		    = 0;
		    lk		    = 0;
		    rk		    = 0;
		    iCount	    = 0;
	    }

        //EZ用枠
        public MdWinDrawParts(EWinType type, EWinWall wall)
        {
            // back is always Nil here. wall affects only WinZ1 and WinZ2, through rk: 0 for
            // EWinWall.Nil, 707 for Dark and 706 for any other value.
            this.type    = type;
            this.back    = EWinBack.Nil;
            // An unlisted type keeps the passed type value with all parts zeroed; the other
            // type-driven constructors instead switch to EWinType.Nil.
            switch(type)
            {
                case EWinType.WinZ1:
                    lu           = 694;
                    ru           = 695;
                    ld           = 697;
                    rd           = 696;
                    u            = 698;
                    r            = 699;
                    d            = 700;
                    l            = 701;
                    m            = 0;
                    if( wall == EWinWall.Nil )
                    { rk             = 0; }
                    else if (wall == EWinWall.Dark) { rk = 707;} //動く床
                    else rk = 706; //柵
                    break;

                // WinZ2 is a three-part row using only l, m and r.
                case EWinType.WinZ2:
                    lu           = 0;
                    ru           = 0;
                    ld           = 0;
                    rd           = 0;
                    u            = 0;
                    r            = 704;
                    d            = 0;
                    l            = 702;
                    m            = 703;
                    if( wall == EWinWall.Nil )
                    { rk             = 0; }
                    else if (wall == EWinWall.Dark) { rk = 707; } //動く床
                    else rk = 706; //柵
                    break;

                // WinZ3 ignores wall and always leaves rk at 0.
                case EWinType.WinZ3:
                    lu           = 714;
                    ru           = 715;
                    ld           = 717;
                    rd           = 716;
                    u            = 718;
                    r            = 719;
                    d            = 720;
                    l            = 721;
                    m            = 734;
                    rk           = 0;
                    break;

                default:
                    lu           = 0;
                    ru           = 0;
                    ld           = 0;
                    rd           = 0;
                    u            = 0;
                    r            = 0;
                    d            = 0;
                    l            = 0;
                    m            = 0;
                    rk           = 0;
                    break;
            }
            c1           = 0;
    		c2           = 0;
    		uk           = 0;
    		dk           = 0;
    		lk           = 0;
    		iCount       = 0;
        }
	}

	//================================
	//	flash演出用描画コマンド
	//================================
	private class CFadeCtrl
	{
		/// <summary>
		/// _cnt is the remaining fade count: a positive count counts down, a negative one counts
		/// up, and 0 means idle.
		/// </summary>
		private int	_cnt;
		/// <summary>
		/// _max is the starting magnitude, used by Draw to turn _cnt into an alpha level.
		/// </summary>
		private int	_max;
		/// <summary>
		/// _color packs the fade colour; Draw splits it into three byte fields.
		/// </summary>
		private int	_color;
		/// <summary>
		/// _isFadeOut is set once a negative count reaches 0. After that, Draw keeps painting an
		/// opaque rectangle until Init or Clear runs.
		/// </summary>
		private bool _isFadeOut;

		/// <summary>
		/// The game system reference is read on each use, so it follows the global.
		/// </summary>
		private static gameSystem g => Renvitor.Wk.game_system;

		public void Init( int	aCnt,	int aColor = 0 )
		{
			// The sign of aCnt picks the direction. Init(30) starts fully covered and uncovers
			// over 30 Run calls, while Init(-30) starts uncovered and covers over 30 calls.
			// Calling Init also clears any finished cover.
			_cnt		= aCnt;
			// With aCnt 0, _max is 0. Draw never divides while _cnt is 0, and Run leaves a zero
			// count alone.
			_max		= System.Math.Abs(aCnt);
			_color		= aColor;
			_isFadeOut	= false;
		}

		/// <summary>
		/// Returns true once the fade has finished. With skip set, a positive count jumps straight
		/// to 0. A negative count also jumps to 0, which leaves the screen fully covered.
		/// </summary>
		public bool Run( bool aIsSkip )
		{
			// A positive count loses one per call, and skip drops it to 0 at once. Reaching 0 this
			// way does not set _isFadeOut, so nothing is drawn afterwards.
			if( _cnt > 0 ){
				--_cnt;
				if( aIsSkip ){
					_cnt = 0;
				}
			}
			else if( _cnt < 0 ){
				++_cnt;
				if( aIsSkip )
				{
					_cnt = 0;
				}
				// Only this branch sets _isFadeOut, on the call where a negative count arrives at
				// 0.
				if( _cnt == 0 )
				{
					_isFadeOut = true;
				}
			}
			// Returns true on the call that brings the count to 0 and on every later call.
			return !IsFade();
		}

		public void Draw( bool aIsCameraChange = false )
		{
			if( aIsCameraChange ){
				g.mdCameraChange( false );
			}
			// The colour is split into three bytes by shifting KEY_DIR_4 for r and 8 for green.
			// They are reassembled in the same positions below, with an alpha value shifted by
			// KEY_DIR_12.
			int r = _color >> KEY_DIR_4 & 0xff;
			int green = _color >> 8 & 0xff;
			int b = _color & 0xff;
			if(_isFadeOut)
			{
				// After a cover-in finishes, the whole 1136 by 640 area is filled with 0xff000000
				// ORed into the colour, so the screen stays covered until the controller is reset.
				g.fillRectRGB(0, 0, 1136, 640, (b & 0xff) | ((green & 0xff) << 8) | ((r & 0xff) << KEY_DIR_4) | unchecked((int)0xff000000), 0, 1);
			}
			else if( _cnt != 0 ){
				// Alpha is proportional to the count. A positive count gives 255*_cnt/_max,
				// falling as it runs down; a negative count is first shifted to _max+_cnt, so
				// alpha rises. Example: with _max 30, _cnt -10 gives a of 20 and alpha 255*20/30 =
				// 170, while _cnt 10 gives alpha 85.
				int a = _cnt;
				if( a < 0 ){
					a = _max + a;
				}
				int color = 0xff * a / _max;
				g.fillRectRGB(0, 0, 1136, 640, (b & 0xff) | ((green & 0xff) << 8) | ((r & 0xff) << KEY_DIR_4) | ((color & 0xff) << KEY_DIR_12), 0, 1);
			}
		}
		public void Clear()
		{
			// Clear is Init(0): no count, colour 0 and _isFadeOut reset, so a finished cover stops
			// being drawn.
			Init(0);
		}
		public bool IsFade()
		{
			return _cnt != 0;
		}
	}

    //================================
    // ドラッグコントロール
    //================================
    public partial class CDragCtrl
    {
        /// <summary>
        /// The game system reference is read on each use, and is shared by every drag controller.
        /// </summary>
        protected static gameSystem g => Renvitor.Wk.game_system;

        /// <summary>
        /// Default per-frame multiplier for the inertia once a drag is released; Init restores it
        /// into Friction.
        /// </summary>
        private static readonly float DZ_FRICTION = 0.85f;

        /// <summary>
        /// Rectangle that Run registers as drag area 0 every frame.
        /// </summary>
        protected int _x;
        protected int _y;
        protected int _w;
        protected int _h;

        /// <summary>
        /// Movement for the current frame. A live drag copies the game system's drag values, while
        /// inertia uses the negated per-frame displacement.
        /// </summary>
        protected float _moveX;
        protected float _moveY;

        /// <summary>
        /// The casts truncate toward zero, so a move of -2.7 reports -2 and anything under one unit
        /// reports 0.
        /// </summary>
        public int  MoveX { get { return (int)_moveX; } }
        public int  MoveY {  get { return (int)_moveY; } }

        public float Friction { get; set; }
        public bool  IsDrag { get; private set; } // ドラッグ中はtrue
        /// <summary>
        /// True only on frames where movement comes from inertia after release, because _isPrevDrag
        /// is cleared on every frame without a touch.
        /// </summary>
        public bool  IsInertis { get { return IsDrag && !_isPrevDrag; } } // 慣性移動中はtrue

        /// <summary>
        /// _isPrevDrag records whether the previous Run saw an active drag, so the first frame
        /// after release can capture the release velocity.
        /// </summary>
        private bool _isPrevDrag;
        /// <summary>
        /// _inertia is a velocity per second, decayed each frame by Friction and by a fixed
        /// deceleration.
        /// </summary>
        private Vector2 _inertia;

        public void Init(int aX, int aY, int aW, int aH)
        {
            // Init resets motion state and restores default friction; without it the drag area is
            // 0 by 0.
            _x = aX;
            _y = aY;
            _w = aW;
            _h = aH;

            _moveX = 0f;
            _moveY = 0f;

            _isPrevDrag = false;
            _inertia = Vector2.zero;
            IsDrag = false;

            Friction = DZ_FRICTION;
        }

        public void Exit()
        {
        }

        public bool Run()
        {
            // IsDrag is recomputed on every call. While the tutorial runs, the method reports no
            // drag and leaves the move values and inertia as they were.
            IsDrag = false;
            if (CMenuTutorial.IsRun) return false;

            // The area is re-registered each frame, so a new rectangle given through Init applies
            // on the next Run.
            g.drag_area_set(0, _x, _y, _w, _h, 0, 0, 0, 0, 0, 0, 0, 0);
            int x, y;
            int moveX;
            int moveY;
            int accel;
            // A non-zero x or y from drag_ctrl is taken as an active touch. The move then comes
            // from the game system's drag_move_x and drag_move_y rather than the out values.
            int ctrl = g.drag_ctrl(0, out x, out y, out moveX, out moveY, out accel, true, 7);
            if (x != 0 || y != 0)
            {
                _moveX = g.drag_move_x;
                _moveY = g.drag_move_y;
                IsDrag = true;
                _isPrevDrag = true;
            }
            else
            {
                _moveX = 0f;
                _moveY = 0f;

                float time = Time.deltaTime;
                if (_isPrevDrag)
                {
                    // On the first frame after release, the last drag delta becomes the inertia,
                    // capped at a length of 100, then divided by the frame time to give a
                    // per-second velocity. Example: a delta of (60, 80) has length 100, and at a
                    // frame time of 1/60 s it becomes (3600, 4800).
                    _inertia = new Vector2(g._mdGetDifX(), g._mdGetDifY());
                    float scale = _inertia.magnitude;
                    float max = 100f;
                    if (scale >= max)
                    {
                        scale = max;
                        _inertia = _inertia.normalized * scale;
                    }
                    _inertia /= time;
                }
                else
                {
                    // On later frames the velocity is scaled by Friction, 0.85 by default, before
                    // the fixed deceleration below.
                    _inertia *= Friction;
                }

                // The frame's move is velocity times frame time, negated. Continuing the example,
                // (3600, 4800) times 1/60 is (60, 80), giving _moveX -60 and _moveY -80.
                Vector2 move = _inertia * time;
                _moveX = -move.x;
                _moveY = -move.y;

                // The speed then drops by 3000 per second of frame time while keeping its
                // direction; once that reaches zero or below, the inertia stops. Example: a speed
                // of 6000 at 1/60 s drops by 50 to 5950.
                float min = 3000f;
                float scale2 = _inertia.magnitude - min * time;
                if (scale2 <= 0f)
                {
                    _inertia = Vector2.zero;
                }
                else
                {
                    _inertia = _inertia.normalized * scale2;
                }

                // Inertia still counts as a drag for IsDrag and the return value while it yields
                // movement.
                if (_moveX != 0f || _moveY != 0f)
                {
                    IsDrag = true;
                }

                _isPrevDrag = false;
            }
            return IsDrag;
        }

        public void CancelInertis()
        {
            // Only inertia is cancelled. During a live drag the call does nothing, and the next
            // Run still reads the touch.
            if( IsInertis )
            {
                _isPrevDrag = false;
                _inertia = Vector2.zero;
                IsDrag = false;
            }
        }
    }
}
