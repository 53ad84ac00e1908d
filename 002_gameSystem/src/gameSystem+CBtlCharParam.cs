/*
 * Tracks one battle character's timers, MP costs and action choices, and runs each chosen action.
 * OnParamUpdate advances the character's timers by the frames elapsed, processes whole turns and
 * returns the result of resultUpdate. The Select methods pack flags and mahiCheck data into an int
 * argument list and pass it to mSelector. The gauge coroutines that SetGaugeState installs take
 * turns: GaugeSelectLine waits for a selection, converts it to ActionID and ActionLv, then hands
 * off to GaugeExecLineExec. GaugeExecLineExec checks the length of that same list, runs the action
 * and hands control back. Both checking and paying an MP cost go through calcMpCost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class gameSystem
{
	public partial class CBtlCharParam : CBtlBase
	{
		//==========================================================================//
		// CBattleCharParam
		//==========================================================================//
		/**
		* @fn OnParamUpdate
		* @brief
		* @param int aFrame
		* @return 移動量
		*/
		public virtual float OnParamUpdate(int aFrame, List<int> aPlayerDeathList, List<int> aEnemyDeathList)
		{
			// ret stays 0 while the character is dead or the AI turn is paused, and in that state
			// none of the timers below advance.
			float ret = 0.0f;

			//--- 死んでたら無視
			if( !IsDead && !mBattle.IsAITurnPause())
			{
				//--- 弱点チェック定期処理
				if( !IsBreak )
				{
					// This countdown runs only while not in break. When it drops below zero,
					// SubMagazineUpdate runs and the timer is set again to
					// SUB_ELEMENT_RENEWAL_TIME seconds converted to frames. Because the value is
					// assigned rather than added, any overshoot below zero is discarded.
					SubMagazineTimer -= aFrame;
					if( SubMagazineTimer < 0 )
					{
						mBattle.SubMagazineUpdate(this);
						SubMagazineTimer = (int)( gameSystem.CBattleSetting.SUB_ELEMENT_RENEWAL_TIME * Renvitor.Def.FPS );
					}
				}

				//--- 照準タイマーを加味
				if( NonAimTimer > 0 )
				{
					// The guard stops the decrement once the timer reaches zero or below, but the
					// last step can still take it negative.
					NonAimTimer -= aFrame;
				}

				//--- トランス中
				if( mTransStep == 1 && mTransRemainFrame > 0 )
				{
					// During a tutorial the trans time does not run down. Worked example for the
					// percent: TransTurnMax 3 and TURN_FRAME 60 give 180 frames in total, so 90
					// frames left gives 50.
					if( !mBattle.IsTutorial ) mTransRemainFrame -= aFrame;
					TransRemainPercent = mTransRemainFrame * 100.0f / ( TransTurnMax * gameSystem.CBattleSetting.TURN_FRAME );

					if( mTransRemainFrame <= 0 )
					{
						SetDetrans();
					}
				}
				// The step-2 release through detrans waits until IsExec is false, so it never
				// happens in the middle of a running action.
				if( mTransStep == 2 && !IsExec )
				{
					detrans();
				}

				//--- ターンタイマーを加味
				if( !mBattle.IsTutorial ) TurnTimer -= aFrame;
				// A large aFrame can process several turns in one call. Example: TurnTimer 10,
				// aFrame 130, TURN_FRAME 60 gives -120, then -60, 0 and 60, which is three turns.
				// TURN_FRAME must be positive, or this loop never exits.
				while( TurnTimer <= 0 )
				{
					TurnTimer += gameSystem.CBattleSetting.TURN_FRAME;
					turnUpdate();
					// ターン開始の際の回復処理
					hpChangeOnStartLine();

					// When a boost's TurnUpdate returns true, the boost is released by setting its
					// field to null.
					if( mBoostDamage.SafeCall( (b) => { return b.TurnUpdate(); }, false ) ) mBoostDamage = null;
					if( mBoostHeal.SafeCall( (b) => { return b.TurnUpdate(); }, false ) ) mBoostHeal = null;
					if( mBoostByDamage.SafeCall( (b) => { return b.TurnUpdate(); }, false ) ) mBoostByDamage = null;

				}


				//--- リザルト更新
				var list = IsPlayerSide ? aPlayerDeathList : aEnemyDeathList;
				// resultUpdate receives the death list for this character's own side.
				ret = resultUpdate(list);
			}

			return ret;
		}

		public virtual void OnParamOverwrite(int aHp, gameSystem.BuffFlg aCondition)
		{
			// A value of -1 clears only the entry flag and leaves mOverwriteHp and
			// mOverwriteCondition as they were. Any other value is stored if it is positive, or if
			// an earlier overwrite HP is nonzero. A 0 arriving while mOverwriteHp is already 0 is
			// ignored.
			if( aHp == -1 )
			{// リセット
				mIsOverwriteEntry = false;
			}
			else if( aHp > 0 || mOverwriteHp != 0 )
			{
				mIsOverwriteEntry = true;
				mOverwriteHp = aHp;
				mOverwriteCondition = aCondition;
			}
		}

		public void ForceSetCondition(gameSystem.EffectAbilityType aType, int aActionID, int aActorNo, int aTurn = 100, float aArg1 = 0.0f, float aArg2 = 0.0f, float aArg3 = 0.0f, float aArg4 = 0.0f)
		{
			// Builds an effect with a 100 rate aimed at this character. It is queued with this
			// character as both target and source, merged into MyConditionList and mMyCondition,
			// and then removed from the staging list so the next merge does not add it again.
			gameSystem.SpecialEffect sp = new gameSystem.SpecialEffect();
			sp.type = aType;
			sp.turn = aTurn;
			sp.rate = 100.0f;
			sp.target = gameSystem.EffectTarget.Target;
			sp.arg = new float[] { aArg1, aArg2, aArg3, aArg4 };
			addMyConditionList(aActionID, aTurn, sp, aActorNo, this);
			addCondition(mAddMyConditionList, MyConditionList, ref mMyCondition);
			mAddMyConditionList.Clear();
		}

		public void ForceClrCondition(gameSystem.EffectAbilityType aType)
		{
			// EffectAbilityType.Nil matches every entry, so passing Nil removes all of this
			// character's own conditions.
			Predicate<EffectSet> di = list => { return aType == EffectAbilityType.Nil || aType == list.sp.type; };
			conditionExecAndRemove(MyConditionList, ref mMyCondition, di);
		}
		public void SetTransGauge(float aTransGauge)
		{
			// The gauge is kept within the range 0 to TransGaugeMax.
			TransGauge = MyMath.MinMax( aTransGauge, 0, TransGaugeMax );
		}

		private void addTransGauge()
		{
			// Each element count adds to the gauge at a rate taken from TRANS_GAUGE_UP: index 1
			// for the character's own Attr, index 0 for the rest. Example with rates 1 and 2 and
			// Attr Fire: Fire 3 and Water 2 add 3*2 + 2*1 = 8.
			if (!IsTransing && !IsTransGaugeFull)
			{
				Elements.ForEach((elem) =>
				{
					var idx = ( elem.Key == Attr ? 1 : 0 );
					TransGauge += gameSystem.CBattleSetting.TRANS_GAUGE_UP[idx] * elem.Value;
				});

				if (IsTransGaugeFull)
				{
					// The sum can go past the maximum, so the gauge is snapped back to it.
					TransGauge = TransGaugeMax;
				}
			}
		}

		/**
		* @brief 
		* @param int  aNo:行動(magic_system)
		*/
		public bool CostCheck(int aNo)
		{
			// Enemies, and characters that are transing or invincible, always pass. A slot that
			// ActMp does not contain fails.
			if (IsEnemySide)
			{
				return true;
			}
			if (IsTransing || IsInvincible)
			{
				return true;
			}
			if (mSelector.ActMp.IsAccess(aNo))
			{
				return mMp >= calcMpCost(mSelector.ActMp[aNo]);
			}
			return false;
		}

		public int GetMpCost( int aNo )
		{
			int ret = 0;
			// The cost is 0 while transing or invincible, or when the slot is unknown. Unlike
			// CostCheck, enemies are not exempt here.
			if( !IsTransing && !IsInvincible && mSelector.ActMp.IsAccess( aNo ) )
			{
				ret = calcMpCost( mSelector.ActMp[aNo] );
			}
			return ret;
		}

		/**
		* @brief 
		* @param int aMp:使用するアイテム/魔法のMP消費量
		*/
		public void UseMpCost(int aMp)
		{
			// The enemy side never pays MP.
			if (IsEnemySide)
			{
                // AIはアイテムを使わないので現状のままで構わない
            }
			else if (!IsTransing && !IsInvincible)
			{
				// The raw cost goes through calcMpCost here, so callers pass the table value and
				// not an already adjusted cost. MP cannot fall below 0.
				mMp = Math.Max(mMp - calcMpCost(aMp), 0);
			}
		}

		private int calcMpCost(int aMp)
		{
			// A cost of zero or less is returned unchanged. For each modifier, arg 0 is a flat
			// amount and arg 1 is a percent. Example: cost 20 with MpCostMinus of 4 flat and 10
			// percent gives (20-4)*90/100 = 14.4, which truncates to 14.
			if (aMp > 0)
			{
				float calc = (float)aMp;

				// 以下条件にかかわらず小数点以下切り捨て。
				float magni = 100.0f;

				float subtract = 0.0f;
				float plus = 0.0f;

				float AntiMagni = 100.0f;

				subtract = GetEffectValue(EffectAbilityType.MpCostMinus, 0);
				plus = GetEffectValue(EffectAbilityType.MpCostPlus, 0);

				magni -= GetEffectValue(EffectAbilityType.MpCostMinus, 1);
				magni += GetEffectValue(EffectAbilityType.MpCostPlus, 1);

				// When no modifier applies, the calculation is skipped and the original integer is
				// returned as is.
				if (subtract != 0.0f || plus != 0.0f || magni != 100.0f)
				{
					// 減算、加算の次に増減
					calc = ((calc - subtract) * magni / AntiMagni) + plus;

					// The cast truncates toward zero, and a negative result is clamped to 0.
					aMp = Math.Max((int)calc, 0);
				}
			}
			return aMp;
		}

        /**
        * @brief まほう使用ユーザー行動対象を取得 ( CBattleを直接呼ぶより親切設計 )
        * @param int aNo 行動番号
        * @return 行動対象
        */
		public int GetActionTarget(int aNo)
		{
			// Adds this character's SerialNo so callers need only the action number.
			return mBattle.GetActionTarget(aNo, SerialNo);
		}

		//--- カットイン用
		public int GetMpHealUpDown()
		{
			// Gives the sign of the net per-turn MP heal modifiers, taken from arg 0 in
			// ConditionList. For example, Minus 5 and Plus 5 cancel out and return 0.
			float calc = 0.0f;

			calc -= GetValueInConditionList(ConditionList, 0, (effSet) => { return effSet.HaveTargetType(EffectAbilityType.MpHealOnTurnMinus); });
			calc += GetValueInConditionList(ConditionList, 0, (effSet) => { return effSet.HaveTargetType(EffectAbilityType.MpHealOnTurnPlus); });
			
			if ( calc > 0.0f) return 1;
			if ( calc < 0.0f) return -1;
			return 0;
		}

		//==========================================================================//
		// CbtlCharSelector
		//==========================================================================//
		/**
        * @brief 魔法使用をセレクタに設定
        * @param int aNo 魔法番号
        * @param int aTargetNo 対象
        * @return 選択成功したら true
        */
		public bool SelectMagic(int aNo, int aTargetNo)
		{
			bool ret = false;
			// CostCheck looks at the slot that was requested, before confusion or charm replaces
			// it. The select interval is applied after this block whether or not the selection
			// succeeded, but the early return for silence skips it.
			if (mSelector.IsActive && CostCheck(aNo))
			{
				if (IsKonran2 || IsCharm)
				{
					// While confused or charmed, the character is forced onto slot 0.
					aNo = 0;
				}

				int act = mSelector.GetActID(aNo);
				if (PARAM_ACTION.IsAccess(act))
				{
					// While silenced, confused or charmed, only normal and enemy attacks are
					// allowed.
					if (IsChinmoku || IsKonran2 || IsCharm)
					{
						if (PARAM_ACTION[act].cat != ActionCategory.NormalAttack
							&& PARAM_ACTION[act].cat != ActionCategory.EnemyAttack)
						{
							return false;
						}
					}

					// checkTarget may replace the requested target for this action.
					aTargetNo = checkTarget(act, aTargetNo);
					// The list holds six entries: four flags, then mahiCheck time and id. The
					// normal-action branch of GaugeExecLineExec accepts exactly this count.
					List<int> argList = new List<int>();
					uint flg1, flg2, flg3, flg4;
					int mahiEfeTime = -1;
					int mahiEfeId = -1;
					getData(out flg1, out flg2, out flg3, out flg4);
					argList.Add((int)flg1);
					argList.Add((int)flg2);
					argList.Add((int)flg3);
					argList.Add((int)flg4);
					mahiCheck(out mahiEfeTime, out mahiEfeId);
					argList.Add(mahiEfeTime);
					argList.Add(mahiEfeId);
					// Slot N is mapped to the selector action FreeMin plus N. SelectorActionToIDLv
					// reverses this for values below 11.
					ret = mSelector.Select(ESelectorAction.FreeMin + aNo, aTargetNo, argList);
				}
			}

			//--- 選択完了したら選択インターバルを突っ込んでみる
			mSelector.SetInterval(gameSystem.CBattleSetting.SELECT_INTERVAL_FRAME);

			return ret;
		}

		//--------------------------------------------------------------------------//
		// Trans
		//--------------------------------------------------------------------------//
		/**
		 * @brief 全開魔法スキル使用をセレクタに設定
		 * @return 選択成功したら true
		 */
		public bool SelectTrans()
		{
			bool ret = false;
			// Selection needs the selector to be active and the gauge to be full. It is refused
			// while transing, confused or charmed.
			if( mSelector.IsActive && IsTransGaugeFull && !IsTransing && !IsKonran2 && !IsCharm)
			{
				// The list holds two entries, mahiCheck time and id, which is the count the Trans
				// branch expects.
				List<int> argList = new List<int>();
				int mahiEfeTime = -1;
				int mahiEfeId = -1;
				mahiCheck(out mahiEfeTime, out mahiEfeId);
				argList.Add( mahiEfeTime );
				argList.Add( mahiEfeId );
				ret = mSelector.Select(ESelectorAction.Trans, -1, argList);
			}
			//--- 選択完了したら選択インターバルを突っ込んでみる
			if( ret )
			{
				// Here the interval is set only after a successful selection.
				mSelector.SetInterval( gameSystem.CBattleSetting.SELECT_INTERVAL_FRAME );
			}
			return ret;
		}

		//--------------------------------------------------------------------------//
		// Element
		//--------------------------------------------------------------------------//
		/**
        * @brief 全開魔法スキル使用をセレクタに設定
        * @param int aNo:エレメントスキルのインデックス
        * @return 選択成功したら true
        */
		public bool SelectElementSpell(int aNo, int aTargetNo)
		{
			bool ret = false;
			// The index must be valid, the spell must be usable, and its useActID must exist in
			// PARAM_ACTION.
			if (mSelector.IsActive && !IsChinmoku && !IsBreak && !IsKonran2 && !IsCharm
				&& ElementSpells.IsAccess( aNo ) && ElementSpells[aNo].canUse && PARAM_ACTION.IsAccess( ElementSpells[aNo].useActID )
				)
			{
				// When no target is given, friendly ranges use the player-side target and Self
				// uses this character. Single uses the enemy-side target, falling back to the
				// player side when that is negative. All other ranges use the enemy-side target.
				if (aTargetNo < 0)
				{
					// 対象未設定なら自動で設定
					ActionRange range = PARAM_ACTION[ElementSpells[aNo].useActID].range;
					if( range == ActionRange.SingleFriend || range == ActionRange.RandomFriend || range == ActionRange.AllFriend)
					{
						aTargetNo = mBattle.GetPlayerSideTarget();
					}
					else if( range == ActionRange.Self )
					{
						aTargetNo = this.SerialNo;
					}
					else if( range == ActionRange.Single )
					{
						aTargetNo = mBattle.GetEnemySideTarget();
						if( aTargetNo < 0 ) aTargetNo = mBattle.GetPlayerSideTarget();
					}
					else
					{
						aTargetNo = mBattle.GetEnemySideTarget();
					}
				}
				aTargetNo = checkTarget(ElementSpells[aNo].useActID, aTargetNo);
				// The list holds ten entries: flags 0 to 3, action id, level, void flag, chain
				// flag, then mahiCheck time and id. The Super branch reads them back by these
				// indices.
				List<int> argList = new List<int>();
				uint flg1, flg2, flg3, flg4;
				int mahiEfeTime = -1;
				int mahiEfeId = -1;
				getData(out flg1, out flg2, out flg3, out flg4);
				argList.Add((int)flg1);
				argList.Add((int)flg2);
				argList.Add((int)flg3);
				argList.Add((int)flg4);
				argList.Add(ElementSpells[aNo].useActID);
				argList.Add(ElementSpells[aNo].lv);
				argList.Add(ElementSpells[aNo].isVoid ? 1 : 0);
				// The chain flag records the battle state at selection time. At execution it is
				// ignored when the spell is void.
				argList.Add(gameSystem.CBtlBase.mBattle.IsChain ? 1 : 0);
				mahiCheck(out mahiEfeTime, out mahiEfeId);
				argList.Add(mahiEfeTime);
				argList.Add(mahiEfeId);
				ret = mSelector.Select(ESelectorAction.Super, aTargetNo, argList);
			}

			//--- 選択完了したら選択インターバルを突っ込んでみる
			mSelector.SetInterval( gameSystem.CBattleSetting.SELECT_INTERVAL_FRAME );

			return ret;
		}

		public bool SelectContinue(bool aIsContinue)
		{
			bool ret = false;
			// Only a dead player-side character can choose Continue or Escape.
			if( IsPlayerSide && IsDead )
			{
				ret = mSelector.Select( aIsContinue ? ESelectorAction.Continue : ESelectorAction.Escape, -1 );
			}
			return ret;
		}

		public bool SelectEneContinue( float aRebornHpp )
		{
			bool ret = false;
			if( IsEnemySide && IsDead )
			{
				List<int> args = new List<int>();
				// The reborn HP percent is scaled by 1000 so it fits in an int, and
				// GaugeExecLineExec divides it back. For example, 50.5 becomes 50500, and 33.3333
				// becomes 33333, which reads back as 33.333.
				args.Add( (int)(aRebornHpp * 1000) );
				ret = mSelector.Select( ESelectorAction.EneContinue, -1, args );
			}
			return ret;
		}

		public bool SelectTurnUpdate()
		{
			bool ret = false;
			if( !IsDead )
			{
				ret = mSelector.Select( ESelectorAction.TurnUpdate, -1, null );
			}
			return ret;
		}

		public bool SelectPreMotion(ESelectorAction aAct, int aPreFrame)
		{
			bool ret = false;
			// Only living enemies select a pre-motion, and only when the action maps to one. The
			// list holds the pre-motion, the original action and the lead frame count, in that
			// order.
			if( IsEnemySide && !IsDead )
			{
				PreMotion pre = SelectorActionToPreMotion(aAct);
				if( pre != PreMotion.Nil )
				{
					var argList = new List<int>();
					argList.Add( (int)pre );
					argList.Add( (int)aAct );
					argList.Add( aPreFrame );
					ret = mSelector.Select( ESelectorAction.PreMotion, -1, argList );
				}
			}
			return ret;
		}

		public void ExecPreMotion(List<int> aArgList)
		{
			if( IsEnemySide && !IsDead )
			{
				// A list of any other length is ignored.
				if( aArgList.GetCount() == 3 )
				{
					PreMotion pre = (PreMotion)aArgList[0];
					ESelectorAction action = (ESelectorAction)aArgList[1];
					int frame = aArgList[2];

					if( pre != PreMotion.Nil )
					{
						int actId, actLv;
						SelectorActionToIDLv(action, out actId, out actLv);

						//--- アクション表示出すなら
						var actMsg = PARAM_ACTION.Safe( actId, ( act ) => { return act.desc; }, string.Empty );
						if( !string.IsNullOrEmpty( actMsg ) && actMsg != "0" )
						{
							mBattle.MenuCtrl.StartActionDisp( SerialNo, actMsg, true );
						}

						Disp.OnPreAttack( pre, action, frame );
					}
				}
			}
		}

		public void CancelPreMotion()
		{
			// Cancelling takes effect only while the display is in its PreAttack state.
			if( IsEnemySide && !IsDead && Disp.State == CBtlCharDisp.EState.PreAttack )
			{
				Disp.OnCancel( false );
				mBattle.MenuCtrl.EndActionDisp( SerialNo );
			}
		}

		public bool SelectEscape()
		{
			bool ret =  false;
			// Enemy-only; the character's own SerialNo is passed as the target.
			if( mSelector.IsActive && IsEnemySide )
			{
				ret = mSelector.Select( ESelectorAction.Escape, SerialNo );
			}
			return ret;
		}

		public bool SelecCancel( int aRigidFrame, int aCancelEffID )
        {
            bool ret = false;
			// A cancel can only be selected while the selector is still in the Selecting state.
			// The list holds the rigid frame count and the effect id, which is the count the
			// Cancel branch checks for.
			if( !IsDead && mSelector.State == CBtlSelector.EState.Selecting && IsEnemySide )
            {
                var argList = new List<int>();
                argList.Add( aRigidFrame );
				argList.Add( aCancelEffID );
                ret = mSelector.Select( ESelectorAction.Cancel, SerialNo, argList );
            }
            return ret;
        }

        /**
        * @brief セレクタへ行動解決フラグを渡す
        */
        public void SelectorSetManual(bool aIsManual, int aAutoLag = -1)
		{
			mSelector.SetManual(aIsManual, aAutoLag);
		}

		/**
		* @brief こっちに渡す前に==MainBattleController==の==HighLightChar==関係の処理をすること。
		*/
		public void ChangePlayer(bool aIsPlayer, bool aIsManual)
		{
			// In online battles nothing changes. IsFriendChar is always the opposite of
			// IsPlayerChar, and a non-player character is always set to non-manual.
			if(!mBattle.IsOnline)
			{
				// IsFriendCharも処理したいのであった方が楽だから。
				IsPlayerChar = aIsPlayer;
				IsFriendChar = !IsPlayerChar;
				mSelector.SetManual(IsPlayerChar ? aIsManual : false, -1);
			}
		}

		public virtual void Exec(bool aIsFirstLoop)
		{
			// The selector runs only during the Gauge and Command steps. The gauge coroutine
			// advances on every call, which is what drives the select and execute loop.
			if (mBattle.Step == gameSystem.CBattle.EStep.Gauge || mBattle.Step == gameSystem.CBattle.EStep.Command)
			{
				mSelector.Exec(aIsFirstLoop);
			}
			mGaugeCor.Exec();
		}

		public virtual void Save( gameSystem.CBtlCharParamSave aParamSave )
		{
			// Only player-side characters are saved. A trans step other than 1, including a
			// pending release, is saved as 0.
			if( IsPlayerSide )
			{
				aParamSave.mGirlID = Girl.id;
				aParamSave.mNo = No;
				aParamSave.mSerialNo = SerialNo;
				aParamSave.mHp = Hp;
				aParamSave.mMp = Mp;
				aParamSave.mTransStep = ( mTransStep == 1 ? 1 : 0 ); // 0,1のみ保存、移行中になるように補正
				aParamSave.mTransRemainFrame = mTransRemainFrame;
				aParamSave.mTransGauge = TransGauge;
				aParamSave.mElementsFire = Elements[MagickAttr.Fire];
				aParamSave.mElementsWater = Elements[MagickAttr.Water];
				aParamSave.mElementsWind = Elements[MagickAttr.Wind];
				aParamSave.mElementsLight = Elements[MagickAttr.Light];
				aParamSave.mElementsDark = Elements[MagickAttr.Dark];
				aParamSave.mIsEnable = true;
			}
		}

		public virtual void Load( gameSystem.CBtlCharParamSave aParamSave )
		{
			if( IsPlayerSide )
			{
				// Loading requires an enabled save whose girl id, number and serial number all
				// match. The equipment conditions and maximum values are refreshed first, so that
				// the caps used below are current.
				if( aParamSave.mIsEnable && aParamSave.mGirlID == Girl.id && aParamSave.mNo == No && aParamSave.mSerialNo == SerialNo )
				{
					// Hp,Mpが上限超えないように保存内容を削る
					mEquipCondition = GetAllEquipCondition(mEquipEffectTargetTypeList);
					HpMaxUpdate();
					MpMaxUpdate();
					mHp = Math.Min( aParamSave.mHp, HpMax );
					mMp = Math.Min( aParamSave.mMp, MpMax );
					mTransStep = aParamSave.mTransStep;
					mTransRemainFrame = aParamSave.mTransRemainFrame;
					TransGauge = aParamSave.mTransGauge;
					// elementsをセット
					mBattle.OnLoadElement( this,
						Math.Min( aParamSave.mElementsFire, ElementsMax[MagickAttr.Fire] ),
						Math.Min( aParamSave.mElementsWater, ElementsMax[MagickAttr.Water] ),
						Math.Min( aParamSave.mElementsWind, ElementsMax[MagickAttr.Wind] ),
						Math.Min( aParamSave.mElementsLight, ElementsMax[MagickAttr.Light] ),
						Math.Min( aParamSave.mElementsDark, ElementsMax[MagickAttr.Dark] )
					);
				}
			}
		}

		public void SetGaugeState(EGaugeState aState)
		{
			mGaugeState = aState;
			// Any other state only records the value and leaves mGaugeCor unchanged.
			switch( mGaugeState )
			{
			case EGaugeState.Before:		mGaugeCor.Set( GaugeBefore(), true );		break;
			case EGaugeState.SelectLine:	mGaugeCor.Set( GaugeSelectLine(), true );	break;
			case EGaugeState.ExecLineExec:	mGaugeCor.Set( GaugeExecLineExec(), true );	break;
			}
		}

		//--- 待機開始前
		private IEnumerator GaugeBefore()
		{
			yield return null;
		}

		//--- 行動選択
		private IEnumerator GaugeSelectLine()
		{
			// While a continue is pending, selection is skipped and the code goes straight to
			// conversion and execution.
			if( IsContinue )
			{
				// 復活選択中で止められている
			}
			else
			{
				mSelector.SetState( CBtlSelector.EState.Selecting );
				// 行動決定してくれるまで待つ
				// まじめに待つと他の人が止まる。
				yield return CCoroutine.WaitTrue( ()=>{ return mSelector.IsSelectFinish; } );
			}

			int id, lv;
			// An action that cannot be converted becomes EAction.Nil with level 1, and the bool
			// result is not used.
			SelectorActionToIDLv( SelectAction, out id, out lv );
			ActionID = id;
			ActionLv = lv;
			// The execute coroutine ends by setting SelectLine again, so the two states keep
			// alternating.
			SetGaugeState(EGaugeState.ExecLineExec);
		}

		//--- 行動実行
		private IEnumerator GaugeExecLineExec()
		{
			// The equipment conditions are refreshed before every action is resolved.
			mEquipCondition = GetAllEquipCondition(mEquipEffectTargetTypeList);

			if( IsContinue )
			{
				//--- コンティニュー選択で止まっている

				Disp.OnContinue( false );
				yield return CCoroutine.WaitSeconds( 1.5f );

				// 自身が復活するか否かはパーティ全墜ち判定で変わるので、ここで聞いておかないと拾えない。
				float rebornHpp = 100;
				if(IsEnemySide)
				{
					// An enemy reads its reborn percent from a one-entry list; otherwise the
					// default of 100 is used. Any escape recorded for this wave is also cleared.
					if(SelectArgList.GetCount () == 1 )
					{
						rebornHpp = SelectArgList[0] / 1000f;
					}
					if (g.mdBattleGetResultArg().IsEscape(mBattle.CurWave, No))
					{
						g.mdBattleGetResultArg().RemoveEscape(mBattle.CurWave, No);
					}
				}

				onContinue( rebornHpp );
			}
			else
			{
				if( IsPass )
				{
					// 特に何も無く進行
				}
				else if( IsEscape)
				{
					if( IsEnemySide )
					{
						mBattle.MenuCtrl.StartActionDisp( SerialNo, Msg.MSG.BATTLE_COMMAND_ESCAPE );
						// For an escaping enemy, the escape is recorded for the current wave, and
						// damage entry runs after a two-second wait.
						calcEscape();
						g.mdBattleGetResultArg().SetEscape(mBattle.CurWave, No);
						yield return CCoroutine.WaitSeconds( 2.0f );
						entryDamage();
					}
				}
				else
				{
					if( SelectAction == gameSystem.ESelectorAction.PreMotion )
					{
						// 変なアクション入ったので飛ばす。メッセージとか出してるのでErrを出してなし
					}
					else if( SelectAction == gameSystem.ESelectorAction.Cancel )
					{
						// If the list does not hold exactly two entries, the default rigid frame
						// count and effect id 0 are used.
						var rigidFrame = CBattleSetting.CANCEL_RIGID_DEFAULT_FRAME;
						var effID = 0;
						if( SelectArgList.GetCount() != 2 )
						{
							// 変なアクション入ったので飛ばす。メッセージとか出してるのでErrを出してなし
						}
						else
						{
							rigidFrame = SelectArgList[0];
							effID = SelectArgList[1];
						}

						Disp.OnCancel( !IsGaugeStop, effID );
						mBattle.MenuCtrl.EndActionDisp( SerialNo );
						// Frames are converted to seconds. For example, 90 frames at 60 FPS waits
						// 1.5 seconds.
						yield return CCoroutine.WaitSeconds( (float)rigidFrame / Renvitor.Def.FPS );

					}
					//トランスアクション実行処理
					else if( SelectAction == gameSystem.ESelectorAction.Trans )
					{
						//全開アクション実行処理
						var mahiTime = -1;
						var mahiEfeId = -1;

						var errFlg = false;

						//行動情報取得処理
						if( SelectArgList.GetCount() != 2 )
						{
							// 変なアクション入ったので飛ばす。メッセージとか出してるのでErrを出してなし
							errFlg = true;
						}
						else
						{
							mahiTime = SelectArgList[0];
							mahiEfeId = SelectArgList[1];
						}

						// When mahiTime is 0 or more, the trans does not happen. The gauge is
						// still emptied, an optional effect and a hit pose play, and the code
						// waits mahiTime seconds.
						if( !errFlg )
						{
							//魔法エフェクト描画
							if( mahiTime >= 0 )
							{
								TransGauge = 0;
								//カスタム用エフェクト再生群
								if( mahiEfeId > 0 )
								{
									Disp.PlayEffect( mahiEfeId );
								}
								//吹き飛ばしは行わず、無効ポーズのみ実行
								Disp.OnDamageMothion( false );
								yield return CCoroutine.WaitSeconds( mahiTime );
							}
							else
							{
								TransGauge = 0;
								//トランス処理実行
								if( !IsTransing )
								{
									mTransStep = 1;
									// The trans lasts TransTurnMax turns, counted in frames, which
									// OnParamUpdate then counts down.
									mTransRemainFrame = TransTurnMax * gameSystem.CBattleSetting.TURN_FRAME;
									TransRemainPercent = 100;
									Disp.OnAttack( SelectAction, ActionID, TargetNo, 0, false, false, null );	// ダメージないのでデフォルトでOK
									yield return CCoroutine.WaitSeconds( 2.0f );
									// On entering trans, MP is changed using MpMax for this
									// action, then element spells are built and damage is entered.
									SetHealDamageMp(ActionID, this, MpMax, IsPlayerChar);
									//属性別バトル数カウンター
									MakeElementSpell();
									entryDamage();
									Disp.OnAttackFinish();
								}
							}
						}
					}
					//全開魔法実行処理
					else if( SelectAction == gameSystem.ESelectorAction.Super )
					{
						//全開アクション実行処理
						var isVoid = false;
						var isChain = false;
						var chainRate = 1.0f;
						var mahiTime = -1;
						var mahiEfeId = -1;

						var errFlg = false;

						//行動情報取得処理
						if( SelectArgList.GetCount() != 10 )
						{
							// 変なアクション入ったので飛ばす。メッセージとか出してるのでErrを出してなし
							errFlg = true;
						}
						else
						{
							// These indices match the ten-entry list built in SelectElementSpell.
							setData( (uint)SelectArgList[0], (uint)SelectArgList[1], (uint)SelectArgList[2], (uint)SelectArgList[3] );
							ActionID = SelectArgList[4];
							ActionLv = SelectArgList[5];
							isVoid = ( SelectArgList[6] != 0 ) ? true : false;
							// A void spell never counts as a chain.
							isChain = ( !isVoid && SelectArgList[7] != 0 ) ? true : false;
							mahiTime = SelectArgList[8];
							mahiEfeId = SelectArgList[9];
						}

						if( !errFlg )
						{
							//魔法エフェクト描画
							if( mahiTime >= 0 )
							{
								// When mahiTime is 0 or more, the spell is not cast, but the
								// elements are still cleared.
								clrElement( isVoid );
								//カスタム用エフェクト再生群
								if( mahiEfeId > 0 )
								{
									Disp.PlayEffect( mahiEfeId );
								}
								//吹き飛ばしは行わず、無効ポーズのみ実行
								Disp.OnDamageMothion( false );
								yield return CCoroutine.WaitSeconds( mahiTime );
							}
							else
							{
								mBattle.OnUseEs( this, isVoid );
								var magicName = PARAM_ACTION.Safe( ActionID, ( act ) => { return act.name; }, string.Empty );
								mBattle.MenuCtrl.StartActionDisp( SerialNo, magicName, false );

								//最終行動者の設定とスーパーチェイン数の更新
								mBattle.LastAttacker = SerialNo;
								var chainNum = mBattle.GetChainNum( isChain, isVoid );
								var tblMax = CBattleSetting.CHAIN_RATE.GetCount();
								// The chain count is clamped to the size of the table. For
								// example, with 5 rates, a count of 7 uses index 4.
								var rateIdx = MyMath.MinMax( chainNum, 0, tblMax - 1 );
								chainRate = CBattleSetting.CHAIN_RATE[rateIdx];
								calcEffec( ActionID, ActionLv, TargetNo, isVoid, chainRate );

								if( !isVoid )
								{
									// The element spell sequence runs only for spells that are not
									// void.
									yield return CCoroutine.Start( mBattle.ElementSpell( SerialNo, ActionID, chainNum ) );
								}

								yield return CCoroutine.Start( MagicExec(ActionID, true) );
								entryDamage();

								// addTransGauge reads Elements before clrElement runs.
								addTransGauge();

								// 属性増減
								clrElement( isVoid );
							}
						}
					}
					else
					{
						//通常アクション実行処理
						var mahiTime = -1;
						var mahiEfeId = -1;

						var errFlg = false;

						//行動情報取得処理
						if( SelectArgList.GetCount() != 6 )
						{
							// 変なアクション入ったので飛ばす。メッセージとか出してるのでErrを出してなし
							errFlg = true;
						}
						else
						{
							// These indices match the six-entry list built in SelectMagic.
							setData( (uint)SelectArgList[0], (uint)SelectArgList[1], (uint)SelectArgList[2], (uint)SelectArgList[3] );
							mahiTime = SelectArgList[4];
							mahiEfeId = SelectArgList[5];
						}

						if( !errFlg )
						{
							//魔法エフェクト描画
							if( mahiTime >= 0 )
							{
								//カスタム用エフェクト再生群
								if( mahiEfeId > 0 )
								{
									Disp.PlayEffect( mahiEfeId );
								}
								//吹き飛ばしは行わず、無効ポーズのみ実行
								Disp.OnDamageMothion( false );
								yield return CCoroutine.WaitSeconds( mahiTime );
							}
							else
							{
								//最終行動者の設定
								mBattle.LastAttacker = SerialNo;
								var magicName = PARAM_ACTION.Safe( ActionID, ( act ) => { return act.name; }, string.Empty );
								mBattle.MenuCtrl.StartActionDisp( SerialNo, magicName, false );
								// The MP checked at selection time is actually paid here, using
								// the action's table cost.
								UseMpCost( PARAM_ACTION.Safe( ActionID, ( act ) => { return act.mp; }, 0 ) );
								calcEffec(ActionID, ActionLv, TargetNo, false, 1);
								yield return CCoroutine.Start( MagicExec(ActionID, false) );
								entryDamage();
								// Actions other than normal attacks get an extra half-second
								// pause.
								if( PARAM_ACTION[ActionID].cat != ActionCategory.NormalAttack )
								{
									yield return CCoroutine.WaitSeconds( 0.5f );
								}
							}
						}
					}
				}
			}

			// Every branch ends here, closing the action display and returning to selection.
			mBattle.MenuCtrl.EndActionDisp( SerialNo );
			SetGaugeState(EGaugeState.SelectLine);
			yield return null;
		}

		/**
		* @brief 選択行動情報取得
		*/
		public bool SelectorActionToIDLv( ESelectorAction aAction, out int aActionIDOut, out int aActionLvOut)
		{
			bool ret = false;

			// Each fixed selector action maps to a fixed action id with level 1. Free slots are
			// looked up in the selector tables. The result is false only for an unknown action or
			// an unknown slot.
			if(aAction == gameSystem.ESelectorAction.Escape)
			{
				aActionIDOut = (int)EAction.Escape;
				aActionLvOut = 1;
				ret = true;
			}
			else if(aAction == gameSystem.ESelectorAction.Continue)
			{
				aActionIDOut = (int)EAction.Continue;
				aActionLvOut = 1;
				ret = true;
			}
			else if(aAction == gameSystem.ESelectorAction.Trans)
			{
				//全開魔法の場合
				aActionIDOut = (int)EAction.PreMotion;
				aActionLvOut = 1;
				ret = true;
			}
			else if( aAction == gameSystem.ESelectorAction.Super)
			{
				//属性別魔法の場合
				aActionIDOut = (int)EAction.Element;
				aActionLvOut = 1;
				ret = true;
			}
			else if( aAction == gameSystem.ESelectorAction.TurnUpdate )
			{
				aActionIDOut = (int)EAction.TurnUpdate;
				aActionLvOut = 1;
				ret = true;
			}
			else if( aAction == gameSystem.ESelectorAction.PreMotion )
			{
				aActionIDOut = (int)EAction.PreMotion;
				aActionLvOut = 1;
				ret = true;
			}
			else if(aAction == gameSystem.ESelectorAction.Cancel)
			{
				aActionIDOut = (int)EAction.Cancel;
				aActionLvOut = 1;
				ret = true;
			}
			else if( aAction >= gameSystem.ESelectorAction.FreeMin && (int)aAction < 11 )
			{
				//通常行動の場合
				int actNum = (int)( aAction - gameSystem.ESelectorAction.FreeMin );
				if( mSelector.ActID.IsAccess( actNum ) )
				{
					aActionIDOut = mSelector.ActID[actNum];
					aActionLvOut = mSelector.ActLv[actNum];
					ret = true;
				}
				else
				{
					aActionIDOut = (int)EAction.Nil;
					aActionLvOut = 1;
				}
			}
			else
			{
				aActionIDOut = (int)EAction.Nil;
				aActionLvOut = 1;
			}

			return ret;
		}

		/**
		* @brief 選択行動情報取得(予備動作用)
		*/
		public PreMotion SelectorActionToPreMotion( ESelectorAction aAction )
		{
			// Only free slots below 11 can have a pre-motion; everything else gives Nil.
			if( aAction >= gameSystem.ESelectorAction.FreeMin && (int)aAction < 11 )
			{
				int actNum = (int)( aAction - gameSystem.ESelectorAction.FreeMin );
				if( mSelector.PreMo.IsAccess( actNum ) )
				{
					return mSelector.PreMo[actNum];
				}
			}
			return PreMotion.Nil;
		}


		public ESelectorAction GetOrderAction(int aType)
		{
			ESelectorAction ret = ESelectorAction.FreeMin;
			return ret;
		}
	}

}
