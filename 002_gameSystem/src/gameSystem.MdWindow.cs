/*
 * Draws skinned window frames from a set of sprite pieces, then covers several unrelated system
 * services: asset-bundle caching, stamina recovery timers and boot setup. mdWindowDraw picks a
 * layout by window type and places the corner pieces at their pattern size. It stretches the edge
 * and centre pieces by a percentage so they span the gap between the corners, and paints a fill,
 * gradient, tiled wallpaper or stretched sprite behind them. The stamina code keeps two CTimer
 * instances and a last-check timestamp that mdTimeUpdate advances on each call. It also steps
 * through a RUN / TRANSMIT / TRANS_WAIT sequence to resynchronise the timers with server recovery
 * times.
 */
using System;

//--------------------
// システムライブラリ
//--------------------
public partial class gameSystem
{
	/// <summary>
	/// ウィンドウ描画
	/// </summary>
	public void mdWindowDraw( int aX, int aY, int aW, int aH, ref MdWinDrawParts aParts, int aRGB=-1, int aAlpha=100 )
	{
		// aRGB of -1 leaves pieces untinted, as the colour branches below skip tinting in that
		// case; aAlpha is a percentage where 100 means no fade. Every branch works the same way:
		// measure pieces with get_ptn_width/height, derive the inner span, convert it to a scale
		// percentage, then draw the background, edges and corners.
		gameSystem.GameLib  app=gameLibWork;

		switch( aParts.type){
		case EWinType.Normal:
		case EWinType.Decorate:
			{
				int x1,y1,ww,wh,ax,ay;

				// The left-upper corner's size is used as the inset on both sides, so this layout
				// assumes all four corners share that size.
				x1=get_ptn_width(  app, aParts.lu );
				y1=get_ptn_height( app, aParts.lu );

				//上下拡大率
				ww=(aW-(x1+x1));
				// This is a ceiling division that turns the inner width into a percentage of the
				// top piece's width, so the stretched piece never falls short. For example, ww=50
				// with a 16-pixel piece gives (5000+15)/16 = 313.
				ax=(ww*100+(get_ptn_width(  app, aParts.u )-1))/get_ptn_width(  app, aParts.u );

				//左右拡大率
				wh=(aH-(y1+y1));
				ay=(wh*100+(get_ptn_height(  app, aParts.l )-1))/get_ptn_height(  app, aParts.l );

				// With no fill colour, the centre sprite m is stretched over the inner area
				// instead; Fill and Gradation paint the whole rectangle, including under the
				// frame.
				switch( aParts.back){
					case EWinBack.Nil:
			    		mdSpriteDraw( aParts.m , aX+x1, aY+y1, ax, ay, 0 );	//③
						break;
					case EWinBack.Fill:
					    fillRectRGB( aX, aY, aW, aH, aParts.c1 );	//①
						break;
					case EWinBack.Gradation:
						fillRectGradationRGB( aX, aY, aW, aH, aParts.c1, aParts.c2 );	//②
						break;
				}

	    		// Edges sit between the corners; aY+y1+wh equals aY+aH-y1, so the bottom edge and
	    		// right edge line up with the far corners.
	    		mdSpriteDraw( aParts.u , aX+x1, aY,    ax, 100 , 0 );
	    		mdSpriteDraw( aParts.d , aX+x1, aY+y1+wh,ax, 100 , 0 );

	    		mdSpriteDraw( aParts.l , aX, aY+y1, 100, ay , 0 );
	    		mdSpriteDraw( aParts.r , aX+x1+ww, aY+y1, 100, ay , 0 );

				// Decorate adds ornaments centred on each side. The vertical centre wy comes from
				// lk's height and is reused for rk.
				if( aParts.type == EWinType.Decorate ){	//④装飾枠の表示
					int wx,wy;
					wx = aX + (aW-get_ptn_width( app, aParts.uk ))/2;
					wy = aY + (aH-get_ptn_height( app, aParts.lk ))/2;
		    		mdSpriteDraw( aParts.uk , wx, aY, 100, 100 , 0 );
		    		mdSpriteDraw( aParts.dk , wx, aY+aH - get_ptn_height( app, aParts.dk), 100, 100 , 0 );

		    		mdSpriteDraw( aParts.lk , aX, wy, 100, 100 , 0 );
		    		mdSpriteDraw( aParts.rk , aX+aW - get_ptn_width( app, aParts.rk ), wy, 100, 100 , 0 );
				}

	    		// The corners come last in the call order, after the edges whose ends they border.
	    		mdSpriteDraw( aParts.lu, aX, aY, 100, 100 , 0 );
	    		mdSpriteDraw( aParts.ru, aX+x1+ww, aY, 100, 100 , 0 );
	    		mdSpriteDraw( aParts.ld, aX, aY+y1+wh, 100, 100 , 0 );
	    		mdSpriteDraw( aParts.rd, aX+x1+ww, aY+y1+wh, 100, 100 , 0 );
			}
			break;

		case EWinType.LeftRight:
			{
				int x1,y1,ww,ax;

				// This is a horizontal strip. The caps l and r are drawn at pattern size with m
				// stretched between them, and aH only affects the background fill.
				x1=get_ptn_width(  app, aParts.l );
				y1=get_ptn_height( app, aParts.l );

				//上下拡大率
				ww=(aW-(x1+x1));
				ax=(ww*100+(get_ptn_width(  app, aParts.m )-1))/get_ptn_width(  app, aParts.m );

				switch( aParts.back){
					case EWinBack.Nil:
						break;
					case EWinBack.Fill:
					    fillRectRGB( aX, aY, aW, aH, aParts.c1 );	//①
						break;
					case EWinBack.Gradation:
						fillRectGradationRGB( aX, aY, aW, aH, aParts.c1, aParts.c2 );	//②
						break;
				}

	    		mdSpriteDraw( aParts.m , aX+x1, aY, ax, 100 , 0 );	//③

	    		mdSpriteDraw( aParts.l , aX, aY, 100, 100 , 0 );
	    		mdSpriteDraw( aParts.r , aX+x1+ww, aY, 100, 100 , 0 );
			}
			break;
			
		case EWinType.WinA:
		case EWinType.WinB:
		case EWinType.WinE:
		case EWinType.WinF:
		case EWinType.WinG:
		case EWinType.WinI:
		case EWinType.WinJ:
		case EWinType.WinK:
		case EWinType.WinL:
		case EWinType.WinO:
		case EWinType.WinP:
		case EWinType.WinQ:
			{
				int x1,y1,ww,wh,ax,ay;

				// These types share the tinted frame path; the inner switches add per-type
				// backgrounds before the frame and overlays after it.
				x1=get_ptn_width(  app, aParts.lu );
				y1=get_ptn_height( app, aParts.lu );

				//上下拡大率
				ww=(aW-(x1+x1));
				wh=(aH-(y1+y1));
				ax=(ww*100+(get_ptn_width(  app, aParts.u )-1))/get_ptn_width(  app, aParts.u );
				ay=(wh*100+(get_ptn_height(  app, aParts.l )-1))/get_ptn_height(  app, aParts.l );


				// 背景
				switch( aParts.type){
				case EWinType.WinA:
				case EWinType.WinB:
					// An rk of 0 means there is no wallpaper pattern, so a flat inset fill is
					// used; otherwise rk is tiled by _drawWindowWall inside the given margins.
					if (aParts.rk == 0)	// 壁紙がない
					{
				    	fillRectRGB( aX+9, aY+9, aW-KEY_DIR_6, aH-KEY_DIR_7, aParts.c1, 0, 1 );	//①
					}
					else	// 壁紙がある
					{
						_drawWindowWall( aParts.rk, aX, aY, aW, aH, 9, 9, KEY_DIR_6, KEY_DIR_7, aRGB, aAlpha );
					}
					break;
				case EWinType.WinE:
					if( aAlpha != 100 )	// 半透明
					{
						// This converts the percentage alpha to a 0–255 value for the gradient,
						// for example 50 gives 50*255/100 = 127.
						int na = aAlpha * 255 / 100;
				    	fillRectGradationRGB( aX+5, aY+5, aW-10, aH-10, aParts.c1, aParts.c2, na, na, 0 );	//②
					}
					else
					{
				    	fillRectGradationRGB( aX+5, aY+5, aW-10, aH-10, aParts.c1, aParts.c2 );	//②
					}
					break;
				case EWinType.WinF:
				case EWinType.WinG:
				case EWinType.WinI:
				case EWinType.WinK:
				case EWinType.WinP:
				case EWinType.WinQ:
					break;
				case EWinType.WinJ:
				case EWinType.WinL:
				case EWinType.WinO:
					// If the window is no larger than its corners, the span is zero or negative,
					// so the stretched pieces are skipped.
					if (ax > 0 && ay > 0)
					{
						mdSpriteDrawColor( aParts.m ,
										   aX+x1, aY+y1,
										   aRGB, aAlpha,
										   ax, ay, false );	//③
					}
					break;
				}
				
				// The bottom and right edges are placed from the far side using their own sizes,
				// while the right corners use x1+ww.
				int y1Len = get_ptn_height( app, aParts.d );
				int x1Len = get_ptn_width( app, aParts.r );
				// 上下枠
				if (ax > 0)
				{
		    		mdSpriteDrawColor( aParts.u,
		    						   aX+x1, aY,
		    						   aRGB, aAlpha,
		    						   ax, 100, false );
		    		mdSpriteDrawColor( aParts.d,
		    						   aX+x1, aY+aH-y1Len,
		    						    aRGB, aAlpha,
		    						   ax, 100, false );
				}
				// 左右枠
				if (ay > 0)
				{
		    		mdSpriteDrawColor( aParts.l, 
		    						   aX, aY+y1,
		    						   aRGB, aAlpha,
		    						   100, ay, false );
		    		mdSpriteDrawColor( aParts.r, 
		    						   aX+aW-x1Len, aY+y1,
		    						   aRGB, aAlpha,
		    						   100, ay, false );
				}
				
				
				// 四隅
	    		mdSpriteDrawColor( aParts.lu, aX, aY, aRGB, aAlpha, 100, 100, false );
	    		mdSpriteDrawColor( aParts.ru, aX+x1+ww, aY, aRGB, aAlpha, 100, 100, false );
	    		mdSpriteDrawColor( aParts.ld, aX, aY+y1+wh, aRGB, aAlpha, 100, 100, false );
	    		mdSpriteDrawColor( aParts.rd, aX+x1+ww, aY+y1+wh, aRGB, aAlpha, 100, 100, false );

				// Overlays drawn after the corners: WinB draws m at an offset from the origin and
				// WinF draws m at the origin, both at pattern size.
				switch( aParts.type){
				case EWinType.WinB:
		    		mdSpriteDrawColor( aParts.m , aX-KEY_DIR_0, aY-KEY_DIR_0, aRGB, aAlpha, 100, 100, false );	//③
					break;
				case EWinType.WinF:
					mdSpriteDrawColor( aParts.m , aX, aY, aRGB, aAlpha, 100, 100, false );
					break;
				case EWinType.WinA:
				case EWinType.WinE:
				case EWinType.WinG:
				case EWinType.WinI:
				case EWinType.WinJ:
				case EWinType.WinK:
				case EWinType.WinL:
				case EWinType.WinO:
				case EWinType.WinP:
				case EWinType.WinQ:
					break;
				}
			}
			break;
		case EWinType.WinC:
		case EWinType.WinH:
			{
				int x1, y1, ww, ax;

				// WinC and WinH are single-row bars like LeftRight, with a tinted flat fill behind
				// them. Their sprites are always drawn with alpha 100, whatever aAlpha is.
				x1 = get_ptn_width(app, aParts.l);
				y1 = get_ptn_height(app, aParts.l);

				//上下拡大率
				ww = (aW - (x1 + x1));
				ax = (ww * 100 + (get_ptn_width(app, aParts.m) - 1)) / get_ptn_width(app, aParts.m);

				// 背景
				switch (aParts.type)
				{
				case EWinType.WinC:
				case EWinType.WinH:
					int col = aParts.c1;
					if (aRGB != -1)
					{
						// Each channel of c1 is multiplied by the matching tint channel over 255,
						// for example red 200 tinted by 128 gives 200*128/255 = 100. The alpha
						// byte is then forced to 0xff.
						int r = ((col >> 16) & 0xff) * ((aRGB >> 16) & 0xff) / 255;
						int g = ((col >> 8) & 0xff) * ((aRGB >> 8) & 0xff) / 255;
						int b = (col & 0xff) * (aRGB & 0xff) / 255;
						col = (b & 0xff) | ((g & 0xff) << 8) | ((r & 0xff) << 16) | unchecked((int)0xff000000);
					}
					fillRectRGB(aX + KEY_DIR_14, aY + 5, aW - KEY_DIR_SHARP, (aH - 10), col, 0, 1);
					break;
				}

				mdSpriteDrawColor( aParts.m , aX+x1, aY, aRGB, 100, ax, 100, false );

				mdSpriteDrawColor( aParts.l, aX, aY, aRGB, 100, 100, 100, false );
				mdSpriteDrawColor( aParts.r, aX+x1+ww, aY, aRGB, 100, 100, 100, false );

				switch (aParts.type)
				{
				case EWinType.WinH:
					// WinH adds a piece at the right end of the bar. In this type, the ld and rd
					// fields carry MagickAttr values that are drawn as attribute icons, not as
					// frame patterns.
					int bx = aX + aW - USER_KEY_BUTTON_MAX;
					int by = aY;
					mdSpriteDrawColor(aParts.ru, bx, by, aRGB, 100, 100, 100, false);
					mdAttrIconDraw( (MagickAttr)aParts.ld, bx + KEY_DIR_18, by + KEY_DIR_1, 100, aRGB, 100 );
					mdAttrIconDraw( (MagickAttr)aParts.rd, bx + KEY_DIR_4, by + KEY_DIR_25, 100, aRGB, 100 );
					break;
				}
			}
			break;
		case EWinType.WinD:
			{
				int x1,y1,ww,wh,ax,ay;
				int x11,y11;
				int x2,y2,x22,y22;
				int col, r, g, b, na;

				//左上
				x1=get_ptn_width(  app, aParts.lu );
				y1=get_ptn_height( app, aParts.lu );
				//右上
				x11=get_ptn_width(  app, aParts.ru );
				y11=get_ptn_height( app, aParts.ru );
				//左下
				x2=get_ptn_width(  app, aParts.ld );
				y2=get_ptn_height( app, aParts.ld );
				//右下
				x22=get_ptn_width(  app, aParts.rd );
				y22=get_ptn_height( app, aParts.rd );

				//上下拡大率
				ww=(aW-(x1+x11));
				wh=(aH-(y1+y2));
				ax=(ww*100+(get_ptn_width(  app, aParts.u )-1))/get_ptn_width(  app, aParts.u );
				ay=(wh*100+(get_ptn_height(  app, aParts.l )-1))/get_ptn_height(  app, aParts.l );

				//背景
				col = aParts.c1;
				if (aRGB != -1)
				{
					r = ((col >> 16) & 0xff) * ((aRGB >> 16) & 0xff) / 255;
					g = ((col >> 8) & 0xff) * ((aRGB >> 8) & 0xff) / 255;
					b = (col & 0xff) * (aRGB & 0xff) / 255;
					col = (b & 0xff) | ((g & 0xff) << 8) | ((r & 0xff) << 16) | unchecked((int)0xff000000);
				}
				if( aAlpha != 100 )
				{
					// This scales the colour's existing alpha byte by aAlpha, for example 255 at
					// 50% gives 127, and keeps the RGB bits.
					na = ((col>>24)&0xff) * aAlpha / 100;
					col = (col & 0x00ffffff) | ((na & 0xff) << 24);
				}
				fillRectRGB( aX+KEY_DIR_11, aY+5, aW-KEY_DIR_MENU, aH-10, col, 0, 1 );	//①

				int y1Len = get_ptn_height( app, aParts.d );
				int x1Len = get_ptn_width( app, aParts.r );
				//枠
				mdSpriteDrawColor( aParts.u, aX+x1, aY, aRGB, aAlpha, ax, 100, false );
				mdSpriteDrawColor( aParts.d, aX+x2, aY+aH-y1Len, aRGB, aAlpha, ax, 100, false );

				mdSpriteDrawColor( aParts.l, aX, aY+y1, aRGB, aAlpha, 100, ay, false );
				mdSpriteDrawColor( aParts.r, aX+aW-x1Len, aY+y11, aRGB, aAlpha, 100, ay, false );

				//四隅
	    		mdSpriteDrawColor( aParts.lu, aX, aY, aRGB, aAlpha, 100, 100, false );
	    		mdSpriteDrawColor( aParts.ru, aX+aW-x11, aY, aRGB, aAlpha, 100, 100, false );
	    		mdSpriteDrawColor( aParts.ld, aX, aY+aH-y2, aRGB, aAlpha, 100, 100, false );
	    		mdSpriteDrawColor( aParts.rd, aX+aW-x22, aY+aH-y22, aRGB, aAlpha, 100, 100, false );
			}
			break;

		case EWinType.WinM:
			{
			int x1,y1,ww,wh,ax,ay;

			// This is a bar whose centre sprite is stretched both ways, inset 2 pixels at the top
			// and bottom (height aH-4), between unscaled l and r caps.
			x1=get_ptn_width(  app, aParts.l );
			y1=get_ptn_height( app, aParts.l );

			//上下拡大率
			ww=(aW-(x1+x1));
			ax=(ww*100+(get_ptn_width(  app, aParts.m )-1))/get_ptn_width(  app, aParts.m );

			//背景
			wh=aH-4;
			ay=(wh*100+(get_ptn_height(  app, aParts.m )-1))/get_ptn_height(  app, aParts.m );

			if (ax > 0 && ay > 0)
			{
	    		mdSpriteDrawColor( aParts.m , 
	    						   aX+x1, aY+2,
	    						   aRGB, aAlpha,
	    						   ax, ay, false );	//①
			}
			//版上
			mdSpriteDrawColor( aParts.l , aX, aY, aRGB, aAlpha, 100, 100, false );
			mdSpriteDrawColor( aParts.r, aX+x1+ww, aY, aRGB, aAlpha, 100, 100, false );
			}
			break;
			
		case EWinType.WinN:
			{
			int x1,y1,ww,ax;

			// This is a single-row bar like WinC without a fill; every piece is drawn at alpha
			// 100.
			x1=get_ptn_width(  app, aParts.l );
			y1=get_ptn_height( app, aParts.l );

			//上下拡大率
			ww=(aW-(x1+x1));
			ax=(ww*100+(get_ptn_width(  app, aParts.m )-1))/get_ptn_width(  app, aParts.m );

			//背景
    		mdSpriteDrawColor( aParts.m,
    						   aX+x1, aY,
    						   aRGB, 100,
    						   ax, 100, false );

    		mdSpriteDrawColor( aParts.l , aX, aY, aRGB, 100, 100, 100, false );
    		mdSpriteDrawColor( aParts.r , aX+x1+ww, aY, aRGB, 100, 100, 100, false );
			}
			break;
			
		case EWinType.WinR:
			{
			int x1,y1,ww,wh,ax,ay;
			int x11,y11,ay1;
			int x2,y2;
			int x22, y22;

			//左上
			x1=get_ptn_width(  app, aParts.lu );
			y1=get_ptn_height( app, aParts.lu );
			//右上
			x11=get_ptn_width(  app, aParts.ru );
			y11=get_ptn_height( app, aParts.ru );
			//左下
			x2=get_ptn_width(  app, aParts.ld );
			y2=get_ptn_height( app, aParts.ld );
			//右下
			x22=get_ptn_width(  app, aParts.rd );
			y22=get_ptn_height( app, aParts.rd );

			//上下拡大率
			ww=(aW-(x1+x11));
			wh=(aH-7);
			ax=(ww*100+(get_ptn_width(  app, aParts.m )-1))/get_ptn_width(  app, aParts.m );
			ay=(wh*100+(get_ptn_height(  app, aParts.m )-1))/get_ptn_height(  app, aParts.m );

			//背景
			if (ax > 0 && ay > 0)
			{
	    		mdSpriteDrawColor( aParts.m , 
	    						   aX+x1, aY+3,
	    						   aRGB, aAlpha,
	    						   ax, ay, false );	//①
			}

			//枠
			ay1=(aH-(y1+y2))*100/get_ptn_height(  app, aParts.l );
			if (ay1 > 0)
			{
				mdSpriteDrawColor( aParts.l, aX, aY+y1, aRGB, aAlpha, 100, ay1, false );
				mdSpriteDrawColor( aParts.r, aX+aW-x11, aY+y11, aRGB, aAlpha, 100, ay1, false );
			}

			//四隅
			mdSpriteDrawColor( aParts.lu, aX, aY, aRGB, aAlpha, 100, 100, false );
			mdSpriteDrawColor( aParts.ru, aX+aW-x11, aY, aRGB, aAlpha, 100, 100, false );
			mdSpriteDrawColor( aParts.ld, aX, aY+aH-y2, aRGB, aAlpha, 100, 100, false );
			mdSpriteDrawColor( aParts.rd, aX+aW-x22, aY+aH-y22, aRGB, aAlpha, 100, 100, false );

			}
			break;

		case EWinType.WinZ1:
			{
			// The rectangle is enlarged before any measurement, so every later position and span
			// refers to the enlarged box.
			aX-=8;
			aY-=8;
			aW+=KEY_DIR_4;
			aH+=KEY_DIR_4;
			
			int x1,y1,ww,wh,ax,ay;
			int y2,x22;

			int yStraghtDeta=8;
			int xStraghtDeta=KEY_DIR_0;
			int yReverseDeta=6;
			int xReverseDeta=KEY_DIR_0;

			//枠だけ
			x1=get_ptn_width(  app, aParts.lu );
			y1=get_ptn_height( app, aParts.lu );
			// The delta values extend the stretched spans past the corner-based gap. The same
			// totals are added back when placing the bottom and right edges.
			ww=(aW-(x1+x1))+yReverseDeta+xReverseDeta;
			ax=(ww*100+(get_ptn_width(  app, aParts.u )-1))/get_ptn_width(  app, aParts.u );
			wh=(aH-(y1+y1))+yStraghtDeta+xStraghtDeta;
			ay=(wh*100+(get_ptn_height(  app, aParts.l )-1))/get_ptn_height(  app, aParts.l );

			if( aParts.rk != 0 ){
				_drawWindowWall( aParts.rk, aX, aY, aW, aH+1, KEY_DIR_6, KEY_DIR_5, KEY_DIR_21, KEY_DIR_21, aRGB, aAlpha );
			}else{
				// Without a wallpaper, pattern 936 is scaled to the window with float percentages
				// rounded to whole numbers.
				int w_temp = mdGetSpriteW(936)+14;
				int h_temp = mdGetSpriteH(936)+KEY_DIR_3;
				float x_temp = ((float)(aW-KEY_DIR_4)/w_temp)*100;
				float y_temp = ((float)(aH-KEY_DIR_4)/h_temp)*100;
				mdSpriteDraw(936, aX+KEY_DIR_4, aY+KEY_DIR_4, UnityEngine.Mathf.RoundToInt(x_temp), UnityEngine.Mathf.RoundToInt(y_temp), 0);
			}

			//下枠
			y2=get_ptn_height( app, aParts.d );
			x22=get_ptn_width(  app, aParts.r );

			//デザイン
			//上下位置の微修正
			int shiftYPos = 6;
			int shiftXPos = 6;
			if (ax > 0)
			{
	    		mdSpriteDrawColor( aParts.u, aX+x1-shiftYPos, aY-shiftXPos, aRGB, aAlpha, ax, 100, false );
	    		mdSpriteDrawColor( aParts.d, aX+x1-shiftYPos, aY+aH-y2+yStraghtDeta+xStraghtDeta-shiftXPos, aRGB, aAlpha, ax, 100, false );
			}
			if (ay > 0)
			{
	    		mdSpriteDrawColor( aParts.l, aX-shiftYPos, aY+y1-shiftXPos, aRGB, aAlpha, 100, ay, false );
	    		mdSpriteDrawColor( aParts.r, aX+aW-x22+yReverseDeta+xReverseDeta-shiftYPos, aY+y1-shiftXPos, aRGB, aAlpha, 100, ay, false );
			}

			//四隅
    		mdSpriteDrawColor( aParts.lu, aX-shiftYPos, aY-shiftXPos, aRGB, aAlpha, 100, 100, false );
    		mdSpriteDrawColor( aParts.ru, aX+x1+ww-shiftYPos, aY-shiftXPos, aRGB, aAlpha, 100, 100, false );
    		mdSpriteDrawColor( aParts.ld, aX-shiftYPos, aY+y1+wh-shiftXPos, aRGB, aAlpha, 100, 100, false );
    		mdSpriteDrawColor( aParts.rd, aX+x1+ww-shiftYPos, aY+y1+wh-shiftXPos, aRGB, aAlpha, 100, 100, false );
			}
			break;

		case EWinType.WinZ2:
			{
			int x1,y1,ww,ax;

			//枠だけ
			x1=get_ptn_width(  app, aParts.l );
			y1=get_ptn_height( app, aParts.l );
			ww=(aW-(x1+x1));
			ax=(ww*100+(get_ptn_width(  app, aParts.m )-1))/get_ptn_width(  app, aParts.m );

			//背景
			//枠
			_drawWindowWall( aParts.rk, aX, aY, aW, aH, 7, 7, KEY_DIR_1, KEY_DIR_1, aRGB, aAlpha );
			mdSpriteDrawColor( aParts.m , aX+x1, aY, aRGB, 100, ax, 100, false );
			mdSpriteDrawColor( aParts.l, aX, aY, aRGB, 100, 100, 100, false );
			mdSpriteDrawColor( aParts.r, aX+x1+ww, aY, aRGB, 100, 100, 100, false );
			}
			break;
		case EWinType.WinZ3:
			{
			// This grows the box by 4 pixels on the left and top before using the standard
			// nine-piece layout with a stretched centre.
			aX-=4;
			aY-=4;
			aW+=8;
			aH+=KEY_DIR_4;
			
			int x1,y1,ww,wh,ax,ay;
			int x11,y11;

			//枠だけ
			x1=get_ptn_width(  app, aParts.lu );
			y1=get_ptn_height( app, aParts.lu );
			ww=(aW-(x1+x1));
			wh=(aH-(y1+y1));
			ax=(ww*100+(get_ptn_width(  app, aParts.u )-1))/get_ptn_width(  app, aParts.u );
			ay=(wh*100+(get_ptn_height(  app, aParts.l )-1))/get_ptn_height(  app, aParts.l );

			//背景
			if (ax > 0 && ay > 0)
			{
	    		mdSpriteDrawColor( aParts.m , 
	    						   aX+x1, aY+y1,
	    						   aRGB, aAlpha,
	    						   ax, ay, false );
			}
			//枠
			y11=get_ptn_height( app, aParts.d );
			x11=get_ptn_width(  app, aParts.r );
			if (ax > 0)
			{
				mdSpriteDrawColor( aParts.u,
								   aX+x1, aY,
								   aRGB, aAlpha,
								   ax, 100, false );
				mdSpriteDrawColor( aParts.d,
								   aX+x1, aY+aH-y11,
								   aRGB, aAlpha,
								   ax, 100, false );
			}
			if (ay > 0)
			{
				mdSpriteDrawColor( aParts.l,
								   aX, aY+y1,
								   aRGB, aAlpha,
								   100, ay, false );
				mdSpriteDrawColor( aParts.r,
								   aX+aW-x11, aY+y1,
								   aRGB, aAlpha,
								   100, ay, false );
			}

			//四隅
			mdSpriteDrawColor( aParts.lu, aX, aY, aRGB, aAlpha, 100, 100, false );
			mdSpriteDrawColor( aParts.ru, aX+x1+ww, aY, aRGB, aAlpha, 100, 100, false );
			mdSpriteDrawColor( aParts.ld, aX, aY+y1+wh, aRGB, aAlpha, 100, 100, false );
			mdSpriteDrawColor( aParts.rd, aX+x1+ww, aY+y1+wh, aRGB, aAlpha, 100, 100, false );
			}
			break;
		}
	}

