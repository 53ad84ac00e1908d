/*
 * Drives the battle menu's per-frame display and the queued effects behind it. Draw copies HP, max
 * HP and condition from every player and enemy parameter into _charDisp by SerialNo, then draws
 * each character's status in two passes (gauges, names, chat and marker first, action-name
 * displays second), then damage numbers, drops, tap buttons, the current phase's screen and the
 * online-only wait and leave notices. Damage and drop entries are added to _damageList and
 * _dropList by the entry methods, advanced by updateDamage and updateDrop, and removed once
 * finished. The targeting helpers keep one target per group in _tagNo and one cursor effect per
 * group in _tagEfe. TutorialRun polls tutorial commands and acknowledges the ones it acts on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// BattleProcess


/*******************************************************************************
 *
 * バトル処理メニュー制御
 *
 *******************************************************************************/


public partial class gameSystem
{
	/****************************************************************************
	 * class CBtlMenuCtrl
	 ***************************************************************************/
	public partial class CBtlMenuCtrl : CBtlBase
	{
		//チュートリアルの操作
		private void TutorialRun()
		{
			CBtlTutorial.ECmd	ecmd;
			string[]	saAry = CBtlTutorial.CmdGet( out ecmd );
			
			// Only commands strictly between NONE and BRACE are handled, and CmdDone is called
			// only for the cases in the switch, so any other command is not acknowledged here.
			if( CBtlTutorial.ECmd.NONE < ecmd && ecmd < CBtlTutorial.ECmd.BRACE )
			{
				switch( ecmd )
				{
				case CBtlTutorial.ECmd.GotoHome:
				case CBtlTutorial.ECmd.GotoADV:
				case CBtlTutorial.ECmd.GotoTitle:
					// Leaving to home, ADV or title cancels the menu and puts it to sleep like
					// Break, but without pausing the battle.
					IsCancel = true;
					_phase = EPhase.Sleep;

					CBtlTutorial.CmdDone();
					break;
					
				case CBtlTutorial.ECmd.PauseOn:
					mBattle.IsPause = true;

					CBtlTutorial.CmdDone();
					break;

				case CBtlTutorial.ECmd.PauseOff:
					mBattle.IsPause = false;

					CBtlTutorial.CmdDone();
					break;
				}
			}

		}

		/************************************************************************
		 * 戦闘の断
		 ***********************************************************************/
		public void Break()
		{
			// Pause, cancel and sleep are set together, so the battle and the menu stop on the
			// same frame.
			mBattle.IsPause = true;
			IsCancel = true;
			_phase = EPhase.Sleep;
		}

		/************************************************************************
		 * ダメージ入力
		 ***********************************************************************/
		public void Damage(int aWaitSec, int aIntervalSec, CBtlCharParam.ActResult aResult)
		{
			int				chNo = aResult.toNo;
			CBtlCharParam	cParam = mBattle.GetParam(chNo);
			// The attacker may be absent; a null attacker counts as not the player's own character
			// for the damage entry.
			CBtlCharParam	cAtkParam = mBattle.GetParam(aResult.fromNo);

			entryChrDamage(
				chNo,
				cParam.IsPlayerSide,
				( cAtkParam!= null)? cAtkParam.IsPlayerChar : false,
				aResult.type,
				aResult.total,
				aResult.isCrit,
				aWaitSec,
				aIntervalSec);
		}
		
		/// <summary>
		/// Forwards each result with the same wait and interval; a null list adds nothing.
		/// </summary>
		public void Damage(int aWaitSec, int aIntervalSec, List<CBtlCharParam.ActResult> aDamageAry)
		{
			if(aDamageAry != null)
			{
				foreach( CBtlCharParam.ActResult result in aDamageAry )
				{
					Damage(aWaitSec, aIntervalSec, result);
				}
			}
		}
		
