public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	特殊効果: one effect of an action (kind, turns, chance %, whom, arguments)
	//-------------------------------------------------------------------------
	public class SpecialEffect
	{
		public EffectAbilityType type;
		public int turn;
		public float rate;
		public EffectTarget target;
		public float[] arg = new float[4];

		public float GetValue(int aNo)
		{
			return (arg != null && 0 <= aNo && aNo < arg.Length) ? arg[aNo] : 0f;
		}

		public int GetTurn()
		{
			return turn;
		}
	}
}