	private void mdWindowDrawTypeC(int aX, int aY, int aW, ref MdWinDrawParts aParts, int aRGB = -1, int aAlpha = 100)
	{
		// This draws a bar-style window with a fixed height, so callers only supply the width; the
		// TypeN variant below does the same with its own height.
		mdWindowDraw(aX, aY, aW, USER_KEY_BUTTON_MAX, ref aParts, aRGB, aAlpha);
	}

	private void mdWindowDrawTypeN(int aX, int aY, int aW, ref MdWinDrawParts aParts, int aRGB = -1, int aAlpha = 100)
	{
		mdWindowDraw(aX, aY, aW, KEY_DIR_ANA_ALL, ref aParts, aRGB, aAlpha);
	}

	//壁紙描画
	private void _drawWindowWall( int aPtnNo, int aX, int aY, int aW, int aH, int aOsx, int aOsy, int aOex, int aOey, int aRGB=-1, int aAlpha=100 )
	{
		// This tiles one pattern across the area inside the margins: aOsx and aOsy shift the
		// start, and aOex and aOey shrink the width and height.
		gameSystem.GameLib  app = gameLibWork;
		int w = get_ptn_width(  app, aPtnNo );
		int h = get_ptn_height( app, aPtnNo );
		int osx = aX + aOsx;
		int osy = aY + aOsy;
		int oex = aW - aOex;
		int oey = aH - aOey;
		// The tiled extent is rounded up to whole tiles, for example oex=100 with w=32 gives 128,
		// which means four columns; the clip trims the overhang.
		int ex = osx + (oex + (w-1))/w*w;
		int ey = osy + (oey + (h-1))/h*h;

		// mdClipEnd is only called when mdClipOverBegin returned true, so the begin and end calls
		// stay paired.
		if (mdClipOverBegin(osx, osy, oex, oey))
		{
			for (int y=osy; y<ey; y+=h) {
			for (int x=osx; x<ex; x+=w) {
				mdSpriteDrawColor( aPtnNo, x, y, aRGB, aAlpha, 100, 100, false );
			}
			}
			mdClipEnd();
		}
	}