		/************************************************************************
		 * 表示
		 ***********************************************************************/
		public void Draw()
		{
			// キャラデータ設定
			System.Action<CBtlCharParam>	setInfo = (CBtlCharParam aParam) =>
			{
				// SerialNo is the index into _charDisp for every per-character display array, so
				// each serial number must lie within its length.
				int	aNo = aParam.SerialNo;
				
				_charDisp[aNo].hp = aParam.Hp;
				_charDisp[aNo].hpMax = aParam.HpMax;
				// MP is reset to zero on every refresh.
				_charDisp[aNo].mp = 0;
				_charDisp[aNo].mpMax = 0;
				_charDisp[aNo].condition = aParam.Condition;
			};
			mBattle.PlayerParam.ForEach( (param) =>
			{
				setInfo(param);
			});
			mBattle.EnemyParam.ForEach( (param) =>
			{
				setInfo(param);
			});
			
			// キャラステータス
			System.Action<CBtlCharParam, bool>	drawStatus = (CBtlCharParam aParam, bool aIsHpDisp ) =>
			{
				// Inactive characters draw nothing at all.
				if( aParam.Disp.IsActive  )
				{
					int	aNo = aParam.SerialNo;
					int	aX, aY;
					// The HP gauge does not depend on the returned flag; the chat balloon and
					// "you" mark are drawn only when it is true.
					bool	aIsDisp = getChrBasePos(aNo, out aX, out aY);
					// HP表示
					if( aIsHpDisp && !aParam.IsInvincible  )
					{
						// A character is highlighted when it is the current target of either
						// group.
						bool	aIsActive = ( _tagNo[0] == aNo || _tagNo[1] == aNo );
						drawCharHpGage(aParam, aX, aY, ref _charDisp[aNo], aNo, aIsActive);
					}
					// キャラ名表示
					if( aIsDisp  )
					{
						// Adding the per-character timing offset to _runCnt keeps the balloons of
						// different characters from bobbing in step.
						drawCharChat(aX, aY, aParam, aNo, _runCnt + _charDisp[aNo].timing);
						
						if( aParam.IsPlayerChar  )
						{
							// ゆー
							drawYouMark(aNo, _runCnt);
						}
					}
				}
			};
			// キャラステータス
			System.Action<CBtlCharParam, bool>	drawStatAfter = (CBtlCharParam aParam, bool aIsHpDisp ) =>
			{
				if( aParam.Disp.IsActive  )
				{
					int	aX, aY;
					int	aNo = aParam.SerialNo;
					bool	aIsDisp = getChrBasePos(aNo, out aX, out aY);
					// Action-name displays are issued in a separate pass after every character's
					// gauge and balloon.
					_charDisp[aNo].nameDisp.SafeCall((disp) =>
					{
						disp.Draw(aX, aY);
					});
				}
			};
			
			mBattle.PlayerParam.ForEach( (param) =>
			{
				// Player gauges show in every battle step except Start, while enemy gauges show
				// only during the Gauge step.
				drawStatus(param, ( mBattle.Step != CBattle.EStep.Start));
			});
			mBattle.EnemyParam.ForEach( (param) =>
			{
				drawStatus(param, ( mBattle.Step == CBattle.EStep.Gauge ));
			});
			mBattle.PlayerParam.ForEach( (param) =>
			{
				drawStatAfter(param, ( mBattle.Step != CBattle.EStep.Start ));
			});
			mBattle.EnemyParam.ForEach( (param) =>
			{
				drawStatAfter(param, ( mBattle.Step == CBattle.EStep.Gauge ));
			});
			
			// Counts Draw calls; drawCharHpGage shows the names of non-boss enemies only while
			// this is below 300.
			m_iNameCount++;

			
			// ダメージ表示
			drawDamage();
			// ドロップ表示
			drawDrop(144, KEY_DIR_4);

			// The third tap button is hidden online; offline it shows pattern 1073 when _timeScale
			// is 1 and 1074 otherwise.
			if(mBattle.IsOnline )
			{
				g.mdSetTapHide(ref _menu_tap[2], true);
			}
			else
			{
				g.mdSetTapHide(ref _menu_tap[2], false);
				// 倍速タップ
				_menu_tap[2].SetPtnNo( (_timeScale == 1 ? 1073 : 1074), false );
			}

			if( !gameSystem.CMenuTutorial.IsClear( gameSystem.GameClearFlg.OP_BAT_01) ||
				 gameSystem.CMenuTutorial.IsClear( gameSystem.GameClearFlg.TUTO_FIRST_USER_BATTLE)	)
			{
				// Tap buttons draw only while OP_BAT_01 is uncleared or TUTO_FIRST_USER_BATTLE is
				// cleared, and the second argument is true only in the Run phase with no continue
				// screen.
				g.mdTapDraw( ref _menu_tap, ( _phase == EPhase.Run && !IsContinueRun()), -1, -1, 100, 100);
			}

			// Phases not listed draw no phase screen here.
			switch( _phase )
			{
			case EPhase.Menu:
				MenuDraw();
				break;
			case EPhase.Wave:
				WaveDraw();
				break;
			case EPhase.Direct:
				DirectDraw();
				break;
			case EPhase.Win:
				WinDraw();
				break;
			}

			if( IsMultiMenuAlive() )
			{
				MultiMenuDraw();
			}

			if( IsContinueRun() )
			{
				ContinueDraw();
			}

			if(mBattle.IsOnline )
			{
				// draw_continue_wait is a countdown that drops by one per Draw; while it is
				// positive a translucent band with the waiting message is drawn.
				if(gameSystem.draw_continue_wait > 0)
				{
					gameSystem.draw_continue_wait--;
					g.fillRectRGB(0, 280, 1136, 80, unchecked((int)0x9F1F1F1F), 0, 1);
					// cnt is the frame count for 600 ms; at 60 FPS that is about 36 frames, so ch
					// steps 0 to 4 and the dots grow from one to five before restarting.
					int cnt = (int)(600.0f / (1000.0f / Renvitor.Def.FPS));
					int ch = _runCnt % (cnt*5) / cnt;
					string str = new string('.', ch+1);
					g.mdStringSize( KEY_DIR_28 );
					g.mdStringColor( unchecked((int)0xFFFFFFFF) );
					g.mdStringDraw(str + " " + Msg.MSG.BATTLE_CONTINUE_WAIT_MEMBER + " " + str, 568, 320, 1);
				}

				if(GSYS.photon_err_msg_wait(0) == 3)
				{
					int i;
					// When online_change_main turns nonzero from zero, each non-own player still
					// in state 0 with HP above 0 is set to state 1; storing the old value makes
					// this run on the change rather than every frame.
					if( gameSystem.online_change_main != 0 && gameSystem.online_change_main_old == 0 )
					{
						for(i=0; i<gameSystem.online_join_player_cnt; i++)
						{
							if(GSYS.chk_chr_my(i) == 0 && gameSystem.online_change_child[i] == 0 && gameSystem.online_join_player_hp[i] > 0)
							{
								gameSystem.online_change_child[i] = 1;
							}
						}
						gameSystem.online_change_main_old = gameSystem.online_change_main;
					}
					// Per-player leave states: 0 idle, 1 marked (or auto via photon_auto_chg), 2
					// showing the notice with a deadline five seconds ahead, 3 once that deadline
					// has passed. Only non-own players move from 1 to 2.
					for(i=0; i<gameSystem.online_join_player_cnt; i++)
					{
						if(gameSystem.online_change_child[i] == 1 || (gameSystem.online_change_child[i] == 0 && GSYS.photon_auto_chg[i] == 1))
						{
							if(GSYS.chk_chr_my(i) == 0)
							{
								gameSystem.online_change_child_time[i] = System.DateTime.Now;
								gameSystem.online_change_child_time[i] = gameSystem.online_change_child_time[i].AddSeconds(5);
								gameSystem.online_change_child[i] = 2;
							}
						}
						if(gameSystem.online_change_child[i] == 2)
						{
							int x, y;
							getChrPos(i, out x, out y);
							// The notice is placed 78 pixels above the character position.
							y-=78;
							g.fillRectRGB(x-180, y-KEY_DIR_1, 360, KEY_DIR_14, unchecked((int)0x9F1F1F1F), 0, 1);
							g.mdStringSize( KEY_DIR_8 );
							g.mdStringColor( unchecked((int)0xFFFFFFFF) );
							g.mdStringDraw(GSYS.get_user_name(i) + Msg.MSG.delete_user, x, y-KEY_DIR_1+10, 1);
							// A negative result means the deadline is earlier than now.
							if( System.DateTime.Compare(gameSystem.online_change_child_time[i], System.DateTime.Now) < 0 )
							{
								gameSystem.online_change_child[i] = 3;
							}
						}
					}
				}

			}

			// チュートリアルメッセージ表示
			CBtlTutorial.Draw();

		}
		
