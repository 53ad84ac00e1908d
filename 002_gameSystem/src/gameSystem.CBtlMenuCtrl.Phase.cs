/*
 * Holds the battle menu's per-frame phases. Each has a Start that resets counters and sets _phase
 * or a step field, a Run that counts frames or reads a tap to move on, and a Draw. Durations are
 * in seconds, turned into frames by frames(). Element-spell cut-ins are queued and shown one at a
 * time. The solo pause menu pauses the battle, but the online leave menu does not. The continue
 * dialog either spends a magic stone or ends in the lose effect. Party chat is read from the
 * room's custom properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// バトルメニューの各段階: wave banner, element-spell cut-ins, the win banner, the pause menu
	/// (solo) and leave menu (online), the continue dialog, and the party chat.
	/// </summary>
	public partial class CBtlMenuCtrl : CBtlBase
	{
		private int _winDispCnt;
		private Dictionary<string, string> m_RecvChat = new Dictionary<string, string>();

		/// <summary>
		/// Truncates toward zero. For example, at 30 FPS, 1.5 s is 45 frames and 0.3 s is 9.
		/// </summary>
		private static int frames(float aSec) { return (int)(aSec * Renvitor.Def.FPS); }

		public void StartActionDisp(int aChNo, string aName)
		{
			StartActionDisp(aChNo, aName, false);
		}

		// 途中セーブ用にドロップ数を書き出す
		public void SaveDropCnt(IList<int> aDropCnt)
		{
			// A List is first passed to Resize with the drop count length. Any other IList, such
			// as an array, keeps its size, and the loop copies only the indices both have.
			var list = aDropCnt as List<int>;
			if (list != null)
			{
				list.Resize(_dropCnt.Length);
			}
			for (int i = 0; i < _dropCnt.Length && i < aDropCnt.Count; i++)
			{
				aDropCnt[i] = _dropCnt[i];
			}
		}

		// 倒した敵のドロップ（値は 1:銅 2:銀 3:金）
		public void EnemyDrop(int aChNo, int aWave, int aEnemyNo)
		{
			int[] drop = g.mdBattleEnemyDrop(aWave, aEnemyNo);
			// Nothing drops if the table gives null or if the enemy escaped.
			if (drop == null || g.mdBattleEnemyIsEscape(aWave, aEnemyNo))
			{
				return;
			}
			int wait = 0;
			foreach (int d in drop.Where(d => d > 0))
			{
				// Drop value d becomes type d − 1, capped at EDropType.Gold, so any value past
				// gold still shows as gold.
				entryDrop(aChNo, (EDropType)Math.Min(d - 1, (int)EDropType.Gold), wait);
				// Each further drop starts 0.2 s after the previous one.
				wait += frames(0.2f);
			}
		}

		// 表示HPが実HPへ向かって動いている間 true（aDeltaHp: 実HP − 表示HP）
		private bool isPlayerDamage(int aChNo, ref int aDeltaHp)
		{
			// For example, real hp 80 with the display at 100 gives −20. The delta is negative
			// while the shown HP falls.
			aDeltaHp = _charDisp[aChNo].hp - _charDisp[aChNo].hpMove.Pos;
			return aDeltaHp != 0;
		}

		// 元素封じ（ブレイク）中の自分キャラに掛けるエフェクト
		private void breakEffectCtrl()
		{
			var my = mBattle.MyParam;
			bool isBreak = my != null && !my.IsDead && my.IsBreak;
			if (isBreak && string.IsNullOrEmpty(m_sBreakEffect))
			{
				// If effect 401 cannot be loaded, Play returns null and an empty name is stored,
				// so the next call tries again.
				m_sBreakEffect = CBtlEffect.Play(401, my.Disp.PosX, my.Disp.PosY, 0f, my.Disp.EffectOffset.y) ?? string.Empty;
			}
			else if (!isBreak && !string.IsNullOrEmpty(m_sBreakEffect))
			{
				CBtlEffect.Stop(m_sBreakEffect);
				m_sBreakEffect = string.Empty;
			}
		}

		//------------------------------------------------------
		// ウェーブ表示
		public void WaveStart(int aWaveNo, int aWaveMax)
		{
			_waveNo = aWaveNo;
			_waveMax = aWaveMax;
			_waveDispCnt = 0;
			_waveDispStep = 1;
			_waveMoveScale = new SMoveCtrl(300);
			_phase = EPhase.Wave;
		}

		public bool IsWaveRun() { return _waveDispStep != 0; }

		private void WaveRun()
		{
			_waveMoveScale.Move(100, 200f, 2);
			// After 1.5 s the banner ends and control returns to the Run phase.
			if (++_waveDispCnt >= frames(1.5f))
			{
				_waveDispStep = 0;
				_phase = EPhase.Run;
			}
		}

		private void WaveDraw()
		{
			// alpha stays at 100 until the last 0.3 s, then falls toward 0. At 30 FPS with
			// _waveDispCnt 40, it is (45 − 40) * 100 / 9 = 55. It only decides whether BOSS is
			// drawn.
			int alpha = Math.Min(100, (frames(1.5f) - _waveDispCnt) * 100 / Math.Max(1, frames(0.3f)));
			// The font size scales with _waveMoveScale.Pos taken as a percentage.
			g.mdStringSize(KEY_DIR_28 * _waveMoveScale.Pos / 100);
			g.mdStringColor(unchecked((int)0xFFFFFFFF));
			// _waveNo counts from zero, so it is shown plus one.
			g.mdStringDraw(string.Format("WAVE {0}/{1}", _waveNo + 1, _waveMax), 568, 280, 1);
			if (mBattle.IsBoss && alpha > 0)
			{
				g.mdStringSize(KEY_DIR_12);
				g.mdStringColor(unchecked((int)0xFFEB0B35));
				g.mdStringDraw("BOSS", 568, 340, 1);
			}
		}

		//------------------------------------------------------
		// 属性魔法のカットイン（順番に表示）
		public void DirectStart(int aChNo, string aName, int aChainNum, string aDesc)
		{
			// The entry only starts at once in the Run phase. While another cut-in is showing,
			// DirectRun picks this one up when that cut-in ends.
			_dirCutInCh.AddLast(new CutInCh(aChNo, aName, aChainNum, aDesc));
			if (_phase == EPhase.Run)
			{
				nextDirect();
			}
		}

		private void nextDirect()
		{
			// Reads the head without removing it, so the queue must not be empty. DirectRun
			// removes the head only once its display time is over.
			var ch = _dirCutInCh.First.Value;
			_dirType = EDirect.SuperMagicCutIn;
			_dirChNo = ch._dirChNo;
			_dirName = ch._dirName;
			_dirChainNum = ch._dirChainNum;
			_dirDesc = ch._dirDesc;
			_dirDispCnt = 0;
			_dirMoveScale = new SMoveCtrl(0);
			_phase = EPhase.Direct;
		}

		/// <summary>
		/// True while a cut-in is showing and also while entries still wait in the queue.
		/// </summary>
		public bool IsDirectRun() { return _phase == EPhase.Direct || _dirCutInCh.Count > 0; }

		private void DirectRun()
		{
			_dirMoveScale.Move(100, 250f, 2);
			if (++_dirDispCnt >= frames(1.2f))
			{
				// After 1.2 s the shown head leaves the queue, and either the next cut-in starts
				// or the phase returns to Run.
				_dirCutInCh.RemoveFirst();
				_dirType = EDirect.Nil;
				if (_dirCutInCh.Count > 0)
				{
					nextDirect();
				}
				else
				{
					_phase = EPhase.Run;
				}
			}
		}

		private void DirectDraw()
		{
			int y = 240;
			// The dark band grows across the 1136-pixel width as _dirMoveScale.Pos rises toward
			// 100.
			g.fillRectRGB(0, y, 1136 * _dirMoveScale.Pos / 100, 120, unchecked((int)0x9F1F1F1F), 0, 1);
			g.mdStringSize(KEY_DIR_14);
			g.mdStringColor(unchecked((int)0xFFFFFFFF));
			g.mdStringDraw(_dirName, 568, y + 24, 1);
			g.mdStringSize(KEY_DIR_6);
			g.mdStringDraw(_dirDesc, 568, y + 72, 1);
			// The chain count is only drawn for two or more chains.
			if (_dirChainNum > 1)
			{
				g.mdStringSize(KEY_DIR_12);
				g.mdStringColor(unchecked((int)0xFFFFD700));
				g.mdStringDraw(_dirChainNum + " CHAIN", 1080, y + 24, 2);
			}
		}

		//------------------------------------------------------
		// 勝利
		public void WinStart()
		{
			_winDispCnt = 0;
			_phase = EPhase.Win;
		}

		public bool IsWinRun() { return _phase == EPhase.Win; }

		private void WinRun()
		{
			// After 2 s the phase becomes Sleep, so IsWinRun turns false.
			if (++_winDispCnt >= frames(2.0f))
			{
				_phase = EPhase.Sleep;
			}
		}

		private void WinDraw()
		{
			g.mdStringSize(KEY_DIR_28);
			g.mdStringColor(unchecked((int)0xFFFFD700));
			g.mdStringDraw("WIN", 568, 280, 1);
		}

		//------------------------------------------------------
		// ポーズメニュー（ソロ）
		private void MenuStart()
		{
			// IsPause halts battle updates that check it, such as BtlShake's.
			mBattle.IsPause = true;
			m_eMenuStep = EZ_MENU_STEP.MAIN;
			m_iWinCount = 0;
			_phase = EPhase.Menu;
		}

		private void MenuRun()
		{
			if (m_eMenuStep == EZ_MENU_STEP.MAIN)
			{
				// Tap 0 closes the menu and unpauses, and tap 1 opens the confirmation. Any other
				// return leaves the menu as it is.
				int tap = g.mdTapCtrl(ref _ok_ng_tap);
				if (tap == 0)
				{
					if (m_NewUI != null) m_NewUI.PutUIDefault();
					mBattle.IsPause = false;
					_phase = EPhase.Run;
				}
				else if (tap == 1)
				{
					m_eMenuStep = EZ_MENU_STEP.CONFIRM;
					m_iWinCount = 0;
				}
			}
			else
			{
				// In the confirmation, tap 0 leaves the battle with Result Exit, and tap 1 goes
				// back to the main menu.
				int tap = g.mdTapCtrl(ref _step2_tap);
				if (tap == 0)
				{
					Result = EResult.Exit;
					Break();
				}
				else if (tap == 1)
				{
					m_eMenuStep = EZ_MENU_STEP.MAIN;
					m_iWinCount = 0;
				}
			}
		}

		/// <summary>
		/// The confirmation always draws _step2_tap, whatever aMainTap is.
		/// </summary>
		private void drawExitDialog(ref MdTapTbl[] aMainTap, bool aIsConfirm)
		{
			g.mdFadeDraw(127);
			if (!aIsConfirm)
			{
				CMenuBase.DialogDraw(ref aMainTap, true, ref m_iWinCount);
			}
			else
			{
				CMenuBase.DialogDraw(ref _step2_tap, true, ref m_iWinCount);
				g.mdStringSize(KEY_DIR_8);
				g.mdStringColor(unchecked((int)0xFFFFFFFF));
				g.mdStringDraw(Msg.MSG.BATTLE_MENU_BATTLE_EXIT, 568, CLayoutSetting.DialogY + 60, 1);
				g.mdStringColor(unchecked((int)0xFFEB0B35));
				g.mdStringDraw(Msg.MSG.BATTLE_MENU_CANT_TAKE_DROP0, 568, CLayoutSetting.DialogY + 100, 1);
				g.mdStringDraw(Msg.MSG.BATTLE_MENU_CANT_TAKE_DROP1, 568, CLayoutSetting.DialogY + 130, 1);
			}
		}

		private void MenuDraw()
		{
			drawExitDialog(ref _ok_ng_tap, m_eMenuStep == EZ_MENU_STEP.CONFIRM);
		}

		//------------------------------------------------------
		// 退出メニュー（オンライン: バトルは止まらない）
		private void MultiMenuStart()
		{
			// Unlike MenuStart, IsPause is not set, so an online battle keeps running behind this
			// menu.
			m_bMultiMenuAlive = true;
			m_eMultiMenuState = EZ_MULTI_MENU_STEP.MAIN;
			m_iWinCount = 0;
		}

		public bool IsMultiMenuAlive() { return m_bMultiMenuAlive; }

		private void MultiMenuRun()
		{
			if (m_eMultiMenuState == EZ_MULTI_MENU_STEP.MAIN)
			{
				int tap = g.mdTapCtrl(ref _ok_ng_tap);
				if (tap == 0)
				{
					if (m_NewUI != null) m_NewUI.PutUIDefault();
					m_bMultiMenuAlive = false;
					m_eMultiMenuState = EZ_MULTI_MENU_STEP.IDLE;
				}
				else if (tap == 1)
				{
					m_eMultiMenuState = EZ_MULTI_MENU_STEP.CONFIRM;
					m_iWinCount = 0;
				}
			}
			else if (m_eMultiMenuState == EZ_MULTI_MENU_STEP.CONFIRM)
			{
				int tap = g.mdTapCtrl(ref _step2_tap);
				if (tap == 0)
				{
					m_bMultiMenuAlive = false;
					m_eMultiMenuState = EZ_MULTI_MENU_STEP.IDLE;
					Result = EResult.Exit;
					Break();
				}
				else if (tap == 1)
				{
					m_eMultiMenuState = EZ_MULTI_MENU_STEP.MAIN;
					m_iWinCount = 0;
				}
			}
		}

		private void MultiMenuDraw()
		{
			drawExitDialog(ref _ok_ng_tap, m_eMultiMenuState == EZ_MULTI_MENU_STEP.CONFIRM);
		}

		//------------------------------------------------------
		// コンティニュー（全滅時）: a magic stone revives the party; giving up loses the battle
		public void ContinueStart()
		{
			// Result starts as Exit, so giving up needs no further change. Only useContinueStone
			// sets Continue.
			Result = EResult.Exit;
			m_iWinCount = 0;
			_continueStep = mBattle.IsOnline ? EZ_CONTINUE_STEP._MBtlContMulti_Start : EZ_CONTINUE_STEP._MBtlContSolo_Start;
		}

		public bool IsContinueRun() { return _continueStep != EZ_CONTINUE_STEP._MBtlContinue_Idle; }

		private bool useContinueStone()
		{
			// With no stone, it returns false and changes neither Result nor the step.
			if (g._workUser.MagicStone < 1)
			{
				return false;
			}
			GSYS.maseki_use(1);	// the server takes it, then the save (as every stone spent)
			Result = EResult.Continue;
			_continueStep = EZ_CONTINUE_STEP._MBtlContinue_Idle;
			return true;
		}

		private void ContinueRun()
		{
			int tap;
			switch (_continueStep)
			{
			case EZ_CONTINUE_STEP._MBtlContSolo_Start:
			case EZ_CONTINUE_STEP._MBtlContMulti_Start:
				m_iWinCount = 0;
				// The start steps last one frame, clearing the window counter before the dialog
				// appears.
				_continueStep = (_continueStep == EZ_CONTINUE_STEP._MBtlContSolo_Start) ? EZ_CONTINUE_STEP._MBtlContSolo_Step1 : EZ_CONTINUE_STEP._MBtlContMulti_Step1;
				break;
			case EZ_CONTINUE_STEP._MBtlContSolo_Step1:
				tap = g.mdTapCtrl(ref _step1_solo_tap);
				// Tap 1 with too few stones leads to the shop notice. With enough,
				// useContinueStone has already closed the dialog.
				if (tap == 1 && !useContinueStone())
				{
					// 魔石が足りない
					_continueStep = EZ_CONTINUE_STEP._MBtlContSolo_Shop;
				}
				else if (tap == 2)
				{
					_continueStep = EZ_CONTINUE_STEP._MBtlContSolo_Shop;
				}
				else if (tap == 0)
				{
					m_iWinCount = 0;
					_continueStep = EZ_CONTINUE_STEP._MBtlContSolo_Step2;
				}
				break;
			case EZ_CONTINUE_STEP._MBtlContSolo_Shop:
				// 魔石はショップで買う（ここでは案内だけ）
				if (g.mdTapCtrl(ref _shopNoticeOK_tap) == 10)
				{
					_continueStep = EZ_CONTINUE_STEP._MBtlContSolo_Step1;
				}
				break;
			case EZ_CONTINUE_STEP._MBtlContMulti_Step1:
				tap = g.mdTapCtrl(ref _step1_multi_tap);
				// Online, tap 1 with too few stones does nothing and leaves the dialog on Step1.
				if (tap == 1)
				{
					useContinueStone();
				}
				else if (tap == 0)
				{
					m_iWinCount = 0;
					_continueStep = EZ_CONTINUE_STEP._MBtlContMulti_Step2;
				}
				break;
			case EZ_CONTINUE_STEP._MBtlContSolo_Step2:
			case EZ_CONTINUE_STEP._MBtlContMulti_Step2:
				tap = g.mdTapCtrl(ref _step2_tap);
				// Confirming the give-up plays the lose effect for 1.5 s and then goes idle, with
				// Result still Exit from ContinueStart.
				if (tap == 0)
				{
					_loseDispCnt = 0;
					_continueStep = EZ_CONTINUE_STEP._MBtlCont_LoseEffect;
				}
				else if (tap == 1)
				{
					m_iWinCount = 0;
					// Going back returns to the Step1 of the same mode, solo or online.
					_continueStep = (_continueStep == EZ_CONTINUE_STEP._MBtlContSolo_Step2) ? EZ_CONTINUE_STEP._MBtlContSolo_Step1 : EZ_CONTINUE_STEP._MBtlContMulti_Step1;
				}
				break;
			case EZ_CONTINUE_STEP._MBtlCont_LoseEffect:
				if (++_loseDispCnt >= frames(1.5f))
				{
					_continueStep = EZ_CONTINUE_STEP._MBtlContinue_Idle;
				}
				break;
			}
		}

		private void ContinueDraw()
		{
			switch (_continueStep)
			{
			case EZ_CONTINUE_STEP._MBtlContSolo_Step1:
			case EZ_CONTINUE_STEP._MBtlContMulti_Step1:
				g.mdFadeDraw(127);
				if (_continueStep == EZ_CONTINUE_STEP._MBtlContSolo_Step1)
				{
					CMenuBase.DialogDraw(ref _step1_solo_tap, true, ref m_iWinCount);
				}
				else
				{
					CMenuBase.DialogDraw(ref _step1_multi_tap, true, ref m_iWinCount);
				}
				g.mdStringSize(KEY_DIR_8);
				g.mdStringColor(unchecked((int)0xFFFFFFFF));
				g.mdStringDraw(Msg.MSG.BATTLE_CONTINUE_MESSAGE, 568, CLayoutSetting.DialogY + 60, 1);
				g.mdStringDraw(Msg.MSG.BATTLE_CONTINUE_USE_STONE, 568, CLayoutSetting.DialogY + 100, 1);
				g.mdStringDraw(string.Format("{0} {1}", Msg.MSG.BATTLE_RESULT_STONE, g._workUser.MagicStone), 568, CLayoutSetting.DialogY + 140, 1);
				break;
			case EZ_CONTINUE_STEP._MBtlContSolo_Shop:
				g.mdFadeDraw(127);
				CMenuBase.DialogDraw(ref _shopNoticeOK_tap, true, ref m_iWinCount);
				g.mdStringSize(KEY_DIR_8);
				g.mdStringColor(unchecked((int)0xFFFFFFFF));
				g.mdStringDraw(Msg.MSG.BATTLE_CONTINUE_USE_STONE, 568, CLayoutSetting.DialogY + 80, 1);
				break;
			case EZ_CONTINUE_STEP._MBtlContSolo_Step2:
			case EZ_CONTINUE_STEP._MBtlContMulti_Step2:
				DrawLastContinueWindow();
				break;
			case EZ_CONTINUE_STEP._MBtlCont_LoseEffect:
				// The dimming rises by 4 per frame from 127 up to 255. For example, after 20
				// frames it is 207.
				g.mdFadeDraw(Math.Min(255, 127 + _loseDispCnt * 4));
				g.mdStringSize(KEY_DIR_28);
				g.mdStringColor(unchecked((int)0xFF8080FF));
				g.mdStringDraw("LOSE", 568, 280, 1);
				break;
			}
		}

		//------------------------------------------------------
		// パーティチャット: the other members' words (room property "btlchat" + player id)
		private bool IsChatRun()
		{
			return m_bChatStart;
		}

		private void GetPartyChat()
		{
			var room = PhotonNetwork.room;
			if (room == null)
			{
				return;
			}
			foreach (var pair in room.customProperties.ToList())
			{
				string key = pair.Key as string;
				string val = pair.Value as string;
				string last;
				// Skips keys that are not chat and values already seen for that key, so a message
				// shows once. The same text sent again under the same key is not shown again.
				if (key == null || val == null || !key.StartsWith("btlchat") || (m_RecvChat.TryGetValue(key, out last) && last == val))
				{
					continue;
				}
				m_RecvChat[key] = val;
				// "serial:words"
				int sep = val.IndexOf(':');
				int no;
				// The serial before the first colon must parse and index _charDisp. For example,
				// "2:hello" shows "hello" for character 2, and the words may themselves contain
				// colons.
				if (sep > 0 && int.TryParse(val.Substring(0, sep), out no) && 0 <= no && no < _charDisp.Length)
				{
					entryCharChat(no, val.Substring(sep + 1));
				}
			}
		}
	}
}