	//ひとつ前のKeyからの差を取得
	private float _mdGetDifX()
    {
		// This returns the movement of the first key/touch slot since the previous stored
		// position; _mdGetDifY does the same for y.
		return key_newx[0] - key_newx_old[0];
	}
	private float _mdGetDifY()
    {
		return key_newy[0] - key_newy_old[0];
	}
	
	/// <summary>
	/// ファイルからアセットバンドルをロードし、ロード済みバンドル配列（system_AssetBundle）に追加してアクセサを返す。
	/// 一度ロードしたバンドルはキャッシュから返す。
	/// </summary>
	public static UnityEngine.AssetBundle get_AssetsBundle(string name)
	{
		// system_AssetBundle holds pairs laid out as name then bundle, so the search steps by 2
		// and the bundle is at the odd index.
		for( int qi=0 ; qi < system_AssetBundle.Count ; qi += 2 )
		{
			string temp = (string)system_AssetBundle[qi + 0];
			if( temp == name ){
				return (UnityEngine.AssetBundle)system_AssetBundle[qi + 1];
			}
		}
		
		// 記録から見つからなかったので
		// 新規に作って記録追加してreturn
		UnityEngine.AssetBundle tempbundle;
		string str = name;				
	 	tempbundle = UnityEngine.AssetBundle.CreateFromFile(str);
		
		// A failed load is not recorded, so a later call with the same name tries the file again.
		if( tempbundle != null ){
			system_AssetBundle.Add( name );
			system_AssetBundle.Add( tempbundle );
			return tempbundle;
		}
		
		// 生成失敗時はnullをreturn
		return null;
	}	
	