		/************************************************************************
		 * 決定
		 ***********************************************************************/
		private void ButtonOK()
		{
		}
		
		/************************************************************************
		 * キャンセル
		 ***********************************************************************/
		private void ButtonCancel()
		{
		}
		
		/************************************************************************
		 * キャラのHPゲージ表示
		 ***********************************************************************/
		private void drawCharHpGage(CBtlCharParam aParam, int aX, int aY, ref CharDisp aCharDisp, int aChNo, bool aIsActive)
		{
			// Scale is a percentage; enemies whose model size is not 100 use that size, raised to
			// at least KEY_DIR_ANA_ALL.
			int	 aScale = 100;
			if( aParam.IsEnemySide  )
			{
				CBtlEnemyDisp	aCDisp = (CBtlEnemyDisp)mBattle.GetDisp(aChNo);
				
				if( aCDisp.mModelDat.size != 100  )
				{
					aScale = aCDisp.mModelDat.size;
					if( aScale < KEY_DIR_ANA_ALL  )
					{
						aScale = KEY_DIR_ANA_ALL;
					}
				}
			}
			int aW = 135;
			if( aScale != 100  )
			{
				// The 135-pixel gauge width scales with it, e.g. a size of 150 gives 135*150/100 =
				// 202.
				aW = aW * aScale / 100;
			}

			// Centres the gauge, its attribute icon and a five-pixel margin horizontally on aX.
			int	aPosX = aX - (KEY_DIR_8+aW+5)/2;
			int	aPosY = aY - KEY_DIR_8;
			int	aZ = -1;
			// Gauges of untargeted characters use alpha KEY_DIR_28 instead of full 100.
			int	aAlpha = ( aIsActive  ? 100 : KEY_DIR_28 );
			int	aDx = KEY_DIR_28;
			int	aDy = ( aParam.IsPlayerChar  ? -20 : 0 );
			int	nEfeBaseScale = 100;

			int pc = 0;
			// When isPlayerDamage is true the gauge draws at full alpha and the animated draws use
			// this character's hpBarAnimeScale.
			if(isPlayerDamage(aParam.SerialNo, ref pc))
			{
				aAlpha = 100;
				nEfeBaseScale = _charDisp[aParam.SerialNo].hpBarAnimeScale;
			}

			g.mdSpriteDrawColorAnime(1011, aPosX+aDx, aPosY+aDy, aZ, aAlpha, aScale, 100, false, nEfeBaseScale);
			// The attribute icon pattern is 1015 offset by the Attr value.
			int	aPtn = 1015 + (int)aParam.Attr;
			g.mdSpriteDrawColor(aPtn, aPosX-KEY_DIR_28+aDx, aPosY-KEY_DIR_12, aZ, aAlpha, 100, 100, false);
			
			bool	_isBoss = false;
			if( aParam.IsEnemySide && aParam.IsBoss )
			{
				_isBoss = true;
			}

			// Non-own player-side characters and bosses always show their names, the player's own
			// character never does, and other enemies only while m_iNameCount is below 300.
			if( aParam.IsPlayerSide || _isBoss )
			{
				if( !aParam.IsPlayerChar  )
				{
					g.mdStringSize( KEY_DIR_6 );
					g.mdStringColor( unchecked((int)0xFFFFFFFF) );
					g.mdStringDraw(aCharDisp.name, aPosX+aDx, aPosY-KEY_DIR_8, 0);
				}
			}
			else
			{
				if(m_iNameCount < 300)
				{
					g.mdStringSize( KEY_DIR_6 );
					g.mdStringColor( unchecked((int)0xFFFFFFFF) );
					g.mdStringDraw(aCharDisp.name, aPosX+aDx, aPosY-KEY_DIR_8, 0);
				}
			}
			
			int	aHpPos = aCharDisp.hpMove.Pos;
			float	aHpRange = aW * 100f / 2f;
			aDy = ( aParam.IsPlayerChar  ? -16 : 4 );
			// aHpRange is reset to 100, so the bar scale is the animated HP as a percentage of
			// hpMax.
			aHpRange = 100;
			aScale = (int)( aHpPos / (float)aCharDisp.hpMax * aHpRange);
			// Keeps any nonzero HP visible: 37 of 4000 gives 0.925, truncated to 0, then raised to
			// 2.
			if( aHpPos != 0 && aScale < 2 )
			{
				aScale = 2;
			}


			g.mdSpriteDrawColorAnime(1014, aPosX+aDx+4, aPosY+aDy, aZ, aAlpha, aScale, 100, false, nEfeBaseScale);
			
			// トランスゲージ表示
			if( aParam.IsPlayerChar  )
			{
				int	aPtnTrans = 0;
				int	aScaleTrans = 0;
				// While transforming, the bar shows the remaining percentage with pattern 1012;
				// otherwise it shows the charge, e.g. 30 of 120 gives 25 with pattern 1013.
				if( aParam.IsTransing )
				{
					aPtnTrans = 1012;
					aScaleTrans = (int)aParam.TransRemainPercent;
				}
				else
				{
					aPtnTrans = 1013;
					aScaleTrans = (int)( aParam.TransGauge / (float)aParam.TransGaugeMax * 100 );
				}
				g.mdSpriteDrawColor(1011, aPosX+aDx, aPosY, aZ, aAlpha, 100, 100, false);
				g.mdSpriteDrawRange(aPtnTrans, aPosX+aDx+4, aPosY+4, aScaleTrans, 100, aZ, aAlpha, false);
			}

			// バフ表示
			int	aCnt = 0;
			int	aPosX2 = aPosX + aDx;
			int	aPosY2 = aPosY + KEY_DIR_4;
			int	num = 0;
			int	page = 0;
			// Counts the table entries whose effect has a positive turn count, to decide whether
			// paging is needed.
			for( int ct = 0; ct < _buffDispTbl.Length; ct ++ )
			{
				int	aTurn = aParam.GetEffectTargetTypeTurn( _buffDispTbl[ct].type, 9 );
				if(aTurn > 0)
				{
					num++;
				}
			}

			if(num > 0)
			{
				// Icons are paged four at a time, sixty frames per page: six active effects give
				// two pages, page 1 for counter values 0 to 59 and page 2 for 60 to 119.
				int	aMaxPage = (num-1)/4+1;
				int	aNowPage = 1;
				int	aRunCnt = _runCnt % (aMaxPage*60);
				for( int ct = 1; ct <= aMaxPage; ct ++ )
				{
					if(aRunCnt < 60*ct)
					{
						aNowPage = ct;
						break;
					}
				}
				for( int ct = 0; ct < _buffDispTbl.Length; ct ++ )
				{
					int	aTurn = aParam.GetEffectTargetTypeTurn( _buffDispTbl[ct].type, 9 );
					// In paged mode the window of four is taken over table positions, and x
					// advances by KEY_DIR_21 only when mdConditionIconDraw returns true.
					if(num > 4)
					{
						page ++;
						if(((aNowPage-1)*4 < page)&&(page <= aNowPage*4))
						{
							if(g.mdConditionIconDraw(_buffDispTbl[ct], aPosX2, aPosY2, aZ, 100))
							{
								aPosX2 += KEY_DIR_21;
							}
						}
					}
					else if(aTurn > 0)
					{
						if(g.mdConditionIconDraw(_buffDispTbl[ct], aPosX2, aPosY2, aZ, 100))
						{
							aPosX2 += KEY_DIR_21;
						}
					}
				}
			}
		}
		
