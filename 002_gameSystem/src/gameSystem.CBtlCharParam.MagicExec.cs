using System;
using System.Collections;

public partial class gameSystem
{
	public partial class CBtlCharParam : CBtlBase
	{
		/// <summary>
		/// 行動の演出: the actor's attack plays, each target shows its hit and the damage numbers
		/// appear, then it waits for the longest of them before the actor finishes.
		/// </summary>
		private IEnumerator MagicExec(int aActionID, bool aIsSelExec)
		{
			ParamAction act = PARAM_ACTION.SafeGet(aActionID);
			float destroyTime = 0f;
			Disp.OnAttack(SelectAction, aActionID, TargetNo, 0, aIsSelExec, IsCrit, ActTargetAry);
			foreach (ActResultTarget target in ActTargetAry)
			{
				if (target.param != null && target.param.Disp != null)
				{
					float time = 0f;
					target.param.Disp.OnDamage(target.actionID, 0, target.judgResult, true, ref time);
					destroyTime = Math.Max(destroyTime, time);
				}
			}
			setDispDamage(0);
			float wait = Disp.GetActionTime(SelectAction, act, IsCrit, destroyTime);
			yield return CCoroutine.WaitSeconds(Math.Max(wait, 0.5f));
			Disp.OnAttackFinish();
		}
	}
}