	/// <summary>
	/// ゲーム終了時に呼び出す　生成したバンドルをUnloadするのに使う
	/// </summary>	
	public static void clr_AssetsBundle()
	{
		// Unload(false) releases each bundle but leaves objects already loaded from it alive.
		// Clearing the list makes get_AssetsBundle load bundles afresh afterwards.
		for( int qi=0 ; qi < system_AssetBundle.Count ; qi += 2 ){
			UnityEngine.AssetBundle tempbundle = (UnityEngine.AssetBundle)system_AssetBundle[qi + 1];
			tempbundle.Unload(false);
		}
		system_AssetBundle.Clear();
	}

  /// <summary>
  /// スタミナ回復・バトルスタミナ回復タイマーの初期化
  /// </summary>
  private void mdTimeInit()
  {
    // Until this runs, _isTimerInit is false and mdTimeUpdate does nothing. Both timers start with
    // the first check threshold, and the elapsed-time baseline is set to now.
    this._staminaTimer = new CTimer();
    this._raidStaminaTimer = new CTimer();
    this._isTimerInit = true;
    this._staminaTimer.CheckTime = this._raidStaminaTimer.CheckTime = DZ_JUST_CHECK_TIME;
    m_eStep = EZ_TIMER_SEQ.RUN;
    this.m_LastCheckTime = System.DateTime.Now;
  }

