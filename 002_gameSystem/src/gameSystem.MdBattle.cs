/*
 * Handles the flow into and out of battle: the record of where to return after a battle, the
 * bottom menu, character and status widgets, per-quest data lookups during a battle, the battle
 * and result phases, and the event-script player. mdBattleInitDataSet stores the quest in
 * _battleWorkQuest, and every mdBattle* lookup reads from it. md_battle_init creates mBattle,
 * md_battle_ctrl runs it each frame, and md_battle_exit fades out, sends the result and steps
 * battle_cgi_wait until the server answers. mdBattleResultStart then builds mBtlResult, which
 * md_battle_result drives. Scripts follow md_script_init, then md_script_ctrl each frame through
 * _scriptPhase, then md_script_exit.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Ionic.Zlib;

using sio = System.IO;

public partial class gameSystem
{
	/// <summary>
	/// Clears the record first, so if any of the world, stage or quest ids is out of range the
	/// record stays as _mdMenuBtlRetClear leaves it. The girl id and the online flag are stored
	/// only when all three ids pass, and the girl id itself is not range-checked.
	/// </summary>
	private void _mdMenuBtlRetSet( int aWorldId, int aStageId, int aQuestId, int aGirlId, bool aIsOnline = false )
	{
		_mdMenuBtlRetClear();

		if
		(	ArrayExtension.IsAccess( PARAM_WORLD, aWorldId )
		&&	ArrayExtension.IsAccess( PARAM_STAGE, aStageId )
		&&	ArrayExtension.IsAccess( PARAM_QUEST, aQuestId )
		) //	正しいIDならば、設定完了
		{
			_mdBtlRet.isRet		= true;
			_mdBtlRet.isOnline	= aIsOnline;
			_mdBtlRet.worldId	= aWorldId;
			_mdBtlRet.stageId	= aStageId;
			_mdBtlRet.questId	= aQuestId;
			_mdBtlRet.girlId	= aGirlId;
		}
	}
	
	/// <summary>
	/// When the box is full, goes to the home box-over phase instead of departing. Otherwise it
	/// fills the return record as deep as the ids stay valid and jumps to the solo world phase. For
	/// example, a valid world with an invalid stage sets only worldId, leaving stageId and questId
	/// as cleared.
	/// </summary>
	public void _mdMenuJump( int aWorldId, int aStageId, int aQuestId )
	{
		if( CMenuWorld.IsBoxOver() ) //	ボックスいっぱいなら、冒険帰還BOXに行く
			{
			// If the menu of the needed type is already current, the shortcut runs on it directly;
			// otherwise the type change is requested and the shortcut is queued for after the
			// switch.
			if( _MW.type == 0 )
				{
				_menuList[_MW.type].ShortCut( CMenuHome.PhaseHomeBoxOver, 0 );
				}
			else
				{
				_mdMenuTypeReq( 0, 1, false );
				_mdMenuShortCutSet( CMenuHome.PhaseHomeBoxOver, 0 );
				}
			}
		else //	出発可能ならば、出発
			{
			_mdMenuBtlRetClear();

			_mdBtlRet.isRet		= true;
			_mdBtlRet.isOnline	= false; //	オンラインではない
			
			if( ArrayExtension.IsAccess( PARAM_WORLD, aWorldId ) )
				{
				_mdBtlRet.worldId = aWorldId;
				
				// For a character world, the world id doubles as the girl id.
				if( PARAM_WORLD[ aWorldId ].type == WorldType.Chr )
					{ //	キャラワールド出戻りのためのメンバ
					_mdBtlRet.girlId = aWorldId;
					}
				
				if( ArrayExtension.IsAccess( PARAM_STAGE, aStageId ) )
					{
					_mdBtlRet.stageId = aStageId;
					
					if( ArrayExtension.IsAccess( PARAM_QUEST, aQuestId ) )
						{
						_mdBtlRet.questId = aQuestId;
						}
					}
				}
			
			if( _MW.type == 1 )
				{
				// The shortcut reference is computed from the raw arguments, including any that
				// failed the range checks above.
				_menuList[_MW.type].ShortCut( CMenuWorld.PhaseWorldSolo, CMenuWorld.FindShortCutRefCon( aWorldId, aStageId, aQuestId ) );
				}
			else
				{
				_mdMenuTypeReq( 1, 1, false );
				_mdMenuShortCutSet( CMenuWorld.PhaseWorldSolo, CMenuWorld.FindShortCutRefCon( aWorldId, aStageId, aQuestId ) );
				}
			}
	}
	
	/// <summary>
	/// Stores a copy of the friend only when the index is in range. The self flag updates myNo
	/// separately from that check.
	/// </summary>
	private void _mdMenuBtlRetMultiMemberAdd( int aIndex, ref WorkFriend aFriend, bool aIsMyself = false )
		{
		if( 0 <= aIndex && aIndex < _mdBtlRet.friend.Length )
			{
			_mdBtlRet.friend[ aIndex ] = aFriend;
			}
		
		if( aIsMyself )
			{
			_mdBtlRet.myNo = aIndex;
			}
		}
	/// <summary>
	/// Reuses the existing list, emptying it rather than allocating a new one on each init.
	/// </summary>
	private void mdWidgetListInit()
		{
		if( _widgetList == null )
			{
			_widgetList = new List<CWidget>();
			}
		_widgetList.Clear();
		}
	/// <summary>
	/// Every widget's Run is called on every frame, with no early exit. The result is true only
	/// when all widgets return true, and an empty list gives true.
	/// </summary>
	private bool mdWidgetListRun()
		{
		bool is_end = true;
		foreach( CWidget widget in _widgetList )
			{
			if( widget.Run() == false )
				{
				is_end = false;
				}
			}
		return is_end;
		}
	/// <summary>
	/// Index 0 is the character widget and index 2 the menu border. Drawing is wrapped in a camera
	/// switch when bCameraChange is set.
	/// </summary>
	private void mdWidgetListDraw( bool bCameraChange = true )
		{
		if( bCameraChange )
			{
			mdCameraChange( false );
			}
		
		for( int i = 0; i < _widgetList.Count; i++ )
			{
			if( i == 0 )
				{ //	キャラの表示非表示
				// Outside the tutorial, the Live2D figure is shown unless the widget is hidden.
				// Widget 0 itself is drawn only in the Detail state, and then the Live2D figure is
				// hidden.
				if( !CMenuTutorial.IsRun && CMenuTutorial.IsFinishTutorial() )
					{ //	チュートリアルでは表示しない
					L2DCam.SetL2DVisible( !_widgetList[ i ].IsState( CWidget.EState.Hide ) );
					if( _widgetList[ i ].IsState( CWidget.EState.Detail ) )
					{ //	ステータスウィンドウ展開時はキャラクターサムネイルを表示
						L2DCam.SetL2DVisible( false );
						_widgetList[ i ].Draw();
					}
					}
				else
					{
					L2DCam.SetL2DVisible( false );
					if( _widgetList[ i ].IsState( CWidget.EState.Detail ) )
					{ //	ステータスウィンドウ展開時はキャラクターサムネイルを表示
						_widgetList[ i ].Draw();
					}
					}
				}
			else if( !bCameraChange && i == 2 )
				{ //	カメラ制御をしない時は、メニューボーダーは出さない
				continue;
				}
			else
				{
				_widgetList[ i ].Draw();
				}
			}
		
		if( bCameraChange )
			{
			mdCameraChange( true );
			}
		}
	
	/// <summary>
	/// Returns null instead of throwing when the list is missing or the index is out of range, so
	/// callers must check the result.
	/// </summary>
	private CWidget mdWidgetListGet( int aIdx )
		{
		if( _widgetList != null && 0 <= aIdx && aIdx < _widgetList.Count )
			{
			return _widgetList[ aIdx ];
			}
		return null;
		}
	
	/// <summary>
	/// Starts the queued movement of every widget, all with the same duration.
	/// </summary>
	private void mdWidgetListMoveStart( float aMoveTime = 1.0f )
		{
		foreach( CWidget widget in _widgetList )
			{
			widget.MoveStart( aMoveTime );
			}
		}
	
	/// <summary>
	/// Sends the widget back to its initial X, Y and alpha using the given move type. Out-of-range
	/// indexes do nothing.
	/// </summary>
	private void mdWidgetListLeave( int aIdx, SMoveTarget.EMove aType = SMoveTarget.EMove.Origin )
		{
		CWidget widget = mdWidgetListGet( aIdx );
		if( widget != null )
			{
			widget.MoveX( widget.InitX, aType );
			widget.MoveY( widget.InitY, aType );
			widget.MoveAlpha( widget.InitAlpha, aType );
			}
		}
		
	//	メニュータイプを取得（-1はエラー）
	private int _getMenuBottomBtnResult()
	{
		// Maps a tap on the border widget to a menu type. The column is (inputX - offset) / width,
		// and columns 1 to 5 map to type column+1, so type 1 is never returned. For example, a tap
		// 5 pixels into column 2 gives 3, column 0 gives 0, and a tap left of the offset gives -1.
		if( mdWidgetListGet( 2 ).IsInput )
		{
			//	座標からインデックスを割り出す
			int inputX = mdWidgetListGet( 2 ).InputX;
			if( inputX >= DZ_BTM_MENU_OFS )
			{
				int idx = (int)(inputX - DZ_BTM_MENU_OFS) / DZ_BTM_MENU_WIDTH;
				if( idx >= 0 && idx < 6 )
				{
					int ret = 0 + idx;
					if( idx > 0 ) { ret += 1; }
					return ret;
				}
			}
		}

		return -1;
	}
	
	/// <summary>
	/// A tap above bupParam.height uses entry 0 of the face and voice tables, and a tap below it
	/// uses entry 1. When the girl has no table entry, a default parameter set is built on the
	/// spot. The face always changes, but the voice is skipped while the Live2D figure is visible.
	/// </summary>
	private void _touchMagicGirlCtrl()
		{
		if( mdWidgetListGet( 0 ).IsInput && _magicGirlImage != null )
			{
			ParamBupGirl bupParam;
			if( ArrayExtension.IsAccess( PARAM_BUP_GIRL, _magicGirlImage.Id ) )
				{
				bupParam = PARAM_BUP_GIRL[ _magicGirlImage.Id ];
				}
			else
				{
				bupParam = new ParamBupGirl();
				bupParam.Make( _magicGirlImage.Id, 320, EBupFace.Random, 0, EBupFace.Random, 0 );
				}
				
			int	y		= mdWidgetListGet( 0 ).InputY;
			int	faceNo	= (y < bupParam.height)?0:1;
			
			CMagicGirlImage.EFace	newFace = CMagicGirlImage.EFace.Nil;
			switch( bupParam.face[ faceNo ] )
				{
				case EBupFace.Random:
					{
					int	nRand = UnityEngine.Random.Range( 0, 6 );
					// Rerolls until the face differs from the last random one, so two taps in a
					// row never show the same random face.
					while( nRand == m_iLastFace ) { nRand = UnityEngine.Random.Range( 0, 6 ); }
					newFace = (CMagicGirlImage.EFace)nRand;
					m_iLastFace = nRand;
					break;
					}
				case EBupFace.Normal:	newFace = CMagicGirlImage.EFace.Nil;		break;
				case EBupFace.Grad:		newFace = CMagicGirlImage.EFace.Grad;		break;
				case EBupFace.Angry:	newFace = CMagicGirlImage.EFace.Angry;		break;
				case EBupFace.Sad:		newFace = CMagicGirlImage.EFace.Sad;		break;
				case EBupFace.Shy:		newFace = CMagicGirlImage.EFace.Shy;		break;
				case EBupFace.Surpriz:	newFace = CMagicGirlImage.EFace.Surpriz;	break;
				}
				
			_magicGirlImage.Face = newFace;
			
			if( L2DCam.GetL2DVisible() ) { return; } //	L2D立ち絵が表示されていれば、セリフは出さない
			
			int nVoice = -1;
			// A table voice of 0 means a random voice in [0, KEY_DIR_18) that differs from the
			// previous one. Any other value n plays voice n-1.
			if( bupParam.voice[ faceNo ] == 0 )
				{
				nVoice = UnityEngine.Random.Range( 0, KEY_DIR_18 );
				while( nVoice == m_iLastVoice ) { nVoice = UnityEngine.Random.Range( 0, KEY_DIR_18 ); }
				m_iLastVoice = nVoice;
				}
			else
				{
				nVoice = bupParam.voice[ faceNo ] - 1;
				}
			if( 0 <= nVoice )
				{
				_magicGirlImage.VoiceReq( nVoice );
				}
			}
		}
	/// <summary>
	/// Draws six bottom buttons, a rotating selection marker and their titles. The highlighted
	/// button index is _MW.type, minus one when type is above 0, so types 0 and 1 both highlight
	/// button 0, matching _getMenuBottomBtnResult. Unselected buttons use pattern entries 6 to 11
	/// and the selected one uses entries 0 to 5.
	/// </summary>
	private void _widgetMenuBttomBtn( CWidget aWidget, int aX, int aY, float aAlpha, int aExecCnt )
	{
		mdSpriteDraw( 724, 0, 460, 100, 100, 0 );
		mdSpriteDraw( 725, 568, 460, 100, 100, 0 );
		int	selectX = 0;
		for( int i = 0; i < 6; i++ )
		{
			int	last_i = _MW.type;
			if( last_i > 0 ) last_i--;
			int	ptnType	= ( i != last_i )?6:0;
			int x = DZ_BTM_MENU_OFS + DZ_BTM_MENU_WIDTH * i;
			// Buttons from index 1 shift one pixel right and those from index 4 shift another
			// pixel. The title loop below applies the same shifts.
			if( i >= 1 ) { x += 1; }
			if( i >= 4 ) { x += 1; }
			mdSpriteDraw( _btnPtnNo[ i + ptnType ], x, 550, 100, 100, 0 );
			if( ptnType == 0 )
			{
				selectX = x + KEY_DIR_3;
			}
		}
		// One layer turns a degree per call and the other half as fast, since 0 to 719 halved is 0
		// to 359. The counter advances once per draw.
		int titleY  = ms_iCircleCount%360;
		int arrowY  = ms_iCircleCount%(360*2)/2;
		mdSpriteDrawRot( 881, selectX,     546, arrowY, 100, 100, 100, false );
		mdSpriteDrawRot( 882, selectX + 2, 546,  titleY, 100, 100, 100, false );
		ms_iCircleCount++;

		for( int i = 0; i < 6; i++ )
		{
			int title_no = 600 + i;
			// Title sprite numbers skip 601: button 0 uses 600 and button i from 1 upward uses
			// 601+i, for example 602 for button 1.
			if( i != 0 ) { title_no++; }

			// Centres each title in its column using the sprite's own width.
			int title_ofs_x = ( DZ_BTM_MENU_WIDTH - mdGetSpriteW( title_no ) )/2;
			int title_x = DZ_BTM_MENU_OFS + DZ_BTM_MENU_WIDTH * i + title_ofs_x;
			int title_y = 600;
			switch( i )
			{
			case 0: title_y += 0; break;
			case 1: title_y += -3; break;
			case 2: title_y += 0; break;
			case 3: title_y += -1; break;
			case 4: title_y += -1; break;
			case 5: title_y += -2; break;
			}
			if( i >= 1 ) { title_x += 1; }
			if( i >= 4 ) { title_x += 1; }
			
			mdSpriteDraw( title_no, title_x, title_y, 100, 100, 0 );
		}
		// The badge appears only while the unread friend request count is positive.
		if( 0 < CMenuBase.FriendApproval ) //	未読フレンド申請があれば表示
			{
			int x			= 808;
			int y			= 544;
			mdShowBadge( x - 8, y - 8, CMenuBase.FriendApproval );
			}
	}

	/// <summary>
	/// Draws the character image offset from the widget's moving position, so it follows the
	/// widget's slide and fade.
	/// </summary>
	private void _widgetMenuCharBup( CWidget aWidget, int aX, int aY, float aAlpha, int aExecCnt )
		{
		if( _magicGirlImage != null )
			{
			_magicGirlImage.Draw( aX - 124, aY - 60, 100, 100 );
			}
		}

	private void _widgetMenuParamWin( CWidget aWidget, int aX, int aY, float aAlpha, int aExecCnt )
		{
		// ステータスBG
		mdSpriteDraw( 823, aX + 4, aY + 4, 100, 100, 0 );
		// ステータスBG周りの枠
		mdSpriteDraw( 824, aX + 400, aY + 9 - KEY_DIR_0, 100, 100, 0 );

		mdSpriteDraw( 825, aX + 697, aY + 9, 100, 100, 0 );
		mdSpriteDraw( 826, aX + 914, aY + 9, 100, 100, 0 );

		mdStringSize( KEY_DIR_10 );
		mdStringColor( unchecked( (int)0xFFCFCFCF ) );
		mdStringDraw( Msg.MSG.STATUS_WIN_USER_NAME, aX + KEY_DIR_12, aY + KEY_DIR_4, 0 );

        mdStringSize( KEY_DIR_10 );
		mdStringColor( unchecked( (int)0xFFFFFFFF ) );
		mdStringDraw( _workUser.name != null ? _workUser.name : "??????????" , aX + 192 + 72, aY + KEY_DIR_4 + KEY_DIR_0, 1 );
		
		//	01-001 体力表示をスタミナと冒険者別々にする
		string		strTitle		= Msg.MSG.STATUS_WIN_STAMINA;
		// Raid mode swaps the title, the recovery timer and the stamina value together, so the
		// gauge, the numbers and the timer always describe the same stamina.
		TimeSpan	timStamina		= mdTimeStaminaRemainTime();
		int			userStamina		= _workUser.stamina;
		if( _staminaMode == EStaminaMode.Raid )
		{
			strTitle		= Msg.MSG.STATUS_WIN_RAID_STAMINA;
			timStamina		= mdTimeRaidStaminaRemainTime();
			userStamina		= _workUser.raidStamina;
		}
		mdStringSize( KEY_DIR_6 );
		mdStringColor( unchecked( (int)0xFFCFCFCF ) );
		mdStringDraw( strTitle, aX + 416, aY + KEY_DIR_8, 0 );

		// The gauge is a rounded percentage of the clamped value. For example, stamina 45 with a
		// maximum of 60 gives 75, and any value above the maximum fills it to 100. The number
		// drawn below uses the unclamped value.
		int gauge = Mathf.Clamp( userStamina, 0, CGameSetting.StaminaMax ); //	強制はさみこみ
		gauge = Mathf.RoundToInt( (float)gauge / CGameSetting.StaminaMax * 100.0f );
		mdSpriteDraw( 838, aX + 490, aY + KEY_DIR_10, 100, 100, 0 );
		mdSpriteDrawRangeR( 837, aX + 490, aY + KEY_DIR_10, gauge, 100, -1, 100, false );

		mdStringColor( unchecked( (int)0xFFFFFFFF ) );
		mdRightNumDraw(	userStamina			, aX + 648			, aY + KEY_DIR_16, KEY_DIR_4);
		mdStringSize( KEY_DIR_4 );
		mdStringDraw( "/",	aX + 652, aY + KEY_DIR_16, 0 );
		mdRightNumDraw(	CGameSetting.StaminaMax , aX + 676			, aY + KEY_DIR_16, KEY_DIR_4);

		mdStringSize( 14 );
		mdStringColor( unchecked( (int)0xFFFFFFFF ) );
		// Only the Minutes and Seconds parts of the TimeSpan are shown, so any whole hours are not
		// displayed.
		mdStringDraw( string.Format( "{0:D2}:{1:D2}", timStamina.Minutes, timStamina.Seconds )
		, aX + 633				, aY + 4		//	体力の分と秒
		, 4
		);

		mdNumSize( KEY_DIR_7 );
		mdSpriteDraw( 220, aX + 704, aY + 4, 100, 100, 0 );
		mdNumDraw(	_workUser.magicStone						, aX + 748				, aY + KEY_DIR_9, 9, 0, unchecked( (int)0xFFFFFFFF ) ); //Status_winのマナ用アイコン

		mdSpriteDraw( 202, aX + 916, aY, 85, 85, 0 );
		mdNumDraw(	_workUser.exp								, aX + 966				, aY + KEY_DIR_9, 9, 0, unchecked( (int)0xFFFFFFFF ) );
		}

	/// <summary>
	/// The texture is created on the first call, while m_webWin is still -1, and reused after that.
	/// </summary>
	public void webViewBarDraw()
		{
		if( m_webWin == -1 )
			{
			m_webWin = makeTexture_png( 250, "menu/web", 1 );
			}
		SprReqSub( m_webWin, -128, -6, -1, -1, -1, -1, 0, 0, 1100, 100, 0, -1, 0, 100, 100 );
		}

	//==========================================
	//	戦闘に入る前に情報を渡したい
	private void mdBattleInitDataClear()
		{
		// Clearing the quest makes every lookup below return its default of null, 0, false or the
		// fallback text.
		_battleWorkQuest = null;
		}
	private void mdBattleInitDataSet( WorkQuest aWorkQuest )
		{
		_battleWorkQuest = aWorkQuest;
		}
	private WorkQuest mdBattleInitDataGet()
		{
		return _battleWorkQuest;
		}
	
	/// <summary>
	/// The count is capped at 4 even when the quest lists more girls.
	/// </summary>
	private int mdBattleGetMagicGirlCnt()
		{
		if( _battleWorkQuest != null && _battleWorkQuest.magicGirlList != null )
			{
			return Math.Min( _battleWorkQuest.magicGirlList.GetCount(), 4 );
			}
		return 0;
		}
	private PhotonBridgeMagickGirlData mdBattleGetMagicGirl( int aNo )
		{
		if( _battleWorkQuest != null && ArrayExtension.IsAccess( _battleWorkQuest.magicGirlList, aNo ) )
			{
			return _battleWorkQuest.magicGirlList[ aNo ];
			}
		return null;
		}

	//	戦闘中補充キャラ用
	private string mdBattleMagicGirlGetExt( int aNo )
		{
		// Fallback drop text returned when the slot is missing or empty.
		string ext = "0,0,0,0,0";
		if( _battleWorkQuest != null && ArrayExtension.IsAccess( _battleWorkQuest.magicGirlList, aNo )
		&& _battleWorkQuest.magicGirlList[ aNo ] != null )
			{
			ext = _battleWorkQuest.magicGirlList[ aNo ].GetDropExt();
			}
		return ext;
		}

	private CBtlToResultArg mdBattleGetResultArg()
	{
		if( _battleWorkQuest != null )
		{
			return _battleWorkQuest.resultArg;
		}
		return null;
	}

	/// <summary>
	/// Returns null when there is no quest or either index is out of range.
	/// </summary>
	private int[] mdBattleEnemyDrop( int aWaveNo, int aEnemyNo )
		{
		if( _battleWorkQuest != null
		&& 0 <= aWaveNo && aWaveNo < _battleWorkQuest.waveArray.Length
		&& 0 <= aEnemyNo && aEnemyNo < _battleWorkQuest.waveArray[ aWaveNo ].enemyArray.Length
		){
			return _battleWorkQuest.waveArray[ aWaveNo ].enemyArray[ aEnemyNo ].drop;
		}
		return null;
		}

	private bool mdBattleEnemyIsEscape( int aWaveNo, int aEnemyNo )
	{
		if( _battleWorkQuest != null )
		{
			return _battleWorkQuest.resultArg.IsEscape( aWaveNo, aEnemyNo );
		}
		return false;
	}

	//	図鑑登録
	private void mdBattleEnemyDrop()
		{
		if( _battleWorkQuest != null )
			{ //	モデルIDから図鑑登録を行う
			foreach( WorkWave wave in _battleWorkQuest.waveArray )
				{
				foreach( WorkEnemyDetail enemy in wave.enemyArray )
					{
					_workUser.AddEnemyCatalogue( enemy.model.pictureBookNo );
					}
				}
			}
		}

	//	カスタマイズワード取得
	private string[] mdBattleCustomWord( int aChNo )
	{
		PhotonBridgeMagickGirlData magic_girl = mdBattleGetMagicGirl( aChNo );
		if( magic_girl != null )
		{
			return magic_girl.customWord;
		}
		return null;
	}

	//	開始前スクリプト
	private string mdBattleStartScriptId()
		{
		if( _battleWorkQuest != null )
			{
			string scriptId = _battleWorkQuest.paramQuest.startScriptId;
			if( _mdBattleCheckScriptId( scriptId ) )
				{ //	イベントスクリプト番号か
				return scriptId;
				}
			}
		return null;
		}
	
	//	終了後スクリプト
	private string mdBattleEndScriptId()
		{
		if( _battleWorkQuest != null )
			{
			string scriptId = _battleWorkQuest.paramQuest.endScriptId;
			if( _mdBattleCheckScriptId( scriptId ) )
				{ //	イベントスクリプト番号か
				return scriptId;
				}
			}
		return null;
		}
	/// <summary>
	/// Accepts an id whose first segment, taken before the first '-', starts with 'c', 'e' or 'm'.
	/// For example, "e-12" passes and "x-3" does not.
	/// </summary>
	private bool _mdBattleCheckScriptId( string aScriptId )
		{
		string[] id = aScriptId.Split( '-' );
		
		switch( id[ 0 ][ 0 ] )
			{
			case 'c':	case 'e':	case 'm':	return true;
			default:							return false;
			}
		}
	
	//	フレンド申請対象用
	private int mBattleQuestId()
		{
		if( _battleWorkQuest != null )
			{
			return _battleWorkQuest.paramQuest.id;
			}
		return 0;
		}
	
	//	戦闘時BGM番号
	private int mdBattleBgmId( int aWaveNo )
		{
		int bgmId = -1;
		if( _battleWorkQuest != null )
			{ //	通常時は、クエストの固有BGM、挑戦拡充Wave中はWaveのBGMで制御
			if( 0 <= aWaveNo && aWaveNo < _battleWorkQuest.waveArray.GetCount() )
				{ //	Wave設定のBGM
				bgmId = _battleWorkQuest.waveArray[ aWaveNo ].bgmId;
				}
			
			if( bgmId < 2 )
				{ //	クエスト設定のBGM
				bgmId = _battleWorkQuest.paramQuest.bgmId;
				}
			}
		
		if( bgmId < 2 ) //	それでも、BGM設定がなければ、初期BGM使う
			{
			bgmId = 2;
			}
		return bgmId;
		}
	//	戦闘途中でBGM切り替えの設定がされている場合
	private int mdBattleChangeBgmId(int aNo)
	{
		return _battleWorkQuest.paramQuest.changeBgmId;
	}
	
	//	攻撃演出非表示
	private bool mdBattleIsHideAction()
		{
		if( _battleWorkQuest != null )
			{
			return _battleWorkQuest.paramQuest.isHideAction;
			}
		return false;
		}
	
	//	連打抑止
	private bool mdBattleIsWaitDisable()
		{
		if( _battleWorkQuest != null )
			{
			return _battleWorkQuest.paramQuest.isWaitDisable;
			}
		return false;
		}
	
	//	ボス戦か？ボス戦ならば、BGMを切るために
	private bool mdBattleIsBoss( int aWaveNo )
		{
		// Only a wave whose encounter text is Boss counts; invalid wave numbers return false.
		if( _battleWorkQuest != null && 0 <= aWaveNo && aWaveNo < _battleWorkQuest.waveArray.Length )
			{
			return _battleWorkQuest.waveArray[ aWaveNo ].text == EncntText.Boss;
			}
		return false;
		}
	//==========================================
	
	//	タイトルに戻るリクエスト
	private void mdBattleReturnTitle()
		{
		// Does nothing when no battle exists. Otherwise it breaks the battle and clears the return
		// record, so md_battle_exit takes its IsBreak path.
		if( mBattle != null )
			{
			mBattle.Break();
			_mdMenuBtlRetClear();
			}
		}

	//	バトル終了
	private void mdBattleFinish()
		{
		// Exits and drops the battle at once, with no fade.
		if( mBattle != null )
			{
			var	app = gameLibWork;
			mBattle.Exit( app );
			mBattle = null;
			}
		}

	/// <summary>
	/// Returns false once a battle has been created and true when none can start: no quest
	/// parameters, no waves, or no girls. The OP battle flag is set only when the current tutorial
	/// check entry has type "BATTLE". The wait counters are reset here because md_battle_exit
	/// relies on battle_cgi_wait starting at 0.
	/// </summary>
	private bool md_battle_init( GameLib app, bool aIsOnline )
	{
		ParamQuest	pQuest = _battleWorkQuest.paramQuest;

		if( pQuest != null && _battleWorkQuest.waveArray.GetCount() > 0 )
		{
			if( mdBattleGetMagicGirlCnt() > 0 ) //	レイドバトルなどフレンドヘルプで上げられないケース対策
			{
				mBattle			= new gameSystem.CBattle();
				//	起動直後のチュートリアル（BATTLE）から来たらOPバトル
				mBattle.IsTutorial = mBattle.IsOPBattle = ( _tutorialClearCheckTableIdx != -1 && _tutorialClearCheckTable[ _tutorialClearCheckTableIdx ].type.Equals( "BATTLE" ) );
				
				battle_cgi_wait		= 0;
				mBattle.Init(app, aIsOnline, _battleWorkQuest );
				battle_online_wait_cnt = 0;
				GSYS.continue_init();
				mBattle.CtrlOnlineWorkInit();
				main_waveout_init_cnt = draw_continue_wait = 0;
				game_sys_continue_wait = 0;

				// 開始フェードアウト
				mFadeCtrl.Init( Renvitor.Def.FPS / 2, 0 );
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Per frame: online setup, logic, then drawing, with the fade drawn last so it covers the
	/// battle. When Ctrl reports the end, a fade-out of half a second's frames is started, and
	/// md_battle_exit waits for it.
	/// </summary>
	private bool md_battle_ctrl( GameLib app )
	{
		var	is_end	= false;

		mBattle.CtrlOnlineCallInit();
		is_end	= mBattle.Ctrl( app );
		mBattle.Draw( app );

		// 終了時フェードアウト
		mFadeCtrl.Run( false );
		mFadeCtrl.Draw();

		if( is_end )
		{
			mFadeCtrl.Init( -( Renvitor.Def.FPS / 2 ), 0 ) ;
		}

		return is_end;
	}

	/// <summary>
	/// Returns -1 while still working. It returns 3 after the opening tutorial battle, 2 after a
	/// break, and 1 after a win whose result the server accepted, with the result screen started.
	/// It returns 0 for no winner, a break reported by Exit, or a server failure. battle_cgi_wait
	/// steps 0 (not sent), 1 (waiting), then 2 (success) or 3 (failure).
	/// </summary>
	private int md_battle_exit( GameLib app )
	{
		if( mBattle.IsTutorial && mBattle.IsOPBattle )
		{
			if( mFadeCtrl.Run( false ) )
				{
				mBattle.Exit( app );
				mBattle = null;
				mdBattleQuestSaveClr();
				return 3;
				}
			else if( mBattle != null ) //	戦闘中Exit後にフェードするので、表示する
				{
				mBattle.Draw( app );
				}
		}
		else if( mBattle.IsBreak )
			{
			if( mFadeCtrl.Run( false ) )
				{
				mBattle.Exit( app );
				mBattle = null;
				return 2;
				}
			else if( mBattle != null ) //	戦闘中Exit後にフェードするので、表示する
				{
				mBattle.Draw( app );
				}
			}
		else
			{
			if( mFadeCtrl.Run( false ) )
				{
				bool is_exit = true;
				bool is_break = false;
				// mBattle.Exit runs only in the first frame after the fade, while nothing has been
				// sent. After that is_exit keeps its initial true, so the later frames only poll
				// the server.
				if( battle_cgi_wait == 0 )
				{ //	勝者なし＝＞バトル終了時のみ結果通知
					is_exit = mBattle.Winner > 0;
					is_break = mBattle.Exit( app );
				}
				if( !is_break && is_exit )
				{
					if( battle_cgi_wait == 0 )
					{ //　クエスト結果送信
						CBtlToResultArg	resultArg = mdBattleGetResultArg();
						if( mBattle.IsOnline )
						{
							GSYS.set_battle_result( int.Parse( GSYS.join_room_name ), GSYS.get_online_mids()
												   , resultArg.GetEscapeWs(0), resultArg.GetEscapeWs(1), resultArg.GetEscapeWs(2), resultArg.GetEscapeWs(3), resultArg.GetEscapeWs(4)
												   , resultArg.GetMember(0), resultArg.GetMember(1), resultArg.GetMember(2), resultArg.GetMember(3) );
						}
						else
						{
							GSYS.set_battle_result( 0, "0"
												   , resultArg.GetEscapeWs(0), resultArg.GetEscapeWs(1), resultArg.GetEscapeWs(2), resultArg.GetEscapeWs(3), resultArg.GetEscapeWs(4)
												   , resultArg.GetMember(0), resultArg.GetMember(1), resultArg.GetMember(2), resultArg.GetMember(3) );
						}

						// Once the result is sent, this frame falls through to the -1 return
						// below. The next frames poll cgi_end_chk, where a positive value means
						// success and a negative one failure.
						battle_cgi_wait	= 1;
					}
					else if( battle_cgi_wait == 1 && GSYS.cgi_end_chk() != 0 )
					{
						if( GSYS.cgi_end_chk() > 0 )
						{
							battle_cgi_wait	= 2;
							mdBattleResultStart();
						}
						else
						{
							battle_cgi_wait	= 3;
						}
					}
				}
				// No winner, a break, or a final server answer ends the battle here. When the
				// server failed, 0 is returned before the general expression, which would
				// otherwise give 1.
				if( !is_exit || is_break || battle_cgi_wait >= 2 )
				{ //	勝者なしは、リザルトに行かないから、抜ける
					mBattle = null;
					mdBattleQuestSaveClr();
					if( !is_break && battle_cgi_wait == 3 ) { return 0; }
					return ( is_break )?0:( is_exit )?1:0;
				}

				}
			// While waiting for the server, the frame returns before the fade is drawn, and the
			// battle is no longer drawn.
			if( battle_cgi_wait > 0 ) 
				{
				return -1;
				}
			else if( battle_cgi_wait == 0 && mBattle != null ) //	mBattleが無くなると非常に困る
				{
				mBattle.Draw( app );
				}
			}
		mFadeCtrl.Draw(); //	フェードは最後にやる代わりに、新規Breakを使わない
		return -1;
	}
	public void	md_battle_debug_view_reload() {
	}

	/// <summary>
	/// Returns 0 while the result screen is running or after it starts an end script. It returns 1
	/// when finished with no script or when there is no result screen. A break returns 1 if the
	/// tutorial ended and 2 otherwise.
	/// </summary>
	private int md_battle_result( GameLib aApp )
		{
		if( mBtlResult != null )
			{
			if( mBtlResult.Run() )
				{ //	終了
				// Cleared before the result exits so that a pending go-home request does not fire
				// at once.
				Renvitor.Wk.game_system.GoHomeSub = null; //	戦闘結果からすぐホームに飛ぶケースがあるので、それの抑止
				Renvitor.Wk.game_system.GoHomeWait = false;
				
				bool isBreak = mBtlResult.IsBreak;
				bool isTutoEnd = mBtlResult.IsTutoEnd; //	Tuto_GameOver判定
				mBtlResult.Exit();
				mBtlResult = null;
				if( isBreak )
					{
					return (isTutoEnd)?1:2;
					}
				else
					{
					//	この場から、終了演出を検索する
					string eventId = mdBattleEndScriptId();
					if( eventId != null )
						{ //	登録があったら
						mdScriptEventStart( eventId, 402 );
						return 0;
						}
					return 1;
					}
				}
			else
				{
				mBtlResult.Draw();
				return 0;
				}
			}
		return 1;
		}

	//	リザルト開始
	private void mdBattleResultStart()
		{
		// Builds the result screen only once, even if called again while battle_cgi_wait is 2.
		// Without a quest or server result, Init receives an empty reward.
		if( mBtlResult == null )
			{
			mBtlResult = new CBtlResult();

			WorkBattleReward	reward	= new WorkBattleReward();
			if( _battleWorkQuest != null && GSYS.btl_result != null )
			{
				reward.AddCoin( GSYS.btl_result.money );
				reward.AddExp( GSYS.btl_result.growth_pt );

				// Records the clear using the return record's ids. Its result decides whether the
				// first-clear drop is added.
				bool isFirst	= mdWorkQuestClear( _mdBtlRet.worldId, _mdBtlRet.stageId, _mdBtlRet.questId, _mdBtlRet.girlId );

				// 通常ドロップ
				_addDrop( reward, GSYS.btl_result.normal_drop );

				// 初回ドロップ
				if( isFirst )
					{
					GSYS.DROPITEM	drop	= GSYS.btl_result.first_drop;

					reward.AddFirst( drop );
					}

				// クリア報酬ドロップ追加
				{
					GSYS.DROPITEM	drop = GSYS.btl_result.clear_drop;

					reward.AddExtra( drop );
				}

				{
					// The normal drop's counts are zeroed so AddExtra gets its other fields
					// without any unit, magic or item entries. _addDrop must run before this
					// block, because it reads those counts.
					GSYS.DROPITEM	drop = GSYS.btl_result.normal_drop;

					drop.drop_unit_cnt	= 0;
					drop.drop_magic_cnt	= 0;
					drop.drop_item_cnt	= 0;

					reward.AddExtra( drop );
				}

				{
					GSYS.DROPITEM	drop = GSYS.btl_result.event_drop;

					reward.AddEvent( drop );
				}
				
				}

			//	報酬を送る
			mBtlResult.Init( reward );
			}
		}

	/// <summary>
	/// Adds the first drop_unit_cnt girls, drop_magic_cnt magic entries and drop_item_cnt items, in
	/// that order. A count of 0 adds nothing of that kind.
	/// </summary>
	private void _addDrop( WorkBattleReward aReward, GSYS.DROPITEM aDrop )
	{
		for( int i = 0; i < aDrop.drop_unit_cnt; i++ )
		{
			aReward.AddDropGirl( aDrop.drop_unit[i].unit_id, aDrop.drop_unit[i].rarity );
		}
		for( int i = 0; i < aDrop.drop_magic_cnt; i++ )
		{
			GSYS.DROP	drop = aDrop.drop_magic[i];
			aReward.AddDropMagic( drop.unit_id, drop.rarity );
		}
		for( int i = 0; i < aDrop.drop_item_cnt; i++ )
		{ //	00-040 特別ドロップ着せ替え
			GSYS.DROP	drop = aDrop.drop_item[i];
			aReward.AddDropItem( drop.unit_id, drop.rarity, drop.num );
		}
	}

	private void mdBattleResultReturnTitle()
		{
		// Like mdBattleReturnTitle, but for the result screen, and does nothing when no result
		// screen exists.
		if( mBtlResult != null )
			{
			mBtlResult.Break();
			_mdMenuBtlRetClear();
			}
		}
		
	/// <summary>
	/// Prepares the line-event player for the script, resets _scriptPhase and the break flag, and
	/// starts a fade-in for md_script_ctrl phase 0. Only the callback parameter is stored here;
	/// scr_cb is called from md_script_paint whenever it is set.
	/// </summary>
	private void md_script_init( GameLib app, string scr_id , System.Action<int> cb , int cb_para)
		{
		m_sScriptId = scr_id;

		line_event_init( 0, true );
		md_script_fileSet( scr_id );
		line_event_num_set( 0 );
		scr_cb_para		= cb_para;
		
		
		app.not_flip_cnt = 2;

		// アニメ更新とまってしまうので止める
		if( _backGround != null )
			{
			// Background effects are suspended for the duration of the script.
			_backGround.EffectSuspend();
			}

		// テキスト部分の塗りつぶし
		mdSpriteEntry( KEY_SENSOR_INIT,	"b2_Window",	(short)1136,	(short)180,		1243 );

		// テキスト情報初期化
		mdStringSize( KEY_DIR_12 );

		mFadeCtrl.Init( Renvitor.Def.FPS / 2, 0 ) ;

		_scriptPhase	= 0;
		_scriptIsBreak	= false;

		// ログ画面情報
		m_LogList	= new CScrollList();
		m_iLogNum	= 0;

		m_sScriptId = string.Empty;

		// セリフスキップ状態初期化
		_md_script_skip_tap[ 0 ].SetSe( 302 );
		}

	/// <summary>
	/// Releases the log list and the text window sprite. It returns phase 400 after a title-return
	/// break and return_event_phase otherwise.
	/// </summary>
	private int md_script_exit( GameLib app )
		{
		app.not_flip_cnt = 2 ;

		scr_cb = null;

		// ログセット用クラス
		m_LogList.Exit();
		m_LogList = null;
		m_iLogNum = 0;

		mdSpriteFree( KEY_SENSOR_INIT );

		if( _scriptIsBreak )
			{
			return 400;
			}
		else
			{
			return return_event_phase;
			}
		}

	/// <summary>
	/// Phase 0 fades in; phase 1 runs the script. Phases 2 to 5 fade out, reset the line event and
	/// return true. Phase 10 is the skip confirmation and phase 20 the log view. A break request
	/// jumps to 2 unless the fade-out chain from 2 to 5 is already running.
	/// </summary>
	private bool md_script_ctrl( GameLib app )
	{
	
		if( _scriptIsBreak )
		{
			if( _scriptPhase < 2 || 5 < _scriptPhase )
			{
				_scriptPhase = 2;
			}
		}

		switch( _scriptPhase )
		{
//-----
		case 0:
			mdHideBtmText(true);
			md_script_paint( app );
		
			// 開始時アウトコード
			if( mFadeCtrl.Run( false ) )
			{
				_scriptPhase++;
			}

		break;
//=====
		case 1:
			md_script_paint( app );

			// Both checks run in the same frame, so a skip tap in the frame where the script ends
			// replaces phase 2 with the dialog. The log button is polled only when the skip button
			// did not fire.
			if( line_eve_exit )
			{
				_scriptPhase = 2;
			}
			if( mdTapCtrl( ref _md_script_skip_tap ) == 10 )
			{
				m_iWinCount	= 0;
				_scriptPhase = 10;	//	はいいいえから入るようにする
			}
			else if( mdTapCtrl( ref _md_script_log_tap ) == 11 )
			{
				// The same button toggles the log, so its label is switched between hide and show.
				_md_script_log_tap[ 0 ].name[ 0 ] = "ログを隠す";
				StartLogList();
				_scriptPhase = 20;
			}
		break;	// 演出ON待ち

//=====
		case 2:
			md_script_paint( app );
			mFadeCtrl.Init( -( Renvitor.Def.FPS / 2 ), 0 );
			_scriptPhase++;
		break;
//-----
		case 3:
			md_script_paint( app );
			if( mFadeCtrl.Run( false ) )
			{
				_scriptPhase++;
			}
		break;
//=====
		case 4:
			line_event_init( -1, true ) ;
			app.not_flip_cnt = 2 ; // セリフ演出を２フレーム更新止める
			_scriptPhase++;
		break;
//-----
		case 5:
			return true;
//=====
		case 10:
			md_script_paint( app, false );
			int winRsl	= mdTapCtrl( ref _md_script_yesno_tap );
			
			switch( winRsl )
			{
			// Result 12 returns to the script. Result 13 skips to the fade-out, except while a
			// data download is running, where the dialog stays open.
			case 12:	_scriptPhase = 1;		break;
			case 13:
				if(data_download_chk() != 1)
				{ // データダウンロード中はスキップができない
					_scriptPhase = 2;
				}
			break;
			}
		break;
//-----
		case 20:
			md_script_paint( app, false );
			m_LogList.Run();
			if( mdTapCtrl( ref _md_script_log_tap ) == 11 )
			{
				_md_script_log_tap[ 0 ].name[ 0 ] = "ログを表示";
				// Clears the message index cache when the log view closes.
				m_aiMsgIndex	= null;
				_scriptPhase = 1;
			}
		break;	// 演出ON待ち
		}

		return false;
		}

	/// <summary>
	/// With bRun false the script is drawn but not advanced, which is how the dialog and log phases
	/// pause it. The fade layer is drawn last, over everything else.
	/// </summary>
	private void md_script_paint( GameLib app, bool bRun = true )
	{
		setClip( 0, 0, screen_width , screen_height );

		// 入力を受け付けないためスルーと同じ挙動に
		if( bRun )
		{
			line_event_code();
		}

		if( scr_cb != null )
		{
			scr_cb( scr_cb_para );
		}
		line_event_paint( 0, 460, 1136, 180, bRun, true );

		switch( _scriptPhase )
		{
//=====
		case 10:
			bool is_lock = DrawSkipBtn();
			mdTapDraw( ref _md_script_log_tap );

			// Dims the scene behind the dialog, which greys out its yes button while a download
			// runs.
			mdFadeDraw(127);

			_md_script_yesno_tap[ 0 ].SetPtnNo( ETapNew.Square, ( is_lock )?ETapNewState.Disable:ETapNewState.Positive );
			CMenuBase.DialogDraw( ref _md_script_yesno_tap, true, ref m_iWinCount );

			mdStringSize( KEY_DIR_12 );
			mdStringColor( unchecked( (int)0xff370000 ) );
			mdStringDraw( "スキップします", 568, 224, 1 );
			mdStringDraw( "よろしいですか？", 568, 270, 1 );

		break;
//=====
		case 20:
			mdFadeDraw(127);
			m_LogList.Draw();

			mdTapDraw( ref _md_script_log_tap );
		break;
		default:
			// スルーモードの場合はボタンを押させない
			if( m_iMsgMode != 2 )
				{
				DrawSkipBtn();
				mdTapDraw( ref _md_script_log_tap );
				}
		break;
		}

		mFadeCtrl.Draw( false );
	}

	/// <summary>
	/// Locks the skip button while data_download_chk returns 1. It returns the lock so the dialog
	/// can disable its confirm button in the same way.
	/// </summary>
	private bool DrawSkipBtn()
	{
		bool is_lock = data_download_chk() == 1;
		_md_script_skip_tap[ 0 ].SetPtnNo( ETapNew.Diamond, ( is_lock )?ETapNewState.Disable:ETapNewState.Positive );
		mdTapDraw( ref _md_script_skip_tap, (is_lock==false) );
		return is_lock;
	}
	
	//	タイトルに戻るリクエスト
	private void mdScriptReturnTitle()
		{
		// Only sets the flag; md_script_ctrl sees it on its next call and moves to the fade-out.
		_scriptIsBreak	= true;
		}
}