		/************************************************************************
		 * ステータス表示開始
		 ***********************************************************************/
		public void StartActionDisp(int aChNo, string aName, bool aIsDesc)
		{
			// Starts the action-name display for one character; EndActionDisp ends it, and
			// ClrActionDisp ends it for every entry in _charDisp.
			_charDisp[aChNo].nameDisp.SafeCall((disp) =>
			{
				disp.Start(aName, aIsDesc);
			});
		}
		
		/************************************************************************
		 * ステータス表示終了
		 ***********************************************************************/
		public void EndActionDisp(int aChNo)
		{
			_charDisp[aChNo].nameDisp.SafeCall((disp) =>
			{
				disp.End();
			});
		}
		
		/************************************************************************
		 * ステータス表示クリア
		 ***********************************************************************/
		public void ClrActionDisp()
		{
			foreach( CharDisp disp in _charDisp )
			{
				disp.nameDisp.SafeCall((disp2) =>
				{
					disp2.End();
				});
			}
		}
		
		/************************************************************************
		 * キャラ会話表示
		 ***********************************************************************/
		private void drawCharChat(int aX, int aY, CBtlCharParam aCharParam, int aChNo, int aDrawCnt)
		{
			// Balloons appear only online, while wordDispCnt is positive, and only for a non-null,
			// non-empty message.
			if( mBattle.IsOnline && 0 < _charDisp[aChNo].wordDispCnt )
			{
				string aMsg = _charDisp[aChNo].sChatMsg;

				if( aMsg != null && aMsg != string.Empty )
				{
					_drawBallon(aX+KEY_DIR_4, aY-176, aMsg, true, aDrawCnt);
				}
			}
		}
		private void updateCharChat(int aChNo)
		{
			if( mBattle.IsOnline && 0 < _charDisp[aChNo].wordDispCnt )
			{
				// Counts down one per call; reaching zero resets wordDispNo to -1.
				_charDisp[aChNo].wordDispCnt--;	//強制減算
				if( _charDisp[aChNo].wordDispCnt == 0 )
				{
					_charDisp[aChNo].wordDispNo = -1;
				}
			}
		}
		private void entryCharChat(int aChNo, WorkCustomWords.EZ_WORDS_TIMING aTiming, float aTime = 3000f)
		{
		}
		private void entryCharChat(int iChNo, string sWords, float fTime = 3000f)
		{
			if( mBattle.IsOnline && sWords != string.Empty )
			{
				_charDisp[iChNo].sChatMsg = sWords;
				// Converts milliseconds to frames: 3000 ms at 60 FPS is about 180 frames.
				_charDisp[iChNo].wordDispCnt = (int)( fTime / (1000.0f / Renvitor.Def.FPS) );
			}
		}
		private void _drawBallon(int aX, int aY, string aMsg, bool aIsPlayer, int aDrawCnt)
		{
			GameLib	aLib = g.gameLibWork;
			// aExec is the fraction of a one-second cycle, giving a sine bob of up to 4 pixels.
			float	aExec = (float)(aDrawCnt % Renvitor.Def.FPS) / (float)Renvitor.Def.FPS;
			
			//フワフワ
			aY += (int)(System.Math.Sin(aExec * 360f * System.Math.PI / 180d) * 4);
			
			// The body width grows with the message length; pattern 440 is stretched to that width
			// as a percentage of its own width, between the left cap 441 and the right cap 439.
			int	aW = aMsg.Length * KEY_DIR_8;
			int	aH = g.get_ptn_height(aLib, 440);
			int	aBX = g.get_ptn_width(aLib, 441);
			int	aRange = aW * 100 / g.get_ptn_width(aLib, 440);
			g.mdSpriteDraw(440, aX+aBX, aY, aRange, 100, 0);
			g.mdSpriteDraw(441, aX, aY, 100, 100, 0);
			g.mdSpriteDraw(439, aX+aBX+aW, aY+0, 100, 100, 0);
			// The tail sits at the left for players and right-aligned at the end of the body
			// otherwise.
			if( aIsPlayer  )
			{
				g.mdSpriteDraw(437, aX+aBX, aY + KEY_DIR_3, 100, 100, 0);
			}
			else
			{
				g.mdSpriteDraw(438, aX+aBX+aW-g.get_ptn_width(aLib, 438), aY + KEY_DIR_3, 100, 100, 0);
			}
			
			g.mdStringSize( KEY_DIR_8 );
			g.mdStringColor( unchecked((int)0xFFFFFFFF) );
			g.mdStringDraw(aMsg, aX + aBX + aW/2, aY+aH/2, 1);
		}
		
