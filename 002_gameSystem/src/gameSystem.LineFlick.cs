using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using Ionic.Zlib;

#if UNITY_IPHONE
#endif

/*
*************************************************************
*	ゲームモジュールシステム
*************************************************************
*/

public partial class gameSystem : MonoBehaviour {

    private int line_flick_ctrl()
    {
        int key;
        int ret = 0;
        if (line_flick != null) {
            int xadd,yadd;
            xadd=yadd=0;
            if (line_flick.spd == 0) {
                drag_area_set(0,line_flick.fx,line_flick.fy,line_flick.fw,line_flick.fh,0,0,0,0,0,0,0,0);
                if(line_flick.btn_idx != -1) {
                    if (line_flick.typ == 0) {
                        if(line_flick.idx < line_flick.btn_idx) {
                            key = KEY_DIR_1;
                        } else if(line_flick.idx > line_flick.btn_idx) {
                            key = 5;
                        } else {
                            key = 0;
                            line_flick.btn_idx = -1;
                        }
                    } else if (line_flick.typ == 1) {
                        if(line_flick.idx < line_flick.btn_idx) {
                            key = 9;
                        } else if(line_flick.idx > line_flick.btn_idx) {
                            key = KEY_DIR_5;
                        } else {
                            key = 0;
                            line_flick.btn_idx = -1;
                        }
                    } else {
                        key = 0;
                        line_flick.btn_idx = -1;
                    }
                } else {
                    int uk,up,down;
					key = drag_ctrl(0,out xadd,out yadd,out uk,out up,out down,true, 7);
                }

                if (line_flick.typ == 0) {
						if (key == 0 && xadd == 0 && (line_flick.addx != 0)) {
							if (line_flick.addx > 0) {
								if (line_flick.addx >= line_flick.dis/8) {
									key = 2;
								}
							} else if (line_flick.addx < 0) {
								if (line_flick.addx*-1 >= line_flick.dis/8) {
									key = 10;
								}
							}
						}
						if (key >= 2 && key <= 5) {
							ret = 2;
							if(line_flick.btn_idx != -1) {
								line_flick.nxt_idx = line_flick.btn_idx;
								line_flick.btn_idx = -1;
							} else {
								line_flick.nxt_idx = line_flick_next_idx_get(ret,line_flick.idx,line_flick.max);
							}
							line_flick.nxt.x = line_flick.pos.x - line_flick.dis;
							line_flick.nxt.y = line_flick.pos.y;
							line_flick.des = line_flick.bas.x + line_flick.dis;
							line_flick.spd = (line_flick.des - line_flick.pos.x) / 4;
						} else if (key >= 10 && key <= KEY_DIR_1) {
							ret = 1;
							if(line_flick.btn_idx != -1) {
								line_flick.nxt_idx = line_flick.btn_idx;
								line_flick.btn_idx = -1;
							} else {
								line_flick.nxt_idx = line_flick_next_idx_get(ret,line_flick.idx,line_flick.max);
							}
							line_flick.nxt.x = line_flick.pos.x + line_flick.dis;
							line_flick.nxt.y = line_flick.pos.y;
							line_flick.des = line_flick.bas.x - line_flick.dis;
							line_flick.spd = (line_flick.des - line_flick.pos.x) / 4;
						} else {
                            line_flick.pos.x = line_flick.bas.x + line_flick.addx;
                            if (line_flick.addx > 0) {
                                ret = 3;
                                line_flick.nxt_idx = line_flick_next_idx_get(2,line_flick.idx,line_flick.max);
                                line_flick.nxt.x = line_flick.pos.x - line_flick.dis;
                            } else if (line_flick.addx < 0) {
                                ret = 3;
                                line_flick.nxt_idx = line_flick_next_idx_get(1,line_flick.idx,line_flick.max);
                                line_flick.nxt.x = line_flick.pos.x + line_flick.dis;
                            } else {
                                line_flick.nxt_idx = -1;
                            }
						}
				} else if (line_flick.typ == 1) {
						if (key == 0 && yadd == 0 && (line_flick.addy != 0)) {
							if (line_flick.addy > 0) {
								if (line_flick.addy >= line_flick.dis/8) {
									key = 14;
								}
							} else if (line_flick.addy < 0) {
								if (line_flick.addy*-1 >= line_flick.dis/8) {
									key = 6;
								}
							}
						}
						if (key >= 14 && key <= KEY_DIR_5) {
							ret = 2;
							if(line_flick.btn_idx != -1) {
								line_flick.nxt_idx = line_flick.btn_idx;
								line_flick.btn_idx = -1;
							} else {
								line_flick.nxt_idx = line_flick.idx;
								line_flick.nxt_idx--;
								if (line_flick.nxt_idx < 0) {
									line_flick.nxt_idx = line_flick.max - 1;
								}
							}
							line_flick.nxt.x = line_flick.pos.x;
							line_flick.nxt.y = line_flick.pos.y - line_flick.dis;
							line_flick.des = line_flick.bas.y + line_flick.dis;
							line_flick.spd = (line_flick.des - line_flick.pos.y) / 4;
						} else if (key >= 6 && key <= 9) {
							ret = 1;
							if(line_flick.btn_idx != -1) {
								line_flick.nxt_idx = line_flick.btn_idx;
								line_flick.btn_idx = -1;
							} else {
								line_flick.nxt_idx = line_flick.idx;
								line_flick.nxt_idx++;
								if (line_flick.nxt_idx >= line_flick.max) {
									line_flick.nxt_idx = 0;
								}
							}
							line_flick.nxt.x = line_flick.pos.x;
							line_flick.nxt.y = line_flick.pos.y + line_flick.dis;
							line_flick.des = line_flick.bas.y - line_flick.dis;
							line_flick.spd = (line_flick.des - line_flick.pos.y) / 4;
						} else {
							line_flick.pos.y = line_flick.bas.y + line_flick.addy;
							if (line_flick.addy < 0) {
								ret = 3;
								line_flick.nxt_idx = line_flick_next_idx_get(1,line_flick.idx,line_flick.max);
								line_flick.nxt.y = line_flick.pos.y + line_flick.dis;
							} else if (line_flick.addy > 0) {
								ret = 3;
								line_flick.nxt_idx = line_flick_next_idx_get(2,line_flick.idx,line_flick.max);
								line_flick.nxt.y = line_flick.pos.y - line_flick.dis;
							} else {
								line_flick.nxt_idx = -1;
							}
						}
				}
			} else {
				ret = 3;
				if (line_flick.typ == 0) {
					float gasa;
					gasa = line_flick.des - line_flick.pos.x;
					float sa;
					sa = Math.Abs(gasa);
					if (sa < 0.5f) {
						line_flick.pos.x = line_flick.fx;
						line_flick.idx = line_flick.nxt_idx;
						line_flick.nxt_idx = -1;
						line_flick.spd = 0;
						ret = 4;
					} else {
						line_flick.pos.x = line_flick.pos.x + line_flick.spd;
						if (line_flick.spd < 0) {
							line_flick.nxt.x = line_flick.pos.x + line_flick.dis;
						} else {
							line_flick.nxt.x = line_flick.pos.x - line_flick.dis;
						}
						line_flick.nxt.y = line_flick.pos.y;
						line_flick.spd = (line_flick.des - line_flick.pos.x) / 4;
					}
				} else if (line_flick.typ == 1) {
					float gasa;
					gasa = line_flick.des - line_flick.pos.y;
					float sa;
					sa = Math.Abs(gasa);
					if (sa < 0.5f) {
						line_flick.pos.y = line_flick.fy;
						line_flick.idx = line_flick.nxt_idx;
						line_flick.nxt_idx = -1;
						line_flick.spd = 0;
						ret = 4;
					} else {
						line_flick.pos.y = line_flick.pos.y + line_flick.spd;
						line_flick.nxt.x = line_flick.pos.x;
						if (line_flick.spd < 0) {
							line_flick.nxt.y = line_flick.pos.y + line_flick.dis;
						} else {
							line_flick.nxt.y = line_flick.pos.y - line_flick.dis;
						}
						line_flick.spd = (line_flick.des - line_flick.pos.y) / 4;
					}
				}
			}
			line_flick.stat = ret;
			line_flick.addx = xadd;
			line_flick.addy = yadd;
		}
		return(ret);
	}

