using System.Collections;

public partial class gameSystem
{
	/// <summary>
	/// プレイヤーキャラの行動選択制御用
	/// </summary>
	public class CBtlSelectorManual : CBtlSelector
	{
        /// <summary>
        /// Manual selectors have no AI logic; the IsManual flag stops enemy-style automatic
        /// selection.
        /// </summary>
        public CBtlSelectorManual(CBtlCharParam aParam): base(aParam)
		{
			this.IsManual = true;
		}

		/// <summary>
		/// ターン前処理
		/// </summary>
		protected override IEnumerator Before()
		{
			// Each phase only yields one frame, because actions are chosen from outside.
			yield return null;
		}

		/// <summary>
		/// 行動選択プロセス
		/// </summary>
		protected override IEnumerator Active()
		{
			yield return null;
		}

		/// <summary>
		/// ターン後処理
		/// </summary>
		protected override IEnumerator Deactive()
		{
			yield return null;
		}

		/// <summary>
		/// 死亡
		/// </summary>
		protected override IEnumerator Dead()
		{
			yield return null;
		}
	}
}
