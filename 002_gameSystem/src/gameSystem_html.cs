/*
 * Part of the enemy catalogue detail view. Open takes a catalogue index, loads that enemy's
 * SpriteStudio model with its "Wait" motion, and resets the scroll and hidden-mode state. Run
 * handles the close tap and a sequence of direction taps, checked against DZ_ENEMY_CMD, that
 * toggles a mode: in it a tap on the right area cycles motions, and a touch on the left moves the
 * model, which glides toward its target each frame. Draw shows the header, a window and the
 * enemy's description, and Close frees the model and restores the camera depth.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;




// =============================================================================
// 図鑑 CEnemyDetail
// =============================================================================

public partial class gameSystem
{
	private partial class CEnemyDetail
	{
		// =============================================================================
		// public

		public bool Open( int aIndex, int aTrgKey )
		{
			// An out-of-range index returns false and leaves the current state untouched.
			if ( 0 <= aIndex && aIndex < m_EnemyCatalogueList.Count )
			{
				_enemyIdx	= aIndex;
				_trgKey		= aTrgKey;
				_scrollPos	= 0;
				// 448 pixels.
				_scrollMax	= 32 * 14;
				_moveY		= 0;
				
				// The close tap shares the trigger key given to Open.
				_detail_tap[0].trg_idx = _trgKey;

				// 表示の為にEnemy3000の中のモンスター番号を取得する			
				int modelNo = m_EnemyCatalogueList[ _enemyIdx ].modelNo;
								
				// バンドル名
				string	bundle_name = getBundleName(modelNo + 3000);
				
				// アニメーションファイル名
				string	anim_name	= string.Format("Monster{0:0000}_Control", modelNo);

				// アニメーションをリストから取り出して描画する
				m_EnemyModel = new CSpriteStudio();
				// Example: modelNo 12 gives bundle getBundleName(3012) and animation
				// "Monster0012_Control", the number padded to four digits.
				m_EnemyModel.Make(bundle_name, anim_name, DZ_DEF_SS_POS_X, DZ_DEF_SS_POS_Y, m_EnemyCatalogueList[ _enemyIdx ].pictureBookScale, false, true);

				m_EnemyModel.NextMotionEntry( true, "Wait", 0, 1.0f );

				// Close puts back DZ_DEF_SS_DEPTH.
				CMenuBase.SetSSCamDepth( DZ_ALT_SS_DEPTH );

				// -----
				
				m_bEasterMode	= false;

				// Holds the direction inputs matched so far against DZ_ENEMY_CMD.
				m_CmdList		= new List<int>();

				m_vDstPos		= new Vector2(DZ_DEF_SS_POS_X, DZ_DEF_SS_POS_Y);
				// Current and target start equal, so the model does not glide on opening.
				m_vCurPos		= m_vDstPos;

				m_iCurMotion	= 0;

				return true;
			}

			return false;
		}

		public void Close()
		{
			// Does nothing unless the view is open, so a repeated Close is harmless.
			if (IsRun)
			{
				_enemyIdx = - 1;
				
				m_EnemyModel.Free();
				m_EnemyModel = null;

				CMenuBase.SetSSCamDepth( DZ_DEF_SS_DEPTH );

				// -----
				
				m_bEasterMode = false;

				m_CmdList.Clear();
				m_CmdList = null;
			}
		
		}

		public bool Run()
		{
			if (IsRun)
			{
				switch ( g.mdTapCtrl( ref _detail_tap ) )
				{
					// A tap result of 102 on the close button makes Run return true.
					case 102:	return true;
				}
				
				// -----
				
				int	_32_16_x_rate = 16 * 14;
				int	_32_8_y_rate = 212;

				// 各方向タッチ領域を用意
				g.mdInputAreaReq( KEY_DIR_28,           _32_16_x_rate,           0,  _32_16_x_rate, _32_8_y_rate );
				// Cells 224 wide and 212 high form a cross: up at (224,0), down at (224,424), left
				// at (0,212), right at (448,212).
				g.mdInputAreaReq( KEY_DIR_29,           _32_16_x_rate, _32_8_y_rate * 2,  _32_16_x_rate, _32_8_y_rate );
				g.mdInputAreaReq( KEY_DIR_30,           0, _32_8_y_rate,  _32_16_x_rate, _32_8_y_rate );
				g.mdInputAreaReq( KEY_DIR_31, _32_16_x_rate * 2, _32_8_y_rate,  _32_16_x_rate, _32_8_y_rate );

				// キャンセルしてタッチモードへ移行
				g.mdInputAreaReq( KEY_DIR_27, 672, 0, 416, 32 * 20 );

				bool	bTrg_Up		= g.mdInputAreaIsTrg( KEY_DIR_28 );
				bool	bTrg_Down	= g.mdInputAreaIsTrg( KEY_DIR_29 );
				bool	bTrg_Left	= g.mdInputAreaIsTrg( KEY_DIR_30 );
				bool	bTrg_Right	= g.mdInputAreaIsTrg( KEY_DIR_31 );

				if ( bTrg_Up || bTrg_Down || bTrg_Left || bTrg_Right)
				{
					int	iTrg = -1;

					// If several directions fire at once, up wins, then down, left and right.
					if (bTrg_Up)
					{
						iTrg = DZ_TRG_UP;
					}
					else
					if (bTrg_Down)
					{
						iTrg = DZ_TRG_DOWN;
					}
					else
					if (bTrg_Left)
					{
						iTrg = DZ_TRG_LEFT;
					}
					else
					if (bTrg_Right)
					{
						iTrg = DZ_TRG_RIGHT;
					}
					
					// m_CmdList.Count indexes the next expected step. A wrong input clears all
					// progress, and that input is not rechecked as a first step.
					if ( iTrg == DZ_ENEMY_CMD[ m_CmdList.Count ] )
					{
						m_CmdList.Add( iTrg );

						if ( m_CmdList.Count == DZ_ENEMY_CMD.Length )
						{
							// Completing the sequence toggles the mode and returns early, so the
							// model position is not updated on this frame.
							m_bEasterMode = !m_bEasterMode;

							m_CmdList.Clear();

							return false;
						}
					}
					else
					{
						m_CmdList.Clear();
					}
				}
				
				
				if ( m_bEasterMode == true)
				{
					// イースター処理開始
					if (g.mdInputAreaIsTrg(KEY_DIR_27))
					{
						// Plays the current motion, then advances with wrap-around; with MotionMax
						// 3 the order is 0, 1, 2, 0.
						m_EnemyModel.SetMotion( m_iCurMotion, -1, 1.0f );
						m_iCurMotion = (m_iCurMotion + 1);

						if ( m_iCurMotion > m_EnemyModel.MotionMax - 1 )
						{
							m_iCurMotion = 0;
						}
					}
					else
					{
						// The back button area spans from the origin to the size of sprite 759
						// plus the layout offsets.
						int		iBtn_Back_W		= g.mdGetSpriteW( 759 ) + CLayoutSetting.BtnBackX;
						int		iBtn_Back_H		= g.mdGetSpriteH( 759 ) + CLayoutSetting.BtnBackY;

						int		iTouchPosX		= 0;
						int		iTouchPosY		= 0;

						g.mdInputAreaGetPos( out iTouchPosX, out iTouchPosY);

						// 左半分＆戻るボタンエリア以外！
						if (iTouchPosX < 32 * 21)
						{
							// Only touches left of x 672 and outside the back button rectangle
							// move the target, which is placed KEY_DIR_20 below the touch.
							if ( iTouchPosX >= iBtn_Back_W || iTouchPosY >= iBtn_Back_H)
							{
								m_vDstPos.x	= iTouchPosX;
								m_vDstPos.y	= iTouchPosY + KEY_DIR_20;
							}
						}
					}
				}
				else
				{
					// イースター処理解除
					m_vDstPos.x	= DZ_DEF_SS_POS_X;
					// Leaving the mode sends the model back to its default spot, through the glide
					// below.
					m_vDstPos.y	= DZ_DEF_SS_POS_Y;
				}

				
				
				// SpriteStudio 個体側で画面物理位置設定
				m_EnemyModel.SetPos( Mathf.RoundToInt(m_vCurPos.x), Mathf.RoundToInt(m_vCurPos.y) );
				
				// Each frame closes 20% of the remaining gap (100, 80, 64 and so on); the position
				// is set before this step, so the drawn position lags one frame behind.
				m_vCurPos = Vector2.Lerp(m_vCurPos, m_vDstPos, 0.2f);
			}

			return false;
		}
		
		public void Draw(int aX, int aY)
		{
			if (IsRun)
			{
				g._mdMenuHeaderDraw( CLayoutSetting.HeaderY, m_EnemyCatalogueList[ _enemyIdx ].name );
				
				// -----

				MdWinDrawParts	parts = new MdWinDrawParts(EWinColorE.Blue);

				aX += 32 * 17;
				// Subtracting _scrollPos shifts the whole panel up as it scrolls; Open sets it to
				// 0.
				aY -= _scrollPos;

				int	wk_X = aX + KEY_DIR_20 + 16 * 6;
				int	wk_Y = aY + KEY_DIR_4;

				g.mdWindowDraw(wk_X, wk_Y, 32 * 13, 32 * 17 + 16, ref parts, -1, 100);
				
				g.mdStringSize(KEY_DIR_12);
				g.mdStringColor(-4210753);
				g.mdStringDraw("～" + m_EnemyCatalogueList[ _enemyIdx ].name + "の生態～", wk_X + 32 * 6 + 16, wk_Y + KEY_DIR_20, 1);

				g.mdStringSize(KEY_DIR_8);
				g.mdStringColor(-1);

				string[]	wk = g.mdStrLineSplit(m_EnemyCatalogueList[ _enemyIdx ].pictureBookText, KEY_DIR_3);
				
				for (int i = 0; i < wk.Length; i++)
				{
					// Wrapped lines start at the fourth row step and are spaced KEY_DIR_12 apart.
					g.mdStringDraw(wk[i], wk_X + 60, wk_Y - KEY_DIR_20 + (4 + i) * KEY_DIR_12, 0);
				}

				g.mdTapDraw( ref _detail_tap);
			}

		}
	}
}
