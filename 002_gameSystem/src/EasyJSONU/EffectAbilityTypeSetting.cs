namespace EasyJSONU
{
	// One row of gameSystem.EFE_ABI_TYPE_SETTING: how a status effect type behaves.
	public class EffectAbilityTypeSetting
	{
		public gameSystem.EffectAbilityType type;
		public int kind;			// 0: value change, 1: state, 2: passive
		public bool isAtOnce;		// takes effect on the spot, not kept as a condition
		public bool isBuffer;		// good for the one who has it
		public bool isNoAdd;		// no effect after it in the same action is added
		public bool isOverlap;		// stacks per caster and action
		public string name;
		public gameSystem.BuffFlg buffFlg;

		public EffectAbilityTypeSetting()
		{
			name = "";
		}

		public EffectAbilityTypeSetting(gameSystem.EffectAbilityType aType, int aKind, bool aIsAtOnce, bool aIsBuffer, bool aIsNoAdd, bool aIsOverlap, string aName, gameSystem.BuffFlg aBuffFlg)
		{
			type = aType;
			kind = aKind;
			isAtOnce = aIsAtOnce;
			isBuffer = aIsBuffer;
			isNoAdd = aIsNoAdd;
			isOverlap = aIsOverlap;
			name = aName;
			buffFlg = aBuffFlg;
		}
	}
}