		/************************************************************************
		 * ゆー表示
		 ***********************************************************************/
		private void drawYouMark(int aChNo, int aDrawCnt)
		{
			int	aX, aY;
			getChrPos(aChNo, out aX, out aY);
			
			// Places the mark above and left of the character position.
			aX -= 61;
			aY -= 240;
			
			// An 800 ms cycle in frames, bobbing up to 8 pixels.
			float	aExec = (float)(aDrawCnt % (int)(800f/ (1000.0f / Renvitor.Def.FPS))) / (float)(int)(800f/(1000.0f/Renvitor.Def.FPS));
			
			//フワフワ
			aY += (int)(System.Math.Sin(aExec * 360f * System.Math.PI / 180d) * 8);
			
			g.mdSpriteDraw(1006, aX, aY, 100, 100, 0);
		}
		
		/************************************************************************
		 * 獲得表示
		 ***********************************************************************/
		private void drawDrop(int aX, int aY)
		{
			if( 0 < _dropList.GetCount() )
			{
				for( int i=0; i<_dropList.Count; i++ )
				{
					DropDisp	aDisp = _dropList[i];
					
					// Each drop plays its effect once, after its wait ends; the flag is set and
					// the entry stored back into the list.
					if( !aDisp.IsWait() && !aDisp.isEffPlayed )
					{
						CBtlEffect.Play(aDisp.effId, aDisp.effx, aDisp.effy);
						aDisp.isEffPlayed = true;
						_dropList[i] = aDisp;
					}
				}
			}
		}
		