  /// <summary>
  /// スタミナ回復・バトルスタミナ回復タイマの更新
  /// 経過時間に該当する分の回復処理
  /// </summary>
  private void mdTimeUpdate()
  {    
		// タイトルの時は処理を抜ける
		if( mdIsTitle() ){
			// While any of these early returns apply, m_LastCheckTime is not advanced, so the time
			// spent here is counted on the first update after returning.
			return;
		}
		// バトル中も処理を抜ける
    if (mdIsBattle(true))
    {
      return;
    }
		// バトル終了時も処理を抜ける
		if( mdIsBattleExit() ){
			return;
		}
    if (this._isTimerInit)
    {
      DateTime now = DateTime.Now;
      TimeSpan healSpan = new TimeSpan(
        CGameSetting.StaminaHealHours,
        CGameSetting.StaminaHealMinutes,
        CGameSetting.StaminaHealSeconds);
      // This is the wall-clock time since the last update or FixLastDate, used to grant recoveries
      // missed while the timer was not ticking.
      TimeSpan beforeSpan = now - this.m_LastCheckTime;

      // One point of each stamina is added per full heal span, capped at StaminaMax. For example,
      // a 5-minute span and 12 minutes elapsed gives two passes (12, then 7; 2 stops). An exact
      // match does not count, because the comparison is strict.
      while (healSpan < beforeSpan)
      {
        if (this._workUser.stamina < CGameSetting.StaminaMax)
        {
          this._workUser.stamina += 1;
        }
				if( this._workUser.raidStamina < CGameSetting.StaminaMax ){
		      this._workUser.raidStamina += 1;
				}
        beforeSpan -= healSpan;
      }

      // In RUN the timers tick. CheckRemainTime moves the sequence to TRANSMIT, TRANSMIT sends a
      // server request, and TRANS_WAIT applies the reply and returns to RUN.
      switch (m_eStep)
      {
        case EZ_TIMER_SEQ.RUN:
          this._workUser.stamina = _mdTimeUpdate(this._staminaTimer, this._workUser.stamina);
					this._workUser.raidStamina = _mdTimeUpdate(this._raidStaminaTimer, this._workUser.raidStamina);

          mdTimeUpdate_free = 0;
          break;
        case EZ_TIMER_SEQ.TRANSMIT:
          if (GSYS.photon_back_disable() == false && 
            GSYS.cgi_end_chk() == 1 &&
            GSYS.www_save_load_ctrl_flg == 0)
          {
            // The request is only sent after the three readiness conditions have held on two
            // consecutive updates; any update where they fail resets the count.
            ++mdTimeUpdate_free;
            if (mdTimeUpdate_free >= 2)
            {
              CServerBridge.RecoverTimeGet();
              m_eStep = EZ_TIMER_SEQ.TRANS_WAIT;
            }
          }
          else
          {
            mdTimeUpdate_free = 0;
          }
          break;
        case EZ_TIMER_SEQ.TRANS_WAIT:
          mdTimeUpdate_free = 0;
          if (CServerBridge.RecoverTimeGetWait())
          {
            // The server's remaining recovery times, truncated to whole seconds, become the new
            // limits of both timers.
            this._staminaTimer.SetLimit((int)CServerBridge.RecoverTime().TotalSeconds);
						this._raidStaminaTimer.SetLimit((int)CServerBridge.RaidRecoverTime().TotalSeconds);
            m_eStep = EZ_TIMER_SEQ.RUN;
          }
          break;
      }

      // The baseline moves to now on every pass, so any part of a heal span left over from the
      // loop above is not carried forward.
      this.m_LastCheckTime = System.DateTime.Now;
    }
  }

