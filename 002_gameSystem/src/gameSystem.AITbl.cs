/*
 * Defines one row type for enemy AI action steps and one for the conditions that switch them.
 * Action rows report whether their branch opens or closes a loop and map their action to a
 * selector action. Condition rows answer three independent checks: whether the timing fits the
 * event (OnCondition fits damage, enemy death and action end alike), whether cond1 holds for the
 * incoming action's attribute or the enemy's own status, and whether cond2 holds for HP after
 * damage, gauge state, or the opposing party's dead and alive members. Most range checks depend on
 * the enum members being declared consecutively.
 */
using System.Linq;

public partial class gameSystem
{
	//	敵の AI の手順表（AIAction.csv の一行）。同じ id・serial の行が順に一つの手順になる
	public class AIActionTbl
	{
		public int id;
		public int serial;
		public AIAction action;
		public AITarget target;
		public AIBranch branch;
		public int branchId;			// branch が JumpID の時の飛び先の serial

		public bool IsLoopStart()
		{
			return branch == AIBranch.LoopStart1 || branch == AIBranch.LoopStart2 || branch == AIBranch.LoopStart3;
		}

		public bool IsLoopEnd()
		{
			return branch == AIBranch.LoopEnd1 || branch == AIBranch.LoopEnd2 || branch == AIBranch.LoopEnd3;
		}

		public ESelectorAction GetSelectAction()
		{
			// Escape is mapped by name; every other action is cast by value, so those values have
			// to match between the two enums.
			return (action == AIAction.Escape) ? ESelectorAction.Escape : (ESelectorAction)(int)action;
		}
	}

	//	敵の AI の切り替え条件（AICondition.csv の一行）。timing の時に cond1 と cond2 が成り立てば
	//	sw_table の手順へ替わる
	public class AIConditionTbl
	{
		public int id;
		public AITiming timing;
		public AICondition1 cond1;
		public AICondition2 cond2;
		public AISwTarget target;
		public int sw_table;			// 替わる先の serial
		public int sw_turn;				// 替わった先で始める手順（1 から。0 以下は今の手順の番号のまま）
		public int sw_bgm;				// 0 以外: 替える BGM
		public int sw_model;			// 0 以外: 替えるモデル（1 から）
		public int sw_eff;				// 0 以外: 出すエフェクト

		//	受けたダメージの最大 HP に対する割合（%）で決まる時も
		public bool IsTimingOnDamage(int aDamage, CBtlCharParam aParam)
		{
			// These two timings fire whatever the amount of damage.
			if (timing == AITiming.OnDamage || timing == AITiming.OnCondition) return true;
			// With 300 damage and HpMax 1000, per is 30: OnDamageLess30 fails (30 < 30 is false)
			// and OnDamageOver30 holds. A null param or a HpMax of 0 gives 0, so every Less timing
			// holds and every Over timing fails.
			float per = (aParam != null && aParam.HpMax > 0) ? aDamage * 100f / aParam.HpMax : 0f;
			if (AITiming.OnDamageLess10 <= timing && timing <= AITiming.OnDamageLess90)
				return per < (timing - AITiming.OnDamageLess10 + 1) * 10;
			if (AITiming.OnDamageOver10 <= timing && timing <= AITiming.OnDamageOver90)
				return per >= (timing - AITiming.OnDamageOver10 + 1) * 10;
			return false;
		}

		public bool IsTimingOnEnemyDead()
		{
			return timing == AITiming.OnEnemyDead || timing == AITiming.OnCondition;
		}

		public bool IsTimingOnActEnd()
		{
			return timing == AITiming.OnActEnd || timing == AITiming.OnCondition;
		}

