using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class gameSystem
{
	//--------------------------------------------------------------------------
	// 選択モード
	//--------------------------------------------------------------------------
	public static class CBtlSelectList
	{
		public enum EMODE
		{
			OFFLINE_SELECT,		// この端末で選ぶ
			ONLINE_SELECT,		// 他の端末の選択も受け取る
		}
	}

	/// <summary>
	/// 行動選択制御の基底: holds the character's action slots and what was chosen. The gauge sets
	/// Selecting and waits for IsSelectFinish; Active() (run every step) chooses through the
	/// character's Select* calls, which end in Select().
	/// </summary>
	public abstract class CBtlSelector : CBtlBase, IBtlSelector
	{
		public enum EState
		{
			Before,		// ターン前
			Selecting,	// 行動選択中
			Selected,	// 行動決定済み（実行中）
			Dead,		// 死亡
		}

		public CBtlCharParam Param { get; private set; }
		public EState State { get; private set; }
		public bool IsManual { get; protected set; }
		public bool IsSelectFinish { get; private set; }
		public bool IsEscape { get { return IsSelectFinish && SelectAction == ESelectorAction.Escape; } }
		public bool IsPass { get { return IsSelectFinish && SelectAction == ESelectorAction.Pass; } }
		public bool IsContinue { get { return IsSelectFinish && (SelectAction == ESelectorAction.Continue || SelectAction == ESelectorAction.EneContinue); } }
		public int TargetNo { get; set; }
		public ESelectorAction SelectAction { get; set; }
		public List<int> SelectArgList { get; private set; }
		public ESelectorAction NextSelectAction { get; protected set; }

		// 行動枠（0: 通常攻撃、以降は魔法）
		public List<int> ActID = new List<int>();
		public List<int> ActLv = new List<int>();
		public List<int> ActMp = new List<int>();
		public List<PreMotion> PreMo = new List<PreMotion>();

		protected int mInterval;
		protected int mAutoLag = -1;
		protected int mSelectMode = (int)CBtlSelectList.EMODE.OFFLINE_SELECT;
		private CCoroutine mActiveCor = new CCoroutine(null);
		private CCoroutine mPhaseCor = new CCoroutine(null);

		protected CBtlSelector(CBtlCharParam aParam)
		{
			Param = aParam;
			State = EState.Before;
			SelectAction = ESelectorAction.None;
			NextSelectAction = ESelectorAction.FreeMin;
			SelectArgList = new List<int>();
			TargetNo = -1;
		}

		/// <summary>
		/// Choosing is open: selecting, nothing chosen yet, no interval, alive, (online) driven from
		/// this device, and (tutorial) its gauge not locked by the script.
		/// </summary>
		public bool IsActive
		{
			get { return State == EState.Selecting && !IsSelectFinish && mInterval <= 0 && !Param.IsDead && IsLocal && !(CBtlTutorial.IsRun && CBtlTutorial.IsGaugeLock(Param.SerialNo)); }
		}

		// オンラインでは自分のキャラと（部屋主なら）敵だけをこの端末で選ぶ
		public bool IsLocal
		{
			get
			{
				if (mSelectMode != (int)CBtlSelectList.EMODE.ONLINE_SELECT) return true;
				return Param.IsPlayerChar || (Param.IsEnemySide && GSYS.chk_my_orner_online(0, 0) != 0);
			}
		}

		// 混乱・魅了中は手動でも自動で動く
		public bool IsForceAuto()
		{
			return Param.IsKonran || Param.IsKonran2 || Param.IsCharm;
		}

		/// <summary>
		/// An action slot; aIsMpCost is true for a player's slot (mp is spent), false for an
		/// enemy's, whose mp column is its casting time in seconds.
		/// </summary>
		public void AddAct(int aActID, int aLv, bool aIsMpCost, PreMotion aPreMo)
		{
			ActID.Add(aActID);
			ActLv.Add(aLv);
			ActMp.Add(PARAM_ACTION != null ? PARAM_ACTION.Safe(aActID, act => act.mp, 0) : 0);
			PreMo.Add(aPreMo);
		}

		public int GetActID(int aNo) { return ActID.SafeGet(aNo, -1); }
		public int GetActLevel(int aNo) { return ActLv.SafeGet(aNo, 1); }
		public ParamAction GetActParam(int aNo) { return PARAM_ACTION.SafeGet(GetActID(aNo)); }
		public MagickAttr GetActAttr(int aNo) { return PARAM_ACTION.Safe(GetActID(aNo), act => act.attr, MagickAttr.Nothing); }
		public string GetActName(int aNo) { return PARAM_ACTION.Safe(GetActID(aNo), act => act.name, string.Empty); }

		public void SetInterval(int aFrame)
		{
			mInterval = aFrame;
		}

		public void SetManual(bool aIsManual, int aAutoLag)
		{
			IsManual = aIsManual;
			mAutoLag = aAutoLag;
		}

		public void set_select_mode(int aMode)
		{
			mSelectMode = aMode;
		}

		public void SetState(EState aState)
		{
			EState old = State;
			State = aState;
			switch (aState)
			{
			case EState.Before:
				IsSelectFinish = false;
				mPhaseCor.Set(Before(), false);
				break;
			case EState.Selecting:
				IsSelectFinish = false;
				SelectAction = ESelectorAction.None;
				SelectArgList = new List<int>();
				if (old == EState.Selected || old == EState.Dead) mPhaseCor.Set(Deactive(), false);
				break;
			case EState.Dead:
				mPhaseCor.Set(Dead(), false);
				break;
			}
		}

		/// <summary>
		/// 行動決定: records the action, its target and arguments; the gauge then runs it. Online,
		/// a choice made here is sent to the others, who pass it in through the same call.
		/// </summary>
		public bool Select(ESelectorAction aAct, int aTargetNo, List<int> aArgList = null)
		{
			// 死亡中に選べるのは復活・撤退だけ
			if (Param.IsDead && aAct != ESelectorAction.Continue && aAct != ESelectorAction.EneContinue && aAct != ESelectorAction.Escape && aAct != ESelectorAction.NoContinue)
			{
				return false;
			}
			if (aAct == ESelectorAction.PreMotion)
			{
				// 予備動作は選択にならず、すぐ再生する
				Param.ExecPreMotion(aArgList ?? new List<int>());
			}
			else
			{
				SelectAction = aAct;
				TargetNo = aTargetNo;
				SelectArgList = aArgList != null ? new List<int>(aArgList) : new List<int>();
				IsSelectFinish = true;
				if (State == EState.Selecting || State == EState.Dead) State = EState.Selected;
			}
			if (mSelectMode == (int)CBtlSelectList.EMODE.ONLINE_SELECT && IsLocal && mBattle != null)
			{
				mBattle.SendCmd(new CBtlCmd(Param.SerialNo, aAct, aTargetNo, aArgList));
			}
			return true;
		}

		/// <summary>
		/// One battle step: the interval counts down, the phase work (before / after / dead) runs,
		/// and Active() runs again whenever it has ended.
		/// </summary>
		public void Exec(bool aIsFirstLoop)
		{
			if (Param.IsDead && State == EState.Selecting && !IsSelectFinish)
			{
				SetState(EState.Dead);
			}
			if (0 < mInterval)
			{
				mInterval--;
			}
			mPhaseCor.Exec();
			if (!mActiveCor.Exec())
			{
				mActiveCor.Set(Active(), false);
			}
		}

		public virtual void OnAddCondition(CBtlCharParam.EffectSet aEffSet) {}
		public virtual void OnUsedAction(int aActionID) {}
		public virtual float OnDamage(int aDamage, int aActionID) { return 0f; }
		public virtual void OnEnemyDead(CBtlCharParam aDead) {}
		public virtual float ChangeAI(AIConditionTbl aTbl) { return 0f; }

		// コンティニュー後は選び直し
		public virtual void OnContinueEnd()
		{
			IsSelectFinish = false;
			SelectAction = ESelectorAction.None;
			SetState(EState.Selecting);
		}

		protected virtual IEnumerator Before() { yield return null; }
		protected abstract IEnumerator Active();
		protected virtual IEnumerator Deactive() { yield return null; }
		protected virtual IEnumerator Dead() { yield return null; }
	}

	/// <summary>
	/// プレイヤー側: chosen by hand from the battle UI while manual; otherwise (or while confused
	/// or charmed) after a wait it uses the strongest slot it can pay for on a fitting target. A
	/// running tutorial's chosen magic or transformation comes first.
	/// </summary>
	public class CBtlSelectorAuto : CBtlSelector
	{
		private int mLag = -1;

		public CBtlSelectorAuto(CBtlCharParam aParam, bool aIsManual) : base(aParam)
		{
			IsManual = aIsManual;
		}

		protected override IEnumerator Active()
		{
			while (true)
			{
				if (IsActive && CBtlTutorial.IsRun && CBtlTutorial.SelectedMagic[0] == Param.SerialNo)
				{
					// チュートリアルが指定した魔法と対象
					Param.SelectMagic(CBtlTutorial.SelectedMagic[1], CBtlTutorial.SelectedMagic[2]);
					CBtlTutorial.SelectedMagic[0] = -1;
				}
				else if (IsActive && CBtlTutorial.IsRun && CBtlTutorial.SelectedTrans[0] == Param.SerialNo && Param.IsTransGaugeFull)
				{
					Param.SelectTrans();
					CBtlTutorial.SelectedTrans[0] = -1;
				}
				else if (IsActive && (!IsManual || IsForceAuto()))
				{
					if (mLag < 0)
					{
						mLag = 0 <= mAutoLag ? mAutoLag : (int)(Param._rand(Param.AiWaitMin, Param.AiWaitMax) * Renvitor.Def.FPS);
					}
					if (--mLag < 0)
					{
						int no = chooseSlot();
						if (0 <= no)
						{
							Param.SelectMagic(no, chooseTarget(no));
						}
					}
				}
				else
				{
					mLag = -1;
				}
				yield return null;
			}
		}

		// 払える中で一番強い枠（なければ通常攻撃）
		private int chooseSlot()
		{
			int best = -1;
			float bestPow = float.MinValue;
			for (int i = 0; i < ActID.Count; i++)
			{
				var act = PARAM_ACTION.SafeGet(ActID[i]);
				if (act == null || !Param.CostCheck(i)) continue;
				if (act.IsHealType() && !Param.MyPartyParam.Any(p => !p.IsDead && p.Hpp < CBattleSetting.MA_HEAL_HP_PERCENT)) continue;
				float pow = act.Power(ActLv[i]);
				if (best < 0 || pow > bestPow)
				{
					best = i;
					bestPow = pow;
				}
			}
			return best;
		}

		private int chooseTarget(int aNo)
		{
			var act = PARAM_ACTION.SafeGet(ActID[aNo]);
			if (act != null && act.IsFriendRange())
			{
				var friend = Param.MyPartyParam.Where(p => !p.IsDead).OrderBy(p => p.Hpp).FirstOrDefault();
				return friend != null ? friend.SerialNo : Param.SerialNo;
			}
			int tag = mBattle.GetEnemySideTarget();
			var target = mBattle.GetParam(tag);
			if (target != null && !target.IsDead && target.IsPlayerSide != Param.IsPlayerSide) return tag;
			var list = Param.TargetPartyParam.Where(p => !p.IsDead && !p.IsNonAim).ToList();
			// 属性有利な相手を MA_SELECT_GOOD_TARGET_RATE % で選ぶ
			var good = list.Where(p => act != null && act.IsAttrGood(p.Attr)).ToList();
			if (good.Count > 0 && Param.lottery(CBattleSetting.MA_SELECT_GOOD_TARGET_RATE)) list = good;
			return list.Count > 0 ? list[Param._rand(list.Count - 1)].SerialNo : -1;
		}
	}

	/// <summary>
	/// 通信用の行動コマンド: one character's choice, as text for the room.
	/// </summary>
	public class CBtlCmd
	{
		public int serialNo;
		public ESelectorAction action;
		public int targetNo;
		public List<int> args;

		public CBtlCmd(int aSerialNo, ESelectorAction aAction, int aTargetNo, List<int> aArgs)
		{
			serialNo = aSerialNo;
			action = aAction;
			targetNo = aTargetNo;
			args = aArgs != null ? new List<int>(aArgs) : new List<int>();
		}

		// "serial,action,target[,arg...]"
		public override string ToString()
		{
			var all = new List<int> { serialNo, (int)action, targetNo };
			all.AddRange(args);
			return string.Join(",", all.Select(v => v.ToString()).ToArray());
		}

		public static CBtlCmd Parse(string aText)
		{
			var v = aText.Split(',').Select(s => int.Parse(s)).ToList();
			return new CBtlCmd(v[0], (ESelectorAction)v[1], v[2], v.Skip(3).ToList());
		}
	}
}
