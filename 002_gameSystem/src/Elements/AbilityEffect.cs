namespace Elements
{
	//-------------------------------------------------------------------------
	//	能力効果: an ability an action gives while equipped or used (kind, arguments)
	//-------------------------------------------------------------------------
	public class AbilityEffect
	{
		public gameSystem.EffectAbilityType type;
		public float[] arg = new float[4];

		public float GetValue(int aNo)
		{
			return (arg != null && 0 <= aNo && aNo < arg.Length) ? arg[aNo] : 0f;
		}
	}
}
