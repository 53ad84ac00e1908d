/*
 * Drives an enemy's battle AI from tables picked by number: the constructor loads the action
 * script (steps grouped by serial) and the switch conditions, then picks the first action.
 * OnDamage first counts the hit toward an armed spell cancel, then runs aiChangeCheck with the
 * damage timing. OnEnemyDead runs it with the enemy-death timing. Deactive clears the flag that a
 * chosen action is still running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class gameSystem
{
	public partial class CBtlSelectorEnemy : CBtlSelector
	{
		// AIの表（通し番号 → 手順）と切り替え条件
		private Dictionary<int, List<AIActionTbl>> mActTbl;
		private List<AIConditionTbl> mCndTbl;
		private int mCurSerial;
		private int mCurAct;
		private int mLoopAct;
		private List<AIConditionTbl> mUseCndTbl = new List<AIConditionTbl>();

		// 待機フレーム（負: 未定）と予備動作までのフレーム
		private int mLag = -1;
		private int mPreMotionLag = -1;
		private bool mIsChangeAI;
		private bool mIsReborn;
		private float mRebornHpp;
		// 行動を決めてから実行が終わるまで true
		private bool mIsBetweenSelect2After;

		// 詠唱キャンセル
		private bool mIsCanceled;
		private bool mIsCancelActive;
		private CancelPattern mCancelPattern;
		private IEnumerable<int> mCancelArg = new int[0];
		private int mCancelDamage;
		private int mCancelNum;
		private int mBothCancelNum;

		/// <summary>
		/// If the action table is missing or empty, mActTbl stays null and no action is set.
		/// Otherwise play starts at step 0 of the lowest serial. Keys.Min is safe here because
		/// Count &gt; 0 was checked.
		/// </summary>
		public CBtlSelectorEnemy(CBtlCharParam aParam, bool aIsManual, int aAiActionNo, int aAiConditionNo) : base(aParam)
		{
			IsManual = aIsManual;
			Dictionary<int, List<AIActionTbl>> act;
			if (PARAM_AI_ACTION != null && PARAM_AI_ACTION.TryGetValue(aAiActionNo, out act) && act.Count > 0)
			{
				mActTbl = act;
				mCurSerial = mActTbl.Keys.Min();
				mCurAct = 0;
				setNextSelectAction();
			}
			List<AIConditionTbl> cnd;
			if (PARAM_AI_CONDITION != null && PARAM_AI_CONDITION.TryGetValue(aAiConditionNo, out cnd))
			{
				mCndTbl = cnd;
			}
		}

		// 行動の実行が終わった
		protected override IEnumerator Deactive()
		{
			mIsBetweenSelect2After = false;
			yield return null;
		}

		/// <summary>
		/// Damage counts toward an armed cancel (by damage, by hits, or both) and may switch the
		/// script; returns the switch's effect time.
		/// </summary>
		public override float OnDamage(int aDamage, int aActionID)
		{
			if (!mIsCanceled && mIsCancelActive)
			{
				mCancelDamage += aDamage;
				mCancelNum++;
				mBothCancelNum++;
				// Missing arguments read as 0, and every check needs its threshold above 0, so a
				// missing argument never triggers a cancel. Number compares the hit count against
				// this first argument.
				int argDmg = mCancelArg.ElementAtOrDefault(0);
				int argNum = mCancelArg.ElementAtOrDefault(1);
				switch (mCancelPattern)
				{
				case CancelPattern.Damage:
					mIsCanceled = argDmg > 0 && mCancelDamage >= argDmg;
					break;
				case CancelPattern.Number:
					mIsCanceled = argDmg > 0 && mCancelNum >= argDmg;
					break;
				case CancelPattern.BothDamageAndNumber:
				case CancelPattern.DamageAndNumber:
					mIsCanceled = argDmg > 0 && argNum > 0 && mCancelDamage >= argDmg && mBothCancelNum >= argNum;
					break;
				case CancelPattern.DamageOrNumber:
					// Either threshold is enough. With args {500, 3}, hits of 200, 200 and 150
					// give damage 550 ≥ 500 on the third hit.
					mIsCanceled = (argDmg > 0 && mCancelDamage >= argDmg) || (argNum > 0 && mCancelNum >= argNum);
					break;
				}
			}
			// This runs even when no cancel is armed. Its result is returned as OnDamage's value.
			return aiChangeCheck((c, d, a, p) => c.IsTimingOnDamage(d, p), aDamage, PARAM_ACTION.SafeGet(aActionID));
		}

		public override void OnEnemyDead(CBtlCharParam aDead)
		{
			aiChangeCheck((c, d, a, p) => c.IsTimingOnEnemyDead());
		}
	}
}