		/************************************************************************
		 * ドロップ更新
		 ***********************************************************************/
		private void updateDrop()
		{
			if( 0 < _dropList.GetCount() )
			{
				// ウェイト処理
				for( int i=0; i<_dropList.Count; i++ )
				{
					DropDisp	aDisp = _dropList[i];

					// ウェイトカウント
					if( 0 < aDisp.waitCnt )
					{
						aDisp.waitCnt--;
					}
					// 終了カウントアップ
					else if( aDisp.execCnt < aDisp.drawCnt )
					{
						aDisp.execCnt++;
					}
					_dropList[i] = aDisp;
				}
				// 終了したものを削除
				for( int i=_dropList.Count-1; 0<=i; i-- )
				{
					if( _dropList[i].IsFinish() )
					{
						// ↓バトル見せるためだけなのでギャラリー反映等は行わない
						switch( _dropList[i].type )
						{
						case EDropType.Bronze:	++_dropCnt[0];	break;
						case EDropType.Silver:	++_dropCnt[1];	break;
						case EDropType.Gold:	++_dropCnt[2];	break;
						default:		break;
						}
						_dropList.Remove(_dropList[i]);
					}
				}
			}
		}
		
		/************************************************************************
		 * ドロップの登録
		 ***********************************************************************/
		private void entryDrop(int aChNo, EDropType aType, int aWaitCnt = 0)
		{
			int	aX, aY;
			getChrPos(aChNo, out aX, out aY);
			
			// drawCnt is the frame count for 800 ms, about 48 at 60 FPS.
			_dropList.Add(new DropDisp(aX, aY, aType, (int)(800f/(1000.0f/Renvitor.Def.FPS)), aWaitCnt));
		}
		
