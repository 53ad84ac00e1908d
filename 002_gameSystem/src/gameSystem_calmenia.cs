/*
 * Three nested screens of gameSystem and the reward data they show. CAdvList lists quests, and its
 * two buttons hand a quest's before-battle or after-battle script id to CAdvPlay. CAdvPlay is a
 * static two-step state machine: it runs the script, then a fade. While it runs, CAdvList.Run
 * forwards frames to it and CAdvList.Draw skips the list. CAdvTypeList is a plain scroll list of
 * worlds. RewardUnit and RewardDisp hold a reward's contents and derive its icon, entry count and
 * per-entry text, and CRewardList builds a scroll list over a list of RewardDisp. Each list needs
 * Make before Run or Draw, and Release discards its scroll list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Live2DDataMode.process;

public partial class gameSystem
{
	// =============================================================================
	// 掲示板
	// =============================================================================
	private class CAdvList
	{
		private int							_x;
		private int							_y;
		private int							_trgKey;

		private CScrollList					_scrollList = null;
		
		/// <summary>
		/// Quest ids in row order; a row index from the scroll list picks an id, which is then used
		/// as the key into PARAM_QUEST.
		/// </summary>
		private List<int>					m_AdvList = null;
		private List<int>					m_StageList = null;
		
		// -----------------------------------------------------------------------------
		// public
		// -----------------------------------------------------------------------------
		public CAdvList()
		{
			_scrollList = null;
		}
		
		/// <summary>
		/// Re-read through Renvitor.Wk on every access rather than cached.
		/// </summary>
		protected static gameSystem		g => Renvitor.Wk.game_system;
		
		/// <summary>
		/// Reads CAdvPlay's static flag, so it reports a script started by any caller, not only by
		/// this list.
		/// </summary>
		public bool IsPlayingAdv()
		{
			return CAdvPlay.IsRun;
		}

		public CScrollList ScrollList { get { return _scrollList; } }

		/// <summary>
		/// -1 whenever there is no scroll list, that is before Make or after Release.
		/// </summary>
		public int Result { get { return (_scrollList != null) ? _scrollList.Result : -1; } }

		public int LongResult { get { return (_scrollList != null) ? _scrollList.LongResult : -1; } }

		// -----
		
		public void Make(int aX, int aY, int aTrgKey, List<int> pList, List<int> pStageList)
		{
			// An existing scroll list is reused on a repeated Make; the Init call below
			// reconfigures it for the new rows.
			if (_scrollList == null)
			{
				_scrollList = new CScrollList();
			}

			// Clears CAdvPlay's static state and SilentGirl, so a script left running by an
			// earlier screen cannot block this list's Run.
			CAdvPlay.Init();
			
			_x					= aX;
			_y					= aY;
			_trgKey				= aTrgKey;

			m_AdvList			= pList;
			m_StageList			= pStageList;
			
			// One row per entry of m_AdvList, each drawn by _drawAdvList; an empty list gives a
			// list with no rows.
			_scrollList.Init( 148, 126, 790, 430, 790, 110, m_AdvList.Count, KEY_DIR_10, new ScrollListDraw(_drawAdvList), false);
			_scrollList.SetScrollBar(true, KEY_DIR_20, 398, false, 0);
			_scrollList.SetInputArea(790, 100);

			// Button 0 is before-battle and button 1 is after-battle; the ButtonResult switch in
			// Run and the ChangeBtn calls in _drawAdvList both rely on this order of adding.
			_scrollList.AddButton(new SButton(492, KEY_DIR_3, 134, 70, 751, "バトル前", KEY_DIR_6, 100, 100, -13172736));
			_scrollList.AddButton(new SButton(624, KEY_DIR_3, 134, 70, 751, "バトル後", KEY_DIR_6, 100, 100, -13172736));
		}

		/// <summary>
		/// After Release, _scrollList is null, so Run and Draw must not be called again until Make.
		/// </summary>
		public void Release()
		{
			if (_scrollList != null)
			{
				_scrollList.Exit();
				_scrollList = null;
			}

			CAdvPlay.Exit();
		}


		// -----
		
		public bool Run()
		{
			// While a script plays, the list takes no input and Run reports false; the finish flag
			// returned by CAdvPlay.Run is not passed on.
			if (CAdvPlay.IsRun)
			{
				CAdvPlay.Run();

				return false;
			}

			if (_scrollList.Run())
			{
				int	idx = _scrollList.Result;
				
				
				// Guards against a -1 result or an index past the end of m_AdvList.
				if (0 <= idx && idx < m_AdvList.Count)
				{
					int	no = m_AdvList[ idx ];
					
					ParamQuest	quest = PARAM_QUEST[no];
					
					
					// A script id of "0" means the quest has no script for that button, so nothing
					// starts.
					switch ( _scrollList.ButtonResult )
					{
						case 0:	if (quest.startScriptId != "0") { GSYS.adjust_req( GSYS.ADID_ZUKAN ); CAdvPlay.Start( quest.startScriptId ); }	break;
						case 1:	if (quest.endScriptId   != "0") { GSYS.adjust_req( GSYS.ADID_ZUKAN ); CAdvPlay.Start( quest.endScriptId   ); }	break;
					}
					
					// True for any valid row, whether or not a script was started.
					return true;
				}
			}

			return false;
		}
		
		public void Draw(int aX, int aY)
		{
			// IsDraw is true only during the script step, so the list is hidden then; during the
			// fade step the list is drawn again.
			if (CAdvPlay.IsDraw)
			{
				return;
			}
			
			_scrollList.Draw();
		}

		/// <summary>
		/// Draws one row. It finds the stage whose questArray holds this row's quest id, takes the
		/// stage name and quest name, and sets both shared buttons for this quest.
		/// </summary>
		private void _drawAdvList(int aIdx, int aX, int aY, bool aIsSelect)
		{
			int	questId				= m_AdvList[aIdx];

			string	stageName		= "ステージ名";
			string	questName		= "クエスト名";
			ParamQuest questdata	= null;

			// A linear scan over every stage for each drawn row; if a quest id appears in several
			// stages, the first one met in PARAM_STAGE.Values order is used.
			foreach (ParamStage param in PARAM_STAGE.Values)
			{
				bool	flg = false;

				if (param.questArray == null)
				{
					continue;
				}
				
				foreach (int chkQuestId in param.questArray)
				{
					if (questId == chkQuestId)
					{
						ParamQuest data = PARAM_QUEST[questId];

						questName	= data.name;
						questdata	= data;
						stageName	= param.name;
						flg = true;
						break;
					}
				}

				// flg carries the inner break out of the stage loop.
				if (flg)
				{
					break;
				}
			}

			g.mdSpriteDraw( 0x31F, aX,     aY, 100, 100, 0 );
			
			g.mdStringSize( KEY_DIR_8 );
			g.mdStringColor( -13172736 );
			
			// The stage name goes on the upper line and the quest name on the lower line, both at
			// the same x offset.
			g.mdStringDraw( stageName, aX + USER_KEY_BUTTON_MAX, aY + KEY_DIR_12, 0 );
			g.mdStringDraw( questName, aX + USER_KEY_BUTTON_MAX, aY + KEY_DIR_MAX, 0 );

			// 戦闘前BTN
			if (questdata.startScriptId == "0")
			{
				// The buttons belong to the scroll list, not to a row, so each row rewrites the
				// pattern and label before DrawButton: pattern 753 with "NO DATA" when there is no
				// script, 751 with the normal label otherwise.
				_scrollList.ChangeBtnPtn( 0, 753 );
				_scrollList.ChangeBtnName( 0, "NO DATA", KEY_DIR_6 );
			}
			else
			{
				_scrollList.ChangeBtnPtn( 0, 751 );
				_scrollList.ChangeBtnName( 0, "バトル前", KEY_DIR_6 );
			}
			
			// 戦闘後BTN
			if (questdata.endScriptId == "0")
			{
				_scrollList.ChangeBtnPtn( 1, 753 );
				_scrollList.ChangeBtnName( 1, "NO DATA", KEY_DIR_6 );
			}
			else
			{
				_scrollList.ChangeBtnPtn( 1, 751 );
				_scrollList.ChangeBtnName( 1, "バトル後", KEY_DIR_6 );
			}
			
			// Draws the buttons at this row's position with the state just set.
			_scrollList.DrawButton(aX, aY);
		}

		/// <summary>
		/// Draws a dark WinZ3 window over the given rectangle and reads nothing from the list.
		/// </summary>
		public void DrawFrame (int aX, int aY, int aW, int aH)
		{
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ3, EWinWall.Dark);
			g.mdWindowDraw(aX, aY, aW, aH, ref parts);
		}
		// -----
	}

	// =============================================================================
	// 掲示板
	// =============================================================================
	private class CAdvTypeList
	{
		private int							_x;
		private int							_y;
		private int							_trgKey;

		private CScrollList					_scrollList = null;
		
		/// <summary>
		/// World ids in row order, matched against ParamWorld.id in _drawAdvTypeList.
		/// </summary>
		protected List<int>					m_WorldList = null;
		/// <summary>
		/// Only cleared and nulled in Release.
		/// </summary>
		private List<CMagicGirlFace>		m_FaceImgList = null;
		
		// -----------------------------------------------------------------------------
		// public
		// -----------------------------------------------------------------------------
		public CAdvTypeList()
		{
			_scrollList = null;
			m_FaceImgList = null;
		}

		protected static gameSystem		g => Renvitor.Wk.game_system;
		
		public CScrollList ScrollList { get { return _scrollList; } }

		public int Result { get { return (_scrollList != null) ? _scrollList.Result : -1; } }

		public int LongResult { get { return (_scrollList != null) ? _scrollList.LongResult : -1; } }

		// -----

		public void Make(int aX, int aY, int aTrgKey, List<int> pWorldList)
		{
			if (_scrollList == null)
			{
				_scrollList = new CScrollList();
			}

			_x					= aX;
			_y					= aY;
			_trgKey				= aTrgKey;

			m_WorldList			= pWorldList;

			// Same layout pattern as CAdvList, but with 140-high rows and one row per world id.
			_scrollList.Init( 148, 141, 790, 400, 790, 140, m_WorldList.Count, KEY_DIR_10, new ScrollListDraw(_drawAdvTypeList), false);
			_scrollList.SetScrollBar(true, KEY_DIR_20, 400, false, 0);
			_scrollList.SetInputArea(790, KEY_ALL_WORK_IDX);
		}

		public void Release()
		{
			if (_scrollList != null)
			{
				_scrollList.Exit();
				_scrollList = null;
			}

			if (m_FaceImgList != null)
			{
				m_FaceImgList.Clear();
				m_FaceImgList = null;
			}

		}

		// -----

		public bool Run()
		{
			// True when a valid row was chosen; the caller reads Result for its index. No script
			// is involved here.
			if (_scrollList.Run())
			{
				int	idx = _scrollList.Result;

				if (0 <= idx && idx < m_WorldList.Count)
				{
					return true;
				}
			}

			return false;
		}

		public void Draw(int aX, int aY)
		{
			_scrollList.Draw();
		}


		/// <summary>
		/// Finds the world by comparing each param.id, not by key lookup. If no world matches, the
		/// row is left entirely undrawn, background sprite included.
		/// </summary>
		private void _drawAdvTypeList(int aIdx, int aX, int aY, bool aIsSelect)
		{
			int	id	= m_WorldList[aIdx];

			ParamWorld data = null;

			string	worldName = "ワールド名";

			foreach ( ParamWorld param in PARAM_WORLD.Values )
			{
				if ( param.id == id )
				{
					worldName	= param.name;
					data		= param;
					break;
				}
			}

			// -----

			if (data == null)
			{
				return;
			}
			
			// -----
			
			g.mdSpriteDraw( 0x31F, aX, aY, 100, KEY_ALL_WORK_IDX, 0 );
			
			g.mdStringSize( KEY_DIR_13 );
			g.mdStringColor( -13172736 );
			
			g.mdStringDraw( worldName, aX + USER_KEY_BUTTON_MAX, aY + KEY_DIR_SHARP, 0 );

			// Only Main and EventOff worlds get a badge sprite; other types show none.
			switch (data.type)
			{
				case WorldType.Main:		g.mdSpriteDraw( 0x2B1, aX + 528 + KEY_DIR_6 + 8, aY + KEY_DIR_12, 100, 100, 0);	break;
				case WorldType.EventOff:	g.mdSpriteDraw( 0x2A2, aX + 528 + KEY_DIR_6 + 8, aY + KEY_DIR_12, 100, 100, 0);	break;
					
				default:
					break;
			}
		}

		public void DrawFrame (int aX, int aY, int aW, int aH)
		{
			MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ3, EWinWall.Dark);
			g.mdWindowDraw(aX, aY, aW, aH, ref parts);
		}
		// -----
	}
	// =============================================================================
	// 掲示板
	// =============================================================================
	private class CAdvPlay
	{
		private static gameSystem	g => Renvitor.Wk.game_system;
		/// <summary>
		/// Static initializer: app is taken from g once, when CAdvPlay is first used, whereas g
		/// itself is re-read on each access.
		/// </summary>
		private static GameLib		app = g.gameLibWork;
		
		/// <summary>
		/// 0 while the script is running, 1 while the fade that follows it runs.
		/// </summary>
		private static int			_step;
		private static string		_eventName;

		
		
		public static bool IsRun { get; private set; }
		
		public static bool IsDraw { get { return IsRun && _step == 0; } }

		/// <summary>
		/// Resets the state exactly as Exit does, including SilentGirl.
		/// </summary>
		public static void Init()
		{
			IsRun = false;
			_step = 0;
			
			_eventName = string.Empty;

			g.SilentGirl = false;
		}

		public static void Exit()
		{
			IsRun = false;
			_step = 0;

			_eventName = string.Empty;

			g.SilentGirl = false;
		}

		/// <summary>
		/// Hides the bottom text, suspends background effects and sets SilentGirl before the script
		/// is initialised; Run then drives it from step 0.
		/// </summary>
		public static void Start(string aEventName)
		{
			g.mdHideBtmText(true);
			g._backGround.EffectSuspend();

			g.SilentGirl = true;

			g.md_script_init(app, aEventName);

			IsRun = true;
			
			_step = 0;
			
			_eventName = aEventName;
		}

		/// <summary>
		/// Step 0 polls md_script_ctrl each frame until it reports completion, then exits the
		/// script and starts a fade of Renvitor.Def.FPS / 2 frames (30 when that constant is 60).
		/// Step 1 waits for the fade.
		/// </summary>
		public static bool Run()
		{
			if (IsRun)
			{
				switch (_step)
				{
					case 0:
						if (g.md_script_ctrl(app))
						{
							g.md_script_exit(app);
							g.mFadeCtrl.Init( Renvitor.Def.FPS / 2, 0);
							_step = 1;
						}
						break;
					
					
					case 1:
						if (g.mFadeCtrl.Run(false))
						{
							// True is returned only on the frame the fade ends; IsRun and
							// SilentGirl are cleared then.
							IsRun = false;
							_step = 0;

							g.SilentGirl = false;
							return true;
						}
						break;
				}

			}
			
			
			return false;
		}
	}

	public class RewardUnit
	{
		public int		id;
		public gameSystem.RareType	rare;
		public int		num;
		
		/// <summary>
		/// rare values 1 to 5 map to NN, R, SR, SSR and UR; any other value, 0 included, leaves N.
		/// num defaults to 0.
		/// </summary>
		public RewardUnit( int id, int rare, int num = 0 )
		{
			this.id		= id;
			this.rare	= gameSystem.RareType.N;
			this.num	= num;
			switch ( rare )
			{
				case 1:	this.rare = RareType.NN; break;
				case 2:	this.rare = RareType.R;  break;
				case 3:	this.rare = RareType.SR; break;
				case 4:	this.rare = RareType.SSR;break;
				case 5:	this.rare = RareType.UR; break;
			}
		}
	}

	public class RewardDisp
	{
		/// <summary>
		/// Recomputed by CRewardList.Make for MemorysRecord lists.
		/// </summary>
		public bool		isCanGet;
		public bool		isAcquired;

		/// <summary>
		/// Threshold compared with the user's memory book total in CRewardList.Make.
		/// </summary>
		public int		point;
				
		public int		coin;
		public int		exp;
		public int		eventPoint;
		public int		freeGachaPoint;
		public int		magickStone;
		public int		ether;
		public int		girlGachaTicket;
		public int		magickGachaTicket;
		public int		dreamBook;
		public int		evGPoint;
		/// <summary>
		/// Index into CGameSetting.EvGachaPointName, used by GetDesc for the evGPoint text.
		/// </summary>
		public int		evGType;
		/// <summary>
		/// A Live2D id looked up in PARAM_L2D; any positive value counts as one reward.
		/// </summary>
		public int		live2d;
		
		public RewardUnit[]	girlArray;
		public RewardUnit[]	magicArray;
		public RewardUnit[]	itemArray;
		
		public CWebImage	evGIcon;
		
		/// <summary>
		/// A null array counts as 0, so callers need not test for null.
		/// </summary>
		public int GirlCnt { get { return girlArray  != null ? girlArray.Length : 0; } }
		public int MagickCnt { get { return magicArray != null ? magicArray.Length : 0; } }
		public int ItemCnt { get { return itemArray  != null ? itemArray.Length : 0; } }

		/// <summary>
		/// Counts every positive scalar as one and each array by its length. The type is set only
		/// when the count reaches exactly 1, so it names the first single reward. A total of 2
		/// gives BronzeBox, 3 SliverBox, 4 or more GoldBox, and 0 gives Nil. Example: coin 100 plus
		/// two girls goes 1 (Coin) then 3, giving SliverBox. A lone two-girl array jumps from 0 to
		/// 2, giving BronzeBox.
		/// </summary>
		public RewardType IconType
		{
			get
			{
				RewardType	type = RewardType.Nil;
				
				int			cnt  = 0;
				
				if ( 0 < coin )				{ cnt ++; if ( cnt == 1 ) { type = RewardType.Coin; } }
				if ( 0 < exp )				{ cnt ++; if ( cnt == 1 ) { type = RewardType.Exp; } }
				if ( 0 < eventPoint )		{ cnt ++; if ( cnt == 1 ) { type = RewardType.EventPoint; } }
				if ( 0 < magickStone )		{ cnt ++; if ( cnt == 1 ) { type = RewardType.MagicStone; } }
				if ( 0 < ether )			{ cnt ++; if ( cnt == 1 ) { type = RewardType.Ether; } }
				if ( 0 < girlGachaTicket )	{ cnt ++; if ( cnt == 1 ) { type = RewardType.GirlGacyaTicket; } }
				if ( 0 < magickGachaTicket ){ cnt ++; if ( cnt == 1 ) { type = RewardType.MagicGacyaTicket; } }
				if ( 0 < freeGachaPoint )	{ cnt ++; if ( cnt == 1 ) { type = RewardType.FreeGacyaPoint; } }
				if ( 0 < dreamBook )		{ cnt ++; if ( cnt == 1 ) { type = RewardType.DreamBook; } }
				if ( 0 < evGPoint )			{ cnt ++; if ( cnt == 1 ) { type = RewardType.EvGacyaPt; } }
				if ( 0 < live2d )			{ cnt ++; if ( cnt == 1 ) { type = RewardType.Live2D; } }

				if ( 0 < GirlCnt )			{ cnt += GirlCnt; if ( cnt == 1  ) { type = RewardType.MagicGirl; } }
				if ( 0 < MagickCnt )		{ cnt += MagickCnt; if ( cnt == 1 ) { type = RewardType.Magic; } }
				if ( 0 < ItemCnt )			{ cnt += ItemCnt; if ( cnt == 1   ) { type = RewardType.Item; } }
				
				if ( cnt == 2 )	{ type = RewardType.BronzeBox; }
				if ( cnt == 3 )	{ type = RewardType.SliverBox; }
				if ( cnt >= 4 )	{ type = RewardType.GoldBox; }

				return type;
			}
		}
		
		/// <summary>
		/// Uses the first element of the first non-empty array (girls, then magic, then items);
		/// scalar rewards give 0.
		/// </summary>
		public int IconId
		{
			get
			{
				if ( 0 < GirlCnt ) return girlArray[0].id;
				if ( 0 < MagickCnt ) return magicArray[0].id;
				if ( 0 < ItemCnt ) return itemArray[0].id;
				return 0;
			}
		}
		
		public RareType IconRare
		{
			get
			{
				if ( 0 < GirlCnt ) return girlArray[0].rare;
				if ( 0 < MagickCnt ) return magicArray[0].rare;
				if ( 0 < ItemCnt ) return itemArray[0].rare;
				return RareType.N;
			}
		}

		/// <summary>
		/// The same tally as IconType, before it is mapped to a box type.
		/// </summary>
		public int Count
		{
			get
			{
				int		cnt  = 0;
				
				if ( 0 < coin )				{ cnt ++; }
				if ( 0 < exp )				{ cnt ++;}
				if ( 0 < eventPoint )		{ cnt ++;}
				if ( 0 < magickStone )		{ cnt ++;}
				if ( 0 < ether )			{ cnt ++;}
				if ( 0 < girlGachaTicket )	{ cnt ++;}
				if ( 0 < magickGachaTicket ){ cnt ++;}
				if ( 0 < freeGachaPoint )	{ cnt ++;}
				if ( 0 < dreamBook )		{ cnt ++;}
				if ( 0 < evGPoint )			{ cnt ++;}
				if ( 0 < live2d )			{ cnt ++;}

				if ( 0 < GirlCnt )			{ cnt += GirlCnt;}
				if ( 0 < MagickCnt )		{ cnt += MagickCnt;}
				if ( 0 < ItemCnt )			{ cnt += ItemCnt;}

				return cnt;
			}
		}
		
		/// <summary>
		/// If no entry is set, the result is null with aNumber 0. If aPrioNo is past the last
		/// entry, the scan runs out and the last matching entry's text and number remain. aNumber
		/// is 0 for girls and magic, the item's num for items, and 1 for Live2D.
		/// </summary>
		public string GetDesc(int aPrioNo, out int aNumber)
		{
			string	descr  = null;
			aNumber = 0;

			// aPrioNo is a zero-based entry index. After the increment, each matching entry takes
			// one away, and the scan stops once it reaches 0, within a group too. Example:
			// coin and exp both set, index 1 goes 2, 1, 0 and returns the exp text and amount.
			aPrioNo ++;

			// Types are visited in RewardType's numeric order up to Item (the boxes below are no kind of their own).
			for ( int i = 0; i < (int)RewardType.BronzeBox; i ++ )
			{
				switch ( (RewardType)i )
				{
					case RewardType.Coin:
						if ( 0 < coin )
						{
							aPrioNo --;
							aNumber = coin;
							descr = "金貨";
						}
						break;

					case RewardType.Exp:
						if ( 0 < exp )
						{
							aPrioNo --;

							aNumber = exp;

							descr = "グロウスポイント";
						}
						break;

					case RewardType.EventPoint:
						if ( 0 < eventPoint )
						{
							aPrioNo --;

							aNumber = eventPoint;

							descr = "コレクトクエストのポイント";
						}
						break;

					case RewardType.MagicStone:
						if ( 0 < magickStone )
						{
							aPrioNo --;

							aNumber = magickStone;

							descr = "魔石";
						}
						break;

					case RewardType.Ether:
						if ( 0 < ether )
						{
							aPrioNo --;

							aNumber = ether;

							descr = "エーテル";
						}
						break;

					case RewardType.GirlGacyaTicket:
						if ( 0 < girlGachaTicket )
						{
							aPrioNo --;

							aNumber = girlGachaTicket;

							descr = "召喚チケット";
						}
						break;
					case RewardType.MagicGacyaTicket:
						if ( 0 < magickGachaTicket )
						{
							aPrioNo --;

							aNumber = magickGachaTicket;

							descr = "魔法チケット";
						}
						break;
					case RewardType.FreeGacyaPoint:
						if ( 0 < freeGachaPoint )
						{
							aPrioNo --;
							aNumber = freeGachaPoint;
							descr = "無料ガチャポイント";
						}
						break;
					case RewardType.DreamBook:
						if ( 0 < dreamBook )
						{
							aPrioNo --;

							aNumber = dreamBook;

							descr = Msg.MSG.NAME_AWAKE_FIRE;
						}
						break;

					case RewardType.EvGacyaPt:
						if ( 0 < evGPoint )
						{
							aPrioNo --;

							aNumber = evGPoint;

							// evGType must be a valid index into EvGachaPointName.
							descr = CGameSetting.EvGachaPointName[ evGType ];
						}
						break;

					case RewardType.MagicGirl:
						if ( 0 < GirlCnt )
						{
							// Ids not found by IsAccess are skipped and do not use up an index, so
							// indices can differ from Count.
							for (int j = 0; j < GirlCnt; j ++)
							{
								int	id = girlArray[j].id;

								if ( PARAM_MAGICGIRL.IsAccess( id ) )
								{
									aPrioNo --;
									aNumber = 0;
									descr = "魔法少女「" + PARAM_MAGICGIRL[ id ].name + "」";
									// Stops inside the group; the check after the switch then ends
									// the outer scan.
									if ( 0 >= aPrioNo ) break;
								}
							}
						}
						break;

					case RewardType.Magic:
						if ( 0 < MagickCnt )
						{
							for (int j = 0; j < MagickCnt; j ++)
							{
								int	id = magicArray[j].id;
								
								if ( PARAM_ACTION.IsAccess( id ) )
								{
									aPrioNo --;
									aNumber = 0;
									descr = "魔法「" + PARAM_ACTION[ id ].name + "」";
									if ( 0 >= aPrioNo ) break;
								}
							}
						}
						break;

					case RewardType.Item:
						if ( 0 < ItemCnt )
						{
							for (int j = 0; j < ItemCnt; j ++)
							{
								int	id = itemArray[j].id;
								int num = itemArray[j].num;
								
								if ( PARAM_ITEM.IsAccess( id ) )
								{
									aPrioNo --;
									aNumber = num;
									descr = PARAM_ITEM[ id ].name;
									if ( 0 >= aPrioNo ) break;
								}
							}
						}
						break;

					case RewardType.Live2D:
						if ( 0 < live2d )
						{
							// A live2d id missing from PARAM_L2D is skipped here, although Count
							// still tallies it.
							if ( PARAM_L2D.IsAccess( live2d ) )
							{
								aPrioNo --;
								aNumber = 1;
								descr = Msg.MSG.NAME_LIVE2D + "「" + PARAM_L2D[ live2d ].name + "」";
							}
						}
						break;
				}

				if ( 0 >= aPrioNo ) break;
			}
			
			return descr;
		}
	}

	// ---------------------------------------------------------------------------------------
	// 報酬リスト
	// ---------------------------------------------------------------------------------------
	private partial class CRewardList
	{
		public enum EType
		{
			EventPoint,
			EventRaid,
			MemorysRecord
		}

		private enum EStep
		{
			List,
			CommonWait,
			AnimWait,
			Res2Wait,
			Res3Wait,
		}


		private EType					_type;

		private int						_x;
		private int						_y;
		private int						_trgKey;

		/// <summary>
		/// Optional value from Make, 0 when omitted.
		/// </summary>
		private int						_pointNo;
		
		private EStep					_step;
		private int						_index;
		/// <summary>
		/// Cleared by Make and handed back by Release.
		/// </summary>
		private bool					_isUpdate;

		private int m_iWinCount;

		private CScrollList				_scrollList;

		/// <summary>
		/// A single close button; Make sets its trigger to aTrgKey + 1, next to the list's own key.
		/// </summary>
		private MdTapTbl[]				_detail_tap =
		{
			new MdTapTbl( 468, 480, 33, 99,
					ETapNew.Square, ETapNewState.Positive,
					"とじる", null, 22, 0, -1
			),
		};
		// -----------------------------------------------------------------------------
		// public
		// -----------------------------------------------------------------------------
		public CRewardList()
		{
			_scrollList		= null;
			
			RewardList		= null;
		}
		
		protected static gameSystem		g => Renvitor.Wk.game_system;

		public int		Result { get { return ( _scrollList != null ) ? _scrollList.Result : -1; } }

		public int		LongResult { get { return ( _scrollList != null ) ? _scrollList.LongResult : -1; } }
		
		public List<RewardDisp> RewardList { get; private set; }

		public void Make( EType aType, int aX, int aY, int aTrgKey, List<RewardDisp> aRewardList, int aPointNo = 0 )
		{
			if ( _scrollList == null )
			{
				_scrollList = new CScrollList();
			}

			_type		= aType;
			_x			= aX;
			_y			= aY;
			_trgKey		= aTrgKey;
			
			_pointNo	= aPointNo;
			
			_step		= EStep.List;
			_isUpdate	= false;

			_detail_tap[0].trg_idx	= aTrgKey + 1;

			RewardList	= aRewardList;
			
			ScrollListDraw	pDrw = null;
			
			switch ( _type )
			{
				case EType.EventPoint: pDrw = _drawEventList; break;
				case EType.EventRaid: pDrw = _drawEventList; break;
				// Each entry is set claimable when it is not yet acquired and its point is at most
				// the memory total. Example: point 50, total 60, not acquired gives true. Because
				// RewardDisp is a class, this also changes the caller's objects.
				case EType.MemorysRecord:
				{
					int	memory = g._workUser.MemoryBookTotal();
					
					foreach ( RewardDisp disp in RewardList )
					{
						disp.isCanGet = false;
						if ( disp.isAcquired != true && disp.point <= memory )	// まだ取っていない && 思い出が足りている
						{
							disp.isCanGet = true;
						}
					}
					
					pDrw = _drawMemorysRecordList;
				}
				break;
				default: pDrw = _drawEventList; break;
			}

			// This Init overload takes only the row count, key and drawer.
			_scrollList.Init( RewardList.Count, _trgKey, pDrw );

			_scrollList.SetScrollBar(true, CLayoutSetting.FriendListScrX, CLayoutSetting.FriendListScrY, false, 0);
			_scrollList.SetInputArea(CLayoutSetting.FriendListItemX, CLayoutSetting.FriendListItemY);

			// Sound is turned off for all three types; only MemorysRecord gets the "受け取る" button,
			// at index 0.
			switch ( _type )
			{
				case EType.EventPoint:
				case EType.EventRaid:
					_scrollList.SeActive = false;
					break;

				case EType.MemorysRecord:
					_scrollList.AddButton(new SButton(CLayoutSetting.RewardList.BtnX, CLayoutSetting.RewardList.BtnY, 134, 70, 751, "受け取る", KEY_DIR_8, 100, 100, -13172736));
					_scrollList.SeActive = false;
					break;
			}
		}

		/// <summary>
		/// Returns whether anything was updated since Make.
		/// </summary>
		public bool Release()
		{
			if (_scrollList != null)
			{
				_scrollList.Exit();
				_scrollList = null;
			}

			return _isUpdate;
		}

	}
}