	private int line_flick_next_idx_get(int stat, int idx, int max)
	{
		if (stat == 2) {
			do {
				idx--;
				if (idx < 0) {
					idx = max-1;
				}
			} while(line_flick_page_act[idx] == false);
		} else if (stat == 1) {
			do {
				idx++;
				if (idx >= max) {
					idx = 0;
				}
			} while(line_flick_page_act[idx] == false);
		}
		return(idx);
	}

	private void sort_exe_proc(ref SORT_EXE[] sortd,int flg)
	{
		int i,k;
		for (i = 0;i < sortd.Length - 1;i++) {
			for (k = i + 1;k < sortd.Length;k++) {
				SORT_EXE dsg;
				if ((flg==0)&&(sortd[i].val < sortd[k].val)) {
				} else if ((flg==1)&&(sortd[i].val > sortd[k].val)) {
				} else {
					continue;
				}
				dsg = sortd[k];
				sortd[k] = sortd[i];
				sortd[i] = dsg;
			}
		}
	}

	// 0.0f〜1.0f
	private float urnd_f()
	{			//	0.0f〜1.0f
		return(UnityEngine.Random.value);
	}

	private float urnd_f( float max )
	{			//	0.0f〜1.0float型の最大max倍
		return(UnityEngine.Random.Range(0, max));
	}

	// 0〜2147483647（最大値）
	private int urnd()
	{			//	0〜最大値
		return((int)((UnityEngine.Random.value) * 2147483647 ));
	}