		/************************************************************************
		 * 属性相関図表示
		 ***********************************************************************/
		private void drawAttrDiagram(int aX, int aY)
		{
			g.mdSpriteDraw(432, aX, aY, 100, 100, 0);
		}
		
		/************************************************************************
		 * ターゲット設定
		 ***********************************************************************/
		private bool _setTarget(int aChNo)
		{
			// Serial numbers below 4 belong to group 0 and the rest to group 1; returns true only
			// when the target changed, and a negative number clears the group without starting an
			// effect.
			int	aGroup = ( aChNo < 4  ? 0 : 1 );
			if( _tagNo[aGroup] != aChNo )
			{
				_tagNo[aGroup] = aChNo;
				_stopTagEfe(aGroup);
				if( 0 <= _tagNo[aGroup]  )
				{
					_playTagEfe(aGroup, _tagNo[aGroup]);
				}
				
				return true;
			}
			return false;
		}
		
		/************************************************************************
		 * ターゲット解除
		 ***********************************************************************/
		private void _clrTarget(int aChNo)
		{
			int	aGroup = ( aChNo < 4  ? 0 : 1 );
			
			_tagNo[aGroup] = -1;
			_stopTagEfe(aGroup);
		}
		
		/************************************************************************
		 * ターゲットエフェクト再生
		 ***********************************************************************/
		private void _playTagEfe(int aIndex, int aTagNo)
		{
			int	aX, aY;
			// The cursor effect starts at depth -20 and rises to 0; once _tagEfe for its group
			// becomes null it sinks back to -20, following the character's cursor position each
			// tick.
			float	aZNow = -20.0f;
			bool	isFinish = false;
			
			getChrCursorPos(aTagNo, out aX, out aY);
			_tagEfe[aIndex] = CBtlEffect.Play((aIndex == 0  ? 341 : 323), aX, aY, 0f, 0f, 1f, false, (aStg, aTrans) =>
			{
				if( isFinish )
				{
					if( aZNow > -20.0f  )
					{
						// Multiplying by FPS and deltaTime gives 4 per frame at the target rate,
						// so the 20-unit move takes about five frames.
						aZNow -= 4.0f * (Renvitor.Def.FPS * Time.deltaTime);
						aZNow = System.Math.Max(aZNow, -20.0f);
					}
				}
				else
				{
					if( aZNow < 0.0f  )
					{
						aZNow += 4.0f * (Renvitor.Def.FPS * Time.deltaTime);
						aZNow = System.Math.Min(aZNow, 0.0f);
					}
					isFinish = ( _tagEfe[aIndex] == null );	// Stopされたらnullになる
				}
				
				getChrCursorPos(aTagNo, out aX, out aY);
				aStg.Move(aX, aY, aZNow, 0, 0);
			} );
		}
		
