/*
 * Runs one battle. SetBattleStep starts the battleFlow coroutine, which walks Step through the
 * entrance, each wave's banner, the fight and the result, and IsAITurnPause reads Step to stop
 * actions. paramUpdate plays deaths and counts down the chain timer. Element changes go through
 * the element UI for this device's own character and are clamped directly for everyone else.
 * CtrlOnline shares queued commands and an owner-sent HP snapshot through Photon room custom
 * properties.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class gameSystem
{
	public sealed partial class CBattle : CBtlBase
	{
		/// <summary>
		/// battleFlow sets Start, then WaveIn, Gauge and WaveOut for each wave, then QuestEnd and
		/// Exit.
		/// </summary>
		public enum EStep
		{
			Start,		// 登場
			Main,		// バトル開始
			Tutorial,	// チュートリアルバトル開始
			WaveIn,		// ウェーブ表示
			Gauge,		// 戦闘中（ゲージ進行）
			Command,	// 行動選択待ち
			WaveOut,	// ウェーブ終了
			QuestEnd,	// クエスト終了（勝敗決定）
			Exit,		// 終了
		}

		// 送信待ちの行動コマンド
		private List<CBtlCmd> mSendCmdList = new List<CBtlCmd>();
		// 受信済みの各端末のコマンド文字列
		private Dictionary<string, string> mRecvCmd = new Dictionary<string, string>();
		// 部屋主が最後に送った HP
		private string mSendHp;

		//------------------------------------------------------
		#region 進行
		private void SetBattleStep(EStep aStep)
		{
			Step = aStep;
			if (aStep == EStep.Main || aStep == EStep.Tutorial)
			{
				// Only Main and Tutorial start the coroutine, and battleFlow at once replaces Step
				// with Start.
				mCor.Set(battleFlow(aStep == EStep.Tutorial), true);
			}
		}

		private bool isAllDead(CBtlCharParam[] aParams)
		{
			// An empty array counts as all dead, so a wave with no enemies ends at once and an
			// empty party gets the continue prompt.
			return aParams.Length == 0 || aParams.All(pa => pa.IsDead);
		}

		/// <summary>
		/// The whole battle: entrance, then per wave the wave banner and the fight until one side
		/// is down (a downed party may continue), then the win or the loss.
		/// </summary>
		private IEnumerator battleFlow(bool aIsTutorial)
		{
			Step = EStep.Start;
			foreach (var disp in AllDisp)
			{
				if (aIsTutorial) disp.OnTutorialStart(); else disp.OnStart();
			}
			yield return CCoroutine.WaitSeconds(1.0f);

			while (true)
			{
				Step = EStep.WaveIn;
				foreach (var disp in AllDisp) disp.OnWaveIn();
				// チュートリアルではスクリプトの「ウェーブ表示」を待つ
				yield return CCoroutine.WaitTrue(() => !CBtlTutorial.IsRun || CBtlTutorial.IsWaveDisp);
				// The flag is reset so the next wave waits for the script again.
				CBtlTutorial.IsWaveDisp = false;
				MenuCtrl.WaveStart(CurWave, WaveMax);
				yield return CCoroutine.WaitFalse(() => MenuCtrl.IsWaveRun());

				Step = EStep.Gauge;
				foreach (var pa in AllParam)
				{
					if (!pa.IsDead) pa.SetGaugeState(CBtlCharParam.EGaugeState.SelectLine);
				}

				// Each pass yields one frame until every enemy is dead.
				while (!isAllDead(mEnemyCharParam))
				{
					if (isAllDead(mPlayerCharParam))
					{
						MenuCtrl.ContinueStart();
						yield return CCoroutine.WaitFalse(() => MenuCtrl.IsContinueRun());
						// Any result other than Continue ends the quest as a loss, with Winner set
						// to 0.
						if (MenuCtrl.Result != CBtlMenuCtrl.EResult.Continue)
						{
							// 敗北
							Winner = 0;
							Step = EStep.QuestEnd;
							yield return CCoroutine.WaitSeconds(CBattleSetting.QUEST_END_CHAT_TIME);
							Step = EStep.Exit;
							yield break;
						}
						foreach (var pa in mPlayerCharParam) pa.SelectContinue(true);
						// Waits until at least one party member is no longer dead.
						yield return CCoroutine.WaitFalse(() => isAllDead(mPlayerCharParam));
					}
					yield return null;
				}

				// 行動中のキャラが終わるまで待つ
				Step = EStep.WaveOut;
				// Waits while any living party member is still acting.
				yield return CCoroutine.WaitFalse(() => mPlayerCharParam.Any(pa => pa.IsExec && !pa.IsDead));
				if (IsLastWave)
				{
					// After the last wave the loop exits into the victory branch.
					break;
				}
				foreach (var pa in mPlayerCharParam) pa.OnWaveOut();
				foreach (var disp in mPlayerCharDisp) disp.OnWaveOut();
				yield return CCoroutine.WaitSeconds(1.0f);
				// Moves to the next wave, builds its enemies and saves the battle state.
				CurWave++;
				wave_no_work = CurWave;
				createEnemy();
				btlSave(g._battleWorkQuest);
			}

			// 勝利
			Winner = 1;
			Step = EStep.QuestEnd;
			foreach (var disp in mPlayerCharDisp) disp.OnClear(LastAttacker);
			MenuCtrl.WinStart();
			yield return CCoroutine.WaitFalse(() => MenuCtrl.IsWinRun());
			Step = EStep.Exit;
		}

		// 1ステップ分のパラメータ更新（死亡者の演出、チェイン時間）
		private void paramUpdate(int aFrame)
		{
			var playerDeath = new List<int>();
			var enemyDeath = new List<int>();
			// The loop runs over a snapshot of AllParam, and deaths are collected into the two
			// lists instead of being handled inside it.
			foreach (var pa in AllParam.ToList())
			{
				pa.OnParamUpdate(aFrame, playerDeath, enemyDeath);
			}
			// Party deaths are handled before enemy deaths, and only enemies drop items.
			foreach (int no in playerDeath.Concat(enemyDeath))
			{
				var pa = GetParam(no);
				if (pa == null) continue;
				pa.Disp.OnDead();
				MenuCtrl.PlayerDead(no);
				if (pa.IsEnemySide)
				{
					MenuCtrl.EnemyDrop(no, CurWave, pa.No);
				}
			}
			if (ChainTimer > 0)
			{
				// The timer counts down in frames. For example, 5 frames left with aFrame 8 gives
				// 0, and the chain count is reset.
				ChainTimer = System.Math.Max(ChainTimer - aFrame, 0);
				if (ChainTimer == 0) ChainNum = 0;
			}
		}

		public void Draw(GameLib app)
		{
			if ((mDebugDispFlg & DispFlg.Map) != 0) mMapDisp.Draw();
			foreach (var disp in AllDisp)
			{
				// Each side is drawn only when its debug display flag is set.
				if ((mDebugDispFlg & (disp.IsPlayerSide ? DispFlg.Player : DispFlg.Enemy)) != 0) disp.Draw();
			}
			if ((mDebugDispFlg & DispFlg.Menyu) != 0) mMenuCtrl.Draw();
		}

		public void ChangeBgm(int aNo)
		{
			g.mdSoundBgmReq(g.mdBattleChangeBgmId(aNo));
		}

		// 行動が止まる時（ゲージ外、ポーズ、カットイン中）
		public bool IsAITurnPause()
		{
			// Actions stop outside the Gauge step, while paused, or while the menu plays a cut-in.
			return Step != EStep.Gauge || IsPause || (mMenuCtrl != null && mMenuCtrl.IsDirectRun());
		}
		#endregion

		//------------------------------------------------------
		#region キャラ取得
		// シリアル番号（味方 0..3、敵 4..）から
		public CBtlCharParam GetParam(int aSerialNo)
		{
			if (aSerialNo < 0) return null;
			// Serial numbers below 4 are searched in the party list and all others in the enemy
			// list. A negative number or a missing list gives null.
			var list = (aSerialNo < 4) ? mPlayerCharParam : mEnemyCharParam;
			return list != null ? list.FirstOrDefault(pa => pa.SerialNo == aSerialNo) : null;
		}

		public CBtlCharDisp GetDisp(int aSerialNo)
		{
			var pa = GetParam(aSerialNo);
			return pa != null ? pa.Disp : null;
		}

		public int GetActionTarget(int aNo, int aSerialNo)
		{
			// The action slot is offset from FreeMin, so aNo 0 is the first free slot.
			return mMenuCtrl.getActionTarget(ESelectorAction.FreeMin + aNo, aSerialNo);
		}

		public int GetPlayerSideTarget() { return mMenuCtrl != null ? mMenuCtrl.getPlayerSideTarget() : -1; }
		public int GetEnemySideTarget() { return mMenuCtrl != null ? mMenuCtrl.getEnemySideTarget() : -1; }
		#endregion

		//------------------------------------------------------
		#region 演出
		public void DispDamage(int aWaitSec, int aIntervalSec, CBtlCharParam.ActResult aResult)
		{
			mMenuCtrl.Damage(aWaitSec, aIntervalSec, aResult);
			var target = GetParam(aResult.toNo);
			// The screen shakes only for big damage dealt to a party-side character.
			if (aResult.type == CBtlCharParam.ActResult.EType.BigDamage && target != null && target.IsPlayerSide && mShake != null)
			{
				mShake.Shake(ShakeType.Horizontal, CBattleSetting.SHAKE_AMOUNT, CBattleSetting.SHAKE_TIME);
			}
		}

		/// <summary>
		/// スーパーチェイン: a chained spell (cast while the chain lasts) adds one, any other starts
		/// a new chain; a void spell leaves the chain as it is. Returns the chain count to use.
		/// </summary>
		public int GetChainNum(bool aIsChain, bool aIsVoid)
		{
			if (aIsVoid)
			{
				// A void spell returns 0 and leaves both ChainNum and ChainTimer unchanged.
				return 0;
			}
			// For example, ChainNum 2 becomes 3 for a chained spell and 1 for any other. The timer
			// restarts at CHAIN_TIME seconds counted in frames.
			ChainNum = aIsChain ? ChainNum + 1 : 1;
			ChainTimer = (int)(CBattleSetting.CHAIN_TIME * Renvitor.Def.FPS);
			return ChainNum;
		}

		// 属性魔法のカットイン: waits until the cut-in has been shown
		public IEnumerator ElementSpell(int aSerialNo, int aActionID, int aChainNum)
		{
			var act = PARAM_ACTION.SafeGet(aActionID);
			// An unknown action shows an empty name and description.
			mMenuCtrl.DirectStart(aSerialNo, act != null ? act.name : string.Empty, aChainNum, act != null ? act.desc : string.Empty);
			while (mMenuCtrl.IsDirectRun())
			{
				yield return null;
			}
		}
		#endregion

		//------------------------------------------------------
		#region 属性（元素）
		// 自分のキャラの元素は属性UIを通して増減する（表示のマガジンも合わせる）
		private bool isUiChar(CBtlCharParam aParam)
		{
			return mElementMng != null && aParam.IsPlayerSide && aParam == mMyPlayer;
		}

		private void addElements(CBtlCharParam aTarget, MagickAttr aAttr, int aNum)
		{
			// Attributes the target has no slot for are ignored.
			if (!aTarget.Elements.ContainsKey(aAttr)) return;
			if (isUiChar(aTarget))
			{
				mElementMng.AddPartyElement(aAttr, aTarget.SerialNo, aNum);
				// The UI manager applies the change for the own character, so no clamp is done
				// here.
				return;
			}
			int max = aTarget.ElementsMax.SafeGet(aAttr, 0);
			// For example, 3 + 4 with a maximum of 5 gives 5, and 1 − 2 gives 0.
			aTarget.Elements[aAttr] = Mathf.Clamp(aTarget.Elements[aAttr] + aNum, 0, max);
			aTarget.MakeElementSpell();
		}

		public void OnAddElement(CBtlCharParam aActor, CBtlCharParam aTarget, MagickAttr aAttr, int aActionID, int aNum)
		{
			addElements(aTarget, aAttr, aNum);
		}

		public void OnDecElement(CBtlCharParam aActor, CBtlCharParam aTarget, MagickAttr aAttr, int aActionID, int aNum, bool aIsSteal)
		{
			addElements(aTarget, aAttr, -aNum);
			// A steal moves the amount to the actor. Other losses show an effect only when the
			// target is on the party side.
			if (aIsSteal)
			{
				addElements(aActor, aAttr, aNum);
				mMenuCtrl.CreateStealEffect(aAttr);
			}
			else if (aTarget.IsPlayerSide)
			{
				mMenuCtrl.CreateDestructionEffect(aAttr);
			}
		}

		public void OnClrElement(CBtlCharParam aParam)
		{
			if (isUiChar(aParam))
			{
				mElementMng.ClearPartyElement(aParam.SerialNo);
			}
			// The keys are copied first because the dictionary is written inside the loop.
			foreach (var attr in aParam.Elements.Keys.ToList())
			{
				aParam.Elements[attr] = 0;
			}
		}

		public void OnLoadElement(CBtlCharParam aParam, int aFire, int aWater, int aWind, int aLight, int aDark)
		{
			// The five amounts are added onto a cleared set, so they replace the old values.
			OnClrElement(aParam);
			addElements(aParam, MagickAttr.Fire, aFire);
			addElements(aParam, MagickAttr.Water, aWater);
			addElements(aParam, MagickAttr.Wind, aWind);
			addElements(aParam, MagickAttr.Light, aLight);
			addElements(aParam, MagickAttr.Dark, aDark);
			aParam.MakeElementSpell();
		}

		// 属性魔法を撃った（自分のキャラなら球を消す）
		public void OnUseEs(CBtlCharParam aParam, bool aIsVoid)
		{
			if (isUiChar(aParam))
			{
				if (aIsVoid) mElementMng.WasteMagic(); else mElementMng.BurstMagic();
			}
		}

		// サブ属性の補充: the spare elements are drawn again from the character's jumble attributes and
		// shown as the orbs the player taps into the gauge
		public void SubMagazineUpdate(CBtlCharParam aParam)
		{
			// Only this device's own character refills, and only when its sub magazine is enabled
			// and it has jumble attributes.
			if (aParam != mMyPlayer || aParam.IsSubMagazineDisable || aParam.JumbleAttr.GetCount() == 0)
			{
				return;
			}
			for (int i = 0; i < mSubElements.Length; i++)
			{
				// Each slot gets an index from _rand with the count minus one.
				mSubElements[i] = aParam.JumbleAttr[aParam._rand(aParam.JumbleAttr.GetCount() - 1)];
				if (mElementMng != null) mElementMng.CreateSubElement(i, mSubElements[i]);
			}
		}
		#endregion

		//------------------------------------------------------
		#region オンライン制御
		// 自分の端末で決めた行動を送る
		public void SendCmd(CBtlCmd aCmd)
		{
			mSendCmdList.Add(aCmd);
		}

		/// <summary>
		/// Online step: this device's choices go to the room, each batch as a room property of its
		/// own ("btlcmd" + player id + "_" + batch, "wave:batch:cmd|cmd..."), and the others' new
		/// properties are handed to their characters' selectors once their wave has come, each
		/// command when its character may choose again.
		/// </summary>
		public void CtrlOnline(GameLib app, int aMode)
		{
			var room = PhotonNetwork.room;
			if (room == null)
			{
				return;
			}
			string myKey = "btlcmd" + PhotonNetwork.player.ID + "_";
			if (mSendCmdList.Count > 0)
			{
				// For example, wave 2, batch 5 and two commands give "2:5:a|b" under the key
				// "btlcmd" + ID + "_5". The pre-increment gives each batch a new key.
				string str = CurWave + ":" + (++mCmdId) + ":" + string.Join("|", mSendCmdList.Select(c => c.ToString()).ToArray());
				mSendCmdList.Clear();
				room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { myKey + mCmdId, str } });
				mBeforeSendStr = str;
				mBeforeSendWave = CurWave;
			}
			foreach (var pair in room.customProperties.ToList())
			{
				string key = pair.Key as string;
				string val = pair.Value as string;
				// Skips this device's own keys, keys that are not commands (including the "btlhp"
				// keys), and keys already handled.
				if (key == null || val == null || key.StartsWith(myKey) || !key.StartsWith("btlcmd") || mRecvCmd.ContainsKey(key))
				{
					continue;
				}
				var part = val.Split(new[] { ':' }, 3);
				int wave;
				if (part.Length < 3 || !int.TryParse(part[0], out wave) || wave > CurWave)
				{
					// The key is not recorded here, so it is checked again on every call.
					continue;	// a later wave's: kept until this side reaches it
				}
				mRecvCmd[key] = val;
				// Commands from an earlier wave are marked as handled but dropped.
				if (wave < CurWave)
				{
					continue;
				}
				foreach (var s in part[2].Split('|'))
				{
					if (s.Length > 0) mGetCmdList.Add(CBtlCmd.Parse(s));
				}
			}
			// The list is copied because entries are removed inside the loop.
			foreach (var cmd in mGetCmdList.ToList())
			{
				var pa = GetParam(cmd.serialNo);
				if (pa != null && !pa.Selector.IsLocal)
				{
					// a character still on its last command (or before its turn) keeps the next one until it may choose
					if (cmd.action != ESelectorAction.PreMotion && (pa.Selector.IsSelectFinish || pa.Selector.State == CBtlSelector.EState.Before))
					{
						continue;
					}
					pa.Selector.Select(cmd.action, cmd.targetNo, cmd.args);
				}
				// A command is dropped once it has been applied, or when its character is missing
				// or local.
				mGetCmdList.Remove(cmd);
			}
			// HP: the room's owner (its maker) sends everyone's for the wave ("btlhp" + wave,
			// "no,hp,condition;..."), which the others' characters take as it is
			string hpKey = "btlhp" + CurWave;
			// A nonzero result marks this device as the room owner.
			if (GSYS.chk_my_orner_online(0, 0) != 0)
			{
				// For example, "0,120,4;4,300,0" gives serial number, HP and condition flags for
				// each character.
				string hp = string.Join(";", AllParam.Select(pa => pa.SerialNo + "," + pa.Hp + "," + (int)pa.Condition).ToArray());
				// The snapshot is sent only when it has changed.
				if (hp != mSendHp)
				{
					room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { hpKey, hp } });
					mSendHp = hp;
				}
			}
			else if (room.customProperties[hpKey] is string hp && (!mRecvCmd.TryGetValue(hpKey, out string last) || last != hp))
			{
				mRecvCmd[hpKey] = hp;
				// Every field is read with int.Parse.
				foreach (var v in hp.Split(';').Select(s => s.Split(',').Select(int.Parse).ToArray()))
				{
					var pa = GetParam(v[0]);
					if (pa != null) pa.OnParamOverwrite(v[1], (BuffFlg)v[2]);
				}
			}
		}
		#endregion
	}
}
