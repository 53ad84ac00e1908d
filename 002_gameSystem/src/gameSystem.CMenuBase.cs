public partial class gameSystem
{
	public partial class CBannerCtrl
	{
		public void Draw()
		{
			switch (this.m_eStep)
			{
			case gameSystem.CBannerCtrl.EZ_BANNER_SEQ.STEP_READY:
			case gameSystem.CBannerCtrl.EZ_BANNER_SEQ.STEP_IDLE:
				if (this._slideList != null)
				{
					this._slideList.Draw();
				}
				break;
			case gameSystem.CBannerCtrl.EZ_BANNER_SEQ.STEP_WEBVIEW:
				this.BannerViewDraw();
				break;
			}
		}
		private void _drawEventBannerList(int aIdx, int aX, int aY)
		{
			int bx;
			int by;
			bool flag;
			// Item at or past the slide list's current index, at or right of the slide target:
			// drawn at its own slot position.
			if (this._slideList.ItemNo <= aIdx && (int)this.m_vDstPos.x <= aX)
			{
				this.m_aWebImg[aIdx].DrawWebImage(aX, aY, gameSystem.CBannerCtrl.mc_iPictSizeX, gameSystem.CBannerCtrl.mc_iPictSizeY);
				bx = aX;
				by = aY;
				flag = true;
			}
			else if (aIdx == this._slideList.ItemNo - 1 && UnityEngine.Mathf.Abs(this.m_aWebImg[this._slideList.ItemNo].X - this.m_vDstPos.x) < 1f)
			{
				bx = by = 0;
				flag = false;
			}
			else if (aIdx < this._slideList.ItemNo - 1)
			{
				bx = by = 0;
				flag = false;
			}
			else
			{
				this.m_aWebImg[aIdx].DrawWebImage((int)this.m_vDstPos.x, (int)this.m_vDstPos.y, gameSystem.CBannerCtrl.mc_iPictSizeX, gameSystem.CBannerCtrl.mc_iPictSizeY);
				bx = (int)this.m_vDstPos.x;
				by = (int)this.m_vDstPos.y;
				flag = true;
			}
			// The "new" mark follows whichever position the banner was actually drawn at; it is
			// skipped when the banner was not drawn.
			if (this.m_abNew[aIdx] && flag)
			{
				// Offset 8 px left and 8 px down from the banner origin.
				this._drawNew(bx - 8, by + 8);
			}
		}
		private void _drawNew(int aX, int aY)
		{
			// Blinks on a 60-frame cycle: visible for frames 0..17, hidden for 18..59.
			if (this.m_iDrawCount % 60 < 18)
			{
				gameSystem.CBannerCtrl.g.mdSpriteDraw(146, aX, aY, 60, 60, 0);
			}
		}
		private void BannerViewDraw()
		{
			gameSystem.CBannerCtrl.g.mdFadeDraw(127);
			gameSystem.CWebView.Draw();
			gameSystem.CBannerCtrl.g.webViewBarDraw();
			gameSystem.CBannerCtrl.g.mdTapDraw(ref this.m_aWebBackTap, true, -1, -1, 100, 100);
		}
		/// <summary>
		/// A missing stage or quest entry counts as open, so a banner pointing only at a world
		/// passes once the world checks pass. The world and stage entries must exist, since they
		/// are indexed without a presence check.
		/// </summary>
		private bool IsOpen(int aWorldId, int aStageId, int aQuestId)
		{
			System.DateTime now = System.DateTime.Now;
			if (!gameSystem.CBannerCtrl.g.mdWorkIsOpenWorld(aWorldId))
			{
				return false;
			}
			if (!gameSystem.PARAM_WORLD[aWorldId].IsStartEndTime(now))
			{
				return false;
			}
			// An unknown stage id stops the checks here and leaves the world result standing.
			if (!gameSystem.PARAM_STAGE.IsAccess(aStageId))
			{
				return true;
			}
			if (!gameSystem.CBannerCtrl.g.mdWorkIsOpenStage(aStageId))
			{
				return false;
			}
			if (!gameSystem.PARAM_STAGE[aStageId].IsStartEndTime(now))
			{
				return false;
			}
			// Likewise an unknown quest id stops the checks with the stage result.
			if (!gameSystem.PARAM_QUEST.IsAccess(aQuestId))
			{
				return true;
			}
			if (!gameSystem.CBannerCtrl.g.mdWorkIsOpenQuest(aQuestId))
			{
				return false;
			}
			if (!gameSystem.PARAM_QUEST[aQuestId].IsActive())
			{
				return false;
			}
			return true;
		}
#if false // copy of CBannerCtrl.EZ_BANNER_SEQ in gameSystem.CBannerCtrl.cs
		public enum EZ_BANNER_SEQ
		{
			STEP_INIT,
			STEP_READY,
			STEP_IDLE,
			STEP_TERM,
			STEP_WEBVIEW,
			STEP_ERROR
		}
#endif
	}
	[System.Serializable]
	public class CKeyValue<T, U>
	{
		public T Key
		{
			get;
			set;
		}
		public U Value
		{
			get;
			set;
		}
		public CKeyValue()
		{
		}
		public CKeyValue(T key, U value)
		{
			this.Key = key;
			this.Value = value;
		}
	}
	[System.Serializable]
	public class CKeyValueList<T, U> : System.Collections.Generic.List<gameSystem.CKeyValue<T, U>>
	{
		/// <summary>
		/// Linear lookup by Key.Equals: a missing key reads as default(U). Writing updates the
		/// first match or appends a new pair, so the setter never adds a duplicate, though Add can.
		/// A null key throws on Equals only if a stored key is null.
		/// </summary>
		public U this[T aKey]
		{
			get
			{
				gameSystem.CKeyValue<T, U> cKeyValue = base.Find((gameSystem.CKeyValue<T, U> p) => p.Key.Equals(aKey));
				if (cKeyValue != null)
				{
					return cKeyValue.Value;
				}
				return default(U);
			}
			set
			{
				gameSystem.CKeyValue<T, U> cKeyValue = base.Find((gameSystem.CKeyValue<T, U> p) => p.Key.Equals(aKey));
				if (cKeyValue != null)
				{
					cKeyValue.Value = value;
				}
				else
				{
					this.Add(new gameSystem.CKeyValue<T, U>(aKey, value));
				}
			}
		}
		/// <summary>
		/// Removes only the first matching pair; false when the key is absent.
		/// </summary>
		public bool Remove(T aKey)
		{
			gameSystem.CKeyValue<T, U> cKeyValue = base.Find((gameSystem.CKeyValue<T, U> p) => p.Key.Equals(aKey));
			return cKeyValue != null && base.Remove(cKeyValue);
		}
		public bool IsAccess(T aKey)
		{
			gameSystem.CKeyValue<T, U> cKeyValue = base.Find((gameSystem.CKeyValue<T, U> p) => p.Key.Equals(aKey));
			return cKeyValue != null;
		}
		/// <summary>
		/// Lazy projections: they reflect the list as it is when enumerated, not when the property
		/// is read.
		/// </summary>
		public System.Collections.Generic.IEnumerable<T> Keys
		{
			get
			{
				return System.Linq.Enumerable.Select<gameSystem.CKeyValue<T, U>, T>(this, (gameSystem.CKeyValue<T, U> p) => p.Key);
			}
		}
		public System.Collections.Generic.IEnumerable<U> Values
		{
			get
			{
				return System.Linq.Enumerable.Select<gameSystem.CKeyValue<T, U>, U>(this, (gameSystem.CKeyValue<T, U> p) => p.Value);
			}
		}
		public CKeyValueList()
		{
		}
		public CKeyValueList(gameSystem.CKeyValueList<T, U> aList) : base(aList)
		{
		}
		/// <summary>
		/// Only the upper bound is checked; a negative index still throws from the base indexer.
		/// </summary>
		public gameSystem.CKeyValue<T, U> At(int aIdx)
		{
			if (aIdx < base.Count)
			{
				return base[aIdx];
			}
			return null;
		}
		public T AtKey(int aIdx)
		{
			if (aIdx < base.Count)
			{
				return base[aIdx].Key;
			}
			return default(T);
		}
		public U AtValue(int aIdx)
		{
			if (aIdx < base.Count)
			{
				return base[aIdx].Value;
			}
			return default(U);
		}
	}
	private struct MdDebugMenu
	{
		public string name;
		public gameSystem._MdDebugMenuCallBack callback;
		public MdDebugMenu(string aName, gameSystem._MdDebugMenuCallBack aCallBack)
		{
			this.name = aName;
			this.callback = aCallBack;
		}
	}
	private struct MdBtlRet
	{
		public bool isRet;
		public int worldId;
		public int stageId;
		public int questId;
		public int girlId;
		public bool isOnline;
		public int myNo;
		public gameSystem.WorkFriend[] friend;
		/// <summary>
		/// Array length sets the friend slot count. Init() resets slots in place and never resizes.
		/// </summary>
		public MdBtlRet(int aMember)
		{
			this.isRet = false;
			this.worldId = 0;
			this.stageId = 0;
			this.questId = 0;
			this.girlId = 0;
			this.isOnline = false;
			this.myNo = 0;
			this.friend = new gameSystem.WorkFriend[aMember];
		}
		public void Init()
		{
			this.isRet = false;
			this.worldId = 0;
			this.stageId = 0;
			this.questId = 0;
			this.girlId = 0;
			this.isOnline = false;
			this.myNo = 0;
			// friend must have been allocated by the sized constructor; a default struct has a
			// null array here.
			for (int i = 0; i < this.friend.Length; i++)
			{
				this.friend[i].Init();
			}
		}
	}
	private class CMenuBase
	{
		public enum EWaitType
		{
			Nil,
			Loading,
			Response,
			Max
		}
		protected static gameSystem g => Renvitor.Wk.game_system;
		public static readonly int DZ_WIN_ANIM_TIME = 5;
		public static int FriendApproval = 0;
		protected gameSystem.GameClearFlg m_CurTutorial;
		protected int m_iWinCount;
		private gameSystem.CMenuBase.EWaitType _waitType;
		private System.Func<bool> _waitCheckCallBack;
		private System.Action _waitEndCallBack;
		private string _waitMsg;
		private int _waitCnt;
		public bool IsDrawBaseTips;
		private bool _waitFade = true;
		private int _errorWait;
		private string _errorMsg;
		private System.Action _errorEndCallBack;
		private int _noticeWait;
		private int _noticeTrg;
		private System.Action _noticeCallBack;
		public int Phase
		{
			get;
			protected set;
		}
		public int Result
		{
			get;
			protected set;
		}
		public int DrawCnt
		{
			get;
			protected set;
		}
		public virtual void Init()
		{
			gameSystem.CMenuBase.g.mdStringSize(22f);
			this.Phase = 0;
			this.Result = -1;
			this.DrawCnt = 0;
			this.WaitInit();
			this.ErrorInit();
			gameSystem.CAdvPlay.Init();
			if (!gameSystem.CMenuTutorial.IsRun)
			{
				gameSystem.CMenuTutorial.Clear();
			}
			gameSystem.CMenuBase.g.mdSoundBgmReq(1);
		}
		/// <summary>
		/// Staggers each tap's start offset by column and row, 4 frames per step. With 3 per line,
		/// item 4 (col 1, row 1) gets 4+4=8.
		/// </summary>
		protected void InitTopTap(gameSystem.MdTapTbl[] aTopTap, int iLine = 3)
		{
			if (aTopTap != null)
			{
				for (int i = 0; i < aTopTap.Length; i++)
				{
					int iFrame = i % iLine * 4;
					iFrame += i / iLine * 4;
					aTopTap[i].ResetTmpPos(null, iFrame);
				}
			}
			// Set, not added, unlike ErrorDisp.
			gameSystem.CMenuBase.g.gameLibWork.not_flip_cnt = 2;
		}
		public virtual void Exit()
		{
		}
		public virtual void Run()
		{
			if (gameSystem.CMenuTutorial.Run())
			{
				gameSystem.CMenuTutorial.ECmd eCmd;
				string[] array = gameSystem.CMenuTutorial.CmdGet(out eCmd);
			}
			if (gameSystem.CMenuBase.g.GoHomeWait && gameSystem.CMenuBase.g.GoHomeSub != null)
			{
				gameSystem.CMenuBase.g.GoHomeSub();
			}
		}
		public virtual void Draw()
		{
			gameSystem.CMenuTutorial.Draw();
			this.WaitDraw();
			this.ErrorDraw();
			this.DrawCnt++;
		}
		public virtual void ShortCut(int aPhase, int aRefCon)
		{
		}
		public virtual void JumpTop()
		{
		}
		public void CheckCurTutorial()
		{
			this.m_CurTutorial = gameSystem.GameClearFlg.Nil;
			for (int i = 0; i < gameSystem.CMenuTutorial.DZ_TUTORIAL_ORDER.Length; i++)
			{
				if (gameSystem.CMenuTutorial.Init(gameSystem.CMenuTutorial.DZ_TUTORIAL_ORDER[i]))
				{
					this.m_CurTutorial = gameSystem.CMenuTutorial.DZ_TUTORIAL_ORDER[i];
					break;
				}
			}
		}
		public bool IsWait
		{
			get
			{
				return this._waitType != gameSystem.CMenuBase.EWaitType.Nil;
			}
		}
		public void WaitInit()
		{
			this._waitType = gameSystem.CMenuBase.EWaitType.Nil;
			this._waitCheckCallBack = null;
			this._waitEndCallBack = null;
			this._waitMsg = null;
			this._waitCnt = 0;
			this.IsDrawBaseTips = false;
		}
		/// <summary>
		/// Only Loading or Response start a wait; Nil or Max leave the current state unchanged. The
		/// time is in ms, turned into frames: 1000 ms at 30 FPS gives 30 frames.
		/// </summary>
		public void WaitDisp(gameSystem.CMenuBase.EWaitType aType, string aMsg, System.Func<bool> aCheckCallBack, System.Action aEndCallBack, float aWaitTime = 1000f, bool bFade = true)
		{
			if (0 < aType && aType < gameSystem.CMenuBase.EWaitType.Max)
			{
				// Cleared so the check callback sees only the result of the request about to be
				// made.
				gameSystem.CServerBridge.s_iServRet = 0;
				this._waitType = aType;
				this._waitCheckCallBack = aCheckCallBack;
				this._waitEndCallBack = aEndCallBack;
				this._waitMsg = aMsg;
				this._waitCnt = (int)(aWaitTime / (1000f / Renvitor.Def.FPS));
				this._waitFade = bFade;
			}
		}
		/// <summary>
		/// Returns true every frame a wait is active, including the frame it ends, so callers skip
		/// their own input for that frame. A check callback replaces the timer entirely.
		/// </summary>
		public bool WaitRun()
		{
			if (this.IsWait)
			{
				bool flag = false;
				if (this._waitCheckCallBack != null)
				{
					flag = this._waitCheckCallBack();
				}
				else
				{
					this._waitCnt--;
					if (this._waitCnt <= 0)
					{
						flag = true;
					}
				}
				if (flag)
				{
					if (this._waitEndCallBack != null)
					{
						this._waitEndCallBack();
					}
					// Reset after the end callback, so a WaitDisp called from inside the callback
					// is wiped out.
					this.WaitInit();
				}
				return true;
			}
			return false;
		}
		public void WaitDraw()
		{
			if (this.IsWait)
			{
				switch (this._waitType)
				{
				case gameSystem.CMenuBase.EWaitType.Loading:
					if (this.IsDrawBaseTips)
					{
						gameSystem.CMenuBase.g.draw_download(1, false, false);
					}
					else
					{
						gameSystem.CMenuBase.g.draw_download(2, false, false);
					}
					break;
				case gameSystem.CMenuBase.EWaitType.Response:
					break;
				default:
					break;
				}
			}
		}
		public bool IsError
		{
			get
			{
				return this._errorMsg != null;
			}
		}
		public void ErrorInit()
		{
			this._errorMsg = null;
			this._errorWait = 0;
			this._errorEndCallBack = null;
		}
		/// <summary>
		/// A null message is the same as no error, since IsError keys off the message.
		/// </summary>
		public void ErrorDisp(string aMsg, System.Action aEndCallBack = null, float aWaitTime = 3000f)
		{
			this._errorMsg = aMsg;
			this._errorWait = (int)(aWaitTime / (1000f / Renvitor.Def.FPS));
			this._errorEndCallBack = aEndCallBack;
			// Added rather than set, so stacked overlays keep the longer count.
			gameSystem.CMenuBase.g.gameLibWork.not_flip_cnt += 2;
		}
		public bool ErrorRun()
		{
			if (this.IsError)
			{
				// The countdown and dismissal only run while the Photon error state returns 3;
				// otherwise the error stays up but frozen.
				if (GSYS.photon_err_msg_wait(99) == 3)
				{
					this._errorWait--;
					gameSystem.CMenuBase.g.mdInputAreaReq(29, 0, 0, 1136, 640);
					// Any tap, or the timeout, dismisses. The end callback runs before the reset,
					// so it cannot re-raise an error that survives.
					if (gameSystem.CMenuBase.g.gameLibWork.joyTrg != 0L || this._errorWait <= 0)
					{
						if (this._errorEndCallBack != null)
						{
							this._errorEndCallBack();
						}
						this.ErrorInit();
					}
				}
				return true;
			}
			return false;
		}
		public void ErrorDraw()
		{
			if (this.IsError)
			{
				gameSystem.CMenuBase.g.mdFadeDraw(127);
				if (GSYS.photon_err_msg_wait(99) == 3)
				{
					gameSystem.MdWinDrawParts mdWinDrawParts = new gameSystem.MdWinDrawParts(gameSystem.EWinType.WinD, 2139033359);
					gameSystem.CMenuBase.g.mdWindowDraw(0, 272, 1136, 96, ref mdWinDrawParts, -1, 100);
					gameSystem.CMenuBase.g.mdStringSize(28f);
					gameSystem.CMenuBase.g.mdStringColor(-1);
					gameSystem.CMenuBase.g.mdStringDraw(this._errorMsg, 568, 320, 1);
				}
			}
		}
		public bool IsNotice
		{
			get
			{
				return this._noticeCallBack != null;
			}
		}
		/// <summary>
		/// A null draw callback means no notice is shown.
		/// </summary>
		public void NoticeDisp(System.Action aDrawCallBack, int aTrg, float aWaitTime = 2000f)
		{
			this._noticeCallBack = aDrawCallBack;
			this._noticeTrg = aTrg;
			this._noticeWait = (int)(aWaitTime / (1000f / Renvitor.Def.FPS));
			gameSystem.CMenuBase.g.gameLibWork.not_flip_cnt = 2;
		}
		public bool NoticeRun()
		{
			if (this.IsNotice)
			{
				// The draw callback is dropped on dismissal; NoticeDraw relies on IsNotice to
				// avoid calling it when null.
				this._noticeWait--;
				gameSystem.CMenuBase.g.mdInputAreaReq(this._noticeTrg, 0, 0, 1136, 640);
				if (gameSystem.CMenuBase.g.gameLibWork.joyTrg != 0L || this._noticeWait <= 0)
				{
					this._noticeCallBack = null;
					gameSystem.CMenuBase.g.gameLibWork.not_flip_cnt = 2;
				}
				return true;
			}
			return false;
		}
		public void NoticeDraw()
		{
			if (this.IsNotice)
			{
				gameSystem.CMenuBase.g.mdFadeDraw(127);
				gameSystem.MdWinDrawParts mdWinDrawParts = new gameSystem.MdWinDrawParts(gameSystem.EWinType.WinD, 2131721999);
				gameSystem.CMenuBase.g.mdWindowDraw(0, 272, 1136, 96, ref mdWinDrawParts, -1, 100);
				this._noticeCallBack();
			}
		}
		public void ButtonOK()
		{
			this.ButtonSound(301);
		}
		public void ButtonCancel()
		{
			this.ButtonSound(302);
		}
		public void ButtonSound(int aSeNo)
		{
			this.SoundEffect(aSeNo);
		}
		public void SoundEffect(int aSeNo)
		{
			Velroren.SndDrv.se_req_num(aSeNo);
		}
		/// <summary>
		/// iCount is the grow-in frame: -1 draws at full size with no animation. Otherwise the size
		/// eases by sin(t·π/2) with t = iCount/5. For example iCount 1 gives t=0.2 and a scale of
		/// about 0.31, so the window grows from its centre. iCount then clamps at 5.
		/// </summary>
		public static void DialogDraw(ref gameSystem.MdTapTbl[] aTapTblArray, bool aIsTapTrg, ref int iCount)
		{
			gameSystem.MdWinDrawParts mdWinDrawParts = new gameSystem.MdWinDrawParts(gameSystem.EWinType.WinZ1, gameSystem.EWinWall.Light);
			if (iCount != -1)
			{
				float fTime = (float)iCount / gameSystem.CMenuBase.DZ_WIN_ANIM_TIME;
				float fScale = UnityEngine.Mathf.Sin(fTime * UnityEngine.Mathf.PI * 0.5f);
				int w = UnityEngine.Mathf.RoundToInt(gameSystem.CLayoutSetting.DialogW * fScale);
				int h = UnityEngine.Mathf.RoundToInt(gameSystem.CLayoutSetting.DialogH * fScale);
				int x = gameSystem.CLayoutSetting.DialogX + (gameSystem.CLayoutSetting.DialogW - w) / 2;
				int y = gameSystem.CLayoutSetting.DialogY + (gameSystem.CLayoutSetting.DialogH - h) / 2;
				gameSystem.CMenuBase.g.mdWindowDraw(x, y, w, h, ref mdWinDrawParts, -1, 100);
				iCount++;
				if (iCount > gameSystem.CMenuBase.DZ_WIN_ANIM_TIME)
				{
					iCount = gameSystem.CMenuBase.DZ_WIN_ANIM_TIME;
				}
			}
			else
			{
				gameSystem.CMenuBase.g.mdWindowDraw(gameSystem.CLayoutSetting.DialogX, gameSystem.CLayoutSetting.DialogY, gameSystem.CLayoutSetting.DialogW, gameSystem.CLayoutSetting.DialogH, ref mdWinDrawParts, -1, 100);
			}
			// Button placement is forced by count: 1, 2 or 3 buttons are repositioned, and any
			// other count keeps the caller's positions.
			int iBtnNum = aTapTblArray.Length;
			if (iBtnNum != 1)
			{
				if (iBtnNum != 2)
				{
					if (iBtnNum == 3)
					{
						aTapTblArray[0].x = 268;
						aTapTblArray[1].x = 468;
						aTapTblArray[2].x = 668;
					}
				}
				else
				{
					aTapTblArray[0].x = gameSystem.CLayoutSetting.DialogYesX;
					aTapTblArray[0].y = gameSystem.CLayoutSetting.DialogBtnY;
					aTapTblArray[1].x = gameSystem.CLayoutSetting.DialogNoX;
					aTapTblArray[1].y = gameSystem.CLayoutSetting.DialogBtnY;
					aTapTblArray[0].SetSe(301);
					aTapTblArray[1].SetSe(302);
				}
			}
			else
			{
				aTapTblArray[0].x = gameSystem.CLayoutSetting.DialogBtnX;
				aTapTblArray[0].y = gameSystem.CLayoutSetting.DialogBtnY;
				aTapTblArray[0].SetSe(301);
			}
			// Buttons appear, and accept taps, only once the animation has finished or when it is
			// off.
			if (iCount == -1 || iCount == gameSystem.CMenuBase.DZ_WIN_ANIM_TIME)
			{
				gameSystem.CMenuBase.g.mdTapDraw(ref aTapTblArray, aIsTapTrg, -1, -1, 100, 100);
			}
		}
		public static void DialogDraw(ref int iCount)
		{
			gameSystem.MdWinDrawParts mdWinDrawParts = new gameSystem.MdWinDrawParts(gameSystem.EWinType.WinZ1, gameSystem.EWinWall.Light);
			if (iCount != -1)
			{
				float fTime = (float)iCount / gameSystem.CMenuBase.DZ_WIN_ANIM_TIME;
				float fScale = UnityEngine.Mathf.Sin(fTime * UnityEngine.Mathf.PI * 0.5f);
				int w = UnityEngine.Mathf.RoundToInt(gameSystem.CLayoutSetting.DialogW * fScale);
				int h = UnityEngine.Mathf.RoundToInt(gameSystem.CLayoutSetting.DialogH * fScale);
				int x = gameSystem.CLayoutSetting.DialogX + (gameSystem.CLayoutSetting.DialogW - w) / 2;
				int y = gameSystem.CLayoutSetting.DialogY + (gameSystem.CLayoutSetting.DialogH - h) / 2;
				gameSystem.CMenuBase.g.mdWindowDraw(x, y, w, h, ref mdWinDrawParts, -1, 100);
				iCount++;
				if (iCount > gameSystem.CMenuBase.DZ_WIN_ANIM_TIME)
				{
					iCount = gameSystem.CMenuBase.DZ_WIN_ANIM_TIME;
				}
			}
			else
			{
				gameSystem.CMenuBase.g.mdWindowDraw(gameSystem.CLayoutSetting.DialogX, gameSystem.CLayoutSetting.DialogY, gameSystem.CLayoutSetting.DialogW, gameSystem.CLayoutSetting.DialogH, ref mdWinDrawParts, -1, 100);
			}
		}
		public static void DialogDraw(int iX, int iY, int iW, int iH, ref gameSystem.MdTapTbl[] aTapTblArray, bool aIsTapTrg, ref int iCount)
		{
			gameSystem.MdWinDrawParts mdWinDrawParts = new gameSystem.MdWinDrawParts(gameSystem.EWinType.WinZ1, gameSystem.EWinWall.Light);
			if (iCount != -1)
			{
				float fTime = (float)iCount / gameSystem.CMenuBase.DZ_WIN_ANIM_TIME;
				float fScale = UnityEngine.Mathf.Sin(fTime * UnityEngine.Mathf.PI * 0.5f);
				int w = UnityEngine.Mathf.RoundToInt(iW * fScale);
				int h = UnityEngine.Mathf.RoundToInt(iH * fScale);
				int x = iX + (iW - w) / 2;
				int y = iY + (iH - h) / 2;
				gameSystem.CMenuBase.g.mdWindowDraw(x, y, w, h, ref mdWinDrawParts, -1, 100);
				iCount++;
				if (iCount > gameSystem.CMenuBase.DZ_WIN_ANIM_TIME)
				{
					iCount = gameSystem.CMenuBase.DZ_WIN_ANIM_TIME;
				}
			}
			else
			{
				gameSystem.CMenuBase.g.mdWindowDraw(iX, iY, iW, iH, ref mdWinDrawParts, -1, 100);
			}
			if (iCount == -1 || iCount == gameSystem.CMenuBase.DZ_WIN_ANIM_TIME)
			{
				gameSystem.CMenuBase.g.mdTapDraw(ref aTapTblArray, aIsTapTrg, -1, -1, 100, 100);
			}
		}
		public void DrawMarkClear(int aX, int aY, int aScale = 100)
		{
			// Alpha pulses 60±40 over a 2-second period, which is 60 frames at 30 FPS, driven by
			// DrawCnt.
			int iPeriod = (int)(2000f / (1000f / Renvitor.Def.FPS));
			float fPhase = (float)(this.DrawCnt % iPeriod) / iPeriod;
			int a = 60 + (int)(System.Math.Sin(fPhase * 360f * System.Math.PI / 180.0) * 40.0);
			gameSystem.CMenuBase.g.mdSpriteDrawColor(147, aX, aY, -1, a, aScale, aScale, false);
		}
		public void DrawMarkNew(int aX, int aY, int aScale = 100)
		{
			int iPeriod = (int)(2000f / (1000f / Renvitor.Def.FPS));
			float fPhase = (float)(this.DrawCnt % iPeriod) / iPeriod;
			int a = 60 + (int)(System.Math.Sin(fPhase * 360f * System.Math.PI / 180.0) * 40.0);
			gameSystem.CMenuBase.g.mdSpriteDrawColor(146, aX, aY, -1, a, aScale, aScale, false);
		}
		public void DrawMarkNewBig(int aX, int aY, int aScale = 100)
		{
			int iPeriod = (int)(2000f / (1000f / Renvitor.Def.FPS));
			float fPhase = (float)(this.DrawCnt % iPeriod) / iPeriod;
			int a = 60 + (int)(System.Math.Sin(fPhase * 360f * System.Math.PI / 180.0) * 40.0);
			gameSystem.CMenuBase.g.mdSpriteDrawColor(146, aX, aY, -1, a, aScale, aScale, false);
		}
		public static void SetSSCamDepth(float fDepth)
		{
			UnityEngine.GameObject gameObject = UnityEngine.GameObject.Find("CameraSS2D");
			if (gameObject != null)
			{
				UnityEngine.Camera component = gameObject.GetComponent<UnityEngine.Camera>();
				if (component != null)
				{
					component.depth = fDepth;
				}
			}
		}
		/// <summary>
		/// Only sphere and shop states load an extra scene additively; other states just set the
		/// menu state.
		/// </summary>
		public void SleepMainMenu(gameSystem.EZ_MENU_STATE eState)
		{
			gameSystem.SetMenuState(eState);
			string text = string.Empty;
			if (eState != gameSystem.EZ_MENU_STATE.MENU_GIRL_SPHERE)
			{
				if (eState == gameSystem.EZ_MENU_STATE.MENU_SHOP_TOP)
				{
					text = "SceneShop";
				}
			}
			else
			{
				text = "SceneSphere";
			}
			if (text != string.Empty)
			{
				UnityEngine.Application.LoadLevelAdditive(text);
			}
		}
		public void WakeMainMenu(gameSystem.EZ_MENU_STATE eState)
		{
			gameSystem.SetMenuState(eState);
		}
	}
	private partial class CMenuHome : gameSystem.CMenuBase
	{
		/// <summary>
		/// Shared tap tables are instance fields, since DialogDraw writes their positions each
		/// frame.
		/// </summary>
		private gameSystem.MdTapTbl[] _notice_tap = new gameSystem.MdTapTbl[]
		{
			new gameSystem.MdTapTbl(1002, 0, 12, 0, gameSystem.ETapNew.Diamond, gameSystem.ETapNewState.Negative, "閉じる", null, 18, 0, -1)
		};
		private gameSystem.MdTapTbl[] _login_bonus_tap = new gameSystem.MdTapTbl[]
		{
			new gameSystem.MdTapTbl(gameSystem.CLayoutSetting.DialogBtnX, gameSystem.CLayoutSetting.DialogBtnY, 12, 0, gameSystem.ETapNew.Square, gameSystem.ETapNewState.Positive, "確認", null, 22, 0, -1)
		};
		private gameSystem.MdTapTbl[] _battle_resume_tap = new gameSystem.MdTapTbl[]
		{
			new gameSystem.MdTapTbl(gameSystem.CLayoutSetting.DialogYesX, gameSystem.CLayoutSetting.DialogBtnY, 26, 14, gameSystem.ETapNew.Square, gameSystem.ETapNewState.Positive, Msg.MSG.dialog_ok, null, 22, 0, -1),
			new gameSystem.MdTapTbl(gameSystem.CLayoutSetting.DialogNoX, gameSystem.CLayoutSetting.DialogBtnY, 25, 13, gameSystem.ETapNew.Square, gameSystem.ETapNewState.Negative, Msg.MSG.dialog_cancel, null, 22, 0, -1)
		};
		private gameSystem.MdTapTbl[] _box_over_tap = new gameSystem.MdTapTbl[]
		{
			new gameSystem.MdTapTbl(348, 384, 22, 10, gameSystem.ETapNew.Square, gameSystem.ETapNewState.Negative, Msg.MSG.BOX_OVER_BTN_MAGIC_GIRL_00, null, 22, 0, -1),
			new gameSystem.MdTapTbl(588, 384, 23, 11, gameSystem.ETapNew.Square, gameSystem.ETapNewState.Positive, Msg.MSG.BOX_OVER_BTN_MAGIC_GIRL_01, null, 22, 0, -1)
		};
		private gameSystem.MdTapTbl[] _home_tap = new gameSystem.MdTapTbl[]
		{
			new gameSystem.MdTapTbl(gameSystem.EZ_MENU_TYPE.HOME, 999, 232, 22, 10, 851),
			new gameSystem.MdTapTbl(gameSystem.EZ_MENU_TYPE.HOME, 864, 290, 23, 11, 852),
			new gameSystem.MdTapTbl(gameSystem.EZ_MENU_TYPE.HOME, 972, 381, 24, 12, 853),
			new gameSystem.MdTapTbl(gameSystem.EZ_MENU_TYPE.WORLD, 521, 87, 29, 17, 849),
			new gameSystem.MdTapTbl(gameSystem.EZ_MENU_TYPE.WORLD, 577, 317, 30, 18, 850)
		};
		private gameSystem.MdTapTbl[] _back_tap = new gameSystem.MdTapTbl[]
		{
			new gameSystem.MdTapTbl(gameSystem.CLayoutSetting.BtnBackX, gameSystem.CLayoutSetting.BtnBackY_sub, 31, 19, string.Empty, 759, 32, -1)
		};
		private int _drawMode;
		private int _waitCnt;
		private int _presentCnt;
		private static int _memorysRecordCnt;
		private System.Collections.Generic.List<gameSystem.RewardDisp> rewardDisp;
		private int m_iFriendWaitStep;
		private gameSystem.CPresentBox _presentBox;
		private gameSystem.CBannerCtrl m_BannerCtrl;
		private gameSystem.CMagicGirlImage m_LoginHermes;
		private int m_iHermesCount;
		private int m_iWorldWaitStep;
		private gameSystem.WorkQuest _workQuest;
		private gameSystem.CMenuHome.ELoginBonus _loginBonusType;
		private int _loginBonusStep;
		private gameSystem.SMoveCtrl _loginBonusMove;
		private gameSystem.CMenuHome.LoginBonusDisp[] _loginMonthlyDisp;
		private gameSystem.CMenuHome.LoginBonusDisp[] _loginSpecialDisp;
		private int _loginBonusGetWait;
		private int _BattleResumeStep;
		private gameSystem.CRewardList _rewardList;
		private static int deb_old_Phase = -1;
		private static int menu_old_pha = -1;
		public static int PhaseHomeBase
		{
			get
			{
				return 6;
			}
		}
		public static int PhaseHomeBoxOver
		{
			get
			{
				return 9;
			}
		}
		public override void Init()
		{
			gameSystem.CMenuHome.g.StringFontInit(0);
			// Unloads and collects before base.Init so the previous menu's assets are freed before
			// the home widgets are shown.
			UnityEngine.Resources.UnloadUnusedAssets();
			System.GC.Collect();
			base.Init();
			gameSystem.CMenuHome.g.mdWidgetListGet(1).Show();
			gameSystem.CMenuHome.g.mdWidgetListGet(0).Show();
			gameSystem.CMenuHome.g.mdWidgetListGet(2).Show();
			gameSystem.CMenuHome.g.mdWidgetListGet(1).MoveY(0, gameSystem.SMoveTarget.EMove.Sub);
			gameSystem.CMenuHome.g.mdWidgetListGet(0).MoveAlpha(1f, gameSystem.SMoveTarget.EMove.Add);
			gameSystem.CMenuHome.g.mdWidgetListGet(2).MoveY(537, gameSystem.SMoveTarget.EMove.Sub);
			gameSystem.CMenuHome.g.mdWidgetListMoveStart(240f);
			this.m_BannerCtrl = new gameSystem.CBannerCtrl();
			this.m_CurTutorial = gameSystem.GameClearFlg.Nil;
			this._presentBox = new gameSystem.CPresentBox();
			this._drawMode = 0;
			// The draw mode starts at 2 only when the Live2D camera exists and this is not a first
			// entry.
			if (gameSystem.CMenuHome.g.L2DCam != null && !gameSystem.ms_bFirstIn)
			{
				this._drawMode = 2;
			}
			this._presentCnt = 0;
			gameSystem.CMenuHome._memorysRecordCnt = 0;
			this.m_LoginHermes = new gameSystem.CMagicGirlImage();
			this.m_iFriendWaitStep = 0;
			this.m_iWorldWaitStep = 0;
			this.rewardDisp = null;
			this.InitTopTap(this._home_tap, 3);
			gameSystem.CServerBridge.HomeStart();
			this._notice_tap[0].SetSe(302);
			if (!gameSystem.CMenuTutorial.IsFinishTutorial())
			{
				// Before the tutorial is finished, the last-login date is moved back a day, so the
				// next login check treats it as a new day.
				gameSystem.ms_LastLogInDate = gameSystem.ms_LastLogInDate.AddDays(-1.0);
			}
			else
			{
				gameSystem.ms_bFirstIn = true;
			}
			// Login bookkeeping runs only once per boot.
			if (!gameSystem.CMenuHome.g._MW.isBootDone)
			{
				if (GSYS.is_monthly_login())
				{
					gameSystem.CMenuHome.g._workUser.payingMonthly = 0;
				}
				GSYS.save_last_login();
			}
			GSYS.photon_wait_init();
		}
		public override void Exit()
		{
			// Exit assumes Init ran: the present box and banner are dereferenced without a null
			// check.
			this._presentBox.Release();
			this._presentBox = null;
			this.m_BannerCtrl.Exit();
			this.m_BannerCtrl = null;
			if (this.m_LoginHermes != null)
			{
				this.m_LoginHermes.Release();
				this.m_LoginHermes = null;
			}
		}
	}
}