		/************************************************************************
		 * ターゲットエフェクト停止
		 ***********************************************************************/
		private void _stopTagEfe(int aIndex)
		{
			if( _tagEfe[aIndex] != null  )
			{
				// The fade lasts five frames' time, about 0.083 s at 60 FPS; clearing the slot
				// afterward is what tells the effect callback to sink.
				CBtlEffect.Stop(_tagEfe[aIndex], 1f / Renvitor.Def.FPS * System.Math.Abs(-5.0f));
				_tagEfe[aIndex] = null;
			}
		}
		
		/************************************************************************
		 * ダメージ表示
		 ***********************************************************************/
		private void drawDamage()
		{
			if( 0<_damageList.GetCount() )
			{
				// こっちが先　乗る方
				_damageList.Where(_damage => !_damage.mother.isDamage).ForEach(_damage =>
				{
					_damage.Draw();
				});
				_damageList.Where(_damage => _damage.mother.isDamage).ForEach(_damage =>
				{
					_damage.Draw();
				});
			}
		}
		
		/************************************************************************
		 * ダメージ更新
		 ***********************************************************************/
		private void updateDamage()
		{
			if( 0 < _damageList.GetCount())
			{
				// Passed to each entry's Update; online, damage types on serial numbers below 4
				// make that character speak for two seconds, while heal, buff and debuff do
				// nothing.
				System.Action<DamageDisp>	damageBegin = (DamageDisp aDisp) =>
				{
					if( mBattle.IsOnline && aDisp.chNo < 4 )
					{
						// キャラ喋らせる
						switch(aDisp.type)
						{
						case CBtlCharParam.ActResult.EType.BigDamage:
						case CBtlCharParam.ActResult.EType.NormalDamage:
						case CBtlCharParam.ActResult.EType.SmallDamage:
							entryCharChat(aDisp.chNo, WorkCustomWords.EZ_WORDS_TIMING.DAMAGE, 2000f);
							break;
						case CBtlCharParam.ActResult.EType.Heal:
						case CBtlCharParam.ActResult.EType.Buff:
						case CBtlCharParam.ActResult.EType.Debuff:
							break;
						}
					}
				};
				
				_damageList.ForEach((_damage) =>
				{
					_damage.Update(damageBegin);
				});
				
				// 終了したものをキャンセルする
				for( int i=_damageList.Count-1; 0<=i; i-- )
				{
					if( _damageList[i].IsFinish() )
					{
						_damageList.Remove(_damageList[i]);
					}
				}
			}
		}
		
		/************************************************************************
		 * ダメージ登録
		 ***********************************************************************/
		//dply_hpdmg_cntのときは使わない
		private void entryChrDamage(int aChNo, bool aIsPlayerSide, bool aIsPlayerChar, CBtlCharParam.ActResult.EType aType, int aDamage, bool aIsCritical = false, int aWaitSec = 0, int aIntervalSec = 0, int aOffsetX = 0, int aOffsetY = 0)
		{

			// The vertical offset starts 64 pixels up; Random.Range on ints excludes the upper
			// bound, so x lies in [-32, KEY_DIR_20) and y is a further such roll subtracted, e.g.
			// a roll of 0 leaves y at -64.
			int	aRndX = 0, aRndY = 0;
			// radomに左右に散らす計算
			aRndY -= 64;
			aRndX += UnityEngine.Random.Range(-32, KEY_DIR_20);
			aRndY -= UnityEngine.Random.Range(-32, KEY_DIR_20);

			DamageDisp	aDisp = new DamageDisp(aChNo, aIsPlayerSide, aIsPlayerChar, aType, aDamage, aIsCritical, aRndX + aOffsetX, aRndY + aOffsetY, aWaitSec);
			
			_damageList.Add(aDisp);
		}

		/*
		 * プレイヤー敵退場
		 */
		public void PlayerDead(int aChNo)
		{
			// Only online, and only for a character whose parameters exist and report it dead, is
			// a three-second death line queued.
			if( mBattle.IsOnline )
			{
				CBtlCharParam	cParam = mBattle.GetParam(aChNo);
				if( cParam != null && cParam.IsDead )
				{
					entryCharChat(aChNo, WorkCustomWords.EZ_WORDS_TIMING.DEAD, 3000f);
				}
			}
		}
	}
}