		//	受けた魔法の属性か、自分の状態異常
		public bool IsCondition1(int aDamage, ParamAction aAction, CBtlCharParam aParam)
		{
			if (cond1 == AICondition1.None) return true;
			if (AICondition1.OnAttrNothing <= cond1 && cond1 <= AICondition1.OnAttrDark)
				return aAction != null && aAction.attr == (MagickAttr)(cond1 - AICondition1.OnAttrNothing);
			if (AICondition1.OnAttrNotNothing <= cond1 && cond1 <= AICondition1.OnANotttrDark)
				return aAction != null && aAction.attr != (MagickAttr)(cond1 - AICondition1.OnAttrNotNothing);
			// Status conditions need the character's parameters and fail without them.
			if (aParam == null) return false;
			switch (cond1)
			{
			case AICondition1.Chinmoku: return aParam.IsChinmoku;
			case AICondition1.Suimin: return (aParam.Condition & BuffFlg.Suimin) != 0;
			case AICondition1.Touketu: return (aParam.Condition & BuffFlg.Touketu) != 0;
			case AICondition1.Konran: return aParam.IsKonran || aParam.IsKonran2;
			case AICondition1.Mahi: return aParam.IsMahi;
			case AICondition1.Musi: return aParam.IsNonAim;
			}
			return false;	// 気絶・暗闇・通過不可・忘却はこの戦闘に無い状態
		}

		//	自分の HP・ゲージか、敵側の生き死に
		public bool IsCondition2(int aDamage, ParamAction aAction, CBtlCharParam aParam)
		{
			if (cond2 == AICondition2.None) return true;
			if (aParam == null) return false;
			// OnDamage は HP が減る前に呼ばれるので、受けるダメージを引いた HP で見る
			float hpp = (aParam.Hp - aDamage) * 100f / aParam.HpMax;
			if (AICondition2.OnHpLess10 <= cond2 && cond2 <= AICondition2.OnHpLess90)
				return hpp < (cond2 - AICondition2.OnHpLess10 + 1) * 10;
			if (AICondition2.OnHpOver10 <= cond2 && cond2 <= AICondition2.OnHpOver90)
				return hpp >= (cond2 - AICondition2.OnHpOver10 + 1) * 10;
			switch (cond2)
			{
			// Since damage is subtracted first, any positive damage makes OnHpMax fail.
			case AICondition2.OnHpMax: return aParam.Hp - aDamage >= aParam.HpMax;
			case AICondition2.OnGaugeToSelect: return aParam.GaugeState == CBtlCharParam.EGaugeState.SelectLine;
			case AICondition2.OnGaugeToExec: return aParam.GaugeState == CBtlCharParam.EGaugeState.ExecLineExec;
			}
			// The opposing party is chosen from aParam's own side, so the same row works for
			// players and enemies.
			CBtlCharParam[] enemy = aParam.IsPlayerSide ? aParam.TargetPartyParam : aParam.MyPartyParam;
			if (enemy == null) return false;
			int dead = enemy.Count(e => e != null && e.IsDead);
			int alive = enemy.Count(e => e != null && !e.IsDead);
			if (AICondition2.OnEnemy1Dead <= cond2 && cond2 <= AICondition2.OnEnemy4Dead)
			{
				// The offset from OnEnemy1Dead picks the slot, and an empty slot counts as neither
				// dead nor alive.
				CBtlCharParam e = enemy.SafeGet(cond2 - AICondition2.OnEnemy1Dead);
				return e != null && e.IsDead;
			}
			if (AICondition2.OnEnemyDeadNum1 <= cond2 && cond2 <= AICondition2.OnEnemyDeadNum3)
				return dead == cond2 - AICondition2.OnEnemyDeadNum1 + 1;
			if (AICondition2.OnEnemy1Alive <= cond2 && cond2 <= AICondition2.OnEnemy4Alive)
			{
				CBtlCharParam e = enemy.SafeGet(cond2 - AICondition2.OnEnemy1Alive);
				return e != null && !e.IsDead;
			}
			// Any cond2 value not handled above falls through to this alive count;
			// OnEnemyAliveNum1 means exactly one alive.
			return alive == cond2 - AICondition2.OnEnemyAliveNum1 + 1;
		}

		//	HP で決まる条件（一度だけ切り替わる）
		public bool IsHpJudge()
		{
			// The range runs from OnHpLess10 to OnHpMax in declaration order, so it covers the
			// Over values as well.
			return AICondition2.OnHpLess10 <= cond2 && cond2 <= AICondition2.OnHpMax;
		}
	}
}