  /// <summary>
  /// スタミナ回復ゲージのみを減らす
  /// </summary>
  private int _mdTimeUpdate(CTimer aTimer, int aStamina)
  {
    // At or above the maximum, the timer is reset and one server check is re-armed, so the gauge
    // does not run while stamina is full.
    if (CGameSetting.StaminaMax <= aStamina)
    {
      // スタミナ値が最大値以上の時はリセット
      aTimer.Reset();
      // 一度だけスタミナ値をチェック
      aTimer.IsJustChk = true;
    }
    if ( aTimer.Update() )
    {
      // スタミナ回復！！
      ++aStamina;
      // 時間の再チェック
      aTimer.IsJustChk = true;
      // チェックタイムを戻す
      aTimer.CheckTime = DZ_JUST_CHECK_TIME;
      UnityEngine.Debug.Log("スタミナ回復！！（" + (aStamina - 1) + "→" + aStamina + "）");
    }
    else if (aTimer.IsRun && aTimer.RemainTime < aTimer.CheckTime && aTimer.IsJustChk)
    {
      // 残り時間が一定値以下でサーバー時間を再チェック
      CheckRemainTime();
      // As the remaining time drops below CheckTime, a server resync is requested. The first time,
      // the threshold switches to DZ_LAST_CHECK_TIME for one more check; after that second check,
      // IsJustChk is cleared until the next recovery or reset.
      if (aTimer.CheckTime == DZ_JUST_CHECK_TIME)
      {
        // 最終チェックの値に変更
        aTimer.CheckTime = DZ_LAST_CHECK_TIME;
      }
      else
      {
        // これ以上サーバー時間はチェックしない
        aTimer.IsJustChk = false;
      }
    }

    if (aStamina < CGameSetting.StaminaMax && !aTimer.IsRun)
    {
      // タイマーを設定
      aTimer.Start(
        CGameSetting.StaminaHealHours * 60f * 60f +
        CGameSetting.StaminaHealMinutes * 60f +
        CGameSetting.StaminaHealSeconds);
    }

    return aStamina;
  }