	private int urnd( int max )
	{			//	0〜max
		return(UnityEngine.Random.Range(0, max));
	}

	private int int_Parse(string val_str)
	{
		int ret;
		try {
			ret = int.Parse(val_str);
		} catch (Exception) {
			ret = 0;
		}
		return(ret);
	}

	private float float_Parse(string val_str)
	{
		float ret;
		try {
			ret = float.Parse(val_str);
		} catch (Exception) {
			ret = 0;
		}
		return(ret);
	}

	// Ａ有効文字をＡ判定文字にする
	private string str_hankaku_conv( string msg )
	{
		int i,k;
		char gasa;
		StringBuilder b = new StringBuilder();
		b.Length = 0;
		for (i = 0;i < msg.Length;i++) {
			gasa = msg[i];
			if (gasa > 90) {
				for (k = 0;k < zen_char_tbl.Length;k++) {
					if (gasa.Equals(zen_char_tbl[k])) {
						gasa = (char)('A' + k);
						break;
					}
				}
			}
			b.Append(gasa);
		}
		return(b.ToString());
	}

	private float amplitude_size_get(float baseSize,float amplitude,float frameTime)
	{
		float ang,ret;
		ang = (float)(Math.Sin((2.0f*Math.PI*1.0f*(game_timer%frameTime))/(frameTime - 1.0f)));
		ret= baseSize + amplitude*ang;
		return ret;
	}

/*  20140930start カーソル型NEXT表示    */
	private void line_next_icon_init()
	{
        int i;
        for (i = 0; i < 4; i++) {
            next_icon_alpha[i] = 0;
        }
    }

	private void line_next_icon_draw(int typ, int x, int y, bool draw)
    {
		float chg;
		
		GameLib gl = gameLibWork;

		int width,height,cal_x,cal_y,work,wid,hei;
		
    	if(draw == true) {
    		chg = (100 - next_icon_alpha[typ])/4.0f;
    		if(chg > 0.5f) {
    			next_icon_alpha[typ] += chg;
    		} else {
    			/* 出し始めたら残りを足して100で固定 */
    			next_icon_alpha[typ] = 100;
    		}
    	} else {
    		chg = (0 - next_icon_alpha[typ])/4.0f;
    		if(chg < - 0.5f) {
    			next_icon_alpha[typ] += chg;
    		} else {
    			/* 0で固定 */
    			next_icon_alpha[typ] = 0;
    		}
    	}

    	work = (int)next_icon_alpha[typ];
    	
		width = 100;
		height = 0;
    
    	if (typ == 1) {	// わこちゃんカーソル表示

    		// 大きさ変更計算
    		wid = ptn_getWidth(height);
    		hei = ptn_getHeight(height);
    		x = (int)amplitude_size_get(x,5.0f,10.0f);
    	} else {	// わこちゃんカーソル以外表示

    		// 大きさ計算
    		wid = ptn_getWidth(height);
    		hei = ptn_getHeight(height);
    		width = (int)amplitude_size_get(100,4.0f,10.0f);
    		wid = wid * width / 100;
    		hei = hei * width / 100;

    	}
    	// 位置補正
    	cal_x = x - (wid / 2);
    	cal_y = y - (hei / 2);
    	
        draw_ptn_sub2(gl, height,
    					   cal_x,cal_y,width,width,0,work,						// アフィン情報,透明度情報
    					   100,0,0,0,0,0,0);	// ＲＧＢ情報,ブレンド情報情報,UV情報
	}
/*  20140930end カーソル型NEXT表示    */

	private void timer_set(ref float tim,float sec)
	{
		if (sec < 0) {
			sec = 0;
		}
		tim = sec;
	}
	
	private void timer_cnt(ref float tim)
	{
		if (tim > 0) {
			tim -= UnityEngine.Time.deltaTime;
			if (tim < 0) {
				tim = 0;
			}
		}
	}
	
	private bool timer_chk(ref float tim)
	{
		timer_cnt(ref tim);
		if (tim > 0) {
			return(true);
		}
		return(false);
	}
	
	private bool timer_now(ref float tim)
	{
		return((tim > 0) ? true : false);
	}
	
	private void time_dest_req(ref float tim,float dst,float wait)
	{
		if (wait > 0) {
			time_dest_spd = (dst - tim)/wait;
			if (time_dest_spd == 0) {
				tim = dst;
			}
		} else {
			tim = dst;
		}
		time_dest_dst = dst;
	}
	
	private bool time_dest_calc(ref float tim)
	{
		float gasa;
		bool ret = false;
		gasa = time_dest_dst - tim;
		if (gasa != 0) {
			tim += (time_dest_spd*UnityEngine.Time.deltaTime);
			ret = true;
			if (time_dest_spd > 0) {
				if (tim >= time_dest_dst) {
					tim = time_dest_dst;
					ret = false;
				}
			} else {
				if (tim <= time_dest_dst) {
					tim = time_dest_dst;
					ret = false;
				}
			}
		}
		return(ret);
	}
}