  /// <summary>
  /// スタミナ回復ゲージの残り時間をTimeSpan型で返す
  /// </summary>
  /// <returns>スタミナ回復ゲージの残り時間</returns>
  public TimeSpan mdTimeStaminaRemainTime()
  {
    // This reports the main stamina timer's remaining seconds as a TimeSpan; the raid variant
    // below reads the other timer.
    var ts = TimeSpan.FromSeconds(this._staminaTimer.RemainTime);
    return ts;
  }
	/// <summary>
	/// バトルスタミナ回復ゲージの残り時間をTimeSpan型で返す
	/// </summary>
	/// <returns>バトルスタミナ回復ゲージの残り時間</returns>
	public TimeSpan mdTimeRaidStaminaRemainTime()
	{
		var ts = TimeSpan.FromSeconds(this._raidStaminaTimer.RemainTime);
		return ts;
	}

  /// <summary>
  /// スタミナ回復・バトルスタミナ回復タイマーの残り時間を更新する
  /// </summary>
  public void CheckRemainTime()
  {
    // 復旧までの時間
    if (this.IsTimerReady())
    {
      // This only switches while initialised and in RUN, so repeated calls during a pending
      // request do not restart it.
      this.m_eStep = EZ_TIMER_SEQ.TRANSMIT;
    }
  }

  public bool IsTimerReady()
  {
    return this._isTimerInit && this.m_eStep == EZ_TIMER_SEQ.RUN;
  }
  public void FixLastDate()
  {
    // This resets the elapsed-time baseline, so time passed before this call is not granted by the
    // catch-up loop in mdTimeUpdate.
    this.m_LastCheckTime = System.DateTime.Now;
  }

  public CZL2DCamera L2DCam { get; set; }

  private void md_boot_init(gameSystem.GameLib aApp)
  {
    // The timers are initialised first and CServerBridge.Init runs before BootStart; sprite sheets
    // are then registered for the UI to use.
    this.mdTimeInit();	//タイマーの初期化

    this._mdMenuBtlRetClear();	//不正防止のためのバトル終了後の強制メニュー遷移中かどうかのフラグを下げておく
    CServerBridge.Init();	//サーバー通信の初期化

    this.mFadeCtrl = new CFadeCtrl();
    // The fader's first argument is a quarter of Renvitor.Def.FPS.
    this.mFadeCtrl.Init(Renvitor.Def.FPS / 4, 0);	//フェーダーを初期化
    _BW.phase = 0;
    _BW.isDownload = false;
    CServerBridge.BootStart();

    this.mdSpriteEntry(1, "menu/sys00", this._sys00_ptn, 40);	//共通UI
		this.mdSpriteEntry( 8, "menu/sys07", this._sys07_ptn, 694 );
		this.mdSpriteEntry( 9, "menu/sys08", this._sys08_ptn, 739 );
    // This requires a scene object named Live2DCamera carrying a CZL2DCamera component;
    // GameObject.Find returns null otherwise, and GetComponent would then throw.
    this.L2DCam = UnityEngine.GameObject.Find("Live2DCamera").GetComponent<CZL2DCamera>();
  }
}
